 /*
  * Sales-order list form built on FrmList. Toolbar buttons, F5, Ctrl+F, Ctrl+C and double-clicks
  * on the result grid open Xs_OrderBill as a modal dialog for adding, copying or browsing, or open
  * Xs_OrderQc to set a new query condition. Each bill dialog receives BrowseRowQueryCondition,
  * refreshed just before opening, and QueryReturnTable. Add and copy first pass SecurityOperation,
  * which checks the Xs_Order_Edit right. The designer block names Xs_Order_ConditionQuery as the
  * server query and OrderMainID as the column identifying each row.
  */
 using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;

using C1.Win.C1FlexGrid;

namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderList 的摘要说明。
	/// </summary>
	public class Xs_OrderList :VelveDex.Win.Frm.FrmList	
	{
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton CopyButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton BrowseButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Xs_OrderList()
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
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_OrderList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
				this.BrowseButton,
				this.CopyButton,
				this.AddButton,
				this.toolBarButton5,
				this.QueryButton,
				this.RefreshButton,
				this.toolBarButton4,
				this.SysHelpButton,
				this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1176, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前单据内容来新增一张单据(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Pushed = true;
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前单据详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// Xs_OrderList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "OrderMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Xs_OrderList";
			this.Name = "Xs_OrderList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Xs_Order_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xs_OrderList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		/// <summary>
		/// Opens a new bill in add state. It needs no selected row, but still passes the refreshed
		/// row condition and the result table to the dialog.
		/// </summary>
		private void AddRowOperation()
		{
			UpdateBrowseRowQueryCondition();
			Xs_OrderBill Dlg= new Xs_OrderBill();			
			Dlg.QueryCondition=BrowseRowQueryCondition;			
			Dlg.QueryData=QueryReturnTable;
			Dlg.OperationState=StaticVariable.OnAddOperation;
			Dlg.ShowDialog();			
		}

		private void BrowseRowOperation(int OperationState,bool Copy)
		{			
			// Nothing opens when the grid has only fixed rows, or when the cursor sits on the last
			// fixed row.
			if(gridQuery1.Rows.Count==gridQuery1.Rows.Fixed || gridQuery1.Row==gridQuery1.Rows.Fixed-1)
				return;  
			// Outline node rows are skipped.
			if(gridQuery1.Rows[gridQuery1.Row].IsNode)
				return;
			// A row whose OrderMainID cell is null or "0" identifies no order, so nothing opens.
			if(gridQuery1[gridQuery1.Row,BrowseQueryConditionColmnsCode]==null ||gridQuery1[gridQuery1.Row,BrowseQueryConditionColmnsCode].ToString().Trim()=="0")
				return;
			UpdateBrowseRowQueryCondition();
			Xs_OrderBill XOB= new Xs_OrderBill();
			// Copy is true only on the copy path, which also passes the add state; browsing passes
			// false with the browse state.
			XOB.Copy=Copy;
			XOB.QueryCondition=BrowseRowQueryCondition;			
			XOB.OperationState=OperationState;
			XOB.QueryData=QueryReturnTable;
			XOB.ShowDialog();
		}

		/// <summary>
		///  
		/// </summary>
		/// <param name="bShowDialog"></param>
		private void QueryButtonOperation(bool bShowDialog)
		{
			// With the dialog, a null QueryCondition from Xs_OrderQc keeps the previous condition
			// and runs no query. Without the dialog (refresh), the last condition is rerun, or
			// nothing happens if none has been set yet.
			if(bShowDialog)
			{
				Xs_OrderQc QCF=new Xs_OrderQc();
				QCF.ShowDialog();
				if(QCF.QueryCondition!=null)
				{
					QueryCondition=QCF.QueryCondition;
					if(QueryCondition!=null)
					{
						QueryOperation();
					}
				}

			}
			else
			{
				if(QueryCondition!=null)
				{
					QueryOperation();
				}
			}
		}

		/// <summary>
		/// gridBaseSetQuery_DoubleClick
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void gridBaseSetQuery_DoubleClick(object sender, EventArgs e)
		{
			BrowseRowOperation(StaticVariable.OnBrowseOperation,false);
		}

        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag==null)
				return;
			// Security is checked before dispatch; only CopyButton and AddButton can fail it, and
			// every other tag passes.
			if(!SecurityOperation(sender,e.Button.Tag.ToString()))
				return;
			switch(e.Button.Tag.ToString())
			{
				case "CopyButton":   //复制
					BrowseRowOperation(StaticVariable.OnAddOperation,true);
					break;	
				case "AddButton":   //新增
					AddRowOperation();	
					break;
				case "BrowseButton":   //浏览
					BrowseRowOperation(StaticVariable.OnBrowseOperation,false);	
					break;
				case "RefreshButton":  //刷新 
					QueryButtonOperation(false);	
					break;
				case "SysHelpButton":
					SendKeys.Send("{F1}");	
					break;   
				case "ExitButton":   //退出	
					Close();
					break;
				case "QueryButton":   //查询	
					QueryButtonOperation(true);
					break;

			}		
		}

		/// <summary>
		/// Shortcuts act only while their button is enabled. This path calls SecurityOperation
		/// itself because it does not go through the toolbar handler.
		/// </summary>
		private void Xs_OrderList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F5:
					if(AddButton.Enabled) //新增
					{
						if(!SecurityOperation(sender,AddButton.Tag.ToString()))
							return;
						AddRowOperation();
					}
					break;

				case Keys.F:   //ctrl+f==查询
					// ModifierKeys is read when the key event fires, so F or C pressed without
					// Control held does nothing.
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(BrowseButton.Enabled)
						{
							QueryButtonOperation(true);
						}
					}	
					break;
				case Keys.C:
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(CopyButton.Enabled)  //复制
						{
							if(!SecurityOperation(sender,CopyButton.Tag.ToString()))
								return;
							BrowseRowOperation(StaticVariable.OnAddOperation,true);
						}
					}
					
					break;
			}
		}
		private bool SecurityOperation(object sender,string KeyString)
		{
			
			// An empty key passes without a check; tags other than CopyButton and AddButton fall
			// out of the switch and also pass.
			if(KeyString=="")
				return true;
			string SecurityKey="Xs_Order_Edit";
			switch(KeyString)
			{
				case "CopyButton":   //复制
					if(!CommonFunction.Security(SecurityKey))
						return false;
					break;
				case "AddButton": //新增
					if(!CommonFunction.Security(SecurityKey))
						return false;
					break;
			}
			
			return true;
		}
	}
}
