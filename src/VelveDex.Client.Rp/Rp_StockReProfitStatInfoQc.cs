/*
 * Condition-entry dialog opened modally by Rp_StockReProfitStatInfoList, which reads
 * QueryCondition and TitleCondition after ShowDialog returns. Default resets the inputs, and OK
 * closes the dialog only when CreateQueryConditionString returns true, so the dialog stays open
 * while that call fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 自制查询条件
	/// </summary>
	public class Rp_StockReProfitStatInfoQc : FrmQueryConditionInput
	{
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// 构造
        /// </summary>
        public Rp_StockReProfitStatInfoQc()
		{
			InitializeComponent();
		}

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
		{
            if (disposing)
			{
				if (components != null)
				{
                    components.Dispose();
				}
			}

            base.Dispose(disposing);
		}

        /// <summary>
        /// 组件设计器支持所需的方法- 不要使用代码编辑器修改此方法的内容。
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
            // Rp_StockReProfitStatInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.InputControlsStylesCode = "Rp_StockReProfitStatInfoQc";
            this.Name = "Rp_StockReProfitStatInfoQc";
            this.StateExplain = false;
            this.Text = "进货返利统计分析查询条件";
            this.ResumeLayout(false);

		}

        #region 事件方法

        /// <summary>
        /// 输入条件复位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Restores the input controls to their default values without closing the dialog.
            InputControlResume();
        }

        /// <summary>
        /// 确认
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // Closing without a successful build leaves the caller's condition handling to the
            // inherited QueryCondition value.
            if (CreateQueryConditionString())
            {
                this.Close();
            }
        }
		#endregion
	}
}
