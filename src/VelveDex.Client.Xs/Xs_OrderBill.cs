/*
 * Drives a sales order bill form built on FrmBill. InitializeComponent binds a toolbar and names
 * the server operations, data fields and bill number code the base form works with. Toolbar
 * clicks, shortcut keys and on-form buttons are routed to per-action methods, which move the form
 * between Add, Updade and Browse by assigning OperationState. The state-change handler resets the
 * buttons with ToolState, and in Browse ToolStateData refines them from the Checker and
 * ClosedownFlag fields. Check, abandon-check, close and open send a copy of QueryCondition to the
 * server and, on success, update those same fields locally. Grid handlers keep price, quantity,
 * amount and box count consistent per row, control which cells can be edited, fill delivery dates
 * and validate colour codes before a save.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using VelveDex.Win.Common;//StaticVariable.OperationState 和 MessageWindow
using VelveDex.Win.UserControl;//myInputText
using C1.Win.C1FlexGrid;

namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderBill : 订单单据类
	/// </summary>
    public class Xs_OrderBill : VelveDex.Win.Frm.FrmBill
    {
        #region generated code
        /// <summary>
        /// Toolbar buttons. The Tag string set on each one in InitializeComponent is the key that
        /// toolBarBase_ButtonClick and SecurityOperation switch on, so a new button needs a
        /// matching Tag and case. toolBarButton1 to 4 are separators with no Tag.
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
        private System.Windows.Forms.ToolBarButton OpenButton;
        private System.Windows.Forms.ToolBarButton CloseButton;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        /// <summary>
        /// Designer container released in Dispose. InitializeComponent never assigns it, so it
        /// stays null here.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Xs_OrderBill : 订单单据类
		/// </summary>
        public Xs_OrderBill()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on explicit disposal. The base call runs in both
            // cases so FrmBill can release its own resources.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the toolbar and sets the FrmBill properties that tie this form to its data. These
        /// are the control names for bill code, bill ID, checker and period date, the bill number
        /// code, the style and query-condition field, and the server operation names for query,
        /// insert, update, delete, check and abandon check. Each ImageIndex points into
        /// imageListBase, which is loaded from this form's resources.
        /// </summary>
        private void InitializeComponent()
        {			
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Xs_OrderBill));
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
            this.OpenButton = new System.Windows.Forms.ToolBarButton();
            this.CloseButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] { 
																								 this.AddButton,
																								 this.UpdateButton,
																								 this.DelButton,
																								 this.SaveButton,
																								 this.QuitButton,
																								 this.toolBarButton3,
																								 this.CheckButton,
																								 this.AbandonCheckButton,
																								 this.toolBarButton4,
                                                                                                 this.CloseButton,
                                                                                                 this.OpenButton,
																								 this.toolBarButton1,
																								 this.HeadRowButton,
																								 this.TopRowButton,
																								 this.DownRowButton,
																								 this.EndRowButton,
																								 this.toolBarButton2,
																								 this.SysHelpButton,
																								 this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(678, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // AddButton
            this.AddButton.ImageIndex = 0;
            this.AddButton.Tag = "AddButton";
            this.AddButton.Text = "新增";
            this.AddButton.ToolTipText = "新增一张单据(F5)";
            // UpdateButton
            this.UpdateButton.ImageIndex = 1;
            this.UpdateButton.Tag = "UpdateButton";
            this.UpdateButton.Text = "修改";
            this.UpdateButton.ToolTipText = "修改当前单据(F3)";
            // DelButton
            this.DelButton.ImageIndex = 3;
            this.DelButton.Tag = "DelButton";
            this.DelButton.Text = "删除";
            // SaveButton
            this.SaveButton.ImageIndex = 2;
            this.SaveButton.Tag = "SaveButton";
            this.SaveButton.Text = "保存";
            this.SaveButton.ToolTipText = "保存单据(F6)";
            // QuitButton
            this.QuitButton.ImageIndex = 4;
            this.QuitButton.Tag = "QuitButton";
            this.QuitButton.Text = "放弃";
            // toolBarButton1
            this.toolBarButton1.Pushed = true;
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // HeadRowButton
            this.HeadRowButton.ImageIndex = 8;
            this.HeadRowButton.Tag = "HeadRowButton";
            this.HeadRowButton.Text = "首张";
            this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
            // TopRowButton
            this.TopRowButton.ImageIndex = 9;
            this.TopRowButton.Tag = "TopRowButton";
            this.TopRowButton.Text = "上张";
            this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
            // DownRowButton
            this.DownRowButton.ImageIndex = 10;
            this.DownRowButton.Tag = "DownRowButton";
            this.DownRowButton.Text = "下张";
            this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
            // EndRowButton
            this.EndRowButton.ImageIndex = 11;
            this.EndRowButton.Tag = "EndRowButton";
            this.EndRowButton.Text = "末张";
            this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
            // toolBarButton2
            this.toolBarButton2.Pushed = true;
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // ExitButton
            this.ExitButton.ImageIndex = 13;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // toolBarButton3
            this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // AbandonCheckButton
            this.AbandonCheckButton.ImageIndex = 6;
            this.AbandonCheckButton.Tag = "AbandonCheckButton";
            this.AbandonCheckButton.Text = "弃审";
            // CheckButton
            this.CheckButton.ImageIndex = 5;
            this.CheckButton.Tag = "CheckButton";
            this.CheckButton.Text = "审核";
            // SysHelpButton
            this.SysHelpButton.ImageIndex = 12;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";

            // OpenButton
            this.OpenButton.ImageIndex = 16;
            this.OpenButton.Tag = "OpenButton";
            this.OpenButton.Text = "打开";
            // CloseButton
            this.CloseButton.ImageIndex = 17;
            this.CloseButton.Tag = "CloseButton";
            this.CloseButton.Text = "关闭";
            // toolBarButton4
            this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // Xs_OrderBill
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "OrderCode";
            this.BillIdNumberCode = "1210";
            this.BillIDObjectCode = "OrderMainID";
            this.CheckObjectCode = "Checker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.InputTextStylesCode = "Xs_OrderBill";
            this.Name = "Xs_OrderBill";
            this.QueryConditionObjectCode = "OrderMainID";
            this.ServerAbandonCheckOperationObjectCode = "Xs_Order_AbandonCheck";
            this.ServerCheckOperationObjectCode = "Xs_Order_Check";
            this.ServerDelOperationObjectCode = "Xs_Order_Delete";
            this.ServerInsertOperationObjectCode = "Xs_Order_Insert";
            this.ServerQueryOperationObjectCode = "Xs_Order_QueryOne";
            this.ServerUpdateOperationObjectCode = "Xs_Order_Update";
            this.Text = "FrmBill---新增";

            this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Xs_OrderBill_InputGridCellEditChange);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xs_OrderBill_KeyDown);
            this.InputCheckBoxCheckedChanged += new System.EventHandler(this.Xs_OrderBill_InputCheckBoxCheckedChanged);
            this.ButtonClick += new System.EventHandler(this.Xs_OrderBill_ButtonClick);
            this.OperationStateChange += new System.EventHandler(this.Xs_OrderBill_OperationStateChange);
            this.Load += new System.EventHandler(this.Xs_OrderBill_Load);
            this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Xs_OrderBill_InputGridAfterRowColChange);

        }
        #endregion

        //工具条状态处理
        private void ToolState()
        {
            // Sets the buttons from the mode alone. Add and Updade give the same layout, with only
            // Save and Quit enabled, so navigation and workflow actions cannot run during an edit.
            // Browse enables most buttons but leaves Open off, so ToolStateData must run after it
            // to set Check/AbandonCheck and Close/Open from the loaded bill. A mode matching no
            // case leaves every button as it was.
            switch (this.OperationState)
            {
                //增加状态
                case StaticVariable.OperationState.Add:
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
                    this.CloseButton.Enabled = false;
                    this.OpenButton.Enabled = false;
                    break;
                //修改状态
                case StaticVariable.OperationState.Updade:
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
                    this.CloseButton.Enabled = false;
                    this.OpenButton.Enabled = false;
                    break;
                //浏览状态
                case StaticVariable.OperationState.Browse:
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
                    this.CloseButton.Enabled = true;
                    this.OpenButton.Enabled = false;
                    break;
            }
        }

        /// <summary>
        /// 状态值为2的时候，表单的工具条的状态数据设置
        /// </summary>
        private void ToolStateData()
        {
            // A bill counts as checked when the Checker field text is non-empty and not the
            // literal "null". The two check buttons are always set opposite to each other.
            if (this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
            {
                this.CheckButton.Enabled = false;
                this.AbandonCheckButton.Enabled = true;
            }
            else
            {
                this.CheckButton.Enabled = true;
                this.AbandonCheckButton.Enabled = false;
            }
            // ClosedownFlag "0" enables only Close, "2" enables only Open, and "1" disables both.
            // Any other value leaves both buttons as set earlier, for example by ToolState.
            String ClosedownFlag = this.FindControl("ClosedownFlag").Text.Trim();
            if (ClosedownFlag == "0")
            {
                this.OpenButton.Enabled = false;
                this.CloseButton.Enabled = true;
            }
            if (ClosedownFlag == "1")
            {
                this.CloseButton.Enabled = false;
                this.OpenButton.Enabled = false;
            }
            if (ClosedownFlag == "2")
            {
                this.OpenButton.Enabled = true; 
                this.CloseButton.Enabled = false;   
            }

        }

        /// <summary>
        /// 浏览操作
        /// </summary>
        private void BrowseOperation()
        {
            DataSet BrowseData;
            // QueryOperation runs the server query named by ServerQueryOperationObjectCode and
            // returns its result through BrowseData. On success BillBrowseData fills the form.
            // While Copy is set, the button refinement is skipped; Xs_OrderBill_Load clears Copy
            // only after this call returns.
            if (this.QueryOperation(this.ServerQueryOperationObjectCode, out BrowseData))
            {
                this.BillBrowseData(BrowseData, false);
                if (!Copy)
                {
                    this.ToolStateData();
                }
            }
            else
            {
                // On failure in Browse mode the inputs are reset with BillInputControlResume. The
                // error text comes from the first row of the returned Exception table, and no
                // message is shown when no DataSet came back.
                if (this.OperationState == StaticVariable.OperationState.Browse)
                {
                    this.BillInputControlResume();
                }
                if (BrowseData != null) MessageWindow.Show(BrowseData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 保存操作
        /// </summary>
        private void SaveButtonOperation()
        {
            // Both checks must pass before the bill data is read: first BillDataValidity, then the
            // colour-code grid check. JudgeGridDataValid shows its own message before returning
            // false.
            if (!this.BillDataValidity()) return;
            if (!this.JudgeGridDataValid()) return;
            DataSet DsMessage;
            DataSet CurrentData = this.GetBillData;
            
            // Add uses the insert operation and Updade uses the update operation. Success moves
            // the form to Browse. Failure shows the first row's Message and leaves the form in its
            // edit mode. In Browse nothing is saved.
            switch (this.OperationState)
            {
                case StaticVariable.OperationState.Add:
                    if (this.SaveOperation(this.ServerInsertOperationObjectCode, CurrentData, out DsMessage))
                    {
                        this.OperationState = StaticVariable.OperationState.Browse;
                    }
                    else
                        MessageWindow.Show(DsMessage.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
                case StaticVariable.OperationState.Updade:
                    if (this.SaveOperation(this.ServerUpdateOperationObjectCode, CurrentData, out DsMessage))
                        this.OperationState = StaticVariable.OperationState.Browse;
                    else
                        MessageWindow.Show(DsMessage.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    break;
            }
        }

        /// <summary>
        /// 删除操作
        /// </summary>
        private void DelButtonOperation()
        {
            DataSet DeleteMessage;
            // The guards run in order: no loaded bill (empty OrderMainID field), then an already
            // checked bill, then a null QueryCondition, then the user's Yes/No answer. Only after
            // all of them pass does the server delete run.
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "") 
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
            {
                MessageWindow.Show("当前单据已审核,不能删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.QueryCondition == null) return;
            if (MessageWindow.Show("是否删除当前单据？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No) return;
            // After a successful delete the inputs are cleared, and if a query condition is still
            // present the form reloads through BrowseOperation.
            if (this.DeleteOperation(this.ServerDelOperationObjectCode, out DeleteMessage))
            {
                this.BillInputControlResume();
                if (this.QueryCondition != null) this.BrowseOperation();
            }
            else
            {
                MessageWindow.Show(DeleteMessage.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 更新操作
        /// </summary>
        private void UpdateButtonOperation()
        {
            // Update mode is entered only for a loaded bill that is not checked. The checked test
            // is the same one ToolStateData uses.
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "") 
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
            {
                MessageWindow.Show("当前单据已审核,不能修改！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            else
                this.OperationState = StaticVariable.OperationState.Updade; 
        }

        /// <summary>
        /// 放弃操作
        /// </summary>
        private void QuitButtonOperation()
        {
            // Browse is set first so the state-change handling runs. Then the inputs are cleared
            // and, when a query condition exists, the bill is reloaded through BrowseOperation.
            this.OperationState = StaticVariable.OperationState.Browse;
            this.BillInputControlResume();
            if (this.QueryCondition != null) this.BrowseOperation();
            
        }

        /// <summary>
        /// 审核操作,将单据状态标志改为已审核
        /// </summary>
        private void CheckButtonOperation()
        {
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "") 
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // The Name/Value condition table is copied, so the Checker and CheckDate rows added
            // here do not alter the form's own QueryCondition. For example, a condition with one
            // OrderMainID row goes to the server with three rows.
            DataTable CheckDataTable = this.QueryCondition.Copy();
            DataRow  CheckDataRow = CheckDataTable.NewRow();
            //添加检查人
            CheckDataRow["Name"] = "Checker";
            CheckDataRow["Value"] = StaticVariable.OperationUserCode;
            CheckDataTable.Rows.Add(CheckDataRow);
            //添加检查日期
            CheckDataRow = CheckDataTable.NewRow();
            CheckDataRow["Name"] = "CheckDate";
            CheckDataRow["Value"] = StaticVariable.NewDateTime.ToString();
            CheckDataTable.Rows.Add(CheckDataRow);

            DataSet DsMessage;
            // On success the checker code, checker name and check date fields are filled locally
            // instead of re-querying. ToolStateData then sees a non-empty Checker, disables Check
            // and enables AbandonCheck.
            if (this.CheckOperation(this.ServerCheckOperationObjectCode, CheckDataTable, out DsMessage))
            {
                ((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
                ((MyInputText)this.FindControl("CheckerName")).TextBoxText = StaticVariable.OperationUserName;
                ((MyInputText)this.FindControl("CheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();
                this.ToolStateData();
            }
            else
            {
                MessageWindow.Show(DsMessage.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return;
        }

        /// <summary>
        /// 弃审操作  将单据状态标志改为未审核
        /// </summary>
        private void AbandonCheckButtonOperation()
        {
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "") 
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only the copied key condition is sent. Unlike checking, no checker or date rows are
            // added here.
            DataTable CheckDataTable = this.QueryCondition.Copy();
            //此处不需增加检查人和检查日期的代码,后台处理
            DataSet DsMessage;
            // Clearing Checker on success makes ToolStateData enable Check and disable
            // AbandonCheck again.
            if (this.CheckOperation(this.ServerAbandonCheckOperationObjectCode, CheckDataTable, out DsMessage))
            {
                ((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = "";
                ((MyInputText)this.FindControl("CheckerName")).TextBoxText = "";
                ((MyInputText)this.FindControl("CheckDate")).TextBoxText = "";
                this.ToolStateData();
            }
            else
                MessageWindow.Show(DsMessage.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }



        /// <summary>
        /// 首张单据
        /// </summary>
        private void HeadRowButtonOperation()
        {
            // The bill is reloaded only when the base paging call returns true.
            if (this.HeadPage()) this.BrowseOperation();
        }
        /// <summary>
        /// 末张单据
        /// </summary>
        private void EndRowButtonOperation()
        {
            if (this.EndPage()) this.BrowseOperation();
        }
        /// <summary>
        /// 上张单据
        /// </summary>
        private void TopRowButtonOperation()
        {
            // When TopPage returns false, HeadPage is tried instead, and its bill is loaded if
            // that call succeeds.
            if (this.TopPage())
                this.BrowseOperation();
            else
            {
                if (this.HeadPage()) this.BrowseOperation();
            }
        }
        /// <summary>
        /// 下张单据
        /// </summary>
        private void DownRowButtonOperation()
        {
            // When DownPage returns false, EndPage is tried instead, and its bill is loaded if
            // that call succeeds.
            if (this.DownPage())
                this.BrowseOperation();
            else
            {
                if (this.EndPage()) this.BrowseOperation();
            }
        }

        /// <summary>
        /// 获取单据号
        /// </summary>
        private void GetBillIdCodeOperation()
        {
            //执行取单据号过程，取得单据编码
            string BillMainID, BillCode;
            // The bill number code and the BillDate text are passed to GetBillIdCode. On success
            // the returned ID and code are written to the OrderMainID and OrderCode fields; on
            // failure both fields stay as they were.
            if (this.GetBillIdCode(this.BillIdNumberCode, this.FindControl(this.GetKyYearPeriodDateObjectCode).Text, "", false, out BillMainID, out BillCode))
            {
                this.FindControl(base.BillCodeObjectCode).Text = BillCode;
                this.FindControl(base.BillIDObjectCode).Text = BillMainID;
            }

        }


        /// <summary>
        /// 按钮事件处理
        /// </summary>
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons without a Tag, such as the separators, are ignored. Permission is checked
            // before dispatch, so a refused action goes no further here. Tags not listed in the
            // switch do nothing.
            if (e.Button.Tag == null) return;
            //如果操作不被授权
            if (!this.SecurityOperation(sender, e.Button.Tag.ToString())) return;
            switch (e.Button.Tag.ToString())
            {
                case "AddButton":
                    // Add only changes the mode. Xs_OrderBill_OperationStateChange then resets the
                    // buttons and fetches a new bill number.
                    this.OperationState = StaticVariable.OperationState.Add;
                    break;
                case "UpdateButton":
                    this.UpdateButtonOperation();
                    break;
                case "QuitButton":
                    this.QuitButtonOperation();
                    break;
                case "SaveButton":
                    this.SaveButtonOperation();
                    break;
                case "DelButton":
                    this.DelButtonOperation();
                    break;
                case "CloseButton":
                    this.CloseButtonOperation();
                    break;
                case "OpenButton":
                    this.OpenButtonOperation();
                    break;
                case "CheckButton":
                    this.CheckButtonOperation();
                    break;
                case "AbandonCheckButton":
                    this.AbandonCheckButtonOperation();
                    break;
                case "HeadRowButton":
                    this.HeadRowButtonOperation();
                    break;
                case "EndRowButton":
                    this.EndRowButtonOperation();
                    break;
                case "TopRowButton":
                    this.TopRowButtonOperation();
                    break;
                case "DownRowButton":
                    this.DownRowButtonOperation();
                    break;
                case "SysHelpButton":
                    // Help is handled by sending an F1 keystroke to the active window.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
            }
        }
        /// <summary>
        /// 根据单据状态设置工具条按钮的可用性
        /// </summary>
        private void Xs_OrderBill_OperationStateChange(object sender, System.EventArgs e)
        {
            // ToolState must run first because it resets every button from the mode. In Browse,
            // ToolStateData then overrides the check and close buttons from the loaded bill.
            this.ToolState();
            if (this.OperationState == StaticVariable.OperationState.Add)
            {
                this.GetBillIdCodeOperation(); 
            }
            if (this.OperationState == StaticVariable.OperationState.Browse) this.ToolStateData();
        }
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void Xs_OrderBill_Load(object sender, System.EventArgs e)
        {
            this.ToolState();
            // A copied bill is also loaded outside Browse. Copy is cleared only after
            // BrowseOperation, because that method reads Copy to skip the button refinement.
            if (this.OperationState == StaticVariable.OperationState.Browse || this.Copy)
            {
                this.BrowseOperation();
                this.Copy = false;
            }
            //用户窗体初始化时设置一些属性。
            SetAnchor();
            //不需要保存编辑状态的，可以加gridinput的事件；
            SetGridEvent();
            // Sets the initial print layout from the box column's visibility and the price-view
            // setting.
            SetBillReportCode();
        }

        #region  窗体内部方法
        //窗体快捷键
        private void Xs_OrderBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Each shortcut checks the matching toolbar button's Enabled state first, so the keys
            // follow the same mode rules as the toolbar. F5 and F3 also pass the permission check.
            // F6 and the Ctrl navigation keys skip it, and SecurityOperation would return true for
            // their tags anyway. F4 is caught but does nothing.
            switch (e.KeyCode)
            {
                case Keys.F5:
                    if (this.AddButton.Enabled)
                    {
                        if (!this.SecurityOperation(sender, this.AddButton.Tag.ToString())) return;
                        this.OperationState = StaticVariable.OperationState.Add;
                    }
                    break;
                case Keys.F3:
                    if (this.UpdateButton.Enabled)
                    {
                        if (!this.SecurityOperation(sender, this.UpdateButton.Tag.ToString())) return;
                        this.UpdateButtonOperation();
                    }
                    break;
                case Keys.F6:
                    if (this.SaveButton.Enabled)
                    {
                        this.SaveButtonOperation();
                    }
                    break;
                case Keys.PageDown:
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (this.DownRowButton.Enabled)
                        {
                            this.DownRowButtonOperation();
                        }
                    }
                    break;
                case Keys.PageUp:
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (this.TopRowButton.Enabled)
                        {
                            this.TopRowButtonOperation();
                        }
                    }
                    break;
                case Keys.Home:
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (this.HeadRowButton.Enabled)
                        {
                            this.HeadRowButtonOperation();
                        }
                    }
                    break;
                case Keys.End:
                    if ((ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (this.EndRowButton.Enabled)
                        {
                            this.EndRowButtonOperation();
                        }
                    }
                    break;
                case Keys.F4:
                    break;
            }
        }

        // 安全性操作
        private bool SecurityOperation(object sender, string KeyString)
        {
            // An empty key is allowed. Add, Update and Delete need the edit right. Check,
            // AbandonCheck, Open and Close need the check right. Every other key, including Save,
            // Quit, navigation, help and exit, is allowed without a check.
            if (KeyString.Trim() == "") return true;
            String AddCode = "Xs_Order_Edit";
            String CheckCode = "Xs_Order_Check";
            switch (KeyString)
            {
                case "AddButton":
                    return CommonFunction.Security(AddCode);
                case "UpdateButton":
                    return CommonFunction.Security(AddCode);
                case "DelButton":
                    return CommonFunction.Security(AddCode);
                case "CheckButton":
                    return CommonFunction.Security(CheckCode);
                case "AbandonCheckButton":
                    return CommonFunction.Security(CheckCode);
                case "OpenButton":
                    return CommonFunction.Security(CheckCode);
                case "CloseButton":
                    return CommonFunction.Security(CheckCode);
            }
            return true;
        }
        /// <summary>
        /// 关闭操作,将单据状态标志改为已完结
        /// </summary>
        private void CloseButtonOperation()
        {
            // The close request carries only the copied key condition. On success ClosedownFlag is
            // set to "2" locally, which ToolStateData maps to Open enabled and Close disabled.
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DataTable CheckDataTable = this.QueryCondition.Copy();
            //此处不需增加检查人和检查日期的代码,后台处理
            DataSet DsMessage;
            if (this.CheckOperation("Xs_Order_Close", CheckDataTable, out DsMessage))
            {
                ((MyInputText)this.FindControl("ClosedownFlag")).Text = "2";
                this.ToolStateData();
            }
            else
                MessageWindow.Show(DsMessage.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        //打开操作,将单据状态标志改为未关闭
        private void OpenButtonOperation()
        {
            // On success ClosedownFlag becomes "0", so ToolStateData re-enables Close and disables
            // Open.
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            DataTable CheckDataTable = this.QueryCondition.Copy();
            //此处不需增加检查人和检查日期的代码,后台处理
            DataSet DsMessage;
            if (this.CheckOperation("Xs_Order_Open", CheckDataTable, out DsMessage))
            {
                ((MyInputText)this.FindControl("ClosedownFlag")).Text = "0";
                this.ToolStateData();
            }
            else
                MessageWindow.Show(DsMessage.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return;
        }

        #endregion

        //表体列在进入单元格时发生的事件
        private void Xs_OrderBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            // Runs whenever the grid cursor moves and sets the current column's AllowEditing from
            // the current row's data. AllowEditing is set per column, so it is recomputed each
            // time the cursor lands and the current row's setting is always the one in effect. A
            // row or column index of 0 or less leaves everything unchanged.
            GridInput Fg = (GridInput)sender;
            //单价、数量、金额、箱数只有在有货号的情况下才能录入
            if (Fg.Row <= 0 || Fg.Col <= 0) return;
            string ColumnName = Fg.Cols[Fg.Col].Name.Trim();
            // Price, Quantity, FMoney and BoxQuantity can be edited only when the row has a
            // non-empty MaterialCode. Without a MaterialCode column they stay locked.
            if (ColumnName == "Price" || ColumnName == "Quantity" || ColumnName == "FMoney" || ColumnName == "BoxQuantity")
            {
                if (Fg.Cols.Contains("MaterialCode") && Fg[Fg.Row, "MaterialCode"] != null && Fg[Fg.Row, "MaterialCode"].ToString().Trim() != "")
                {
                    Fg.Cols[ColumnName].AllowEditing = true;
                }
                else
                {
                    Fg.Cols[ColumnName].AllowEditing = false;
                }  
            }
            else
            {
                //根据货品的色号标志来设置色号和色名是否可用
                if (ColumnName == "ColorCode" || ColumnName == "ColorName")
                {
                    // ColorCode and ColorName can be edited only on rows whose IsColor cell holds
                    // true. An empty cell or a missing column locks them.
                    if (Fg.Cols.Contains("IsColor") && Fg[Fg.Row, "IsColor"] != null && (bool)Fg[Fg.Row, "IsColor"])
                    {
                        Fg.Cols[ColumnName].AllowEditing = true;
                    }
                    else
                    {
                        Fg.Cols[ColumnName].AllowEditing = false;
                    }
                }

                //根据货品的件重标志来设置箱数是否可用
                if (ColumnName == "BoxQuantity")
                {
                    if (Fg.Cols.Contains("UnitWeight") && Fg[Fg.Row, "UnitWeight"] != null && decimal.Parse(Fg[Fg.Row, "UnitWeight"].ToString()) != 0)
                    {
                        Fg.Cols[ColumnName].AllowEditing = true;
                    }
                    else
                    {
                        Fg.Cols[ColumnName].AllowEditing = false;
                    }
                }
            }
        }

        //表体列在离开单元格时发生的事件
        private void Xs_OrderBill_InputGridCellEditChange(object sender, VelveDex.Win.UserControl.GridInput.RowChangeEventArgs e)
        {
            // Runs after a cell edit and recomputes the dependent cells of that row only. Zero
            // results are written as null so those cells show blank. Each block reads its inputs
            // from the grid again, so one column can trigger several blocks; for example, Quantity
            // triggers blocks 1 and 3.
            GridInput Fg = (GridInput)sender;
            Decimal SumQuantity = 0;
            Decimal Price = 0;
            Decimal SumFMoney = 0;
            Decimal UnitWeight = 0;
            int BoxQuantity = 0;
            //1、修改单价或数量，金额相应改变
            if (e.ColumnName == "Price" || e.ColumnName == "Quantity")
            {
                // Example: Price 12.5 and Quantity 8 give FMoney 100. Each value first passes
                // through the project's quantity, unit-price and money rounding helpers.
                if (Fg[e.Row, "Quantity"] != null) SumQuantity = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "Quantity"].ToString()));
                if (Fg[e.Row, "Price"] != null) Price = CommonFunction.UnitPriceDeci(decimal.Parse(Fg[e.Row, "Price"].ToString()));
                SumFMoney = CommonFunction.MoneyDeci(Price * SumQuantity);
                if (SumFMoney != 0)
                {
                    Fg[e.Row, "FMoney"] = SumFMoney;
                }
                else
                {
                    Fg[e.Row, "FMoney"] = null;
                }
                //单价为零时，单价显示为空
                if (Price == 0) Fg[e.Row, "Price"] = null;
            }
            //2、修改金额，单价相应改变
            if (e.ColumnName == "FMoney")
            {
                // Example in the reverse direction: FMoney 100 with Quantity 8 gives Price 12.5.
                // With a zero or empty Quantity, Price stays 0 and is written as null, while
                // FMoney keeps the entered value.
                if (Fg[e.Row, "Quantity"] != null) SumQuantity = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "Quantity"].ToString()));
                if (Fg[e.Row, "FMoney"] != null) SumFMoney = CommonFunction.MoneyDeci(decimal.Parse(Fg[e.Row, "FMoney"].ToString()));
                if (SumQuantity != 0)
                {
                    Price = CommonFunction.UnitPriceDeci(SumFMoney / SumQuantity);
                }
                if (SumFMoney != 0)
                {
                    Fg[e.Row, "FMoney"] = SumFMoney;
                }
                else
                {
                    Fg[e.Row, "FMoney"] = null;
                }
                //单价为零时，单价显示为空
                if (Price == 0)
                {
                    Fg[e.Row, "Price"] = null;
                }
                else
                {
                    Fg[e.Row, "Price"] = Price;
                }
            
            }

            //3、修改数量(或件重)，箱数相应改变
            if (e.ColumnName == "Quantity" || e.ColumnName == "UnitWeight")
            {
                // Box count is rounded up, so a partial box counts as a whole box. Example:
                // Quantity 25 with UnitWeight 10 gives 2.5, which becomes 3. A zero or empty
                // UnitWeight gives 0, which leaves the cell blank.
                if (Fg[e.Row, "Quantity"] != null) SumQuantity = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "Quantity"].ToString()));
                if (Fg[e.Row, "UnitWeight"] != null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "UnitWeight"].ToString())); 
                if (UnitWeight != 0)
                {
                    BoxQuantity = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(SumQuantity / UnitWeight)));//向上取整
                }
                else
                {
                    BoxQuantity = 0;
                }
                if (BoxQuantity == 0)
                {
                    Fg[e.Row, "BoxQuantity"] = null;
                }
                else
                {
                    Fg[e.Row, "BoxQuantity"] = BoxQuantity;
                }
            }

            //4、修改箱数时，数量相应改变
            if (e.ColumnName == "BoxQuantity")
            {
                // Quantity is derived from the box count only while it is empty or zero and
                // UnitWeight is set. Otherwise the handler returns and the row stays as entered.
                if (Fg[e.Row, "UnitWeight"] != null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "UnitWeight"].ToString()));
                if (Fg[e.Row, "BoxQuantity"] != null) BoxQuantity = int.Parse(Fg[e.Row, "BoxQuantity"].ToString());
                if (Fg[e.Row, "Price"] != null) Price = CommonFunction.UnitPriceDeci(decimal.Parse(Fg[e.Row, "Price"].ToString()));
                if (Fg[e.Row, "Quantity"] != null) SumQuantity = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "Quantity"].ToString()));
                if (UnitWeight != 0 && SumQuantity == 0)
                {
                    // Example: 3 boxes with UnitWeight 10 give Quantity 30. FMoney then becomes
                    // Price times 30, or null when no price is set.
                    SumQuantity = CommonFunction.NumberDeci(BoxQuantity * UnitWeight);
                }
                else
                {
                    return;
                }
                SumFMoney = CommonFunction.MoneyDeci(Price * SumQuantity);
                if (SumFMoney != 0)
                {
                    Fg[e.Row, "FMoney"] = SumFMoney;
                }
                else
                {
                    Fg[e.Row, "FMoney"] = null;
                }
                if (SumQuantity == 0)
                {
                    Fg[e.Row, "Quantity"] = null;
                }
                else
                {
                    Fg[e.Row, "Quantity"] = SumQuantity;
                }
            
            }

            
            //5、修改货号或色号，重新计算金额和箱数
            if (e.ColumnName == "MaterialCode" || e.ColumnName == "ColorCode" || e.ColumnName == "ColorName")
            {
                // After a product or colour change, amount and box count are recomputed from the
                // row's current Quantity, Price and UnitWeight. The same round-up and zero-to-null
                // rules as the blocks above apply.
                if (Fg[e.Row, "Quantity"] != null) SumQuantity = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "Quantity"].ToString()));
                if (Fg[e.Row, "Price"] != null) Price = CommonFunction.UnitPriceDeci(decimal.Parse(Fg[e.Row, "Price"].ToString()));
                if (Fg[e.Row, "UnitWeight"] != null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Fg[e.Row, "UnitWeight"].ToString()));
                if (UnitWeight != 0)
                {
                    BoxQuantity = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(SumQuantity / UnitWeight)));//向上取整
                }
                else
                {
                    BoxQuantity = 0;
                }

                SumFMoney = CommonFunction.MoneyDeci(Price * SumQuantity);
                if (SumFMoney != 0)
                {
                    Fg[e.Row, "FMoney"] = SumFMoney;
                }
                else
                {
                    Fg[e.Row, "FMoney"] = null;
                }
                if (Price == 0) Fg[e.Row, "Price"] = null;

                if (BoxQuantity == 0)
                {
                    Fg[e.Row, "BoxQuantity"] = null;
                }
                else
                {
                    Fg[e.Row, "BoxQuantity"] = BoxQuantity;
                }
            }

        }


        //判断表体是否有效
        private bool JudgeGridDataValid()
        {
            // Scans only the rows counted by AvailabilityDataRows, starting after the fixed header
            // rows, and stops at the first colour-managed row with an empty ColorCode. Example:
            // with two fixed rows, grid row 3 is reported as row (2).
            GridInput FlexGrid;
            FlexGrid = this.FindControl(this.GridInputName) as GridInput;
            if (FlexGrid != null)
            {
                bool isColor = false;
                int DataRowEnd = FlexGrid.AvailabilityDataRows + FlexGrid.Rows.Fixed;
                int j = FlexGrid.Rows.Fixed;
                for (; j < DataRowEnd; j++)
                {
                    isColor = false;
                    //判断货品是否为颜色管理
                    if (FlexGrid.Cols.Contains("IsColor") && FlexGrid[j, "IsColor"] != null) isColor = (bool)FlexGrid[j, "IsColor"];
                    string DataAffiche = "第(" + Convert.ToString(j - FlexGrid.Rows.Fixed + 1).Trim() + ")行";
                    //当货品为颜色管理时，判断色号不能为空
                    if (isColor && FlexGrid.Cols.Contains("ColorCode") && (FlexGrid[j, "ColorCode"] == null || FlexGrid[j, "ColorCode"].ToString().Trim() == ""))
                    {
                        // After the message the grid gets focus, that row's ColorName cell is
                        // selected if the column exists, and a space keystroke is sent. Returning
                        // false stops the save in SaveButtonOperation.
                        MessageWindow.Show(DataAffiche + "\"色号\"不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        FlexGrid.Focus();
                        if (FlexGrid.Cols.Contains("ColorName")) FlexGrid.Select(j, FlexGrid.Cols["ColorName"].Index);
                        SendKeys.Send(" ");
                        return false;
                    }
                }
            }
            return true;
        }

        //设置行数据复制检查框状态
        private void Xs_OrderBill_InputCheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            // Only the IsCopyRow checkbox is handled. Its state is copied into the grid's
            // RowDataCopy; SetAnchor does the opposite sync at load.
            InputCheckBox checkBox = sender as InputCheckBox;
            if (checkBox != null && checkBox.Name == "IsCopyRow")
            {
                GridInput FlexGrid;
                FlexGrid = this.FindControl(this.GridInputName) as GridInput;
                if (FlexGrid != null)
                {
                    FlexGrid.RowDataCopy = checkBox.Checked;
                }
            }
        }

        //切换件重和箱数列的显示
        private void BoxButton_Click()
        {
            // Toggles UnitWeight and BoxQuantity visibility together in the main grid and in its
            // Sum_FlexGrid, then refreshes the totals grid's appearance. Both columns must exist
            // in the main grid, or nothing is toggled. The report code is reset afterwards because
            // it depends on BoxQuantity visibility.
            GridInput FlexGrid;
            FlexGrid = this.FindControl(this.GridInputName) as GridInput;
            if (FlexGrid != null)
            {
                if (!FlexGrid.Cols.Contains("UnitWeight")) return;
                if (!FlexGrid.Cols.Contains("BoxQuantity")) return;
                FlexGrid.Cols["UnitWeight"].Visible = !FlexGrid.Cols["UnitWeight"].Visible;
                FlexGrid.Cols["BoxQuantity"].Visible = !FlexGrid.Cols["BoxQuantity"].Visible;
                FlexGrid.Sum_FlexGrid.Cols["UnitWeight"].Visible = !FlexGrid.Sum_FlexGrid.Cols["UnitWeight"].Visible;
                FlexGrid.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !FlexGrid.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
                FlexGrid.RefreshSumGridAppearance();
            }
            SetBillReportCode();
        }

        //根据箱数列是否显示及单价查看权限设置打印报表代码
        private void SetBillReportCode()
        {
            // Picks one of four layouts built from InputTextStylesCode. With BoxQuantity visible,
            // "_Unit" is appended, and "_NoPrice" follows unless the Gy_SalePriceView setting is
            // exactly "1". Example: a visible box column with setting "0" gives
            // Xs_OrderBill_Unit_NoPrice, and a hidden one with "1" gives Xs_OrderBill. A missing
            // grid counts as hidden.
            string SalePriceView = StaticVariable.GetAccInformation("Gy_SalePriceView");
            GridInput FlexGrid;
            FlexGrid = this.FindControl(this.GridInputName) as GridInput;
            bool isBoxVisible = false;
            if (FlexGrid != null)
            {
                if (FlexGrid.Cols.Contains("BoxQuantity") && FlexGrid.Cols["BoxQuantity"].Visible)
                {
                    isBoxVisible = true;
                }
            }
            if (isBoxVisible)
            {
                if (SalePriceView == "1")
                {
                    this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
                }
                else
                {
                    this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit_NoPrice";
                }
            }
            else
            {
                if (SalePriceView == "1")
                {
                    this.CurrentReportCode = this.InputTextStylesCode.Trim();
                }
                else
                {
                    this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_NoPrice";
                }
            }
        }

        //打开汇总单据
        private void CollectButton_Click(int CollectType)
        {
            // Opens a summary view of the current bill as a modal dialog. CollectType 1 to 3 picks
            // the layout name and server query; any other value keeps the default-constructed
            // form. The summary form gets its own copy of QueryCondition, so changes it makes to
            // that table do not reach this form.
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            Xs_OrderCollectBill CollectBill = new Xs_OrderCollectBill();
            switch (CollectType)
            {
                case 1:
                    CollectBill = new Xs_OrderCollectBill("Xs_OrderCollect1Bill", "Xs_Order_QueryCollect1");
                    break;
                case 2:
                    CollectBill = new Xs_OrderCollectBill("Xs_OrderCollect2Bill", "Xs_Order_QueryCollect2");
                    break;
                case 3:
                    CollectBill = new Xs_OrderCollectBill("Xs_OrderCollect3Bill", "Xs_Order_QueryCollect3");
                    break;
            }
            if (CollectBill != null)
            {
                CollectBill.Copy = false;
                CollectBill.QueryCondition = this.QueryCondition.Copy();
                CollectBill.OperationState = StaticVariable.OperationState.Browse;
                CollectBill.QueryData = null;
                CollectBill.ShowDialog();
            }
        }

        //选择货品填入表体
        private void FindMatButton_Click()
        {
            // The selection form is modal, so SelectData is read only after it closes. A null
            // SelectData leaves the grid untouched.
            Xs_OrderDsc DscForm = new Xs_OrderDsc();
            DscForm.ShowDialog();
            if (DscForm.SelectData != null)
            {
                GridInput FlexGrid = (GridInput)this.FindControl(this.GridInputName);
                // ReferenceDataOperation is true only while the selected table is assigned to
                // GridDataSource, and is reset straight after. SumOperation then runs on the
                // refilled grid.
                FlexGrid.ReferenceDataOperation = true;
                FlexGrid.GridDataSource = DscForm.SelectData.Tables[0];
                FlexGrid.ReferenceDataOperation = false;
                FlexGrid.SumOperation();
            }
        }

        //表单按钮事件处理
        private void Xs_OrderBill_ButtonClick(object sender, System.EventArgs e)
        {
            // Routes the form's own buttons, not the toolbar ones, by control name. A sender that
            // is not an XPButton, or whose name matches none of the cases, is ignored.
            VelveDex.Win.UserControl.XPButton Button = sender as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                if (Button.Name == "Collect1Button")
                {
                    CollectButton_Click(1);
                }
                if (Button.Name == "Collect2Button")
                {
                    CollectButton_Click(2);
                }
                if (Button.Name == "Collect3Button")
                {
                    CollectButton_Click(3);
                }
                if (Button.Name == "DscButton")
                {
                    FindMatButton_Click();
                }
                if (Button.Name == "BoxButton")
                {
                    BoxButton_Click();
                }
            }
        }

        //设置自动变大小属性
        private void SetAnchor()
        {
            // Anchors the selection and summary buttons to the top edge, and BoxButton and the
            // IsCopyRow checkbox to the bottom-left, for when the form is resized. Controls that
            // are not found are skipped. The checkbox starts from the grid's current RowDataCopy
            // value.
            VelveDex.Win.UserControl.XPButton Button;
            Button = this.FindControl("DscButton") as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            }
            Button = this.FindControl("Collect1Button") as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            }
            Button = this.FindControl("Collect2Button") as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            }
            Button = this.FindControl("Collect3Button") as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            }
            Button = this.FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
            if (Button != null)
            {
                Button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            }
            InputCheckBox checkBox = this.FindControl("IsCopyRow") as VelveDex.Win.UserControl.InputCheckBox;
            if (checkBox != null)
            {
                checkBox.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
                GridInput FlexGrid;
                FlexGrid = this.FindControl(this.GridInputName) as GridInput;
                if (FlexGrid != null)
                {
                    checkBox.Checked = FlexGrid.RowDataCopy;
                }
            }
        }




        /// <summary>
        /// Called once from Xs_OrderBill_Load to hook EnterCell on the input grid. If no grid is
        /// found, date filling stays off.
        /// </summary>
        private void SetGridEvent()
        {
            GridInput FlexGrid;
            FlexGrid = this.FindControl(this.GridInputName) as GridInput;
            if (FlexGrid != null)
            {
                FlexGrid.EnterCell += new EventHandler(BillGrid_EnterCell);
            }
        }

        //将录入的出货日期自动填充至该行
        private void BillGrid_EnterCell(object sender, EventArgs e)
        {
            // Fills an empty ConDate cell when the cursor enters it in Add or Updade mode,
            // provided the row is not the last one, the row is editable, and either the next row
            // is editable or the current row is row 1. The previous data row's ConDate is used
            // when it is set. Otherwise, if BillDate passed validation (empty ValidityValue) and
            // the row has a MaterialCode, the cell gets BillDate plus three days.
            GridInput flexGrid = (GridInput)sender;
            if (flexGrid == null) return;
            //最后一行编辑状态时，不作处理
            if (flexGrid.Rows.Count > flexGrid.Row + 1 && flexGrid.Row > 0)
            {
                MyInputText txtConDate = this.FindControl("BillDate") as MyInputText;
                if (txtConDate == null) return;
                if (flexGrid.OperationState == StaticVariable.OperationState.Add
                    || flexGrid.OperationState == StaticVariable.OperationState.Updade)
                {
                    //当前行可编辑的情况下执行操作
                    if (flexGrid.Rows[flexGrid.Row].AllowEditing

                        && (flexGrid.Rows[flexGrid.Row + 1].AllowEditing
                            || flexGrid.Row == 1))
                    {
                        if (flexGrid.Row <= 0 || flexGrid.Col <= 0) return;
                        string ColumnName = flexGrid.Cols[flexGrid.Col].Name.Trim();
                        if (ColumnName == "ConDate")
                        {
                            //当前为空时，显示上一行的值
                            if (flexGrid[flexGrid.Row, "ConDate"] == null || flexGrid[flexGrid.Row, "ConDate"].ToString().Trim() == "")
                            {
                                // Row - 1 must still be a data row. On the first data row there is
                                // no row above, so only the BillDate rule applies.
                                if (flexGrid.Row - 1 >= flexGrid.Rows.Fixed)
                                {
                                    if (flexGrid[flexGrid.Row - 1, "ConDate"] != null && flexGrid[flexGrid.Row - 1, "ConDate"].ToString().Trim() != "")
                                    {
                                        flexGrid[flexGrid.Row, "ConDate"] = flexGrid[flexGrid.Row - 1, "ConDate"];
                                    }
                                    else
                                    {
                                        if (txtConDate.ValidityValue == string.Empty && txtConDate.Text.Trim() != ""
                                            && flexGrid[flexGrid.Row, "MaterialCode"] != null
                                            && flexGrid[flexGrid.Row, "MaterialCode"].ToString().Trim() != "")
                                        {
                                            // Example: a bill date of day D yields day D plus
                                            // three. DateTime.Parse reads the BillDate text using
                                            // the current culture.
                                            flexGrid[flexGrid.Row, "ConDate"] = DateTime.Parse(txtConDate.Text.Trim()).AddDays(3);
                                        }
                                    }
                                }
                                else
                                {
                                    if (txtConDate.ValidityValue == string.Empty && txtConDate.Text.Trim() != ""

                                        && flexGrid[flexGrid.Row, "MaterialCode"] != null
                                            && flexGrid[flexGrid.Row, "MaterialCode"].ToString().Trim() != "")
                                    {
                                        flexGrid[flexGrid.Row, "ConDate"] = DateTime.Parse(txtConDate.Text.Trim()).AddDays(3);
                                    }                                    
                                }
                            }
                        }

                    }
                }
            }
        }
         
    }
}
