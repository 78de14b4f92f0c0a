/*
 * A maximized list form that shows sell price records from the server query
 * "Rp_SellPrice_ConditionQuery" in gridQuery1 and opens the Rp_SellPriceBill dialog to add, copy
 * or browse them. Toolbar clicks and the F5, Ctrl+C and Ctrl+F keys lead to the same helpers. Add
 * and Copy first pass a permission check in SecurityOperation. Before the bill dialog opens,
 * UpdateBrowseRowQueryCondition refreshes BrowseRowQueryCondition, and the dialog then gets that
 * condition and QueryReturnTable. A condition chosen in the query dialog stays in QueryCondition,
 * so Refresh can run it again later.
 */
using System;

using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Common;
namespace VelveDex.Client.Rp
{
	public class Rp_SellPriceList : VelveDex.Win.Frm.FrmList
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
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		public Rp_SellPriceList()
		{
			InitializeComponent();
		}
 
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
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_SellPriceList));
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
			// Rp_SellPriceList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "PriceMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Rp_SellPriceList";
			this.Name = "Rp_SellPriceList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Rp_SellPrice_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_SellPriceList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			this.ResumeLayout(false);

		}
		
		//--------------------------新增一张单
		private void AddRowOperation()
		{
			//用询问生成过滤条件所有Condition
			UpdateBrowseRowQueryCondition();
			Rp_SellPriceBill VarInput=new Rp_SellPriceBill();
			VarInput.QueryCondition=BrowseRowQueryCondition;
			VarInput.QueryData=QueryReturnTable;
			VarInput.OperationState=OperationStateType.Add;
			// The dialog is modal, and the grid is not queried again after it closes.
			VarInput.ShowDialog();
		}


		//-------------------------浏览选中行
		private void BrowseRowOperation(int OperationState,bool Copy)
		{
			//判断数据表是否有行 还判断当前行的   Row!=Rows.Fixed 表示有数据行并且不是标题行
			if(gridQuery1.Rows.Count==gridQuery1.Rows.Fixed | gridQuery1.Row==gridQuery1.Rows.Fixed-1)
			{
				// With one fixed row, a grid holding only the header (Count 1) or a selection on
				// row 0 stops here. The | operator evaluates both tests before the result is used.
				return;
			}
			//判断Row行不能为节点
			if(gridQuery1.Rows[gridQuery1.Row].IsNode)
				return;
			//判断所选的行的关键字必须有值
			if(gridQuery1[gridQuery1.Row,BrowseQueryConditionColmnsCode]==null || 
				gridQuery1[gridQuery1.Row,BrowseQueryConditionColmnsCode].ToString().Trim()=="0")
			{
				// The key comes from the "PriceMainID" column. For example, " 0 " trims to "0" and
				// stops here, while "12" goes on to open the dialog.
				return;
			}
			//用询问生成过滤条件所有Condition
			UpdateBrowseRowQueryCondition();
			Rp_SellPriceBill VarInput=new Rp_SellPriceBill();
			VarInput.Copy=Copy;			
			VarInput.QueryCondition=BrowseRowQueryCondition;
			// Browse comes from the Browse button and double-click; Copy passes Add with Copy set
			// to true.
			VarInput.OperationState=OperationState;
			VarInput.QueryData=QueryReturnTable;
			VarInput.ShowDialog();
		}


		//----------------------------------询问数据
		private void QueryButtonOperation(bool bShowDialog)
		{
			// The Query button and Ctrl+F pass true; Refresh passes false.
			if(bShowDialog)
			{
				//询问查询条件
				Rp_SellPriceQc varQueryCondition=new Rp_SellPriceQc();
				varQueryCondition.ShowDialog();
				// A null condition means the dialog produced no expression, so the list keeps its
				// current contents.
				if(varQueryCondition.QueryCondition!=null)
				{
					this.QueryCondition=varQueryCondition.QueryCondition;
					if(this.QueryCondition !=null)
					{
						// QueryOperation is not defined here and is inherited from the base list
						// form.
						this.QueryOperation();
					}
				}
			}
			else
			{
				if(this.QueryCondition !=null)
				{
					this.QueryOperation();
				}
			}
		}

		//-----------------------浏览
		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-click browses in state 2 without copy, the same as the Browse button.
			BrowseRowOperation(OperationStateType.Browse,false);
		}
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The two separators have no Tag, so clicks on them end here.
			if(e.Button.Tag==null)
				return;
			// Only Copy and Add need the "Rp_SellPrice_Edit" right; every other tag passes this
			// check.
			if(this.SecurityOperation(sender,e.Button.Tag.ToString())==false)
				return;
			// These cases match the Tag strings set in InitializeComponent, so renaming a Tag
			// there breaks both this switch and SecurityOperation.
			switch(e.Button.Tag.ToString())
			{
					//复制
				case "CopyButton":
					// Copy opens the editor in state 0, the same state as Add, with the Copy flag
					// set so it starts from the selected row.
					BrowseRowOperation(OperationStateType.Add,true);
					break;

					//新增
				case "AddButton":
					AddRowOperation();
					break;
					//浏览
				case "BrowseButton":
					BrowseRowOperation(OperationStateType.Browse,false);
					break;
					//刷新
				case "RefreshButton":
					// Refresh reruns the last query without the dialog. Before any query has been
					// set, it does nothing.
					QueryButtonOperation(false);
					break;
					//帮助
				case "SysHelpButton":					
					// KeyDown has no F1 case, so the sent keystroke goes to whatever F1 handling
					// exists outside this file.
					SendKeys.Send("{F1}");
					break;
					//退出
				case "ExitButton":
					this.Close();
					break;
					//查询
				case "QueryButton":
					QueryButtonOperation(true);
					break;
			}
		}

		//-----------------------键盘
		private void Rp_SellPriceList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.F5:
					// A disabled Add button also turns off the F5 shortcut.
					if(this.AddButton.Enabled)
					{
						// Shortcut keys skip the toolbar handler, so the edit permission must be
						// checked here as well.
						if(this.SecurityOperation(sender,AddButton.Tag.ToString())==false)
							return;

						AddRowOperation();
					}
					break;
				case Keys.F:
					// Control.ModifierKeys reads the live keyboard state rather than e.Modifiers.
					if((Control.ModifierKeys & Keys.Control)==Keys.Control)
					{
						// Ctrl+F is gated on the Browse button being enabled, not the Query
						// button.
						if(this.BrowseButton.Enabled)
						{
							QueryButtonOperation(true);
						}
					}
					break;
				case Keys.C:
					if((Control.ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(this.CopyButton.Enabled)
						{
							if(this.SecurityOperation(sender,CopyButton.Tag.ToString())==false)
								return;

							this.BrowseRowOperation(OperationStateType.Add,true);
						}
					}
					break;
			}
		}



		private bool SecurityOperation(object sender, string KeyString)
		{
			// An empty key is treated as needing no permission.
			if(KeyString=="")
				return true;

			// Copy and Add are checked against this one operation code, so a right to one is a
			// right to both.
			string Operation="Rp_SellPrice_Edit";
			switch(KeyString)
			{
				case "CopyButton":
					return CommonFunction.Security(Operation);
				case "AddButton":
					return CommonFunction.Security(Operation);
			}
			// Any other tag, such as "BrowseButton" or "ExitButton", is allowed.
			return true;
		}
		

	}
}
