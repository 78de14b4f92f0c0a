/*
 * A query-condition input dialog built on FrmQueryConditionInput, with its style code set to the
 * form's own name. The OK button closes the dialog only after the base class builds the condition
 * string; the Default button calls the base InputControlResume routine.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// Rp_OtherInTransferQc 的摘要说明。
	/// </summary>
	public class Rp_OtherInTransferQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
        /// <summary>
        /// Holds designer components; it stays null unless the designer adds some, which Dispose
        /// checks for.
        /// </summary>
        private System.ComponentModel.Container components = null;

		#region Windows 窗体设计器生成的代码
        public Rp_OtherInTransferQc()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}
		
		#endregion

		#region 基类自定义过程

		#endregion

		#region 自定义过程

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Components are released only on explicit disposal, not from a finalizer, while base
            // disposal runs in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		#endregion

		#region 基类事件过程

		#endregion
		
		#region 自定义事件过程

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器 
        /// 修改此方法的内容。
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
            // Rp_OtherInTransferQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.AddRange(new System.Windows.Forms.Control[] {
            this.OkButton,
            this.DefaultButton});
            this.InputControlsStylesCode = "Rp_OtherInTransferQc";
            this.Name = "Rp_OtherInTransferQc";
            this.ResumeLayout(false);

        }

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            base.InputControlResume();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // A false result from CreateQueryConditionString leaves the dialog open.
            if (this.CreateQueryConditionString()) this.Close();
        }

        #endregion
	}
}
