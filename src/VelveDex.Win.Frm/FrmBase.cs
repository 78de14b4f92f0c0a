/*
 * Builds a form's input controls from a styles layout fetched from the service and then manages
 * them as one set. LoadStyles requests the InputList and GridList rows, and CreateInputControl
 * turns each InputList row into a control, nests it under the control named by ParentId and
 * records it in InputControls. Every later step walks InputControls in that same order: resetting
 * defaults, applying the operation state, filling from a data row, reading values back, validating
 * and building query conditions. Until LoadStyles has run, setting OperationState only stores the
 * value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using VelveDex.Win.UserControl.InputText;

namespace VelveDex.Win.Frm
{
    /// <summary>
    /// 窗体基类: 按样式代码向服务取布局 (System_InputList 的录入控件, System_GridList 的表格列) 并建立控件,
    /// 控件事件汇总为窗体事件, 操作状态 (0 新增, 1 修改, 2 浏览) 切换控件的可录入性
    /// </summary>
    public class FrmBase : XtraForm
    {
        // 操作状态常量的各种旧名称
        public class DataOperation
        {
            /// <summary>
            /// Only the numbers reach OperationState: SetInputState treats 2 as read-only browsing
            /// whatever the constant is called, so DataOperation.Input also makes the form
            /// read-only.
            /// </summary>
            public const int BrowseAdd = 0;
            public const int BrowseUpdate = 1;
            public const int Input = 2;
        }

        public class OperationStates
        {
            public const int OperationNULL = 0;
            public const int OperationInput = 1;
            public const int OperationBrowse = 2;
        }

        public class OperationStateType
        {
            public const int Add = 0;
            public const int Modify = 1;
            public const int Browse = 2;
        }

        public class ModuleDefine
        {
            public const int Operation_NewDataRowState = 2;
        }

        public class BillOperationConstant
        {
            public class OperationState
            {
                public const int Add = 0;
                public const int Updade = 1;
                public const int Browse = 2;
            }
        }

        /// <summary>
        /// Starts in the add state (0), so the first ApplyOperationState after loading clears the
        /// inputs.
        /// </summary>
        private int operationState = StaticVariable.OperationState.Add;
        /// <summary>
        /// Set by LoadStyles even when the styles code is empty or the query fails. Before that,
        /// the OperationState setter stores the value but applies nothing.
        /// </summary>
        private bool stylesLoaded;

        /// <summary>
        /// 样式建立的录入控件 (文本、检查框、选项、按钮、表格等)
        /// </summary>
        protected List<Control> InputControls = new List<Control>();

        public FrmBase()
        {
            // Lets the form see key presses before the focused control does.
            this.KeyPreview = true;
            this.Font = new Font("WenQuanYi Zen Hei", 9F);
        }

        /// <summary>
        /// These events relay the built controls' own events with the control as sender, so one
        /// handler on the form serves every control of that kind.
        /// </summary>
        public event EventHandler OperationStateChange;
        public event EventHandler ButtonClick;
        public event EventHandler InputCheckBoxCheckedChanged;
        public event EventHandler InputComboBoxSelectedIndexChanged;
        public event EventHandler InputTextTextChangedLeave;
        public event GridInput.RowChangeEventHandler InputGridCellEditChange;
        public event C1.Win.C1FlexGrid.RangeEventHandler InputGridAfterRowColChange;

        public bool Copy { get; set; }

        /// <summary>
        /// 调用方列表的数据 (用于翻页和更新列表)
        /// </summary>
        public DataTable QueryData { get; set; }

        /// <summary>
        /// 0 新增 (清空录入控件), 1 修改, 2 浏览 (只读); 每次赋值 (窗体加载后) 都引发 OperationStateChange
        /// </summary>
        public int OperationState
        {
            get { return operationState; }
            set
            {
                // No comparison with the old value: assigning the same state again reapplies it,
                // and in the add state it clears the inputs again.
                operationState = value;
                if (stylesLoaded) ApplyOperationState();
            }
        }

        // 控件按样式的像素位置建立, 窗体不随字体缩放
        protected override void ScaleCore(float x, float y)
        {
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
        }

        /// <summary>
        /// Order matters: defaults are restored first, then enabling is set, and the event fires
        /// last, so handlers see the final control state.
        /// </summary>
        protected void ApplyOperationState()
        {
            if (operationState == StaticVariable.OperationState.Add) ResumeInputControls();
            SetInputState(operationState);
            if (OperationStateChange != null) OperationStateChange(this, EventArgs.Empty);
        }

        public Control FindControl(string Name)
        {
            // Searches the whole control tree of the form, not just its direct children.
            return CommonFunction.FindControl(this, Name);
        }

        /// <summary>
        /// 调用服务; 失败时显示服务的消息
        /// </summary>
        public static bool Execute(DataSet InDataSet, out DataSet OutDataSet)
        {
            // On failure the service's message is shown here, and OutDataSet still carries the
            // Exception table for the caller.
            if (StaticVariable.sVelveDexWebService.Execute(InDataSet, out OutDataSet)) return true;
            ShowError(OutDataSet);
            return false;
        }

        public static void ShowError(DataSet OutDataSet)
        {
            // Does nothing unless an Exception table is present; when it is, its first row is
            // expected to exist.
            if (OutDataSet != null && OutDataSet.Tables.Contains("Exception"))
                MessageWindow.Show(OutDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// 一个操作的输入数据集: InOperation 加上各表的副本
        /// </summary>
        public static DataSet CreatInDataSet(string OperationCode, params DataTable[] Tables)
        {
            DataSet inDataSet = new AccessDataSet().CreatInDataSet(OperationCode);
            foreach (DataTable table in Tables)
                if (table != null) inDataSet.Tables.Add(table.Copy());
            return inDataSet;
        }

        /// <summary>
        /// 按样式代码建立录入控件到容器; 返回该样式的表格列 (GridCode 为样式代码的行)
        /// </summary>
        protected DataTable LoadStyles(string StylesCode, Control Container)
        {
            // Set before the early returns, so later OperationState assignments are applied even
            // if no controls were built.
            stylesLoaded = true;
            if (string.IsNullOrEmpty(StylesCode)) return null;
            QueryParameter condition = new QueryParameter("QueryCondition");
            condition.Rows.Add("StylesCode", StylesCode);
            DataSet styles;
            // On failure the error has already been shown; no controls are built and null is
            // returned.
            if (!Execute(CreatInDataSet("Gy_ClientFrame_QueryStyles", condition), out styles)) return null;
            DataTable gridList = styles.Tables["GridList"];
            foreach (DataRow row in styles.Tables["InputList"].Rows)
            {
                Control control = CreateInputControl(row, gridList, StylesCode);
                // The parent is looked up among controls already added, so a parent row must come
                // before its children in InputList; an unknown or blank ParentId puts the control
                // straight into Container.
                Control parent = CommonFunction.FindControl(Container, row["ParentId"].ToString().Trim()) ?? Container;
                // A tab page is added through TabPages so the tab control shows it as a page.
                if (parent is XtraTabControl && control is XtraTabPage) ((XtraTabControl)parent).TabPages.Add((XtraTabPage)control);
                else parent.Controls.Add(control);
                // 选项卡页保持加入的顺序 (其顺序即页序)
                if (!(control is XtraTabPage)) control.BringToFront();
                InputControls.Add(control);
            }
            // Runs once after every control exists, so default values are filled even before any
            // state is set.
            ResumeInputControls();
            // Returns only the grid rows whose GridCode equals this styles code; grids inside the
            // layout take their own rows in CreateInputControl.
            return GridRows(gridList, StylesCode);
        }

        private static DataTable GridRows(DataTable GridList, string GridCode)
        {
            // Clone copies the schema only, so the result holds just the imported matching rows;
            // quotes in the code are doubled for the filter.
            DataTable rows = GridList.Clone();
            foreach (DataRow row in GridList.Select("GridCode='" + GridCode.Replace("'", "''") + "'")) rows.ImportRow(row);
            return rows;
        }

        private Control CreateInputControl(DataRow Row, DataTable GridList, string StylesCode)
        {
            string caption = Row["Caption"].ToString();
            string itemSource = Row["ItemSource"].ToString().Trim();
            InputStyle style = new InputStyle();
            style.Caption = caption;
            style.FieldName = Row["FieldName"].ToString().Trim();
            // Each numeric and flag column must hold a value, because Convert throws on DBNull.
            style.DataType = Convert.ToInt32(Row["DataType"]);
            style.QueryConnectionType = Convert.ToInt32(Row["QueryConnectionType"]);
            style.DefaultValue = Row["DefaultValue"].ToString();
            style.IsNotNull = Convert.ToBoolean(Row["IsNotNull"]);
            style.IsReadOnly = Convert.ToBoolean(Row["IsReadOnly"]);
            style.IsCopy = Convert.ToBoolean(Row["IsCopy"]);
            Control control;
            // ControlType 1 to 10 picks a specific control; 0 or any other value gives a text
            // input.
            switch (Convert.ToInt32(Row["ControlType"]))
            {
                case 1:
                    InputCheckBox checkBox = new InputCheckBox { Text = caption, Style = style };
                    checkBox.CheckedChanged += delegate(object sender, EventArgs e) { if (InputCheckBoxCheckedChanged != null) InputCheckBoxCheckedChanged(sender, e); };
                    control = checkBox;
                    break;
                case 2:
                    InputComboBox comboBox = new InputComboBox { Style = style };
                    comboBox.SetItems(itemSource);
                    comboBox.SelectedIndexChanged += delegate(object sender, EventArgs e) { if (InputComboBoxSelectedIndexChanged != null) InputComboBoxSelectedIndexChanged(sender, e); };
                    control = comboBox;
                    break;
                case 3:
                    // ItemSource: 新增、修改、浏览状态下是否可用, 如 "001"
                    XPButton button = new XPButton { Text = caption };
                    // Any other length leaves the button's own default enabling for the three
                    // states.
                    if (itemSource.Length == 3)
                    {
                        // Example: "001" enables the button only while browsing.
                        button.StateAdd = itemSource[0] == '1';
                        button.StateUpdate = itemSource[1] == '1';
                        button.StateBrowse = itemSource[2] == '1';
                    }
                    button.Click += delegate(object sender, EventArgs e) { if (ButtonClick != null) ButtonClick(sender, e); };
                    control = button;
                    break;
                case 4:
                    // 表格的列来自 GridCode 为 ItemSource (默认样式代码) 的行; DefaultValue 为选择列名
                    GridInput gridInput = new GridInput();
                    // DefaultValue is not trimmed, so a value of spaces still turns the select
                    // column on.
                    gridInput.ShowSelectColumn = style.DefaultValue != "";
                    gridInput.SelectColumnName = style.DefaultValue;
                    // Columns come from the rows whose GridCode is ItemSource, or this form's own
                    // styles code when ItemSource is blank.
                    gridInput.StylesInitialize(GridRows(GridList, itemSource == "" ? StylesCode : itemSource));
                    gridInput.CellEditChange += delegate(object sender, GridInput.RowChangeEventArgs e) { if (InputGridCellEditChange != null) InputGridCellEditChange(sender, e); };
                    gridInput.AfterRowColChange += delegate(object sender, C1.Win.C1FlexGrid.RangeEventArgs e) { if (InputGridAfterRowColChange != null) InputGridAfterRowColChange(sender, e); };
                    control = gridInput;
                    break;
                case 5:
                    GridQuery gridQuery = new GridQuery();
                    // The column rows must be assigned before StylesInitialize reads them.
                    gridQuery.StylesDataColmns = GridRows(GridList, itemSource == "" ? StylesCode : itemSource);
                    gridQuery.StylesInitialize();
                    control = gridQuery;
                    break;
                case 6:
                    control = new XtraTabControl();
                    break;
                case 7:
                    control = new XtraTabPage { Text = caption };
                    break;
                case 8:
                    control = new Label { Text = caption, AutoSize = false };
                    break;
                case 9:
                    control = new XtraBankInfoControl();
                    break;
                case 10:
                    control = new GroupBox { Text = caption };
                    break;
                default:
                    MyInputText inputText = new MyInputText { Style = style, Caption = caption };
                    inputText.TextChangedLeave += delegate(object sender, EventArgs e) { if (InputTextTextChangedLeave != null) InputTextTextChangedLeave(sender, e); };
                    control = inputText;
                    break;
            }
            // The control name is the key used for ParentId lookups and for data columns in
            // FillInputControls and GetInputData.
            control.Name = Row["ControlId"].ToString().Trim();
            // Layout uses raw pixels from the style rows; the empty scaling overrides keep these
            // bounds from being rescaled.
            control.SetBounds(Convert.ToInt32(Row["ControlLeft"]), Convert.ToInt32(Row["ControlTop"]), Convert.ToInt32(Row["ControlWidth"]), Convert.ToInt32(Row["ControlHeight"]));
            control.Visible = Convert.ToBoolean(Row["IsVisible"]);
            // Grids stretch with the form, while other controls keep their fixed position.
            if (control is GridInput || control is GridQuery) control.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            return control;
        }

        private static InputStyle StyleOf(Control Control)
        {
            // Only text inputs, check boxes and combo boxes carry a style. Every other control
            // returns null here and is skipped by the value, fill, validation and condition
            // methods.
            return Control is MyInputText ? ((MyInputText)Control).Style : Control is InputCheckBox ? ((InputCheckBox)Control).Style
                : Control is InputComboBox ? ((InputComboBox)Control).Style : null;
        }

        /// <summary>
        /// 录入控件的值: 文本, 检查框 "1"/"0", 选项的代码
        /// </summary>
        protected static string InputValue(Control Control)
        {
            // Check boxes give "1" or "0", never empty, so a required check box always passes the
            // empty test.
            if (Control is InputCheckBox) return ((InputCheckBox)Control).Checked ? "1" : "0";
            if (Control is InputComboBox) return ((InputComboBox)Control).Value;
            return Control.Text.Trim();
        }

        /// <summary>
        /// 录入控件恢复默认值, 表格清空
        /// </summary>
        protected void ResumeInputControls()
        {
            foreach (Control control in InputControls)
            {
                InputStyle style = StyleOf(control);
                // Each styled control returns to its default value; check boxes count as checked
                // only when the default is exactly "1".
                if (control is MyInputText) ((MyInputText)control).ResumeDefaultValue();
                else if (control is InputCheckBox) ((InputCheckBox)control).Checked = style.Default() == "1";
                else if (control is InputComboBox) ((InputComboBox)control).Value = style.Default();
                else if (control is GridInput) ((GridInput)control).GridResume();
            }
        }

        /// <summary>
        /// 按操作状态设定控件: 浏览时只读, 按钮按其各状态的可用性
        /// </summary>
        protected void SetInputState(int State)
        {
            bool browse = State == StaticVariable.OperationState.Browse;
            foreach (Control control in InputControls)
            {
                InputStyle style = StyleOf(control);
                // Text inputs only get ReadOnly here, so their style's IsReadOnly flag does not
                // change them in this method.
                if (control is MyInputText) ((MyInputText)control).ReadOnly = browse;
                else if (style != null) control.Enabled = !browse && !style.IsReadOnly;
                else if (control is XPButton)
                {
                    XPButton button = (XPButton)control;
                    // Any state other than 0 or 1 uses the browse setting.
                    button.Enabled = State == 0 ? button.StateAdd : State == 1 ? button.StateUpdate : button.StateBrowse;
                }
                else if (control is GridInput) ((GridInput)control).OperationState = State;
                else if (control is XtraBankInfoControl) ((XtraBankInfoControl)control).IsReadOnly = browse;
            }
        }

        /// <summary>
        /// 以数据行填录入控件 (按控件名); Copying 时不填样式标为不复制的控件
        /// </summary>
        protected void FillInputControls(DataRow Row, bool Copying)
        {
            foreach (Control control in InputControls)
            {
                InputStyle style = StyleOf(control);
                // A column is matched to a control by the control's name; controls without a
                // matching column keep their current value.
                if (style == null || !Row.Table.Columns.Contains(control.Name) || (Copying && !style.IsCopy)) continue;
                object value = Row[control.Name];
                // A date with a zero time is shown as yyyy-MM-dd, otherwise the time is added.
                // Bools become "1"/"0", and DBNull becomes an empty string.
                string text = value is DateTime ? ((DateTime)value).ToString(((DateTime)value).TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss")
                    : value is bool ? ((bool)value ? "1" : "0") : value.ToString();
                if (control is InputCheckBox) ((InputCheckBox)control).Checked = text == "1";
                else if (control is InputComboBox) ((InputComboBox)control).Value = text;
                else control.Text = text;
            }
        }

        /// <summary>
        /// 录入控件的值组成一行的表 (列名为控件名, 空值为 DBNull)
        /// </summary>
        protected DataTable GetInputData(string TableName)
        {
            DataTable table = new DataTable(TableName);
            DataRow row = table.NewRow();
            table.Rows.Add(row);
            foreach (Control control in InputControls)
            {
                // If two controls share a name, only the first one's value is kept. Columns are
                // added as strings, so values are not typed.
                if (StyleOf(control) == null || table.Columns.Contains(control.Name)) continue;
                table.Columns.Add(control.Name);
                string value = InputValue(control);
                // Empty values become DBNull, so the service sees null rather than an empty
                // string.
                row[control.Name] = value == "" ? (object)DBNull.Value : value;
            }
            return table;
        }

        /// <summary>
        /// 检查录入: 必录项不能为空, 文本控件自身的检查, 表格的必录列; 不合格时提示并定位
        /// </summary>
        protected bool InputDataValidity()
        {
            foreach (Control control in InputControls)
            {
                InputStyle style = StyleOf(control);
                // Hidden controls are never checked, even when marked not-null.
                if (style == null || !control.Visible) continue;
                // The not-null test comes before the control's own check, and only the first
                // failing control is reported and focused.
                string message = style.IsNotNull && InputValue(control) == "" ? "“" + style.Caption + "”不能为空！"
                    : control is MyInputText ? ((MyInputText)control).ValidityValue : "";
                if (message == "") continue;
                MessageWindow.Show(message, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                if (control is MyInputText) ((MyInputText)control).Select(); else control.Focus();
                return false;
            }
            foreach (Control control in InputControls)
                if (control is GridInput && control.Visible && !((GridInput)control).DataValidity()) return false;
            return true;
        }

        /// <summary>
        /// 由录入控件生成查询条件 (Name, Value, FieldName, DataType, QueryConnectionType) 与显示用的条件说明
        /// </summary>
        protected DataTable CreateQueryCondition(out string Title)
        {
            DataTable condition = new DataTable("QueryCondition");
            // Every styled control adds a row, including empty and hidden ones, so the service
            // always receives the full set of conditions.
            foreach (string column in new[] { "Name", "Value", "FieldName", "DataType", "QueryConnectionType" }) condition.Columns.Add(column);
            Title = "";
            foreach (Control control in InputControls)
            {
                InputStyle style = StyleOf(control);
                if (style == null) continue;
                string value = InputValue(control);
                condition.Rows.Add(control.Name, value, style.FieldName, style.DataType.ToString(), style.QueryConnectionType);
                // Example: captions Warehouse and Period with values "01" and "3" give the title
                // "Warehouse:01  Period:3". A combo box shows its display text rather than its
                // code, and check boxes never appear in the title.
                if (value != "" && control.Visible && !(control is InputCheckBox))
                    Title += (Title == "" ? "" : "  ") + style.Caption + ":" + (control is InputComboBox ? control.Text : value);
            }
            return condition;
        }
    }
}
