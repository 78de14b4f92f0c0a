/*
 * Lists operation types in a tree-and-grid form, where each tree node carries a bill type code in
 * Tag and shows a name followed by the code in brackets. Selecting a node remembers that code and
 * name and re-queries the grid with a single Sort condition set to the code. Toolbar clicks and
 * shortcut keys first pass SecurityOperation, then open Gy_OperationTypeEdit modally for add,
 * copy, update or browse, delete the current row, refresh, show help or close. The edit dialog
 * receives QueryReturnTable, so records it adds are merged straight into this grid's data. The
 * form's Load event runs the initial sort query.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using System.Resources;
using VelveDex.Win.UserControl;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Gy
{
    public class Gy_OperationTypeTreeList:FrmTreeQueryList
    {
        #region 公共函数

        /// <summary>
        /// Each button's Tag string is the key that BaseSettoolBar_ButtonClick and
        /// SecurityOperation switch on.
        /// </summary>
        private ToolBarButton AddButton;	//新增按钮
		private ToolBarButton UpdateButton;	//修改按钮
		private ToolBarButton DelButton;	//删除按钮
        private ToolBarButton ExitButton;	//退出按钮
		private ToolBarButton CopyButton;	//复制按钮
        private ToolBarButton RefreshButton; //刷新查询按钮
        private ToolBarButton SysHelpButton; //系统帮助按钮
        /// <summary>
        /// Separator buttons; they have no Tag, so clicks on them are ignored.
        /// </summary>
        private ToolBarButton toolBarButton5;
        private ToolBarButton toolBarButton4;
        private ToolBarButton BrowseButton; //浏览按钮

        #endregion
        #region 新增代码
        /// <summary>
        /// Set from the selected tree node and null when that node has no Tag. AddRowOperation
        /// refuses to add while it is null, and RefreshButtonOperation uses it to choose between a
        /// filtered query and a full sort query.
        /// </summary>
        private string myBillCode;
        private string myBillName;
        #endregion

        #region Windows 窗体设计器生成的代码
        #region 跨文件InitializeComponent代码 
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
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
        #endregion
        #endregion

        #region Constructor-Destructor
        public Gy_OperationTypeTreeList()
        {
            // Windows 窗体设计器支持所必需的
            InitializeComponent();
        }
        #endregion

        #region 自有函数
        /************************************************
		* 接口设计注意事项：
		* 1、说明自定义参数的含义
		* 2、说明输出参数。指函数执行成功，输出是什么；执行不成功，输出又是什么
		* 3、说明函数主要实现功能，以及其它特别需要表达的内容
		* 4、说明函数主要实现功能，以及其它特别需要表达的内容；特别是它与其它函数或全局变量的关系
		* *********************************************/

    
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Gy_OperationTypeTreeList));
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
            this.RefreshButton,
            this.toolBarButton4,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(1272, 43);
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
            // Gy_OperationTypeTreeList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BrowseQueryConditionColmnsCode = "OperationTypeCode";
            this.ClientSize = new System.Drawing.Size(456, 273);
            this.InputControlsStylesCode = "Gy_OperationTypeList";
            this.Name = "Gy_OperationTypeTreeList";
            this.ServerDelOperationObjectCode = "Gy_OperationType_Delete";
            this.ServerQueryOperationObjectCode = "Gy_OperationType_QuerySortCondition";
            this.ServerQuerySortOperationObjectCode = "Gy_OperationType_SortQueryCondition";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.StateExplain = false;
            this.TreeCodeFieldCode = "BillCode";
            this.TreeGridConnectCode = "BillCode";
            this.TreeNameFieldCode = "BillName";
            this.TreeParentFieldCode = "";
            this.TreeRootName = "单据类型";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Gy_OperationTypeTreeList_KeyDown);
            this.Load += new System.EventHandler(this.Gy_OperationTypeTreeList_Load);
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();

        }
        #endregion

        #region Event

        //新增事件处理
        private void AddRowOperation()
        {
            // A new record needs a bill type, so the user must first select a tree node that
            // carries a code.
            if (myBillCode == null)
            {
                MessageWindow.Show("请选中单据类型再新增！",StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            Gy_OperationTypeEdit frmNew = new Gy_OperationTypeEdit();
            #region 新增代码
            // Sharing QueryReturnTable lets the edit dialog merge a newly saved record into this
            // grid.
            frmNew.QueryData = this.QueryReturnTable;
            frmNew.OperationState = StaticVariable.OnAddOperation;
            frmNew.myBillCode = myBillCode.ToString();
            frmNew.myBillName = myBillName.ToString();
            #endregion
            frmNew.ShowDialog();
        }

        //修改,复制，浏览事件处理
        private void BrowseRowOperation(int OperationState, bool Copy)
        {
            // Nothing to open when the grid has only fixed header rows or the cursor is on the
            // last fixed row. Example: with Fixed = 1 and Count = 1 the grid holds no data and the
            // method returns.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
            {
                return;
            }
            // Rows flagged IsNode are skipped; only ordinary data rows open the edit dialog.
            if (this.gridQuery1.Rows[this.gridQuery1.Row].IsNode) return;

            // The condition is rebuilt from the current row before the dialog is created, so the
            // dialog's load queries that record. Copy with the add state loads the existing record
            // and then saves it as an insert.
            UpdateBrowseRowQueryCondition();
            Gy_OperationTypeEdit frmRowBrowse = new Gy_OperationTypeEdit();
            frmRowBrowse.Copy = Copy;
            frmRowBrowse.QueryCondition = this.BrowseRowQueryCondition;
            frmRowBrowse.OperationState = OperationState;
            #region 新增代码
            frmRowBrowse.QueryData = this.QueryReturnTable;
            #endregion
            frmRowBrowse.ShowDialog();
        }

        //删除事件处理
        private void DeleteButtonOperation()
        {
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
            {
                return;
            }
            // The same row guards as BrowseRowOperation apply before the base delete runs.
            if (this.gridQuery1.Rows[this.gridQuery1.Row].IsNode) return;

            DeleteOperation();
        }
        #endregion

        #region Event Handling

        //窗体装入事件处理
        private void Gy_OperationTypeTreeList_Load(object sender, System.EventArgs e)
        {
            QuerySortOperation();
        }

        //双击事件处理
        private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
        {
            BrowseRowOperation(StaticVariable.OnBrowseOperation,false);
        }

        //工具按钮事件处理
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Untagged buttons are ignored, and every tagged action must pass the permission check
            // before it runs.
            if (e.Button.Tag == null)
                return;
            if (!SecurityOperation(sender, e.Button.Tag.ToString()))
                return;
            switch (e.Button.Tag.ToString())
            {
                case "CopyButton":
                    {
                        BrowseRowOperation(StaticVariable.OnAddOperation, true);
                        break;
                    }
                case "AddButton":
                    {
                        AddRowOperation();
                        break;
                    }
                case "UpdateButton":
                    {
                        BrowseRowOperation(StaticVariable.OnUpdateOperation, false);
                        break;
                    }
                case "BrowseButton":
                    {
                        BrowseRowOperation(StaticVariable.OnBrowseOperation, false);
                        break;
                    }
                case "DelButton":
                    {
                        DeleteButtonOperation();
                        break;
                    }
                case "RefreshButton":
                    {
                        RefreshButtonOperation();
                        break;
                    }
                case "SysHelpButton":
                    {
                        // Help is requested by sending an F1 keystroke rather than by a direct
                        // call.
                        SendKeys.Send("{F1}");
                        break;
                    }
                case "ExitButton":
                    {
                        this.Close();
                        break;
                    }
            }
        }

        //快捷键事件处理
        private void Gy_OperationTypeTreeList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Shortcut keys repeat the toolbar actions only while the matching button is enabled,
            // and they go through the same permission check. F4 does nothing.
            switch (e.KeyCode)
            {
                case Keys.F5:
                    {
                        if (this.AddButton.Enabled==true)
                        {
                            if (!SecurityOperation(sender, this.AddButton.Tag.ToString())) 
                                return;                           
                            AddRowOperation();
                        }
                        break;
                    }
                case Keys.F3:
                    {
                        if (this.UpdateButton.Enabled==true)
                        {
                            if (!SecurityOperation(sender, this.UpdateButton.Tag.ToString())) 
                                return;                           
                            BrowseRowOperation(StaticVariable.OnUpdateOperation,false);
                        }
                        break;
                    }
                case Keys.C:
                    {
                        // Ctrl+C is detected from the current modifier state, so a plain C press
                        // does nothing.
                        if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                        {
                            if (this.CopyButton.Enabled==true)
                            {
                                if (!SecurityOperation(sender, this.CopyButton.Tag.ToString())) 
                                    return;                            
                                BrowseRowOperation(StaticVariable.OnAddOperation,true);
                            }
                        }
                        break;
                    }
                case Keys.F4:
                    {
                        break;
                    }
            }

        }
        #endregion

        #region 新增代码
        /// <summary>
        /// The bracketed code is stripped from the node text to get the name. Example: Text
        /// "Sale(S1)" with Tag "S1" gives code "S1" and name "Sale".
        /// </summary>
        private void treeView1_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (e.Node.Tag != null)
            {
                myBillCode = e.Node.Tag.ToString().Trim();
                myBillName = e.Node.Text.Trim().ToString().Replace("(" + e.Node.Tag.ToString().Trim() + ")", "");
            }
            else
            {
                myBillCode = null;
                myBillName = null;
            }

            // The condition is reset to exactly one Sort row holding the node's Tag, which may be
            // null, before the grid is re-queried.
            this.QueryCondition.Clear();
            DataRow drNew = this.QueryCondition.NewRow();
            drNew["Name"] = "Sort";
            drNew["Value"] = e.Node.Tag;
            this.QueryCondition.Rows.Add(drNew);
            QueryOperation();
        }

        /// <summary>
        /// 权限控制函数
        /// 说明：返回如果操作合法，返回值是true，否则返回值是false。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="KeyString"></param>
        /// <returns></returns>
        private bool SecurityOperation(object sender, string KeyString)
        {

            // An empty key passes. Copy and Add always require permission on the edit module,
            // while Update and Delete skip the check when no data row is selected, since those
            // actions then do nothing. Any other key passes.
            if (KeyString.Trim() == "")
                return true;

            string ModuleCode = "Gy_OperationType_Edit";

            switch (KeyString)
            {
                case "CopyButton":
                    {
                        return CommonFunction.Security(ModuleCode);
                    }
                case "AddButton":
                    {
                        return CommonFunction.Security(ModuleCode);
                    }
                case "UpdateButton":
                    {
                        if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
                        {
                            return true;
                        }
                        return CommonFunction.Security(ModuleCode);
                    }
                case "DelButton":
                    {
                        if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
                        {
                            return true;
                        }
                        return CommonFunction.Security(ModuleCode);
                    }
            }
            return true;
        }

        //刷新按钮事件处理
        private void RefreshButtonOperation()
        {
            // Refresh repeats the Sort query for the remembered code; with no code selected it
            // reruns the full sort query instead.
            if (myBillCode != null)
            {
                this.QueryCondition.Clear();
                DataRow drNew = this.QueryCondition.NewRow();
                drNew["Name"] = "Sort";
                drNew["Value"] = myBillCode;
                this.QueryCondition.Rows.Add(drNew);
                QueryOperation();
            }
            else
            {
                QuerySortOperation();
            }
        }
        #endregion
    }
}
