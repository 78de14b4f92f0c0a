/*
 * Dialog for entering query conditions, built on FrmQueryConditionInput. Its setup wires the
 * inherited DefaultButton and OkButton to local handlers and sets the input-control style code and
 * caption. Default hands the reset to the base class, while OK closes the form only after the
 * condition string is built.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderAbsenceInfoQc 的摘要说明。
	/// </summary>
	public class Xs_OrderAbsenceInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		/// <summary>
		/// Nothing in InitializeComponent assigns this field, so it stays null and Dispose skips
		/// it.
		/// </summary>
		private System.ComponentModel.Container components = null;
		
        /// <summary>
		/// 构造函数
		/// </summary>
		public Xs_OrderAbsenceInfoQc()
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
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Runs whether or not disposing is true, so the base form always releases its own
			// resources.
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
        /// <summary>
        /// 窗口初始化
        /// 
        /// 创建日期：2006－07－21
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
            // Xs_OrderAbsenceInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Xs_OrderAbsenceInfoQc";
            this.Name = "Xs_OrderAbsenceInfoQc";
            this.StateExplain = false;
            this.Text = "安全库存预警分析查询条件";
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 恢复输入控件为默认
        /// 
        /// 创建日期：2006．7．21
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Resetting the inputs is left entirely to the inherited InputControlResume; the form
            // stays open.
            this.InputControlResume();
        }

        /// <summary>
        /// 生成查询条件 
        /// 
        /// 创建日期：2006．7．21
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // The form closes only when CreateQueryConditionString returns true; on false it stays
            // open with the current inputs.
            if (this.CreateQueryConditionString())
            {
                this.Close();
            }
        }
    }
}
