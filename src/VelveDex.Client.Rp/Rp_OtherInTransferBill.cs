/*
 * A WinForms bill form, built on FrmBill, that shows one "other in transfer" bill, posts it or
 * cancels the posting through named server operations, and moves between bills. The text of the
 * CWChecker control decides the posted state. SetBillState sets OperationState to Modify when that
 * text is blank and to Browse otherwise. ToolState then enables buttons by state, and
 * ToolStateData refines the post and cancel buttons from the same text. Load runs ToolState, an
 * optional browse, anchoring, column hiding, SetBillState and report-code selection in that order.
 * Grid edits keep price, quantity and money consistent, and keep profit rate, quantity and profit
 * consistent.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// Rp_OtherInTransferBill 的摘要说明。
	/// </summary>
	public class Rp_OtherInTransferBill : VelveDex.Win.Frm.FrmBill
	{
		#region 属性
		/// <summary>
		/// Tool bar buttons. toolBarButton1 and toolBarButton2 are separators with no Tag. Each
		/// other button's Tag string is the key that toolBarBase_ButtonClick and SecurityOperation
		/// switch on.
		/// </summary>
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.ToolBarButton HeadRowButton;
		private System.Windows.Forms.ToolBarButton TopRowButton;
		private System.Windows.Forms.ToolBarButton DownRowButton;
		private System.Windows.Forms.ToolBarButton EndRowButton;
		private System.Windows.Forms.ToolBarButton toolBarButton2;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton AbandonCheckButton;
		private System.Windows.Forms.ToolBarButton CheckButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		/// <summary>
		/// Disposed in Dispose when not null. InitializeComponent never assigns it, so it stays
		/// null unless something else sets it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		#endregion		
		
		#region 构造函数
		/// <summary>
		/// Keeps the style code and the three server operation codes that InitializeComponent
		/// assigns.
		/// </summary>
		public Rp_OtherInTransferBill()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		
		/// <summary>
		/// Lets the same form run with other codes, as DetailButton_Click does. The assignments
		/// come after InitializeComponent so they override the designer values set there.
		/// </summary>
		public Rp_OtherInTransferBill(string inputTextStylesCode,
		                              string serverQueryOperationObjectCode,
		                              string serverAbandonCheckOperationObjectCode,
		                              string serverCheckOperationObjectCode)
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
			
			base.InputTextStylesCode = inputTextStylesCode;
			base.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
			base.ServerAbandonCheckOperationObjectCode = serverAbandonCheckOperationObjectCode;
			base.ServerCheckOperationObjectCode = serverCheckOperationObjectCode;
		}
		#endregion
		
		#region 清理资源
		/// <summary>
		/// Releases the component container only on explicit disposal, then lets FrmBill release
		/// its own resources.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region InitializeComponent
		/// <summary>
		/// The AddRange order sets the left-to-right toolbar order. CheckObjectCode names the
		/// CWChecker control whose text marks the bill as posted. QueryConditionObjectCode names
		/// the InOutMainID control, and an empty value there means no bill is loaded.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_OtherInTransferBill));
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
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// toolBarBase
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
			// AbandonCheckButton
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "取消";
			// CheckButton
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "过帐";
			// SysHelpButton
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// Rp_OtherInTransferBill
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1030";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "CWChecker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Rp_OtherInTransferBill";
			this.Name = "Rp_OtherInTransferBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.ServerAbandonCheckOperationObjectCode = "Rp_OtherInTransfer_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Rp_OtherInTransfer_Check";
			this.ServerQueryOperationObjectCode = "Rp_OtherInTransfer_QueryOne";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Rp_OtherInTransferBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_OtherInTransferBill_KeyDown);
			this.ButtonClick += new System.EventHandler(this.Rp_OtherInTransferBill_ButtonClick);
			this.OperationStateChange += new System.EventHandler(this.Rp_OtherInTransferBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Rp_OtherInTransferBill_Load);
		}
		#endregion

		#region 过程
		/// <summary>
		/// ToolState：过程,根据单据状态确定工具栏按钮是否可用
		/// </summary>
		private void ToolState()
		{
			// Add disables navigation, posting and cancelling. Modify enables navigation and
			// posting. Browse enables navigation and cancelling. Any other state leaves the
			// buttons as they are.
			switch(OperationState) 
			{
				case OperationStateType.Add :
					HeadRowButton.Enabled = false;
					TopRowButton.Enabled = false;
					DownRowButton.Enabled = false;
					EndRowButton.Enabled = false;
					CheckButton.Enabled = false;
					AbandonCheckButton.Enabled = false;
					break;
				case OperationStateType.Modify :
					HeadRowButton.Enabled = true;
					TopRowButton.Enabled = true;
					DownRowButton.Enabled = true;
					EndRowButton.Enabled = true;
					CheckButton.Enabled = true;
					AbandonCheckButton.Enabled = false;
					break;
				case OperationStateType.Browse :
					HeadRowButton.Enabled = true;
					TopRowButton.Enabled = true;
					DownRowButton.Enabled = true;
					EndRowButton.Enabled = true;
					CheckButton.Enabled = false;
					AbandonCheckButton.Enabled = true;
					break;
			}
		}
		
		/// <summary>
		/// ToolStateData：过程,根据数据控制工具栏按钮状态
		/// </summary>
		private void ToolStateData()
		{
			// The bill counts as posted when the checker text, trimmed, is neither empty nor the
			// literal "null". SetBillState applies the same test.
			if(FindControl(CheckObjectCode).Text.Trim() != "" && FindControl(CheckObjectCode).Text.Trim() != "null") 
			{
				CheckButton.Enabled = false;
				AbandonCheckButton.Enabled = true;
			}		
			else 
			{
				CheckButton.Enabled = true;
				AbandonCheckButton.Enabled = false;
			}
		}
		
		/// <summary>
		/// BrowseOperation：过程,单据浏览
		/// </summary>
		private void BrowseOperation()
		{
			DataSet myDataSet;
			// On failure while browsing, the input controls are restored, and the first row of the
			// returned "Exception" table is shown if any data set came back.
			if(!QueryOperation(ServerQueryOperationObjectCode,out myDataSet)) 
			{
				if(OperationState == OperationStateType.Browse)
				{
					BillInputControlResume();
				}
				if(myDataSet != null) MessageWindow.Show(myDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
			}
			else
			{
				BillBrowseData(myDataSet,false);				
				// Skipped for a copied bill, so its post and cancel buttons follow ToolState
				// alone.
				if(Copy == false) ToolStateData();
			}
			// Runs on both paths, so OperationState always follows the checker text of whatever is
			// now displayed.
			SetBillState();
		}
		
		/// <summary>
		/// SaveButtonOperation：过程,记帐单击事件操作
		/// </summary>
		private void SaveButtonOperation()
		{
			// Either validation failing stops posting before any field is filled in.
			if(BillDataValidity() != true) return;
			if(JudgeGridDataValid() != true) return;
			((MyInputText)FindControl(base.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
			((MyInputText)FindControl("CWCheckerName")).TextBoxText = StaticVariable.OperationUserName;
			((MyInputText)FindControl("CWCheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();
			
			// The checker code, name and date are written before GetBillData is read, so the
			// posted data carries them. On failure they are blanked again so the form does not
			// look posted. The error text there comes from the first table, not the "Exception"
			// table.
			DataSet myDataSet;
			DataSet myBillDataSet = this.GetBillData;
			if(SaveOperation(base.ServerCheckOperationObjectCode,myBillDataSet,out myDataSet)) 
			{
				// After a successful post the form moves to Browse and the buttons switch to allow
				// cancelling only.
				OperationState = OperationStateType.Browse;
				ToolStateData();
			}
			else{
				((MyInputText)FindControl(base.CheckObjectCode)).TextBoxText = string.Empty;
				((MyInputText)FindControl("CWCheckerName")).TextBoxText = string.Empty;
				((MyInputText)FindControl("CWCheckDate")).TextBoxText = string.Empty;
				MessageWindow.Show(myDataSet.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		
		/// <summary>
		/// CheckButtonOperation：过程,记帐按钮操作
		/// </summary>
		private void CheckButtonOperation()
		{
			// An empty bill ID means nothing is loaded, so posting is refused with a message.
			if(base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") 
			{
				VelveDex.Win.Common.MessageWindow.Show("当前无可操作的单据！",VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
			}
			else
			{
				SaveButtonOperation();
			}
		}
		
		/// <summary>
		/// AbandonCheckButtonOperation:过程,取消记帐按钮操作
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			if(base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") 
			{
				VelveDex.Win.Common.MessageWindow.Show("当前无可操作的单据！",VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
				return;
			}
			
			// The abandon-check call gets a copy of QueryCondition, so it does not receive the
			// form's own table.
			DataTable myQueryCondition = base.QueryCondition.Copy();
			DataSet myDataSet;
			// On success the three checker fields are blanked. SetBillState then finds empty
			// checker text and moves the state to Modify, and ToolStateData re-enables posting.
			if(CheckOperation(base.ServerAbandonCheckOperationObjectCode, myQueryCondition ,out myDataSet))
			{
				((MyInputText)base.FindControl(base.CheckObjectCode)).TextBoxText = "";
				((MyInputText)base.FindControl("CWCheckerName")).TextBoxText = "";
				((MyInputText)base.FindControl("CWCheckDate")).TextBoxText = "";
				SetBillState();
				ToolStateData();
			}
			else
			{
				VelveDex.Win.Common.MessageWindow.Show(myDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
				return;
			}
		}
		
		/// <summary>
		/// HeadRowButtonOperation：过程，定位首张
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// HeadPage returns whether the position changed, and the bill is reloaded only then.
			if(base.HeadPage()) BrowseOperation();			
		}
		
		/// <summary>
		/// EndRowButtonOperation：过程，定位末张
		/// </summary>
		private void EndRowButtonOperation()
		{
			if(base.EndPage()) BrowseOperation();
		}

		/// <summary>
		/// TopRowButtonOperation：过程，定位上张
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When TopPage cannot step back, HeadPage is tried instead, so the form lands on the
			// first bill.
			if(base.TopPage()) BrowseOperation();
			else{
				if(base.HeadPage()) BrowseOperation();
			}
		}
		
		/// <summary>
		/// DownRowButtonOperation：过程，定位下张
		/// </summary>
		private void DownRowButtonOperation()
		{
			// When DownPage cannot step forward, EndPage is tried instead, so the form lands on
			// the last bill.
			if(base.DownPage()) BrowseOperation();
			else{
				if(base.EndPage()) BrowseOperation();
			}
		}
		
		/// <summary>
		/// toolBarBase_ButtonClick：过程,工具栏按钮事件
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators have no Tag, so clicks on them end here.
			if (e.Button.Tag == null) return;
			// A denied permission check stops the action before the switch runs.
			if (!SecurityOperation(sender,e.Button.Tag.ToString())) return;
			switch(e.Button.Tag.ToString())
			{								
				case "CheckButton" :
					CheckButtonOperation();
					break;
				case "AbandonCheckButton":
					AbandonCheckButtonOperation();
					break;
				case "HeadRowButton":
					HeadRowButtonOperation();
					break;
				case "EndRowButton":
					EndRowButtonOperation();
					break;
				case "TopRowButton":
					TopRowButtonOperation();
					break;
				case "DownRowButton":
					DownRowButtonOperation();
					break;
				case "SysHelpButton":
					// Sends the F1 key, so help opens as if the user pressed it.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton": 
					this.Close();
					break;
			}
		}
		
		/// <summary>
		/// Rp_OtherInTransferBill_OperationStateChange：事件,操作状态改变事件
		/// </summary>
		private void Rp_OtherInTransferBill_OperationStateChange(object sender, System.EventArgs e)
		{
			ToolState();
			// ToolState runs first, and in Browse the checker text then decides which of post and
			// cancel stays enabled.
			if(OperationState == OperationStateType.Browse) ToolStateData();
		}
		
		/// <summary>
		/// Rp_OtherInTransferBill_Load：事件
		/// </summary>
		private void Rp_OtherInTransferBill_Load(object sender, System.EventArgs e)
		{
			this.ToolState();
			// Copy is cleared after the first browse, so later browses also update the buttons
			// from data.
			if(OperationState == OperationStateType.Browse || Copy == true) {
				this.BrowseOperation();
				Copy = false;
			}
			
			// Anchoring, column hiding, state and report code come after any browse, so they apply
			// to the loaded bill.
			this.SetAnchor();
			this.ParameterSetting();
			this.SetBillState();
			this.SetBillReportCode();
		}
		
		/// <summary>
		/// Rp_OtherInTransferBill_InputGridCellEditChange：事件
		/// </summary>
		private void Rp_OtherInTransferBill_InputGridCellEditChange(object sender, VelveDex.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			// Handles edits in four columns, one pair per value: FactPrice sets InMoney, InMoney
			// sets FactPrice, InReProfitRate sets InReProfit, and InReProfit sets InReProfitRate.
			// For example, InQuantity 4 with FactPrice 2.5 gives InMoney 10. Entering InMoney 10
			// with InQuantity 4 gives FactPrice 2.5. Each value passes through the CommonFunction
			// rounding helpers. A zero result is stored as null, which leaves the cell blank.
			VelveDex.Win.UserControl.GridInput mGridInput = (VelveDex.Win.UserControl.GridInput)sender;
			decimal mQuantity1 = 0;
			decimal mFactPrice = 0;
			decimal mInMoney = 0;
			decimal mInReProfitRate = 0;
			decimal mInReProfit = 0;
			if(e.ColumnName == "FactPrice")
			{
				// Null cells count as zero. Text that is not a number makes Decimal.Parse throw.
				if(mGridInput[e.Row,"InQuantity"] != null)	mQuantity1 = VelveDex.Win.Common.CommonFunction.NumberDeci(Decimal.Parse(mGridInput[e.Row,"InQuantity"].ToString()));
				if(mGridInput[e.Row,"FactPrice"] != null)	mFactPrice = VelveDex.Win.Common.CommonFunction.UnitPriceDeci(Decimal.Parse(mGridInput[e.Row,"FactPrice"].ToString()));
				mInMoney = VelveDex.Win.Common.CommonFunction.MoneyDeci(mFactPrice * mQuantity1);
				// Zero money is written as null rather than 0.
				if(mInMoney != 0)
				{
					mGridInput[e.Row,"InMoney"] = mInMoney;
				}
				else{
					mGridInput[e.Row,"InMoney"] = null;
				}
				if(mFactPrice == 0)
				{
					mGridInput[e.Row,"FactPrice"] = null;
				}
			}
			if(e.ColumnName == "InMoney")
			{
				if(mGridInput[e.Row,"InQuantity"] != null)	mQuantity1 = VelveDex.Win.Common.CommonFunction.NumberDeci(Decimal.Parse(mGridInput[e.Row,"InQuantity"].ToString()));
				if(mGridInput[e.Row,"InMoney"] != null)	mInMoney = VelveDex.Win.Common.CommonFunction.MoneyDeci(Decimal.Parse(mGridInput[e.Row,"InMoney"].ToString()));
				// The division runs only when the quantity is not zero. With quantity 0 the price
				// stays 0 and its cell is cleared.
				if(mQuantity1 != 0)
				{
					mFactPrice = VelveDex.Win.Common.CommonFunction.UnitPriceDeci(mInMoney / mQuantity1);
				}
				if(mInMoney != 0)
				{
					mGridInput[e.Row,"InMoney"] = mInMoney;
				}
				else{
					mGridInput[e.Row,"InMoney"] = null;
				}
				if(mFactPrice == 0)
				{
					mGridInput[e.Row,"FactPrice"] = null;
				}
				else{
					mGridInput[e.Row,"FactPrice"] = mFactPrice;
				}
			}
			if(e.ColumnName == "InReProfitRate")
			{
				if(mGridInput[e.Row,"InQuantity"] != null)	mQuantity1 = VelveDex.Win.Common.CommonFunction.NumberDeci(Decimal.Parse(mGridInput[e.Row,"InQuantity"].ToString()));
				// The rate is rounded to four decimals by formatting with "###,##0.0000" and
				// parsing back under the current culture. For example, 0.12346 becomes 0.1235.
				if(mGridInput[e.Row,"InReProfitRate"] != null)	mInReProfitRate = Decimal.Parse(Decimal.Parse(mGridInput[e.Row,"InReProfitRate"].ToString()).ToString("###,##0.0000"));
				// Profit is quantity times rate, so quantity 10 at rate 0.5 gives 5.
				mInReProfit = VelveDex.Win.Common.CommonFunction.MoneyDeci(mQuantity1 * mInReProfitRate);
				if(mInReProfit != 0)
				{
					mGridInput[e.Row,"InReProfit"] = mInReProfit;
				}
				else{
					mGridInput[e.Row,"InReProfit"] = null;
				}
				if(mInReProfitRate == 0)
				{
					mGridInput[e.Row,"InReProfitRate"] = null;
				}
			}
			if(e.ColumnName == "InReProfit")
			{
				if(mGridInput[e.Row,"InQuantity"] != null)	mQuantity1 = VelveDex.Win.Common.CommonFunction.NumberDeci(Decimal.Parse(mGridInput[e.Row,"InQuantity"].ToString()));
				if(mGridInput[e.Row,"InReProfit"] != null)	mInReProfit = VelveDex.Win.Common.CommonFunction.MoneyDeci(Decimal.Parse(mGridInput[e.Row,"InReProfit"].ToString()));
				if(mQuantity1 != 0)
				{
					// The rate derived here is rounded with UnitPriceDeci, not with the
					// four-decimal format used when the rate is typed in.
					mInReProfitRate = VelveDex.Win.Common.CommonFunction.UnitPriceDeci(mInReProfit / mQuantity1);
				}
				if(mInReProfit != 0)
				{
					mGridInput[e.Row,"InReProfit"] = mInReProfit;
				}
				else{
					mGridInput[e.Row,"InReProfit"] = null;
				}
				if(mInReProfitRate == 0)
				{
					mGridInput[e.Row,"InReProfitRate"] = null;
				}
				else{
					mGridInput[e.Row,"InReProfitRate"] = mInReProfitRate;
				}
			}
		}
		
		/// <summary>
		/// Rp_OtherInTransferBill_KeyDown：过程,窗口键盘按键事件
		/// </summary>
		private void Rp_OtherInTransferBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+PageDown, Ctrl+PageUp, Ctrl+Home and Ctrl+End mirror the navigation buttons.
			// Each acts only while its button is enabled, so ToolState limits the keys too.
			switch(e.KeyCode) 
			{
				case Keys.Next :
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.DownRowButton.Enabled)
						{
							DownRowButtonOperation();
						}
					}
					break;
				case Keys.Prior :
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.TopRowButton.Enabled)
						{
							TopRowButtonOperation();
						}
					}  
					break;
				case Keys.Home :
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.HeadRowButton.Enabled)
						{
							HeadRowButtonOperation();
						}
					} 
					break;
				case Keys.End :
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.EndRowButton.Enabled)
						{
							EndRowButtonOperation();
						}
					}            
					break;
			}
		}
		#endregion
		
		#region 自定义过程
		
		/// <summary>
		/// Returns true for a blank key. Post and cancel both check the same
		/// "Rp_OtherInTransfer_Check" right, and every other key passes without a check.
		/// </summary>
		private bool SecurityOperation(object sender,string KeyString)
		{
			if(KeyString.Trim() == "") return true;

			string mOperationObjectCode = "Rp_OtherInTransfer_Check";
			switch(KeyString)
			{
				case "CheckButton"  :
					return VelveDex.Win.Common.CommonFunction.Security(mOperationObjectCode);

				case "AbandonCheckButton" :
					return VelveDex.Win.Common.CommonFunction.Security(mOperationObjectCode);
			}//end switch

			return true;
		}

		/// <summary>
		/// JudgeGridDataValid：判断输入grid数据必须的正确性
		/// </summary>
		/// <returns>true:数据正确,false:数据有误</returns>
		private bool JudgeGridDataValid()
		{
			// The grid is looked up, but no condition is tested, so true is returned in every
			// case.
			VelveDex.Win.UserControl.GridInput mGridInput = FindControl(base.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if(mGridInput != null)
			{
			}
			return true;
		}
		
		/// <summary>
		/// Rp_OtherInTransferBill_ButtonClick：过程
		/// </summary>
		private void Rp_OtherInTransferBill_ButtonClick(object sender, System.EventArgs e)
		{
			// Routes custom XPButton clicks by control Name. Senders that are not XPButtons are
			// ignored.
			XPButton mXPButton = sender as XPButton;
			if(mXPButton != null)
			{
				if(mXPButton.Name == "Collect1Button")
				{
					CollectButton_Click(1);
				}
				if(mXPButton.Name == "Collect2Button")
				{
					CollectButton_Click(2);
				}
				if(mXPButton.Name == "Collect3Button")
				{
					CollectButton_Click(3);
				}
				if(mXPButton.Name == "BoxButton")
				{
					BoxButton_Click();
				}
				if(mXPButton.Name == "DetailButton")
				{
					DetailButton_Click();
				}
			}
		}
		
		/// <summary>
		/// CollectButton_Click：过程
		/// </summary>
		private void CollectButton_Click(int CollectType)
		{
			// Needs a loaded bill, the same as posting and cancelling.
			if(base.FindControl(base.QueryConditionObjectCode).Text.Trim() == "") 
			{
				VelveDex.Win.Common.MessageWindow.Show("当前无可操作的单据！",VelveDex.Win.Common.StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
			}
			else{
				// The parameterless instance is replaced for types 1 to 3. Another value keeps it,
				// so the null test below always passes.
				Rp_OtherInTransferCollectBill myRp_OtherInTransferCollectBill = new Rp_OtherInTransferCollectBill();
				switch(CollectType)
				{
					case 1  :
						myRp_OtherInTransferCollectBill = new  Rp_OtherInTransferCollectBill("Rp_OtherInTransferCollect1Bill",
						                                                                     "Rp_OtherInTransfer_QueryCollect1");
						break;
					case 2  :
						myRp_OtherInTransferCollectBill = new  Rp_OtherInTransferCollectBill("Rp_OtherInTransferCollect2Bill",
						                                                                     "Rp_OtherInTransfer_QueryCollect2");
						break;
					case 3  :
						myRp_OtherInTransferCollectBill = new  Rp_OtherInTransferCollectBill("Rp_OtherInTransferCollect3Bill",
						                                                                     "Rp_OtherInTransfer_QueryCollect3");
						break;
				}
				if(myRp_OtherInTransferCollectBill != null) 
				{
					myRp_OtherInTransferCollectBill.Copy = false;
					// Gives the collect form a copy of the current query and the Browse state, so
					// it opens on the same bill.
					myRp_OtherInTransferCollectBill.QueryCondition = base.QueryCondition.Copy();
					myRp_OtherInTransferCollectBill.OperationState = OperationStateType.Browse;
					myRp_OtherInTransferCollectBill.QueryData = null;
					myRp_OtherInTransferCollectBill.ShowDialog();
				}
			}
			
		}
		
		/// <summary>
		/// BoxButton_Click：过程
		/// </summary>
		private void BoxButton_Click()
		{
			VelveDex.Win.UserControl.GridInput mGridInput = FindControl(base.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if(mGridInput != null)
			{
				// If either column is missing, the method returns here and also skips
				// SetBillReportCode.
				if(mGridInput.Cols.Contains("UnitWeight") == false) return;
				if(mGridInput.Cols.Contains("BoxQuantity") == false) return;
				// Flips the visibility of both columns in the main grid and in the sum grid, then
				// refreshes the sum grid's look.
				mGridInput.Cols["UnitWeight"].Visible = !mGridInput.Cols["UnitWeight"].Visible;
				mGridInput.Cols["BoxQuantity"].Visible = !mGridInput.Cols["BoxQuantity"].Visible;
				mGridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible = !mGridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible;
				mGridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !mGridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
				mGridInput.RefreshSumGridAppearance();
			}
			SetBillReportCode();
		}
		
		/// <summary>
		/// DetailButton_Click：过程
		/// </summary>
		private void DetailButton_Click()
		{			
			// Opens this same form class modally with the detail style and detail server codes. It
			// then reloads this bill, so any posting done in the detail form shows here.
			Rp_OtherInTransferBill myRp_OtherInTransferBill = new Rp_OtherInTransferBill("Rp_OtherInTransferDetailBill",
			                                                                             "Rp_OtherInTransfer_DetailQueryOne",
			                                                                             "Rp_OtherInTransfer_DetailAbandonCheck",
			                                                                             "Rp_OtherInTransfer_DetailCheck");
			myRp_OtherInTransferBill.Copy = false;
			myRp_OtherInTransferBill.QueryCondition = base.QueryCondition.Copy();
			myRp_OtherInTransferBill.OperationState = OperationStateType.Browse;
			myRp_OtherInTransferBill.QueryData = null;
			myRp_OtherInTransferBill.ShowDialog(this);
			BrowseOperation();
		}
		
		/// <summary>
		/// SetBillReportCode：过程
		/// </summary>
		private void SetBillReportCode()
		{
			VelveDex.Win.UserControl.GridInput myGridInput = FindControl(base.GridInputName) as VelveDex.Win.UserControl.GridInput;
			bool mOption = false;
			if(myGridInput != null)
			{
				// With BoxQuantity visible the report code gains "_Unit", so
				// "Rp_OtherInTransferBill" becomes "Rp_OtherInTransferBill_Unit". Otherwise the
				// plain style code is used.
				if(myGridInput.Cols.Contains("BoxQuantity") && myGridInput.Cols["BoxQuantity"].Visible)
				{
					mOption = true;
				}
			}
			if(mOption)
			{
				base.CurrentReportCode = base.InputTextStylesCode.Trim() + "_Unit";
			}
			if(!mOption)
			{
				base.CurrentReportCode = base.InputTextStylesCode.Trim();
			}
		}
		
		/// <summary>
		/// SetAnchor：过程
		/// </summary>
		private void SetAnchor()
		{
			//自定义按钮
			XPButton mXPButton = FindControl("Collect1Button") as XPButton;
			// Each custom button is anchored only if it exists on the form.
			if(mXPButton != null)
			{
				mXPButton.Anchor = AnchorStyles.Top;
			}
			//自定义按钮
			mXPButton = FindControl("Collect2Button") as XPButton;
			if(mXPButton != null)
			{
				mXPButton.Anchor = AnchorStyles.Top;
			}
			mXPButton = FindControl("Collect3Button") as XPButton;
			if(mXPButton != null)
			{
				mXPButton.Anchor = AnchorStyles.Top;
			}
			//自定义按钮
			mXPButton = FindControl("BoxButton") as XPButton;
			if(mXPButton != null)
			{
				// The box button stays at the bottom left when the form is resized.
				mXPButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}
			//自定义按钮
			mXPButton = FindControl("DetailButton") as XPButton;
			if(mXPButton != null)
			{
				mXPButton.Anchor = AnchorStyles.Top;
			}
		}
		
		/// <summary>
		/// ParameterSetting：过程
		/// </summary>
		private void ParameterSetting()
		{
			VelveDex.Win.UserControl.GridInput myGridInput = FindControl(base.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if(myGridInput != null)
			{
				// An account setting of "0" hides the profit columns in both the main grid and the
				// sum grid. Any other value leaves them as they are.
				string mOutReProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
				if(mOutReProfit == "0")
				{
					if(myGridInput.Cols.Contains("OutReProfit"))
					{
						myGridInput.Cols["OutReProfit"].Visible = false;
					}
					if(myGridInput.Cols.Contains("OutReProfitRate"))
					{
						myGridInput.Cols["OutReProfitRate"].Visible = false;
					}
					if(myGridInput.Sum_FlexGrid.Cols.Contains("OutReProfit"))
					{
						myGridInput.Sum_FlexGrid.Cols["OutReProfit"].Visible = false;
					}
					if(myGridInput.Sum_FlexGrid.Cols.Contains("OutReProfitRate"))
					{
						myGridInput.Sum_FlexGrid.Cols["OutReProfitRate"].Visible = false;
					}
				}
				string mInReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
				if(mInReProfit == "0")
				{
					if(myGridInput.Cols.Contains("InReProfit"))
					{
						myGridInput.Cols["InReProfit"].Visible = false;
					}
					if(myGridInput.Cols.Contains("InReProfitRate"))
					{
						myGridInput.Cols["InReProfitRate"].Visible = false;
					}
					if(myGridInput.Sum_FlexGrid.Cols.Contains("InReProfit"))
					{
						myGridInput.Sum_FlexGrid.Cols["InReProfit"].Visible = false;
					}
					if(myGridInput.Sum_FlexGrid.Cols.Contains("InReProfitRate"))
					{
						myGridInput.Sum_FlexGrid.Cols["InReProfitRate"].Visible = false;
					}
				}
			}
		}
		
		/// <summary>
		/// SetBillState：过程
		/// </summary>
		private void SetBillState()
		{
			// Does nothing if no CWChecker input control exists.
			VelveDex.Win.UserControl.MyInputText myMyInputText = FindControl("CWChecker") as VelveDex.Win.UserControl.MyInputText;
			if(myMyInputText != null)
			{
				if(myMyInputText.Text.Trim()  == "null" || myMyInputText.Text.Trim() == "")
				{
					// The state is assigned only when it differs from the current one.
					if(base.OperationState != OperationStateType.Modify) base.OperationState = OperationStateType.Modify;
				}
				else{
					if(base.OperationState != OperationStateType.Browse) base.OperationState = OperationStateType.Browse;
				}
			}
		}
		
		/// <summary>
		/// RefreshMoney：过程
		/// </summary>
		private void RefreshMoney()
		{
			// Recomputes InMoney as FactPrice times InQuantity for each data row, using the same
			// rounding and null-for-zero rule as cell edits.
			VelveDex.Win.UserControl.GridInput mGridInput = FindControl(base.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if(mGridInput != null)
			{
				//数量
				decimal mQuantity1 = 0;
				//单价
				decimal mPurPrice = 0;
				//明细金额
				decimal mMoney = 0;
				//循环grid数据,计算金额
				for(int i = mGridInput.AvailabilityDataRows + mGridInput.Rows.Fixed,k = mGridInput.Rows.Fixed;k < i;k++) 
				{
					// The values are reset for each row, so a blank cell counts as zero instead of
					// keeping the previous row's value.
					mQuantity1 = 0;
					mPurPrice = 0;
					mMoney = 0;
					if(mGridInput[k,"InQuantity"]!= null)	mQuantity1 = VelveDex.Win.Common.CommonFunction.NumberDeci(Decimal.Parse(mGridInput[k,"InQuantity"].ToString()));
					if(mGridInput[k,"FactPrice"]!= null)	mPurPrice = VelveDex.Win.Common.CommonFunction.UnitPriceDeci(Decimal.Parse(mGridInput[k,"FactPrice"].ToString()));
					mMoney = VelveDex.Win.Common.CommonFunction.MoneyDeci(mPurPrice * mQuantity1);
					if(mMoney != 0)
					{
						mGridInput[k,"InMoney"] = mMoney;
					}
					else{
						mGridInput[k,"InMoney"] = null;
					}
				}
			}
		}
		#endregion		
	}
}
