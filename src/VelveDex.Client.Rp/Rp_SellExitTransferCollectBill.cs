using System;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 销售退货过帐单的汇总 (只读单据): 样式与查询操作由调用方给出
	/// </summary>
	public class Rp_SellExitTransferCollectBill : VelveDex.Win.Frm.FrmBill
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;

		public Rp_SellExitTransferCollectBill()
		{
			InitializeComponent();
		}

		public Rp_SellExitTransferCollectBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
		{
			InitializeComponent();
			this.InputTextStylesCode = inputTextStylesCode;
			this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
		}

		private void InitializeComponent()
		{
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] { this.SysHelpButton, this.ExitButton });
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			this.ExitButton.ImageIndex = 13;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1031";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "CWChecker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.Name = "Rp_SellExitTransferCollectBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.Text = "销售退货过帐汇总";
			this.ButtonClick += new System.EventHandler(this.Rp_SellExitTransferCollectBill_ButtonClick);
			this.Load += new System.EventHandler(this.Rp_SellExitTransferCollectBill_Load);
		}

		/// <summary>
		/// 以当前条件查询并显示; 失败时浏览状态下恢复控件并显示服务的消息
		/// </summary>
		private void BrowseOperation()
		{
			DataSet returnSet;
			if(!QueryOperation(ServerQueryOperationObjectCode,out returnSet))
			{
				if(OperationState==2) this.BillInputControlResume();
				if(returnSet!=null)
					MessageWindow.Show(returnSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				return;
			}
			BillBrowseData(returnSet,false);
		}

		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag==null) return;
			switch(e.Button.Tag.ToString())
			{
				case "SysHelpButton":
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					Close();
					break;
			}
		}

		private void Rp_SellExitTransferCollectBill_Load(object sender, System.EventArgs e)
		{
			if(this.OperationState==2 || this.Copy)
			{
				this.BrowseOperation();
				this.Copy=false;
			}
			XPButton boxButton=FindControl("BoxButton") as XPButton;
			if(boxButton!=null) boxButton.Anchor=AnchorStyles.Bottom | AnchorStyles.Left;
		}

		/// <summary>
		/// 箱数按钮: 显示或隐藏件重与箱数列
		/// </summary>
		private void Rp_SellExitTransferCollectBill_ButtonClick(object sender, System.EventArgs e)
		{
			XPButton button=sender as XPButton;
			GridInput gridInput=FindControl(GridInputName) as GridInput;
			if(button==null || button.Name!="BoxButton" || gridInput==null) return;
			foreach(string column in new string[] { "UnitWeight", "BoxQuantity" })
				if(gridInput.Cols.Contains(column)) gridInput.Cols[column].Visible=!gridInput.Cols[column].Visible;
		}
	}
}
