/*
 * Dialog for entering one base record, whose input controls are built on the form itself from the
 * InputControlsStylesCode style. Data is exchanged as a DataSet that holds one header table plus
 * one table per input grid, named after the grid. QueryCondition identifies the record, and
 * UpdateQueryCondition rebuilds it from the entered values. UpdateQueryData merges a reread record
 * into the caller's QueryData, and IsAllowOperation combines with OperationState to enable the
 * save button. FrmCodeSchemeInput adds reading a hierarchical code scheme from the service.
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
    /// 基础资料录入窗体: 录入控件来自样式; 数据以 BaseSetDataTable (一行, 列为控件名) 加各录入表格 (以表格命名) 交换。
    /// 保存、取消按钮由子类处理
    /// </summary>
    public class FrmCommonlyInput : FrmBase
    {
        public XPButton SaveButton;
        public XPButton CancelOperationButton;
        /// <summary>
        /// Starts true, so saving is allowed unless a caller turns it off.
        /// </summary>
        private bool isAllowOperation = true;

        public FrmCommonlyInput()
        {
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            SaveButton = new XPButton { Name = "SaveButton", Text = "保存(&S)" };
            CancelOperationButton = new XPButton { Name = "CancelOperationButton", Text = "取消(&C)" };
            Controls.AddRange(new Control[] { SaveButton, CancelOperationButton });
        }

        public string InputControlsStylesCode { get; set; }
        public string QueryConditionObjectCode { get; set; }
        public string QueryConditionComObjectCode { get; set; }
        public string ServerInsertOperationObjectCode { get; set; }
        public string ServerQueryOperationObjectCode { get; set; }
        public string ServerUpdateOperationObjectCode { get; set; }
        public string MainTableName { get; set; } = "BaseSetDataTable";

        /// <summary>
        /// 当前记录的条件 (Name/Value, 表名 QueryCondition)
        /// </summary>
        public DataTable QueryCondition { get; set; }

        /// <summary>
        /// 为 false 时不能保存 (如读取记录失败)
        /// </summary>
        public bool IsAllowOperation
        {
            get { return isAllowOperation; }
            // Saving needs both this flag and a state other than Browse; changing the flag
            // recomputes the button state at once.
            set { isAllowOperation = value; SaveButton.Enabled = value && OperationState != StaticVariable.OperationState.Browse; }
        }

        protected override void OnLoad(EventArgs e)
        {
            // 窗体没有给按钮定位时放在右上角
            if (SaveButton.Location == Point.Empty && CancelOperationButton.Location == Point.Empty)
            {
                // The offsets are measured from the right edge. For example, a client width of 600
                // puts the buttons at x 429 and x 511.
                SaveButton.Location = new Point(ClientSize.Width - 171, 14);
                CancelOperationButton.Location = new Point(ClientSize.Width - 89, 14);
            }
            LoadStyles(InputControlsStylesCode, this);
            ApplyOperationState();
            // Recomputed after ApplyOperationState, so the button reflects the state in force once
            // the styles are applied.
            SaveButton.Enabled = isAllowOperation && OperationState != StaticVariable.OperationState.Browse;
            base.OnLoad(e);
        }

        public bool CommonlyInputDataValidity()
        {
            return InputDataValidity();
        }

        /// <summary>
        /// 把录入数据加入数据集: BaseSetDataTable 与各录入表格的数据 (以表格名命名)
        /// </summary>
        public void CommonlyInputGetData(DataSet Data)
        {
            // The header table is always named BaseSetDataTable here, while
            // CommonlyInputBrowseData reads MainTableName.
            DataTable main = GetInputData("BaseSetDataTable");
            Data.Tables.Add(main);
            foreach (Control control in InputControls)
                if (control is GridInput)
                {
                    // 表格行属于当前记录: 其编码列 (QueryConditionObjectCode) 取录入的编码
                    DataTable rows = ((GridInput)control).GridDataSource;
                    string key = QueryConditionObjectCode;
                    // Both tables must have the code column. For example, with header code 01,
                    // every grid row gets 01, including rows entered before the code was typed.
                    if (!string.IsNullOrEmpty(key) && rows.Columns.Contains(key) && main.Columns.Contains(key))
                        foreach (DataRow row in rows.Rows) row[key] = main.Rows[0][key];
                    Data.Tables.Add(rows);
                }
        }

        /// <summary>
        /// 以数据集填录入控件 (MainTableName 的第一行) 和同名的录入表格
        /// </summary>
        public void CommonlyInputBrowseData(DataSet Data)
        {
            // The header is filled only when the table exists and has a row; otherwise the
            // controls keep their values.
            if (Data.Tables.Contains(MainTableName) && Data.Tables[MainTableName].Rows.Count > 0) FillInputControls(Data.Tables[MainTableName].Rows[0], Copy);
            // Grids are matched to tables by control name, and a grid with no matching table keeps
            // its data.
            foreach (Control control in InputControls)
                if (control is GridInput && Data.Tables.Contains(control.Name))
                {
                    ((GridInput)control).ReferenceDataOperation = false;
                    ((GridInput)control).GridDataSource = Data.Tables[control.Name];
                }
        }

        /// <summary>
        /// 以条件控件的值重建 QueryCondition
        /// </summary>
        public void UpdateQueryCondition()
        {
            // A new table replaces the old condition each time. A name that is unset or has no
            // control is skipped, so the table may be empty.
            QueryCondition = new QueryParameter("QueryCondition");
            foreach (string name in new[] { QueryConditionObjectCode, QueryConditionComObjectCode })
                if (!string.IsNullOrEmpty(name) && FindControl(name) != null) QueryCondition.Rows.Add(name, InputValue(FindControl(name)));
        }

        /// <summary>
        /// 把保存后读回的记录并入调用方列表的数据 (按 QueryConditionObjectCode 替换或新增)
        /// </summary>
        public void UpdateQueryData(DataTable Table)
        {
            // Does nothing when the caller has no list or no record was read back.
            if (QueryData == null || Table == null) return;
            string key = QueryConditionObjectCode;
            foreach (DataRow source in Table.Rows)
            {
                // Quotes are doubled for the Select filter. If either table lacks the key column,
                // no match is sought and every row is appended as new.
                DataRow[] found = QueryData.Columns.Contains(key) && Table.Columns.Contains(key)
                    ? QueryData.Select(key + "='" + source[key].ToString().Replace("'", "''") + "'") : new DataRow[0];
                DataRow target = found.Length > 0 ? found[0] : QueryData.NewRow();
                // An existing row is edited between BeginEdit and EndEdit, so listeners see one
                // change for the whole row.
                if (found.Length > 0) target.BeginEdit();
                foreach (DataColumn column in Table.Columns)
                    if (QueryData.Columns.Contains(column.ColumnName)) target[column.ColumnName] = source[column];
                target.EndEdit();
                // The new row is added only after it is filled, so it enters the list complete.
                if (found.Length == 0) QueryData.Rows.Add(target);
            }
        }
    }

    /// <summary>
    /// 分级编码录入窗体: 编码按编码方案 (各级长度) 分出上级编码与级次
    /// </summary>
    public class FrmCodeSchemeInput : FrmCommonlyInput
    {
        public string CodeInputObjectCode { get; set; }
        public string CodeLevelObjectCode { get; set; }
        public string CodeSchemeCode { get; set; }
        public string CodeSchemeShowObjectCode { get; set; }
        public string ParentCodeObjectCode { get; set; }

        /// <summary>
        /// 编码方案, 如 "222"
        /// </summary>
        public string CodeScheme { get; set; }

        /// <summary>
        /// 读取编码方案 (Gy_CodeScheme) 并显示在控件 ShowObjectCode 中
        /// </summary>
        public bool GetCodeScheme(string SchemeCode, string ShowObjectCode)
        {
            QueryParameter parameter = new QueryParameter();
            parameter.Rows.Add("ItemCode", SchemeCode);
            DataSet result;
            // Execute is the form's own helper here, unlike the direct service calls in FrmBill.
            if (!Execute(CreatInDataSet("Gy_ClientFrame_QueryCodeScheme", parameter), out result)) return false;
            // A successful call with no scheme row also returns false, and CodeScheme then keeps
            // its previous value.
            if (result.Tables["CodeScheme"].Rows.Count == 0) return false;
            CodeScheme = result.Tables["CodeScheme"].Rows[0]["CodeScheme"].ToString().Trim();
            Control show = FindControl(ShowObjectCode);
            if (show != null) show.Text = CodeScheme;
            return true;
        }
    }
}
