/*
 * Shows one progress bar in a small topmost tool window with no control box or taskbar entry. The
 * window can be centred over a parent form, and callers move the bar through SetProgressValue.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 进度条窗口
	/// </summary>
	public class Kf_ProgressForm : DevExpress.XtraEditors.XtraForm
	{
		private DevExpress.XtraEditors.ProgressBarControl progressBarControl1;
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


		private void InitializeComponent()
		{
			this.progressBarControl1 = new DevExpress.XtraEditors.ProgressBarControl();
			((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// progressBarControl1
			// 
			this.progressBarControl1.Location = new System.Drawing.Point(5, 10);
			this.progressBarControl1.Name = "progressBarControl1";
			this.progressBarControl1.Size = new System.Drawing.Size(308, 20);
			this.progressBarControl1.TabIndex = 0;
			// 
			// Kf_ProgressForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 41);
			this.ControlBox = false;
			this.Controls.Add(this.progressBarControl1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "Kf_ProgressForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.progressBarControl1.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		private System.ComponentModel.Container components = null;

		public Kf_ProgressForm(System.Windows.Forms.Form parent) 
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
			if(parent!=null)
			{
				// Centres the window using its designer size, e.g. a parent with Left 100 and
				// Width 500 gives Left = 100 + (500 - Width) / 2. The height is trimmed only after
				// this.
				this.Left	= parent.Left + (parent.Width - this.Width) / 2;
				this.Top	= parent.Top + (parent.Height - this.Height) / 2;
			}
			// Fits the window around the bar: bar height 20 plus twice its top offset of 10 plus 4
			// gives 44.
			this.Height	= this.progressBarControl1.Height + this.progressBarControl1.Top * 2 + 4;
		}

		/// <summary>
		/// 设置当前进度值
		/// </summary>
		 
		public void SetProgressValue(int position)
		{
			progressBarControl1.Position = position;
			// Repaints straight away so the new position shows before control returns to the
			// message loop.
			this.Update();
		}

	}
}
