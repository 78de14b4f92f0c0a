/*
 * A query-condition dialog built on the shared FrmQueryConditionInput base: the designer method
 * wires the inherited default and OK buttons to handlers, which either restore the inputs or build
 * the condition string and close the form once that succeeds.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using VelveDex.Win.Frm;
 
namespace VelveDex.Client.Rp
{
    /// <summary>
    /// Rp_GPSumInfoQc 的摘要说明。
    /// </summary>
    public class Rp_GPSumInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;
        public Rp_GPSumInfoQc()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing)
            {
                // The null check skips disposal when no component container was created.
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
            // Rp_GPSumInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Rp_GPSumInfoQc";
            this.Name = "Rp_GPSumInfoQc";
            this.StateExplain = false;
            this.Text = "安全库存预警分析查询条件";
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);
        }
        #endregion

       
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Delegates to the base class to restore the input controls; nothing else is reset
            // here.
            InputControlResume();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // The form stays open when the condition string cannot be built, so the user can
            // correct the input.
            if (CreateQueryConditionString())
            {
                this.Close();
            }
        }

    }
}
