/*
 * Shows a statistics grid and lets the user drill down from a selected row into a detail list.
 * After Load, a one-shot timer opens the Rp_GPTypeStatInfoQc condition dialog. Its conditions are
 * sent through StaticVariable.sVelveDexWebService, and the returned tables restyle and fill
 * gridQuery1. Copies of the last accepted query and title conditions are kept in two DataSet
 * fields. The Detail button copies them again, puts the selected row's codes and names into the
 * copies, and hands them to a new Rp_GPDetailInfoList. Refresh reruns the stored condition without
 * the dialog, and a combo box named AccountGridType toggles the AP and AR money columns.
 */
namespace VelveDex.Client.Rp
{
    using C1.Win.C1FlexGrid;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using VelveDex.Win.Common;
    using VelveDex.Win.Frm;
    using VelveDex.Win.UserControl;

    public class Rp_GPTypeStatInfoList : FrmList
    {
        private IContainer components = null;
        /// <summary>
        /// Copy of the last query condition accepted from the dialog, set in QueryButtonOperation.
        /// DetailButtonOperation copies it again, so drilling down never changes what Refresh
        /// sends.
        /// </summary>
        private DataSet DsThisQueryCondition = new DataSet();
        /// <summary>
        /// Copy of the last title condition from the dialog. It is kept apart from the query
        /// condition because the detail form receives extra name rows in it that are not sent as
        /// filters.
        /// </summary>
        private DataSet DsThisTitleCondition = new DataSet();
        private ToolBarButton DetailButton;
        private ToolBarButton ExitButton;
        private ToolBarButton QueryButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton toolBarButton1;
        private ToolBarButton toolBarButton3;
        /// <summary>
        /// One-shot timer started in Load. It delays the first condition dialog until the form has
        /// been shown.
        /// </summary>
        private Timer timer1;

        public Rp_GPTypeStatInfoList()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Dispatches on the button's Tag string set in InitializeComponent, not on its Name or
        /// Text, so a new button needs a matching Tag and case. Buttons with no Tag, such as the
        /// separators, are ignored.
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button.Tag == null)
            {
                return;
            }
            switch (e.Button.Tag.ToString())
            {
                case "DetailButton":
                    this.DetailButtonOperation();
                    break;
                case "QueryButton":
                    // Query opens the condition dialog first, while Refresh reruns
                    // base.QueryCondition as it stands.
                    this.QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    this.QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Sends an F1 keystroke so the form's ordinary help handling runs, as if the
                    // user had pressed the key.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    base.Close();
                    break;
            }
        }

        /// <summary>
        /// Opens a detail list filtered by the selected grid row. The copied condition tables get a
        /// row per field: an existing row with the same Name is overwritten, and otherwise a new
        /// row is appended. For example, selecting a row with BaccCode "1002" and an empty
        /// GPSortCode sets the BaccCode row's Value to "1002" and its QueryConnectionType to 0, and
        /// adds no GPSortCode row.
        /// </summary>
        private void DetailButtonOperation()
        {
            // Runs only when the grid has data rows beyond its fixed header rows and the current
            // row is not the last fixed row.
            if ((this.gridQuery1.Rows.Count != this.gridQuery1.Rows.Fixed) && (this.gridQuery1.Row != (this.gridQuery1.Rows.Fixed - 1)))
            {
                // Node rows are grouping or summary rows in the C1FlexGrid tree, not single
                // records, so they give no drill-down.
                if (this.gridQuery1.Rows[this.gridQuery1.Row].IsNode)
                {
                    return;
                }
                string baccCode = string.Empty;
                string baccName = string.Empty;
                string gpSortCode = string.Empty;
                string gpSortName = string.Empty;
                // Each value is read only if the column exists and the cell is non-null; otherwise
                // it stays empty. An empty value later means "add no filter for this field".
                if (this.gridQuery1.Cols.Contains("BaccCode") && (this.gridQuery1[this.gridQuery1.Row, "BaccCode"] != null))
                {
                    baccCode = this.gridQuery1[this.gridQuery1.Row, "BaccCode"].ToString().Trim();
                }
                else
                {
                    baccCode = string.Empty;
                }
                if (this.gridQuery1.Cols.Contains("BaccName") && (this.gridQuery1[this.gridQuery1.Row, "BaccName"] != null))
                {
                    baccName = this.gridQuery1[this.gridQuery1.Row, "BaccName"].ToString().Trim();
                }
                else
                {
                    baccName = string.Empty;
                }
                if (this.gridQuery1.Cols.Contains("GPSortCode") && (this.gridQuery1[this.gridQuery1.Row, "GPSortCode"] != null))
                {
                    gpSortCode = this.gridQuery1[this.gridQuery1.Row, "GPSortCode"].ToString().Trim();
                }
                else
                {
                    gpSortCode = string.Empty;
                }
                if (this.gridQuery1.Cols.Contains("GPSortName") && (this.gridQuery1[this.gridQuery1.Row, "GPSortName"] != null))
                {
                    gpSortName = this.gridQuery1[this.gridQuery1.Row, "GPSortName"].ToString().Trim();
                }
                else
                {
                    gpSortName = string.Empty;
                }
                // Continues when either baccName or gpSortCode is non-empty; otherwise nothing
                // opens.
                if ((!(baccName == string.Empty) || !(gpSortCode == string.Empty)))
                {
                    DataSet titleCondition = new DataSet();
                    DataSet queryCondition = new DataSet();
                    // Works on copies so that the drill-down values never leak into
                    // DsThisQueryCondition or DsThisTitleCondition and the next Detail click
                    // starts from the original conditions.
                    queryCondition = this.DsThisQueryCondition.Copy();
                    titleCondition = this.DsThisTitleCondition.Copy();
                    DataTable queryTable = new DataTable();
                    DataTable titleTable = new DataTable();
                    // Both copies must contain a "QueryCondition" table, or the method returns
                    // without opening anything. That table is where the Name, Value and
                    // QueryConnectionType rows live.
                    if (queryCondition.Tables.Contains("QueryCondition"))
                    {
                        queryTable = queryCondition.Tables["QueryCondition"];
                    }
                    else
                    {
                        titleCondition.Dispose();
                        queryCondition.Dispose();
                        queryTable.Dispose();
                        titleTable.Dispose();
                        return;
                    }
                    if (titleCondition.Tables.Contains("QueryCondition"))
                    {
                        titleTable = titleCondition.Tables["QueryCondition"];
                    }
                    else
                    {
                        titleCondition.Dispose();
                        queryCondition.Dispose();
                        queryTable.Dispose();
                        titleTable.Dispose();
                        return;
                    }
                    bool foundBaccCode = false;
                    bool foundGPSortCode = false;
                    bool foundBaccName = false;
                    bool foundGPSortName = false;
                    // The query table receives only the two code fields. Names are for display and
                    // are written to the title table below.
                    foreach (DataRow row in queryTable.Rows)
                    {
                        if (baccCode != string.Empty)
                        {
                            if (row["Name"].ToString().Trim() == "BaccCode")
                            {
                                row["Value"] = baccCode.Trim();
                                row["QueryConnectionType"] = 0;
                                foundBaccCode = true;
                            }
                        }
                        if (gpSortCode != string.Empty)
                        {
                            if (row["Name"].ToString().Trim() == "GPSortCode")
                            {
                                row["Value"] = gpSortCode.Trim();
                                row["QueryConnectionType"] = 0;
                                foundGPSortCode = true;
                            }
                        }
                    }
                    if (!foundBaccCode && (baccCode != string.Empty))
                    {
                        // An appended row uses the field name, the value, the field name again,
                        // "0" and 0, in the table's column order.
                        queryTable.Rows.Add(new object[] { "BaccCode", baccCode.Trim(), "BaccCode", "0", 0 });
                    }
                    if (!foundGPSortCode && (gpSortCode != string.Empty))
                    {
                        queryTable.Rows.Add(new object[] { "GPSortCode", gpSortCode.Trim(), "GPSortCode", "0", 0 });
                    }
                    // AcceptChanges marks the edited and added rows as unchanged before the
                    // DataSet is handed to the detail form.
                    queryTable.AcceptChanges();
                    // The found flags are reset because the same four flags are reused for the
                    // title table pass.
                    foundBaccCode = false;
                    foundGPSortCode = false;
                    foundBaccName = false;
                    foundGPSortName = false;
                    // The title table receives all four fields, codes and names, so the detail
                    // form's title can show them.
                    foreach (DataRow titleRow in titleTable.Rows)
                    {
                        if (baccCode != string.Empty)
                        {
                            if (titleRow["Name"].ToString().Trim() == "BaccCode")
                            {
                                titleRow["Value"] = baccCode.Trim();
                                titleRow["QueryConnectionType"] = 0;
                                foundBaccCode = true;
                            }
                        }
                        if (gpSortCode != string.Empty)
                        {
                            if (titleRow["Name"].ToString().Trim() == "GPSortCode")
                            {
                                titleRow["Value"] = gpSortCode.Trim();
                                titleRow["QueryConnectionType"] = 0;
                                foundGPSortCode = true;
                            }
                        }
                        if (baccName != string.Empty)
                        {
                            if (titleRow["Name"].ToString().Trim() == "BaccName")
                            {
                                titleRow["Value"] = baccName.Trim();
                                titleRow["QueryConnectionType"] = 0;
                                foundBaccName = true;
                            }
                        }
                        if (gpSortName != string.Empty)
                        {
                            if (titleRow["Name"].ToString().Trim() == "GPSortName")
                            {
                                titleRow["Value"] = gpSortName.Trim();
                                titleRow["QueryConnectionType"] = 0;
                                foundGPSortName = true;
                            }
                        }
                    }
                    if (!foundBaccCode && (baccCode != string.Empty))
                    {
                        titleTable.Rows.Add(new object[] { "BaccCode", baccCode.Trim(), "BaccCode", "0", 0 });
                    }
                    if (!foundGPSortCode && (gpSortCode != string.Empty))
                    {
                        titleTable.Rows.Add(new object[] { "GPSortCode", gpSortCode.Trim(), "GPSortCode", "0", 0 });
                    }
                    if (!foundBaccName && (baccName != string.Empty))
                    {
                        titleTable.Rows.Add(new object[] { "BaccName", baccName.Trim(), "BaccName", "0", 0 });
                    }
                    if (!foundGPSortName && (gpSortName != string.Empty))
                    {
                        titleTable.Rows.Add(new object[] { "GPSortName", gpSortName.Trim(), "GPSortName", "0", 0 });
                    }
                    titleTable.AcceptChanges();
                    // The detail list shares this form's MDI parent and gets the modified copies.
                    // This form keeps no reference to it.
                    Rp_GPDetailInfoList detailList = new Rp_GPDetailInfoList();
                    detailList.DsThisQueryCondition = queryCondition;
                    detailList.DsThisTitleCondition = titleCondition;
                    detailList.MdiParent = base.MdiParent;
                    detailList.Show();
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Rp_GPTypeStatInfoList));
            this.RefreshButton = new ToolBarButton();
            this.SysHelpButton = new ToolBarButton();
            this.ExitButton = new ToolBarButton();
            this.QueryButton = new ToolBarButton();
            this.toolBarButton1 = new ToolBarButton();
            this.DetailButton = new ToolBarButton();
            this.toolBarButton3 = new ToolBarButton();
            this.timer1 = new Timer(this.components);
            ((ISupportInitialize) this.BrowseRowQueryCondition).BeginInit();
            ((ISupportInitialize) this.gridQuery1).BeginInit();
            ((ISupportInitialize) this.TitleBar).BeginInit();
            base.SuspendLayout();
            this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
            this.gridQuery1.Location = new Point(0, 0x62);
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 0x12;
            this.gridQuery1.Size = new Size(0x250, 0xe1);
            this.gridQuery1.StyleInfo = resources.GetString("gridQuery1.StyleInfo");
            this.gridQuery1.TabIndex = 1;
            this.toolBarBase.Buttons.AddRange(new ToolBarButton[] { this.DetailButton, this.toolBarButton3, this.QueryButton, this.RefreshButton, this.toolBarButton1, this.SysHelpButton, this.ExitButton });
            this.toolBarBase.Size = new Size(0x480, 0x2d);
            this.toolBarBase.ButtonClick += new ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
            this.imageListBase.ImageStream = (ImageListStreamer) resources.GetObject("imageListBase.ImageStream");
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
            this.imageListBase.Images.SetKeyName(0x10, "");
            this.TitleBar.Appearance.BackColor = Color.FromArgb(0xb7, 0xd3, 0xf9);
            this.TitleBar.Appearance.BackColor2 = Color.FromArgb(230, 240, 0xfe);
            this.TitleBar.Appearance.BorderColor = Color.FromArgb(240, 240, 240);
            this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true;
            this.TitleBar.Location = new Point(0, 0x2c);
            this.TitleBar.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.TitleBar.Size = new Size(0x250, 0x36);
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.SysHelpButton.ImageIndex = 9;
            this.SysHelpButton.Name = "SysHelpButton";
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            this.ExitButton.ImageIndex = 10;
            this.ExitButton.Name = "ExitButton";
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Name = "QueryButton";
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "录入查询条件";
            this.toolBarButton1.Name = "toolBarButton1";
            this.toolBarButton1.Style = ToolBarButtonStyle.Separator;
            this.DetailButton.ImageIndex = 0x10;
            this.DetailButton.Name = "DetailButton";
            this.DetailButton.Tag = "DetailButton";
            this.DetailButton.Text = "明细";
            this.DetailButton.ToolTipText = "收付款明细记录";
            this.toolBarButton3.Name = "toolBarButton3";
            this.toolBarButton3.Style = ToolBarButtonStyle.Separator;
            this.timer1.Interval = 1;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.Appearance.BackColor = Color.FromArgb(0xe0, 0xe0, 0xe0);
            this.Appearance.Font = new Font("宋体", 9f, FontStyle.Regular, GraphicsUnit.Point, 0x86);
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            base.AutoScaleBaseSize = new Size(6, 14);
            base.ClientSize = new Size(0x250, 0x143);
            base.InputControlsStylesCode = "Rp_GPTypeStatInfoList";
            base.Name = "Rp_GPTypeStatInfoList";
            base.QueryReturnTableName = "ReturnTable";
            base.ServerQueryOperationObjectCode = "Rp_GPTypeStatInfo_ConditionQuery";
            base.StartPosition = FormStartPosition.CenterScreen;
            base.WindowState = FormWindowState.Maximized;
            base.InputComboBoxSelectedIndexChanged += new EventHandler(this.Rp_GPTypeStatInfoList_InputComboBoxSelectedIndexChanged);
            base.Load += new EventHandler(this.Rp_GPTypeStatInfoList_Load);
            base.KeyDown += new KeyEventHandler(this.Rp_GPTypeStatInfoList_KeyDown);
            ((ISupportInitialize) this.BrowseRowQueryCondition).EndInit();
            ((ISupportInitialize) this.gridQuery1).EndInit();
            ((ISupportInitialize) this.TitleBar).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// With bShowDialog true, a cancelled dialog (null QueryCondition) ends the call without
        /// querying, and the stored conditions stay as they were. With false, the stored
        /// base.QueryCondition is reused, and nothing happens if no query has been accepted yet.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            if (bShowDialog)
            {
                Rp_GPTypeStatInfoQc qc = new Rp_GPTypeStatInfoQc();
                // ShowDialog is modal, so qc.QueryCondition is read only after the user closes the
                // dialog.
                qc.ShowDialog();
                if (qc.QueryCondition != null)
                {
                    base.QueryCondition = qc.QueryCondition;
                    CommonProcess process = new CommonProcess();
                    // Updates the title bar display from the new title condition before the copies
                    // are stored.
                    process.BrowseRowData(this.TitleBar, "QueryCondition", qc.TitleCondition);
                    this.DsThisTitleCondition = qc.TitleCondition.Copy();
                    this.DsThisQueryCondition = qc.QueryCondition.Copy();
                }
                else
                {
                    return;
                }
            }
            if (base.QueryCondition != null)
            {
                AccessDataSet accessDataSet = new AccessDataSet();
                // The request DataSet starts from the operation code, and every condition table is
                // appended to it.
                DataSet inDataSet = accessDataSet.CreatInDataSet(base.ServerQueryOperationObjectCode);
                foreach (DataTable table in base.QueryCondition.Tables)
                {
                    // Each table is copied because a DataTable can belong to only one DataSet, and
                    // the originals stay in base.QueryCondition for the next Refresh.
                    inDataSet.Tables.Add(table.Copy());
                }
                DataSet outDataSet = new DataSet();
                if (StaticVariable.sVelveDexWebService.Execute(inDataSet, out outDataSet))
                {
                    // The grid is rebuilt only when the GridList column description has rows.
                    // Styles must be initialized from it before ReturnTable is bound, so the grid
                    // has its columns before the data arrives. An empty GridList leaves the
                    // previous results on screen.
                    if (outDataSet.Tables.Contains("GridList") && (outDataSet.Tables["GridList"].Rows.Count > 0))
                    {
                        this.gridQuery1.StylesDataColmns = outDataSet.Tables["GridList"];
                        this.gridQuery1.StylesInitialize();
                        this.gridQuery1.DataInitialize(outDataSet.Tables["ReturnTable"]);
                    }
                }
                else
                {
                    // On failure, the server's message is taken from the first row of the returned
                    // "Exception" table.
                    MessageWindow.Show(outDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                inDataSet.Dispose();
                outDataSet.Dispose();
            }
        }

        /// <summary>
        /// Only the combo box named AccountGridType acts. Columns are matched by substring, so
        /// every column whose name contains, for example, "ARNeedMoney" is toggled. The value "01"
        /// shows both the AP and AR money columns, "02" shows AP and hides AR, and "03" hides AP
        /// and shows AR. Any other value changes nothing.
        /// </summary>
        private void Rp_GPTypeStatInfoList_InputComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            if ((sender is InputComboBox) && (((InputComboBox) sender).Name == "AccountGridType"))
            {
                InputComboBox box = (InputComboBox) sender;
                string accountGridType = box.Value.Trim();
                if (accountGridType != null)
                {
                    IEnumerator enumerator;
                    Column column;
                    if (!(accountGridType == "01"))
                    {
                        if (accountGridType == "02")
                        {
                            enumerator = this.gridQuery1.Cols.GetEnumerator();
                            while (enumerator.MoveNext())
                            {
                                column = (Column) enumerator.Current;
                                if (column.Name.IndexOf("APNeedMoney", 0) >= 0)
                                {
                                    column.Visible = true;
                                }
                                if (column.Name.IndexOf("APCloseMoney", 0) >= 0)
                                {
                                    column.Visible = true;
                                }
                                if (column.Name.IndexOf("APEraseMoney", 0) >= 0)
                                {
                                    column.Visible = true;
                                }
                                if (column.Name.IndexOf("APDiffMoney", 0) >= 0)
                                {
                                    column.Visible = true;
                                }
                                if (column.Name.IndexOf("ARNeedMoney", 0) >= 0)
                                {
                                    column.Visible = false;
                                }
                                if (column.Name.IndexOf("ARCloseMoney", 0) >= 0)
                                {
                                    column.Visible = false;
                                }
                                if (column.Name.IndexOf("AREraseMoney", 0) >= 0)
                                {
                                    column.Visible = false;
                                }
                                if (column.Name.IndexOf("ARDiffMoney", 0) >= 0)
                                {
                                    column.Visible = false;
                                }
                            }
                            return;
                        }
                        // "03" is the only value that falls through to the AR-only loop below.
                        if (accountGridType != "03")
                        {
                            return;
                        }
                    }
                    else
                    {
                        enumerator = this.gridQuery1.Cols.GetEnumerator();
                        while (enumerator.MoveNext())
                        {
                            column = (Column) enumerator.Current;
                            if (column.Name.IndexOf("APNeedMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("APCloseMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("APEraseMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("APDiffMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("ARNeedMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("ARCloseMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("AREraseMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                            if (column.Name.IndexOf("ARDiffMoney", 0) >= 0)
                            {
                                column.Visible = true;
                            }
                        }
                        return;
                    }
                    enumerator = this.gridQuery1.Cols.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        column = (Column) enumerator.Current;
                        if (column.Name.IndexOf("APNeedMoney", 0) >= 0)
                        {
                            column.Visible = false;
                        }
                        if (column.Name.IndexOf("APCloseMoney", 0) >= 0)
                        {
                            column.Visible = false;
                        }
                        if (column.Name.IndexOf("APEraseMoney", 0) >= 0)
                        {
                            column.Visible = false;
                        }
                        if (column.Name.IndexOf("APDiffMoney", 0) >= 0)
                        {
                            column.Visible = false;
                        }
                        if (column.Name.IndexOf("ARNeedMoney", 0) >= 0)
                        {
                            column.Visible = true;
                        }
                        if (column.Name.IndexOf("ARCloseMoney", 0) >= 0)
                        {
                            column.Visible = true;
                        }
                        if (column.Name.IndexOf("AREraseMoney", 0) >= 0)
                        {
                            column.Visible = true;
                        }
                        if (column.Name.IndexOf("ARDiffMoney", 0) >= 0)
                        {
                            column.Visible = true;
                        }
                    }
                }
            }
        }

        private void Rp_GPTypeStatInfoList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
            }
        }

        /// <summary>
        /// The condition dialog is not shown here. Load only starts the timer, so the form can
        /// appear first.
        /// </summary>
        private void Rp_GPTypeStatInfoList_Load(object sender, EventArgs e)
        {
            this.TitleBar.Visible = true;
            this.timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer disables itself before anything else, so the dialog opens once. Refresh
            // paints the form behind the modal dialog.
            this.timer1.Enabled = false;
            this.Refresh();
            this.QueryButtonOperation(true);
        }
    }
}
