/*
 * Dialog that collects query conditions on top of FrmQueryConditionInput. The designer code names
 * the inherited DefaultButton and OkButton, sets InputControlsStylesCode to the class name, and
 * wires two handlers. The default button restores the input controls through the base class. The
 * OK button asks the base to build the condition string and closes the form only when that
 * succeeds.
 */
namespace VelveDex.Client.Rp
{
    #region 命名空间引用
    using System;
	using System.Drawing;
	using System.ComponentModel;
	using System.Windows.Forms;

	using VelveDex.Win.Common;
	using VelveDex.Win.Frm;
	using static VelveDex.Win.UserControl.XtraBankInfoControl;

	using static VelveDex.Win.UserControl.XPButton;
	using VelveDex.Win.UserControl.InputText;
	using static VelveDex.Win.UserControl.GridInput;
	using static VelveDex.Win.UserControl.GridQuery;
	using C1.Win.C1FlexGrid;
    #endregion

    /// <summary>
    /// Rp_BackrollDetailInfoQc，安全库存预警分析查询条件录入
    /// </summary>
    public class Rp_BackrollDetailInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
    {
		#region 系统定义信息
		/// <summary>
		/// 必需的设计器变量
		/// </summary>
		private System.ComponentModel.Container components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
		public Rp_BackrollDetailInfoQc()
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
			// Designer components are released only when disposing is true, not on the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base form is disposed in every case, whatever the value of disposing.
			base.Dispose( disposing );
		}
		#endregion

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
			// Rp_BackrollDetailInfoQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Rp_BackrollDetailInfoQc";
			this.Name = "Rp_BackrollDetailInfoQc";
			this.StateExplain = false;
			this.Text = "安全库存预警分析查询条件";
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
        #endregion

		#region 按钮操作
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            base.InputControlResume();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // A false result leaves the form open so the user can correct the inputs.
            if (base.CreateQueryConditionString() == true)
            {
                this.Close();
            }
        }
        #endregion

    }
}
