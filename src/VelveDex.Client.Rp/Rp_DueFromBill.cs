/*
 * Edits, checks and settles one receivable bill in a Windows Forms window built on FrmBill, which
 * holds the bill's fields, its current query condition and the operation state.
 * InitializeComponent gives the base class the server operation codes and control names it needs,
 * and the handlers here call base methods such as QueryOperation, SaveOperation and CheckOperation
 * with those codes. Each change of OperationState raises OperationStateChange, which re-enables
 * the toolbar, fetches a new bill ID and code when adding, and reloads the read-only bank info
 * control. Toolbar clicks, F5, F3 and the in-form XPButtons pass through SecurityOperation before
 * acting. After most data changes, SetButtonState recomputes the hang, due, close and detail
 * buttons from the IsHang, IsClose, checker and InOutMainID controls.
 */
namespace VelveDex.Client.Rp {
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using VelveDex.Win.Common;
    using VelveDex.Win.Frm;
    using VelveDex.Win.UserControl;

    public class Rp_DueFromBill : FrmBill {
        /// <summary>
        /// Toolbar buttons are told apart by their Tag string, not by their field or position, so
        /// each Tag set in InitializeComponent must match a case in toolBarBase_ButtonClick and,
        /// for guarded actions, in SecurityOperation.
        /// </summary>
        private System.Windows.Forms.ToolBarButton AddButton;
        private System.Windows.Forms.ToolBarButton UpdateButton;
        private System.Windows.Forms.ToolBarButton DelButton;
        private System.Windows.Forms.ToolBarButton SaveButton;
        private System.Windows.Forms.ToolBarButton QuitButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.ToolBarButton HeadRowButton;
        private System.Windows.Forms.ToolBarButton TopRowButton;
        private System.Windows.Forms.ToolBarButton DownRowButton;
        private System.Windows.Forms.ToolBarButton EndRowButton;
        private System.Windows.Forms.ToolBarButton toolBarButton2;
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton toolBarButton3;
        private System.Windows.Forms.ToolBarButton AbandonCheckButton;
        private System.Windows.Forms.ToolBarButton CheckButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        /// <summary>
        /// Read-only bank info display whose DtBankInfo table is replaced wholesale by
        /// QueryBankInfo or QueryEmptyBankInfo; it starts at a zero decimal value.
        /// </summary>
        private XtraBankInfoControl CloseMoney;
        private IContainer components = null;

        public Rp_DueFromBill() {
            this.InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container only when called from Dispose(), then lets FrmBill
        /// release its own controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and configures the base form. The toolbar order differs from the
        /// field order: Check and AbandonCheck come right after the edit buttons. ImageIndex values
        /// index into imageListBase, which is loaded from this form's resources. The
        /// Server*OperationObjectCode strings name the server operations used for query, insert,
        /// update, delete, check and abandon-check. CheckObjectCode, BillIDObjectCode,
        /// BillCodeObjectCode, QueryConditionObjectCode and GetKyYearPeriodDateObjectCode name the
        /// input controls that FindControl resolves. The event handlers are attached last, so they
        /// do not fire while the form is being built.
        /// </summary>
        private void InitializeComponent() {
            System.Resources.ResourceManager manager = new System.Resources.ResourceManager(typeof(Rp_DueFromBill));
            this.AddButton = new System.Windows.Forms.ToolBarButton();
            this.UpdateButton = new System.Windows.Forms.ToolBarButton();
            this.DelButton = new System.Windows.Forms.ToolBarButton();
            this.SaveButton = new System.Windows.Forms.ToolBarButton();
            this.QuitButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
            this.TopRowButton = new System.Windows.Forms.ToolBarButton();
            this.DownRowButton = new System.Windows.Forms.ToolBarButton();
            this.EndRowButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
            this.AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
            this.CheckButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.CloseMoney = new XtraBankInfoControl();
            ((System.ComponentModel.ISupportInitialize) this.panelControl1).BeginInit();
            this.panelControl1.SuspendLayout();
            base.SuspendLayout();
            base.imageListBase.ImageStream = (System.Windows.Forms.ImageListStreamer) manager.GetObject("imageListBase.ImageStream");
            base.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] { this.AddButton, this.UpdateButton, this.DelButton, this.SaveButton, this.QuitButton, this.toolBarButton3, this.CheckButton, this.AbandonCheckButton, this.toolBarButton1, this.HeadRowButton, this.TopRowButton, this.DownRowButton, this.EndRowButton, this.toolBarButton2, this.SysHelpButton, this.ExitButton });
            base.toolBarBase.ButtonSize = new System.Drawing.Size(0x1b, 0x1a);
            base.toolBarBase.Name = "toolBarBase";
            base.toolBarBase.Size = new System.Drawing.Size(0x2a6, 0x2b);
            base.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            this.panelControl1.Appearance.BackColor = Color.FromArgb(240, 240, 240);
            this.panelControl1.Appearance.BackColor2 = Color.FromArgb(240, 240, 240);
            this.panelControl1.Appearance.BorderColor = System.Drawing.Color.Silver;
            this.panelControl1.Appearance.Font = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 0);
            this.panelControl1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Appearance.Options.UseBorderColor = true;
            this.panelControl1.Appearance.Options.UseFont = true;
            this.panelControl1.Controls.Add(this.CloseMoney);
            this.panelControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = true;
            this.panelControl1.LookAndFeel.UseWindowsXPTheme = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new Size(680, 0x193);
            this.AddButton.ImageIndex = 0;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一张单据(F5)";
            this.UpdateButton.ImageIndex = 1;
            this.UpdateButton.Tag = "UpdateButton";
            this.UpdateButton.Text = "修改";
            this.UpdateButton.ToolTipText = "修改当前单据(F3)";
            this.DelButton.ImageIndex = 3;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删除";
            this.SaveButton.ImageIndex = 2;
            this.SaveButton.Tag = "SaveButton";
            this.SaveButton.Text = "保存";
            this.SaveButton.ToolTipText = "保存单据(F6)";
            this.QuitButton.ImageIndex = 4;
            this.QuitButton.Tag = "QuitButton";
            this.QuitButton.Text = "放弃";
            this.toolBarButton1.Pushed = true;
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.HeadRowButton.ImageIndex = 8;
            this.HeadRowButton.Tag = "HeadRowButton";
            this.HeadRowButton.Text = "首张";
            this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
            this.TopRowButton.ImageIndex = 9;
            this.TopRowButton.Tag = "TopRowButton";
            this.TopRowButton.Text = "上张";
            this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
            this.DownRowButton.ImageIndex = 10;
            this.DownRowButton.Tag = "DownRowButton";
            this.DownRowButton.Text = "下张";
            this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
            this.EndRowButton.ImageIndex = 11;
            this.EndRowButton.Tag = "EndRowButton";
            this.EndRowButton.Text = "末张";
            this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
            this.toolBarButton2.Pushed = true;
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.ExitButton.ImageIndex = 13;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            this.AbandonCheckButton.ImageIndex = 6;
            this.AbandonCheckButton.Tag = "AbandonCheckButton";
            this.AbandonCheckButton.Text = "弃审";
            this.CheckButton.ImageIndex = 5;
            this.CheckButton.Tag = "CheckButton";
            this.CheckButton.Text = "审核";
            this.SysHelpButton.ImageIndex = 12;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            this.CloseMoney.Anchor = AnchorStyles.Top;
            this.CloseMoney.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            this.CloseMoney.IsReadOnly = true;
            this.CloseMoney.Location = new System.Drawing.Point(0x120, 190);
            this.CloseMoney.Name = "CloseMoney";
            this.CloseMoney.Size = new Size(0x68, 0x17);
            this.CloseMoney.TabIndex = 15;
            base.Appearance.Font = new System.Drawing.Font("宋体", 9f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte) 134);
            base.Appearance.Options.UseFont = true;
            base.AutoScaleBaseSize = new Size(6, 15);
            base.BillCodeObjectCode = "NeedBillCode";
            base.BillIdNumberCode = "1341";
            base.BillIDObjectCode = "NeedBillID";
            base.CheckObjectCode = "Checker";
            base.ClientSize = new Size(680, 0x193);
            base.GetKyYearPeriodDateObjectCode = "BillDate";
            base.GridInputName = "";
            base.InputTextStylesCode = "Rp_DueFromBill";
            base.LookAndFeel.SkinName = "DevExpress Style";
            base.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            base.LookAndFeel.UseDefaultLookAndFeel = true;
            base.LookAndFeel.UseWindowsXPTheme = false;
            base.Name = "Rp_DueFromBill";
            base.QueryConditionObjectCode = "NeedBillID";
            base.ServerAbandonCheckOperationObjectCode = "Rp_DueFrom_AbandonCheck";
            base.ServerCheckOperationObjectCode = "Rp_DueFrom_Check";
            base.ServerDelOperationObjectCode = "Rp_DueFrom_Delete";
            base.ServerInsertOperationObjectCode = "Rp_DueFrom_Insert";
            base.ServerQueryOperationObjectCode = "Rp_DueFrom_QueryOne";
            base.ServerUpdateOperationObjectCode = "Rp_DueFrom_Update";
            this.Text = "FrmBill---新增";
            base.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_DueFromBill_KeyDown);
            base.ButtonClick += new EventHandler(this.Rp_DueFromBill_ButtonClick);
            base.OperationStateChange += new EventHandler(this.Rp_DueFromBill_OperationStateChange);
            base.Load += new EventHandler(this.Rp_DueFromBill_Load);
            ((System.ComponentModel.ISupportInitialize) this.panelControl1).EndInit();
            this.panelControl1.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Sets the toolbar for the current OperationState. Add and Modify allow only Save and
        /// Quit, so navigation and checking cannot leave an unsaved bill. Browse enables
        /// everything, including both Check and AbandonCheck; ToolStateData narrows that pair
        /// later. States other than these three leave the buttons as they were.
        /// </summary>
        private void ToolState() {
            switch (base.OperationState) {
                case OperationStateType.Add:
                    this.AddButton.Enabled = false;
                    this.UpdateButton.Enabled = false;
                    this.DelButton.Enabled = false;
                    this.SaveButton.Enabled = true;
                    this.QuitButton.Enabled = true;
                    this.HeadRowButton.Enabled = false;
                    this.TopRowButton.Enabled = false;
                    this.DownRowButton.Enabled = false;
                    this.EndRowButton.Enabled = false;
                    this.CheckButton.Enabled = false;
                    this.AbandonCheckButton.Enabled = false;
                    break;

                case OperationStateType.Modify:
                    this.AddButton.Enabled = false;
                    this.UpdateButton.Enabled = false;
                    this.DelButton.Enabled = false;
                    this.SaveButton.Enabled = true;
                    this.QuitButton.Enabled = true;
                    this.HeadRowButton.Enabled = false;
                    this.TopRowButton.Enabled = false;
                    this.DownRowButton.Enabled = false;
                    this.EndRowButton.Enabled = false;
                    this.CheckButton.Enabled = false;
                    this.AbandonCheckButton.Enabled = false;
                    break;

                case OperationStateType.Browse:
                    this.AddButton.Enabled = true;
                    this.UpdateButton.Enabled = true;
                    this.DelButton.Enabled = true;
                    this.SaveButton.Enabled = false;
                    this.QuitButton.Enabled = false;
                    this.HeadRowButton.Enabled = true;
                    this.TopRowButton.Enabled = true;
                    this.DownRowButton.Enabled = true;
                    this.EndRowButton.Enabled = true;
                    this.CheckButton.Enabled = true;
                    this.AbandonCheckButton.Enabled = true;
                    break;
            }
            // The in-form buttons depend on the bill's flags rather than the toolbar state, so
            // they are recomputed separately after every toolbar change.
            this.SetButtonState();
        }

        /// <summary>
        /// A bill counts as checked when the checker control holds any text other than "" or the
        /// literal "null". Then only AbandonCheck is offered; otherwise only Check is. The
        /// comparison here is case-sensitive, while SetButtonState compares against "NULL" after
        /// upper-casing.
        /// </summary>
        private void ToolStateData() {
            if ((base.FindControl(this.CheckObjectCode).Text.Trim() != "") && (base.FindControl(this.CheckObjectCode).Text.Trim() != "null")) {
                this.CheckButton.Enabled = false;
                this.AbandonCheckButton.Enabled = true;
            }
            else {
                this.CheckButton.Enabled = true;
                this.AbandonCheckButton.Enabled = false;
            }
            this.SetButtonState();
        }

        /// <summary>
        /// Loads the bill named by the base QueryCondition through the query operation and binds
        /// the result to the input controls. When the form was opened as a copy, the check buttons
        /// are left as ToolState set them.
        /// </summary>
        private void BrowseOperation() {
            DataSet set = null;
            if (base.QueryOperation(this.ServerQueryOperationObjectCode, out set)) {
                base.BillBrowseData(set, false);
                // The bank info follows the bill just loaded, so it is refreshed after the binding
                // and not before.
                this.CloseMoney_StateChange(base.OperationState);
                if (!base.Copy) {
                    this.ToolStateData();
                }
            }
            else {
                // On a failed query in Browse, the input controls are reset so stale data from the
                // previous bill is not left on screen.
                if (base.OperationState == OperationStateType.Browse) {
                    base.BillInputControlResume();
                }
                if (set != null) MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            // Runs whether or not the query succeeded, so the hang, due and close buttons always
            // match what the controls now show.
            this.SetButtonState();
        }

        /// <summary>
        /// Saves only after BillDataValidity passes. The same bill data goes to the insert
        /// operation in Add or the update operation in Modify. Success switches to Browse, which in
        /// turn raises OperationStateChange; failure keeps the current state so the user can
        /// correct and save again.
        /// </summary>
        private void SaveButtonOperation() {
            DataSet set = null;
            if (base.BillDataValidity()) {
                DataSet getBillData = base.GetBillData;
                switch (base.OperationState) {
                    case OperationStateType.Add:
                        if (base.SaveOperation(this.ServerInsertOperationObjectCode, getBillData, out set)) {
                            base.OperationState = OperationStateType.Browse;
                        }
                        else {
                            // The first row of the first returned table carries the server's
                            // message.
                            MessageWindow.Show(set.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        return;

                    case OperationStateType.Modify:
                        if (base.SaveOperation(this.ServerUpdateOperationObjectCode, getBillData, out set)) {
                            base.OperationState = OperationStateType.Browse;
                        }
                        else {
                            MessageWindow.Show(set.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Refuses when no bill ID is shown or the bill is already checked (checker text not "" and
        /// not "null"). It also does nothing without a query condition. Any answer but No to the
        /// prompt proceeds. After a successful delete the controls are cleared and the bill under
        /// QueryCondition is reloaded, if the base still holds one.
        /// </summary>
        private void DelButtonOperation() {
            DataSet set = null;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if ((base.FindControl(this.CheckObjectCode).Text.Trim() != "") && (base.FindControl(this.CheckObjectCode).Text.Trim() != "null")) {
                MessageWindow.Show("当前单据已审核,不能删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (base.QueryCondition != null) {
                if (MessageWindow.Show("是否删除当前单据？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.No) {
                    if (base.DeleteOperation(this.ServerDelOperationObjectCode, out set)) {
                        base.BillInputControlResume();
                        if (base.QueryCondition != null) {
                            this.BrowseOperation();
                        }
                    }
                    else {
                        MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Modify is allowed only for a loaded, unchecked bill; entering it goes through the
        /// OperationState setter so the toolbar and bank info follow.
        /// </summary>
        private void UpdateButtonOperation() {
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if ((base.FindControl(this.CheckObjectCode).Text.Trim() != "") && (base.FindControl(this.CheckObjectCode).Text.Trim() != "null")) {
                MessageWindow.Show("当前单据已审核,不能修改！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                base.OperationState = OperationStateType.Modify;
            }
        }

        /// <summary>
        /// Abandons edits by returning to Browse, clearing the controls and reloading the stored
        /// bill from the server, if one is selected; unsaved input is discarded.
        /// </summary>
        private void QuitButtonOperation() {
            base.OperationState = OperationStateType.Browse;
            base.BillInputControlResume();
            if (base.QueryCondition != null) {
                this.BrowseOperation();
            }
        }

        /// <summary>
        /// Sends a check request for the current bill. The request is a copy of QueryCondition, a
        /// Name/Value table, with two extra rows: Checker set to the operating user's code and
        /// CheckDate set to the current date text. The base condition itself is not changed. On
        /// success the checker, checker-name and check-date controls are filled locally instead of
        /// reloading the bill.
        /// </summary>
        private void CheckButtonOperation() {
            DataSet set = null;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                DataTable table = base.QueryCondition.Copy();
                DataRow row = table.NewRow();
                row["Name"] = "Checker";
                row["Value"] = StaticVariable.OperationUserCode;
                table.Rows.Add(row);
                row = table.NewRow();
                row["Name"] = "CheckDate";
                row["Value"] = StaticVariable.NewDateTime.ToString();
                table.Rows.Add(row);
                if (base.CheckOperation(this.ServerCheckOperationObjectCode, table, out set)) {
                    ((MyInputText) base.FindControl(this.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
                    ((MyInputText) base.FindControl("CheckerName")).TextBoxText = StaticVariable.OperationUserName;
                    ((MyInputText) base.FindControl("CheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();
                    // Switches the toolbar to offer AbandonCheck now that the checker field is
                    // filled.
                    this.ToolStateData();
                }
                else {
                    MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Undoes a check by sending the unchanged query condition to the abandon-check operation,
        /// then blanks the three checker controls so ToolStateData offers Check again.
        /// </summary>
        private void AbandonCheckButtonOperation() {
            DataSet set = null;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                DataTable queryCondition = base.QueryCondition.Copy();
                if (base.CheckOperation(this.ServerAbandonCheckOperationObjectCode, queryCondition, out set)) {
                    ((MyInputText) base.FindControl(this.CheckObjectCode)).TextBoxText = "";
                    ((MyInputText) base.FindControl("CheckerName")).TextBoxText = "";
                    ((MyInputText) base.FindControl("CheckDate")).TextBoxText = "";
                    this.ToolStateData();
                }
                else {
                    MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// HeadPage and EndPage move the base form's position; the bill is reloaded only when the
        /// move succeeded.
        /// </summary>
        private void HeadRowButtonOperation() {
            if (base.HeadPage()) {
                this.BrowseOperation();
            }
        }

        private void EndRowButtonOperation() {
            if (base.EndPage()) {
                this.BrowseOperation();
            }
        }

        /// <summary>
        /// When there is no previous bill, this falls back to the first one. Down below mirrors it
        /// and falls back to the last one, so a press at either end still reloads a bill when the
        /// fallback succeeds.
        /// </summary>
        private void TopRowButtonOperation() {
            if (base.TopPage()) {
                this.BrowseOperation();
            }
            else if (base.HeadPage()) {
                this.BrowseOperation();
            }
        }

        private void DownRowButtonOperation() {
            if (base.DownPage()) {
                this.BrowseOperation();
            }
            else if (base.EndPage()) {
                this.BrowseOperation();
            }
        }

        /// <summary>
        /// Requests a new bill ID and bill code, passing the numbering code from
        /// InitializeComponent and the current bill-date text. Both controls are written only when
        /// the call succeeds; on failure they keep their previous text.
        /// </summary>
        private void GetBillIdCodeOperation() {
            string billID = "";
            string billCode = "";
            if (base.GetBillIdCode(this.BillIdNumberCode, base.FindControl(this.GetKyYearPeriodDateObjectCode).Text, "", false, out billID, out billCode)) {
                base.FindControl(this.BillCodeObjectCode).Text = billCode;
                base.FindControl(this.BillIDObjectCode).Text = billID;
            }
        }

        /// <summary>
        /// Clicks on buttons without a Tag, such as the separators, are ignored. Each tagged click
        /// must first pass SecurityOperation for that tag. Add goes straight to the state setter.
        /// Help replays F1 through SendKeys so the usual F1 handling shows the help.
        /// </summary>
        private void toolBarBase_ButtonClick(object sender, ToolBarButtonClickEventArgs e) {
            if (e.Button.Tag != null) {
                if (this.SecurityOperation(sender, e.Button.Tag.ToString())) {
                    string tag;
                    if (((tag = e.Button.Tag.ToString()) != null) && (tag == "AddButton")) {
                        base.OperationState = OperationStateType.Add;
                    }
                    else if ((tag == "UpdateButton")) {
                        this.UpdateButtonOperation();
                    }
                    else if ((tag == "QuitButton")) {
                        this.QuitButtonOperation();
                    }
                    else if ((tag == "SaveButton")) {
                        this.SaveButtonOperation();
                    }
                    else if ((tag == "DelButton")) {
                        this.DelButtonOperation();
                    }
                    else if ((tag == "CheckButton")) {
                        this.CheckButtonOperation();
                    }
                    else if ((tag == "AbandonCheckButton")) {
                        this.AbandonCheckButtonOperation();
                    }
                    else if ((tag == "HeadRowButton")) {
                        this.HeadRowButtonOperation();
                    }
                    else if ((tag == "EndRowButton")) {
                        this.EndRowButtonOperation();
                    }
                    else if ((tag == "TopRowButton")) {
                        this.TopRowButtonOperation();
                    }
                    else if ((tag == "DownRowButton")) {
                        this.DownRowButtonOperation();
                    }
                    else if ((tag == "SysHelpButton")) {
                        System.Windows.Forms.SendKeys.Send("{F1}");
                    }
                    else if ((tag == "ExitButton")) {
                        base.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Order matters here. ToolState resets the toolbar first. In Add, a fresh ID and code are
        /// fetched; in Browse, ToolStateData then narrows Check and AbandonCheck. Last, the bank
        /// info is refreshed, which is empty in Add and Modify.
        /// </summary>
        private void Rp_DueFromBill_OperationStateChange(object sender, EventArgs e) {
            this.ToolState();
            if (base.OperationState == OperationStateType.Add) {
                this.GetBillIdCodeOperation();
            }
            if (base.OperationState == OperationStateType.Browse) {
                this.ToolStateData();
            }
            this.CloseMoney_StateChange(base.OperationState);
        }

        /// <summary>
        /// A form opened in Browse, or as a copy, loads its bill before first display. Copy is
        /// cleared afterwards so later reloads run ToolStateData normally. SetButtonState runs at
        /// the end either way, so a form not opened in Browse or as a copy still gets its in-form
        /// buttons set.
        /// </summary>
        private void Rp_DueFromBill_Load(object sender, EventArgs e) {
            this.ToolState();
            if ((base.OperationState == OperationStateType.Browse) || base.Copy) {
                this.BrowseOperation();
                base.Copy = false;
            }
            this.SetAnchor();
            this.SetButtonState();
        }

        /// <summary>
        /// Shortcut keys follow the toolbar's Enabled state, so a key works only when its button
        /// would. F5 and F3 also call SecurityOperation. F6 calls only Save, which
        /// SecurityOperation lets through anyway. Navigation needs Control held; Keys.Prior and
        /// Keys.Next are PageUp and PageDown.
        /// </summary>
        private void Rp_DueFromBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
            switch (e.KeyCode) {
                case Keys.F5:
                    if (this.AddButton.Enabled && this.SecurityOperation(sender, this.AddButton.Tag.ToString())) {
                        base.OperationState = OperationStateType.Add;
                    }
                    break;

                case Keys.F3:
                    if (this.UpdateButton.Enabled && this.SecurityOperation(sender, this.UpdateButton.Tag.ToString())) {
                        this.UpdateButtonOperation();
                    }
                    break;

                // F4 is caught and does nothing.
                case Keys.F4:
                    break;

                case Keys.F6:
                    if (this.SaveButton.Enabled) {
                        this.SaveButtonOperation();
                    }
                    break;

                case Keys.Home:
                    if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        if (!this.HeadRowButton.Enabled) {
                            break;
                        }
                        this.HeadRowButtonOperation();
                    }
                    break;

                case Keys.End:
                    if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        if (!this.EndRowButton.Enabled) {
                            break;
                        }
                        this.EndRowButtonOperation();
                    }
                    break;

                case Keys.Prior:
                    if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        if (!this.TopRowButton.Enabled) {
                            break;
                        }
                        this.TopRowButtonOperation();
                    }
                    break;

                case Keys.Next:
                    if ((ModifierKeys & Keys.Control) == Keys.Control) {
                        if (!this.DownRowButton.Enabled) {
                            break;
                        }
                        this.DownRowButtonOperation();
                    }
                    break;
            }
        }

        /// <summary>
        /// Maps an action name to a permission group for CommonFunction.Security. Add, Update and
        /// Delete use the edit group. Check and AbandonCheck use the check group. Hang, Due and
        /// Close use the third group. An empty name or any other name returns true, so Save, Quit,
        /// navigation, Help, Exit and DscButton are always allowed.
        /// </summary>
        private bool SecurityOperation(object sender, string KeyString) {
            if (KeyString.Trim() == "") {
                return true;
            }
            string strActionGroupCode = "Rp_DueFrom_Edit";
            string strCheckGroupCode = "Rp_DueFrom_Check";
            string strGetGroupCode = "Rp_DueFrom_Get";
            switch (KeyString) {
                case "AddButton":
                    return CommonFunction.Security(strActionGroupCode);

                case "UpdateButton":
                    return CommonFunction.Security(strActionGroupCode);

                case "DelButton":
                    return CommonFunction.Security(strActionGroupCode);

                case "CheckButton":
                    return CommonFunction.Security(strCheckGroupCode);

                case "AbandonCheckButton":
                    return CommonFunction.Security(strCheckGroupCode);

                case "HangButton":
                    return CommonFunction.Security(strGetGroupCode);

                case "DueButton":
                    return CommonFunction.Security(strGetGroupCode);

                case "CloseButton":
                    return CommonFunction.Security(strGetGroupCode);
            }
            return true;
        }

        /// <summary>
        /// Pins the four in-form action buttons to the top edge if they exist; a control with a
        /// given name that is missing or not an XPButton is skipped.
        /// </summary>
        private void SetAnchor() {
            XPButton button = base.FindControl("DscButton") as XPButton;
            if (button != null) {
                button.Anchor = AnchorStyles.Top;
            }
            button = base.FindControl("HangButton") as XPButton;
            if (button != null) {
                button.Anchor = AnchorStyles.Top;
            }
            button = base.FindControl("DueButton") as XPButton;
            if (button != null) {
                button.Anchor = AnchorStyles.Top;
            }
            button = base.FindControl("CloseButton") as XPButton;
            if (button != null) {
                button.Anchor = AnchorStyles.Top;
            }
        }

        /// <summary>
        /// Handles the base form's ButtonClick for its XPButtons. The button's Name serves both as
        /// the permission key and as the dispatch key; other senders and other names do nothing.
        /// </summary>
        private void Rp_DueFromBill_ButtonClick(object sender, EventArgs e) {
            XPButton button = sender as XPButton;
            if (button != null) {
                if (!this.SecurityOperation(sender, button.Name.Trim())) {
                    return;
                }
                if (button.Name == "DscButton") {
                    this.DscButton_Click();
                }
                if (button.Name == "HangButton") {
                    this.HangButton_Click();
                }
                if (button.Name == "DueButton") {
                    this.DueButton_Click();
                }
                if (button.Name == "CloseButton") {
                    this.CloseButton_Click();
                }
            }
        }

        /// <summary>
        /// Opens a read-only detail window for the document this bill was raised from. It needs
        /// both InOutMainID and DscBillCode to be non-empty. DscBillCode picks the form and its
        /// detail query; 1020, 1021, 1030 and 1031 are handled, and any other value opens nothing.
        /// The window gets its own copy of a one-row condition holding InOutMainID, so the local
        /// parameter can be disposed before ShowDialog.
        /// </summary>
        private void DscButton_Click() {
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                string dscBillCode = string.Empty;
                string inOutMainID = string.Empty;
                MyInputText text = base.FindControl("InOutMainID") as MyInputText;
                if (text != null) {
                    inOutMainID = text.Text.Trim();
                }
                text = base.FindControl("DscBillCode") as MyInputText;
                if (text != null) {
                    dscBillCode = text.Text.Trim();
                }
                if ((dscBillCode != "") && (inOutMainID != "")) {
                    QueryParameter parameter = new QueryParameter("QueryCondition");
                    parameter.Rows.Add(new object[] { "InOutMainID", inOutMainID });
                    if (dscBillCode != null) {
                        Rp_TempBill bill;
                        switch (dscBillCode) {
                            case "1020":
                                bill = new Rp_TempBill("Rp_StockInTransferDetailBill", "Rp_StockInTransfer_DetailQueryOne");
                                bill.Copy = false;
                                bill.QueryCondition = parameter.Copy();
                                parameter.Dispose();
                                bill.OperationState = OperationStateType.Browse;
                                bill.QueryData = null;
                                bill.ShowDialog();
                                break;

                            case "1021":
                                bill = new Rp_TempBill("Rp_StockExitTransferDetailBill", "Rp_StockExitTransfer_DetailQueryOne");
                                bill.Copy = false;
                                bill.QueryCondition = parameter.Copy();
                                parameter.Dispose();
                                bill.OperationState = OperationStateType.Browse;
                                bill.QueryData = null;
                                bill.ShowDialog();
                                break;

                            case "1030":
                                bill = new Rp_TempBill("Rp_SellOutTransferDetailBill", "Rp_SellOutTransfer_DetailQueryOne");
                                bill.Copy = false;
                                bill.QueryCondition = parameter.Copy();
                                parameter.Dispose();
                                bill.OperationState = OperationStateType.Browse;
                                bill.QueryData = null;
                                bill.ShowDialog();
                                break;

                            case "1031":
                                bill = new Rp_TempBill("Rp_SellExitTransferDetailBill", "Rp_SellExitTransfer_DetailQueryOne");
                                bill.Copy = false;
                                bill.QueryCondition = parameter.Copy();
                                parameter.Dispose();
                                bill.OperationState = OperationStateType.Browse;
                                bill.QueryData = null;
                                bill.ShowDialog();
                                break;

                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks the bill as hung on the server and mirrors that locally by disabling HangButton
        /// and ticking IsHang; SetButtonState is not called, so DueButton and CloseButton keep
        /// their current state.
        /// </summary>
        private void HangButton_Click() {
            DataSet set = null;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                DataTable queryCondition = base.QueryCondition.Copy();
                if (base.PublicServerOperation("Rp_DueFrom_Hang", queryCondition, out set)) {
                    XPButton button = base.FindControl("HangButton") as XPButton;
                    if (button != null) {
                        button.Enabled = false;
                    }
                    InputCheckBox box = base.FindControl("IsHang") as InputCheckBox;
                    if (box != null) {
                        box.Checked = true;
                    }
                }
                else {
                    MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (set != null) set.Dispose();
            }
        }

        /// <summary>
        /// Collects settlement input through the Rp_DueFromCloseMoney dialog. A null QueryCondition
        /// on the dialog afterwards means nothing was entered, and no request is sent. Otherwise
        /// its Name/Value rows are appended to a copy of the bill's condition, and sent with a copy
        /// of the dialog's bank table in a request dataset built for the due operation. The request
        /// goes directly to the web service instead of through a base method.
        /// </summary>
        private void DueButton_Click() {
            DataSet set = null;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else {
                Rp_DueFromCloseMoney money = new Rp_DueFromCloseMoney();
                money.ShowDialog();
                if (money.QueryCondition != null) {
                    DataTable table = base.QueryCondition.Copy();
                    foreach (DataRow row in money.QueryCondition.Tables[0].Rows) {
                        table.Rows.Add(new object[] { row["Name"].ToString(), row["Value"].ToString() });
                    }
                    DataSet dataSet = new AccessDataSet().CreatInDataSet("Rp_DueFrom_Due");
                    dataSet.Tables.Add(table);
                    dataSet.Tables.Add(money.BankInfo.Copy());
                    if (StaticVariable.sVelveDexWebService.Execute(dataSet, out set)) {
                        if (set.Tables.Contains("ReturnTable") && (set.Tables["ReturnTable"].Rows.Count > 0)) {
                            XPButton button;
                            InputCheckBox box;
                            MyInputText text;
                            // IsClose must be text that bool.Parse accepts, such as "True" or
                            // "False", or Parse throws. True means fully settled: all three
                            // actions are disabled, IsHang is cleared, IsClose is set and the
                            // outstanding amount is blanked. False re-enables Hang, clears both
                            // flags and shows the remaining NoCloseMoney from the server. Both
                            // paths reload the bank info.
                            if (bool.Parse(set.Tables["ReturnTable"].Rows[0]["IsClose"].ToString())) {
                                button = base.FindControl("HangButton") as XPButton;
                                if (button != null) {
                                    button.Enabled = false;
                                }
                                button = base.FindControl("DueButton") as XPButton;
                                if (button != null) {
                                    button.Enabled = false;
                                }
                                button = base.FindControl("CloseButton") as XPButton;
                                if (button != null) {
                                    button.Enabled = false;
                                }
                                box = base.FindControl("IsHang") as InputCheckBox;
                                if (box != null) {
                                    box.Checked = false;
                                }
                                box = base.FindControl("IsClose") as InputCheckBox;
                                if (box != null) {
                                    box.Checked = true;
                                }
                                text = base.FindControl("NoCloseMoney") as MyInputText;
                                if (text != null) {
                                    text.Text = string.Empty;
                                }
                                this.QueryBankInfo();
                            }
                            else {
                                button = base.FindControl("HangButton") as XPButton;
                                if (button != null) {
                                    button.Enabled = true;
                                }
                                box = base.FindControl("IsHang") as InputCheckBox;
                                if (box != null) {
                                    box.Checked = false;
                                }
                                box = base.FindControl("IsClose") as InputCheckBox;
                                if (box != null) {
                                    box.Checked = false;
                                }
                                text = base.FindControl("NoCloseMoney") as MyInputText;
                                if (text != null) {
                                    text.Text = set.Tables["ReturnTable"].Rows[0]["NoCloseMoney"].ToString();
                                }
                                this.QueryBankInfo();
                            }
                        }
                    }
                    else {
                        MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (set != null) set.Dispose();
                    if (dataSet != null) dataSet.Dispose();
                }
            }
        }

        /// <summary>
        /// The bank info is empty in Add and Modify or when no bill ID is shown; otherwise it is
        /// the bill's own. For example, Browse with an ID loads the bill's bank rows, while Modify
        /// of the same bill shows the empty template.
        /// </summary>
        private void CloseMoney_StateChange(int iBillState) {
            if (iBillState == OperationStateType.Add) {
                this.QueryEmptyBankInfo();
            }
            else if (iBillState == OperationStateType.Modify) {
                this.QueryEmptyBankInfo();
            }
            else if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                this.QueryEmptyBankInfo();
            }
            else {
                this.QueryBankInfo();
            }
        }

        /// <summary>
        /// Asks the server for an empty bank info layout using a parameter with no rows. The
        /// control is updated only when the reply contains a BankInfo table, and it receives a copy
        /// so the reply dataset can be disposed.
        /// </summary>
        private void QueryEmptyBankInfo() {
            DataSet set = null;
            QueryParameter parameter = new QueryParameter();
            if (base.PublicServerOperation("Gy_Bank_QueryEmptyBankInfo", parameter, out set)) {
                if (set.Tables.Contains("BankInfo")) {
                    DataTable table = set.Tables["BankInfo"].Copy();
                    this.CloseMoney.DtBankInfo = table;
                }
            }
            else {
                MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (set != null) set.Dispose();
            if (parameter != null) parameter.Dispose();
        }

        /// <summary>
        /// Without a query condition, or with one that has no rows, it falls back to the empty
        /// layout instead of sending an empty request.
        /// </summary>
        private void QueryBankInfo() {
            DataSet set = null;
            if ((base.QueryCondition != null) && (base.QueryCondition.Rows.Count > 0)) {
                DataTable queryCondition = base.QueryCondition.Copy();
                if (base.PublicServerOperation("Gy_Bank_DueFromQueryBankInfo", queryCondition, out set)) {
                    if (set.Tables.Contains("BankInfo")) {
                        DataTable table = set.Tables["BankInfo"].Copy();
                        this.CloseMoney.DtBankInfo = table;
                    }
                }
                else {
                    MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (set != null) set.Dispose();
                if (queryCondition != null) queryCondition.Dispose();
            }
            else {
                this.QueryEmptyBankInfo();
            }
        }

        /// <summary>
        /// Asks the server how a manual close may proceed and turns its answer into a choice for
        /// CloseButton_Click. ResultType "1" is a yes/no prompt: Yes gives CloseType 1. "2" is
        /// yes/no/cancel: Yes gives 2, No gives 1, Cancel gives nothing. "3" is only shown as
        /// information. Only the paths that set CloseType to 1 or 2 return true; an empty reply,
        /// any other type, a refusal or a failed call return false, with CloseType left at 0.
        /// </summary>
        private bool HandCloseJudge(out int CloseType) {
            bool flag = false;
            CloseType = 0;
            DataTable table = base.QueryCondition.Copy();
            string resultType;
            string resultMessage = string.Empty;
            DataSet set = null;
            if (base.PublicServerOperation("Rp_DueFrom_HandCloseJudge", table, out set)) {
                if (set.Tables.Contains("ReturnTable") && (set.Tables["ReturnTable"].Rows.Count > 0)) {
                    resultType = set.Tables["ReturnTable"].Rows[0]["ResultType"].ToString().Trim();
                    resultMessage = set.Tables["ReturnTable"].Rows[0]["ResultMessage"].ToString().Trim();
                    if (resultType == "1") {
                        if (MessageWindow.Show(resultMessage, StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                            CloseType = 1;
                            flag = true;
                        }
                        else {
                            CloseType = 0;
                            flag = false;
                        }
                    }
                    if (resultType == "2") {
                        DialogResult result = MessageWindow.Show(resultMessage, StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                        if (result == DialogResult.Yes) {
                            CloseType = 2;
                            flag = true;
                        }
                        else if (result == DialogResult.No) {
                            CloseType = 1;
                            flag = true;
                        }
                        else {
                            CloseType = 0;
                            flag = false;
                        }
                    }
                    if (resultType == "3") {
                        MessageWindow.Show(resultMessage, StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        flag = false;
                    }
                }
                else {
                    flag = false;
                }
            }
            else {
                MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            if (table != null) table.Dispose();
            if (set != null) set.Dispose();
            return flag;
        }

        /// <summary>
        /// Closes the bill manually once HandCloseJudge approves. The chosen type is added to a
        /// copy of the condition as the HandCloseType row. A reply with ReturnTable rows disables
        /// the three actions, clears IsHang, sets IsClose, blanks NoCloseMoney and shows the
        /// returned CloseMoney. That value goes to whatever FindControl returns for "CloseMoney" if
        /// it is a MyInputText; otherwise the as-cast gives null and nothing is written.
        /// </summary>
        private void CloseButton_Click() {
            DataSet set = null;
            int closeType;
            if (base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else if (this.HandCloseJudge(out closeType)) {
                DataTable table = base.QueryCondition.Copy();
                table.Rows.Add(new object[] { "HandCloseType", closeType.ToString().Trim() });
                if (base.PublicServerOperation("Rp_DueFrom_Close", table, out set)) {
                    if (set.Tables.Contains("ReturnTable") && (set.Tables["ReturnTable"].Rows.Count > 0)) {
                        XPButton button = base.FindControl("HangButton") as XPButton;
                        if (button != null) {
                            button.Enabled = false;
                        }
                        button = base.FindControl("DueButton") as XPButton;
                        if (button != null) {
                            button.Enabled = false;
                        }
                        button = base.FindControl("CloseButton") as XPButton;
                        if (button != null) {
                            button.Enabled = false;
                        }
                        InputCheckBox box = base.FindControl("IsHang") as InputCheckBox;
                        if (box != null) {
                            box.Checked = false;
                        }
                        box = base.FindControl("IsClose") as InputCheckBox;
                        if (box != null) {
                            box.Checked = true;
                        }
                        MyInputText text = base.FindControl("NoCloseMoney") as MyInputText;
                        if (text != null) {
                            text.Text = string.Empty;
                        }
                        text = base.FindControl("CloseMoney") as MyInputText;
                        if (text != null) {
                            text.Text = set.Tables["ReturnTable"].Rows[0]["CloseMoney"].ToString();
                        }
                    }
                }
                else {
                    MessageWindow.Show(set.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                if (set != null) set.Dispose();
            }
        }

        /// <summary>
        /// Works out the in-form buttons from four flags read from the controls; a missing control
        /// counts as false. Closed disables Hang, Due and Close. Hung disables Hang and enables Due
        /// and Close. Otherwise all three are enabled. An unchecked bill then disables all three
        /// regardless. For example, hung and checked leaves only Due and Close usable, while not
        /// hung, not closed and unchecked leaves none.
        /// </summary>
        private void SetButtonState() {
            XPButton button;
            bool isHang = false;
            bool isClose = false;
            bool hasInOutMain = false;
            bool isChecked = false;
            InputCheckBox box = base.FindControl("IsHang") as InputCheckBox;
            if (box != null) {
                isHang = box.Checked;
            }
            box = base.FindControl("IsClose") as InputCheckBox;
            if (box != null) {
                isClose = box.Checked;
            }
            MyInputText text = base.FindControl("InOutMainID") as MyInputText;
            // Upper-casing first makes "null", "Null" and "NULL" all count as no linked document.
            if ((text != null) && ((text.Text.Trim() != string.Empty) && (text.Text.Trim().ToUpper() != "NULL"))) {
                hasInOutMain = true;
            }
            text = base.FindControl(this.CheckObjectCode) as MyInputText;
            if ((text != null) && ((text.Text.Trim() != string.Empty) && (text.Text.Trim().ToUpper() != "NULL"))) {
                isChecked = true;
            }
            if (isClose) {
                button = base.FindControl("HangButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
                button = base.FindControl("DueButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
                button = base.FindControl("CloseButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
            }
            else if (isHang) {
                button = base.FindControl("HangButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
                button = base.FindControl("DueButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
                button = base.FindControl("CloseButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
            }
            else {
                button = base.FindControl("HangButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
                button = base.FindControl("DueButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
                button = base.FindControl("CloseButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
            }
            // This runs after the close and hang rules so it overrides them: settlement actions
            // apply only to checked bills.
            if (!isChecked) {
                button = base.FindControl("HangButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
                button = base.FindControl("DueButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
                button = base.FindControl("CloseButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
            }
            // The detail button is usable only when a linked InOutMainID exists, which is also
            // what DscButton_Click needs before it opens anything.
            if (hasInOutMain) {
                button = base.FindControl("DscButton") as XPButton;
                if (button != null) {
                    button.Enabled = true;
                }
            }
            else {
                button = base.FindControl("DscButton") as XPButton;
                if (button != null) {
                    button.Enabled = false;
                }
            }
        }
    }
}
