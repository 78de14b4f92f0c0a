/*
 * Shows inventory query results in a grid and opens Kf_InventoryBill to browse, add or copy a
 * record. Toolbar clicks and shortcut keys both go through SecurityOperation before reaching the
 * row operations, and Copy and Add need the Kf_Inventory_Edit permission. Before the bill form
 * opens, UpdateBrowseRowQueryCondition is called so the condition passed to it matches the current
 * row. The list's result table is also passed to that form as QueryData. A query either asks
 * Kf_InventoryQc for a new condition or reruns the stored one.
 */
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 库存表列表
	/// </summary>
	public class Kf_InventoryList : VelveDex.Win.Frm.FrmList 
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
		private System.ComponentModel.IContainer components = null;
		
		public Kf_InventoryList()
		{
			InitializeComponent();

		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Windows 窗体设计器生成的代码
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_InventoryList));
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
			this.gridQuery1.AllowDrop = true;
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.TabIndex = 1;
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
			// Kf_InventoryList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "InventoryMainID";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Kf_InventoryList";
			this.Name = "Kf_InventoryList";
			this.ServerQueryOperationObjectCode = "Kf_Inventory_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_InventoryList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void AddRowOperation()
		{
			this.UpdateBrowseRowQueryCondition();
			VelveDex.Client.Kf.Kf_InventoryBill ChildForm =new VelveDex.Client.Kf.Kf_InventoryBill();
			ChildForm.QueryCondition = this.BrowseRowQueryCondition;
			ChildForm.QueryData = this.QueryReturnTable;
			ChildForm.OperationState = VelveDex.Win.Common.StaticVariable.OperationState.Add;
			ChildForm.ShowDialog();

		}
		/// <summary>
		/// Copy is passed as true only together with Add mode, for the copy action; browsing passes
		/// Browse mode and false.
		/// </summary>
		private void BrowseRowOperation(int OperationState, bool Copy)
		{
			// Exits when no data row is selected, meaning the grid has only fixed rows or the
			// cursor is on the last fixed row. For example, with Rows.Fixed = 1, either Rows.Count
			// = 1 or Row = 0 returns here.
			if (this.gridQuery1.Rows.Count==this.gridQuery1.Rows.Fixed || this.gridQuery1.Row==(this.gridQuery1.Rows.Fixed-1))
			{
				return;
			}
			// A key column value of null or "0" counts as no record, so no bill form opens.
			if(this.gridQuery1[this.gridQuery1.Row,this.BrowseQueryConditionColmnsCode]==null || this.gridQuery1[this.gridQuery1.Row,this.BrowseQueryConditionColmnsCode].ToString().Trim()=="0")
				return;
			this.UpdateBrowseRowQueryCondition();
			VelveDex.Client.Kf.Kf_InventoryBill ChildForm =new VelveDex.Client.Kf.Kf_InventoryBill();
			ChildForm.Copy = Copy;
			ChildForm.QueryCondition = this.BrowseRowQueryCondition;
			ChildForm.OperationState = OperationState;
			ChildForm.QueryData = this.QueryReturnTable;
			ChildForm.ShowDialog();
		}
		private void QueryButtonOperation(bool bShowDialog)
		{
			if (bShowDialog)
			{
				VelveDex.Client.Kf.Kf_InventoryQc ChildForm=new Kf_InventoryQc();
				ChildForm.ShowDialog();
				// If the dialog leaves QueryCondition null, the previous condition is kept and no
				// query runs.
				if (ChildForm.QueryCondition!=null)
				{
					this.QueryCondition=ChildForm.QueryCondition;
					if (this.QueryCondition!=null)
					{
						this.QueryOperation();
					}
				}
			}
			else
			{
				// Refresh reruns the stored condition and does nothing when no condition is
				// stored.
				if (this.QueryCondition!=null)
				{
					this.QueryOperation();
				}
			}

		}
		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			this.BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OperationState.Browse,false);
		}
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The separator buttons have no Tag, so clicks on them are ignored here.
			if(e.Button.Tag==null) return;
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString())) return;
			switch(e.Button.Tag.ToString())
			{
				case "CopyButton":
					//复制
					this.BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OperationState.Add,true);
					break;
				case "AddButton":
					//新增
					this.AddRowOperation();
					break;
				case "BrowseButton":	//浏览
					this.BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OperationState.Browse,false);
					break;
				case "RefreshButton":	//刷新
					this.QueryButtonOperation(false);
					break;
				case "SysHelpButton":	//F1帮助
					// Help is reached by sending an F1 keystroke rather than opening help
					// directly.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
				case "QueryButton":
					this.QueryButtonOperation(true);
					break;
			
			}
		}
		private void Kf_InventoryList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case System.Windows.Forms.Keys.F5:		//新增一张单据(F5)
					if(this.AddButton.Enabled)
					{
						// The permission is checked here as well because the key path does not
						// pass through the toolbar handler.
						if(!this.SecurityOperation(sender,this.AddButton.Tag.ToString())) return;
						this.AddRowOperation();
					}
					break;
				// No permission check is needed for Ctrl+F, since SecurityOperation returns true
				// for the QueryButton tag.
				case System.Windows.Forms.Keys.F:
					if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
					{
						if(this.BrowseButton.Enabled)
						{
							//查询(Ctrl+F)
							this.QueryButtonOperation(true);
						}
					}
					break;
				case System.Windows.Forms.Keys.C:
					if ((System.Windows.Forms.Control.ModifierKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
					{
						if(this.CopyButton.Enabled)
						{
							if(!this.SecurityOperation(sender,this.CopyButton.Tag.ToString())) return;
							//通过复制当前单据新增一张单据(Ctrl+C)
							this.BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OperationState.Add,true);
						}
					}
					break;
			}
		}
		private bool SecurityOperation(object sender, string KeyString)
		{
			// An empty key, and any tag other than CopyButton or AddButton, passes without a
			// check.
			if(KeyString=="") return true;
			//复制(CopyButton),权限编码[Kf_Inventory_Edit]
			//新增(AddButton),权限编码[Kf_Inventory_Edit]
			switch(KeyString)
			{
				case "CopyButton":
					return VelveDex.Win.Common.CommonFunction.Security("Kf_Inventory_Edit");
				case "AddButton":
					return VelveDex.Win.Common.CommonFunction.Security("Kf_Inventory_Edit");
			}
			return true;
		}
	}
}
