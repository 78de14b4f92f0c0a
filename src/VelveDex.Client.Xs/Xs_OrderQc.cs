/*
 * Query-condition dialog for sales orders built on FrmQueryConditionInput with input style
 * Xs_OrderQc. The Default button restores the inputs, and OK closes the dialog only after
 * CreateQueryConditionString succeeds. Xs_OrderList reads QueryCondition once ShowDialog returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;

namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderQc 的摘要说明。
	/// </summary>
	public class Xs_OrderQc :VelveDex.Win.Frm.FrmQueryConditionInput	
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Xs_OrderQc()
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
			// Xs_OrderQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
				this.OkButton,
				this.DefaultButton});
			this.InputControlsStylesCode = "Xs_OrderQc";
			this.Name = "Xs_OrderQc";
			this.ResumeLayout(false);

		}
		#endregion

		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			InputControlResume();
		}

		private void OkButton_Click(object sender,System.EventArgs e)
		{
			// If building the condition string fails, the dialog stays open so the inputs can be
			// corrected.
			if(CreateQueryConditionString())
				Close();
		}
	}
}
