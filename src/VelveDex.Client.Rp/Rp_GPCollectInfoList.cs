/*
 * A report list form that gets query conditions from a condition dialog, runs the inherited query
 * into gridQuery1, and opens a detail list for the selected row. On Load, a 1 ms timer starts; its
 * first tick stops it and opens the condition dialog, so the dialog appears after the form has
 * been shown. The dialog's conditions are stored three ways: in the inherited QueryCondition,
 * which drives queries and column visibility, and as copies in DsThisTitleCondition and
 * DsThisQueryCondition. DetailButtonOperation copies those two snapshots, writes the selected
 * row's codes and names into them, and passes them to Rp_GPDetailInfoList.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Resources;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Rp
{
    /// <summary>
    /// List form built on FrmList. The toolbar, grid, title bar and the query itself come from the
    /// base class; this class adds the condition dialog, column layout and detail drill-down.
    /// </summary>
    public class Rp_GPCollectInfoList : VelveDex.Win.Frm.FrmList
    {
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton DetailButton;
        /// <summary>
        /// Fires only once per Load, because the Tick handler disables it before doing anything
        /// else.
        /// </summary>
        private System.Windows.Forms.Timer timer1;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Snapshots of the last accepted dialog conditions. They start as empty DataSets with no
        /// tables, so pressing Detail before any query finds no "QueryCondition" table and returns
        /// without opening anything.
        /// </summary>
        private System.Data.DataSet DsThisTitleCondition = new DataSet();
        private System.Data.DataSet DsThisQueryCondition = new DataSet();

        public Rp_GPCollectInfoList()
        {
            InitializeComponent();
        }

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


        #region Windows Form Designer generated code
        /// <summary>
        /// Designer setup. Each toolbar button's Tag is the exact string that
        /// BaseSettoolBar_ButtonClick switches on, so renaming a Tag silently disables that button.
        /// This method also wires the Load, KeyDown, toolbar and input combo box handlers and sets
        /// the base-class query properties.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_GPCollectInfoList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.DetailButton = new System.Windows.Forms.ToolBarButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
            this.SuspendLayout();
            // 
            // gridQuery1
            // 
            this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
            this.gridQuery1.Location = new System.Drawing.Point(0, 98);
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 18;
            this.gridQuery1.Size = new System.Drawing.Size(592, 225);
            this.gridQuery1.StyleInfo = resources.GetString("gridQuery1.StyleInfo");
            this.gridQuery1.TabIndex = 1;
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.DetailButton,
            this.toolBarButton2,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton1,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Size = new System.Drawing.Size(1152, 45);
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
            this.imageListBase.Images.SetKeyName(16, "");
            // 
            // TitleBar
            // 
            this.TitleBar.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(211)))), ((int)(((byte)(249)))));
            this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(240)))), ((int)(((byte)(254)))));
            this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true;
            this.TitleBar.Location = new System.Drawing.Point(0, 44);
            this.TitleBar.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.TitleBar.Size = new System.Drawing.Size(592, 54);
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
            // toolBarButton1
            // 
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Name = "toolBarButton2";
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // DetailButton
            // 
            this.DetailButton.ImageIndex = 16;
            this.DetailButton.Name = "DetailButton";
            this.DetailButton.Tag = "DetailButton";
            this.DetailButton.Text = "明细";
            this.DetailButton.ToolTipText = "应收付明细记录";
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Rp_GPCollectInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rp_GPCollectInfoList";
            this.Name = "Rp_GPCollectInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Rp_GPCollectInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Rp_GPCollectInfoList_InputComboBoxSelectedIndexChanged);
            this.Load += new System.EventHandler(this.Rp_GPCollectInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_GPCollectInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// With bShowDialog true, asks the user for new conditions and then queries. With false,
        /// reruns the query on the stored QueryCondition without asking, and does nothing if no
        /// condition has been accepted yet.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            if (bShowDialog)
            {
                // 查询条件录入
                Rp_GPCollectInfoQc rp_GPCollectInfoQc = new Rp_GPCollectInfoQc();
                rp_GPCollectInfoQc.ShowDialog();
                // When the dialog returns no QueryCondition, nothing changes: the previous
                // condition, title bar and grid stay as they were.
                if (rp_GPCollectInfoQc.QueryCondition != null)
                {
                    this.QueryCondition = rp_GPCollectInfoQc.QueryCondition;
                    // 将返回的查询条件显示到标题行
                    CommonProcess commonProcess = new CommonProcess();
                    // Shows the dialog's title conditions in the TitleBar, read from its
                    // "QueryCondition" table.
                    commonProcess.BrowseRowData(this.TitleBar, "QueryCondition", rp_GPCollectInfoQc.TitleCondition);
                    // DataSet.Copy copies both the schema and the data, so the edits
                    // DetailButtonOperation makes on its own further copies never reach the
                    // dialog's datasets.
                    this.DsThisTitleCondition = rp_GPCollectInfoQc.TitleCondition.Copy();
                    this.DsThisQueryCondition = rp_GPCollectInfoQc.QueryCondition.Copy();
                    // 如果查询条件不为空，则进行查询处理
                    if (this.QueryCondition != null)
                    {
                        QueryOperation();
                    }
                    // Runs after the query because it looks up grid columns by name and moves
                    // them.
                    SetGridColumnVisible();
                }
            }
            else
            {
                // 如果查询条件不为空，则进行查询处理
                if (this.QueryCondition != null)
                {
                    QueryOperation();
                }
            }
        }

        /// <summary>
        /// 功能条点击事件 
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The two separator buttons have no Tag, so clicks on them end here.
            if (e.Button.Tag == null)
                return;

            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    QueryButtonOperation(false);
                    break;
                case "DetailButton":
                    DetailButtonOperation();
                    break;
                case "SysHelpButton":
                    // Sends an F1 keystroke, so help behaves as if the user had pressed F1.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// Reads the "RadCheck" entry from table 0 of QueryCondition; if there are several, the
        /// last one wins, and the default is "0". "0" shows BaccCode and BaccName, "1" shows
        /// GPSortName, "2" shows all three, and any other value leaves all three hidden. The
        /// visible columns are then moved next to the period columns.
        /// </summary>
        private void SetGridColumnVisible()
        {
            string radCheck = "0";
            string entryName = "";
            string entryValue = "";

            if (this.QueryCondition != null)
            {
                DataRow entryCondition;
                for (int i = 0; i < this.QueryCondition.Tables[0].Rows.Count; i++)
                {
                    entryCondition = this.QueryCondition.Tables[0].Rows[i];
                    entryName = entryCondition["Name"].ToString();
                    entryValue = entryCondition["Value"].ToString();
                    if (entryName == "RadCheck")
                    {
                        radCheck = entryValue;
                    }
                }
                // Hides all three columns first, so an unrecognised RadCheck value ends with none
                // of them shown.
                gridQuery1.Cols["BaccCode"].Visible = false;
                gridQuery1.Cols["BaccName"].Visible = false;
                gridQuery1.Cols["GPSortName"].Visible = false;
                // 科目
                if (radCheck == "0")
                {
                    gridQuery1.Cols["BaccCode"].Visible = true;
                    gridQuery1.Cols["BaccName"].Visible = true;
                    gridQuery1.Cols["GPSortName"].Visible = false;
                }
                // 往来分类
                if (radCheck == "1")
                {
                    gridQuery1.Cols["BaccCode"].Visible = false;
                    gridQuery1.Cols["BaccName"].Visible = false;
                    gridQuery1.Cols["GPSortName"].Visible = true;
                }
                // 都要
                if (radCheck == "2")
                {
                    gridQuery1.Cols["BaccCode"].Visible = true;
                    gridQuery1.Cols["BaccName"].Visible = true;
                    gridQuery1.Cols["GPSortName"].Visible = true;
                }
                // Moves columns into positions starting at 1, so column 0 is left in place.
                // Example: RadCheck "1" with both KjYear and Period present gives KjYear at 1,
                // Period at 2 and GPSortName at 3. If KjYear is missing, Period goes to 1 and
                // GPSortName to 2.
                int i_gridColIndex = 0;
                if (gridQuery1.Cols.Contains("KjYear"))
                {
                    i_gridColIndex += 1;
                    gridQuery1.Cols.Move(gridQuery1.Cols["KjYear"].Index, i_gridColIndex);
                }
                if (gridQuery1.Cols.Contains("Period"))
                {
                    i_gridColIndex += 1;
                    gridQuery1.Cols.Move(gridQuery1.Cols["Period"].Index, i_gridColIndex);
                }
                if (gridQuery1.Cols["BaccCode"].Visible)
                {
                    i_gridColIndex += 1;
                    gridQuery1.Cols.Move(gridQuery1.Cols["BaccCode"].Index, i_gridColIndex);
                }
                if (gridQuery1.Cols["BaccName"].Visible)
                {
                    i_gridColIndex += 1;
                    gridQuery1.Cols.Move(gridQuery1.Cols["BaccName"].Index, i_gridColIndex);
                }
                if (gridQuery1.Cols["GPSortName"].Visible)
                {
                    i_gridColIndex += 1;
                    gridQuery1.Cols.Move(gridQuery1.Cols["GPSortName"].Index, i_gridColIndex);
                }
            }
        }

        /// <summary>
        /// 键盘事件 
        /// </summary>
        private void Rp_GPCollectInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// 窗口装入事件 
        /// </summary>
        private void Rp_GPCollectInfoList_Load(object sender, System.EventArgs e)
        {
            // Starts the one-shot timer instead of opening the dialog here, so the modal dialog
            // opens only after Load has finished.
            TitleBar.Visible = true;
            timer1.Enabled = true;
        }

        /// <summary>
        /// 窗口装入事件(用一个计时器异步处理) 
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first; otherwise the 1 ms timer would keep firing and open the dialog again
            // and again.
            timer1.Enabled = false;
            // Repaints the form before the modal dialog blocks this thread.
            this.Refresh();
            QueryButtonOperation(true);
        }

        /// <summary>
        /// 输入用组合框控件选定子项事件 
        /// </summary>
        private void Rp_GPCollectInfoList_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Reacts only to the InputComboBox named "AccountGridType". "01" shows both the AP and
            // AR money columns, "02" only AP, "03" only AR; any other value leaves visibility as
            // it is. Each column is checked with Contains first, so a grid without that column is
            // skipped instead of indexed.
            if (sender is VelveDex.Win.UserControl.InputComboBox)
            {
                if (((VelveDex.Win.UserControl.InputComboBox)sender).Name == "AccountGridType")
                {
                    VelveDex.Win.UserControl.InputComboBox entryObject = (VelveDex.Win.UserControl.InputComboBox)sender;
                    switch (entryObject.Value.Trim())
                    {
                        case "01":
                            {
                                // 以往来单位本币额度列表
                                // 设置相应的网格显示列 
                                if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = true;
                                break;
                            }
                        case "02":
                            {
                                // 以往来单位本币额度列表
                                // 设置相应的网格显示列 
                                if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = false;
                                break;
                            }
                        case "03":
                            {
                                // 以往来单位本币额度列表
                                // 设置相应的网格显示列 
                                if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = false;
                                if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = true;
                                if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = true;
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// 往来明细 
        /// </summary>
        private void DetailButtonOperation()
        {
            // Returns when the grid has only fixed rows, for example Rows.Count 1 with Rows.Fixed
            // 1, or when the cursor is on the last fixed (header) row.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
            {
                return;
            }

            // Rows marked IsNode are subtotal rows in the grid's outline and have no single code
            // to drill into.
            if (gridQuery1.Rows[gridQuery1.Row].IsNode)
            {
                // 分级汇总行上不能进行明细处理
                return;
            }

            // 设置查询条件 科目代码
            string entryBaccCode = string.Empty;
            string entryBaccName = string.Empty;
            string entryGPSortCode = string.Empty;
            string entryGPSortName = string.Empty;

            // 取科目代码
            if (gridQuery1.Cols.Contains("BaccCode") && gridQuery1[gridQuery1.Row, "BaccCode"] != null)
            {
                entryBaccCode = gridQuery1[gridQuery1.Row, "BaccCode"].ToString().Trim();
            }
            else
            {
                entryBaccCode = string.Empty;
            }
            // 取科目名称
            if (gridQuery1.Cols.Contains("BaccName") && gridQuery1[gridQuery1.Row, "BaccName"] != null)
            {
                entryBaccName = gridQuery1[gridQuery1.Row, "BaccName"].ToString().Trim();
            }
            else
            {
                entryBaccName = string.Empty;
            }
            // 取往来分类代码  
            if (gridQuery1.Cols.Contains("GPSortCode") && gridQuery1[gridQuery1.Row, "GPSortCode"] != null)
            {
                entryGPSortCode = gridQuery1[gridQuery1.Row, "GPSortCode"].ToString().Trim();
            }
            else
            {
                entryGPSortCode = string.Empty;
            }
            // 取往来分类名称 
            if (gridQuery1.Cols.Contains("GPSortName") && gridQuery1[gridQuery1.Row, "GPSortName"] != null)
            {
                entryGPSortName = gridQuery1[gridQuery1.Row, "GPSortName"].ToString().Trim();
            }
            else
            {
                entryGPSortName = string.Empty;
            }

            // Goes on only if BaccName or GPSortCode has a value. A row with only BaccCode filled,
            // for example, returns here.
            if (entryBaccName == string.Empty && entryGPSortCode == string.Empty)
            {
                return;
            }

            DataSet dsTitleCondition = new DataSet();
            DataSet dsQueryCondition = new DataSet();
            // 设置查询条件
            dsQueryCondition = this.DsThisQueryCondition.Copy();
            dsTitleCondition = this.DsThisTitleCondition.Copy();
            // 判断是否添加了查询条件
            DataTable queryTable = new DataTable();
            DataTable titleTable = new DataTable();
            // Both snapshots must contain a "QueryCondition" table; when either is missing, the
            // local objects are disposed and no detail form opens.
            if (dsQueryCondition.Tables.Contains("QueryCondition"))
            {
                queryTable = dsQueryCondition.Tables["QueryCondition"];
            }
            else
            {
                dsTitleCondition.Dispose();
                dsQueryCondition.Dispose();
                queryTable.Dispose();
                titleTable.Dispose();
                return;
            }
            if (dsTitleCondition.Tables.Contains("QueryCondition"))
            {
                titleTable = dsTitleCondition.Tables["QueryCondition"];
            }
            else
            {
                dsTitleCondition.Dispose();
                dsQueryCondition.Dispose();
                queryTable.Dispose();
                titleTable.Dispose();
                return;
            }

            // 加工查询条件 添加科目代码 往来分类代码
            bool addHaveBaccCode = false;
            bool addHaveGPSortCode = false;
            bool addHaveBaccName = false;
            bool addHaveGPSortName = false;
            // Entries whose Name matches are overwritten in place with the row's value, and their
            // QueryConnectionType is forced to 0. The flags record which names were found so that
            // the missing ones can be appended afterwards. The query table only gets the two
            // codes.
            foreach (DataRow row in queryTable.Rows)
            {
                if (entryBaccCode != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "BaccCode")
                    {
                        row["Value"] = entryBaccCode.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveBaccCode = true;
                    }
                }
                if (entryGPSortCode != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "GPSortCode")
                    {
                        row["Value"] = entryGPSortCode.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveGPSortCode = true;
                    }
                }
            }
            if (!addHaveBaccCode && entryBaccCode != string.Empty)
            {
                // The five-value array must match the column count and order of the condition
                // table, or Rows.Add fails.
                queryTable.Rows.Add(new object[] { "BaccCode", entryBaccCode.Trim(), "BaccCode", "0", 0 });
            }
            if (!addHaveGPSortCode && entryGPSortCode != string.Empty)
            {
                queryTable.Rows.Add(new object[] { "GPSortCode", entryGPSortCode.Trim(), "GPSortCode", "0", 0 });
            }
            // Marks all edits and appended rows as unchanged, so the copy handed on has no pending
            // row states.
            queryTable.AcceptChanges();

            // 加工查询条件 添加科目代码 往来分类代码
            addHaveBaccCode = false;
            addHaveGPSortCode = false;
            addHaveBaccName = false;
            addHaveGPSortName = false;
            // The title table gets the same code updates and, unlike the query table, also the
            // display names BaccName and GPSortName.
            foreach (DataRow row in titleTable.Rows)
            {
                if (entryBaccCode != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "BaccCode")
                    {
                        row["Value"] = entryBaccCode.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveBaccCode = true;
                    }
                }
                if (entryGPSortCode != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "GPSortCode")
                    {
                        row["Value"] = entryGPSortCode.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveGPSortCode = true;
                    }
                }
                if (entryBaccName != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "BaccName")
                    {
                        row["Value"] = entryBaccName.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveBaccName = true;
                    }
                }
                if (entryGPSortName != string.Empty)
                {
                    if (row["Name"].ToString().Trim() == "GPSortName")
                    {
                        row["Value"] = entryGPSortName.Trim();
                        row["QueryConnectionType"] = 0; // 连接类型强制设置为0
                        addHaveGPSortName = true;
                    }
                }
            }
            if (!addHaveBaccCode && entryBaccCode != string.Empty)
            {
                titleTable.Rows.Add(new object[] { "BaccCode", entryBaccCode.Trim(), "BaccCode", "0", 0 });
            }
            if (!addHaveGPSortCode && entryGPSortCode != string.Empty)
            {
                titleTable.Rows.Add(new object[] { "GPSortCode", entryGPSortCode.Trim(), "GPSortCode", "0", 0 });
            }
            if (!addHaveBaccName && entryBaccName != string.Empty)
            {
                titleTable.Rows.Add(new object[] { "BaccName", entryBaccName.Trim(), "BaccName", "0", 0 });
            }
            if (!addHaveGPSortName && entryGPSortName != string.Empty)
            {
                titleTable.Rows.Add(new object[] { "GPSortName", entryGPSortName.Trim(), "GPSortName", "0", 0 });
            }
            titleTable.AcceptChanges();
            // 赋值给查询窗口
            Rp_GPDetailInfoList rp_GPDetailInfoList = new Rp_GPDetailInfoList();
            rp_GPDetailInfoList.DsThisQueryCondition = dsQueryCondition;
            rp_GPDetailInfoList.DsThisTitleCondition = dsTitleCondition;
            rp_GPDetailInfoList.MdiParent = this.MdiParent;
            rp_GPDetailInfoList.Show();
        }
    }
}
