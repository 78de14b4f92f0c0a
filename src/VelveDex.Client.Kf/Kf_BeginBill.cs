/*
 * A bill-entry form built on FrmBill for a document with material rows, holding quantity, price,
 * money, box count, color and warehouse per row. Toolbar buttons, shortcut keys and extra buttons
 * are bound to add, update, delete, save, cancel, check, uncheck and navigate actions. Each action
 * calls a named server operation assigned in InitializeComponent. The base form's OperationState
 * drives the toolbar: ToolState enables buttons for each state, and ToolStateData then picks check
 * or uncheck depending on whether the Checker control holds a value. Grid edits recompute
 * dependent cells in the edited row, and moving between cells locks columns whose prerequisites
 * are empty.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using System.Data;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// Persistence, paging and control lookup stay in the base form; this class wires UI events to
	/// those calls and keeps the toolbar in step with the state.
	/// </summary>
	public class Kf_BeginBill : VelveDex.Win.Frm.FrmBill
	{
		/// <summary>
		/// Each toolbar button's Tag string is what toolBarBase_ButtonClick and SecurityOperation
		/// switch on, so a Tag changed without updating both switches makes that button do nothing.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		/// <summary>
		/// toolBarButton1, toolBarButton2 and toolBarButton3 are separators with no Tag, so a click
		/// on one of them stops at the null-Tag check in toolBarBase_ButtonClick.
		/// </summary>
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
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// InitializeComponent assigns the base form's object codes and server operation codes
		/// here, so they are already set when Load runs.
		/// </summary>
		public Kf_BeginBill()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on an explicit Dispose, following the
			// standard disposing pattern.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_BeginBill));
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
			// Kf_BeginBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1010";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Kf_BeginBill";
			this.Name = "Kf_BeginBill";
			this.QueryConditionObjectCode = "InOutMainID";
			this.ServerAbandonCheckOperationObjectCode = "Kf_Begin_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Kf_Begin_Check";
			this.ServerDelOperationObjectCode = "Kf_Begin_Delete";
			this.ServerInsertOperationObjectCode = "Kf_Begin_Insert";
			this.ServerQueryOperationObjectCode = "Kf_Begin_QueryOne";
			this.ServerUpdateOperationObjectCode = "Kf_Begin_Update";
			this.Text = "FrmBill---新增";
			this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Kf_BeginBill_InputGridCellEditChange);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_BeginBill_KeyDown);
			this.InputCheckBoxCheckedChanged += new System.EventHandler(this.Kf_BeginBill_InputCheckBoxCheckedChanged);
			this.ButtonClick += new System.EventHandler(this.Kf_BeginBill_ButtonClick);
			this.OperationStateChange += new System.EventHandler(this.Kf_BeginBill_OperationStateChange);
			this.Load += new System.EventHandler(this.Kf_BeginBill_Load);
			this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Kf_BeginBill_InputGridAfterRowColChange);

		}
		#endregion

		#region 自定义函数/过程

		/// <summary>
		/// Sets each toolbar button from OperationState. While adding or updating, only Save and
		/// Cancel are usable; in Input, everything except Save and Cancel is. States not listed
		/// leave the buttons as they were. Input enables both Check and Uncheck, so callers run
		/// ToolStateData afterwards to narrow that to one.
		/// </summary>
		private void ToolState()
		{
			//*******************************************************************************
			switch(this.OperationState)
			{
				// Adding and updating share one layout; with navigation disabled, the bill being
				// entered cannot be swapped for another by browsing.
				case FrmBase.DataOperation.BrowseAdd:

					AddButton.Enabled      = false;
					UpdateButton.Enabled   = false;
					DelButton.Enabled      = false;
					SaveButton.Enabled     = true;
					QuitButton.Enabled 	   = true;
					HeadRowButton.Enabled  = false;
					TopRowButton.Enabled   = false;
					DownRowButton.Enabled  = false;
					EndRowButton.Enabled   = false;
					CheckButton.Enabled    = false;
					AbandonCheckButton.Enabled = false;
					break;

				case FrmBase.DataOperation.BrowseUpdate:

					AddButton.Enabled      = false;
					UpdateButton.Enabled   = false;
					DelButton.Enabled      = false;
					SaveButton.Enabled     = true;
					QuitButton.Enabled 	   = true;
					HeadRowButton.Enabled  = false;
					TopRowButton.Enabled   = false;
					DownRowButton.Enabled  = false;
					EndRowButton.Enabled   = false;
					CheckButton.Enabled    = false;
					AbandonCheckButton.Enabled = false;
					break;

				// Input is the state reached after a save, a cancel or loading an existing bill,
				// where the bill is only viewed.
				case FrmBase.DataOperation.Input:

					AddButton.Enabled      = true;
					UpdateButton.Enabled   = true;
					DelButton.Enabled      = true;
					SaveButton.Enabled     = false;
					QuitButton.Enabled     = false;
					HeadRowButton.Enabled  = true;
					TopRowButton.Enabled   = true;
					DownRowButton.Enabled  = true;
					EndRowButton.Enabled   = true;
					CheckButton.Enabled    = true;
					AbandonCheckButton.Enabled = true;
					break;
			}
            
		}

		/// <summary>
		/// The bill counts as checked when the Checker control's trimmed text is neither empty nor
		/// the literal "null". A checked bill offers only Uncheck; an unchecked one offers only
		/// Check.
		/// </summary>
		private void ToolStateData()
		{
			if (Convert.ToString(FindControl(this.CheckObjectCode).Text).Trim()!="" && Convert.ToString(FindControl(this.CheckObjectCode).Text).Trim()!="null")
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
        /// 浏览数据
        /// </summary>
		private void BrowseOperation()
		{
			// Loads the bill selected by QueryCondition through the query server operation named
			// in ServerQueryOperationObjectCode, then shows it with BillBrowseData.
			DataSet ds;

			if (QueryOperation(this.ServerQueryOperationObjectCode,out ds))
            {
                BillBrowseData(ds,false);
                // While Copy is set, ToolStateData is skipped, so the buttons keep what ToolState
                // gave them; Load clears Copy right after its first call here.
                if (!this.Copy)
				{
					ToolStateData();
				}
            }
			else{
				// A failed query in Input state resets the input controls through
				// BillInputControlResume before the error is shown.
				if(this.OperationState == FrmBase.DataOperation.Input)
				{
					BillInputControlResume();
				}
				// The message comes from the first row of the returned Exception table; a null ds
				// shows nothing.
				if(ds != null)
				MessageWindow.Show(ds.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
       }

        /// <summary> 
        /// 保存： 
        /// </summary>
		private void SaveButtonOperation()
		{
            #region 检查
			// Header checks run before grid checks, and a false result from either ends the save
			// before anything is sent to the server.
			if (!BillDataValidity()) return;
			if (!this.JudgeGridDataValid()) return;
            #endregion

			DataSet OperationInformationDs;
			// GetBillData is read once, and the same DataSet goes to whichever server operation
			// the state selects.
			DataSet SaveDs = GetBillData;

			// Only BrowseAdd (insert) and BrowseUpdate (update) save; in any other state this call
			// does nothing. Success returns the form to Input. On failure the message comes from
			// the first row of the first table of the returned DataSet.
			switch(this.OperationState)
			{
				case FrmBase.DataOperation.BrowseAdd:
					if (SaveOperation(this.ServerInsertOperationObjectCode,SaveDs,out OperationInformationDs)) 
					{
						this.OperationState = FrmBase.DataOperation.Input;
					}
					else
						MessageWindow.Show(OperationInformationDs.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);	
					break;

				case FrmBase.DataOperation.BrowseUpdate:
					if (SaveOperation(this.ServerUpdateOperationObjectCode,SaveDs,out OperationInformationDs))
						this.OperationState = FrmBase.DataOperation.Input;
					else
						MessageWindow.Show(OperationInformationDs.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
					break;
			}
		}

        /// <summary> 
        /// 删除 
        /// </summary>
		private void DelButtonOperation()
		{
			DataSet OperationInformationDs;
			// Deletion is refused when no bill is loaded, meaning the QueryConditionObjectCode
			// control is empty.
			if (FindControl(QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			// A checked bill cannot be deleted; this uses the same Checker test as ToolStateData.
			if (FindControl(this.CheckObjectCode).Text.Trim()!="" && FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			// A null QueryCondition ends the call quietly, before the confirmation prompt.
			if (QueryCondition == null) return;

			if(MessageWindow.Show("是否删除当前单据？",StaticVariable.MessageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Question) == DialogResult.No)
				return;

			// After a successful delete the controls are reset, and if QueryCondition is still set
			// the form browses again and shows whatever the query now returns.
			if(DeleteOperation(ServerDelOperationObjectCode,out OperationInformationDs))
			{
				BillInputControlResume();
				if(QueryCondition != null) BrowseOperation();
			}
			else
			{
				MessageWindow.Show(OperationInformationDs.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

        /// <summary> 
        /// 修改 
        /// </summary>
		private void  UpdateButtonOperation()
		{
			// Uses the same guards as deletion: a bill must be loaded and unchecked before the
			// form enters BrowseUpdate, whose button layout is set by ToolState.
			if (FindControl(QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			if (FindControl(this.CheckObjectCode).Text.Trim()!="" && FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			this.OperationState = FrmBase.DataOperation.BrowseUpdate;
		}

        /// <summary> 
        /// 放弃 
        /// </summary>
		private void QuitButtonOperation()
		{
			// Cancel returns to Input and resets the controls. When a QueryCondition exists, it
			// then reloads the bill from the server in place of the edited values.
			this.OperationState = FrmBase.DataOperation.Input;
			BillInputControlResume();
			if(QueryCondition != null) BrowseOperation();
        
		}

        /// <summary>
        /// 审核
        /// </summary>
        private void CheckButtonOperation()
        {
			DataTable TempQueryCondition;

			if (FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			// A copy of QueryCondition is used, so the extra Checker and CheckDate rows reach the
			// check operation without changing the form's own condition table. The table needs
			// Name and Value columns for these rows.
			TempQueryCondition = this.QueryCondition.Copy();
			DataRow dr = TempQueryCondition.NewRow();
			dr["Name"]="Checker";
			dr["Value"]=StaticVariable.OperationUserCode;
			TempQueryCondition.Rows.Add(dr);
			dr = TempQueryCondition.NewRow();
			dr["Name"]="CheckDate";
			dr["Value"]=StaticVariable.NewDateTime.ToString();
			TempQueryCondition.Rows.Add(dr);

			DataSet OperationInformationDs;

			// On success the header controls are filled locally with the current user and time,
			// with no re-query. ToolStateData then switches to Uncheck because Checker is no
			// longer empty.
			if (this.CheckOperation(this.ServerCheckOperationObjectCode,TempQueryCondition,out OperationInformationDs))
			{
				((VelveDex.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = StaticVariable.OperationUserCode;
				((VelveDex.Win.UserControl.MyInputText)this.FindControl("CheckerName")).TextBoxText = StaticVariable.OperationUserName;
				((VelveDex.Win.UserControl.MyInputText)this.FindControl("CheckDate")).TextBoxText = StaticVariable.NewDateTime.ToString();
				ToolStateData();
			}
			else
			{
				MessageWindow.Show(OperationInformationDs.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
        }

        /// <summary>
        /// 弃审
        /// </summary>
        private void AbandonCheckButtonOperation()
        {
			DataTable TempQueryCondition;

			if (FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}

			// Uncheck sends an unmodified copy of QueryCondition. On success it blanks Checker,
			// CheckerName and CheckDate, so ToolStateData turns Check back on.
			TempQueryCondition = this.QueryCondition.Copy();

			DataSet OperationInformationDs;

			if (this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,TempQueryCondition,out OperationInformationDs))
			{
				((VelveDex.Win.UserControl.MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText = "";
				((VelveDex.Win.UserControl.MyInputText)this.FindControl("CheckerName")).TextBoxText = "";
				((VelveDex.Win.UserControl.MyInputText)this.FindControl("CheckDate")).TextBoxText = "";
				ToolStateData();
			}
			else
			{
				MessageWindow.Show(OperationInformationDs.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
        }

        #region 定位相关

        /// <summary> 
        /// 首张 
        /// </summary>
		private void HeadRowButtonOperation()
		{
			// Each navigation call moves the base form's position, and BrowseOperation reloads the
			// bill only when that move returns true.
			if (this.HeadPage()) BrowseOperation();
		}

        /// <summary> 
        /// 末张 
        /// </summary>
		private void EndRowButtonOperation()
		{
			if (this.EndPage()) BrowseOperation();
		}

        /// <summary> 
        /// 上张 
        /// </summary>
		private void TopRowButtonOperation()
		{
			// When TopPage returns false, HeadPage is tried instead, so a failed step back lands
			// on the first bill if HeadPage succeeds.
			if (this.TopPage()) 
				BrowseOperation();
			else
			{
				if (this.HeadPage()) BrowseOperation();
			}
		}

        /// <summary> 
        /// 下张 
        /// </summary>
		private void DownRowButtonOperation()
		{
			// Mirrors the step back: when DownPage returns false, EndPage is tried, so a failed
			// step forward lands on the last bill if EndPage succeeds.
			if (this.DownPage()) 
				BrowseOperation();
			else
			{
				if (this.EndPage()) BrowseOperation();
			}
		}

        #endregion

        /// <summary>
        /// 获取生成单号
        /// </summary>
        private void GetBillIdCodeOperation()
        {
            string BillIDNumberID = this.BillIdNumberCode;

            string StrBillID;
            string StrBillCode;

            // Asks for a new bill id and bill code using BillIdNumberCode and the date shown in
            // the GetKyYearPeriodDateObjectCode control. On success the code goes into the
            // BillCodeObjectCode control and the id into BillIDObjectCode; on failure both keep
            // their previous text.
            if (this.GetBillIdCode(BillIDNumberID, this.FindControl(this.GetKyYearPeriodDateObjectCode).Text, "",false,out StrBillID, out StrBillCode))
            {
                this.FindControl(this.BillCodeObjectCode).Text = StrBillCode;
                this.FindControl(this.BillIDObjectCode).Text = StrBillID; 
            }
        }

        #endregion
		
		#region 事件
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators have no Tag and are ignored. Permission is checked before dispatch, so a
			// denied action does nothing.
			if (e.Button.Tag == null) return;
			if (!SecurityOperation(sender,e.Button.Tag.ToString())) return;

			switch (e.Button.Tag.ToString())
			{
				case "AddButton":
					// Add only changes the state; the OperationStateChange handler then fetches
					// the new bill id and code.
					this.OperationState = FrmBase.DataOperation.BrowseAdd;	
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
					// Help sends an F1 keystroke to the active control.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;

				case "ExitButton":
					this.Close();
					break;
			}
		}

        /// <summary>
        /// 操作状态
        /// </summary>
		private void Kf_BeginBill_OperationStateChange(object sender, System.EventArgs e)
		{
			// ToolState runs first so that, in Input, ToolStateData's check/uncheck choice
			// overrides its blanket enable. Entering BrowseAdd also requests a new bill id and
			// code.
			ToolState();
			if (this.OperationState == FrmBase.DataOperation.BrowseAdd)
            {
                //获取生成单号
                this.GetBillIdCodeOperation(); 
            }
			if (this.OperationState == FrmBase.DataOperation.Input)
				ToolStateData();
		}

		/// <summary>
		/// 加载
		/// </summary>
		private void Kf_BeginBill_Load(object sender, System.EventArgs e)
		{
			// The bill is browsed before the grid is configured. SetBillReportCode runs last so it
			// reads the final visibility of the BoxQuantity column.
			ToolState();
			//判断是查询单据
			if (this.OperationState == FrmBase.DataOperation.Input || this.Copy)//判断是取单据	
			{
				BrowseOperation();//取单据
				// Copy is cleared after the first browse, so later browses (navigation, cancel,
				// delete) refresh the check buttons again.
				this.Copy = false;
			}

            //参数设置
            this.ParameterSetting();

			//对控件进行锚定
			this.SetAnchor();
			//设置录入打印模板
			this.SetBillReportCode();
		}

        #region 单据录入
		private void Kf_BeginBill_InputGridCellEditChange(object sender, VelveDex.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			// Recomputes dependent cells of the edited row based on e.ColumnName, and several
			// blocks can run for one edit: InQuantity triggers the money, box and re-profit
			// blocks. Cells are read through the CommonFunction rounding helpers, and an empty
			// cell counts as zero. Every computed result that comes out zero is written back as
			// null, so the cell shows blank.
			VelveDex.Win.UserControl.GridInput Grid = (VelveDex.Win.UserControl.GridInput)sender;
			decimal InQuantity = 0.0000M;
			decimal FactPrice = 0.00M;
			decimal InMoney = 0.0000M;
			decimal InReProfitRate = 0.0000M;
            decimal InReProfit = 0.00M;
			decimal UnitWeight = 0.0000M;
			int BoxQuantity = 0;

			// A price or quantity edit sets money to price times quantity, e.g. 2.5 × 4 = 10. A
			// zero price also clears the FactPrice cell.
			if (e.ColumnName=="FactPrice" || e.ColumnName=="InQuantity")
			{
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));//判断是不是空值
				if (Grid[e.Row,"FactPrice"]!=null) FactPrice = CommonFunction.UnitPriceDeci(decimal.Parse(Grid[e.Row,"FactPrice"].ToString()));//判断是不是空值
				InMoney = CommonFunction.MoneyDeci(FactPrice*InQuantity);
				if (InMoney!=0.0000M)
				{
					Grid[e.Row,"InMoney"] = InMoney;
				}
				else
				{
					Grid[e.Row,"InMoney"] = null;
				}
				if (FactPrice==0.0000M)
				{
					Grid[e.Row,"FactPrice"] = null;
				}
			}
			
			// A money edit derives the unit price as money divided by quantity, e.g. 100 ÷ 8 =
			// 12.5. With no quantity, the price stays zero and the FactPrice cell is cleared.
			if (e.ColumnName=="InMoney")
			{
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));//判断是不是空值
				if (Grid[e.Row,"InMoney"]!=null) InMoney = CommonFunction.MoneyDeci(decimal.Parse(Grid[e.Row,"InMoney"].ToString()));//判断是不是空值
				if (InQuantity != 0.0000M)
				{
                    FactPrice = CommonFunction.UnitPriceDeci(InMoney / InQuantity);
				}
				if (InMoney !=0.00M)
				{
					Grid[e.Row,"InMoney"] = InMoney;

				}
				else
				{
					Grid[e.Row,"InMoney"] = null;
				}
				if (FactPrice!=0.0000M)
				{
					Grid[e.Row,"FactPrice"] = FactPrice;
				}
				else
				{
					Grid[e.Row,"FactPrice"] = null;
				}
			}
			// Boxes are rounded up, e.g. quantity 10 with unit weight 3 gives Ceiling(3.33) = 4. A
			// zero or empty unit weight gives no box count.
			if (e.ColumnName=="InQuantity" || e.ColumnName=="UnitWeight")
			{
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));
				if (Grid[e.Row,"UnitWeight"]!=null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"UnitWeight"].ToString()));
				if (UnitWeight != 0)
				{
					BoxQuantity = Convert.ToInt32(System.Math.Ceiling(Convert.ToDouble(InQuantity / UnitWeight)));
				}
				else
				{
					BoxQuantity = 0;
				}
                if (BoxQuantity == 0)
                {
                    Grid[e.Row, "BoxQuantity"] = null;
                }
                else
                {
				    Grid[e.Row,"BoxQuantity"] = BoxQuantity;
                }
			}
			// A box edit fills the quantity only when a unit weight exists and no quantity has
			// been entered yet, e.g. 4 boxes × 2.5 = 10. Otherwise the handler returns at once: an
			// existing quantity is not overwritten, and the re-profit block below is skipped as
			// well.
			if (e.ColumnName=="BoxQuantity")
			{
                if (Grid[e.Row, "UnitWeight"] != null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row, "UnitWeight"].ToString()));
				if (Grid[e.Row,"BoxQuantity"]!=null) BoxQuantity = int.Parse(Grid[e.Row,"BoxQuantity"].ToString());
				if (Grid[e.Row,"FactPrice"]!=null) FactPrice = CommonFunction.UnitPriceDeci(decimal.Parse(Grid[e.Row,"FactPrice"].ToString()));
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));
				if (UnitWeight != 0 && InQuantity == 0)
				{
					InQuantity = CommonFunction.NumberDeci(BoxQuantity * UnitWeight);
				}
				else
				{
					return;
				}
				InMoney = CommonFunction.MoneyDeci(FactPrice*InQuantity);
				if (InMoney != 0.0000M)
				{
					Grid[e.Row,"InMoney"] = InMoney;
				}
				else
				{
					Grid[e.Row,"InMoney"] = null;
				}
                if (InQuantity == 0)
                {
                    Grid[e.Row, "InQuantity"] = null;
                }
                else
                {
                    Grid[e.Row, "InQuantity"] = InQuantity;
                }
			}

			// Re-profit is quantity times rate, e.g. 20 × 0.5 = 10. The rate is rounded to four
			// decimals by formatting with ###,##0.0000 and parsing back, so 0.123456 becomes
			// 0.1235. The cell's previous re-profit is replaced, not added to.
			if (e.ColumnName=="InQuantity" || e.ColumnName=="InReProfitRate" || e.ColumnName=="BoxQuantity")
			{
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));
				else InQuantity = 0.0000M;
				if (Grid[e.Row,"InReProfitRate"]!=null) InReProfitRate = decimal.Parse(decimal.Parse(Grid[e.Row,"InReProfitRate"].ToString()).ToString("###,##0.0000"));
				else InReProfitRate = 0.0000M;
                if (Grid[e.Row, "InReProfit"] != null) InReProfit = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row, "InReProfit"].ToString()));
                else InReProfit = 0.00M;
				InReProfit = InQuantity * InReProfitRate;
                if (InReProfit == 0.0000M) Grid[e.Row, "InReProfit"] = null;
                else Grid[e.Row, "InReProfit"] = InReProfit;
			}

            // Editing re-profit solves for the rate instead, e.g. 10 ÷ 20 = 0.5. With no quantity
            // the rate cell is cleared and the typed profit is left as it is.
            if (e.ColumnName == "InReProfit")
            {
				if (Grid[e.Row,"InQuantity"]!=null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row,"InQuantity"].ToString()));
				else InQuantity = 0.0000M;
                if (InQuantity == 0.0000M) Grid[e.Row, "InReProfitRate"] = null;
                else
                {
                    if (Grid[e.Row, "InReProfit"] != null) InReProfit = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row, "InReProfit"].ToString()));
                    else InReProfit = 0.00M;
                    InReProfitRate = InReProfit / InQuantity;
                    if (InReProfitRate == 0.00M)
                    {
                        Grid[e.Row, "InReProfitRate"] = null;
                    }
                    else
                    {
                        Grid[e.Row, "InReProfitRate"] = InReProfitRate;
                    }
                }
            }

            // Choosing a material or color recomputes money, boxes and re-profit together, using
            // the formulas above on whatever quantity, price, rate and unit weight the row now
            // holds.
            if (e.ColumnName == "MaterialCode" || e.ColumnName == "ColorCode" || e.ColumnName == "ColorName")
            {
                if (Grid[e.Row, "InQuantity"] != null) InQuantity = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row, "InQuantity"].ToString()));//判断是不是空值
                if (Grid[e.Row, "FactPrice"] != null) FactPrice = CommonFunction.UnitPriceDeci(decimal.Parse(Grid[e.Row, "FactPrice"].ToString()));//判断是不是空值
                if (Grid[e.Row, "InReProfitRate"] != null) InReProfitRate = decimal.Parse(decimal.Parse(Grid[e.Row, "InReProfitRate"].ToString()).ToString("###,##0.0000"));
                else InReProfitRate = 0.0000M;
                if (Grid[e.Row, "UnitWeight"] != null) UnitWeight = CommonFunction.NumberDeci(decimal.Parse(Grid[e.Row, "UnitWeight"].ToString()));
                if (UnitWeight != 0)
                {
                    BoxQuantity = Convert.ToInt32(System.Math.Ceiling(Convert.ToDouble(InQuantity / UnitWeight)));
                }
                else
                {
                    BoxQuantity = 0;
                }
                InMoney = CommonFunction.MoneyDeci(FactPrice * InQuantity);
                InReProfit = InQuantity * InReProfitRate;
                if (InReProfit == 0.0000M) Grid[e.Row, "InReProfit"] = null;
                else Grid[e.Row, "InReProfit"] = InReProfit;
                if (InMoney != 0.0000M)
                {
                    Grid[e.Row, "InMoney"] = InMoney;
                }
                else
                {
                    Grid[e.Row, "InMoney"] = null;
                }
                if (FactPrice == 0.0000M)
                {
                    Grid[e.Row, "FactPrice"] = null;
                }
                if (BoxQuantity == 0)
                {
                    Grid[e.Row, "BoxQuantity"] = null;
                }
                else
                {
                    Grid[e.Row, "BoxQuantity"] = BoxQuantity;
                }
            }
        }

		private void Kf_BeginBill_ButtonClick(object sender, System.EventArgs e)
		{
			// Routes the extra XPButtons by Name: the three collect buttons open summary forms 1
			// to 3, and BoxButton toggles the box columns. Any other sender is ignored.
			VelveDex.Win.UserControl.XPButton xpbutton = sender as VelveDex.Win.UserControl.XPButton;
			if( xpbutton !=null)
			{
				if (xpbutton.Name == "Collect1Button")
				{
					CollectButton_Click(1);
				}
				if (xpbutton.Name == "Collect2Button")
				{
					CollectButton_Click(2);
				}
				if (xpbutton.Name == "Collect3Button")
				{
					CollectButton_Click(3);
				}
				if (xpbutton.Name == "BoxButton")
				{
					this.BoxButton_Click();
				}
			}
		}

		private void Kf_BeginBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
		{
			VelveDex.Win.UserControl.GridInput Grid = (VelveDex.Win.UserControl.GridInput)sender;
			// An index of 0 or below on either axis exits before any column lookup.
			if (Grid.Row <= 0 || Grid.Col <= 0) return;
			string ColName = Grid.Cols[Grid.Col].Name.Trim();
			// Amount columns become editable only once the row has a non-blank MaterialCode. The
			// setting applies to the whole column and is redone on every cursor move, so it
			// reflects the current row.
			if (ColName == "FactPrice" || ColName == "InQuantity" || ColName == "InMoney" || ColName == "BoxQuantity")
			{
				if (Grid.Cols.Contains("MaterialCode") && Grid[Grid.Row,"MaterialCode"]!=null && Grid[Grid.Row,"MaterialCode"].ToString().Trim() != "")
				{
					Grid.Cols[ColName].AllowEditing = true;
				}
				else
				{
					Grid.Cols[ColName].AllowEditing = false;
				}
			}

            // Color columns are editable only when the row's IsColor cell is true; a non-null
            // IsColor value must be a bool for the cast.
            if (ColName == "ColorCode" || ColName == "ColorName")
            {
                if (Grid.Cols.Contains("IsColor") && Grid[Grid.Row, "IsColor"] != null && (bool)Grid[Grid.Row, "IsColor"])
                {
                    Grid.Cols[ColName].AllowEditing = true;
                }
                else
                {
                    Grid.Cols[ColName].AllowEditing = false;
                }
            }

			// BoxQuantity is gated twice: this later non-zero UnitWeight check overrides the
			// MaterialCode result above for that column.
			if (ColName == "BoxQuantity")
			{
				if (Grid.Cols.Contains("UnitWeight") && Grid[Grid.Row,"UnitWeight"]!=null && decimal.Parse(Grid[Grid.Row,"UnitWeight"].ToString()) != 0)
				{
					Grid.Cols[ColName].AllowEditing = true;
				}
				else
				{
					Grid.Cols[ColName].AllowEditing = false;
				}
			}
		}
        #endregion

		private void Kf_BeginBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Shortcuts act only when the matching toolbar button is enabled, so keys follow
			// ToolState's rules. F5 and F3 also pass the permission check; F6 and the navigation
			// keys skip it, which matches SecurityOperation returning true for them.
			switch (e.KeyCode) 
			{
				case Keys.F5:
					if (AddButton.Enabled)
					{
						//判断功能权限
						if (!SecurityOperation(sender,AddButton.Tag.ToString())) return;
						this.OperationState = FrmBase.DataOperation.BrowseAdd; 
					}
					break;
				case Keys.F3:
					if (UpdateButton.Enabled)
					{
						//判断功能权限
						if (!SecurityOperation(sender,UpdateButton.Tag.ToString())) return;
						this.UpdateButtonOperation();
					}
					break;
				case Keys.F6:
					if (SaveButton.Enabled) 
					{
						this.SaveButtonOperation();
					}
					break;
				case Keys.PageDown:
					// ModifierKeys is read when the key is handled. PageUp, PageDown, Home and End
					// without Ctrl do nothing here.
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (DownRowButton.Enabled) 
						{
							this.DownRowButtonOperation();
						}
					}
					break;
				case Keys.PageUp:
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (TopRowButton.Enabled)
						{
							this.TopRowButtonOperation();
						}
					}
					break;
				case Keys.Home:
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (HeadRowButton.Enabled)
						{
							this.HeadRowButtonOperation();
						}
					}
					break;
				case Keys.End:
					if((ModifierKeys & Keys.Control) == Keys.Control)
					{
						if (EndRowButton.Enabled)
						{
							this.EndRowButtonOperation();
						}
					}
					break;
				// F4 is caught and does nothing.
				case Keys.F4:
					break;
			}
		}

        /// <summary>
        /// 功能权限
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="KeyString"></param>
        /// <returns></returns>
        private bool SecurityOperation(object sender, string KeyString)
        {
            // An empty key grants access. Add, Update and Delete need the Kf_Begin_Edit right,
            // while Check and Uncheck need Kf_Begin_Check. Any other key, such as Save or
            // navigation, is allowed.
            if (KeyString.Trim() == "") return true;

            string Sec_Operation = "Kf_Begin_Edit";
            string Sec_Check = "Kf_Begin_Check";

            switch(KeyString)
            {
                case "AddButton":
                    return CommonFunction.Security(Sec_Operation); 
                case "UpdateButton":
                    return CommonFunction.Security(Sec_Operation);
                case "DelButton":
                    return CommonFunction.Security(Sec_Operation);
                case "CheckButton":
                    return CommonFunction.Security(Sec_Check);
                case "AbandonCheckButton":
                    return CommonFunction.Security(Sec_Check);
            }

            return true;
        }

		/// <summary>
		/// 单据是否有效
		/// </summary>
		/// <returns></returns>
		private bool JudgeGridDataValid()
		{
			// Checks only the entered rows, from Rows.Fixed up to Rows.Fixed +
			// AvailabilityDataRows; when no grid is found, validation passes.
			VelveDex.Win.UserControl.GridInput Grid = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if (Grid!=null)
			{
				bool IsColor;
				int tmpAvailabilityData = Grid.AvailabilityDataRows + Grid.Rows.Fixed;
				string strRow;
				for (int i=Grid.Rows.Fixed;i<tmpAvailabilityData;i++)
				{
					IsColor = false;
					// An empty IsColor cell counts as false. A non-null IsColor value must be a
					// bool for this cast.
					if (Grid.Cols.Contains("IsColor") && Grid[i,"IsColor"] != null) IsColor = (bool)Grid[i,"IsColor"];
					// Messages number rows from 1: with one fixed row, grid row 1 is reported as
					// row (1).
					strRow = "第(" +  Convert.ToString(i - Grid.Rows.Fixed + 1).Trim() + ")行";
					// A row with IsColor true must have a color code. The first failure stops the
					// check, focuses that row's ColorName cell and sends it a space keystroke.
					if (IsColor && Grid.Cols.Contains("ColorCode") && (Grid[i,"ColorCode"] == null || Grid[i,"ColorCode"].ToString().Trim() == "") )
					{
						MessageWindow.Show(strRow +"\"色号\"不能为空！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
						Grid.Focus();
						if (Grid.Cols.Contains("ColorName")) Grid.Select(i,Grid.Cols["ColorName"].Index);
						SendKeys.Send(' '.ToString());
						return false;
					}
				}
                // When the account setting Gy_DefaultWareHouse is "1", each row whose
                // WareHouseCode differs from the header WareHouseCode control asks for
                // confirmation. Any answer other than Yes fails validation; rows with no warehouse
                // are skipped.
                string strDefaultWareHouse = StaticVariable.GetAccInformation("Gy_DefaultWareHouse");
                if (strDefaultWareHouse == "1")
                {
                    //判断物料属性仓库编号与单据录入仓库编号是否相等
                    string strWareHouseCode, strRowWareHouseCode;
                    strWareHouseCode = this.FindControl("WareHouseCode").Text.Trim();
                    for (int i = Grid.Rows.Fixed; i < tmpAvailabilityData; i++)
                    {
                        if (Grid.Cols.Contains("WareHouseCode") && Grid[i, "WareHouseCode"] != null && Grid[i, "WareHouseCode"].ToString().Trim() != "")
                        {
                            strRow = "第(" + Convert.ToString(i - Grid.Rows.Fixed + 1).Trim() + ")行";
                            strRowWareHouseCode = Grid[i, "WareHouseCode"].ToString();
                            if (strWareHouseCode != strRowWareHouseCode)
                            {
                                if (MessageWindow.Show(strRow + "物料默认仓库与单据录入仓库不一致,是否继续？", StaticVariable.MessageBoxTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
			}
			return true;
		}

        /// <summary>
        /// 复选框
        /// </summary>
		private void Kf_BeginBill_InputCheckBoxCheckedChanged(object sender, EventArgs e)
		{
			// Keeps the grid's RowDataCopy in step with the IsCopyRow check box. SetAnchor sets
			// the box from the grid at load, and this handler pushes user changes back to the
			// grid.
			VelveDex.Win.UserControl.InputCheckBox Ck = sender as VelveDex.Win.UserControl.InputCheckBox;
			if (Ck != null)
			{
				if (Ck.Name == "IsCopyRow")
				{
					VelveDex.Win.UserControl.GridInput GridInput =this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
					if (GridInput!=null)
					{
						GridInput.RowDataCopy = Ck.Checked;
					}
				}
			}
		}

		private void BoxButton_Click()
		{
			VelveDex.Win.UserControl.GridInput Grid = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if (Grid != null)
			{
				// Both columns must exist in the input grid. UnitWeight and BoxQuantity are then
				// flipped in the input grid and in its sum grid.
				if (!Grid.Cols.Contains("UnitWeight")) return;
				if (!Grid.Cols.Contains("BoxQuantity")) return;
				Grid.Cols["UnitWeight"].Visible = !Grid.Cols["UnitWeight"].Visible;
				Grid.Cols["BoxQuantity"].Visible = !Grid.Cols["BoxQuantity"].Visible;
				Grid.Sum_FlexGrid.Cols["UnitWeight"].Visible = !Grid.Sum_FlexGrid.Cols["UnitWeight"].Visible;
				Grid.Sum_FlexGrid.Cols["BoxQuantity"].Visible = !Grid.Sum_FlexGrid.Cols["BoxQuantity"].Visible;
				Grid.RefreshSumGridAppearance();
			}
			// The report code is recomputed after every toggle, even when no grid is found.
			SetBillReportCode();// 设置报表名称
		}
		private void SetBillReportCode()
		{
            VelveDex.Win.UserControl.GridInput Grid = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			bool booBoxQuantity = false;
			if (Grid != null)
			{
                // Picks the print template from BoxQuantity visibility: visible gives
                // InputTextStylesCode plus "_Unit", e.g. "Kf_BeginBill_Unit", otherwise the plain
                // code. A missing grid or column counts as hidden.
                if (Grid.Cols.Contains("BoxQuantity") && Grid.Cols["BoxQuantity"].Visible)
				{
					booBoxQuantity = true;
				}
			}
			if (booBoxQuantity)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim() + "_Unit";
			}
			if (!booBoxQuantity)
			{
				this.CurrentReportCode = this.InputTextStylesCode.Trim();
			}
		}

        /// <summary>
        /// 汇总按钮
        /// </summary>
        /// <param name="CollectType"></param>
		private void CollectButton_Click(int CollectType)
		{
			// Needs a loaded bill, the same test used by delete and check.
			if (FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);  
				return;
			}
			Kf_BeginCollectBill TempBill = new Kf_BeginCollectBill();
			switch (CollectType)
			{
				case 1:
					TempBill = new Kf_BeginCollectBill("Kf_BeginCollect1Bill","Kf_Begin_QueryCollect1");
					break;
				case 2:
					TempBill = new Kf_BeginCollectBill("Kf_BeginCollect2Bill","Kf_Begin_QueryCollect2");
					break;
				case 3:
					TempBill = new Kf_BeginCollectBill("Kf_BeginCollect3Bill","Kf_Begin_QueryCollect3");
					break;
			}
			// The summary form opens modally in Input state with its own style code, its own query
			// operation and a copy of QueryCondition, so it queries the same bill without sharing
			// the condition table.
			if (TempBill!=null)
			{
				TempBill.Copy = false;
				TempBill.QueryCondition = this.QueryCondition.Copy();
				TempBill.OperationState = VelveDex.Win.Frm.FrmBase.DataOperation.Input;
				TempBill.QueryData = null;
				TempBill.ShowDialog();
			}
		}

        /// <summary>
        /// 设置锚定
        /// </summary>
		private void SetAnchor()
		{
			// Pins the collect buttons to the top edge, and BoxButton and IsCopyRow to the
			// bottom-left. Each control is optional and skipped when FindControl returns nothing
			// of the expected type.
			VelveDex.Win.UserControl.XPButton xpButton = this.FindControl("Collect1Button") as VelveDex.Win.UserControl.XPButton;
			if (xpButton!=null)
			{
				xpButton.Anchor = AnchorStyles.Top;
			}
			xpButton = this.FindControl("Collect2Button") as VelveDex.Win.UserControl.XPButton;
			if (xpButton!=null)
			{
				xpButton.Anchor = AnchorStyles.Top;
			}
			xpButton = this.FindControl("Collect3Button") as VelveDex.Win.UserControl.XPButton;
			if (xpButton!=null)
			{
				xpButton.Anchor = AnchorStyles.Top;
			}
			xpButton = this.FindControl("BoxButton") as VelveDex.Win.UserControl.XPButton;
			if (xpButton!=null)
			{
				xpButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			}
			VelveDex.Win.UserControl.InputCheckBox Ck = this.FindControl("IsCopyRow") as VelveDex.Win.UserControl.InputCheckBox;
			if (Ck!=null)
			{
				Ck.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
				VelveDex.Win.UserControl.GridInput GridInput =this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
				if (GridInput!=null)
				{
					Ck.Checked = GridInput.RowDataCopy;
				}
			}
		}

        /// <summary>
        /// 参数设置
        /// </summary>
        private void ParameterSetting()
        {
			VelveDex.Win.UserControl.GridInput Grid = this.FindControl(this.GridInputName) as VelveDex.Win.UserControl.GridInput;
			if (Grid != null)
			{
				// When the account setting Gy_InReProfit is "0", both re-profit columns are hidden
				// in the input grid and its sum grid. The edit handler still computes their
				// values.
				string strInReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
				if (strInReProfit == "0")
				{
					if (Grid.Cols.Contains("InReProfit")) Grid.Cols["InReProfit"].Visible = false;
					if (Grid.Cols.Contains("InReProfitRate")) Grid.Cols["InReProfitRate"].Visible = false;
					if (Grid.Sum_FlexGrid.Cols.Contains("InReProfit")) Grid.Sum_FlexGrid.Cols["InReProfit"].Visible = false;
					if (Grid.Sum_FlexGrid.Cols.Contains("InReProfitRate")) Grid.Sum_FlexGrid.Cols["InReProfitRate"].Visible = false;
				}
			}
        }
		#endregion
	}
}
