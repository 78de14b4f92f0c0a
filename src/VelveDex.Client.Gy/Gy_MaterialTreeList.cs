/*
 * Lists materials under a category tree that is loaded when the form opens. Selecting a node,
 * running the query dialog or pressing refresh each rewrite the shared QueryCondition and rerun
 * the list query. Toolbar buttons and shortcut keys both pass through SecurityOperation before
 * opening the material edit dialog in add, copy, update or browse state. The dialog receives
 * QueryReturnTable as its QueryData, so a save there updates the list rows in place. Button Tag
 * strings select the action in both the click handler and the permission check.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 物料分类树形列表页面
	/// </summary>
	public class Gy_MaterialTreeList :  VelveDex.Win.Frm.FrmTreeQueryList
	{
        //多个按钮分别建立对象
        private System.Windows.Forms.ToolBarButton AddButton;
        private System.Windows.Forms.ToolBarButton UpdateButton;
        private System.Windows.Forms.ToolBarButton DelButton;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton CopyButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        /// <summary>
        /// toolBarButton5 and toolBarButton4 are separators with no Tag, so the toolbar handler
        /// ignores clicks on them.
        /// </summary>
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton BrowseButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.ComponentModel.IContainer components = null;

        
		public Gy_MaterialTreeList()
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
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Gy_MaterialTreeList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			// 
			// treeView1
			// 
			this.treeView1.ItemHeight = 16;
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(220, 169);
			this.treeView1.TabIndex = 1;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 1;
			this.gridQuery1.Size = new System.Drawing.Size(232, 169);
			this.gridQuery1.TabIndex = 0;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.BrowseButton,
																						   this.CopyButton,
																						   this.AddButton,
																						   this.UpdateButton,
																						   this.DelButton,
																						   this.toolBarButton5,
																						   this.QueryButton,
																						   this.RefreshButton,
																						   this.toolBarButton4,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1232, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			this.TitleBar.Size = new System.Drawing.Size(456, 62);
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前记录内容来新增一条记录(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一条记录(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 4;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前记录内容(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 5;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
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
			this.BrowseButton.ToolTipText = "浏览当前记录详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// Gy_MaterialTreeList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "MaterialCode";
			this.ClientSize = new System.Drawing.Size(456, 273);
			this.InputControlsStylesCode = "Gy_MaterialList";
			this.Name = "Gy_MaterialTreeList";
			this.ServerDelOperationObjectCode = "Gy_Material_Delete";
			this.ServerQueryOperationObjectCode = "Gy_Material_QuerySortCondition";
			this.ServerQuerySortOperationObjectCode = "Gy_Material_QueryMaterialSort";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.StateExplain = false;
			this.TreeCodeFieldCode = "MaterialSortCode";
			this.TreeEndFlagFieldCode = "EndFlag";
			this.TreeGridConnectCode = "MaterialSortCode";
			this.TreeNameFieldCode = "MaterialSortName";
			this.TreeParentFieldCode = "ParentCode";
			this.TreeRootName = "物料分类";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Gy_MaterialTreeList_KeyDown);
			this.Load += new System.EventHandler(this.Gy_MaterialTreeList_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();

		}
        #endregion

//方法--------------------------------------------------------------------
//方法分布:
//1.浏览/新增/复制/修改/删除/查询/方法
//2.软件启动时是否可进行修改操作判断
//3.GRID窗口相关方法
//4.TOOLBAR相关方法
//基本方法------------------------------------------------------
        private void AddRowOperation()
        {
            //新增
            Gy_MaterialEdit AddFrm = new Gy_MaterialEdit();
            // The list table is handed to the dialog so a successful save there can update it. No
            // query condition is set, because add starts from an empty record.
            AddFrm.QueryData = QueryReturnTable;
            AddFrm.OperationState = VelveDex.Win.Common.StaticVariable.OnAddOperation;
            AddFrm.ShowDialog();

        }

        /// <summary>
        /// Shared by browse, update and copy. Copy passes add state with Copy set to true, so the
        /// dialog loads the selected record and then saves it as a new one.
        /// </summary>
        private void BrowseRowOperation(int OperationState,bool Copy)
        {
            //浏览
            if(gridQuery1.Rows.Count == gridQuery1.Rows.Fixed) return;
            // Returns when the current row is the last fixed row, meaning no data row is selected;
            // with one fixed row, that is row 0.
            if(gridQuery1.Row == gridQuery1.Rows.Fixed-1) return;
            // BrowseRowQueryCondition is refreshed from the selected row before it is handed to
            // the dialog, which queries by it on load.
            UpdateBrowseRowQueryCondition();
            Gy_MaterialEdit BrowseFrm = new Gy_MaterialEdit();
            BrowseFrm.Copy = Copy;
            BrowseFrm.QueryCondition = BrowseRowQueryCondition;
            BrowseFrm.OperationState = OperationState;
            BrowseFrm.QueryData = QueryReturnTable;
            BrowseFrm.ShowDialog();
        }

        private void DeleteButtonOperation()
        {
            //删除
            DeleteOperation();
        }

        /// <summary>
        /// The query dialog's QueryCondition is read after the dialog closes. Null means no
        /// condition was produced, and the current list is left as is.
        /// </summary>
        private void QueryButtonOperation()
        {
            //查询
            Gy_MaterialQc QcFrm = new Gy_MaterialQc();
            QcFrm.ShowDialog();
            if(QcFrm.QueryCondition != null)
            {
                // An existing condition table is cleared in place, keeping the same object for
                // later queries. A new Name/Value table named QueryCondition is built only when
                // none exists.
                if(this.QueryCondition != null)
                    this.QueryCondition.Clear();
                else
                {
                    DataTable dt = new DataTable("QueryCondition");
                    DataRow dr = dt.NewRow();
                    DataColumn dc = new DataColumn("Name");
                    dt.Columns.Add(dc);
                    dc = new DataColumn("Value");
                    dt.Columns.Add(dc);
                    this.QueryCondition = dt;
                }
                DataRow Row;
                // Count is the last row index. With zero rows it is -1 and the loop is skipped, so
                // the query runs with an empty condition.
                int Count = QcFrm.QueryCondition.Tables["QueryCondition"].Rows.Count -1,i;
                for(i=0; i <= Count; i++)
                {
                    Row = this.QueryCondition.NewRow();
                    Row["Name"] = QcFrm.QueryCondition.Tables["QueryCondition"].Rows[i]["Name"].ToString().Trim();
                    Row["Value"] = QcFrm.QueryCondition.Tables["QueryCondition"].Rows[i]["Value"].ToString().Trim();
                    this.QueryCondition.Rows.Add(Row);
                }
                QueryOperation();
            }
        }

        private void Gy_MaterialTreeList_Load(object sender, System.EventArgs e)
        {
            // Loads the category tree. The material list is queried from the tree's AfterSelect
            // handler and the toolbar, not here.
            QuerySortOperation();
        }
        
        //软件启动时是否可进行修改操作判断-----------------------
        private void SoftIsRegisterCheck()
        {
            //根据系统注册状态配置控件
            if(VelveDex.Win.Common.StaticVariable.IsServerRegistered == false)
            {
                // Without server registration, every button that changes data is disabled, while
                // browse, query and refresh stay available. The shortcut handler checks Enabled,
                // so F5, F3 and Ctrl+C are blocked too.
                AddButton.Enabled = false;
                UpdateButton.Enabled = false;
                DelButton.Enabled = false;
                CopyButton.Enabled = false;
            }
        }
        //GRID窗口相关方法------------------------------
        private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
        {
            //单击表格调用浏览表格
            BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnBrowseOperation,false);
        }
        
        //TOOLBAR相关方法------------------------------------------------------
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Untagged separators are skipped. Every tagged button is checked by SecurityOperation
            // before the switch acts on it.
            if(e.Button.Tag == null)return;
            if(SecurityOperation(sender,e.Button.Tag.ToString()) == false)return;
            switch(e.Button.Tag.ToString())
            {
                case "CopyButton":  //复制
                    BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnAddOperation,true);
                    break;
                case "AddButton":   //新增
                    AddRowOperation();
                    break;
                case "UpdateButton":    //修改
                    BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnUpdateOperation,false);
                    break;
                case "BrowseButton":    //浏览
                    BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnBrowseOperation,false);
                    break;
                case "DelButton":   //删除
                    DeleteButtonOperation();
                    break;
                case "QueryButton": //查询
                    QueryButtonOperation();
                    break;
                case "RefreshButton":   //刷新
                    QueryOperation();
                    break;
                case "SysHelpButton":   //帮助
                    // Help is raised by sending an F1 keystroke rather than by a direct call.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":  //退出
                    this.Close();
                    break;
            }        
        }

        // 快捷键
        private void Gy_MaterialTreeList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Shortcuts act only while the matching toolbar button is enabled, and they pass the
            // same permission check as a click. C and F need Ctrl held; F4 is caught and does
            // nothing.
            switch(e.KeyCode)
            {
                case Keys.F5:
                    if (AddButton.Enabled == true)
                    {
                        if (this.SecurityOperation(sender, AddButton.Tag.ToString()) == false) return;
                        AddRowOperation();
                    }
                    break;
                case Keys.F3:
                    if (UpdateButton.Enabled == true)
                    {
                        if (this.SecurityOperation(sender, UpdateButton.Tag.ToString()) == false) return;
                        BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnUpdateOperation, false);
                    }
                    break;
                case Keys.C:  //复制	Ctrl+C
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (CopyButton.Enabled == true)
                        {
                            if (this.SecurityOperation(sender, CopyButton.Tag.ToString()) == false) return;
                            BrowseRowOperation(VelveDex.Win.Common.StaticVariable.OnAddOperation, true);
                        }
                    }
                    break;
                case Keys.F:  //查询	Ctrl+F
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (QueryButton.Enabled == true)
                        {
                            if (this.SecurityOperation(sender, QueryButton.Tag.ToString()) == false) return;
                            QueryButtonOperation();
                        }
                    }
                    break;
                case Keys.F4:
                    break;
            }
        }

        private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // A tree selection replaces every condition, including any set by the query dialog,
            // with a single Sort row holding the node's Tag.
            QueryCondition.Clear();
            DataRow Row = QueryCondition.NewRow();
            Row["Name"] = "Sort";
            Row["Value"] = e.Node.Tag;
            QueryCondition.Rows.Add(Row);
            QueryOperation();

        }

        /// <summary>
        /// Returns true for an empty key and for buttons it does not list. Copy and add always ask
        /// CommonFunction.Security with the Gy_Material_Edit code. Update and delete ask only when
        /// a data row is selected, using the same test as BrowseRowOperation, and otherwise return
        /// true.
        /// </summary>
        private bool SecurityOperation(object sender,string KeyString)
        {
            if (KeyString.Trim() == "") return true;
            string OperationString = "Gy_Material_Edit";
            switch(KeyString)
            {
                case "CopyButton":
                    return VelveDex.Win.Common.CommonFunction.Security(OperationString);
                case "AddButton":
                    return VelveDex.Win.Common.CommonFunction.Security(OperationString);
                case "UpdateButton":
                    if(gridQuery1.Rows.Count != gridQuery1.Rows.Fixed && gridQuery1.Row != gridQuery1.Rows.Fixed-1)
                    {
                        return VelveDex.Win.Common.CommonFunction.Security(OperationString);
                    }
                    break;
                case "DelButton":
                    if(gridQuery1.Rows.Count != gridQuery1.Rows.Fixed && gridQuery1.Row != gridQuery1.Rows.Fixed-1)
                    {
                        return VelveDex.Win.Common.CommonFunction.Security(OperationString);
                    }
                    break;
            }
            return true;
        }
	}
}
