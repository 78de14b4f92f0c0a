/*
 * Query-condition dialog on inherited input controls: the default button calls InputControlResume,
 * and the OK button closes the form only once CreateQueryConditionString succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VelveDex.Win.Frm;

namespace VelveDex.Client.Kf
{
	public class Kf_AgoQuanQueryQc : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

		public Kf_AgoQuanQueryQc()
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
			// Kf_AgoQuanQueryQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Kf_AgoQuanQueryQc";
			this.Name = "Kf_AgoQuanQueryQc";
			this.StateExplain = false;
			this.Text = "历史库存量量查询条件";
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		#endregion



		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			this.InputControlResume();
		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// A false result keeps the form open, so the user can change the input and press OK
			// again.
			if (this.CreateQueryConditionString())
				this.Close();
		}

	}
}
