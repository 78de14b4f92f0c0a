/*
 * Dialog built on the base query-condition form: it shows the inherited OK and Default buttons,
 * wires their clicks and sets its input-control style code. OK closes the dialog only when the
 * condition string is built; Default restores the inputs.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.UserControl.InputText;

namespace VelveDex.Client.Rp
{
	public class Rp_StockExitTransferQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		/// <summary> 
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rp_StockExitTransferQc()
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
			// Managed components are released only on explicit disposal; the base call runs either
			// way.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent() 
		{
			this.SuspendLayout();

			// 查询按钮			
			OkButton.Visible = true;
			OkButton.Click  += new System.EventHandler(this.OkButton_Click);

			// 恢复按钮
			DefaultButton.Visible = true;
			DefaultButton.Click  += new System.EventHandler(this.DefaultButton_Click);

			//			
			// Rp_StockExitTransferQc
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[]
            {
				OkButton,DefaultButton
            });
			this.InputControlsStylesCode	= "Rp_StockExitTransferQc";
			this.Name = "Rp_StockExitTransferQc";
			this.ResumeLayout(false);
		}
		#endregion

		#region 恢复按钮事件
		/// <summary>
		/// 恢复查询条件
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}
		#endregion

		#region 查询按钮事件
		/// <summary>
		/// 查询结果
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// A false result keeps the dialog open.
			if (CreateQueryConditionString()) this.Close();
		}
		#endregion
	}
}
