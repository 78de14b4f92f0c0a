/*
 * A bill-entry form that builds on FrmBill: it configures the base form's object codes, adds Help
 * and Exit toolbar buttons, and wires the Load and ButtonClick events. On load it may first fill
 * the bill from a server query, then hides some controls, hides price and money columns when an
 * account parameter says so, and finally picks the report code from the BoxQuantity column's
 * visibility. BoxButton toggles the packing columns and then recomputes the report code, so the
 * report always follows what the grid shows.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;

using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using C1.Win.C1FlexGrid;

namespace VelveDex.Client.Kf
{
    public class Kf_TempBill : FrmBill
    {

        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;

        private System.ComponentModel.IContainer components = null;

        public Kf_TempBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
        {
            // Both codes are stored for later use: ServerQueryOperationObjectCode drives
            // BrowseOperation, and InputTextStylesCode is the base of the report code, which is
            // trimmed, so a null value would throw on load.
            this.InputTextStylesCode = inputTextStylesCode;
            this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
            InitializeComponent();
        }

        /// <summary>
        /// Releases the designer container only on an explicit dispose, then lets the base form
        /// release its own resources.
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

        /// <summary>
        /// Help is added before Exit on the inherited toolbar, and each button's Tag must match a
        /// case label in toolBarBase_ButtonClick or its click does nothing.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_TempBill));
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] { this.SysHelpButton, this.ExitButton });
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
            // Kf_TempBill
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "InOutCode";
            this.BillIdNumberCode = "1020";
            this.BillIDObjectCode = "InOutMainID";
            this.CheckObjectCode = "Checker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.Name = "Kf_TempBill";
            this.QueryConditionObjectCode = "InOutMainID";
            this.Text = "FrmBill---新增";
            this.ButtonClick += new System.EventHandler(this.Kf_TempBill_ButtonClick);
            this.Load += new System.EventHandler(this.Kf_TempBill_Load);
        }

        /// <summary>
        /// Runs the server query. On success the returned DataSet is shown with BillBrowseData. On
        /// failure, a form in new-row state has its input controls restored, and the message from
        /// the first row of the Exception table is shown only when a DataSet came back, so a null
        /// result fails silently.
        /// </summary>
        private void BrowseOperation()
        {
            System.Data.DataSet dst;

            if (QueryOperation(this.ServerQueryOperationObjectCode, out dst))
            {
                BillBrowseData(dst, false);
            }
            else
            {
                if (this.OperationState == ModuleDefine.Operation_NewDataRowState)
                {
                    BillInputControlResume();
                }
                if (dst != null)
                    MessageWindow.Show(dst.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons without a Tag are ignored, and unknown tags fall through the switch with no
            // action.
            if (e.Button.Tag == null)
                return;
            switch (e.Button.Tag.ToString())
            {
                case "SysHelpButton":
                    // Help is raised as a simulated F1 keystroke, so it goes to whatever handles
                    // F1 on the form rather than being opened here.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
            }
        }

        #region control event
        private void Kf_TempBill_Load(object sender, System.EventArgs e)
        {
            // The bill is loaded when OperationState is 2 or the Copy flag is set, and Copy is
            // cleared so the flag triggers only one browse.
            if ((this.OperationState == 2) || this.Copy)
            {
                this.BrowseOperation();
                this.Copy = false;
            }
            this.SetAnchor();
            ParameterSetting();
            // The report code is set last, after the column settings above, so it reflects the
            // grid's final state.
            SetBillReportCode();

        }

        private void Kf_TempBill_ButtonClick(object sender, System.EventArgs e)
        {
            // Only an XPButton named BoxButton is handled, and any other sender is ignored.
            XPButton xpButton = sender as XPButton;
            if (xpButton != null)
            {
                if (xpButton.Name == "BoxButton")
                {
                    BoxButton_Click();
                }
            }
        }

        #region Private Function

        /// <summary>
        /// Each of UnitWeight and BoxQuantity is flipped on its own in both the main grid and the
        /// sum grid, so columns that start out of step stay out of step. The report code is
        /// recomputed even when no grid is found.
        /// </summary>
        private void BoxButton_Click()
        {
            GridInput gridInputBase = this.FindControl(this.GridInputName) as GridInput;
            if (gridInputBase != null)
            {
                // 显示/隐藏列
                if (gridInputBase.Cols.Contains("UnitWeight"))
                {
                    gridInputBase.Cols["UnitWeight"].Visible = !gridInputBase.Cols["UnitWeight"].Visible;
                }
                if (gridInputBase.Cols.Contains("BoxQuantity"))
                {
                    gridInputBase.Cols["BoxQuantity"].Visible = !gridInputBase.Cols["BoxQuantity"].Visible;
                }

                if (gridInputBase.Sum_FlexGrid.Cols.Contains("UnitWeight"))
                {
                    gridInputBase.Sum_FlexGrid.Cols["UnitWeight"].Visible = !gridInputBase.Sum_FlexGrid.Cols["UnitWeight"].Visible;
                }
                if (gridInputBase.Sum_FlexGrid.Cols.Contains("BoxQuantity"))
                {
                    gridInputBase.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !gridInputBase.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
                }

                //刷新
                gridInputBase.RefreshSumGridAppearance();
            }
            SetBillReportCode();
        }

        /// <summary>
        /// For example, an InputTextStylesCode of "KF01 " gives "KF01_Unit" when the main grid's
        /// BoxQuantity column exists and is visible, and "KF01" otherwise, including when the grid
        /// or column is missing.
        /// </summary>
        private void SetBillReportCode()
        {
            GridInput gridInputBase = this.FindControl(this.GridInputName) as GridInput;
            bool visible_flag = false;
            if (gridInputBase != null)
            {
                if (gridInputBase.Cols.Contains("BoxQuantity") && gridInputBase.Cols["BoxQuantity"].Visible)
                {
                    visible_flag = true;
                }
            }
            if (visible_flag)
            {
                //如果该列可见，则显示包装规格
                this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
            }
            if (!visible_flag)
            {
                this.CurrentReportCode = this.InputTextStylesCode.Trim();
            }
        }

        /// <summary>
        /// Hides Collect1Button, Collect2Button and the IsCopyRow check box, and anchors BoxButton
        /// to the bottom-left so it keeps its place when the form resizes. Each control is skipped
        /// if it is absent or of another type.
        /// </summary>
        private void SetAnchor()
        {
            XPButton xpButton;
            InputCheckBox inputCheckBox;

            xpButton = this.FindControl("Collect1Button") as XPButton;
            if (xpButton != null)
            {
                xpButton.Visible = false;
            }
            xpButton = this.FindControl("Collect2Button") as XPButton;
            if (xpButton != null)
            {
                xpButton.Visible = false;
            }

            xpButton = this.FindControl("BoxButton") as XPButton;
            if (xpButton != null)
            {
                xpButton.Anchor = (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
            }

            inputCheckBox = this.FindControl("IsCopyRow") as InputCheckBox;
            if (inputCheckBox != null)
            {
                inputCheckBox.Visible = false;
            }
        }

        private void ParameterSetting()
        {
            string gy_accParameter_PriceViewFlag;
            gy_accParameter_PriceViewFlag = StaticVariable.GetAccInformation("Gy_PriceView");       
            // Only the exact value "0" hides FactPrice, InMoney, OutMoney and CostPrice in both
            // grids. Any other value, including null, leaves their visibility unchanged and does
            // not re-show them.
            if (gy_accParameter_PriceViewFlag == "0")
            {
                GridInput gridInputBase = this.FindControl(this.GridInputName) as GridInput;
                if (gridInputBase != null)
                {
                    if (gridInputBase.Cols.Contains("FactPrice"))
                    {
                        gridInputBase.Cols["FactPrice"].Visible = false;
                    }
                    if (gridInputBase.Sum_FlexGrid.Cols.Contains("FactPrice"))
                    {
                        gridInputBase.Sum_FlexGrid.Cols["FactPrice"].Visible = false;
                    }
                    if (gridInputBase.Cols.Contains("InMoney"))
                    {
                        gridInputBase.Cols["InMoney"].Visible = false;
                    }
                    if (gridInputBase.Sum_FlexGrid.Cols.Contains("InMoney"))
                    {
                        gridInputBase.Sum_FlexGrid.Cols["InMoney"].Visible = false;
                    }
                    if (gridInputBase.Cols.Contains("OutMoney"))
                    {
                        gridInputBase.Cols["OutMoney"].Visible = false;
                    }
                    if (gridInputBase.Sum_FlexGrid.Cols.Contains("OutMoney"))
                    {
                        gridInputBase.Sum_FlexGrid.Cols["OutMoney"].Visible = false;
                    }
                    if (gridInputBase.Cols.Contains("CostPrice"))
                    {
                        gridInputBase.Cols["CostPrice"].Visible = false;
                    }
                    if (gridInputBase.Sum_FlexGrid.Cols.Contains("CostPrice"))
                    {
                        gridInputBase.Sum_FlexGrid.Cols["CostPrice"].Visible = false;
                    }
                    // The sum grid is refreshed so its appearance catches up with the columns just
                    // hidden.
                    gridInputBase.RefreshSumGridAppearance();
                }
            }
        }
        #endregion
        #endregion

    }
}
