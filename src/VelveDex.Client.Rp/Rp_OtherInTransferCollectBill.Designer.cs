namespace VelveDex.Client.Rp
{
    /// <summary>
    /// Rp_OtherInTransferCollectBill 的摘要说明。
    /// </summary>
    public class Rp_OtherInTransferCollectBill : VelveDex.Win.Frm.FrmBill
    {
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public Rp_OtherInTransferCollectBill()
        {
            InitializeComponent();
        }

        public Rp_OtherInTransferCollectBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
        {
            InitializeComponent();
            this.InputTextStylesCode = inputTextStylesCode;
            this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
        }
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_OtherInTransferCollectBill));
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.ButtonSize = new System.Drawing.Size(27, 26);
            this.toolBarBase.Name = "toolBarBase";
            this.toolBarBase.Size = new System.Drawing.Size(678, 43);
            this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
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
            // Rp_OtherInTransferCollectBill
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "InOutCode";
            this.BillIdNumberCode = "1030";
            this.BillIDObjectCode = "InOutMainID";
            this.CheckObjectCode = "Checker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.Name = "Rp_OtherInTransferCollectBill";
            this.QueryConditionObjectCode = "InOutMainID";
            this.Text = "FrmBill---新增";
            this.ButtonClick += new System.EventHandler(this.Rp_OtherInTransferCollectBill_ButtonClick);
            this.Load += new System.EventHandler(this.Rp_OtherInTransferCollectBill_Load);
        }

        /// <summary>
        /// 浏览方式打开数据表
        /// </summary>
        private void BrowseOperation()
        {
            System.Data.DataSet queryResultsInformation;

            if (QueryOperation(this.ServerQueryOperationObjectCode, out queryResultsInformation))
            {
                BillBrowseData(queryResultsInformation);
            }
            else
            {
                if (this.OperationState == BillOperationConstant.OperationState.Browse)
                {
                    BillInputControlResume();
                }
                if (queryResultsInformation != null) VelveDex.Win.Common.MessageWindow.Show(queryResultsInformation.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        #endregion

        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            string ButtonTag;

            if (e.Button.Tag == null) return;

            ButtonTag = e.Button.Tag.ToString();
            switch (ButtonTag)
            {
                case "SysHelpButton":
                    {
                        System.Windows.Forms.SendKeys.Send("{F1}");
                        break;
                    }
                case "ExitButton":
                    {
                        Close();
                        break;
                    }
            }
        }

        private void Rp_OtherInTransferCollectBill_Load(object sender, System.EventArgs e)
        {
            if (this.OperationState == BillOperationConstant.OperationState.Browse || this.Copy)
            {
                BrowseOperation();
                this.Copy = false;
            }

            //锚定设置
            SetAnchor();
        }
        /// <summary>
        /// 工具按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rp_OtherInTransferCollectBill_ButtonClick(object sender, System.EventArgs e)
        {
            VelveDex.Win.UserControl.XPButton cXPButton = sender as VelveDex.Win.UserControl.XPButton;
            if(cXPButton != null)
            {
                if(cXPButton.Name == "BoxButton")
                {
                    BoxButton_Click();
                }
            }
        }
        private void BoxButton_Click()
        {
            VelveDex.Win.UserControl.GridInput _GridInput = FindControl(GridInputName) as VelveDex.Win.UserControl.GridInput;
            if(_GridInput != null)
            {
                if(_GridInput.Cols.Contains("UnitWeight"))
                {
                    _GridInput.Cols["UnitWeight"].Visible = !_GridInput.Cols["UnitWeight"].Visible;
                }
                if (_GridInput.Cols.Contains("BoxQuantity"))
                {
                    _GridInput.Cols["BoxQuantity"].Visible = !_GridInput.Cols["BoxQuantity"].Visible;
                }
                if (_GridInput.Cols.Contains("BoxQuantity1"))
                {
                    _GridInput.Cols["BoxQuantity1"].Visible = !_GridInput.Cols["BoxQuantity1"].Visible;
                }
                if (_GridInput.Cols.Contains("BoxQuantity2"))
                {
                    _GridInput.Cols["BoxQuantity2"].Visible = !_GridInput.Cols["BoxQuantity2"].Visible;
                }
            }
        }
        /// <summary>
        /// 锚定设置
        /// </summary>
        private void SetAnchor()
        {
            VelveDex.Win.UserControl.XPButton _BoxButton = FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
            if(_BoxButton !=null)
            {
                _BoxButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            }
        }
    }
}
