/*
 * Dialog for entering query conditions for the daily charge summary, built on the base
 * query-condition form, which supplies the input controls and the Default and OK buttons; this
 * class sets InputControlsStylesCode to its own name and wires the two buttons to the base methods
 * InputControlResume and CreateQueryConditionString.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using VelveDex.Win.Comm;
using VelveDex.Win.Frm;




namespace VelveDex.Client.Rp
{
	/// <summary>
	/// FrmQc 的摘要说明。
	/// </summary>
	public class Rp_DayChargeCollectInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rp_DayChargeCollectInfoQc()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a managed dispose releases the designer container; base.Dispose runs either
			// way.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// DefaultButton
			// 
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// Rp_DayChargeCollectInfoQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Rp_DayChargeCollectInfoQc";
			this.Name = "Rp_DayChargeCollectInfoQc";
			this.StateExplain = false;
			this.Text = "日常费用汇总查询条件";
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		#endregion


		// "缺省"按钮
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		// "确定"按钮
		private void OkButton_Click(object sender, System.EventArgs e)
		{

			// When CreateQueryConditionString returns false, the dialog stays open; it closes only
			// after the condition string is created.
			if (this.CreateQueryConditionString())
				this.Close();
		}
	}
}
