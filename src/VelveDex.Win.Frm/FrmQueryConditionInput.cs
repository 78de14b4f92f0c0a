/*
 * Two dialogs build their input controls from a style code when they load and then work from those
 * controls. The query-condition dialog validates the inputs and turns them into a condition table.
 * It adds the checked rows of any grid that has a select column, and keeps a display copy headed
 * by a descriptive row. The data-source dialog sends the condition to a server operation, shows
 * the returned table in its first grid, and on OK hands back the checked rows. A helper copies
 * Name/Value rows into controls of the same name.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Win.Frm
{
    /// <summary>
    /// 查询条件窗体: 录入控件来自样式; CreateQueryConditionString 生成 QueryCondition 与显示用的 TitleCondition。
    /// 确定、默认按钮由子类处理, 窗体不自行关闭
    /// </summary>
    public class FrmQueryConditionInput : FrmBase
    {
        public XPButton OkButton;
        public XPButton DefaultButton;
        public StylesController XPStylesToolTip = new StylesController();
        public StylesController DefineStylesController = new StylesController();

        public FrmQueryConditionInput()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ClientSize = new Size(346, 229);
            // Both buttons sit on one row, 82 pixels apart and anchored bottom-right, so a taller
            // form carries them down; FitButtons relies on this.
            OkButton = new XPButton { Name = "OkButton", Text = "确定(&O)", Location = new Point(180, 195), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            DefaultButton = new XPButton { Name = "DefaultButton", Text = "默认(&D)", Location = new Point(262, 195), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Controls.AddRange(new Control[] { OkButton, DefaultButton });
        }

        public string InputControlsStylesCode { get; set; }
        public bool StateExplain { get; set; }

        /// <summary>
        /// 生成的查询条件; 没有生成 (取消) 时为 null
        /// </summary>
        public DataSet QueryCondition { get; set; }

        /// <summary>
        /// 显示用的条件: 表 QueryCondition (列同查询条件) 的各行, 其中 "QueryCondition" 为条件说明
        /// </summary>
        public DataSet TitleCondition { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            // FitButtons measures the controls that LoadStyles creates, so styles have to be
            // loaded first.
            LoadStyles(InputControlsStylesCode, this);
            FitButtons();
            SetInputState(StaticVariable.OperationState.Add);
            base.OnLoad(e);
        }

        /// <summary>
        /// 样式控件伸到按钮行时加高窗体; 窗体自带的其他按钮 (全选、全清) 排在按钮行左侧, 不被样式控件盖住
        /// </summary>
        private void FitButtons()
        {
            // Finds the lowest edge of the style controls placed directly on the form; controls
            // inside containers are left out because their Bottom is relative to the container.
            int bottom = 0;
            foreach (Control control in InputControls)
                if (control.Parent == this) bottom = Math.Max(bottom, control.Bottom);
            // Grows the client area so the lowest control ends 8 pixels above the button row.
            // Example: bottom 210 and OkButton.Top 195 add 23 pixels, so 229 becomes 252 and the
            // bottom-anchored buttons move down to 218. The input controls are anchored top-left
            // first so the resize does not stretch or shift them.
            if (bottom + 8 > OkButton.Top)
            {
                foreach (Control control in InputControls) control.Anchor = AnchorStyles.Top | AnchorStyles.Left;
                ClientSize = new Size(ClientSize.Width, ClientSize.Height + bottom + 8 - OkButton.Top);
            }
            // Any other XPButton on the form that is not a style control goes into the button row
            // from the left, 82 pixels apart (x = 8, 90, 172, …).
            int left = 8;
            foreach (Control control in Controls)
                if (control is XPButton && control != OkButton && control != DefaultButton && !InputControls.Contains(control))
                {
                    control.Location = new Point(left, OkButton.Top);
                    control.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                    left += 82;
                }
        }

        public void InputControlResume()
        {
            ResumeInputControls();
        }

        /// <summary>
        /// 检查录入并生成条件; 录入不合格时返回 false (窗体保持打开)。有选择列的表格的选中行随后加入 (Table1 …)
        /// </summary>
        public bool CreateQueryConditionString()
        {
            // Invalid input returns before anything is built, so QueryCondition and TitleCondition
            // keep their previous values.
            if (!InputDataValidity()) return false;
            string title;
            DataSet condition = new DataSet();
            condition.Tables.Add(CreateQueryCondition(out title));
            foreach (Control control in InputControls)
                if (control is GridInput && ((GridInput)control).ShowSelectColumn)
                {
                    DataTable rows = ((GridInput)control).GridDataSource;
                    // GridDataSource names its table after the grid; once the name is cleared, the
                    // DataSet assigns a default name when the table is added. Grid tables follow
                    // table 0 in InputControls order.
                    rows.TableName = "";
                    condition.Tables.Add(rows);
                }
            // The display table copies table 0's columns and rows, with one extra row in front.
            // Rows.Add fills columns by position, so table 0 needs at least two columns: the first
            // gets "QueryCondition" and the second the title.
            DataTable titleTable = condition.Tables[0].Clone();
            titleTable.Rows.Add("QueryCondition", title);
            foreach (DataRow row in condition.Tables[0].Rows) titleTable.ImportRow(row);
            TitleCondition = new DataSet();
            TitleCondition.Tables.Add(titleTable);
            QueryCondition = condition;
            return true;
        }
    }

    /// <summary>
    /// 单据数据源选择窗体: 条件录入控件与结果表格 (有选择列) 来自样式, 查询按钮以条件查询 ServerQueryOperationObjectCode。
    /// 确定由子类处理 (选中行放入 SelectData); 取消时 SelectData 为 null
    /// </summary>
    public class FrmBillDataSourceConsult : FrmBase
    {
        public XPButton QueryButton, AllSelectButton, AllClearButton, OkButton, CancelOperationButton;

        public FrmBillDataSourceConsult()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MinimizeBox = false;
            this.ClientSize = new Size(594, 327);
            string[] texts = { "查询(&Q)", "全选(&A)", "全清(&C)", "确定(&O)", "取消(&X)" };
            XPButton[] buttons = new XPButton[5];
            // The five buttons fill the bottom-right of the 594-pixel client width from the left:
            // x = 594 − (5 − i) × 82 gives 184 for Query up to 512 for Cancel.
            for (int i = 0; i < 5; i++)
                buttons[i] = new XPButton { Text = texts[i], Location = new Point(594 - (5 - i) * 82, 293), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            QueryButton = buttons[0];
            AllSelectButton = buttons[1];
            AllClearButton = buttons[2];
            OkButton = buttons[3];
            CancelOperationButton = buttons[4];
            // OkButton gets no Click handler here; OkButton_Click is protected for a derived form
            // to attach.
            QueryButton.Click += delegate { QueryOperation(); };
            AllSelectButton.Click += delegate { SelectAll(true); };
            AllClearButton.Click += delegate { SelectAll(false); };
            CancelOperationButton.Click += delegate { SelectData = null; Close(); };
            Controls.AddRange(buttons);
        }

        public string InputTextStylesCode { get; set; }
        public string QueryReturnTableName { get; set; } = "ReturnTable";
        public string ServerQueryOperationObjectCode { get; set; }
        public string SelectColumnName { get; set; } = "Select";
        public bool IsSuperadditionData { get; set; }
        public bool IsSuperadditionDataReadOnly { get; set; }

        /// <summary>
        /// 选定的数据; null 为没有选择
        /// </summary>
        public DataSet SelectData { get; set; }

        /// <summary>
        /// 结果表格的名称 (样式中的第一个录入表格)
        /// </summary>
        public string GridName
        {
            get
            {
                foreach (Control control in InputControls)
                    if (control is GridInput) return control.Name;
                return "";
            }
        }

        private GridInput Grid
        {
            // Looks the grid up again on every access; null when there is no GridInput or the
            // named control is not one.
            get { return FindControl(GridName) as GridInput; }
        }

        protected override void OnLoad(EventArgs e)
        {
            LoadStyles(InputTextStylesCode, this);
            SetInputState(StaticVariable.OperationState.Add);
            base.OnLoad(e);
        }

        /// <summary>
        /// 以条件控件的值查询, 结果放入表格
        /// </summary>
        public void QueryOperation()
        {
            string title;
            DataSet result;
            if (Grid == null || !InputDataValidity()) return;
            if (!Execute(CreatInDataSet(ServerQueryOperationObjectCode, CreateQueryCondition(out title)), out result)) return;
            // Turns off appending so the result replaces the previous rows. A missing
            // QueryReturnTableName table makes the indexer return null, and the grid setter then
            // leaves no data rows.
            Grid.ReferenceDataOperation = false;
            Grid.GridDataSource = result.Tables[QueryReturnTableName];
        }

        private void SelectAll(bool Selected)
        {
            GridInput grid = Grid;
            // Uses the grid's own SelectColumnName; without that column nothing changes, otherwise
            // every non-fixed row is set.
            if (grid == null || grid.Cols[grid.SelectColumnName] == null) return;
            for (int r = grid.Rows.Fixed; r < grid.Rows.Count; r++) grid[r, grid.SelectColumnName] = Selected;
        }

        /// <summary>
        /// 确定: 表格检查通过且有选中行时放入 SelectData 并关闭
        /// </summary>
        protected void OkButton_Click(object sender, EventArgs e)
        {
            if (Grid == null || !Grid.DataValidity()) return;
            DataTable rows = Grid.GridDataSource;
            // GridDataSource returns only checked rows, so zero rows means nothing was checked or
            // the grid is empty; the form stays open.
            if (rows.Rows.Count == 0)
            {
                MessageWindow.Show("请选定一条分录！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            SelectData = new DataSet();
            SelectData.Tables.Add(rows);
            Close();
        }
    }

    /// <summary>
    /// 公用处理
    /// </summary>
    public class CommonProcess
    {
        /// <summary>
        /// 把数据集中表 TableName 的各 Name/Value 行填入容器中同名的控件
        /// </summary>
        public void BrowseRowData(Control Container, string TableName, DataSet Data)
        {
            // Each row needs Name and Value columns; a missing DataSet or table does nothing, and
            // names with no matching control are skipped.
            if (Data == null || !Data.Tables.Contains(TableName)) return;
            foreach (DataRow row in Data.Tables[TableName].Rows)
            {
                Control control = CommonFunction.FindControl(Container, row["Name"].ToString());
                if (control != null) control.Text = row["Value"].ToString();
            }
        }
    }
}
