/*
 * A list form that asks for query conditions, shows the chosen warehouses and conditions in its
 * title bar, runs the base form's query and opens a read-only bill for the selected grid row. Load
 * enables a one-millisecond timer, and its first tick opens the condition dialog, so the dialog
 * appears after the form is shown. The toolbar dispatches on each button's Tag: Query reopens the
 * dialog, Refresh reruns the stored QueryCondition without it, and Browse, like a grid
 * double-click, opens the current row's bill. ParameterSetting hides profit columns according to
 * account settings.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using C1.Win.C1FlexGrid;

namespace VelveDex.Client.Kf
{
    /// <summary>
    /// Derives from FrmList, which supplies the gridQuery1, TitleBar, toolBarBase, QueryCondition
    /// and QueryOperation members used here; InitializeComponent sets that base form's
    /// ServerQueryOperationObjectCode and QueryReturnTableName for this list.
    /// </summary>
    public class Kf_InOutDetailFundInfoList : VelveDex.Win.Frm.FrmList
    {
        private ToolBarButton ExitButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton QueryButton;
        private ToolBarButton BrowseButton;
        private ToolBarButton toolBarButton1;
        /// <summary>
        /// Fires once after Load so that the first query dialog opens only after the form has been
        /// displayed.
        /// </summary>
        private Timer timer1;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Kf_InOutDetailFundInfoList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Clean up any resources being used.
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_InOutDetailFundInfoList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
            this.SuspendLayout();
            // 
            // gridQuery1
            // 
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 19;
            this.gridQuery1.TabIndex = 1;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridQuery1_DoubleClick);
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.QueryButton,
            this.BrowseButton,
            this.RefreshButton,
            this.toolBarButton1,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Size = new System.Drawing.Size(1152, 47);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.imageListBase.Images.SetKeyName(0, "");
            this.imageListBase.Images.SetKeyName(1, "");
            this.imageListBase.Images.SetKeyName(2, "");
            this.imageListBase.Images.SetKeyName(3, "");
            this.imageListBase.Images.SetKeyName(4, "");
            this.imageListBase.Images.SetKeyName(5, "");
            this.imageListBase.Images.SetKeyName(6, "");
            this.imageListBase.Images.SetKeyName(7, "");
            this.imageListBase.Images.SetKeyName(8, "");
            this.imageListBase.Images.SetKeyName(9, "");
            this.imageListBase.Images.SetKeyName(10, "");
            this.imageListBase.Images.SetKeyName(11, "");
            this.imageListBase.Images.SetKeyName(12, "");
            this.imageListBase.Images.SetKeyName(13, "");
            this.imageListBase.Images.SetKeyName(14, "");
            this.imageListBase.Images.SetKeyName(15, "");
            // 
            // TitleBar
            // 
            this.TitleBar.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(240)))), ((int)(((byte)(254)))));
            this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
            this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Name = "SysHelpButton";
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Name = "QueryButton";
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "录入查询条件";
            // 
            // BrowseButton
            // 
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "浏览";
            this.BrowseButton.ToolTipText = "显示单据明细";
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Kf_InOutDetailFundInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_InOutDetailFundInfoList";
            this.Name = "Kf_InOutDetailFundInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_InOutDetailFundInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_InOutDetailFundInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_InOutDetailFundInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// With bShowDialog true, the dialog's result replaces the stored condition, and a null
        /// result returns without querying, so the grid keeps its last results; with false
        /// (Refresh), the stored condition is reused, and nothing runs if no query has been made
        /// yet.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            if (bShowDialog == true)
            {
                Kf_InOutDetailFundInfoQc oKf_InOutDetailFundInfoQc = new Kf_InOutDetailFundInfoQc();
                oKf_InOutDetailFundInfoQc.ShowDialog();
                if (oKf_InOutDetailFundInfoQc.QueryCondition != null)
                {
                    // Builds a comma-separated list of the selected warehouses, for example rows
                    // "A" and "B" give ",A,B", and the Substring below strips the leading comma to
                    // give "A,B".
                    string sWarehouseNames = string.Empty;
                    foreach (DataRow dr in oKf_InOutDetailFundInfoQc.QueryCondition.Tables["Table1"].Rows)
                    {
                        sWarehouseNames += "," + dr["WareHouseName"].ToString();
                    }

                    // An empty Table1 leaves the string empty, and Substring is skipped because it
                    // would fail on an empty string.
                    if (sWarehouseNames != string.Empty)
                    {  
                        sWarehouseNames = sWarehouseNames.Substring(1, sWarehouseNames.Trim().Length - 1);
                    }
                    CommonFunction.FindControl(this.TitleBar, "WareHouseName").Text = sWarehouseNames;
                    
                    // The condition is stored on the form before the title bar is updated and the
                    // query runs, so a later Refresh reuses this same condition.
                    this.QueryCondition = oKf_InOutDetailFundInfoQc.QueryCondition;
                    CommonProcess oCommonProcess = new CommonProcess();
                    // Passes the dialog's TitleCondition to the title bar under the name
                    // "QueryCondition" so the conditions in use are shown above the grid.
                    oCommonProcess.BrowseRowData(this.TitleBar, "QueryCondition", oKf_InOutDetailFundInfoQc.TitleCondition);
                }
                else
                {
                    return;
                }
            }

            if (this.QueryCondition != null)
            {
                this.QueryOperation();
            }
        }

        /// <summary>
        /// Buttons are matched by Tag rather than Name; the separator has no Tag and is ignored by
        /// the null check.
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Tag == null)
                return;
            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":
                    QueryButtonOperation(true);
                    break;

                case "BrowseButton":
                    BrowseRowOperation();
                    break;

                case "RefreshButton":
                    QueryButtonOperation(false);
                    break;

                case "SysHelpButton":
                    // Sends an F1 keystroke so help goes through the same path as pressing F1
                    // itself.
                    SendKeys.Send("{F1}");
                    break;

                case "ExitButton":
                    this.Close();
                    break;

            }
        }

        private void Kf_InOutDetailFundInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape://退出Esc
                    break;
            }
        }
        /// <summary>
        /// ParameterSetting runs here during Load, before the timer's tick opens the query dialog.
        /// </summary>
        private void Kf_InOutDetailFundInfoList_Load(object sender, System.EventArgs e)
        {
            this.TitleBar.Visible = true;            
            this.timer1.Enabled = true;
            this.ParameterSetting();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The timer is disabled first so the modal dialog is shown only once; Refresh repaints
            // the form before ShowDialog blocks.
            this.timer1.Enabled = false;
            this.Refresh();
            this.QueryButtonOperation(true);
        }

        private void gridQuery1_DoubleClick(object sender, EventArgs e)
        {
            this.BrowseRowOperation();
        }
        /// <summary>
        /// Opens the bill behind the current grid row in browse mode, using the row's BillCode to
        /// choose the bill type and InOutMainID as its key.
        /// </summary>
        private void BrowseRowOperation()
        {
            // Nothing opens when the grid holds only fixed rows, for example Fixed = 1 and Count =
            // 1, or when the cursor is on the last fixed (header) row.
            if (this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed || (this.gridQuery1.Row == this.gridQuery1.Rows.Fixed - 1))
            {
                return;
            }

            string sBillClassCode = string.Empty;//单据类型代码
            string sBillID = string.Empty;//单据ID

            // Both columns must exist and hold non-blank values; a missing or blank one leaves its
            // string empty and the check below returns.
            if (this.gridQuery1.Cols.Contains("BillCode") && this.gridQuery1[this.gridQuery1.Row, "BillCode"] != null && this.gridQuery1[this.gridQuery1.Row, "BillCode"].ToString().Trim() != "")
            {
                sBillClassCode = this.gridQuery1[this.gridQuery1.Row, "BillCode"].ToString();
            }

            if (this.gridQuery1.Cols.Contains("InOutMainID") && this.gridQuery1[this.gridQuery1.Row, "InOutMainID"] != null && this.gridQuery1[this.gridQuery1.Row, "InOutMainID"].ToString().Trim() != "")
            {
                sBillID = this.gridQuery1[this.gridQuery1.Row, "InOutMainID"].ToString();
            }

            if (sBillClassCode == "" || sBillID == "")
                return;
            //调用查看单据
            VelveDex.Win.Common.QueryParameter qp = new VelveDex.Win.Common.QueryParameter("QueryCondition");
            qp.Rows.Add("InOutMainID", sBillID);
            Kf_TempBill oKf_TempBill;
            // Each listed code picks a bill layout and query pair for Kf_TempBill, passes it a
            // copy of qp, disposes qp, and opens the bill modally in Browse state with no
            // preloaded data; codes not listed open nothing.
            switch (sBillClassCode)
            {
                //出入库单据 （单据编号为事件类型编号）
                case "1020"://调拨入库
                    oKf_TempBill = new Kf_TempBill("Rp_StockInTransferDetailBill", "Rp_StockInTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;
                case "1021":// 调拨出库
                    oKf_TempBill = new Kf_TempBill("Rp_StockExitTransferDetailBill", "Rp_StockExitTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;
                case "1030":// 销售入库
                    oKf_TempBill = new Kf_TempBill("Rp_SellOutTransferDetailBill", "Rp_SellOutTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;
                case "1031":// 销售出库
                    oKf_TempBill = new Kf_TempBill("Rp_SellExitTransferDetailBill", "Rp_SellExitTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;
                case "1040"://其他入库
                    oKf_TempBill = new Kf_TempBill("Rp_OtherInTransferDetailBill", "Rp_OtherInTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;
                case "1041"://其他出库
                    oKf_TempBill = new Kf_TempBill("Rp_OtherOutTransferDetailBill", "Rp_OtherOutTransfer_ReportQueryOne");
                    oKf_TempBill.Copy = false;
                    oKf_TempBill.QueryCondition = qp.Copy();
                    qp.Dispose();
                    oKf_TempBill.OperationState = StaticVariable.OperationState.Browse;
                    oKf_TempBill.QueryData = null;
                    oKf_TempBill.ShowDialog();
                    break;

            }

        }

        /// <summary>
        /// A value of "0" for Gy_InReProfit hides the start, in and end profit columns, and a value
        /// of "0" for Gy_OutReProfit hides the out profit column; any other value leaves them
        /// visible. The Contains checks skip any column the grid lacks.
        /// </summary>
        private void ParameterSetting()
        {
            if (VelveDex.Win.Common.StaticVariable.GetAccInformation("Gy_InReProfit") == "0")
            {

                if (this.gridQuery1.Cols.Contains("StartReProfit"))
                {
                    this.gridQuery1.Cols["StartReProfit"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("InReProfit"))
                {
                    this.gridQuery1.Cols["InReProfit"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("EndReProfit"))
                {
                    this.gridQuery1.Cols["EndReProfit"].Visible = false;
                }
            }

            if (VelveDex.Win.Common.StaticVariable.GetAccInformation("Gy_OutReProfit") == "0")
            {
                if (this.gridQuery1.Cols.Contains("OutReProfit"))
                {
                    this.gridQuery1.Cols["OutReProfit"].Visible = false;
                }
            }
        }
    }
}
