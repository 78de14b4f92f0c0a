using System;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 基础资料查询条件窗体: 条件控件来自样式; 确定时生成条件并关闭, 取消 (关闭窗体) 时 QueryCondition 为 null
	/// </summary>
	public class Gy_QueryCondition : FrmQueryConditionInput
	{
		public Gy_QueryCondition(string StylesCode, string Title)
		{
			this.InputControlsStylesCode = StylesCode;
			this.Name = StylesCode;
			this.Text = Title;
			this.OkButton.Click += delegate { if(CreateQueryConditionString()) Close(); };
			this.DefaultButton.Click += delegate { InputControlResume(); };
		}
	}

	/// <summary>
	/// 客户资料查询条件
	/// </summary>
	public class Gy_CustomerQc : Gy_QueryCondition
	{
		public Gy_CustomerQc() : base("Gy_CustomerQc", "客户资料查询条件")
		{
		}
	}

	/// <summary>
	/// 物料资料查询条件 (条件名 MaterialCode, MaterialName, MaterialSortCode, StopFlag)
	/// </summary>
	public class Gy_MaterialQc : Gy_QueryCondition
	{
		public Gy_MaterialQc() : base("Gy_MaterialQc", "物料资料查询条件")
		{
		}
	}
}
