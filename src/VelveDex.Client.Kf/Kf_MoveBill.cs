/*
 * Edits a stock movement bill on top of FrmBill: header input controls plus a detail grid of
 * materials, saved and loaded through the server operation codes set in InitializeComponent.
 * Toolbar clicks and shortcut keys call the same private *Operation methods, which either change
 * OperationState or call base-class server helpers. The OperationStateChange handler then
 * re-applies button enabling with ToolState and ToolStateData, and in Add state fetches a new bill
 * ID and code. Grid event handlers keep Price, Quantity, FMoney, UnitWeight and BoxQuantity
 * consistent within a row. RefreshNowQuanity fills on-hand quantities, which JudgeGridDataValid
 * checks before a save when the account settings require it.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using System.Data;
using System.Text;
using C1.Win.C1FlexGrid;
using DevExpress.XtraEditors;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// Form for one movement bill; most data handling is inherited from FrmBill and configured here
	/// through the object-code properties.
	/// </summary>
	public class Kf_MoveBill : VelveDex.Win.Frm.FrmBill
	{
		/// <summary>
		/// Toolbar buttons; each non-separator button's Tag string is the key used by
		/// toolBarBase_ButtonClick, SecurityOperation and the shortcut-key handler.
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
		/// Designer container, disposed in Dispose when it was created.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Kf_MoveBill()
		{
			// 该调用是 Windows 窗体设计器所必需的。
			InitializeComponent();

		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, not from a finalizer
			// path; the base form is disposed in either case.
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
		/// Besides building the toolbar, this binds the form to its server operations (Kf_Move_*),
		/// names the header controls that hold the bill code, bill ID, checker and date, and wires
		/// every form event handled below. Button order in AddRange sets the on-screen order, with
		/// the three separators between groups.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_MoveBill));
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
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.AddButton,
																							this.UpdateButton,
																							this.DelButton,
																							this.SaveButton,
																							this.QuitButton,
																							this.toolBarButton3,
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
			// AddButton
			// 
			this.AddButton.ImageIndex = 0;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一张单据(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 1;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前单据(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 3;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			// 
			// SaveButton
			// 
			this.SaveButton.ImageIndex = 2;
			this.SaveButton.Tag = "SaveButton";
			this.SaveButton.Text = "保存";
			this.SaveButton.ToolTipText = "保存单据(F6)";
			// 
			// QuitButton
			// 
			this.QuitButton.ImageIndex = 4;
			this.QuitButton.Tag = "QuitButton";
			this.QuitButton.Text = "放弃";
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
			// toolBarButton3
			// 
			this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// AbandonCheckButton
			// 
			this.AbandonCheckButton.ImageIndex = 6;
			this.AbandonCheckButton.Tag = "AbandonCheckButton";
			this.AbandonCheckButton.Text = "弃审";
			// 
			// CheckButton
			// 
			this.CheckButton.ImageIndex = 5;
			this.CheckButton.Tag = "CheckButton";
			this.CheckButton.Text = "审核";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 12;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// Kf_MoveBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "MoveCode";
			this.BillIdNumberCode = "1080";
			this.BillIDObjectCode = "MoveMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Kf_MoveBill";
			this.Name = "Kf_MoveBill";
			this.QueryConditionObjectCode = "MoveMainID";
			this.ServerAbandonCheckOperationObjectCode = "Kf_Move_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Kf_Move_Check";
			this.ServerDelOperationObjectCode = "Kf_Move_Delete";
			this.ServerInsertOperationObjectCode = "Kf_Move_Insert";
			this.ServerQueryOperationObjectCode = "Kf_Move_QueryOne";
			this.ServerUpdateOperationObjectCode = "Kf_Move_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Kf_MoveBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_MoveBill_KeyDown);
			this.InputCheckBoxCheckedChanged += new System.EventHandler(this.Kf_MoveBill_InputCheckBoxCheckedChanged);
			this.ButtonClick += new System.EventHandler(this.Kf_MoveBill_ButtonClick);
			this.InputTextTextChangedLeave += new System.EventHandler(this.Kf_MoveBill_InputTextTextChangedLeave);
			this.OperationStateChange += new System.EventHandler(this.Kf_MoveBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Kf_MoveBill_Load);
			this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Kf_MoveBill_InputGridAfterRowColChange);

		}
		#endregion

		#region 工具栏

		/// <summary>
		/// ToolState
		/// </summary>
		private void ToolState()
		{
			// Add and Update leave only Save and Quit enabled, so navigation and checking are
			// blocked while a bill is being edited. Browse enables everything except Save and
			// Quit, and ToolStateData then narrows Check and AbandonCheck. Any other state leaves
			// the buttons as they were; Help and Exit are never changed here.
			switch(this.OperationState)
			{
				case StaticVariable.OperationState.Add://新增
					AddButton.Enabled = false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled = true;
					QuitButton.Enabled = true;
					HeadRowButton.Enabled = false;
					TopRowButton.Enabled = false;
					DownRowButton.Enabled = false;
					EndRowButton.Enabled = false;
					CheckButton.Enabled = false;
					AbandonCheckButton.Enabled = false;
					break;
				case StaticVariable.OperationState.Updade://修改
					AddButton.Enabled = false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled = true;
					QuitButton.Enabled = true;
					HeadRowButton.Enabled = false;
					TopRowButton.Enabled = false;
					DownRowButton.Enabled = false;
					EndRowButton.Enabled = false;
					CheckButton.Enabled = false;
					AbandonCheckButton.Enabled = false;
					break;
				case StaticVariable.OperationState.Browse://浏览状态
					AddButton.Enabled = true;
					UpdateButton.Enabled=true;
					DelButton.Enabled=true;
					SaveButton.Enabled = false;
					QuitButton.Enabled = false;
					HeadRowButton.Enabled = true;
					TopRowButton.Enabled = true;
					DownRowButton.Enabled = true;
					EndRowButton.Enabled = true;
					CheckButton.Enabled = true;
					AbandonCheckButton.Enabled = true;
					break;
			}
		}


		/// <summary>
		/// ToolStateData
		/// </summary>
		private void ToolStateData()
		{
			// A bill counts as checked when the checker control holds any text other than empty or
			// the literal "null"; a checked bill can only be un-checked, an unchecked one only
			// checked.
			if(this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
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
		/// BrowseOperation
		/// </summary>
		private void BrowseOperation()
		{
			// The empty DataSet is replaced by the out argument; on failure it is expected to
			// carry an "Exception" table with the message.
			DataSet ds = new DataSet();

			// On success the returned data fills the form. The check-button refresh is skipped
			// while Copy is set, because a copied bill is not yet a saved, checked document.
			if(this.QueryOperation(this.ServerQueryOperationObjectCode,out ds))
			{
				this.BillBrowseData(ds,false);
				if(!this.Copy)
				{
					ToolStateData();
				}
			}
			else
			{
				// A failed load while browsing clears the input controls so stale data from the
				// previous bill is not shown.
				if(this.OperationState == StaticVariable.OperationState.Browse)
				{
					this.BillInputControlResume();
				}
				if (ds != null) MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

	
		/// <summary>
		/// SaveButtonOperation
		/// </summary>
		private void SaveButtonOperation()
		{
			// Header validation runs first, then the grid rules; either failure aborts without
			// calling the server.
			if(!this.BillDataValidity()) return; 
			if(!this.JudgeGridDataValid()) return;

			DataSet ds;
			DataSet billDataSet = this.GetBillData;


			// Add inserts and Update updates; on success the state returns to Browse, which
			// re-runs the toolbar handlers. In any other state nothing is saved. On failure the
			// first row of the first returned table supplies the message.
			switch(this.OperationState)
			{
				case StaticVariable.OperationState.Add :
					if(this.SaveOperation(this.ServerInsertOperationObjectCode,billDataSet,out ds))
					{
						this.OperationState = StaticVariable.OperationState.Browse;
					}
					else
                        MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
				case StaticVariable.OperationState.Updade :
					if(this.SaveOperation(this.ServerUpdateOperationObjectCode,billDataSet,out ds))
						this.OperationState = StaticVariable.OperationState.Browse;
					else
                        MessageWindow.Show(ds.Tables[0].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
					break;
			}
		}

		
		/// <summary>
		/// DelButtonOperation
		/// </summary>
		private void DelButtonOperation()
		{
			DataSet ds;

			// Deletion needs a loaded bill (non-empty ID control) and an unchecked one; the same
			// "null" text rule as ToolStateData applies.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if(this.FindControl(this.CheckObjectCode).Text.Trim() != "" && this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if(this.QueryCondition == null) return;
			// The user must confirm; answering No leaves the bill untouched.
			if(MessageWindow.Show("是否删除当前单据？",  StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question)== DialogResult.No) return;
			if(this.DeleteOperation(this.ServerDelOperationObjectCode,out ds))
			{
				// After a successful delete the inputs are cleared and, if a query condition is
				// still present, the form loads the bill it now points to.
				this.BillInputControlResume();

				if(this.QueryCondition != null) BrowseOperation();
			}
			else
			{

                MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		
		/// <summary>
		/// UpdateButtonOperation
		/// </summary>
		private void UpdateButtonOperation()
		{
			// Editing is refused for an empty or already checked bill; otherwise only the state
			// changes, and the state-change handler adjusts the toolbar.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			if(this.FindControl(this.CheckObjectCode).Text.Trim() != ""&& this.FindControl(this.CheckObjectCode).Text.Trim() != "null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			this.OperationState = StaticVariable.OperationState.Updade;
		}

		
		/// <summary>
		/// QuitButtonOperation
		/// </summary>
		private void QuitButtonOperation()
		{
			// Abandoning an edit returns to Browse, clears the inputs and reloads the current bill
			// from the server, discarding unsaved changes.
			this.OperationState = StaticVariable.OperationState.Browse;
			this.BillInputControlResume();

			if(this.QueryCondition != null) BrowseOperation();
		}

		
		/// <summary>
		/// CheckButtonOperation
		/// </summary>
		private void CheckButtonOperation()
		{
			DataTable dt;
			DataRow  row;
			DataSet ds;


			// The check request is the current query condition (Name/Value rows) copied so the
			// form's own table is not modified, plus Checker and CheckDate rows with the current
			// user and time.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			dt = this.QueryCondition.Copy();
			row = dt.NewRow();
			row["Name"] = "Checker";
			row["Value"] = StaticVariable.OperationUserCode;
			dt.Rows.Add(row);

			row = dt.NewRow();
			row["Name"] = "CheckDate";
			row["Value"] = StaticVariable.NewDateTime.ToString();			
			dt.Rows.Add(row);

			// On success the checker, checker name and date controls are filled locally rather
			// than by reloading the bill, then the buttons are flipped and on-hand quantities
			// refreshed for the warehouse in the WareHouseCode control, if that control exists.
			if(this.CheckOperation(this.ServerCheckOperationObjectCode,dt,out ds))
			{
				((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
				((MyInputText)this.FindControl("CheckerName")).TextBoxText = StaticVariable.OperationUserName;
				((MyInputText)this.FindControl("CheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();
				this.ToolStateData();
				MyInputText  EditWareHouseCode = this.FindControl("WareHouseCode") as MyInputText;
				if(EditWareHouseCode != null)
				{
					this.RefreshNowQuanity(EditWareHouseCode.Text.Trim());
				}

			}
			else
			{
				MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		
		/// <summary>
		/// AbandonCheckButtonOperation
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			DataTable dt;
			DataSet ds;

			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			// Abandoning a check sends only the copied query condition; on success the three check
			// fields are cleared locally and the same button and quantity refresh as in
			// CheckButtonOperation follows.
			dt = this.QueryCondition.Copy();

			if(this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,dt,out ds))
			{

				((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = "";
				((MyInputText)this.FindControl("CheckerName")).TextBoxText = "";
				((MyInputText)this.FindControl("CheckDate")).TextBoxText ="";
				this.ToolStateData();
				MyInputText  EditWareHouseCode = this.FindControl("WareHouseCode") as MyInputText;
				if(EditWareHouseCode != null)
				{
					this.RefreshNowQuanity(EditWareHouseCode.Text.Trim());
				}

			}
			else
			{
				MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		///首张
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// Each navigation helper loads the bill only when the base-class page move reports
			// success.
			if(this.HeadPage()) BrowseOperation();
		}

		/// <summary>
		///末张
		/// </summary>
		private void EndRowButtonOperation()
		{
			if(this.EndPage()) BrowseOperation();
		}

		/// <summary>
		///上张
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When there is no previous bill, the move falls back to the first bill, so the form
			// still reloads.
			if(this.TopPage()) BrowseOperation();
			else
			{
				if(this.HeadPage()) BrowseOperation();
			}
		}

		/// <summary>
		/// 下张

		/// </summary>
		private void DownRowButtonOperation()
		{
			// When there is no next bill, the move falls back to the last bill.
			if(this.DownPage()) BrowseOperation();
			else
			{
				if(this.EndPage()) BrowseOperation();
			}
		}

		/// <summary>
		/// 取单据ID和编号
		/// </summary>
		private void GetBillIdCodeOperation()
		{
			StringBuilder sbBillCode = new StringBuilder();
			StringBuilder sbBillId = new StringBuilder();

			// The bill type number and the text of the date control are passed to the server; on
			// success the generated code and ID are written into their header controls, otherwise
			// they keep their current text.
			if(this.GetBillIdCode(this.BillIdNumberCode, this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,out sbBillId, out sbBillCode))
			{
				this.FindControl(this.BillCodeObjectCode).Text = sbBillCode.ToString();
				this.FindControl(this.BillIDObjectCode).Text = sbBillId.ToString();
			}
		}

		#endregion

		#region 控件事件

		/// <summary>
		/// toolBarBase_ButtonClick
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators have no Tag and are ignored; every tagged button must pass
			// SecurityOperation before its action runs.
			if(e.Button.Tag == null) return;
			if(this.SecurityOperation(sender,e.Button.Tag.ToString())==false) return;

			switch(e.Button.Tag.ToString())
			{
				case "AddButton" :
					this.OperationState = StaticVariable.OperationState.Add; 
					break;
				case "UpdateButton" :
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
				case "CheckButton":
					this.CheckButtonOperation();
					break;
				case "AbandonCheckButton":
					this.AbandonCheckButtonOperation();
					break;

				case "HeadRowButton" :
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
				case "SysHelpButton" :
					// Help is delegated by sending an F1 keystroke.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
			}
		}

		
		/// <summary>
		/// OperationStateChange
		/// </summary>
		private void Kf_MoveBill_OperationStateChange(object sender, System.EventArgs e)
		{
			//工具栏状态切换
			this.ToolState();
			
			//自动生成单据号
			if(this.OperationState==StaticVariable.OperationState.Add)
			{
				// A new bill gets its ID and code as soon as Add state is entered, using the date
				// currently in the date control.
				this.GetBillIdCodeOperation();
			}

			//审核和弃审状态切换
			if(this.OperationState == StaticVariable.OperationState.Browse) 
				this.ToolStateData();
		}


		/// <summary>
		/// Kf_MoveBill_Load
		/// </summary>
		private void Kf_MoveBill_Load(object sender, System.EventArgs e)
		{
			//工具栏状态
			this.ToolState();

			//复制和浏览时打开单据刷新数据
			if(this.OperationState == StaticVariable.OperationState.Browse || this.Copy)
			{
				// Copy is cleared after the first load so later browsing runs ToolStateData
				// normally.
				this.BrowseOperation();
				this.Copy = false;
			}

			// ParameterSetting runs before SetBillReportCode; the report code depends on whether
			// the BoxQuantity column is visible.
			this.ParameterSetting();
			
			this.SetAnchor();

			this.SetBillReportCode();
		}        

        
        #endregion


		#region Kf_MoveBill_InputGridCellEditChange
		/// <summary>
		/// Kf_MoveBill_InputGridCellEditChange
		/// </summary>
		private void Kf_MoveBill_InputGridCellEditChange(object sender, VelveDex.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			// Each branch below reacts to one edited column and rewrites dependent cells of the
			// same row. Empty cells count as 0, and a computed 0 is written back as an empty cell
			// rather than 0.
			GridInput EditGridInput = (GridInput)sender;
			decimal deciMoney = new decimal(0);
			decimal deciPrice = new decimal(0);
			decimal deciQuantity = new decimal(0);
			decimal deciUnitWeight = new decimal(0);
			int intBoxNumber = 0;


			// Editing Price or Quantity recomputes FMoney = Price × Quantity after rounding each;
			// for example Price 2.5 and Quantity 4 give FMoney 10. A zero price is cleared.
			if(e.ColumnName == "Price" || e.ColumnName == "Quantity")
			{
				if(EditGridInput[e.Row,"Quantity"]!=null)
					deciQuantity = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"Quantity"].ToString()));
				
				if(EditGridInput[e.Row,"Price"]!=null)
					deciPrice = CommonFunction.UnitPriceDeci(decimal.Parse(EditGridInput[e.Row,"Price"].ToString()));

				deciMoney = CommonFunction.MoneyDeci(deciPrice * deciQuantity);

				if(deciMoney != new decimal(0))
				{
					EditGridInput[e.Row,"FMoney"]  = deciMoney;
				}
				else
				{
					EditGridInput[e.Row,"FMoney"]  = null;
				}

				if(deciPrice == new decimal(0))
				{
					EditGridInput[e.Row,"Price"]  = null;
				}
			}

			// Editing FMoney derives Price = FMoney / Quantity when Quantity is non-zero; for
			// example FMoney 10 and Quantity 4 give Price 2.5. With zero Quantity the Price cell
			// is cleared.
			if(e.ColumnName == "FMoney")
			{
				if(EditGridInput[e.Row,"Quantity"]!=null)
					deciQuantity = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"Quantity"].ToString()));
				
				if(EditGridInput[e.Row,"FMoney"]!=null)
					deciMoney = CommonFunction.MoneyDeci(decimal.Parse(EditGridInput[e.Row,"FMoney"].ToString()));

				if(deciQuantity != new decimal(0))
				{
					deciPrice = CommonFunction.UnitPriceDeci(deciMoney/deciQuantity);
				}

				if(deciMoney != new decimal(0))
				{
					EditGridInput[e.Row,"FMoney"]  = deciMoney;
				}
				else
				{
					EditGridInput[e.Row,"FMoney"]  = null;
				}

				if(deciPrice == new decimal(0))
				{
					EditGridInput[e.Row,"Price"]  = null;
				}
				else
				{
					EditGridInput[e.Row,"Price"] = deciPrice;
				}
			}

			// Box count is Quantity / UnitWeight rounded up; for example Quantity 25 and
			// UnitWeight 10 give 3 boxes. Without a unit weight the BoxQuantity cell is cleared.
			if(e.ColumnName == "Quantity" || e.ColumnName == "UnitWeight")
			{
				if(EditGridInput[e.Row,"Quantity"]!=null)
					deciQuantity = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"Quantity"].ToString()));

				if(EditGridInput[e.Row,"UnitWeight"]!=null)
					deciUnitWeight = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"UnitWeight"].ToString()));

				if(deciUnitWeight != new decimal(0))
				{
					intBoxNumber = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(deciQuantity/deciUnitWeight)));
				}
				else
				{
					intBoxNumber = 0;
				}

				if(intBoxNumber == 0)
				{
					EditGridInput[e.Row,"BoxQuantity"]  = null;
				}
				else
				{
					EditGridInput[e.Row,"BoxQuantity"]  = intBoxNumber;
				}
			}

			if(e.ColumnName == "BoxQuantity")
			{
				if(EditGridInput[e.Row,"UnitWeight"]!=null)
					deciUnitWeight = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"UnitWeight"].ToString()));
				
				if(EditGridInput[e.Row,"BoxQuantity"]!=null)
					intBoxNumber = int.Parse(EditGridInput[e.Row,"BoxQuantity"].ToString());

				if(EditGridInput[e.Row,"Price"]!=null)
					deciPrice = CommonFunction.UnitPriceDeci(decimal.Parse(EditGridInput[e.Row,"Price"].ToString()));

				if(EditGridInput[e.Row,"Quantity"]!=null)
					deciQuantity = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"Quantity"].ToString()));
				
				// Quantity is filled from boxes only when UnitWeight is set and Quantity is still
				// empty or 0; for example 3 boxes × 10 give 30. Otherwise the handler returns and
				// no cell changes, so a typed Quantity is never overwritten.
				if(deciUnitWeight != new decimal(0) && deciQuantity == new decimal(0))
				{
					deciQuantity = CommonFunction.NumberDeci(intBoxNumber*deciUnitWeight);
				}
				else
				{
					return;
				}

				deciMoney = CommonFunction.MoneyDeci(deciPrice * deciQuantity);

				if(deciMoney != new decimal(0))
				{
					EditGridInput[e.Row,"FMoney"]  = deciMoney;
				}
				else
				{
					EditGridInput[e.Row,"FMoney"]  = null;
				}

				if(deciQuantity == new decimal(0))
				{
					EditGridInput[e.Row,"Quantity"]  = null;
				}
				else
				{
					EditGridInput[e.Row,"Quantity"]  = deciQuantity;
				}

			}

			
			// Changing the material or colour recomputes both FMoney and BoxQuantity from the
			// row's current Quantity, Price and UnitWeight, using the same formulas as above.
			if(e.ColumnName == "MaterialCode" || e.ColumnName == "ColorCode" || e.ColumnName == "ColorName")
			{
				if(EditGridInput[e.Row,"Quantity"]!=null)
					deciQuantity = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"Quantity"].ToString()));

				if(EditGridInput[e.Row,"Price"]!=null)
					deciPrice = CommonFunction.UnitPriceDeci(decimal.Parse(EditGridInput[e.Row,"Price"].ToString()));

				if(EditGridInput[e.Row,"UnitWeight"]!=null)
					deciUnitWeight = CommonFunction.NumberDeci(decimal.Parse(EditGridInput[e.Row,"UnitWeight"].ToString()));

				if(deciUnitWeight != new decimal(0))
				{
					intBoxNumber = Convert.ToInt32(Math.Ceiling(Convert.ToDouble(deciQuantity/deciUnitWeight)));
				}
				else
				{
					intBoxNumber = 0;
				}

				deciMoney = CommonFunction.MoneyDeci(deciPrice * deciQuantity);

				if(deciMoney != new decimal(0))
				{
					EditGridInput[e.Row,"FMoney"]  = deciMoney;
				}
				else
				{
					EditGridInput[e.Row,"FMoney"]  = null;
				}

				if(deciPrice == new decimal(0))
				{
					EditGridInput[e.Row,"Price"]  = null;
				}

				if(intBoxNumber == 0)
				{
					EditGridInput[e.Row,"BoxQuantity"]  = null;
				}
				else
				{
					EditGridInput[e.Row,"BoxQuantity"]  = intBoxNumber;
				}

			}
		}
		#endregion

		
		#region Kf_MoveBill_InputGridAfterRowColChange
		/// <summary>
		/// Kf_MoveBill_InputGridAfterRowColChange
		/// </summary>
		private void Kf_MoveBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			GridInput NowGridInput = (GridInput) sender;
			// Row 0 and column 0 are the fixed header cells; selecting them changes nothing.
			if(NowGridInput.Row <= 0 || NowGridInput.Col <= 0) return;

			string strColumnName = NowGridInput.Cols[NowGridInput.Col].Name.Trim();

			// Cause and InveQuantity are editable only in rows that already have a material code.
			if(strColumnName == "Cause" || strColumnName == "InveQuantity")
			{
                if (NowGridInput.Cols.Contains("MaterialCode") &&
                    NowGridInput[NowGridInput.Row, "MaterialCode"] != null &&
                    NowGridInput[NowGridInput.Row, "MaterialCode"].ToString().Trim() != "")
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = true;
                }
                else
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = false;
                }
			}

			// Colour columns are editable only when the row's IsColor cell is true; a missing
			// IsColor column or empty cell locks them.
			if(strColumnName == "ColorCode" || strColumnName == "ColorName")
			{
                if (NowGridInput.Cols.Contains("IsColor") &&
                    NowGridInput[NowGridInput.Row, "IsColor"] != null &&
                    (bool)NowGridInput[NowGridInput.Row, "IsColor"])
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = true;
                }
                else
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = false;
                }
			}

			// BoxQuantity is editable only when the row has a non-zero UnitWeight, since boxes are
			// converted to quantity through that weight.
			if(strColumnName == "BoxQuantity")
			{
                if (NowGridInput.Cols.Contains("UnitWeight") &&
                    NowGridInput[NowGridInput.Row, "UnitWeight"] != null &&
                    decimal.Parse(NowGridInput[NowGridInput.Row, "UnitWeight"].ToString()) != new decimal(0))
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = true;
                }
                else
                {
                    NowGridInput.Cols[strColumnName].AllowEditing = false;
                }
			}
		}
		#endregion

		#region Kf_MoveBill_KeyDown
		/// <summary>
		/// Kf_MoveBill_KeyDown
		/// </summary>
		private void Kf_MoveBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				// Shortcuts act only when the matching toolbar button is enabled, so they follow
				// the same state rules as the toolbar. F5 and F3 also pass SecurityOperation; F6
				// and the Ctrl navigation keys do not. F4 is accepted and ignored.
				case System.Windows.Forms.Keys.F5 :
					if(this.AddButton.Enabled == true)
					{
						if(this.SecurityOperation(sender,this.AddButton.Tag.ToString())==false) return;
						this.OperationState = StaticVariable.OperationState.Add;
					}
					break;
				case System.Windows.Forms.Keys.F3 :
					if(this.UpdateButton.Enabled == true )
					{
						if(this.SecurityOperation(sender,this.UpdateButton.Tag.ToString())==false) return;
						this.UpdateButtonOperation();
					}
					break;
				case System.Windows.Forms.Keys.F6 :
					if(this.SaveButton.Enabled == true)
					{
						this.SaveButtonOperation();
					}
					break;
				case System.Windows.Forms.Keys.PageDown :
					if((Control.ModifierKeys & Keys.Control)== Keys.Control)
					{
						if(this.DownRowButton.Enabled == true)
						{
							this.DownRowButtonOperation();
						}
					}
					break;
				case System.Windows.Forms.Keys.PageUp :
					if((Control.ModifierKeys & Keys.Control)== Keys.Control)
					{
						if(this.TopRowButton.Enabled == true)
						{
							this.TopRowButtonOperation();
						}
					}
					break;
				case System.Windows.Forms.Keys.Home :
					if((Control.ModifierKeys & Keys.Control)== Keys.Control)
					{
						if(this.HeadRowButton.Enabled == true)
						{
							this.HeadRowButtonOperation();
						}
					}
					break;
				case System.Windows.Forms.Keys.End :
					if((Control.ModifierKeys & Keys.Control)== Keys.Control)
					{
						if(this.EndRowButton.Enabled == true)
						{
							this.EndRowButtonOperation();
						}
					}
					break;
				case System.Windows.Forms.Keys.F4 :
					break;
			}
		}
		#endregion

	
		#region SecurityOperation
		/// <summary>
		/// SecurityOperation
		/// </summary>
		private bool SecurityOperation(object  sender, string KeyString)
		{
			// An empty key is allowed. Add, Update and Delete need the edit right, Check and
			// AbandonCheck the check right, and every other key is allowed.
			if(KeyString.Trim() == "") return true;

			string strEidt = "Kf_Move_Edit";
			string strCheck = "Kf_Move_Check";

			switch(KeyString)
			{
				case "AddButton" :
					return CommonFunction.Security(strEidt);
				case "UpdateButton" :
					return CommonFunction.Security(strEidt);
				case "DelButton":
					return CommonFunction.Security(strEidt);
				case "CheckButton":
					return CommonFunction.Security(strCheck);
				case "AbandonCheckButton":
					return CommonFunction.Security(strCheck);
			}

			return true;
		}
		#endregion

		#region JudgeGridDataValid
		/// <summary>
		/// JudgeGridDataValid
		/// </summary>
		private bool JudgeGridDataValid()
		{
			// Without a grid there is nothing to check and validation passes.
			GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;

			if(NowGridInput != null)
			{				
				bool bIsColor;
                decimal deciBillQuantity = new decimal(0)
                      , deciNowQuantity = new decimal(0);

				// Data rows run from Rows.Fixed up to, but not including, Fixed +
				// AvailabilityDataRows; with 1 fixed row and 5 data rows that is rows 1 to 5.
				int intEndRowNumber = NowGridInput.AvailabilityDataRows + NowGridInput.Rows.Fixed;
				int intLoop = NowGridInput.Rows.Fixed;

				string strTip;
				
				#region 颜色物料判断
				for(;intLoop < intEndRowNumber ;intLoop++)
				{
					bIsColor = false;
					// An empty IsColor cell counts as false; a filled one must hold a bool for the cast.
					if(NowGridInput.Cols.Contains("IsColor") && NowGridInput[intLoop,"IsColor"] != null) bIsColor = (bool)NowGridInput[intLoop,"IsColor"];
					// Row numbers in messages start at 1 for the first data row: with one fixed
					// row, grid row 1 is reported as row (1).
					strTip = "第(" + Convert.ToString(intLoop-NowGridInput.Rows.Fixed+1).Trim() + ")行";
	
					// A colour-managed material must have a colour code; the first offending row
					// stops validation and the cursor is placed on its ColorName cell, followed by
					// a space keystroke sent to the grid.
					if(bIsColor && NowGridInput.Cols.Contains("ColorCode") && (NowGridInput[intLoop,"ColorCode"] == null || NowGridInput[intLoop,"ColorCode"].ToString().Trim() == ""))
					{
						MessageWindow.Show(strTip + "\"色号\"不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
						NowGridInput.Focus();
						if(NowGridInput.Cols.Contains("ColorName")) NowGridInput.Select(intLoop, NowGridInput.Cols["ColorName"].Index);
						SendKeys.Send(' '.ToString());
						return false;
					}
				}
				#endregion

                #region 是否允许出库量大于现存量

                string sAllowZeroOut = StaticVariable.GetAccInformation("Gy_AllowZeroOut");

                // When Gy_AllowZeroOut is "1", each row's Quantity must not exceed its
                // NowQuantity; an empty NowQuantity counts as 0, so any positive quantity without
                // a known stock fails. For example Quantity 12 against NowQuantity 10 is rejected.
                if (sAllowZeroOut == "1")
                {
                    intLoop = NowGridInput.Rows.Fixed;
                    for (; intLoop < intEndRowNumber; intLoop++)
                    {
                        deciNowQuantity = new decimal(0);
                        deciBillQuantity = new decimal(0);

                        strTip = "第(" + Convert.ToString(intLoop - NowGridInput.Rows.Fixed + 1).Trim() + ")行";

                        if (NowGridInput[intLoop, "Quantity"] != null) deciBillQuantity = CommonFunction.NumberDeci(decimal.Parse(NowGridInput[intLoop, "Quantity"].ToString()));
                        if (NowGridInput[intLoop, "NowQuantity"] != null) deciNowQuantity = CommonFunction.NumberDeci(decimal.Parse(NowGridInput[intLoop, "NowQuantity"].ToString()));

                        if (deciBillQuantity > deciNowQuantity)
                        {
                            MessageWindow.Show(strTip + "出库数量不可大于当前存货量" + deciNowQuantity.ToString() + "！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                            NowGridInput.Focus();
                            if (NowGridInput.Cols.Contains("Quantity")) NowGridInput.Select(intLoop, NowGridInput.Cols["Quantity"].Index);
                            SendKeys.Send(' '.ToString());
                            return false;
                        }
                    }
                }
                #endregion
			}
			return true;
		}
		#endregion

		
		#region BillOperation
		/// <summary>
		/// Kf_MoveBill_InputTextTextChangedLeave
		/// </summary>
		private void Kf_MoveBill_InputTextTextChangedLeave(object sender, System.EventArgs e)
		{
			MyInputText EditText = sender as MyInputText;
			// Only a validated, non-empty WareHouseOutCode triggers a refresh; an empty
			// ValidityValue marks the entry as valid.
			if(EditText != null && EditText.Name == "WareHouseOutCode")
			{
				if(EditText.Text.Trim() != "" && EditText.ValidityValue == string.Empty)
				{
					this.RefreshNowQuanity(EditText.Text.Trim());
				}
			}
		}

		#endregion

		#region Kf_MoveBill_InputCheckBoxCheckedChanged
		/// <summary>
		/// Kf_MoveBill_InputCheckBoxCheckedChanged
		/// </summary>
		private void Kf_MoveBill_InputCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			InputCheckBox sender_ICB = sender as InputCheckBox;
			// The IsCopyRow checkbox mirrors the grid's RowDataCopy flag; SetAnchor sets the
			// checkbox from the flag at load.
			if(sender_ICB != null && sender_ICB.Name == "IsCopyRow")
			{
				GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;
				if(NowGridInput != null)
				{
					NowGridInput.RowDataCopy = sender_ICB.Checked;
				}
			}
		}
		#endregion



		#region Kf_MoveBill_ButtonClick
		/// <summary>
		/// Kf_MoveBill_ButtonClick
		/// </summary>
		private void Kf_MoveBill_ButtonClick(object sender, System.EventArgs e)
		{
			XPButton sender_XPB = sender as XPButton;

			// Extra buttons are told apart by control name; buttons with other names do nothing
			// here.
			if(sender_XPB != null)
			{
				if(sender_XPB.Name == "FindMatButton") FindMatButton_Click();

				if(sender_XPB.Name == "Collect1Button") CollectButton_Click(1);

				if(sender_XPB.Name == "Collect2Button") CollectButton_Click(2);

				if(sender_XPB.Name == "BoxButton") BoxButton_Click();
			}
		}
		#endregion

		#region FindMatButton_Click
		/// <summary>
		/// FindMatButton_Click
		/// </summary>
		private void FindMatButton_Click()
		{
			// 根据调出仓生成存货
			MyInputText  EditWareHouseCode = this.FindControl("WareHouseOutCode") as MyInputText;
			if(EditWareHouseCode != null)
			{
				// Material selection needs a valid out-warehouse; the dialog is filtered by that
				// warehouse code.
				if(EditWareHouseCode.Text.Trim() == "" || EditWareHouseCode.ValidityValue != string.Empty)
				{
					MessageWindow.Show("请先录入调出库！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
					EditWareHouseCode.Select();
					return;
				}
			}
			else
			{
				MessageWindow.Show("仓库实体不存在！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			
			Kf_MoveBillDsc FrmDsc = new Kf_MoveBillDsc();
			FrmDsc.WareHouseCode = EditWareHouseCode.Text;
			FrmDsc.ShowDialog();
			
			// A null SelectData means nothing was chosen and the grid is left as it is. Otherwise
			// the first table becomes the grid data, assigned while ReferenceDataOperation is
			// true, then totals are recomputed and on-hand quantities loaded for the new rows.
			if(FrmDsc.SelectData != null)
			{
				GridInput NowGridInput = (GridInput) this.FindControl(this.GridInputName);
				NowGridInput.ReferenceDataOperation = true;
				NowGridInput.GridDataSource = FrmDsc.SelectData.Tables[0];
				NowGridInput.ReferenceDataOperation = false;
				NowGridInput.SumOperation();

				this.RefreshNowQuanity(EditWareHouseCode.Text);
			}
		}
		#endregion

		#region CollectButton_Click
		/// <summary>
		/// CollectButton_Click
		/// </summary>
		private void CollectButton_Click(int CollectType)
		{
			// Summary views require a loaded bill.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim() == "")
			{
				MessageWindow.Show("当前无可操作的单据！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}

			Kf_MoveCollectBill FrmCollect = new Kf_MoveCollectBill();
			// Type 1 and 2 choose the layout code and the server query for the summary form; the
			// form gets a copy of the current query condition so it cannot change this form's
			// table.
			switch(CollectType)
			{
				case 1:
					FrmCollect = new Kf_MoveCollectBill("Kf_MoveCollect1Bill","Kf_Move_QueryCollect1");
					break;
				case 2:
					FrmCollect = new Kf_MoveCollectBill("Kf_MoveCollect2Bill","Kf_Move_QueryCollect2");
					break;
			}

			
			if(FrmCollect != null)
			{
				FrmCollect.Copy = false;
				FrmCollect.QueryCondition = this.QueryCondition.Copy();
				FrmCollect.OperationState = StaticVariable.OperationState.Browse;
				FrmCollect.QueryData = (DataTable)null;

				FrmCollect.ShowDialog();
			}
		}
		#endregion

		#region BoxButton_Click
		/// <summary>
		/// BoxButton_Click
		/// </summary>
		private void BoxButton_Click()
		{
			GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;
			if(NowGridInput != null)
			{
				// Both columns must exist; the unit weight and box columns are toggled together in
				// the detail and summary grids so their layouts stay aligned.
				if(!NowGridInput.Cols.Contains("UnitWeight")) return;
				if(!NowGridInput.Cols.Contains("BoxQuantity")) return;

				NowGridInput.Cols["UnitWeight"].Visible = !NowGridInput.Cols["UnitWeight"].Visible;
				NowGridInput.Cols["BoxQuantity"].Visible = !NowGridInput.Cols["BoxQuantity"].Visible;

				NowGridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible = !NowGridInput.Sum_FlexGrid.Cols["UnitWeight"].Visible;
				NowGridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !NowGridInput.Sum_FlexGrid.Cols["BoxQuantity"].Visible;

				NowGridInput.RefreshSumGridAppearance();
			}

			// The print layout follows the box column's visibility, so it is recomputed after
			// every toggle.
			this.SetBillReportCode();
		}
		#endregion

		#region SetBillReportCode
		/// <summary>
		/// SetBillReportCode
		/// </summary>
		private void SetBillReportCode()
		{
			GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;
			bool bIsUnit = false;

			if(NowGridInput != null)
			{
				if(NowGridInput.Cols.Contains("BoxQuantity") && NowGridInput.Cols["BoxQuantity"].Visible == true)
				{
					bIsUnit  = true;
				}
			}

			// For example, with InputTextStylesCode "Kf_MoveBill" and a visible BoxQuantity
			// column, the report code becomes "Kf_MoveBill_Unit"; otherwise it is "Kf_MoveBill".
			if(bIsUnit)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
			}

			if(!bIsUnit)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim();
			}
		}
		#endregion

		#region SetAnchor
		/// <summary>
		/// SetAnchor
		/// </summary>
		private void SetAnchor()
		{
			// Each control is looked up by name and skipped when absent; the collect and material
			// buttons are anchored to the top, the box button and copy-row checkbox to the bottom
			// left.
			XPButton NowXPButton = this.FindControl("Collect1Button") as XPButton;
			
			if(NowXPButton != null)
			{
				NowXPButton.Anchor = AnchorStyles.Top;
			}

			NowXPButton = this.FindControl("Collect2Button") as XPButton;
			
			if(NowXPButton != null)
			{
				NowXPButton.Anchor = AnchorStyles.Top;
			}

			NowXPButton = this.FindControl("FindMatButton") as XPButton;
			
			if(NowXPButton != null)
			{
				NowXPButton.Anchor = AnchorStyles.Top;
			}

			NowXPButton = this.FindControl("BoxButton") as XPButton;
			
			if(NowXPButton != null)
			{
				NowXPButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}

			InputCheckBox NowICB = this.FindControl("IsCopyRow") as InputCheckBox;
			
			if(NowICB != null)
			{
				NowICB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

				GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;

				if(NowGridInput != null)
				{
					NowICB.Checked = NowGridInput.RowDataCopy;
				}
			}
		}
		#endregion

		#region ParameterSetting
		/// <summary>
		/// ParameterSetting
		/// </summary>
		private void ParameterSetting()
		{
			string sPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
			GridInput NowGridInput;

			// When Gy_PriceView is "0", price and amount columns are hidden in both the detail and
			// the summary grid.
			if(sPriceView == "0")
			{
				NowGridInput = this.FindControl(this.GridInputName) as GridInput;

				if(NowGridInput != null)
				{
					if(NowGridInput.Cols.Contains("Price"))
					{
						NowGridInput.Cols["Price"].Visible = false;
					}

					if(NowGridInput.Cols.Contains("FMoney"))
					{
						NowGridInput.Cols["FMoney"].Visible = false;
					}

					if(NowGridInput.Sum_FlexGrid.Cols.Contains("Price"))
					{
						NowGridInput.Sum_FlexGrid.Cols["Price"].Visible = false;
					}

					if(NowGridInput.Sum_FlexGrid.Cols.Contains("FMoney"))
					{
						NowGridInput.Sum_FlexGrid.Cols["FMoney"].Visible = false;
					}

					NowGridInput.RefreshSumGridAppearance();
				}
			}

			string sAllowZeroOut = StaticVariable.GetAccInformation("Gy_AllowZeroOut");

			// When Gy_AllowZeroOut is "0", the NowQuantity column is hidden; RefreshNowQuanity and
			// the save check are both off for that value as well.
			if(sAllowZeroOut == "0")
			{
				NowGridInput = this.FindControl(this.GridInputName) as GridInput;

				if(NowGridInput != null)
				{
					if(NowGridInput.Cols.Contains("NowQuantity"))
					{
						NowGridInput.Cols["NowQuantity"].Visible = false;
					}

					if(NowGridInput.Sum_FlexGrid.Cols.Contains("NowQuantity"))
					{
						NowGridInput.Sum_FlexGrid.Cols["NowQuantity"].Visible = false;
					}

					NowGridInput.RefreshSumGridAppearance();
				}
			}
		}
		#endregion


		#region 获得仓库存货，刷新现存量
		/// <summary>
		/// 刷新现存量
		/// </summary>
		private void RefreshNowQuanity(string sWareHouseCode)
		{
			string sAllowZeroOut = StaticVariable.GetAccInformation("Gy_AllowZeroOut");

			// Nothing is queried when on-hand quantities are switched off by this setting.
			if(sAllowZeroOut == "0") return;

			GridInput NowGridInput = this.FindControl(this.GridInputName) as GridInput;
			string sMatInCodes;
			int intMatInrow;
			int intMatInLoop;
			QueryParameter sPara;
			DataSet ds;

			if(NowGridInput != null)
			{
				// The codes are collected as a quoted, comma-separated list with embedded quotes
				// doubled; codes A01 and B'2 give '','A01','B''2'. The leading '' keeps the list
				// non-empty.
				sMatInCodes = "''";

				intMatInrow = NowGridInput.AvailabilityDataRows + NowGridInput.Rows.Fixed;
                intMatInLoop = NowGridInput.Rows.Fixed;

				for(;intMatInLoop < intMatInrow;intMatInLoop++)
				{
                    if (NowGridInput.Cols.Contains("MatInCode") &&
                        NowGridInput[intMatInLoop, "MatInCode"] != null &&
                        NowGridInput[intMatInLoop, "MatInCode"].ToString().Trim() != "")
                    {
                        sMatInCodes = sMatInCodes + ",'" + NowGridInput[intMatInLoop, "MatInCode"].ToString().Trim().Replace("'", "''") + "'";	
                    }

                    // Every NowQuantity cell is cleared first, so rows missing from the server
                    // answer end up empty.
                    if (NowGridInput.Cols.Contains("NowQuantity")) NowGridInput[intMatInLoop, "NowQuantity"] = null;
				}

                // With no material codes the server is not called, but the cleared cells stay
                // empty.
                if (sMatInCodes == "''") return;

				sPara = new VelveDex.Win.Common.QueryParameter();
				sPara.Rows.Add(new object[]{"WareHouseCode",sWareHouseCode});
				sPara.Rows.Add(new object[]{"MatInCode",sMatInCodes});

				if(this.PublicServerOperation("Kf_Move_QueryNowQuantity",sPara,out ds))
				{
					if(ds.Tables.Contains("ReturnTable") && ds.Tables["ReturnTable"].Rows.Count > 0)
					{
						DataTable dt = ds.Tables["ReturnTable"];
						// Keying the result on MatInCode lets each grid row find its quantity with
						// Rows.Contains and Rows.Find.
						dt.PrimaryKey = new DataColumn[1]{dt.Columns["MatInCode"]};

						string sMatInID = string.Empty;

                        intMatInLoop = NowGridInput.Rows.Fixed;
						for(;intMatInLoop < intMatInrow;intMatInLoop++)
						{
							if(NowGridInput[intMatInLoop,"MatInCode"] != null && NowGridInput[intMatInLoop,"MatInCode"].ToString().Trim() != "")
							{
								sMatInID = NowGridInput[intMatInLoop,"MatInCode"].ToString().Trim();

								if(dt.Rows.Contains(new object[]{sMatInID}))
								{
									NowGridInput[intMatInLoop,"NowQuantity"] = CommonFunction.NumberDeci(decimal.Parse(dt.Rows.Find(new object[]{sMatInID})["NowQuantity"].ToString().Trim()));
								}
								else
								{
									NowGridInput[intMatInLoop,"NowQuantity"] = null;
								}
							}
						}
					}
				}
				else
				{
                    MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				}

				// The server DataSet and the parameter table are disposed once the grid has been
				// updated.
				if(ds != null) ds.Dispose();
				if(sPara != null) sPara.Dispose();
			}
		}
		#endregion
	}
}
