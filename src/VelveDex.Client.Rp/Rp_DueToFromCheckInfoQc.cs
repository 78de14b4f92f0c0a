/*
 * A dialog that collects query conditions, with the MDefineItem1 input masked as a password. On OK
 * it builds the conditions, sends a copy of the first condition table to the web service as a
 * "Rp_DueToFromCheckInfo_CheckMima" request, and closes only if the call succeeds. On failure it
 * shows the service's message and focuses the password input again.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 安全库存预警分析查询条件
	/// </summary>
	public class Rp_DueToFromCheckInfoQc : FrmQueryConditionInput
	{
		#region 类变量
		/// <summary>
		/// 必须的设计器变量
		/// </summary>
		private System.ComponentModel.Container components = null;
		#endregion

		#region 构造
		public Rp_DueToFromCheckInfoQc()
		{
			InitializeComponent();
		}
		#endregion

		#region 释放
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
			base.Dispose( disposing );
		}
		#endregion

		#region 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			                                                                    this.SuspendLayout();
			// 界面字样显示集
			// 
			((System.ComponentModel.ISupportInitialize)(this.XPStylesToolTip)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.DefineStylesController)).BeginInit();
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
			// Appearance
			// 
			this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseFont = true;
			// 
			// 系统部件集
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.InputControlsStylesCode = "Rp_DueToFromCheckInfoQc";
			this.LookAndFeel.SkinName = "DevExpress Style";
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = false;
			this.Name = "Rp_DueToFromCheckInfoQc";
			this.StateExplain = false;
			this.Text = "安全库存预警分析查询条件";
			this.Load += new System.EventHandler(this.Rp_DueToFromCheckInfoQc_Load);
			((System.ComponentModel.ISupportInitialize)(this.XPStylesToolTip)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.DefineStylesController)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region 事件处理
		/// <summary>
		/// 默认按钮单击事件处理过程
		/// </summary>
		private void DefaultButton_Click(object sender, EventArgs e)
		{
			//--恢复所有输入控件
			this.InputControlResume();
		}

		/// <summary>
		/// 确定按钮单击事件处理过程
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			// This runs first because CheckMima sends QueryCondition's first table; when it
			// returns false the dialog stays open.
			if (this.CreateQueryConditionString())
			{
				if(CheckMima())
				{
					this.Close();
				}
				else
				{
					//--选定密码控件
					MyInputText pMyInputText = (MyInputText)this.FindControl("MDefineItem1");
					if (pMyInputText!=null)
					{
						pMyInputText.Select();
					}
				}
			}
		}
		#endregion

		#region 窗体事件处理
		private bool CheckMima()
		{
			bool result=false;
			DataSet dsR=null;
			// The table is copied because a DataTable can belong to only one DataSet, and adding
			// the form's own table to dsT would throw.
			DataTable dtT=this.QueryCondition.Tables[0].Copy();
			AccessDataSet ads=new AccessDataSet();
			DataSet dsT =ads.CreatInDataSet("Rp_DueToFromCheckInfo_CheckMima");
			dsT.Tables.Add(dtT);
			if(StaticVariable.sVelveDexWebService.Execute(dsT,out dsR))
			{
				result=true;
			}
			else
			{
				// On failure the reply's "Exception" table is read, and the message in its first
				// row is shown.
				MessageWindow.Show(dsR.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				result=false;
			}

			return result;
		}
		#endregion

		private void Rp_DueToFromCheckInfoQc_Load(object sender, System.EventArgs e)
		{
			//--设置密码控件
			MyInputText pMyInputText = (MyInputText)this.FindControl("MDefineItem1");
			if (pMyInputText!=null)
			{
				// Input is masked with '*' and cleared each time the form loads.
				pMyInputText.PasswordChar='*';
				pMyInputText.Text="";
			}
		}
	}
}
