/*
 * Defines a bill form on the FrmBill base, configured by the style code and server query code
 * given to its constructors. On load, Browse state or a pending copy triggers a server query that
 * fills the form, and the three bank-info money controls are then prepared for the operation
 * state. Load then hides or re-anchors buttons, picks the print report code from whether the
 * BoxQuantity grid column is visible, and hides discount columns according to account parameters.
 * The related-bill button opens another instance of this same form in Browse state, keyed by the
 * related bill's main ID. The box button toggles the box columns and then recomputes the report
 * code.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Common;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 暂存单
	/// </summary>
	public class Rp_TempBill : VelveDex.Win.Frm.FrmBill
	{
		/// <summary>
		/// Toolbar buttons built in InitializeComponent; toolBarBase_ButtonClick dispatches on
		/// their Tag strings, not on these fields.
		/// </summary>
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		/// <summary>
		/// The three money controls sit on panelControl1 but are created with Visible false, and
		/// MoneyBankInfo_StateChange skips any control that is still hidden.
		/// </summary>
		private VelveDex.Win.UserControl.XtraBankInfoControl APMoney;
		private VelveDex.Win.UserControl.XtraBankInfoControl ARMoney;
		private VelveDex.Win.UserControl.XtraBankInfoControl CloseMoney;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Stores the style code, which later selects the report code and the bank query branch,
		/// and the server query code that BrowseOperation sends.
		/// </summary>
		public Rp_TempBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
		{
			this.InputTextStylesCode = inputTextStylesCode;	
			this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// These field codes are assigned after InitializeComponent because the designer code sets
		/// BillCodeObjectCode, BillIdNumberCode, QueryConditionObjectCode and BillIDObjectCode to
		/// fixed values, which would overwrite earlier assignments. The billID argument is used for
		/// both the query condition code and the ID code.
		/// </summary>
		public Rp_TempBill(string inputTextStylesCode, string serverQueryOperationObjectCode, string billCode, string billNumber, string billID)
		{
			this.InputTextStylesCode = inputTextStylesCode;	
			this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();

			this.BillCodeObjectCode = billCode;
			this.BillIdNumberCode = billNumber;
			this.QueryConditionObjectCode = billID;
			this.BillIDObjectCode = billID;
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Only the designer container is disposed here, and only on explicit disposal; the
			// base cleanup runs in both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_TempBill));
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.APMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
			this.ARMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
			this.CloseMoney = new VelveDex.Win.UserControl.XtraBankInfoControl();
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
			this.panelControl1.Controls.Add(this.CloseMoney);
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
			// CloseMoney
			// 
			this.CloseMoney.Anchor = System.Windows.Forms.AnchorStyles.Top;
			this.CloseMoney.EditValue = new decimal(new int[] {
																  0,
																  0,
																  0,
																  0});
			this.CloseMoney.IsReadOnly = false;
			this.CloseMoney.Location = new System.Drawing.Point(288, 240);
			this.CloseMoney.Name = "CloseMoney";
			this.CloseMoney.Size = new System.Drawing.Size(96, 23);
			this.CloseMoney.TabIndex = 5;
			this.CloseMoney.Visible = false;
			// 
			// Rp_TempBill
			// 
			this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1020";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.LookAndFeel.SkinName = "DevExpress Style";
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = true;
			this.LookAndFeel.UseWindowsXPTheme = false;
			this.Name = "Rp_TempBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.Text = "FrmBill---新增";
			this.ButtonClick += new System.EventHandler(this.Rp_TempBill_ButtonClick);
			this.Load += new System.EventHandler(this.Rp_TempBill_Load);
			((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
			this.panelControl1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 执行查询操作
		/// </summary>
		private void  BrowseOperation()
		{
			//定义数据集
			System.Data.DataSet myDs = null;

			//提交查询请求
			if(this.QueryOperation(this.ServerQueryOperationObjectCode, out myDs))
			{
				//显示数据
				this.BillBrowseData(myDs, false );
				// Runs only after a successful query, so the bank controls are prepared for the
				// state the data was shown in.
				MoneyBankInfo_StateChange(this.OperationState);
			}
			else
			{
				//恢复控件初态
				if (this.OperationState == OperationStateType.Browse )this.BillInputControlResume();
				// The error text is read from the first row of the Exception table of the returned
				// dataset; when myDs is null no message is shown.
				if( myDs!= null )MessageWindow.Show( myDs.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// 工具条回调事件
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag are ignored, and dispatch is by the Tag string, so a Tag that
			// matches no case does nothing.
			if( e.Button.Tag == null ) return;
			switch(e.Button.Tag.ToString())
			{
				case("SysHelpButton"):  //系统在线帮助
					// Sends an F1 keystroke instead of opening help directly, so the form's F1
					// handling does the work.
					SendKeys.Send("{F1}");
					break;
				case("ExitButton"):     //退出
					this.Close();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 窗体装载事件
		/// </summary>
		private void Rp_TempBill_Load(object sender, System.EventArgs e)
		{
			// Data is loaded only in Browse state or when Copy is set; Copy is reset afterwards,
			// and a new bill skips the query.
			if (this.OperationState == OperationStateType.Browse ||				//浏览状态
				this.Copy)				//复制状态
			{
				BrowseOperation();
				this.Copy = false;
			}
			// SetBillReportCode reads BoxQuantity visibility here; ParameterSetting, which runs
			// after it, hides only discount columns, so it does not change that choice.
			SetAnchor();
			SetBillReportCode();
			ParameterSetting();
		}

		/// <summary>
		/// 设置按钮anchor属性，防止缩放窗体时按钮错位
		/// </summary>
		private void  SetAnchor()
		{
			// Each button is looked up by name and hidden only if it exists and is an XPButton;
			// the as-cast and null check skip a missing or differently typed control instead of
			// throwing.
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
			button = this.FindControl("Collect4Button") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Visible = false;
			}
			button = this.FindControl("Collect5Button") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Visible = false;
			}
			button = this.FindControl("HangButton") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Visible = false;
			}
			button = this.FindControl("DueButton") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Visible = false;
			}
			button = this.FindControl("CloseButton") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Visible = false;
			}

			#region
			//藏外箱相关
			button = this.FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				// BoxButton stays visible but follows the bottom-left corner on resize, while
				// DscButton is anchored to the top only.
				button.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			}
			#endregion
			#region
			//关联单据
			button = this.FindControl("DscButton") as VelveDex.Win.UserControl.XPButton;
			if (button != null)
			{
				button.Anchor = System.Windows.Forms.AnchorStyles.Top;
			}
			#endregion

			// The IsCopyRow checkbox is hidden the same way and skipped when absent.
			VelveDex.Win.UserControl.InputCheckBox inputCheck = this.FindControl("IsCopyRow") as VelveDex.Win.UserControl.InputCheckBox;
			if (inputCheck != null)
			{
				inputCheck.Visible = false;
			}
		}

		/// <summary>
		/// 单击事件
		/// </summary>
		private void Rp_TempBill_ButtonClick(object sender, System.EventArgs e)
		{
			// The cast expects every ButtonClick sender to be an XPButton; this switch uses the
			// control Name, unlike the toolbar handler, which uses Tag.
			VelveDex.Win.UserControl.XPButton tmp = (VelveDex.Win.UserControl.XPButton)sender;
			switch(tmp.Name)	
			{
				case("DscButton"):	//关联单据
					VelveDex.Win.UserControl.MyInputText DscBillCode = (VelveDex.Win.UserControl.MyInputText)this.FindControl("DscBillCode");
					VelveDex.Win.UserControl.MyInputText InOutMainID = (VelveDex.Win.UserControl.MyInputText)this.FindControl("InOutMainID");
					
					// Both DscBillCode and InOutMainID must hold a value; each counts as missing
					// when null, blank, or the text NULL in any case. For example " null " trims
					// and upper-cases to NULL, so the warning is shown.
					if ((DscBillCode.Text == null || DscBillCode.Text.Trim().ToUpper().Equals("NULL") || DscBillCode.Text.Trim().Equals("")) || 
						(InOutMainID.Text == null || InOutMainID.Text.Trim().ToUpper().Equals("NULL") || InOutMainID.Text.Trim().Equals("")))
					{
						VelveDex.Win.Common.MessageWindow.Show("没有关联单据", VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Warning);
						return;
					}
					string billCode = DscBillCode.Text;
					string billMainID = InOutMainID.Text;
					// One row pairs the field name InOutMainID with this bill's InOutMainID value;
					// it becomes the child form's query condition.
					QueryParameter myQueryCondition = new QueryParameter("QueryCondition");
					myQueryCondition.Rows.Add(new object[] { "InOutMainID",billMainID });
					Rp_TempBill tempBill;
					// Each recognised DscBillCode value opens a new instance of this form with a
					// matching detail style and query code. The child is put in Browse state with
					// Copy false, so its Load runs BrowseOperation against the condition; any
					// other code opens nothing and shows no message.
					switch(billCode)
					{
						case("1020"):
							tempBill = new Rp_TempBill("RP_StockInTransferDetailBill", "RP_StockInTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							// ShowDialog blocks until the related bill is closed, so this form
							// waits for it.
							tempBill.ShowDialog();
							break;
						case("1021"):
							tempBill = new Rp_TempBill("RP_StockExitTransferDetailBill", "RP_StockExitTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							tempBill.ShowDialog();
							break;
						case("1030"):
							tempBill = new Rp_TempBill("RP_SellOutTransferDetailBill", "RP_SellOutTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							tempBill.ShowDialog();
							break;
						case("1031"):
							tempBill = new Rp_TempBill("RP_SellExitTransferDetailBill", "RP_SellExitTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							tempBill.ShowDialog();
							break;
						case("1040"):
							tempBill = new Rp_TempBill("RP_OtherInTransferDetailBill", "RP_OtherInTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							tempBill.ShowDialog();
							break;
						case("1041"):
							tempBill = new Rp_TempBill("RP_OtherOutTransferDetailBill", "RP_OtherOutTransfer_DetailQueryOne");
							tempBill.Copy = false;
							tempBill.QueryCondition = myQueryCondition.Copy();
							myQueryCondition.Dispose();
							tempBill.OperationState = OperationStateType.Browse;
							tempBill.QueryData = null;
							tempBill.ShowDialog();
							break;
					}
					break;
				case("BoxButton"):	//外箱按钮事件
					// Toggles the box columns and then recomputes the report code, which depends
					// on their visibility.
					BoxButton_Click();
					break;
			}
		}

		/// <summary>
		/// 显示或隐藏外箱相关列
		/// </summary>
		private void BoxButton_Click()
		{
			// The grid is found by GridInputName; if it is absent, nothing is toggled but the
			// report code is still recomputed.
			VelveDex.Win.UserControl.GridInput gridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if (gridInput != null)
			{
				//显示或隐藏 规格
				if (gridInput.Cols.Contains("UnitWeight"))
				{
					// Each column's visibility is flipped on its own, so two clicks return every
					// column to where it was; a column missing from the grid is skipped.
					gridInput.Cols["UnitWeight"].Visible = !gridInput.Cols["UnitWeight"].Visible;
				}
				//显示或隐藏 装箱数
				if (gridInput.Cols.Contains("BoxQuantity"))
				{
					gridInput.Cols["BoxQuantity"].Visible = !gridInput.Cols["BoxQuantity"].Visible;
				}

				//显示或隐藏 规格
				if (gridInput.Sum_FlexGrid.Cols.Contains("UnitWeight"))
				{
					// The summary grid's matching columns are flipped the same way, then
					// RefreshSumGridAppearance is called so the summary grid reflects the change.
					gridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible = !gridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible;
				}
				//显示或隐藏 装箱数
				if (gridInput.Sum_FlexGrid.Cols.Contains("BoxQuantity"))
				{
					gridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !gridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
				}
				gridInput.RefreshSumGridAppearance();
			}
			SetBillReportCode();
		}


		/// <summary>
		/// 根据单据是不是藏外箱，来决定打印的格式变量
		/// </summary>
		private void SetBillReportCode()
		{
			// Only the main grid decides: if BoxQuantity exists and is visible, the trimmed style
			// code gets an _Unit suffix, and a missing grid counts as hidden. For example
			// "RP_StockInTransferDetailBill " becomes RP_StockInTransferDetailBill_Unit with the
			// column shown, and RP_StockInTransferDetailBill without it.
			VelveDex.Win.UserControl.GridInput gridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			bool flag = false;
			if (gridInput != null)
			{
				if (gridInput.Cols.Contains("BoxQuantity") && gridInput.Cols["BoxQuantity"].Visible)
				{
					flag = true;
				}
			}
			if (flag)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
			}
			if (!flag)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim();
			}
		}


		/// <summary>
		/// Discount columns are hidden when an account parameter reads exactly "0"; any other value
		/// leaves them unchanged. Outbound and inbound settings are checked separately, each in
		/// both the main and summary grids.
		/// </summary>
		private void ParameterSetting()
		{
			VelveDex.Win.UserControl.GridInput gridInput = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if (gridInput != null)
			{
				//折让管理  出库折让参数设置
				string Gy_OutReProfitString = StaticVariable.GetAccInformation("Gy_OutReProfit");
				if (Gy_OutReProfitString == "0")
				{
					if (gridInput.Cols.Contains("OutReProfit"))
					{
						gridInput.Cols["OutReProfit"].Visible = false;
					}
					if (gridInput.Cols.Contains("OutReProfitRate"))
					{
						gridInput.Cols["OutReProfitRate"].Visible = false;
					}

					if (gridInput.Sum_FlexGrid.Cols.Contains("OutReProfit"))
					{
						gridInput.Sum_FlexGrid.Cols["OutReProfit"].Visible = false;
					}
					if (gridInput.Sum_FlexGrid.Cols.Contains("OutReProfitRate"))
					{
						gridInput.Sum_FlexGrid.Cols["OutReProfitRate"].Visible = false;
					}
				}

				//折让管理  入库折让参数设置
				string Gy_InReProfitString = StaticVariable.GetAccInformation("Gy_InReProfit");
				if (Gy_InReProfitString == "0")
				{
					if (gridInput.Cols.Contains("InReProfit"))
					{
						gridInput.Cols["InReProfit"].Visible = false;
					}
					if (gridInput.Cols.Contains("InReProfitRate"))
					{
						gridInput.Cols["InReProfitRate"].Visible = false;
					}

					if (gridInput.Sum_FlexGrid.Cols.Contains("InReProfit"))
					{
						gridInput.Sum_FlexGrid.Cols["InReProfit"].Visible = false;
					}
					if (gridInput.Sum_FlexGrid.Cols.Contains("InReProfitRate"))
					{
						gridInput.Sum_FlexGrid.Cols["InReProfitRate"].Visible = false;
					}
				}
			}
		}  



		/// <summary>
		/// Add and Modify make each visible control editable and fill it from the empty bank-info
		/// query. Every other state, Browse included, makes it read-only and loads the bill's own
		/// bank info, so visibility must be set before this runs.
		/// </summary>
		private void MoneyBankInfo_StateChange(int iBillState)
		{
			if (iBillState == OperationStateType.Add)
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
				if (this.CloseMoney.Visible)
				{
					this.CloseMoney.IsReadOnly = false;
					this.QueryEmptyBankInfo(this.CloseMoney);
				}
			}
			else if (iBillState == OperationStateType.Modify)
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
				if (this.CloseMoney.Visible)
				{
					this.CloseMoney.IsReadOnly = false;
					this.QueryEmptyBankInfo(this.CloseMoney);
				}
			}
			else //其他状态都为非新增状态 浏览状态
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
				if (this.CloseMoney.Visible)
				{
					this.CloseMoney.IsReadOnly = true;
					this.QueryBankInfo(this.CloseMoney);
				}
			}
		}

		/// <summary>
		/// 新增时查询银行信息
		/// </summary>
		/// <param name="_MoneyBankInfo"></param>
		private void QueryEmptyBankInfo( VelveDex.Win.UserControl.XtraBankInfoControl _MoneyBankInfo)
		{
			//自定义检索表
			QueryParameter myQueryParam = new QueryParameter();
			// The call runs with an empty parameter table; a returned BankInfo table is copied
			// with DataTable.Copy before the control gets it, so disposing the result below does
			// not take the control's data with it.
			System.Data.DataSet myDsResult = null;
			if (this.PublicServerOperation("Gy_Bank_QueryEmptyBankInfo", myQueryParam, out myDsResult))
			{
				if (myDsResult.Tables.Contains("BankInfo"))
				{
					System.Data.DataTable dtBankInfo = myDsResult.Tables["BankInfo"].Copy();
					_MoneyBankInfo.DtBankInfo = dtBankInfo;
				}
			}
			else
			{
				
				// On failure the text comes from the first row of the Exception table in the
				// returned dataset.
				VelveDex.Win.Common.MessageWindow.Show(myDsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// The result and the parameter table are both disposed whether or not the call
			// succeeded.
			if( myDsResult!=null)myDsResult.Dispose();
			if( myQueryParam!= null ) myQueryParam.Dispose();
		}

		/// <summary>
		/// 查询银行信息
		/// </summary>
		/// <param name="_MoneyBankInfo"></param>
		private void QueryBankInfo( VelveDex.Win.UserControl.XtraBankInfoControl _MoneyBankInfo)
		{
			// All four values start empty, so a style code not matched below leaves joinBillID
			// empty and the method returns without querying.
			string joinBillID = string.Empty;
			string joinBillIDCode = string.Empty;
			string InValueMemberString = string.Empty;
			string operationCode = string.Empty;
			// The style code is trimmed and every "Rp_S" is rewritten to "RP_S", so
			// "Rp_SellOutTransferDetailBill" matches RP_SellOutTransferDetailBill; the other Rp_
			// codes are compared as they are.
			switch(this.InputTextStylesCode.Trim().Replace("Rp_S", "RP_S"))
            {
                // Transfer detail bills look up bank info by InOutMainID with an InParameter
                // table; payment, gathering, due-to and due-from bills use CloseBillID or
                // NeedBillID with a QueryCondition table and their own operation codes.
                case "RP_SellExitTransferDetailBill":
                case "RP_SellOutTransferDetailBill":
                case "RP_StockExitTransferDetailBill":
                case "RP_StockInTransferDetailBill":
                    // The FindControl result is used directly, so the named control must exist on
                    // the form for these styles.
                    joinBillID = this.FindControl("InOutMainID").Text.Trim();
                    joinBillIDCode = "InOutMainID";
                    InValueMemberString = "InParameter";
                    operationCode = "Gy_Bank_QueryBankInfo";
                    break;
                case "Rp_PaymentBill":
                    joinBillID = this.FindControl("CloseBillID").Text.Trim();
                    joinBillIDCode = "CloseBillID";
                    InValueMemberString = "QueryCondition";
                    operationCode = "Gy_Bank_PaymentQueryBankInfo";
                    break;
                case "Rp_GatheringBill":
                    joinBillID = this.FindControl("CloseBillID").Text.Trim();
                    joinBillIDCode = "CloseBillID";
                    InValueMemberString = "QueryCondition";
                    operationCode = "Gy_Bank_GatheringQueryBankInfo";
                    break;
                case "Rp_DueToBill":
                    joinBillID = this.FindControl("NeedBillID").Text.Trim();
                    joinBillIDCode = "NeedBillID";
                    InValueMemberString = "QueryCondition";
                    operationCode = "Gy_Bank_DueToQueryBankInfo";
                    break;
                case "Rp_DueFromBill":
                    joinBillID = this.FindControl("NeedBillID").Text.Trim();
                    joinBillIDCode = "NeedBillID";
                    InValueMemberString = "QueryCondition";
                    operationCode = "Gy_Bank_DueFromQueryBankInfo";
                    break;
            }
            // An empty ID, from an unmatched style or a blank field, skips the server call and
            // leaves the control's current bank table in place.
            if (joinBillID == "") return;			

			// The table name comes from the matched branch, and the table holds a single row of
			// field name and value.
			QueryParameter myQueryParam = new QueryParameter(InValueMemberString); 
			myQueryParam.Rows.Add(new object[] { joinBillIDCode, joinBillID });

			System.Data.DataSet myDsResult = null;
			if (this.PublicServerOperation(operationCode, myQueryParam, out myDsResult))
			{
				if (myDsResult.Tables.Contains("BankInfo"))
				{
					System.Data.DataTable dtBankInfo = myDsResult.Tables["BankInfo"].Copy();
					_MoneyBankInfo.DtBankInfo = dtBankInfo;
				}
			}
			else
			{
				
				VelveDex.Win.Common.MessageWindow.Show(myDsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			if( myDsResult!=null)myDsResult.Dispose();
			if( myQueryParam!= null ) myQueryParam.Dispose();
		}
	}
}
