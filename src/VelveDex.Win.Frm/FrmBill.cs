/*
 * Shows and edits one bill, with a header of input controls built from the InputTextStylesCode
 * style inside panelControl1 and a line grid, and sends every request through
 * StaticVariable.sVelveDexWebService. QueryCondition is a Name/Value table that holds the key of
 * the current bill. QueryOperation, DeleteOperation and CheckOperation send it to the service,
 * while SaveOperation, DeleteOperation and the paging methods replace it. BillBrowseData reads,
 * and GetBillData builds, a DataSet with the tables BillMainDataTable and BillSubDataTable. Paging
 * and the move after a delete work on a key list drawn from the caller's QueryData, or from the
 * service when that is null, plus the bills this form has inserted.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Win.Frm
{
    /// <summary>
    /// 单据窗体: 表头控件与表体表格来自样式 (InputTextStylesCode), 加载时建立, 然后引发操作状态事件。
    /// 查询、保存、删除、审核以 QueryCondition (Name/Value, 指向当前单据) 调用服务; 翻页走调用方列表的数据 (QueryData), 没有列表时走服务类的 ConditionQuery
    /// </summary>
    public class FrmBill : FrmBase
    {
        public ToolBar toolBarBase;
        public ImageListBase imageListBase;
        public PanelControl panelControl1;
        /// <summary>
        /// Null means the name is derived from the loaded styles in GridInputName; any assigned
        /// value, even an empty one, is used as given.
        /// </summary>
        private string gridInputName;
        /// <summary>
        /// Keys of bills this form inserted. BillKeys appends them so that paging still reaches a
        /// new bill that is missing from the caller's list, and DeleteOperation removes a key once
        /// its bill is deleted.
        /// </summary>
        private List<string> savedKeys = new List<string>();

        public FrmBill()
        {
            this.StartPosition = FormStartPosition.CenterScreen;
            imageListBase = new ImageListBase();
            toolBarBase = new ToolBar { ImageList = imageListBase.ImageList, Appearance = ToolBarAppearance.Flat, TextAlign = ToolBarTextAlign.Right, ButtonSize = new Size(60, 26) };
            panelControl1 = new PanelControl { Dock = DockStyle.Fill };
            // The panel is added in front of the toolbar, so the toolbar docks first along the top
            // edge and the fill panel takes the space left below it.
            Controls.AddRange(new Control[] { panelControl1, toolBarBase });
        }

        public string BillCodeObjectCode { get; set; }
        public string BillIdNumberCode { get; set; }
        public string BillIDObjectCode { get; set; }
        public string CheckObjectCode { get; set; }
        public string GetKyYearPeriodDateObjectCode { get; set; }
        public string InputTextStylesCode { get; set; }
        public string QueryConditionObjectCode { get; set; }
        public string ServerAbandonCheckOperationObjectCode { get; set; }
        public string ServerCheckOperationObjectCode { get; set; }
        public string ServerDelOperationObjectCode { get; set; }
        public string ServerInsertOperationObjectCode { get; set; }
        public string ServerQueryOperationObjectCode { get; set; }
        public string ServerUpdateOperationObjectCode { get; set; }
        /// <summary>
        /// BillBrowseData reads the header from this table only when appending; in every other case
        /// it reads BillMainDataTable.
        /// </summary>
        public string MainTableName { get; set; } = "BillMainDataTable";
        public string CurrentReportCode { get; set; }

        /// <summary>
        /// 当前单据的条件 (Name/Value); null 为没有单据
        /// </summary>
        public DataTable QueryCondition { get; set; }

        /// <summary>
        /// 表体表格的名称; 没有设定时为样式中的第一个录入表格
        /// </summary>
        public string GridInputName
        {
            get
            {
                // A non-null field wins even when it is empty. Otherwise the first GridInput in
                // InputControls order is used, and "" when the style has no grid.
                if (gridInputName != null) return gridInputName;
                foreach (Control control in InputControls)
                    if (control is GridInput) return control.Name;
                return "";
            }
            set { gridInputName = value; }
        }

        private GridInput BillGrid
        {
            // Resolved by name on every access, so it follows later changes to GridInputName. It
            // is null when the named control is not a GridInput.
            get { return FindControl(GridInputName) as GridInput; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // Controls must exist before ApplyOperationState sets their state, and both steps
            // finish before base.OnLoad runs.
            LoadStyles(InputTextStylesCode, panelControl1);
            ApplyOperationState();
            base.OnLoad(e);
        }

        public bool QueryOperation(string OperationCode, out DataSet OutDataSet)
        {
            OutDataSet = null;
            // With no current bill the method returns false without calling the service, and
            // OutDataSet stays null.
            if (QueryCondition == null) return false;
            return StaticVariable.sVelveDexWebService.Execute(CreatInDataSet(OperationCode, Condition(QueryCondition)), out OutDataSet);
        }

        private static DataTable Condition(DataTable Table)
        {
            // The rename is done on a copy, so the caller's table keeps its own name and its
            // DataSet membership.
            DataTable condition = Table.Copy();
            condition.TableName = "QueryCondition";
            return condition;
        }

        /// <summary>
        /// 显示单据: 表头取 BillMainDataTable 第一行, 表体取 BillSubDataTable。
        /// 追加 (IsAppend) 时表体已由调用方填好, IsSuperaddition 时再以 MainTableName 的第一行补表头
        /// </summary>
        public void BillBrowseData(DataSet Data)
        {
            BillBrowseData(Data, false, false);
        }

        public void BillBrowseData(DataSet Data, bool IsAppend)
        {
            BillBrowseData(Data, IsAppend, false);
        }

        public void BillBrowseData(DataSet Data, bool IsAppend, bool IsSuperaddition)
        {
            // The cases are as follows. Without IsAppend, the header comes from BillMainDataTable
            // and the grid from BillSubDataTable. With IsAppend alone, nothing is filled. With
            // IsAppend and IsSuperaddition, only the header is filled, from row 0 of
            // MainTableName.
            string mainTable = IsAppend ? MainTableName : "BillMainDataTable";
            // The header is skipped when the table is missing or has no rows, and the controls
            // then keep their current values.
            if ((!IsAppend || IsSuperaddition) && Data.Tables.Contains(mainTable) && Data.Tables[mainTable].Rows.Count > 0)
                FillInputControls(Data.Tables[mainTable].Rows[0], Copy || IsAppend);
            GridInput grid = BillGrid;
            // The grid is left untouched when appending, when there is no grid, or when the data
            // has no BillSubDataTable.
            if (IsAppend || grid == null || !Data.Tables.Contains("BillSubDataTable")) return;
            grid.ReferenceDataOperation = false;
            grid.GridDataSource = Data.Tables["BillSubDataTable"];
        }

        public void BillInputControlResume()
        {
            ResumeInputControls();
        }

        public bool BillDataValidity()
        {
            return InputDataValidity();
        }

        /// <summary>
        /// 保存用的数据: BillMainDataTable (表头一行, 会计期间按单据日期) 与 BillSubDataTable (表体有数据的行,
        /// 各行带表头的单据内码 BillIDObjectCode: 修改时服务按行取它)
        /// </summary>
        public DataSet GetBillData
        {
            get
            {
                string id, code;
                // The id and code are thrown away. The call runs only for its side effect of
                // filling KjYear and Period from the bill date, and it does so silently because
                // ShowMessage is false.
                if (FindControl("KjYear") != null) GetBillIdCode(BillIdNumberCode, DateText(), "", false, out id, out code, false);
                DataSet data = new DataSet();
                // The header always goes first. The line table is added only when a grid exists,
                // so a form without a grid saves the header alone.
                DataTable main = GetInputData("BillMainDataTable");
                data.Tables.Add(main);
                GridInput grid = BillGrid;
                if (grid != null)
                {
                    DataTable sub = grid.GridDataSource;
                    sub.TableName = "BillSubDataTable";
                    // Each line is stamped with the header's internal id, so an update can find
                    // which bill each line belongs to.
                    if (!string.IsNullOrEmpty(BillIDObjectCode) && main.Columns.Contains(BillIDObjectCode))
                    {
                        // The column is added when it is missing, and only empty cells are filled.
                        // For example, if the header id is B1, a new line with DBNull gets B1 and
                        // a line already holding B0 keeps B0.
                        if (!sub.Columns.Contains(BillIDObjectCode)) sub.Columns.Add(BillIDObjectCode);
                        foreach (DataRow row in sub.Rows)
                            if (row[BillIDObjectCode] == DBNull.Value) row[BillIDObjectCode] = main.Rows[0][BillIDObjectCode];
                    }
                    data.Tables.Add(sub);
                }
                return data;
            }
        }

        private string DateText()
        {
            Control date = FindControl(GetKyYearPeriodDateObjectCode);
            // Returns "" when the date control is not found, and GetBillIdCode then receives an
            // empty date.
            return date == null ? "" : date.Text;
        }

        /// <summary>
        /// 保存: 新增成功时以服务返回的单据内码与单据号 (BillIdCode) 更新单据, 当前条件指向新单据
        /// </summary>
        public bool SaveOperation(string OperationCode, DataSet Data, out DataSet OutDataSet)
        {
            DataSet inDataSet = CreatInDataSet(OperationCode);
            // A DataTable can belong to only one DataSet, so each table is removed from Data
            // before it is added to the request. ToList takes a snapshot because the loop changes
            // Data.Tables, and Data is left empty afterwards.
            foreach (DataTable table in Data.Tables.Cast<DataTable>().ToList())
            {
                Data.Tables.Remove(table);
                inDataSet.Tables.Add(table);
            }
            if (!StaticVariable.sVelveDexWebService.Execute(inDataSet, out OutDataSet)) return false;
            // Only a reply carrying a BillIdCode row, as an insert returns, updates the id and
            // code controls and the current key. A plain update leaves them alone.
            if (OutDataSet.Tables.Contains("BillIdCode") && OutDataSet.Tables["BillIdCode"].Rows.Count > 0)
            {
                DataRow idCode = OutDataSet.Tables["BillIdCode"].Rows[0];
                SetText(BillIDObjectCode, idCode["BillId"].ToString());
                SetText(BillCodeObjectCode, idCode["BillCode"].ToString());
                QueryCondition = new QueryParameter("QueryCondition");
                QueryCondition.Rows.Add(QueryConditionObjectCode, idCode["BillId"].ToString());
                // Without this entry, a new bill that is absent from the caller's list could not
                // be reached by paging.
                savedKeys.Add(idCode["BillId"].ToString());
            }
            return true;
        }

        private void SetText(string Name, string Text)
        {
            Control control = FindControl(Name);
            if (control != null) control.Text = Text;
        }

        /// <summary>
        /// 删除当前单据; 成功后当前条件移到列表中的下一张 (没有时上一张, 都没有时为 null)
        /// </summary>
        public bool DeleteOperation(string OperationCode, out DataSet OutDataSet)
        {
            OutDataSet = null;
            if (QueryCondition == null) return false;
            // The key list is read before the delete because ServerBills may query the service
            // again, and the deleted bill's position in that list is needed afterwards.
            List<string> keys = BillKeys();
            if (!StaticVariable.sVelveDexWebService.Execute(CreatInDataSet(OperationCode, Condition(QueryCondition)), out OutDataSet)) return false;
            int index = keys.IndexOf(CurrentKey());
            if (QueryData != null && QueryData.Columns.Contains(QueryConditionObjectCode))
                foreach (DataRow row in QueryData.Select(QueryConditionObjectCode + "='" + CurrentKey().Replace("'", "''") + "'")) QueryData.Rows.Remove(row);
            savedKeys.Remove(CurrentKey());
            if (index >= 0) keys.RemoveAt(index);
            if (keys.Count == 0) QueryCondition = null;
            else MoveTo(keys[Math.Min(Math.Max(index, 0), keys.Count - 1)]);
            return true;
        }

        public bool CheckOperation(string OperationCode, DataTable Condition, out DataSet OutDataSet)
        {
            // The parameter named Condition hides the static method, so the method is called as
            // FrmBill.Condition. As in QueryOperation, a renamed copy is sent.
            return StaticVariable.sVelveDexWebService.Execute(CreatInDataSet(OperationCode, FrmBill.Condition(Condition)), out OutDataSet);
        }

        /// <summary>
        /// 以参数表 (保持其表名) 调用服务
        /// </summary>
        public bool PublicServerOperation(string OperationCode, DataTable Parameter, out DataSet OutDataSet)
        {
            // Unlike CheckOperation, the table is passed without copying or renaming.
            return StaticVariable.sVelveDexWebService.Execute(CreatInDataSet(OperationCode, Parameter), out OutDataSet);
        }

        /// <summary>
        /// 取单据内码与单据号 (按单据日期所在期间; Flag 为真时占用), 同时填会计年度与期间 (KjYear, Period)
        /// </summary>
        public bool GetBillIdCode(string BillNumberCode, string BillDate, string ItemCode, bool Flag, out string BillID, out string BillCode)
        {
            // Public callers get errors shown through ShowError. Only GetBillData uses the silent
            // form.
            return GetBillIdCode(BillNumberCode, BillDate, ItemCode, Flag, out BillID, out BillCode, true);
        }

        /// <summary>
        /// Wraps the string results in StringBuilders for callers that need mutable buffers. Both
        /// are built from "" when the call fails.
        /// </summary>
        public bool GetBillIdCode(string BillNumberCode, string BillDate, string ItemCode, bool Flag, out System.Text.StringBuilder BillID, out System.Text.StringBuilder BillCode)
        {
            string id, code;
            bool result = GetBillIdCode(BillNumberCode, BillDate, ItemCode, Flag, out id, out code, true);
            BillID = new System.Text.StringBuilder(id);
            BillCode = new System.Text.StringBuilder(code);
            return result;
        }

        private bool GetBillIdCode(string BillNumberCode, string BillDate, string ItemCode, bool Flag, out string BillID, out string BillCode, bool ShowMessage)
        {
            BillID = "";
            BillCode = "";
            QueryParameter parameter = new QueryParameter();
            parameter.Rows.Add("BillCode", BillNumberCode);
            parameter.Rows.Add("BillDate", BillDate);
            parameter.Rows.Add("ItemCode", ItemCode);
            // Flag becomes the Option row, "1" or "0". Per the summary, "1" takes the number.
            parameter.Rows.Add("Option", Flag ? "1" : "0");
            DataSet result;
            if (!StaticVariable.sVelveDexWebService.Execute(CreatInDataSet("Gy_ClientFrame_GetBillIdCode", parameter), out result))
            {
                // On failure the outputs stay "" and KjYear and Period keep their previous text.
                if (ShowMessage) ShowError(result);
                return false;
            }
            // When no period row is returned, KjYear and Period are cleared instead of keeping
            // stale values.
            DataRow period = result.Tables["KjQj"].Rows.Count > 0 ? result.Tables["KjQj"].Rows[0] : null;
            SetText("KjYear", period == null ? "" : period["KjYear"].ToString());
            SetText("Period", period == null ? "" : period["Period"].ToString());
            BillID = result.Tables["BillIdCode"].Rows[0]["BillId"].ToString();
            BillCode = result.Tables["BillIdCode"].Rows[0]["BillCode"].ToString();
            return true;
        }

        // 翻页: 在列表数据的单据内码 (去重, 按列表顺序, 其后是本窗体新增的单据) 中移动当前条件; 首张、末张总是成功 (重读), 上张、下张到头时返回 false。
        // 没有调用方列表时, 列表数据是服务类的 ConditionQuery 不带条件答复的单据 (其列表会发的查询)
        private List<string> BillKeys()
        {
            // The order of keys defines the order of the pages. The list's keys come first, then
            // savedKeys.
            List<string> keys = new List<string>();
            // QueryData wins. ServerBills, which costs a service call, runs only when QueryData is
            // null.
            DataTable data = QueryData ?? ServerBills();
            // Without the key column no list keys are read, and only savedKeys remain. Deleted
            // rows are skipped because reading their values would throw.
            if (data != null && data.Columns.Contains(QueryConditionObjectCode))
                foreach (DataRow row in data.Rows)
                    if (row.RowState != DataRowState.Deleted) keys.Add(row[QueryConditionObjectCode].ToString().Trim());
            keys.AddRange(savedKeys);
            // Blank keys are dropped, so a row without a key never becomes a page target.
            keys.RemoveAll(key => key == "");
            // A key present both in the list and in savedKeys collapses to one entry, so each bill
            // is visited once.
            return keys.Distinct().ToList();
        }

        private DataTable ServerBills()
        {
            // The list query name comes from the single-bill query name by replacing the part
            // after the last underscore; for example, Xx_Query becomes Xx_ConditionQuery. With no
            // underscore, or if the call fails, the result is null.
            string code = ServerQueryOperationObjectCode ?? "";
            DataSet result;
            if (code.LastIndexOf('_') < 0 || !StaticVariable.sVelveDexWebService.Execute(
                CreatInDataSet(code.Substring(0, code.LastIndexOf('_')) + "_ConditionQuery", new QueryParameter("QueryCondition")), out result)) return null;
            // The first returned table that has the key column is used, whatever its name.
            return result.Tables.Cast<DataTable>().FirstOrDefault(t => t.Columns.Contains(QueryConditionObjectCode));
        }

        private string CurrentKey()
        {
            // The Value is returned trimmed, matching the trimmed keys of BillKeys. The result is
            // "" when there is no current bill or no row named QueryConditionObjectCode.
            if (QueryCondition != null)
                foreach (DataRow row in QueryCondition.Rows)
                    if (row["Name"].ToString() == QueryConditionObjectCode) return row["Value"].ToString().Trim();
            return "";
        }

        private void MoveTo(string Key)
        {
            // A new table replaces the condition instead of editing the old one, so a table handed
            // out before is left as it was.
            DataTable condition = new QueryParameter("QueryCondition");
            condition.Rows.Add(QueryConditionObjectCode, Key);
            QueryCondition = condition;
        }

        /// <summary>
        /// Target is a list index, 0 for the first bill, or a code: -1 for the previous bill, -2
        /// for the next, -3 for the last.
        /// </summary>
        private bool Page(int Target)
        {
            List<string> keys = BillKeys();
            // current is -1 when the current bill is not in the list.
            int current = keys.IndexOf(CurrentKey());
            if (keys.Count == 0) return false;
            if (Target == -1) Target = current - 1;
            else if (Target == -2) Target = current + 1;
            else if (Target == -3) Target = keys.Count - 1;
            // Moving past either end returns false and keeps the current bill. For example, with
            // keys A,B,C and current C, the next target is 3, which is out of range.
            if (Target < 0 || Target >= keys.Count) return false;
            MoveTo(keys[Target]);
            return true;
        }

        public bool HeadPage()
        {
            return Page(0);
        }

        public bool TopPage()
        {
            // TopPage and DownPage need a current key. With a key that is not in the list, TopPage
            // targets -2 and fails, while DownPage targets 0 and moves to the first bill.
            return CurrentKey() != "" && Page(-1);
        }

        public bool DownPage()
        {
            return CurrentKey() != "" && Page(-2);
        }

        public bool EndPage()
        {
            // An empty list makes EndPage fail. Otherwise it goes to the last key, so saved bills
            // come after the list's bills.
            return Page(-3);
        }
    }
}
