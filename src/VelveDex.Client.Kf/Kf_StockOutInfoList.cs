/*
 * Shows a list of stock-out records in a grid, filtered by a condition that the user picks in a
 * modal dialog. On load, a one-shot timer opens that dialog. The returned condition DataSet is
 * stored in the inherited QueryCondition, the chosen warehouse names go into the title bar, and
 * the inherited QueryOperation fills the grid. TransactGridColumns then shows or hides the
 * grouping columns according to flags in that condition and packs the shown ones to the front.
 * ParameterSetting hides the price columns when an account parameter says so. The toolbar's
 * Refresh reruns the same sequence with the stored condition, without asking again.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Frm;
using DevExpress.XtraEditors;
using VelveDex.Win.Common;
using static VelveDex.Win.UserControl.GridQuery;
using static VelveDex.Win.UserControl.GridInput;
using static VelveDex.Win.UserControl.XPButton;
using System.Data.SqlClient;

namespace  VelveDex.Client.Kf 
{
    /// <summary>
    /// 出货查询
    /// </summary>
    public class Kf_StockOutInfoList : FrmList
    {
        /// <summary>
        /// Toolbar buttons, told apart in BaseSettoolBar_ButtonClick by their Tag strings and not
        /// by these field references.
        /// </summary>
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        /// <summary>
        /// One-shot trigger for the first condition dialog. Its Interval of 1 makes it fire almost
        /// at once after Load enables it.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Owns timer1, which is created with this container, so disposing it in Dispose also
        /// releases the timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// All setup happens in InitializeComponent; the first query is started from the Load
        /// handler, not from here.
        /// </summary>
        public Kf_StockOutInfoList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 清除正在使用的所有资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit Dispose call, where disposing is
            // true, and not during finalization.
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Configures inherited controls (gridQuery1, toolBarBase, TitleBar, imageListBase) as well
        /// as this form's own buttons and timer. It also sets the query object code and return
        /// table name that the base form works with.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_StockOutInfoList));
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
            this.SuspendLayout();
            // 
            // gridQuery1
            // 
            #region gridQuery1.Set
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 19;
            this.gridQuery1.TabIndex = 1;
            #endregion
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton1,
            this.SysHelpButton,
            this.ExitButton});
            #region toolBarBase.Set
            this.toolBarBase.Size = new System.Drawing.Size(1152, 47);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick); 
            #endregion
            // 
            // imageListBase
            // 
            #region imageListBase.Set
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
            #endregion
            // 
            // TitleBar
            // 
            #region TitleBar.Options.Set
            this.TitleBar.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(240)), ((System.Byte)(254)));
            this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(245)), ((System.Byte)(255)));
            this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true; 
            #endregion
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
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Kf_StockOutInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_StockOutInfoList";
            this.Name = "Kf_StockOutInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_StockOutInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_StockOutInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_StockOutInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// When bShowDialog is false (refresh), the query re-runs with the stored QueryCondition.
        /// If no condition has been chosen yet, nothing happens.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // True comes from the Query button and the first timer tick; false comes from Refresh
            // and skips straight to the null check below.
            if (bShowDialog)
            {
                // ShowDialog is modal, so the code below runs only after the condition dialog has
                // closed.
                Kf_StockOutInfoQc salesInfoQuery = new Kf_StockOutInfoQc();
                salesInfoQuery.ShowDialog();
                // A null QueryCondition after the dialog closes means no condition was returned.
                // The stored condition, the title and the grid stay as they were.
                if (salesInfoQuery.QueryCondition != null)
                {
                    string wareHouseName = string.Empty;
                    // Precondition: the returned DataSet must hold a table named "Table1" with a
                    // WareHouseName column, one row per chosen warehouse. No rows leaves the name
                    // empty.
                    foreach (DataRow r in salesInfoQuery.QueryCondition.Tables["Table1"].Rows)
                    {
                        // Builds a comma-prefixed list, for example rows "A" and "B" give ",A,B".
                        wareHouseName = wareHouseName + "," + r["WareHouseName"].ToString();
                    }
                    if (wareHouseName != string.Empty)
                    {
                        // Every appended name is prefixed with ",", so a non-empty result always
                        // starts with one. Substring(1, ...) drops that leading comma; for ",A,B"
                        // the length is 4 and the result is "A,B". The length comes from the
                        // trimmed string, so a trailing space in the last name would cut the last
                        // character.
                        wareHouseName = wareHouseName.Substring(1, wareHouseName.Trim().Length - 1);
                    }
                    // The title bar must contain a child control named "WareHouseName". With no
                    // warehouse rows its text becomes empty.
                    CommonFunction.FindControl(this.TitleBar, "WareHouseName").Text = wareHouseName;
                    // QueryCondition must be set before QueryOperation runs below, because that
                    // query and TransactGridColumns both read it.
                    QueryCondition = salesInfoQuery.QueryCondition;
                    // Hands the dialog's TitleCondition to CommonProcess.BrowseRowData together
                    // with the title bar and the name "QueryCondition".
                    CommonProcess cp = new CommonProcess();
                    cp.BrowseRowData(this.TitleBar, "QueryCondition", salesInfoQuery.TitleCondition);
                }
                else
                {
                    return;
                }
            }

            if (QueryCondition != null)
            {
                // The columns can only be shown and ordered after the query has run, because the
                // query builds the grid columns.
                this.QueryOperation();
                TransactGridColumns();
                // Price visibility is applied again after every query, so it holds for the columns
                // just produced and not only for those present at load.
                ParameterSetting();
            }
        }

        /// <summary>
        /// Single handler for every button on toolBarBase, hooked up in InitializeComponent.
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons are matched by Tag. A button without a Tag, such as the separator, is
            // ignored.
            if (e.Button.Tag == null) return;
            // A tag that matches no case, such as a new button that has no handling yet, falls
            // through without doing anything.
            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    // Refresh reuses the stored QueryCondition, so before any condition has been
                    // accepted it does nothing.
                    QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Help is opened by sending F1 to the form instead of calling a help routine
                    // directly.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    // Close on this form, not on the base toolbar.
                    this.Close();
                    break;
            }
        }

        private void Kf_StockOutInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Only Escape is listed, and every other key leaves the switch with no effect here.
            switch (e.KeyCode)
            {
                // Escape is swallowed here, so the key does nothing on this form.
                case System.Windows.Forms.Keys.Escape:
                    return;
            }
        }

        /// <summary>
        /// Runs once when the form first loads. It shows the title bar, arms the one-shot timer and
        /// applies the price setting.
        /// </summary>
        private void Kf_StockOutInfoList_Load(object sender, System.EventArgs e)
        {
            TitleBar.Visible = true;
            // The first query is delayed to the first timer tick, so the form can finish loading
            // and paint before the modal condition dialog opens.
            this.timer1.Enabled = true;
            // This runs at load, before the first query. The price columns are hidden only if they
            // already exist at this point.
            ParameterSetting();
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // The timer is turned off first, so that the dialog opens only once.
            this.timer1.Enabled = false;
            // Repaints at once so that the maximised form is drawn behind the modal dialog that
            // opens next.
            this.Refresh();
            QueryButtonOperation(true);
        }

        /// <summary>
        /// Reads five grouping flags from the "QueryCondition" table of QueryCondition, using its
        /// Name and Value columns. It first hides every grouping column, then shows those for the
        /// chosen groupings and moves them to the front in a fixed order. The subtotal is rebuilt
        /// last. Every column access is guarded by Contains, so columns missing from the result are
        /// skipped.
        /// </summary>
        private void TransactGridColumns()
        {
            // Flags are kept as the strings "0" and "1", to match the Value text read from the
            // condition rows.
            string isCheckBacc = "0";
            string isCheckCounterman = "0";
            string isCheckMaterialSort = "0";
            string isCheckMaterial = "0";
            string isCheckColor = "0";

            // Reassigned for every row. A later row with the same Name and a Value other than "1"
            // does not clear a flag already set.
            string Name = "";
            string Value = "";
            if (QueryCondition != null)
            {
                // A flag is set only when a row has the exact Name and a Value of "1". Any other
                // value, or a missing row, leaves that grouping at "0".
                for (int i = 0; i < QueryCondition.Tables["QueryCondition"].Rows.Count; i++)
                {
                    DataRow QueryConditionRow = QueryCondition.Tables["QueryCondition"].Rows[i];
                    Name = QueryConditionRow["Name"].ToString();
                    Value = QueryConditionRow["Value"].ToString();

                    // 依据查询建立评估
                    if (Name == "IsBacc" && Value == "1")
                    {
                        isCheckBacc = "1";
                    }
                    if (Name == "IsCounterman" && Value == "1")
                    {
                        isCheckCounterman = "1";
                    }
                    if (Name == "IsMaterialSort" && Value == "1")
                    {
                        isCheckMaterialSort = "1";
                    }
                    if (Name == "IsMaterial" && Value == "1")
                    {
                        isCheckMaterial = "1";
                    }
                    if (Name == "IsColor" && Value == "1")
                    {
                        isCheckColor = "1";
                    }
                }

                // 全部隐藏＝》根据查询条件，并把固定显示的置前
                if (this.gridQuery1.Cols.Contains("BaccCode")) this.gridQuery1.Cols["BaccCode"].Visible = false;
                if (this.gridQuery1.Cols.Contains("BaccName")) this.gridQuery1.Cols["BaccName"].Visible = false;
                if (this.gridQuery1.Cols.Contains("CountermanCode")) this.gridQuery1.Cols["CountermanCode"].Visible = false;
                if (this.gridQuery1.Cols.Contains("CountermanName")) this.gridQuery1.Cols["CountermanName"].Visible = false;
                if (this.gridQuery1.Cols.Contains("MaterialSortCode")) this.gridQuery1.Cols["MaterialSortCode"].Visible = false;
                if (this.gridQuery1.Cols.Contains("MaterialSortName")) this.gridQuery1.Cols["MaterialSortName"].Visible = false;
                if (this.gridQuery1.Cols.Contains("MaterialCode")) this.gridQuery1.Cols["MaterialCode"].Visible = false;
                if (this.gridQuery1.Cols.Contains("MaterialName")) this.gridQuery1.Cols["MaterialName"].Visible = false;
                if (this.gridQuery1.Cols.Contains("Model")) this.gridQuery1.Cols["Model"].Visible = false;
                if (this.gridQuery1.Cols.Contains("ColorName")) this.gridQuery1.Cols["ColorName"].Visible = false;
                // UnitName has no flag of its own. It is shown again only with material levels "2"
                // and "3" below.
                if (this.gridQuery1.Cols.Contains("UnitName")) this.gridQuery1.Cols["UnitName"].Visible = false;

                // 评估是否显示物料，颜色
                string isCheckMaterialInfo = string.Empty;
                // The material columns are chosen by the finest level that was checked. Category
                // alone gives "1". Material without colour gives "2". Every other case, including
                // nothing checked, gives "3", which shows the material columns together with
                // colour.
                if (isCheckMaterialSort == "1" && isCheckMaterial == "0" && isCheckColor == "0")
                {
                    // Example: IsMaterialSort "1", IsMaterial "1", IsColor "0" fails this test
                    // because a material is also checked, and gives "2" below. The category
                    // columns then stay hidden.
                    isCheckMaterialInfo = "1";
                }
                else
                {
                    if (isCheckMaterial == "1" && isCheckColor == "0")
                    {
                        isCheckMaterialInfo = "2";
                    }
                    else
                    {
                        if (isCheckColor == "1")
                        {
                            isCheckMaterialInfo = "3";
                        }
						else 
						{
							isCheckMaterialInfo = "3";
						}
                    }
                }

                // 供应商列处理
                if (isCheckBacc == "1")
                {
                    // Code and name are shown as a pair, so checking supplier grouping shows both
                    // columns.
                    if (this.gridQuery1.Cols.Contains("BaccCode")) this.gridQuery1.Cols["BaccCode"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("BaccName")) this.gridQuery1.Cols["BaccName"].Visible = true;
                }

                // 柜台处理
                if (isCheckCounterman == "1")
                {
                    if (this.gridQuery1.Cols.Contains("CountermanCode")) this.gridQuery1.Cols["CountermanCode"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("CountermanName")) this.gridQuery1.Cols["CountermanName"].Visible = true;
                }

                // 物料列表头显示
                if (isCheckMaterialInfo == "1")
                {
                    // Level "1" shows only the category columns, with no material, model, colour
                    // or unit columns.
                    if (this.gridQuery1.Cols.Contains("MaterialSortCode")) this.gridQuery1.Cols["MaterialSortCode"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("MaterialSortName")) this.gridQuery1.Cols["MaterialSortName"].Visible = true;
                }

                if (isCheckMaterialInfo == "2")
                {
                    if (this.gridQuery1.Cols.Contains("MaterialCode")) this.gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("MaterialName")) this.gridQuery1.Cols["MaterialName"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("Model")) this.gridQuery1.Cols["Model"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("UnitName")) this.gridQuery1.Cols["UnitName"].Visible = true;
                }

                // Level "3" is level "2" plus ColorName. Because it is also the fallback, nothing
                // checked still shows the material and colour columns.
                if (isCheckMaterialInfo == "3")
                {
                    if (this.gridQuery1.Cols.Contains("MaterialCode")) this.gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("MaterialName")) this.gridQuery1.Cols["MaterialName"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("Model")) this.gridQuery1.Cols["Model"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("ColorName")) this.gridQuery1.Cols["ColorName"].Visible = true;
                    if (this.gridQuery1.Cols.Contains("UnitName")) this.gridQuery1.Cols["UnitName"].Visible = true;
                }

                // Each visible grouping column is moved to the next slot, starting at 1, so the
                // chosen columns end up packed at the front in the fixed order supplier,
                // salesperson, category, material, model, colour, unit. Column 0 is left where it
                // is. Each Move reads the column's current Index, because earlier moves shift the
                // positions.
                int index = 0;
                // Example: supplier checked and material level "2". BaccCode moves to 1, BaccName
                // to 2, MaterialCode to 3, MaterialName to 4, Model to 5 and UnitName to 6.
                // Columns that are hidden are never moved.
                if (this.gridQuery1.Cols.Contains("BaccCode") && this.gridQuery1.Cols["BaccCode"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["BaccCode"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("BaccName") && this.gridQuery1.Cols["BaccName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["BaccName"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("CountermanCode") && this.gridQuery1.Cols["CountermanCode"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["CountermanCode"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("CountermanName") && this.gridQuery1.Cols["CountermanName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["CountermanName"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("MaterialSortCode") && this.gridQuery1.Cols["MaterialSortCode"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialSortCode"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("MaterialSortName") && this.gridQuery1.Cols["MaterialSortName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialSortName"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("MaterialCode") && this.gridQuery1.Cols["MaterialCode"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialCode"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("MaterialName") && this.gridQuery1.Cols["MaterialName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialName"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("Model") && this.gridQuery1.Cols["Model"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["Model"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("ColorName") && this.gridQuery1.Cols["ColorName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["ColorName"].Index, index);
                }
                if (this.gridQuery1.Cols.Contains("UnitName") && this.gridQuery1.Cols["UnitName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["UnitName"].Index, index);
                }

                index = index + 1;
            }

            // The subtotal is rebuilt after every reorder, and it also runs when QueryCondition is
            // null.
            this.gridQuery1.SetSubTotal(this.gridQuery1.Cols.Count);
        }

        /// <summary>
        /// 参数设定处理
        /// </summary>
        private void ParameterSetting()
        {
            // Reads the account-level setting stored under the key "Gy_PriceView" through
            // StaticVariable.
            string priceView = StaticVariable.GetAccInformation("Gy_PriceView");
            // Only an exact "0" hides the price columns. Any other value leaves them visible.
            if (priceView == "0")
            {
                // At load the grid may not have these columns yet. The Contains guard then makes
                // this a no-op until the next query.
                if (this.gridQuery1.Cols.Contains("FactPrice"))
                {
                    // This only hides the columns. Nothing here sets them visible again if the
                    // parameter changes while the form is open.
                    this.gridQuery1.Cols["FactPrice"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("OutMoney"))
                {
                    this.gridQuery1.Cols["OutMoney"].Visible = false;
                }
            }
        }
    }
}
