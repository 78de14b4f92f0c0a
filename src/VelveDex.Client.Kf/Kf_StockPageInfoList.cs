/*
 * A modal condition dialog collects filters, and the server returns a list of materials. Each
 * material becomes one numbered page. The toolbar's first, previous, next and last buttons move
 * between pages. For the current page, the title bar shows that material's details and the grid
 * loads its detail rows through a second server query. Two things are kept for later page
 * requests: the filter pairs in DtAccountCondition and the page list in DtMaterialCondition.
 * Double-clicking a grid row opens the matching bill read-only in a separate modal form.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using VelveDex.Win.UserControl.InputText;

namespace VelveDex.Client.Kf
{
    public class Kf_StockPageInfoList : VelveDex.Win.Frm.FrmList
    {
        private ToolBarButton ExitButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton toolBarButton4;
        private ToolBarButton QueryButton;
        private ToolBarButton BrowseButton;
        private ToolBarButton HeadRowButton;
        private ToolBarButton TopRowButton;
        private ToolBarButton DownRowButton;
        private ToolBarButton EndRowButton;
        private ToolBarButton toolBarButton1;

        /// <summary>
        /// Holds the name/value pairs that every page request sends: only the year and period
        /// bounds plus the joined warehouse codes. It is cleared and rebuilt each time the dialog
        /// returns a condition.
        /// </summary>
        private VelveDex.Win.Common.QueryParameter DtAccountCondition = new QueryParameter();  //查询条件

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timer1;
        private DataTable dtMaterialCondition = null;

        /// <summary>
        /// One-based page index matched against IdColumn. It stays 0 until the first query loads a
        /// page, so an earlier Top or Now request selects nothing and clears the grid.
        /// </summary>
        private int iNowRow = 0;                   //当前明细居一结构数据行
        /// <summary>
        /// Set from the row count of the server's material list. The End button selects this
        /// IdColumn value.
        /// </summary>
        private int iTotalRow = 0;                  //明细据一共有的数据单数量

        public Kf_StockPageInfoList()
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
            // Only the designer container is disposed here; the base form handles its own
            // resources afterwards.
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
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_StockPageInfoList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
            this.TopRowButton = new System.Windows.Forms.ToolBarButton();
            this.DownRowButton = new System.Windows.Forms.ToolBarButton();
            this.EndRowButton = new System.Windows.Forms.ToolBarButton();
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
            this.toolBarButton4,
            this.HeadRowButton,
            this.TopRowButton,
            this.DownRowButton,
            this.EndRowButton,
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
            this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(240)), ((System.Byte)(254)));
            this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(245)), ((System.Byte)(255)));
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
            // toolBarButton4
            // 
            this.toolBarButton4.Name = "toolBarButton4";
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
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
            // HeadRowButton
            // 
            this.HeadRowButton.ImageIndex = 12;
            this.HeadRowButton.Name = "HeadRowButton";
            this.HeadRowButton.Tag = "HeadRowButton";
            this.HeadRowButton.Text = "首张";
            // 
            // TopRowButton
            // 
            this.TopRowButton.ImageIndex = 14;
            this.TopRowButton.Name = "TopRowButton";
            this.TopRowButton.Tag = "TopRowButton";
            this.TopRowButton.Text = "上张";
            // 
            // DownRowButton
            // 
            this.DownRowButton.ImageIndex = 15;
            this.DownRowButton.Name = "DownRowButton";
            this.DownRowButton.Tag = "DownRowButton";
            this.DownRowButton.Text = "下张";
            // 
            // EndRowButton
            // 
            this.EndRowButton.ImageIndex = 13;
            this.EndRowButton.Name = "EndRowButton";
            this.EndRowButton.Tag = "EndRowButton";
            this.EndRowButton.Text = "末张";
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
            // Kf_StockPageInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BrowseQueryConditionColmnsCode = "InOutMainID";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_StockPageInfoList";
            this.Name = "Kf_StockPageInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_StockPageInfoList_Query";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_StockPageInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_StockPageInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region 工具栏按扭触发
        /// <summary>
        /// 查询
        /// </summary>
	
	    private void QueryButtonOperation(bool bShowDialog)
        {
            
            // True runs the full dialog-and-server path. False is the Refresh path, which only
            // reloads the current page with the filters already held.
            if (bShowDialog)
            {
                Kf_StockPageInfoQc frmQc = new Kf_StockPageInfoQc();
                frmQc.ShowDialog();
                // A null QueryCondition after the dialog closes leaves the previous filters and
                // page list untouched.
                if (frmQc.QueryCondition != null)
                {
                    // The base form's QueryCondition is set here, and the Refresh branch below
                    // checks it before reloading.
                    QueryCondition = frmQc.QueryCondition;
                    string WareHouseIds = string.Empty;
                    // Builds a comma list with a leading comma, one entry per selected warehouse.
                    // For codes 01 and 02 it becomes ",01,02", and the Substring below cuts it to
                    // "01,02" (start 1, length 6-1=5).
                    foreach (DataRow dr in frmQc.QueryCondition.Tables["Table1"].Rows)
                    {
                        WareHouseIds = WareHouseIds + "," + dr["WareHouseCode"].ToString();
                    }
                    if (WareHouseIds != string.Empty)
                    {
                        WareHouseIds = WareHouseIds.Substring(1,WareHouseIds.Trim().Length - 1);
                    }

                        
                    VelveDex.Win.Frm.CommonProcess cp = new VelveDex.Win.Frm.CommonProcess();
                    // Shows the dialog's readable summary of the chosen conditions in the title
                    // bar.
                    cp.BrowseRowData(TitleBar, "QueryCondition", frmQc.TitleCondition);

                    DtAccountCondition.Clear();
                    QueryParameter qp = new QueryParameter();
                    foreach (DataRow dr in frmQc.QueryCondition.Tables["QueryCondition"].Rows)
                    {
                        string name = dr["Name"].ToString().Trim();
                        // Only these four year and period names are kept for the per-page detail
                        // query. Every condition row still goes into qp for the material-list
                        // request.
                        switch (name)
                        {
                            case "KjYearBegin":
                                // A blank value is sent as the literal text "null" rather than an
                                // empty string. The same mapping is used for every pair in this
                                // method.
                                DtAccountCondition.Rows.Add(new Object[] { dr["Name"].ToString().Trim(), dr["Value"].ToString().Trim() == "" ? "null" : dr["Value"].ToString().Trim() });
                                break;
                            case "KjYearEnd":
                                DtAccountCondition.Rows.Add(new Object[] { dr["Name"].ToString().Trim(), dr["Value"].ToString().Trim() == "" ? "null" : dr["Value"].ToString().Trim() });
                                break;
                            case "PeriodBegin":
                                DtAccountCondition.Rows.Add(new Object[] { dr["Name"].ToString().Trim(), dr["Value"].ToString().Trim() == "" ? "null" : dr["Value"].ToString().Trim() });
                                break;
                            case "PeriodEnd":
                                DtAccountCondition.Rows.Add(new Object[] { dr["Name"].ToString().Trim(), dr["Value"].ToString().Trim() == "" ? "null" : dr["Value"].ToString().Trim() });
                                break;
                        }

                        qp.Rows.Add(new Object[] { dr["Name"].ToString().Trim(), dr["Value"].ToString().Trim() == "" ? "null" : dr["Value"].ToString().Trim() });
                    }

                    // The warehouse list is appended after the loop, so both requests carry it
                    // even when no warehouse was chosen (then as an empty string).
                    DtAccountCondition.Rows.Add(new Object[] { "WareHouseCode", WareHouseIds });
                    qp.Rows.Add(new Object[] { "WareHouseCode", WareHouseIds });

                    // The request set is created from the named operation code, and qp is attached
                    // as its parameter table.
                    DataSet dsQuery = new AccessDataSet().CreatInDataSet("Kf_StockPageInfo_MaterialCondition");
                    dsQuery.Tables.Add(qp);

                    DataSet dsReturn = new DataSet();
                    // Execute reports success through its return value and fills dsReturn either
                    // way. On failure, the message is read from its Exception table.
                    if (StaticVariable.sVelveDexWebService.Execute(dsQuery, out dsReturn))
                    {   
                        // Replaces the lazily built empty page table with a copy of the server's
                        // list. The server's IdColumn numbering is what paging selects on.
                        DtMaterialCondition = dsReturn.Tables["MaterialCondition"].Copy();

                        iTotalRow = DtMaterialCondition.Rows.Count;//记数
                        // This label is overwritten with the fuller "page x of n" text once
                        // QueryDataOperation finds the first page.
                        CommonFunction.FindControl(this.TitleBar, "TotalPage").Text = "共" + DtMaterialCondition.Rows.Count.ToString().Trim() + "页";

                        QueryDataOperation("First");
                    }
                    else
                    {
                        MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }

                    dsQuery.Dispose();
                    dsReturn.Dispose();
                }
            }
            else
            {
                // Refresh does nothing until a condition with at least one row has been loaded.
                if (QueryCondition.Tables.Contains("QueryCondition") && QueryCondition.Tables["QueryCondition"].Rows.Count != 0)
                {
                    QueryDataOperation("Now");
                }
            }
    }


	    private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
	    {
            // Separator buttons have no Tag, so clicks on them fall out here.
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
                case "HeadRowButton":
                    QueryDataOperation("First");
                    break;
                case "EndRowButton":
                    QueryDataOperation("End");
                    break;
                case "TopRowButton":
                    QueryDataOperation("Top");
                    break;
                case "DownRowButton":
                    // Bottom means the next page; Top above means the previous one.
                    QueryDataOperation("Bottom");
                    break;
                case "RefreshButton":
                    QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Help is raised by sending an F1 keystroke to the focused window rather than
                    // by calling a help API.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;

            }

	}

        #endregion

        #region 热键选择
        private void Kf_StockPageInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Every key, Escape included, reaches an empty case, so key presses are passed on
            // unchanged.
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    break;
                default:
                    break;
            }
        }        
        #endregion
        
        #region 列表浏览
	    private void Kf_StockPageInfoList_Load(object sender, System.EventArgs e)
	    {

            TitleBar.Visible = true;
            // The one-millisecond timer runs the query dialog after Load returns, so the form is
            // on screen before the modal dialog appears.
            timer1.Enabled = true;
            
            
            // Applies the price-visibility setting to the grid columns as the form loads.
            ParameterSetting();

        }




        /// <summary>
        /// 定时器事件
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The timer is disabled first so the dialog opens only once. Refresh repaints the form
            // before the modal dialog blocks.
            timer1.Enabled = false;
            this.Refresh ();

            QueryButtonOperation(true);
        }	

        private void gridQuery1_DoubleClick(object sender, System.EventArgs e)
        {
            BrowseRowOperation();
        }


        /// <summary>
        /// 浏览操作
        /// </summary>
        private void BrowseRowOperation()
        {
            // Returns when the grid has only header rows or the cursor sits on the last header
            // row, so no data row is selected.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
                return;
            string sBillCode = string.Empty;
            string sInOutMainId = string.Empty;

            // The column must exist and the cell must be non-null and non-blank. Otherwise the
            // value stays empty and the method returns below.
            if (gridQuery1.Cols.Contains("BillCode") && gridQuery1[gridQuery1.Row, "BillCode"] != null && gridQuery1[gridQuery1.Row, "BillCode"].ToString().Trim() != "")
            {
                sBillCode = gridQuery1[gridQuery1.Row, "BillCode"].ToString();
            }
            if (gridQuery1.Cols.Contains("InOutMainID") && gridQuery1[gridQuery1.Row, "InOutMainID"] != null && gridQuery1[gridQuery1.Row, "InOutMainID"].ToString().Trim() != "")
            {
                sInOutMainId = gridQuery1[gridQuery1.Row, "InOutMainID"].ToString();
            }

            if (sBillCode == "" || sInOutMainId == "")
                return;
            // The bill form receives a one-row condition table that identifies the document by its
            // InOutMainID.
            QueryParameter qpCondition = new QueryParameter("QueryCondition");
            qpCondition.Rows.Add(new Object[] { "InOutMainID", sInOutMainId });

            Kf_TempBill frmTempBill;
            // Maps the bill type code to a bill form name and its single-record query operation.
            // Codes 1020/1021, 1030/1031 and 1040/1041 pair entry with return or exit forms. Any
            // other code opens nothing.
            switch (sBillCode)
            {

                case "1020":
                    frmTempBill = new Kf_TempBill("Kf_StockInBill", "Kf_StockIn_QueryOne");
                    // Each case opens the bill in Browse state with no preloaded data, so the form
                    // fetches the record itself using the copied condition.
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
                case "1021"://Kf_StockExitBill
                    frmTempBill = new Kf_TempBill("Kf_StockExitBill", "Kf_StockExit_QueryOne");
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
                case "1030":////Kf_SellOutBill
                    frmTempBill = new Kf_TempBill("Kf_SellOutBill", "Kf_SellOut_QueryOne");
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
                case "1031":///Kf_SellExitBill
                    frmTempBill = new Kf_TempBill("Kf_SellExitBill", "Kf_SellExit_QueryOne");
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
                case "1040":////Kf_OtherInBill
                    frmTempBill = new Kf_TempBill("Kf_OtherInBill", "Kf_OtherIn_QueryOne");
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
                case "1041":////Kf_OtherOutBill
                    frmTempBill = new Kf_TempBill("Kf_OtherOutBill", "Kf_OtherOut_QueryOne");
                    frmTempBill.Copy = false;
                    frmTempBill.QueryCondition = qpCondition.Copy();
                    qpCondition.Dispose();
                    frmTempBill.OperationState = StaticVariable.OperationState.Browse;
                    frmTempBill.QueryData = null;
                    frmTempBill.ShowDialog();
                    break;
            }


        }
        #endregion

        #region 本页数据表
        /// <summary>
        /// Page list keyed by IdColumn. The getter builds an empty table with default columns when
        /// nothing has been loaded, so Select calls before the first query return no rows.
        /// </summary>
        private DataTable DtMaterialCondition
        {
            get
            {
                if (dtMaterialCondition == null)
                {
                    // These default columns only shape the empty table; the setter replaces it
                    // with the server's table and its columns.
                    dtMaterialCondition = new DataTable("MaterialCondition");
                    dtMaterialCondition.Columns.Add("IdColumn", Type.GetType("System.Int32"));
                    dtMaterialCondition.Columns.Add("MatInName");
                    dtMaterialCondition.Columns.Add("MaterialName");
                    dtMaterialCondition.Columns.Add("Model");
                    dtMaterialCondition.Columns.Add("ColorCode");
                    dtMaterialCondition.Columns.Add("ColorName");
                    dtMaterialCondition.Columns.Add("UnitCode");
                    dtMaterialCondition.Columns.Add("UnitName");
                }
                return dtMaterialCondition;
            }
            set { dtMaterialCondition = value; }
        }
        #endregion

        #region 数据查询方法

        /// <summary>
        /// 数据查询方法
        /// </summary>
        private void QueryDataOperation(string stype)
        {
            // An empty array by default, so a missing page falls through to the grid-clearing
            // branch.
            DataRow[] dr = new DataRow[0];
            switch (stype)
            {
                case "Top":
                    // Previous page stops at 1. From page 1, Top re-selects page 1 and reloads it.
                    if (iNowRow > 1)
                    {
                        iNowRow = iNowRow - 1;
                    }
                    dr = DtMaterialCondition.Select("IdColumn = " + iNowRow.ToString());
                    break;
                case "Bottom":
                    // Next page stops at the row count. With 3 pages and iNowRow 3, the index
                    // stays 3 and page 3 is reloaded.
                    if (iNowRow < DtMaterialCondition.Rows.Count)
                    {
                        iNowRow = iNowRow + 1;
                    }
                    dr = DtMaterialCondition.Select("IdColumn = " + iNowRow.ToString());
                    break;
                case "First":
                    // First is always IdColumn 1, and the index is set after the select.
                    dr = DtMaterialCondition.Select("IdColumn = 1");//头
                    iNowRow = 1;
                    break;
                case "End":
                    // End selects by iTotalRow but sets the index from the current row count;
                    // after a query both are the same number.
                    dr = DtMaterialCondition.Select("IdColumn = " + iTotalRow.ToString());
                    iNowRow = DtMaterialCondition.Rows.Count;
                    break;
                default:
                    // Any other type, such as "Now" from Refresh, reloads the current index
                    // without moving.
                    dr = DtMaterialCondition.Select("IdColumn = " + iNowRow.ToString());
                    break;

            }
            if (dr != null && dr.Length > 0)
            {

                // These title-bar fields are looked up by control name and filled from the
                // selected material row.
                CommonFunction.FindControl(this.TitleBar, "MaterialCode").Text = dr[0]["MaterialCode"].ToString().Trim();
                CommonFunction.FindControl(this.TitleBar, "MaterialName").Text = dr[0]["MaterialName"].ToString().Trim();
                CommonFunction.FindControl(this.TitleBar, "ColorName").Text = dr[0]["ColorName"].ToString().Trim();
                CommonFunction.FindControl(this.TitleBar, "UnitName").Text = dr[0]["UnitName"].ToString().Trim();
                CommonFunction.FindControl(this.TitleBar, "Model").Text = dr[0]["Model"].ToString().Trim();
                // For example, index 2 of 5 shows "第 2 页 共 5 页".
                CommonFunction.FindControl(this.TitleBar, "TotalPage").Text = "第 " + iNowRow.ToString().Trim() + " 页 共 " + iTotalRow.ToString().Trim() + " 页";


                // The filter pairs are copied, so adding this page's material code does not change
                // the shared table used by later pages.
                DataTable qp = DtAccountCondition.Copy();
                qp.Rows.Add(new Object[] { "MatInCode", dr[0]["MatInCode"].ToString().Trim() });

                DataSet dsQuery = new AccessDataSet().CreatInDataSet("Kf_StockPageInfo_ConditionQuery");
                dsQuery.Tables.Add(qp);

                DataSet dsReturn = new DataSet();
                if (StaticVariable.sVelveDexWebService.Execute(dsQuery, out dsReturn))
                {
                    // The grid loads a copy of the server's ReturnTable with this page's detail
                    // rows.
                    gridQuery1.DataInitialize(dsReturn.Tables["ReturnTable"].Copy());
                }
                else
                {
                    MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                dsQuery.Dispose();
                dsReturn.Dispose();
            }
            else
            {
                // When no page matches, the grid keeps only its header rows, so no stale details
                // from an earlier page stay on screen.
                this.gridQuery1.Rows.Count = this.gridQuery1.Rows.Fixed;
            }
        }

        #endregion

        #region 界面设制参数
        private void ParameterSetting()
        {
            // The account setting "0" hides prices and amounts; other values leave the columns as
            // they are.
            String sPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
            if (sPriceView == "0")
            {   //单价金额隐藏
                // Each column is checked with Contains first, so columns missing from the grid
                // layout are skipped.
                if (gridQuery1.Cols.Contains("InPrice"))
                {            
                    gridQuery1.Cols["InPrice"].Visible =false;
                }
                if (gridQuery1.Cols.Contains("InMoney"))
                {
                    gridQuery1.Cols["InMoney"].Visible =false;
                }

                if (gridQuery1.Cols.Contains("OutPrice"))
                {       
                    
                    gridQuery1.Cols["OutPrice"].Visible =false;
                }
                if (gridQuery1.Cols.Contains("OutMoney"))
                {
 
                    gridQuery1.Cols["OutMoney"].Visible =false;
                }
                if (gridQuery1.Cols.Contains("EndPrice"))
                {
                    gridQuery1.Cols["EndPrice"].Visible =false;
                }
                if (gridQuery1.Cols.Contains("EndMoney"))
                {

                    gridQuery1.Cols["EndMoney"].Visible =false;
                }

                // With two header rows, each quantity column gets a caption that is also written
                // into header row 1.
                if (gridQuery1.Rows.Fixed == 2)
                {
                    if (gridQuery1.Cols.Contains("InQuantity")) gridQuery1.Cols["InQuantity"].Caption  = "入库数量";
                    if (gridQuery1.Cols.Contains("InQuantity")) gridQuery1[1,"InQuantity"]  = "入库数量";
                    
                    if (gridQuery1.Cols.Contains("OutQuantity")) gridQuery1.Cols["OutQuantity"].Caption  = "出库数量";
                    if (gridQuery1.Cols.Contains("OutQuantity")) gridQuery1[1,"OutQuantity"]  = "出库数量";

                    if (gridQuery1.Cols.Contains("EndQuantity")) gridQuery1.Cols["EndQuantity"].Caption  = "结存数量";
                    if (gridQuery1.Cols.Contains("EndQuantity")) gridQuery1[1,"EndQuantity"]  = "结存数量";
                }
            }
            
        }
        #endregion

    }
}
