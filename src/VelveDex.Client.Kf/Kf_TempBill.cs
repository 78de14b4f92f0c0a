/*
 * Bill form built on FrmBill whose constructor stores a style code and a server query operation
 * code that later steps read. On load, in Browse state or when Copy is set, it queries the bill
 * from the server, hands the result to BillBrowseData and refreshes the two bank-info controls;
 * Copy is then cleared so it acts on one load only. Load then hides several base-form controls,
 * hides profit columns according to account parameters, and chooses the report code. The box
 * button toggles weight and box-quantity columns in the detail grid and its sum grid and
 * recomputes the report code, because that code depends on whether BoxQuantity is shown. Toolbar
 * buttons are dispatched by their Tag strings.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;


namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 执行某个具体客户端操作前的数据准备(页面初始化时的参数设置)，并执行该操作
	/// </summary>
    public class Kf_TempBill : FrmBill
    {
        private ToolBarButton ExitButton;
        private ToolBarButton SysHelpButton;
        /// <summary>
        /// 必须的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Both bank-info controls are created hidden, and MoneyBankInfo_StateChange acts on each
        /// one only while it is visible.
        /// </summary>
        private VelveDex.Win.UserControl.XtraBankInfoControl APMoney;
        private VelveDex.Win.UserControl.XtraBankInfoControl ARMoney;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="inputTextStylesCode"></param>
        /// <param name="serverQueryOperationObjectCode"></param>
        public Kf_TempBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
        {
            // SetBillReportCode trims this style code to build CurrentReportCode, so it is
            // expected to be non-null by the time the form loads.
            this.InputTextStylesCode = inputTextStylesCode;
            this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }


        #region Windows 窗体设计器生成的代码



        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_TempBill));
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.APMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
            this.ARMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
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
                                                                                            this.SysHelpButton,
                                                                                            this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(678, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
            // 
            // panelControl1
            // 
            this.panelControl1.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
            this.panelControl1.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
            this.panelControl1.Appearance.BorderColor = System.Drawing.Color.Silver;
            this.panelControl1.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.panelControl1.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.panelControl1.Appearance.Options.UseBackColor = true;
            this.panelControl1.Appearance.Options.UseBorderColor = true;
            this.panelControl1.Appearance.Options.UseFont = true;
            this.panelControl1.Controls.Add(this.APMoney);
            this.panelControl1.Controls.Add(this.ARMoney);
            this.panelControl1.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
            this.panelControl1.LookAndFeel.UseDefaultLookAndFeel = true;
            this.panelControl1.LookAndFeel.UseWindowsXPTheme = false;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(680, 403);
            // 
            // ExitButton
            // 
            this.ExitButton.ImageIndex = 13;
            this.ExitButton.Tag = "ExitButton";
            this.ExitButton.Text = "退出";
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
            this.APMoney.Location = new System.Drawing.Point(368, 198);
            this.APMoney.Name = "APMoney";
            this.APMoney.Size = new System.Drawing.Size(96, 23);
            this.APMoney.TabIndex = 4;
            this.APMoney.Visible = false;
            // 
            // ARMoney
            // 
            this.ARMoney.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.ARMoney.EditValue = new decimal(new int[] {
                                                               0,
                                                               0,
                                                               0,
                                                               0});
            this.ARMoney.IsReadOnly = false;
            this.ARMoney.Location = new System.Drawing.Point(216, 182);
            this.ARMoney.Name = "ARMoney";
            this.ARMoney.Size = new System.Drawing.Size(96, 23);
            this.ARMoney.TabIndex = 3;
            this.ARMoney.Visible = false;
            // 
            // Kf_TempBill
            // 
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "InOutCode";
            this.BillIDObjectCode = "InOutMainID";
            this.BillIdNumberCode = "1020";
            this.CheckObjectCode = "CWChecker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.LookAndFeel.SkinName = "DevExpress Style";
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = true;
            this.LookAndFeel.UseWindowsXPTheme = false;
            this.Name = "Kf_TempBill";
            this.QueryConditionObjectCode = "InOutMainID";
            this.Text = "FrmBill---新增";
            this.ButtonClick += new System.EventHandler(this.Kf_TempBill_ButtonClick);
            this.Load += new System.EventHandler(this.Kf_TempBill_Load);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// 主表浏览操作
        /// </summary>
        private void BrowseOperation()
        {
            // Starts null; the failure path checks it before reading the Exception table, so a
            // query that returns no dataset shows no message.
            DataSet OperationDataSet = null;

            //执行查询操作
            if (this.QueryOperation(this.ServerQueryOperationObjectCode, out OperationDataSet))
            {
                //解析数据集设置为浏览状态
                this.BillBrowseData(OperationDataSet, false);
                // 银行信息发生变化
                this.MoneyBankInfo_StateChange(this.OperationState);
            }
            else
            {
                //若操作方式当前是添加时则恢复到初始设置
                if (this.OperationState == StaticVariable.OperationState.Browse)
                {
                    // Only in Browse state does a failed query reset the bill inputs; in other
                    // states whatever was entered stays in place.
                    this.BillInputControlResume();
                }

                //若Exception表存在说明执行服务器操作失败则显示出错误消息并返回
                if (OperationDataSet != null)
                    MessageWindow.Show(OperationDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                        StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }




        /// <summary>
        /// 快捷图标按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons without a Tag are ignored; matching is on the Tag strings set in
            // InitializeComponent, not on the visible text.
            if (e.Button.Tag == null)
                return;

            switch (e.Button.Tag.ToString())
            {
                case "SysHelpButton"://帮助
                    // Raises an F1 keystroke in the active application so the help opens the same
                    // way as pressing the key.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton"://退出
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// 执行页面加载时程序
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Kf_TempBill_Load(object sender, EventArgs e)
        {
            if ((this.OperationState == StaticVariable.OperationState.Browse) || this.Copy)
            {
                this.BrowseOperation();		//主表浏览操作()
                // Cleared after the browse so a later load of the same form does not repeat the
                // copy query.
                this.Copy = false;
            }

            // Runs on every load, whatever the state, so the hidden and anchored controls look the
            // same in add, update and browse modes.
            SetAnchor();

            // 根据参数设置返厂利润字段
            ParameterSetting();

            // 设置当前开窗的POS单据编码值
            SetBillReportCode();
        }



        /// <summary>
        /// 页面按钮响应事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Kf_TempBill_ButtonClick(object sender, EventArgs e)
        {
            // Only XPButton senders named "BoxButton" are handled; any other button raising
            // ButtonClick falls through with no effect.
            XPButton xpButton = sender as XPButton;
            if (xpButton != null)
            {
                if (xpButton.Name == "BoxButton")
                {
                    this.BoxButton_Click();
                }
            }
        }




        /// <summary>
        /// 箱装按钮处理事件
        /// </summary>
        private void BoxButton_Click()
        {
            // 是否在物料明细GridInput中录入了箱装信息
            Win.UserControl.GridInput gridInput = (Win.UserControl.GridInput)this.FindControl(this.GridInputName);
            if (gridInput != null)
            {
                // Each column is flipped on its own and only if it exists; UnitWeight and
                // BoxQuantity stay in step only when they begin with the same visibility, e.g.
                // both hidden become both shown.
                if (gridInput.Cols.Contains("UnitWeight"))
                {
                    gridInput.Cols["UnitWeight"].Visible = !gridInput.Cols["UnitWeight"].Visible;
                }
                if (gridInput.Cols.Contains("BoxQuantity"))
                {
                    gridInput.Cols["BoxQuantity"].Visible = !gridInput.Cols["BoxQuantity"].Visible;
                }

                // The sum grid gets the same toggles so its columns stay aligned with the detail
                // grid above it.
                if (gridInput.Sum_FlexGrid.Cols.Contains("UnitWeight"))
                {
                    gridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible = !gridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible;
                }
                if (gridInput.Sum_FlexGrid.Cols.Contains("BoxQuantity"))
                {
                    gridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !gridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
                }

                // Called after all four toggles so the sum grid's layout reflects the new column
                // visibility.
                gridInput.RefreshSumGridAppearance();
            }

            // 设置当前开窗的POS单据编码值
            SetBillReportCode();
        }

        /// <summary>
        /// 设置当前开窗的POS单据编码值
        /// </summary>
        private void SetBillReportCode()
        {
            Win.UserControl.GridInput gridInput = (Win.UserControl.GridInput)this.FindControl(this.GridInputName);

            // Only BoxQuantity's visibility decides the result; the UnitWeight column is not
            // consulted.
            bool boolUnitWeight = false;
            if (gridInput != null)
            {
                // 是否录入了箱装信息
                if (gridInput.Cols.Contains("BoxQuantity") && gridInput.Cols["BoxQuantity"].Visible)
                {
                    boolUnitWeight = true;
                }
            }

            // 录入箱装信息
            if (boolUnitWeight == true)
            {
                // With style code "ABC " the box layout yields "ABC_Unit"; the plain layout below
                // yields "ABC". Exactly one of the two branches runs, so CurrentReportCode is
                // always overwritten.
                this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
            }

            // 没有录入箱装信息
            if (boolUnitWeight == false)
            {
                this.CurrentReportCode = this.InputTextStylesCode.Trim();
            }
        }

        /// <summary>
        /// 设置控件锚点值
        /// </summary>
        private void SetAnchor()
        {
            // Each control is looked up by name and left alone when absent; the three collect
            // buttons are hidden and BoxButton is anchored to the bottom-left corner so it stays
            // there when the form is resized.
            VelveDex.Win.UserControl.XPButton button = this.FindControl("Collect1Button") as VelveDex.Win.UserControl.XPButton;
            if (button != null)
            {
                button.Visible = false;
            }
            button = this.FindControl("Collect2Button") as VelveDex.Win.UserControl.XPButton;
            if (button != null)
            {
                button.Visible = false;
            }
            button = this.FindControl("Collect3Button") as VelveDex.Win.UserControl.XPButton;
            if (button != null)
            {
                button.Visible = false;
            }
            button = this.FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
            if (button != null)
            {
                button.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left));
            }

            // IsCopyRow is hidden on every load regardless of operation state.
            VelveDex.Win.UserControl.InputCheckBox inputCheckBox = this.FindControl("IsCopyRow") as VelveDex.Win.UserControl.InputCheckBox;
            if (inputCheckBox != null)
            {
                inputCheckBox.Visible = false;
            }
        }


        /// <summary>
        /// 参数设置
        /// </summary>
        private void ParameterSetting()
        {
            Win.UserControl.GridInput gridInput = (Win.UserControl.GridInput)this.FindControl(this.GridInputName);

            if (gridInput != null)
            {
                // 入库参数：有无退货利润
                string sInFlag = StaticVariable.GetAccInformation("Gy_InReProfit");
                // Columns are hidden only when the value is exactly "0"; any other value,
                // including an empty one, leaves them as the grid already has them. Nothing here
                // makes a column visible again.
                if (sInFlag == "0")
                {
                    if (gridInput.Cols.Contains("InReProfit"))
                    {
                        gridInput.Cols["InReProfit"].Visible = false;
                    }

                    if (gridInput.Cols.Contains("InReProfitRate"))
                    {
                        gridInput.Cols["InReProfitRate"].Visible = false;
                    }
                }

                // 出库参数：有无退货利润
                string sOutFlag = StaticVariable.GetAccInformation("Gy_OutReProfit");
                // Same rule as the in-side parameter, applied independently to the out-side
                // columns.
                if (sOutFlag == "0")
                {
                    if (gridInput.Cols.Contains("OutReProfit"))
                    {
                        gridInput.Cols["OutReProfit"].Visible = false;
                    }

                    if (gridInput.Cols.Contains("OutReProfitRate"))
                    {
                        gridInput.Cols["OutReProfitRate"].Visible = false;
                    }
                }
            }

        }


        /// <summary>
        /// 银行信息发生变化
        /// </summary>
        private void MoneyBankInfo_StateChange(int iBillState)
        {
            // The Add and Updade branches do the same thing: the controls become editable and
            // receive an empty bank-info set. Every other state makes them read-only and loads the
            // bill's stored bank info.
            if (iBillState == StaticVariable.OperationState.Add)
            {
                if (this.ARMoney.Visible)
                {
                    this.ARMoney.IsReadOnly = false;
                    this.QueryEmptyBankInfo(this.ARMoney);
                }
                if (this.APMoney.Visible)
                {
                    this.APMoney.IsReadOnly = false;
                    this.QueryEmptyBankInfo(this.APMoney);
                }
            }
            else if (iBillState == StaticVariable.OperationState.Updade)
            {
                if (this.ARMoney.Visible)
                {
                    this.ARMoney.IsReadOnly = false;
                    this.QueryEmptyBankInfo(this.ARMoney);
                }
                if (this.APMoney.Visible)
                {
                    this.APMoney.IsReadOnly = false;
                    this.QueryEmptyBankInfo(this.APMoney);
                }
            }
            else
            {
                if (this.ARMoney.Visible)
                {
                    this.ARMoney.IsReadOnly = true;
                    this.QueryBankInfo(this.ARMoney);
                }
                if (this.APMoney.Visible)
                {
                    this.APMoney.IsReadOnly = true;
                    this.QueryBankInfo(this.APMoney);
                }
            }
        }

        /// <summary>
        /// 查询空的银行信息集
        /// </summary>
        private void QueryEmptyBankInfo(VelveDex.Win.UserControl.XtraBankInfoControl _MoneyBankInfo)
        {
            // Sent with no rows, so the server returns the bank-info structure without data for
            // this bill.
            QueryParameter queryResultParameter = new QueryParameter();

            DataSet QueryResultDataSet = null;
            if (this.PublicServerOperation("Gy_Bank_QueryEmptyBankInfo", queryResultParameter, out QueryResultDataSet))
            {
                if (QueryResultDataSet.Tables.Contains("BankInfo"))
                {
                    // A copy of the table is kept, so the control's data is independent of the
                    // result set disposed below. If the result lacks "BankInfo", the control keeps
                    // its previous table.
                    _MoneyBankInfo.DtBankInfo = QueryResultDataSet.Tables["BankInfo"].Copy();
                }
            }
            else
            {
                MessageWindow.Show(QueryResultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                        StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Both objects are disposed whether the server call succeeded or failed.
            if (QueryResultDataSet != null) QueryResultDataSet.Dispose();
            if (queryResultParameter != null) queryResultParameter.Dispose();
        }

        /// <summary>
        /// 查询银行信息
        /// </summary>
        private void QueryBankInfo(VelveDex.Win.UserControl.XtraBankInfoControl _MoneyBankInfo)
        {
            // The bill ID is read from the control named by QueryConditionObjectCode
            // ("InOutMainID" in InitializeComponent); an empty ID makes no server call and leaves
            // the control's data unchanged.
            string strQueryCondition = this.FindControl(this.QueryConditionObjectCode).Text.Trim();
            if (strQueryCondition == "")
            {
                return;
            }

            QueryParameter qcValueParameter = new QueryParameter();
            // One row pairs the parameter name with the trimmed bill ID.
            qcValueParameter.Rows.Add(new object[] {"InOutMainID" ,strQueryCondition});

            DataSet QueryResultDataSet = null;
            if (this.PublicServerOperation("Gy_Bank_QueryBankInfo", qcValueParameter, out QueryResultDataSet))
            {
                if (QueryResultDataSet.Tables.Contains("BankInfo"))
                {
                    _MoneyBankInfo.DtBankInfo = QueryResultDataSet.Tables["BankInfo"].Copy();
                }
            }
            else
            {
                MessageWindow.Show(QueryResultDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                        StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            if (QueryResultDataSet != null) QueryResultDataSet.Dispose();
            if (qcValueParameter != null) qcValueParameter.Dispose();
        }

    }
}
