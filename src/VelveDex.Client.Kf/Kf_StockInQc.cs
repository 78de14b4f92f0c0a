/*
 * A query-condition input dialog that shows the OK and default buttons it inherits and wires their
 * clicks. OK closes the form only when the query condition string is built successfully, and the
 * default button calls InputControlResume; input control styles use the code "Kf_StockInQc".
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;


namespace VelveDex.Client.Kf
{
    public class Kf_StockInQc : FrmQueryConditionInput
	{
        /// <summary>
        /// 必要的设计器变量。
        /// </summary>
		private System.ComponentModel.Container components = null;

		public Kf_StockInQc()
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
			// The base disposal runs whether or not disposing is true.
			base.Dispose( disposing );
		}

        #region 代码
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
            OkButton.Visible = true;
            OkButton.Click += new EventHandler(OkButton_Click);

            DefaultButton.Visible = true;
            DefaultButton.Click += new EventHandler(DefaultButton_Click);
            // 
            // Kf_StockInQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
																	  OkButton,
																	  DefaultButton});
            this.InputControlsStylesCode = "Kf_StockInQc";
            this.Name = "Kf_StockInQc";
            this.ResumeLayout(false);

		}
        #endregion

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            this.InputControlResume();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            // When building the condition fails, the dialog stays open so the input can be
            // corrected.
            if (this.CreateQueryConditionString())
                this.Close();
        }
	}
}
