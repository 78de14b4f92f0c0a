/*
 * Collects query conditions through the inherited input form: the restore-default button resets
 * the inputs, and the OK button closes the form once a condition string is built.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// Rp_SellPriceQc 的摘要说明。
	/// </summary>
	public class Rp_SellPriceQc:VelveDex.Win.Frm.FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Rp_SellPriceQc()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// OkButton
			// 
			this.OkButton.Visible=true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);

			//
			//DefaultButton
			//
			this.DefaultButton.Visible=true;
			this.DefaultButton.Click +=new System.EventHandler(this.DefaultButton_Click);
			// 
			// Rp_SellPriceQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		   this.OkButton,
																		   this.DefaultButton});
			this.InputControlsStylesCode = "Rp_SellPriceQc";
			this.Name = "Rp_SellPriceQc";
			this.ResumeLayout(false);

		}
		#endregion
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			//恢复默认
			InputControlResume();
		}
		/// <summary>
		/// When CreateQueryConditionString returns false, the form stays open and no condition is
		/// kept.
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			//生成当前表达式
			if(CreateQueryConditionString())
				this.Close();
		}

	}
}
