/*
 * Provides the field editors for data-entry forms. Each input control carries an InputStyle, which
 * holds one field's caption, data type, default token and flags and turns a default token into
 * text. MyInputText places a right-aligned caption beside a text box, checks numeric and date
 * text, and raises TextChangedLeave only when focus leaves with text that differs from what it
 * held on entry. InputComboBox maps the shown names to codes. XtraBankInfoControl keeps a typed
 * amount and the TradeMoney column of a bank-detail table in step. The remaining classes mostly
 * store settings or give a form designer something to call.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl.InputText;

namespace VelveDex.Win.UserControl.InputText
{
    /// <summary>
    /// 录入控件的样式 (System_InputList 的一行): 标题, 查询字段, 数据类型 (0 字符, 1 数值, 2 日期),
    /// 查询连接方式 (0 =, 1 &gt;=, 2 &lt;=, 3 包含, 4 &lt;&gt;, 5 &gt;, 6 &lt;), 默认值, 必录, 只读, 复制时是否带入
    /// </summary>
    public class InputStyle
    {
        public string Caption = "";
        public string FieldName = "";
        /// <summary>
        /// Only 1 and 2 change behaviour in the code shown: ValidityValue parses those as a decimal
        /// or a date, and any other value is taken as free text.
        /// </summary>
        public int DataType;
        public int QueryConnectionType;
        public string DefaultValue = "";
        public bool IsNotNull;
        public bool IsReadOnly;
        public bool IsCopy = true;

        /// <summary>
        /// 默认值: @Today 今天, @Now 现在, @MonthBegin 本月一日, @UserCode/@UserName 操作员, 其他原样
        /// </summary>
        public string Default()
        {
            // The match is exact and case-sensitive, so a token such as "@today" is not recognised
            // and comes back unchanged as the default text.
            switch (DefaultValue)
            {
                case "@Today": return DateTime.Today.ToString("yyyy-MM-dd");
                // Unlike @Today, which reads the local clock, this takes its time from
                // StaticVariable.NewDateTime.
                case "@Now": return StaticVariable.NewDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                // AddDays(1 - Day) steps back to day 1. On the 17th it adds -16. Because Today has
                // no time part, the result is midnight on the first of the month.
                case "@MonthBegin": return DateTime.Today.AddDays(1 - DateTime.Today.Day).ToString("yyyy-MM-dd");
                case "@UserCode": return StaticVariable.OperationUserCode;
                case "@UserName": return StaticVariable.OperationUserName;
            }
            // A null DefaultValue becomes "", so the result can go straight into a text box.
            return DefaultValue ?? "";
        }
    }
}

namespace VelveDex.Win.UserControl
{
    /// <summary>
    /// 文本录入控件: 标题标签加文本框
    /// </summary>
    public class MyInputText : System.Windows.Forms.UserControl
    {
        private Label label = new Label();
        private TextBox textBox = new TextBox();
        /// <summary>
        /// Holds the text box contents captured on Enter, which the Leave handler compares against.
        /// </summary>
        private string enterText;
        /// <summary>
        /// This is the form's browse-state flag, kept apart from Style.IsReadOnly so that clearing
        /// it cannot unlock a field whose style is read-only.
        /// </summary>
        private bool readOnly;
        public InputStyle Style = new InputStyle();

        public MyInputText()
        {
            label.AutoSize = false;
            label.TextAlign = ContentAlignment.MiddleRight;
            // The snapshot taken on Enter and the comparison on Leave mean that typing and then
            // restoring the original text raises no TextChangedLeave. Text set in code while the
            // box lacks focus raises it neither.
            textBox.Enter += delegate { enterText = textBox.Text; };
            textBox.Leave += delegate { if (textBox.Text != enterText && TextChangedLeave != null) TextChangedLeave(this, EventArgs.Empty); };
            // Forwards each edit to the control's own TextChanged, so handlers attached to the
            // user control see typing in the inner box.
            textBox.TextChanged += delegate { OnTextChanged(EventArgs.Empty); };
            Controls.AddRange(new Control[] { textBox, label });
            // Setting Size runs OnSizeChanged. With no caption yet, the label gets width 0 and the
            // text box fills the control.
            Size = new Size(220, 24);
        }

        /// <summary>
        /// 文本改变后离开时发生
        /// </summary>
        public event EventHandler TextChangedLeave;

        public string Caption
        {
            get { return label.Text; }
            // The label's width depends on whether the caption is empty, so the layout is redone
            // each time the caption changes.
            set { label.Text = value; OnSizeChanged(EventArgs.Empty); }
        }

        [Browsable(true)]
        public override string Text
        {
            get { return textBox.Text; }
            // Null becomes "". Text and TextBoxText read and write the same inner text box.
            set { textBox.Text = value ?? ""; }
        }

        public string TextBoxText
        {
            get { return textBox.Text; }
            set { textBox.Text = value ?? ""; }
        }

        public char PasswordChar
        {
            get { return textBox.PasswordChar; }
            set { textBox.PasswordChar = value; }
        }

        /// <summary>
        /// 状态只读 (浏览状态); 样式只读的控件总是只读
        /// </summary>
        public bool ReadOnly
        {
            get { return readOnly; }
            // The box is read-only if either flag is set. Style.IsReadOnly is only consulted here,
            // so changing it later has no effect until ReadOnly is assigned again.
            set { readOnly = value; textBox.ReadOnly = value || Style.IsReadOnly; }
        }

        /// <summary>
        /// 自身检查: 空字符串为有效, 否则为错误提示 (数值或日期格式不对)
        /// </summary>
        public string ValidityValue
        {
            get
            {
                // The text is trimmed first, so a box holding only spaces counts as empty.
                string text = textBox.Text.Trim();
                decimal number;
                DateTime date;
                // Empty text always passes, even when Style.IsNotNull is set. This check covers
                // only format, not whether the field is filled.
                if (text == "") return string.Empty;
                // decimal.TryParse uses the thread's current culture, which Program.Start sets to
                // zh-CN. The returned message quotes Style.Caption, not the label's text.
                if (Style.DataType == 1 && !decimal.TryParse(text, out number)) return "“" + Style.Caption + "”必须是数值！";
                if (Style.DataType == 2 && !DateTime.TryParse(text, out date)) return "“" + Style.Caption + "”必须是日期！";
                return string.Empty;
            }
        }

        public void ResumeDefaultValue()
        {
            // Tokens are resolved at the moment of the call, so @Now takes the time the default is
            // restored, not the time the control was created.
            textBox.Text = Style.Default();
        }

        /// <summary>
        /// Declared with new rather than override, so it takes effect only through a reference
        /// typed as MyInputText. It moves focus into the inner text box.
        /// </summary>
        public new bool Focus()
        {
            return textBox.Focus();
        }

        public new void Select()
        {
            textBox.Select();
            // Selects all of the text, so the next keystroke replaces the whole value.
            textBox.SelectAll();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // The label is as wide as the smaller of 80 and a third of the width. At width 220
            // that is 73, and the text box then starts at 75 and is 145 wide. At width 300 the
            // label is capped at 80.
            int labelWidth = string.IsNullOrEmpty(label.Text) ? 0 : Math.Min(80, Width / 3);
            label.SetBounds(0, 0, labelWidth, Height);
            // The text box keeps its own height and is centred vertically. Its width is clamped at
            // 0 for very narrow controls.
            textBox.SetBounds(labelWidth + 2, (Height - textBox.Height) / 2, Math.Max(0, Width - labelWidth - 2), textBox.Height);
        }
    }

    public class InputCheckBox : CheckBox
    {
        public InputStyle Style = new InputStyle();
    }

    /// <summary>
    /// 选项控件: 项目来自样式 "代码:名称;代码:名称", Value 为所选代码
    /// </summary>
    public class InputComboBox : ComboBox
    {
        public InputStyle Style = new InputStyle();
        /// <summary>
        /// Parallel to Items: codes[i] is the code for the name shown at Items[i].
        /// </summary>
        private string[] codes = new string[0];

        public InputComboBox()
        {
            // DropDownList allows only listed items, so SelectedIndex always points into codes or
            // is -1.
            DropDownStyle = ComboBoxStyle.DropDownList;
        }

        public void SetItems(string ItemSource)
        {
            // For "1:Yes;0:No", codes become 1 and 0 and the shown names Yes and No. Empty entries
            // are dropped. An entry without a colon uses the same text for code and name, and in
            // "a:b:c" the code is a and the name is c.
            string[] items = (ItemSource ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            codes = new string[items.Length];
            // Clearing Items also resets SelectedIndex to -1, so Value reads "" until something is
            // chosen.
            Items.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                string[] parts = items[i].Split(':');
                codes[i] = parts[0];
                Items.Add(parts[parts.Length - 1]);
            }
        }

        public string Value
        {
            // With no selection the value is "".
            get { return SelectedIndex < 0 ? "" : codes[SelectedIndex]; }
            // An unknown or null code gives -1 and clears the selection. With duplicate codes, the
            // first match is selected.
            set { SelectedIndex = Array.IndexOf(codes, value); }
        }
    }

    /// <summary>
    /// 按钮: StateAdd/StateUpdate/StateBrowse 为在新增、修改、浏览状态下是否可用
    /// </summary>
    public class XPButton : Button
    {
        public enum OperationStates { Default = 0, Add = 1, Update = 2, Browse = 3 }

        /// <summary>
        /// This class only stores the state and the three flags. Nothing in it enables or disables
        /// the button from them.
        /// </summary>
        public OperationStates OperationState { get; set; }
        public bool StateAdd { get; set; } = true;
        public bool StateUpdate { get; set; } = true;
        public bool StateBrowse { get; set; } = true;

        public XPButton()
        {
            Size = new Size(75, 26);
        }
    }

    /// <summary>
    /// 银行金额控件: 金额 (EditValue) 与银行明细 (DtBankInfo)
    /// </summary>
    public class XtraBankInfoControl : System.Windows.Forms.UserControl
    {
        private TextBox textBox = new TextBox { Dock = DockStyle.Fill };

        public XtraBankInfoControl()
        {
            Controls.Add(textBox);
            Size = new Size(120, 24);
            // Every text change runs TakeMoney, including text set through EditValue by the
            // DtBankInfo setter.
            textBox.TextChanged += delegate { TakeMoney(); };
        }

        private DataTable bankInfo;

        /// <summary>
        /// 银行明细; 赋值时金额显示其 TradeMoney 的合计
        /// </summary>
        public DataTable DtBankInfo
        {
            get { return bankInfo; }
            set
            {
                bankInfo = value;
                // A null table, or one without TradeMoney, is still stored, but the shown amount
                // is left as it was.
                if (value == null || !value.Columns.Contains("TradeMoney")) return;
                // SUM gives DBNull when there are no rows or every value is null, and that case
                // shows 0. The "0.####" format turns 1200.50 into "1200.5" and keeps at most four
                // decimals. A sum of 1.23456 is shown as "1.2346", which no longer equals the sum,
                // so TakeMoney then moves 1.2346 into the first row.
                object sum = value.Compute("SUM(TradeMoney)", "");
                EditValue = (sum is DBNull ? 0m : Convert.ToDecimal(sum)).ToString("0.####");
            }
        }

        /// <summary>
        /// 录入的金额不等于银行明细 (TradeMoney) 的合计时, 整笔记在第一个账户 (现金在前)
        /// </summary>
        private void TakeMoney()
        {
            if (DtBankInfo == null || DtBankInfo.Rows.Count == 0 || !DtBankInfo.Columns.Contains("TradeMoney")) return;
            // EditValue is always a boxed decimal, so the cast holds. Text that does not parse
            // counts as 0.
            decimal money = (decimal)EditValue, sum = 0;
            foreach (DataRow row in DtBankInfo.Rows) sum += row["TradeMoney"] == DBNull.Value ? 0 : Convert.ToDecimal(row["TradeMoney"]);
            if (sum == money) return;
            // For rows of 300 and 200 with 600 typed, both rows become 0 and then the first
            // becomes 600. Because this runs on every keystroke, typing "600" rewrites the rows at
            // 6, 60 and 600.
            foreach (DataRow row in DtBankInfo.Rows) row["TradeMoney"] = 0m;
            DtBankInfo.Rows[0]["TradeMoney"] = money;
        }

        public bool IsReadOnly
        {
            get { return textBox.ReadOnly; }
            set { textBox.ReadOnly = value; }
        }

        public object EditValue
        {
            // Parsing uses the current culture. Text that does not parse reads as 0m, not as an
            // error.
            get { decimal value; return decimal.TryParse(textBox.Text, out value) ? value : 0m; }
            // Convert.ToString turns null into "", which clears the box.
            set { textBox.Text = Convert.ToString(value); }
        }
    }

    /// <summary>
    /// 工具条的图像列表: 预先放 18 个空白图像, 资源里没有图像 (null) 时保留它们
    /// </summary>
    public class ImageListBase : Component
    {
        public ImageListBase()
        {
            ImageList = new ImageList();
            // The 18 blank 16×16 images make indexes 0 to 17 valid even before any image stream is
            // loaded.
            for (int i = 0; i < 18; i++) ImageList.Images.Add(new Bitmap(16, 16));
        }

        public ImageList ImageList { get; private set; }

        public ImageList.ImageCollection Images
        {
            get { return ImageList.Images; }
        }

        public ImageListStreamer ImageStream
        {
            get { return ImageList.ImageStream; }
            // A null stream is ignored, so the blank images stay. A non-null stream replaces the
            // whole image collection.
            set { if (value != null) ImageList.ImageStream = value; }
        }
    }

    /// <summary>
    /// 窗体的样式与提示组件 (设计器只调用其初始化)
    /// </summary>
    public class StylesController : Component, ISupportInitialize
    {
        /// <summary>
        /// Empty on purpose, so designer-generated BeginInit and EndInit calls do nothing.
        /// </summary>
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
