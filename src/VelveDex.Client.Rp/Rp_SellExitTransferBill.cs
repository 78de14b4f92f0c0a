/*
 * A bill form, built on FrmBill, that loads one stored record by its InOutMainID, lets the user
 * post it or reverse the posting, steps between records and keeps the per-row amounts consistent.
 * Toolbar clicks go through toolBarBase_ButtonClick and then SecurityOperation before reaching an
 * operation. The navigation operations move the base form's position and call BrowseOperation,
 * which queries the server, fills the form, reloads the bank table in APMoney and ends in
 * SetBillState. SetBillState chooses the input state when the CWChecker field is empty or reads
 * "null", and the browse state otherwise. The OperationStateChange handler then resets the toolbar
 * and APMoney. On exit, any IsLookOver flags the user toggled are sent to the server before the
 * form closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using VelveDex.Win.Common;
using static VelveDex.Win.UserControl.GridInput;

namespace VelveDex.Client.Rp
{
    public class Rp_SellExitTransferBill : VelveDex.Win.Frm.FrmBill
	{
		//业务变量定义-----------------------------------------
        #region 锁定,解锁选项
        private ToolBarButton CheckButton; //过帐
        private ToolBarButton AbandonCheckButton; // 取消

        private ToolBarButton HeadRowButton;// 首行
        private ToolBarButton TopRowButton;// 上行
        private ToolBarButton DownRowButton;// 下行
        private ToolBarButton EndRowButton;// 末行

        private ToolBarButton ExitButton;// 退出
 
        private ToolBarButton SysHelpButton;// 帮助
        #endregion
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
        /// <summary>
        /// Set by _GridInput_Click when an IsLookOver cell is toggled. BillLookOver reads it to
        /// decide whether the row flags must be sent to the server before the form may close.
        /// </summary>
        private bool IsBillLookOver = false;

        /// <summary>
        /// Holds the bill's bank rows in DtBankInfo. The two bank queries replace that table, and
        /// SaveButtonOperation adds a copy of it to the data it posts.
        /// </summary>
        private VelveDex.Win.UserControl.XtraBankInfoControl APMoney;
        
        private System.ComponentModel.IContainer components = null;


        public Rp_SellExitTransferBill()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}
        /// <summary>
        /// Used by DetailButton_Click to open this same form against the detail server operations.
        /// The four assignments must follow InitializeComponent, because it sets the default codes
        /// and would otherwise overwrite them.
        /// </summary>
        public Rp_SellExitTransferBill(string inputTextStylesCode, string serverQueryOperationObjectCode, string serverAbandonCheckOperationObjectCode, string serverCheckOperationObjectCode)
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();

            this.InputTextStylesCode = inputTextStylesCode;
            this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
            this.ServerAbandonCheckOperationObjectCode = serverAbandonCheckOperationObjectCode;
            this.ServerCheckOperationObjectCode = serverCheckOperationObjectCode;
        }

        /// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Standard Dispose pattern: components is released only on an explicit dispose, and
			// the base form is disposed in every case.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region XPBILL 主程序窗口 Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_SellExitTransferBill));
            this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
            this.HeadRowButton = new System.Windows.Forms.ToolBarButton();
            this.TopRowButton = new System.Windows.Forms.ToolBarButton();
            this.DownRowButton = new System.Windows.Forms.ToolBarButton();
            this.EndRowButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.AbandonCheckButton = new System.Windows.Forms.ToolBarButton();
            this.CheckButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.APMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // imageListBase
            // 
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.CheckButton,
            this.AbandonCheckButton,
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
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelControl1.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.panelControl1.Appearance.BorderColor = System.Drawing.Color.Silver;
            this.panelControl1.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.panelControl1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Appearance.Options.UseBorderColor = true;
            this.panelControl1.Appearance.Options.UseFont = true;
            this.panelControl1.Controls.Add(this.APMoney);
            this.panelControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = true;
            this.panelControl1.LookAndFeel.UseWindowsXPTheme = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(680, 403);
            // 
            // toolBarButton1
            // 
            this.toolBarButton1.Pushed = true;
            this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // HeadRowButton
            // 
            this.HeadRowButton.ImageIndex = 8;
            this.HeadRowButton.Tag = "HeadRowButton";
            this.HeadRowButton.Text = "首张";
            this.HeadRowButton.ToolTipText = "定位首张单据(Ctrl+Home)";
            // 
            // TopRowButton
            // 
            this.TopRowButton.ImageIndex = 9;
            this.TopRowButton.Tag = "TopRowButton";
            this.TopRowButton.Text = "上张";
            this.TopRowButton.ToolTipText = "定位上张单据(Ctrl+PageUp)";
            // 
            // DownRowButton
            // 
            this.DownRowButton.ImageIndex = 10;
            this.DownRowButton.Tag = "DownRowButton";
            this.DownRowButton.Text = "下张";
            this.DownRowButton.ToolTipText = "定位下张单据(Ctrl+PageDown)";
            // 
            // EndRowButton
            // 
            this.EndRowButton.ImageIndex = 11;
            this.EndRowButton.Tag = "EndRowButton";
            this.EndRowButton.Text = "末张";
            this.EndRowButton.ToolTipText = "定位末张单据(Ctrl+End)";
            // 
            // toolBarButton2
            // 
            this.toolBarButton2.Pushed = true;
            this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 13;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
            // 
            // AbandonCheckButton
            // 
            this.AbandonCheckButton.ImageIndex = 6;
            this.AbandonCheckButton.Tag = "AbandonCheckButton";
            this.AbandonCheckButton.Text = "取消";
            // 
            // CheckButton
            // 
            this.CheckButton.ImageIndex = 5;
            this.CheckButton.Tag = "CheckButton";
            this.CheckButton.Text = "过帐";
            // 
            // SysHelpButton
            // 
            this.SysHelpButton.ImageIndex = 12;
            this.SysHelpButton.Tag = "SysHelpButton";
            this.SysHelpButton.Text = "帮助";
            this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
            // 
            // APMoney
            // 
            this.APMoney.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.APMoney.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.APMoney.IsReadOnly = false;
            this.APMoney.Location = new System.Drawing.Point(292, 190);
            this.APMoney.Name = "APMoney";
            this.APMoney.Size = new System.Drawing.Size(96, 23);
            this.APMoney.TabIndex = 2;
            // 
            // Rp_SellExitTransferBill
            // 
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "InOutCode";
            this.BillIdNumberCode = "1030";
            this.BillIDObjectCode = "InOutMainID";
            this.CheckObjectCode = "CWChecker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.InputTextStylesCode = "Rp_SellExitTransferBill";
            this.LookAndFeel.SkinName = "DevExpress Style";
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = true;
            this.LookAndFeel.UseWindowsXPTheme = false;
            this.Name = "Rp_SellExitTransferBill";
            this.QueryConditionObjectCode = "InOutMainID";
            this.ServerAbandonCheckOperationObjectCode = "Rp_SellExitTransfer_AbandonCheck";
            this.ServerCheckOperationObjectCode = "Rp_SellExitTransfer_Check";
            this.ServerQueryOperationObjectCode = "Rp_SellExitTransfer_QueryOne";
            this.Text = "FrmBill---新增";
            this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Rp_SellExitTransferBill_InputGridCellEditChange);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_SellExitTransferBill_KeyDown);
            this.ButtonClick += new System.EventHandler(this.Rp_SellExitTransferBill_ButtonClick);
            this.OperationStateChange += new System.EventHandler(this.Rp_SellExitTransferBill_OperationStateChange);
            this.Load += new System.EventHandler(this.Rp_SellExitTransferBill_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion
        #region 工具按钮设计----------------------------------------------------------------------
        //工具状态设置
        private void ToolState() 
        {
            // Enables the navigation and posting buttons for the current state. A state not listed
            // in the switch leaves them as they are. Exit and help are never touched here.
            switch (this.OperationState) 
            {
                // With no bill loaded, navigation and both posting actions are disabled.
                case OperationStates.OperationNULL:  // 没有操作
                    this.HeadRowButton.Enabled = false;//首行
                    this.TopRowButton.Enabled = false;//上行
                    this.DownRowButton.Enabled = false;//下行
                    this.EndRowButton.Enabled = false;//末行

                    this.CheckButton.Enabled = false;//过帐
                    this.AbandonCheckButton.Enabled = false; // 取消

                    break;

                // An unposted bill can be posted but not reversed.
                case OperationStates.OperationInput:// 编辑
                    this.HeadRowButton.Enabled = true;//首行
                    this.TopRowButton.Enabled = true;//上行
                    this.DownRowButton.Enabled = true;//下行
                    this.EndRowButton.Enabled = true;//末行

                    this.CheckButton.Enabled = true;//过帐
                    this.AbandonCheckButton.Enabled = false; // 取消

                    break;
                // A posted bill can be reversed but not posted again.
                case OperationStates.OperationBrowse:// 浏览
                    this.HeadRowButton.Enabled = true;//首行
                    this.TopRowButton.Enabled = true;//上行
                    this.DownRowButton.Enabled = true;//下行
                    this.EndRowButton.Enabled = true;//末行

                    this.CheckButton.Enabled = false;//过帐
                    this.AbandonCheckButton.Enabled = true; // 取消

                    break;
            }
            // Runs on every state change, so the IsLookOver column follows the state.
            SetIsLookOver();
        }
        private void ToolStateData() 
        {
            // Decides posting status from the checker field rather than from OperationState,
            // treating the text "null" the same as empty. For example, a checker of "U01" disables
            // Check and enables AbandonCheck.
            if (FindControl(CheckObjectCode).Text.Trim()!="" && FindControl(CheckObjectCode).Text.Trim()!="null")
            {
                this.CheckButton.Enabled = false;//过帐
                this.AbandonCheckButton.Enabled = true; // 取消
            }
            else
            {
                this.CheckButton.Enabled = true;//过帐
                this.AbandonCheckButton.Enabled = false; // 取消
            }
        }
        #endregion
        #region -----------------------------------------------------------------------------操作
        //工具操作集
        #region 浏览操作
        private void BrowseOperation()
        {
            System.Data.DataSet Result = null;
            // QueryOperation runs the server query named by ServerQueryOperationObjectCode; on
            // failure, Result may carry an Exception table.
            if (this.QueryOperation(this.ServerQueryOperationObjectCode, out Result) == true)
            {
                // Fills the form controls from the returned data set.
                this.BillBrowseData(Result, false);
                // Reloads APMoney for the state in force after the fill: editable and empty, or
                // read-only with the bill's bank rows.
                APMoney_StateChange(OperationState);
                // While a copy is being loaded, the posting buttons are left as ToolState set
                // them. Load clears Copy after this first browse.
                if (this.Copy == false)
                {
                    this.ToolStateData();
                }

            }
            else
            {
                // On a failed query in browse state, BillInputControlResume is called to restore
                // the input controls.
                if (this.OperationState == OperationStates.OperationBrowse)
                {
                    this.BillInputControlResume();
                }
                // The server message is taken from the first row of the Exception table.
                if (Result!=null)
                    MessageWindow.Show(Result.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            // Runs on success and on failure, so the state always follows whatever is now in the
            // checker field.
            SetBillState();
        }
        #endregion
        #region 保存操作
        /// <summary>
        /// Posting is a save through ServerCheckOperationObjectCode. The checker code, name and
        /// date are written into their fields before GetBillData, so they travel with the posted
        /// data. If the save fails, they are cleared so the form does not look posted.
        /// </summary>
        private void SaveButtonOperation()
        {
            // Both checks must pass before any field is stamped; either returning false stops the
            // posting with nothing changed.
            if (!this.BillDataValidity()) return;

            //表格输入数据验证
            if(!JudgeGridDataValid()) return;
            
            ((VelveDex.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
            ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckerName")).TextBoxText = StaticVariable.OperationUserName;
            ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();

            System.Data.DataSet Result = null;

            System.Data.DataSet Data = this.GetBillData;
            // A copy is added because a DataTable can belong to only one DataSet. This leaves
            // APMoney's own table unattached.
            Data.Tables.Add(APMoney.DtBankInfo.Copy());
            if (this.SaveOperation(this.ServerCheckOperationObjectCode, Data, out Result))
            {
                // The checker field is now filled, so ToolStateData disables Check and enables
                // AbandonCheck.
                this.OperationState = OperationStates.OperationBrowse;
                this.ToolStateData();
            }
            else
            {
                ((VelveDex.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = string.Empty;
                ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckerName")).TextBoxText = string.Empty;
                ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckDate")).TextBoxText = string.Empty;
                // On failure, the message comes from the first row of the first table of Result.
                MessageWindow.Show(Result.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            
        }
        #endregion
        #region 输入操作
        /// <summary>
        /// The field named by QueryConditionObjectCode holds the loaded bill's key. If it is blank,
        /// only a warning is shown.
        /// </summary>
        private void CheckButtonOperation()   // 过帐
        {
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            else
            {
                this.SaveButtonOperation();
            }
        }
        /// <summary>
        /// Reverses a posting by sending a copy of QueryCondition to the abandon-check server
        /// operation. The copy leaves the form's own condition table untouched.
        /// </summary>
        private void AbandonCheckButtonOperation() // 取消
        {
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            else
            {
                System.Data.DataTable Data;
                Data = this.QueryCondition.Copy();
                System.Data.DataSet Result = null;
                // On success the three checker fields are cleared first. SetBillState then sees an
                // empty checker and switches to input, and ToolStateData re-enables Check.
                if (this.CheckOperation(this.ServerAbandonCheckOperationObjectCode, Data, out Result))
                {
                    ((VelveDex.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = "";
                    ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckerName")).TextBoxText = "";
                    ((VelveDex.Win.UserControl.MyInputText)this.FindControl("CWCheckDate")).TextBoxText = "";
                    this.SetBillState();
                    ToolStateData();
                }
                else
                {
                    // The failure message is read from the Exception table of Result.
                    MessageWindow.Show(Result.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }
            }

        }
        #endregion
        #region 导航操作
        private void HeadRowButtonOperation()   // 首行
        {
            // HeadPage moves to the first record; the form reloads only when it reports a move.
            if (this.HeadPage()) BrowseOperation();
        }

        private void EndRowButtonOperation()    // 末行
        {
            // Same pattern as the first-record button, for the last record.
            if (this.EndPage()) BrowseOperation();

        }
        private void TopRowButtonOperation()    // 上行
        {
            // When TopPage returns false, HeadPage is tried, and its result decides whether the
            // form reloads.
            if (this.TopPage())
                BrowseOperation();
            else
            {
                if (this.HeadPage()) BrowseOperation();
            }
        }
        private void DownRowButtonOperation()    // 下行
        {
            // When DownPage returns false, EndPage is tried instead, mirroring the previous-record
            // button.
            if (this.DownPage())
                BrowseOperation();
            else
            {
                if (this.EndPage()) BrowseOperation();
            }
        }
        #endregion
        #endregion
        #region 工具按钮、窗口事件集合
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Separators carry no Tag and are ignored.
            if (e.Button.Tag == null) return;

            // 判断该按钮是否有权限操作
            if (!this.SecurityOperation(sender, e.Button.Tag.ToString())) return;
            // The cases match the Tag strings set in InitializeComponent. A renamed tag must be
            // changed here and in SecurityOperation.
            switch (e.Button.Tag.ToString())
            {
                case "CheckButton":   // 过帐
                    this.CheckButtonOperation();
                    break;
                case "AbandonCheckButton":  // 反过帐
                    this.AbandonCheckButtonOperation();
                    break;
                case "HeadRowButton":   // 首行
                    this.HeadRowButtonOperation();
                    break;
                case "EndRowButton":    // 末行
                    this.EndRowButtonOperation();
                    break;
                case "TopRowButton":    // 上行
                    this.TopRowButtonOperation();
                    break;
                case "DownRowButton":    // 下行
                    this.DownRowButtonOperation();
                    break;
                case "SysHelpButton":
                    // Help is raised by sending an F1 keystroke to the focused control, not by a
                    // direct call.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    // The form closes only when BillLookOver returns true, that is, when no flags
                    // were toggled or the server accepted them.
                    if (BillLookOver())
                    {
                        this.Close();
                    }
                    break;
                default:
                    break;
            }
        }
        private void Rp_SellExitTransferBill_OperationStateChange(object sender, System.EventArgs e)
        {
            // ToolState sets the buttons from the state alone. In browse state, ToolStateData then
            // sets the posting buttons from the checker field.
            ToolState();
            if (this.OperationState == OperationStates.OperationBrowse)
                ToolStateData();
            // The bank control is reloaded on every state change, so its read-only flag and rows
            // match the state.
            APMoney_StateChange(OperationState);

        }
        private void Rp_SellExitTransferBill_Load(object sender, System.EventArgs e)
        {
            // Buttons are set before any data loads, so a failed browse still leaves a consistent
            // toolbar.
            this.ToolState();
            // A record is fetched on open only in browse state or when opening a copy. Copy is
            // cleared afterwards so later browses update the posting buttons.
            if (this.OperationState == OperationStates.OperationBrowse || this.Copy)
            {
                this.BrowseOperation();
                this.Copy = false;
            }
            // The order matters: columns are hidden, the state is derived from the loaded data,
            // and the report code is chosen last from the final column visibility.
            SetAnchor();
            ParameterSetting();
            SetBillState();
            SetBillReportCode();
        }
        #endregion
        #region 表格事件集合
        /// <summary>
        /// Keeps two pairs of grid cells in step on every cell edit: FactPrice and OutMoney,
        /// through OutQuantity, and OutReProfitRate and OutReProfit, also through OutQuantity. Zero
        /// results are written back as null, so the cell shows blank instead of 0.
        /// </summary>
        private void Rp_SellExitTransferBill_InputGridCellEditChange(object sender, RowChangeEventArgs e)
        {
            VelveDex.Win.UserControl.GridInput gridInput = (VelveDex.Win.UserControl.GridInput)sender;
            decimal Qty = 0;
            decimal Price = 0;
            decimal Money = 0;
            decimal ReProlifitRate = 0;
            decimal ReProlifit = 0;
            //更改单价，重新计算出金额
            if (e.ColumnName == "FactPrice")
            {
                // Blank cells leave the value at 0. Quantity, price and money are each rounded
                // with their own CommonFunction helper.
                if (gridInput[e.Row, "OutQuantity"] != null) Qty = CommonFunction.NumberDeci(decimal.Parse(gridInput[e.Row, "OutQuantity"].ToString()));
                if (gridInput[e.Row, "FactPrice"] != null) Price = CommonFunction.UnitPriceDeci(decimal.Parse(gridInput[e.Row, "FactPrice"].ToString()));
                // Example: quantity 10 and price 2.5 give OutMoney 25.
                Money = CommonFunction.MoneyDeci(Price * Qty);
                if(Money!=0)
                {
                    gridInput[e.Row, "OutMoney"] = Money;
                }
                else
                {
                    gridInput[e.Row, "OutMoney"] = null;
                }
                // A zero price is blanked. The edited price is otherwise left as typed.
                if(Price==0)
                {
                    gridInput[e.Row, "FactPrice"] = null;						
                }
            }
            //金额修改，单价计算
            if (e.ColumnName == "OutMoney")
            {
                if (gridInput[e.Row, "OutQuantity"] != null) Qty = CommonFunction.NumberDeci(decimal.Parse(gridInput[e.Row, "OutQuantity"].ToString()));
                if (gridInput[e.Row, "OutMoney"] != null) Money = CommonFunction.MoneyDeci(decimal.Parse(gridInput[e.Row, "OutMoney"].ToString()));
                // With zero quantity no price can be derived. Price stays 0, and FactPrice is
                // blanked below.
                if (Qty != 0)
                {
                    // Example: money 25 and quantity 4 give FactPrice 6.25, before unit-price
                    // rounding.
                    Price = CommonFunction.UnitPriceDeci(Money / Qty);
                }
                if (Money != 0)
                {
                    // The rounded money is written back into the edited cell.
                    gridInput[e.Row, "OutMoney"] = Money;
                }
                else
                {
                    gridInput[e.Row, "OutMoney"] = null;
                }
                if (Price == 0)
                {
                    gridInput[e.Row, "FactPrice"] = null;
                }
                else
                {
                    gridInput[e.Row, "FactPrice"] = Price;
                }
            }
            //利润率修改，计算利润
            if (e.ColumnName == "OutReProfitRate")
            {
                if (gridInput[e.Row, "OutQuantity"] != null) Qty = CommonFunction.NumberDeci(decimal.Parse(gridInput[e.Row, "OutQuantity"].ToString()));
                // The rate is rounded to four decimals through the format string "###,##0.0000"
                // and parsed back. For example, 0.123456 becomes 0.1235, and 1234.5 becomes
                // "1,234.5000" and then 1234.5.
                if (gridInput[e.Row, "OutReProfitRate"] != null) ReProlifitRate = decimal.Parse(decimal.Parse(gridInput[e.Row, "OutReProfitRate"].ToString()).ToString("###,##0.0000"));

                // The rate is applied per unit of quantity: quantity 10 and rate 1.5 give
                // OutReProfit 15.
                ReProlifit = CommonFunction.MoneyDeci(Qty * ReProlifitRate);
                if (ReProlifit != 0)
                {
                    gridInput[e.Row, "OutReProfit"] = ReProlifit;
                }
                else
                {
                    gridInput[e.Row, "OutReProfit"] = null;
                }
                if (ReProlifitRate == 0)
                {
                    gridInput[e.Row, "OutReProfitRate"] = null;
                }
            }

            //利润修改，利润率计算
            if (e.ColumnName == "OutReProfit")
            {
                // The reverse of the rate edit: the profit is rounded as money, and the rate is
                // derived from it.
                if (gridInput[e.Row, "OutQuantity"] != null) Qty = CommonFunction.NumberDeci(decimal.Parse(gridInput[e.Row, "OutQuantity"].ToString()));
                if (gridInput[e.Row, "OutReProfit"] != null) ReProlifit = CommonFunction.MoneyDeci(decimal.Parse(gridInput[e.Row, "OutReProfit"].ToString()));
                if (Qty != 0)
                {
                    // Example: profit 15 and quantity 10 give OutReProfitRate 1.5. With zero
                    // quantity the rate stays 0 and is blanked.
                    ReProlifitRate = CommonFunction.UnitPriceDeci(ReProlifit / Qty);
                }
                if (ReProlifit != 0)
                {
                    gridInput[e.Row, "OutReProfit"] = ReProlifit;
                }
                else
                {
                    gridInput[e.Row, "OutReProfit"] = null;
                }
                if (ReProlifitRate == 0)
                {
                    gridInput[e.Row, "OutReProfitRate"] = null;
                }
                else
                {
                    gridInput[e.Row, "OutReProfitRate"] = ReProlifitRate;
                }
            }
            
        }
        #endregion
        #region 键盘响应事件
        /// <summary>
        /// Each shortcut needs Ctrl and acts only when the matching toolbar button is enabled, so
        /// the keys follow the toolbar state.
        /// </summary>
        private void Rp_SellExitTransferBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            //快捷键盘操作
            switch (e.KeyCode)
            {
                // Keys.Next is the Page Down key.
                case Keys.Next:   //下页
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (DownRowButton.Enabled)
                        {
                            this.DownRowButtonOperation();
                        }
                    }
                    break;
                // Keys.Prior is the Page Up key.
                case Keys.Prior:   //上页
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (TopRowButton.Enabled)
                        {
                            this.TopRowButtonOperation();
                        }
                    }
                    break;
                case Keys.Home:   //首单
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (HeadRowButton.Enabled)
                        {
                            this.HeadRowButtonOperation();
                        }
                    }
                    break;
                case Keys.End:   //尾单
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
                    {
                        if (EndRowButton.Enabled)
                        {
                            this.EndRowButtonOperation();
                        }
                    }
                    break;
            }

        }
        #endregion

        #region 权限
        /// <summary>
        /// Returns whether the current user may run a toolbar action. Posting and reversal are both
        /// checked against the same right; every other tag, and an empty one, is allowed.
        /// </summary>
        private bool SecurityOperation(object sender, string KeyString)
        {
            if (KeyString.Trim() == "") return true;
            string keyString1 = "Rp_SellExitTransfer_Check";
            switch (KeyString)
            {
                case "CheckButton":
                    return CommonFunction.Security(keyString1);
                case "AbandonCheckButton":
                    return CommonFunction.Security(keyString1);
                default:
                    return true;
            }
        }
        #endregion

        #region 检测
        /// <summary>
        /// SaveButtonOperation calls this after BillDataValidity. A false result stops the posting
        /// before any field is stamped.
        /// </summary>
        private bool JudgeGridDataValid()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            if (_GridInput != null)
            {
            }
            return true;
        }
        #endregion

        #region 额外操作
        /// <summary>
        /// The extra buttons come from the form layout and are recognised by control name. Any
        /// other sender is ignored.
        /// </summary>
        private void Rp_SellExitTransferBill_ButtonClick(object sender, System.EventArgs e)
        {
            VelveDex.Win.UserControl.XPButton _XPButton = sender as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                if (_XPButton.Name == "Collect1Button")
                {
                    CollectButton_Click(1);
                }
                if (_XPButton.Name == "Collect2Button")
                {
                    CollectButton_Click(2);
                }
                if (_XPButton.Name == "Collect3Button")
                {
                    CollectButton_Click(3);
                }
                if (_XPButton.Name == "BoxButton")
                {
                    BoxButton_Click();
                }
                if (_XPButton.Name == "DetailButton")
                {
                    DetailButton_Click();
                }
            }
        }
        /// <summary>
        /// Opens a summary form as a modal dialog, for the loaded bill only. The form gets its own
        /// copy of QueryCondition and starts in browse state.
        /// </summary>
        private void CollectButton_Click(int CollectType)
        {
            if (this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
            {
                MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            else
            {
                // Types other than 1 to 3 keep this instance built with the parameterless
                // constructor.
                Rp_SellExitTransferCollectBill CollectBill = new Rp_SellExitTransferCollectBill();
                switch (CollectType)
                {
                    case 1://批号统计
                        CollectBill = new Rp_SellExitTransferCollectBill("Rp_SellExitTransferCollect1Bill", "Rp_SellExitTransfer_QueryCollect1");
                        break;
                    case 2://权证统计
                        CollectBill = new Rp_SellExitTransferCollectBill("Rp_SellExitTransferCollect2Bill", "Rp_SellExitTransfer_QueryCollect2");
                        break;
                    case 3:
                        CollectBill = new Rp_SellExitTransferCollectBill("Rp_SellExitTransferCollect3Bill", "Rp_SellExitTransfer_QueryCollect3");
                        break;
                }
                if (CollectBill != null)
                {
                    // Copy is false and QueryData is null, so the summary form runs its own query
                    // from the passed condition.
                    CollectBill.Copy = false;
                    CollectBill.QueryCondition = this.QueryCondition.Copy();
                    CollectBill.OperationState = OperationStates.OperationBrowse;
                    CollectBill.QueryData = null;
                    CollectBill.ShowDialog();
                }
            }
        }
        /// <summary>
        /// Toggles the UnitWeight and BoxQuantity columns in both the main grid and the sum grid,
        /// so the two grids stay aligned. If either column is missing from the main grid, nothing
        /// changes.
        /// </summary>
        private void BoxButton_Click()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            if (_GridInput != null)
            {
                if (!_GridInput.Cols.Contains("UnitWeight")) return;
                if (!_GridInput.Cols.Contains("BoxQuantity")) return;
                _GridInput.Cols["UnitWeight"].Visible = !_GridInput.Cols["UnitWeight"].Visible;
                _GridInput.Cols["BoxQuantity"].Visible = !_GridInput.Cols["BoxQuantity"].Visible;
                _GridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible = !_GridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible;
                _GridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !_GridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
                _GridInput.RefreshSumGridAppearance();
            }
            // The report code depends on whether BoxQuantity is visible, so it is recomputed after
            // the toggle.
            SetBillReportCode();
        }
        private void DetailButton_Click()
        {
            // Opens this same form class against the detail server operations, with a copy of the
            // current query condition.
            Rp_SellExitTransferBill billForm = new Rp_SellExitTransferBill("Rp_SellExitTransferDetailBill", "Rp_SellExitTransfer_DetailQueryOne", "Rp_SellExitTransfer_DetailAbandonCheck", "Rp_SellExitTransfer_DetailCheck");
            billForm.Copy = false;
            billForm.QueryCondition = this.QueryCondition.Copy();
            billForm.OperationState = OperationStates.OperationBrowse;
            billForm.QueryData = null;
            billForm.ShowDialog(this);
            // After the modal detail form closes, the bill is reloaded, since its posting state
            // may have changed there.
            BrowseOperation();
        }
        /// <summary>
        /// Picks the report to print. For example, an InputTextStylesCode of
        /// "Rp_SellExitTransferBill" with BoxQuantity visible gives "Rp_SellExitTransferBill_Unit";
        /// otherwise the trimmed code is used as is.
        /// </summary>
        private void SetBillReportCode()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            bool IsUnitShow = false;
            if (_GridInput != null)
            {
                if (_GridInput.Cols.Contains("BoxQuantity") && _GridInput.Cols["BoxQuantity"].Visible)
                {
                    IsUnitShow = true;
                }
            }
            if (IsUnitShow)
            {
                CurrentReportCode = InputTextStylesCode.Trim()+"_Unit";
            }
            if (!IsUnitShow)
            {
                CurrentReportCode = InputTextStylesCode.Trim();
            }
        }
        /// <summary>
        /// Sets how the layout-defined buttons move when the form resizes: summary and detail
        /// buttons stay at the top, and the box button stays at the bottom left. Buttons absent
        /// from the layout are skipped.
        /// </summary>
        private void SetAnchor()
        {
            VelveDex.Win.UserControl.XPButton _XPButton = this.FindControl("Collect1Button") as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                _XPButton.Anchor = AnchorStyles.Top;
            }
            _XPButton = this.FindControl("Collect2Button") as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                _XPButton.Anchor = AnchorStyles.Top;
            }
            _XPButton = this.FindControl("Collect3Button") as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                _XPButton.Anchor = AnchorStyles.Top;
            }
            _XPButton = this.FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                _XPButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            }
            _XPButton = this.FindControl("DetailButton") as VelveDex.Win.UserControl.XPButton;
            if (_XPButton != null)
            {
                _XPButton.Anchor = AnchorStyles.Top;
            }
        }
        /// <summary>
        /// Applies account settings to the grid once, at load. A value of "0" hides the listed
        /// profit columns in both grids, and any other value leaves their visibility unchanged.
        /// </summary>
        private void ParameterSetting()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            if (_GridInput != null)
            {
                string IsViewProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
                if (IsViewProfit == "0")
                {
                    if (_GridInput.Cols.Contains("OutReProfit"))
                    {
                        _GridInput.Cols["OutReProfit"].Visible = false;
                    }
                    if (_GridInput.Cols.Contains("OutReProfitRate"))
                    {
                        _GridInput.Cols["OutReProfitRate"].Visible = false;
                    }
                    if (_GridInput.Sum_FlexGrid.Cols.Contains("OutReProfit"))
                    {
                        _GridInput.Sum_FlexGrid.Cols["OutReProfit"].Visible = false;
                    }
                    if (_GridInput.Sum_FlexGrid.Cols.Contains("OutReProfitRate"))
                    {
                        _GridInput.Sum_FlexGrid.Cols["OutReProfitRate"].Visible = false;
                    }
                }
                string IsViewBaseReCost = StaticVariable.GetAccInformation("Gy_InReProfit");
                if (IsViewBaseReCost == "0")
                {
                    if (_GridInput.Cols.Contains("InReProfit"))
                    {
                        _GridInput.Cols["InReProfit"].Visible = false;
                    }
                    if (_GridInput.Cols.Contains("InReProfitRate"))
                    {
                        _GridInput.Cols["InReProfitRate"].Visible = false;
                    }
                    if (_GridInput.Sum_FlexGrid.Cols.Contains("InReProfit"))
                    {
                        _GridInput.Sum_FlexGrid.Cols["InReProfit"].Visible = false;
                    }
                    if (_GridInput.Sum_FlexGrid.Cols.Contains("InReProfitRate"))
                    {
                        _GridInput.Sum_FlexGrid.Cols["InReProfitRate"].Visible = false;
                    }
                }

                // The IsLookOver click handler is attached only when the setting is "1" and the
                // column exists. Load calls this method once, so the handler is attached once.
                string IsLookOverView = StaticVariable.GetAccInformation("Gy_LookOverView");
                if (IsLookOverView == "1")
                {
                    if (_GridInput.Cols.Contains("IsLookOver"))
                    {
                        _GridInput.Click += new EventHandler(_GridInput_Click);
                    }
                }

            }
        }
        /// <summary>
        /// Derives the state from the CWChecker field and assigns it only when it differs. An
        /// unposted bill, empty or "null", becomes input and has its row amounts recomputed; a
        /// posted bill becomes browse.
        /// </summary>
        private void SetBillState()
        {
            VelveDex.Win.UserControl.MyInputText _MyInputText = this.FindControl("CWChecker") as VelveDex.Win.UserControl.MyInputText;
            if (_MyInputText != null)
            {
                if (_MyInputText.Text.Trim() == ""||_MyInputText.Text.Trim()=="null")
                {
                    if(OperationState!=OperationStates.OperationInput)
                        OperationState = OperationStates.OperationInput;
                    // The amounts are recomputed only for an unposted bill; a posted bill keeps
                    // its stored values.
                    RefreshMoney();
                }
                else
                {
                    if(OperationState!=OperationStates.OperationBrowse)
                        OperationState = OperationStates.OperationBrowse;
                }
            }
        }
        /// <summary>
        /// Recomputes OutMoney from FactPrice and OutReProfit from OutReProfitRate for every data
        /// row. Only these two directions are applied here, and zeros are written as null, as in
        /// the edit handler.
        /// </summary>
        private void RefreshMoney()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            if (_GridInput != null)
            {
                decimal Qty = 0;
                decimal Price = 0;
                decimal Money = 0;
                decimal ReProlifitRate = 0;
                decimal ReProlifit = 0;
                // Data rows start after the fixed rows. Example: with 1 fixed row and 3 available
                // rows, j runs over rows 1, 2 and 3.
                for (int i = _GridInput.AvailabilityDataRows + _GridInput.Rows.Fixed, j = _GridInput.Rows.Fixed; j < i; j++)
                {
                    // The values are reset on each row, so a blank cell reads as 0 instead of the
                    // previous row's value.
                    Qty = 0;
                    Price = 0;
                    Money = 0;
                    ReProlifitRate = 0;
                    ReProlifit = 0;
                    if (_GridInput[j, "OutQuantity"] != null) Qty = CommonFunction.NumberDeci(decimal.Parse(_GridInput[j, "OutQuantity"].ToString()));
                    if (_GridInput[j, "FactPrice"] != null) Price = CommonFunction.UnitPriceDeci(decimal.Parse(_GridInput[j, "FactPrice"].ToString()));
                    // Here the rate is rounded with NumberDeci, not with the four-decimal format
                    // used when the rate is edited.
                    if (_GridInput[j, "OutReProfitRate"] != null) ReProlifitRate = CommonFunction.NumberDeci(decimal.Parse(_GridInput[j, "OutReProfitRate"].ToString()));

                    Money = CommonFunction.MoneyDeci(Price * Qty);
                    ReProlifit = CommonFunction.MoneyDeci(ReProlifitRate * Qty);

                    if (Money != 0)
                    {
                        _GridInput[j, "OutMoney"] = Money;
                    }
                    else
                    {
                        _GridInput[j, "OutMoney"] = null;
                    }

                    if (ReProlifit != 0)
                    {
                        _GridInput[j, "OutReProfit"] = ReProlifit;
                    }
                    else
                    {
                        _GridInput[j, "OutReProfit"] = null;
                    }
                }
            }
        }

        /// <summary>
        /// APMoney is editable and loaded with an empty bank template in the no-operation and input
        /// states. In browse state it is read-only and holds the bill's own bank rows, or the empty
        /// template when no bill key is present.
        /// </summary>
        private void APMoney_StateChange(int iBillState)
        {
            if (iBillState == OperationStates.OperationNULL)
            {
                APMoney.IsReadOnly = false;
                QueryEmptyBankInfo();
            }
            else if (iBillState == OperationStates.OperationInput)
            {
                APMoney.IsReadOnly = false;
                QueryEmptyBankInfo();
            }
            else
            {
                APMoney.IsReadOnly = true;
                string inOutMainID = FindControl(this.QueryConditionObjectCode).Text.Trim();
                if (inOutMainID != "")
                {
                    QueryBankInfo(inOutMainID);
                }
                else
                {
                    QueryEmptyBankInfo();
                }
            }
        }
        /// <summary>
        /// Fetches an empty BankInfo table from the server to serve as APMoney's input template.
        /// </summary>
        private void QueryEmptyBankInfo()
        {
            VelveDex.Win.Common.QueryParameter param = new VelveDex.Win.Common.QueryParameter();
            System.Data.DataSet result = null;
            if (base.PublicServerOperation("Gy_Bank_QueryEmptyBankInfo", param, out result))
            {
                if (result.Tables.Contains("BankInfo"))
                {
                    // The table is copied because result is disposed at the end of this method.
                    System.Data.DataTable dt = result.Tables["BankInfo"].Copy();
                    APMoney.DtBankInfo = dt;
                }
            }
            else
            {
                MessageWindow.Show(result.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            // Both objects are released whether the query succeeded or failed.
            if (result != null) result.Dispose();
            if (param != null) param.Dispose();
        }
        private void QueryBankInfo(string sQueryParameter)
        {
            VelveDex.Win.Common.QueryParameter param = new VelveDex.Win.Common.QueryParameter();
            // The parameter row is a name/value pair keyed by InOutMainID, matching the bill key
            // field.
            param.Rows.Add(new object[] { "InOutMainID", sQueryParameter });

            System.Data.DataSet result = null;
            if (base.PublicServerOperation("Gy_Bank_QueryBankInfo", param, out result))
            {
                if (result.Tables.Contains("BankInfo"))
                {
                    // A copy again, so APMoney keeps its rows after result is disposed.
                    System.Data.DataTable dt = result.Tables["BankInfo"].Copy();
                    APMoney.DtBankInfo = dt;
                }
            }
            else
            {
                MessageWindow.Show(result.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }

            if (result!=null) result.Dispose();
            if (param!=null) param.Dispose();
        }

        /// <summary>
        /// Shows the IsLookOver column in both grids only when the account setting is "1" and the
        /// form is in browse state. In all other cases the column is hidden.
        /// </summary>
        private void SetIsLookOver()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            if (_GridInput != null)
            {
                string IsLookOverView = StaticVariable.GetAccInformation("Gy_LookOverView");
                if (IsLookOverView == "1" && OperationState==OperationStates.OperationBrowse)
                {
                    if (_GridInput.Cols.Contains("IsLookOver"))
                    {
                        _GridInput.Cols["IsLookOver"].Visible = true;
                        _GridInput.Sum_FlexGrid.Cols["IsLookOver"].Visible = true;
                    }
                }
                else
                {
                    if (_GridInput.Cols.Contains("IsLookOver"))
                    {
                        _GridInput.Cols["IsLookOver"].Visible = false;
                        _GridInput.Sum_FlexGrid.Cols["IsLookOver"].Visible = false;
                    }
                }
            }

        }
        private void _GridInput_Click(object sender, System.EventArgs e)
        {
            if (sender is VelveDex.Win.UserControl.GridInput)
            {
                VelveDex.Win.UserControl.GridInput _GridInput = sender as VelveDex.Win.UserControl.GridInput;
                // Ignores the click when the grid has no data rows or the last fixed row is
                // selected.
                if (_GridInput.Rows.Count == _GridInput.Rows.Fixed || _GridInput.Row == (_GridInput.Rows.Fixed - 1)) return;
                // Node rows are not data rows and cannot be flagged.
                if (_GridInput.Rows[_GridInput.Row].IsNode) return;
                //编辑选中行
                if (_GridInput.Cols[_GridInput.Col].Name == "IsLookOver")
                {
                    // A null or false cell becomes true, and a true cell becomes false. Any toggle
                    // marks the bill for saving on exit.
                    if (_GridInput[_GridInput.Row, "IsLookOver"] == null || !bool.Parse(_GridInput[_GridInput.Row, "IsLookOver"].ToString()))
                    {
                        _GridInput[_GridInput.Row, "IsLookOver"] = true;
                    }
                    else
                    {
                        _GridInput[_GridInput.Row, "IsLookOver"] = false;
                    }
                    IsBillLookOver = true;
                }
            }
        }
        /// <summary>
        /// Returns whether the form may close. If no flag was toggled, it returns true at once.
        /// Otherwise it sends one row per data row with its InOutMainID, InOutSubID and a "1"/"0"
        /// flag, and returns true only when the server accepts them.
        /// </summary>
        private bool BillLookOver()
        {
            if (!IsBillLookOver)return true;
            
            bool IsLookOverSuccess = false;
            VelveDex.Win.UserControl.GridInput _GridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
            // Without all three columns there is nothing to send, and the form may close.
            if (_GridInput != null && _GridInput.Cols.Contains("InOutMainID") && _GridInput.Cols.Contains("InOutSubID") && _GridInput.Cols.Contains("IsLookOver"))
            {
                System.Data.DataTable LookOverData = new System.Data.DataTable("LookOverData");
                LookOverData.Columns.Add("InOutMainID");
                LookOverData.Columns.Add("InOutSubID");
                LookOverData.Columns.Add("IsLookOver");

                string sInOutMainID = string.Empty;
                string sInOutSubID = string.Empty;
                string sIsLookOver = string.Empty;
                // Example: 1 fixed row and 2 available rows give iRows 3, so grid rows 1 and 2 are
                // sent.
                int iRows = _GridInput.AvailabilityDataRows + _GridInput.Rows.Fixed;
                for (int i = _GridInput.Rows.Fixed; i < iRows; i++)
	            {
                    sInOutMainID = string.Empty;
                    sInOutSubID = string.Empty;
                    sIsLookOver = string.Empty;
                    // A row missing either ID is still sent, with both IDs as empty strings.
                    if (_GridInput[i, "InOutMainID"]!=null && _GridInput[i, "InOutMainID"].ToString().Trim()!="" && _GridInput[i, "InOutSubID"] != null && _GridInput[i, "InOutSubID"].ToString().Trim() != "")
                    {
                        sInOutMainID = _GridInput[i, "InOutMainID"].ToString().Trim();
                        sInOutSubID = _GridInput[i, "InOutSubID"].ToString().Trim();
                    }
                    
                    // A blank flag counts as "0".
                    if (_GridInput[i, "IsLookOver"]==null || !bool.Parse(_GridInput[i, "IsLookOver"].ToString()))
                    {
                        sIsLookOver = "0";
                    }
                    else
                    {
                        sIsLookOver = "1";
                    }
                    LookOverData.Rows.Add(new object[] { sInOutMainID, sInOutSubID, sIsLookOver });
	            }

                System.Data.DataSet Result = null;
                if (base.PublicServerOperation("Rp_DueToFromCheckInfo_BillLookOver", LookOverData, out Result))
                {
                    IsLookOverSuccess = true;
                }
                else
                {
                    // On failure the server message is shown, and false keeps the form open.
                    VelveDex.Win.Common.MessageWindow.Show(Result.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
                }

                if (Result != null) Result.Dispose();

                return IsLookOverSuccess;
            }
            else
            {
                return true;
            }
        }

        #endregion
    }
}
