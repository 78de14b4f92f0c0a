/*
 * Query-condition input dialog built on the FrmQueryConditionInput base, which supplies its OK and
 * Default buttons. OK closes the form only after the base builds a condition string, and Default
 * hands the inputs back to the base's InputControlResume.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VelveDex.Client.Kf
{
	public class Kf_StockExitQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Kf_StockExitQc()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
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
			// 
			// OkButton
			// 
			this.OkButton.Visible = true;
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// DefaultButton
			// 
			this.DefaultButton.Visible = true;
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// Kf_StockExitQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.OkButton,
																		  this.DefaultButton});
			this.InputControlsStylesCode = "Kf_StockExitQc";
			this.Name = "Kf_StockExitQc";
			this.ResumeLayout(false);

		}
		#endregion

		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
            base.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
            // When CreateQueryConditionString returns false, Close is skipped and the dialog stays
            // open.
            if( base.CreateQueryConditionString())
			        this.Close();
		}

	}
}
