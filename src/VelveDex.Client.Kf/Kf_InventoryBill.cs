/*
 * Implements the stock-count bill form on top of the shared bill form. Toolbar clicks and F-key
 * shortcuts pass a permission check and are then routed to per-action methods. Those methods
 * switch OperationState, call the named server operations for query, insert, update, delete, check
 * and abandon-check, and refresh the toolbar. When the base form raises OperationStateChange, the
 * handler re-enables buttons by state, fetches a new bill id and code on Add, and reapplies the
 * check/abandon-check pair on Browse. The grid side keeps DiffQuantity as counted minus book
 * quantity and limits which columns are editable per row. It also validates colour and duplicate
 * material rows before saving, reloads book quantities from the server when the warehouse changes,
 * and can fill the grid from a material picker dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Text;

using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using DevExpress.XtraTab;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 盘点单
	/// </summary>
	public class Kf_InventoryBill :	VelveDex.Win.Frm.FrmBill
	{
		#region   变量定义

		/// <summary>
		/// Each button's Tag string, set in InitializeComponent, is the key that
		/// toolBarBase_ButtonClick and SecurityOperation switch on, so a Tag that no case matches
		/// leaves its button inert.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		/// <summary>
		/// toolBarButton1, toolBarButton2 and toolBarButton3 are separators; they have no Tag, so
		/// clicks on them are ignored.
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
		/// InitializeComponent here never assigns this container, so Dispose skips it while it
		/// stays null.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion
		public Kf_InventoryBill()
		{
			// The base constructor has already run, so inherited members such as toolBarBase and
			// imageListBase exist when they are configured here.
			InitializeComponent();
		}
		#region 自动生成的代码
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The form's own container is released before the base form disposes its controls.
			base.Dispose(disposing);
		}
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// Sets the toolbar order: the edit group, a separator, the check pair, a separator, the
		/// navigation group, a separator, then help and exit. It also sets each button's image
		/// index and Tag, and the object codes that tell the base form which header controls and
		/// server operations belong to this bill type.
		/// </summary>
		private void InitializeComponent()
		{
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_InventoryBill));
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

            this.imageListBase.ImageStream =
                ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));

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
            // Kf_InventoryBill
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.BillCodeObjectCode = "InventoryCode";
            this.BillIdNumberCode = "1090";
            this.BillIDObjectCode = "InventoryMainID";
            this.CheckObjectCode = "Checker";
            this.ClientSize = new System.Drawing.Size(680, 403);
            this.GetKyYearPeriodDateObjectCode = "BillDate";
            this.InputTextStylesCode = "Kf_InventoryBill";
            this.Name = "Kf_InventoryBill";
            this.QueryConditionObjectCode = "InventoryMainID";
            this.ServerAbandonCheckOperationObjectCode = "Kf_Inventory_AbandonCheck";
            this.ServerCheckOperationObjectCode = "Kf_Inventory_Check";
            this.ServerDelOperationObjectCode = "Kf_Inventory_Delete";
            this.ServerInsertOperationObjectCode = "Kf_Inventory_Insert";
            this.ServerQueryOperationObjectCode = "Kf_Inventory_QueryOne";
            this.ServerUpdateOperationObjectCode = "Kf_Inventory_Update";
            this.Text = "FrmBill---新增";
            this.InputGridCellEditChange += new VelveDex.Win.UserControl.GridInput.RowChangeEventHandler(this.Kf_InventoryBill_InputGridCellEditChange);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_InventoryBill_KeyDown);
            this.InputTextTextChangedLeave += new System.EventHandler(this.Kf_InventoryBill_InputTextTextChangedLeave);
            this.InputCheckBoxCheckedChanged += new System.EventHandler(this.Kf_InventoryBill_InputCheckBoxCheckedChanged);
            this.ButtonClick += new System.EventHandler(this.Kf_InventoryBill_ButtonClick);
            this.OperationStateChange += new System.EventHandler(this.Kf_InventoryBill_OperationStateChange);
            this.Load += new System.EventHandler(this.Kf_InventoryBill_Load);
            this.InputGridAfterRowColChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.Kf_InventoryBill_InputGridAfterRowColChange);

        }
		#endregion
		#endregion
		#region   重载函数
		/// <summary>
		/// Sets each button's Enabled from OperationState alone. Add and Updade lock everything
		/// except Save and Quit, and Browse enables everything except those two. Any other state
		/// leaves the buttons as they were. Browse turns on both Check and AbandonCheck, so
		/// ToolStateData must run after it to narrow them to the one that fits the loaded bill.
		/// </summary>
		private void ToolState()
		{
			switch(this.OperationState)
			{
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
					break;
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
					break;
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
					break;

			}
		}
		/// <summary>
		/// 工具栏状态
		/// </summary>
		private void ToolStateData()
		{
			// A Checker field holding text other than empty or the literal "null" counts as
			// checked, so only abandon-check is offered; otherwise only check is. The same
			// two-part test gates update and delete.
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				this.CheckButton.Enabled = false;
				this.AbandonCheckButton.Enabled = true;
			}
			else
			{
				this.CheckButton.Enabled = true;
				this.AbandonCheckButton.Enabled = false;
			}
		}
		/// <summary>
		/// 查询数据操作
		/// </summary>
		private void BrowseOperation()
		{
			DataSet dataSet=null;
			// Runs the single-bill query named by ServerQueryOperationObjectCode and, when it
			// reports success, binds the result to the header and grid.
			if(this.QueryOperation(this.ServerQueryOperationObjectCode,out dataSet))
			{
				this.BillBrowseData(dataSet,false);
				// While Copy is set, the check buttons are left as ToolState set them;
				// Kf_InventoryBill_Load clears Copy after its first browse.
				if(!this.Copy)
					this.ToolStateData();
			}
			else
			{
				// A failed query in Browse state resets the input controls through
				// BillInputControlResume instead of leaving the previous bill on screen.
				if(this.OperationState==StaticVariable.OperationState.Browse)
				{
					this.BillInputControlResume();
				}
				// A failure result, when present, is read as carrying an Exception table, and the
				// Message of its first row is shown.
				if(dataSet!=null)
					MessageWindow.Show(dataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,
						MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 保存按钮操作
		/// </summary>
		private void SaveButtonOperation()
		{
			//数据合法性校验
			if(!this.BillDataValidity())
				return;
			// Header checks in BillDataValidity run first, then the grid checks in
			// JudgeGridDataValid; either one failing stops before any server call.
			if(!this.JudgeGridDataValid())
				return;
			//添加数据操作
			DataSet messageInfo=null;
			// GetBillData gathers header and grid into one DataSet, which is sent unchanged to
			// either the insert or the update operation.
			DataSet dset=this.GetBillData;
			switch(this.OperationState)
			{
				// A successful insert moves to Browse, whose state-change handler refreshes the
				// toolbar and check pair. On failure the form stays in Add so the user can correct
				// and retry, and the Message of the first row of the first returned table is
				// shown.
				case StaticVariable.OperationState.Add:
					if(this.SaveOperation(this.ServerInsertOperationObjectCode,dset,out messageInfo))
					{
						this.OperationState=StaticVariable.OperationState.Browse;
					}
					else
						MessageWindow.Show(messageInfo.Tables[0].Rows[0]["Message"].ToString(),
							StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);

					break;
				// Same as Add but through the update operation; a failed update keeps the form in
				// Updade.
				case StaticVariable.OperationState.Updade:
					if (this.SaveOperation(this.ServerUpdateOperationObjectCode, dset, out messageInfo))
						this.OperationState = StaticVariable.OperationState.Browse;
					else
						MessageWindow.Show(messageInfo.Tables[0].Rows[0]["Message"].ToString(),
							StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
					break;
			}
		}
		/// <summary>
		/// 删除按钮操作
		/// </summary>
		private void DelButtonOperation()
		{
			DataSet messageInfo=null;
			// An empty bill id field means no bill is loaded, so there is nothing to delete.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// A checked bill must be abandon-checked before it can be deleted.
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// With no query condition, the method returns without asking or calling the server.
			if(this.QueryCondition==null)
				return;
			//弹出提示窗口
			if(MessageWindow.Show("是否删除当前单据？",StaticVariable.MessageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.No)
				return;
			// After a successful delete, the inputs are cleared. If a query condition is still
			// present, BrowseOperation loads whatever bill it now points to, and a failed reload
			// resets the form again.
			if(this.DeleteOperation(this.ServerDelOperationObjectCode,out messageInfo))
			{
				this.BillInputControlResume();
				if(this.QueryCondition!=null)
					this.BrowseOperation();
			}
			else
			{
				MessageWindow.Show(messageInfo.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
					StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// 修改按钮操作
		/// </summary>
		private void UpdateButtonOperation()
		{
			// The same empty-id and checked-bill guards as delete apply before editing is allowed.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// Only the state changes here; the server update runs later, in SaveButtonOperation.
			this.OperationState=StaticVariable.OperationState.Updade;
		}
		/// <summary>
		/// 放弃按钮操作
		/// </summary>
		private void QuitButtonOperation()
		{
			// Returning to Browse and then clearing inputs discards unsaved edits. The current
			// bill is then re-queried when a condition exists, so the last saved version is shown
			// again.
			this.OperationState=StaticVariable.OperationState.Browse;
			this.BillInputControlResume();
			if(this.QueryCondition!=null)
				this.BrowseOperation();
		}
		/// <summary>
		/// 审核按钮操作
		/// </summary>
		private void CheckButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// The condition is copied so that the Checker and CheckDate rows added for the server
			// do not remain in the form's own condition table. For example, a one-row condition
			// becomes three rows: that row, Checker set to the current user code, and CheckDate
			// set to StaticVariable.NewDateTime as text.
			DataTable TempQueryCondition=this.QueryCondition.Copy();
			DataRow dr=TempQueryCondition.NewRow();
			dr["Name"]="Checker";
			dr["Value"]=StaticVariable.OperationUserCode;
			TempQueryCondition.Rows.Add(dr);
			dr=TempQueryCondition.NewRow();
			dr["Name"]="CheckDate";
			dr["Value"]=StaticVariable.NewDateTime.ToString();
			TempQueryCondition.Rows.Add(dr);
			DataSet messageInfo=null;
			// On success the header fields are filled locally instead of re-querying the bill.
			if(this.CheckOperation(this.ServerCheckOperationObjectCode,TempQueryCondition,out messageInfo))
			{
				((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText=StaticVariable.OperationUserCode;
				((MyInputText)this.FindControl("CheckerName")).TextBoxText=StaticVariable.OperationUserName;
				((MyInputText)this.FindControl("CheckDate")).TextBoxText=StaticVariable.NewDateTime.ToString();
				// Checker is now non-empty, so ToolStateData disables Check and enables
				// AbandonCheck.
				this.ToolStateData();
			}
			else
			{
				MessageWindow.Show(messageInfo.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// 弃审按钮操作
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
				return;
			}
			// Abandon-check sends only the bill's own condition, with no checker rows added.
			DataTable TempQueryCondition=this.QueryCondition.Copy();
			DataSet messageInfo=null;
			// Abandon-check uses the same CheckOperation call as checking and differs only in the
			// server operation name.
			if(this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,TempQueryCondition,out messageInfo))
			{
				((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText="";
				((MyInputText)this.FindControl("CheckerName")).TextBoxText="";
				((MyInputText)this.FindControl("CheckDate")).TextBoxText="";
				// Clearing Checker to empty makes ToolStateData offer Check again.
				this.ToolStateData();
			}
			else
			{
				MessageWindow.Show(messageInfo.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			}
		}
		#region  单张跳转操作
		/// <summary>
		/// 首张操作
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// The bill is re-queried only when HeadPage reports success; the other navigation
			// methods follow the same pattern.
			if(this.HeadPage())
				this.BrowseOperation();
		}
		/// <summary>
		/// 末张操作
		/// </summary>
		private void EndRowButtonOperation()
		{
			if(this.EndPage())
				this.BrowseOperation();
		}
		/// <summary>
		/// 上张操作
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When there is no earlier bill, the method falls back to HeadPage so the press still
			// lands on a bill.
			if(this.TopPage())
				this.BrowseOperation();
			else
			{
				if(this.HeadPage())
					this.BrowseOperation();
			}
		}
		/// <summary>
		/// 下张操作
		/// </summary>
		private void DownRowButtonOperation()
		{
			// When there is no later bill, the method falls back to EndPage.
			if(this.DownPage())
				this.BrowseOperation();
			else
			{
				if(this.EndPage())
					this.BrowseOperation();
			}
		}
		#endregion
		/// <summary>
		/// 获取单据ID与单据编码操作
		/// </summary>
		private void GetBillIdCodeOperation()
		{
			string id="";
			string code="";
			// Requests a new id and code for bill type BillIdNumberCode, passing the text of the
			// control named by GetKyYearPeriodDateObjectCode. The two fields are written only on
			// success, so a failure leaves their previous contents.
			if(this.GetBillIdCode(this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,out id,out code))
			{
				this.FindControl(this.BillCodeObjectCode).Text=code;
				this.FindControl(this.BillIDObjectCode).Text=id;
			}
		}
		/// <summary>
		/// 工具栏按钮事件
		/// </summary>
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separators carry no Tag and end here.
			if(e.Button.Tag==null)
				return;
			// Permission is checked before dispatch; SecurityOperation lets through any Tag it
			// does not list.
			if (!this.SecurityOperation(sender,e.Button.Tag.ToString()))
				return;
			switch(e.Button.Tag.ToString())
			{
				case "AddButton":
					// Add only sets the state; the new id and code are fetched by the
					// OperationStateChange handler.
					this.OperationState=StaticVariable.OperationState.Add;//设置操作状态为增加状态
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
					// Help is requested by sending an F1 keystroke rather than by a direct call.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
			}	
		}
		#endregion
		#region   事件处理函数
		/// <summary>
		/// Runs after each state change. ToolState runs first so that, on Browse, ToolStateData can
		/// override just the check pair afterwards.
		/// </summary>
		private void Kf_InventoryBill_OperationStateChange(object sender, System.EventArgs e)
		{
			//设置工具栏状态
			this.ToolState();
			// Entering Add fetches a fresh bill id and code.
			if(this.OperationState==StaticVariable.OperationState.Add)
			{
				//获取单据编码ID
				this.GetBillIdCodeOperation();
			}
			if(this.OperationState==StaticVariable.OperationState.Browse)
				this.ToolStateData();
		}

		private void Kf_InventoryBill_Load(object sender, System.EventArgs e)
		{
			//设置工具栏状态
			this.ToolState();
			// A form opened in Browse state, or opened as a copy, loads its bill immediately. Copy
			// is then cleared so that later browses apply the check-button rule.
			if(this.OperationState==StaticVariable.OperationState.Browse || this.Copy)
			{
				//查询并绑定数据
				this.BrowseOperation();
				this.Copy=false;
			}
            // SetAnchor runs whether or not a bill was loaded, and it syncs the IsCopyRow box with
            // the grid's RowDataCopy.
            SetAnchor();
		}
	
		private void Kf_InventoryBill_InputGridCellEditChange(object sender, VelveDex.Win.UserControl.GridInput.RowChangeEventArgs e)
		{
			GridInput input=(GridInput)sender;
            // Any single cell edit recomputes DiffQuantity for every data row, not only the edited
            // one.
            this.RefreshQuantity(input);
		}

        private void Kf_InventoryBill_InputGridAfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            GridInput input = (GridInput)sender;

            // Positions at row or column index 0 or below are ignored.
            if (input.Row <= 0 || input.Col <= 0)
                return;

            string columnName = input.Cols[input.Col].Name.Trim();

            // Cause and InveQuantity become editable only on rows that already have a
            // MaterialCode. AllowEditing is a whole-column flag, so it is recomputed on every
            // cursor move to match the current row.
            if (columnName == "Cause" || columnName == "InveQuantity")
            {
                if (input.Cols.Contains("MaterialCode") && input[input.Row, "MaterialCode"] != null && input[input.Row, "MaterialCode"].ToString().Trim() != "")
                {
                    input.Cols[columnName].AllowEditing = true;
                }
                else
                {
                    input.Cols[columnName].AllowEditing = false;
                }
            }

            if (columnName == "ColorCode" || columnName == "ColorName")
            {
                // Colour columns open only when the row's IsColor cell is true; the cast expects a
                // boolean in that cell.
                if (input.Cols.Contains("IsColor") && input[input.Row, "IsColor"] != null && (bool)input[input.Row, "IsColor"])
                {
                    input.Cols[columnName].AllowEditing = true;
                }
                else
                {
                    input.Cols[columnName].AllowEditing = false;
                }
            }
        }
		/// <summary>
		/// 快捷键处理
		/// </summary>
		private void Kf_InventoryBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Shortcuts mirror the toolbar but act only while the matching button is enabled, so
			// they follow the same state rules as ToolState.
			switch(e.KeyCode)
			{
                case Keys.F5:
					if(this.AddButton.Enabled)
					{
                        // F5 and F3 pass the button Tag to SecurityOperation, just as a click
                        // would.
                        if (!this.SecurityOperation(sender, this.AddButton.Tag.ToString()))
							return;
						this.OperationState=StaticVariable.OperationState.Add;//设置操作状态为增加状态
					}
					break;
                case Keys.F3:
					if(this.UpdateButton.Enabled)
					{
                        if (!this.SecurityOperation(sender, this.UpdateButton.Tag.ToString()))
							return;
						this.UpdateButtonOperation();
					}
					break;
				case Keys.F6:
					// F6 has no permission check of its own; Save is enabled only in Add or
					// Updade, which are reached through checked actions.
					if(this.SaveButton.Enabled)
					{
						this.SaveButtonOperation();
					}
					break;
                case Keys.PageDown:
                    // The navigation keys act only while Ctrl is held, read from
                    // Control.ModifierKeys when the key is handled.
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.DownRowButton.Enabled)
						{
							this.DownRowButtonOperation();
						}
					}
					break;
                case Keys.PageUp:
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.TopRowButton.Enabled)
						{
							this.TopRowButtonOperation();
						}
					}
					break;
				case Keys.Home:
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.HeadRowButton.Enabled)
						{
							this.HeadRowButtonOperation();
						}
					}
					break;
				case Keys.End:
                    if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						if(this.EndRowButton.Enabled)
						{
							this.EndRowButtonOperation();
						}
					}
					break;
			}	
		}

        private bool SecurityOperation(object sender, string KeyString)
        {
            // An empty key needs no permission.
            if (KeyString.Trim() == "")
                return true;

            string securityEdit = "Kf_Inventory_Edit";
            string securityCheck = "Kf_Inventory_Check";

            // Add, update and delete share the edit right, and check and abandon-check share the
            // check right. Save, quit, navigation, help and exit are not gated here.
            switch (KeyString)
            {
                case "AddButton":
                    return CommonFunction.Security(securityEdit);
                case "UpdateButton":
                    return CommonFunction.Security(securityEdit);
                case "DelButton":
                    return CommonFunction.Security(securityEdit);
                case "CheckButton":
                    return CommonFunction.Security(securityCheck);
                case "AbandonCheckButton":
                    return CommonFunction.Security(securityCheck);
                default:
                    return true;
            }
        }

        /// <summary>
        /// 判断单据Gird数据是否合法
        /// </summary>
        private bool JudgeGridDataValid()
        {
            GridInput gridInput = this.FindControl(this.GridInputName) as GridInput;

            // When no grid is found, the bill is treated as valid.
            if (gridInput != null)
            {
                bool isColor;
                string storageMaterialCode;

                // Data rows run from Rows.Fixed for AvailabilityDataRows rows. For example, 1
                // fixed row and 3 data rows means rows 1 to 3 are scanned.
                int endRow = gridInput.AvailabilityDataRows + gridInput.Rows.Fixed;

                for (int i = gridInput.Rows.Fixed; i < endRow; i++)
                {
                    isColor = false;
                    if (gridInput.Cols.Contains("IsColor") && gridInput[i, "IsColor"] != null)
                        isColor = (bool)gridInput[i, "IsColor"];

                    // Row numbers in messages count data rows from 1, so grid row 1 under one
                    // fixed row is reported as row 1.
                    string rowInfo = "第(" + Convert.ToString((i - gridInput.Rows.Fixed) + 1).Trim() + ")行";

                    // A row with IsColor true must have a non-empty ColorCode.
                    if (isColor && gridInput.Cols.Contains("ColorCode") && (gridInput[i, "ColorCode"] == null || gridInput[i, "ColorCode"].ToString().Trim() == ""))
                    {
                        MessageWindow.Show(rowInfo + "\"色号\"不能为空！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        gridInput.Focus();
                        // The grid takes focus, the ColorName cell of the offending row is
                        // selected when that column exists, and a space keystroke is sent.
                        if (gridInput.Cols.Contains("ColorName"))
                            gridInput.Select(i, gridInput.Cols["ColorName"].Index);
                        System.Windows.Forms.SendKeys.Send(" ");
                        return false;
                    }

                    storageMaterialCode = string.Empty;

                    // Each row's MatInCode is compared with every later row, so a duplicate pair
                    // is reported at its first occurrence. For example, rows 1 and 3 both holding
                    // code A report row 1 against row 3. A later row whose cell is null compares
                    // as empty text.
                    if (gridInput.Cols.Contains("MatInCode") && gridInput[i, "MatInCode"] != null)
                    {
                        storageMaterialCode = gridInput[i, "MatInCode"].ToString().Trim();

                        for (int j = i + 1; j < endRow; j++)
                        {
                            string icInfo;
                            icInfo = "第(" + Convert.ToString((j - gridInput.Rows.Fixed) + 1).Trim() + ")行";

                            string icCode = string.Empty;

                            if (gridInput[j, "MatInCode"] != null)
                            {
                                icCode = gridInput[j, "MatInCode"].ToString().Trim();
                            }
                            if (storageMaterialCode.Equals(icCode))
                            {
                                MessageWindow.Show(rowInfo + "物料不能与" + icInfo + "物料相同！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                gridInput.Focus();
                                // Focus lands on the ColorName cell of the later duplicate row,
                                // not the earlier one.
                                if (gridInput.Cols.Contains("ColorName"))
                                    gridInput.Select(j, gridInput.Cols["ColorName"].Index);
                                System.Windows.Forms.SendKeys.Send(" ");
                                return false;
                            }
                        }

                    }


                }
            }

            return true;
        }

        /// <summary>
        /// 表头CheckBox值改变事件
        /// </summary>
        private void Kf_InventoryBill_InputCheckBoxCheckedChanged(object sender, System.EventArgs e)
        {
            InputCheckBox inputC = sender as InputCheckBox;

            if (inputC != null)
            {
                // Only the IsCopyRow box is handled. Its state is pushed into the grid's
                // RowDataCopy, and SetAnchor copies that value back on load so the two stay in
                // step.
                if (inputC.Name == "IsCopyRow")
                {
                    GridInput gridInp = this.FindControl(this.GridInputName) as GridInput;

                    if (gridInp != null)
                    {
                        gridInp.RowDataCopy = inputC.Checked;
                    }
                }
            }
        }

        /// <summary>
        /// 表头按钮操作
        /// </summary>
        private void Kf_InventoryBill_ButtonClick(object sender, System.EventArgs e)
        {
            XPButton button = sender as XPButton;
            if (button != null)
            {
                // Only FindMatButton among the header buttons is handled.
                if (button.Name == "FindMatButton")
                {
                    FindMatButton_Click();
                }
            }
        }

        private void FindMatButton_Click()
        {
            MyInputText wareHouseCodeMy = this.FindControl("WareHouseCode") as MyInputText;

            // The warehouse field must be non-empty and its ValidityValue must be empty; otherwise
            // the user is sent back to that field.
            if (wareHouseCodeMy.Text.Trim() == "" || wareHouseCodeMy.ValidityValue.Trim() != string.Empty)
            {
                MessageWindow.Show("请录入预盘点仓库!");
                wareHouseCodeMy.Select();
            }
            else
            {
                // The picker dialog is modal and receives the warehouse code. A null SelectData
                // after it closes leaves the grid untouched.
                Kf_InventoryBillDsc dsc = new Kf_InventoryBillDsc();
                dsc.WareHouseCode = wareHouseCodeMy.Text;
                dsc.ShowDialog();
                if (dsc.SelectData != null)
                {
                    GridInput Grid = (GridInput)this.FindControl(this.GridInputName);

                    // ReferenceDataOperation is raised only around the data-source assignment. The
                    // chosen table then replaces the grid's rows, and SumOperation recomputes
                    // totals.
                    Grid.ReferenceDataOperation = true;//设置操作状态
                    Grid.GridDataSource = dsc.SelectData.Tables[0];
                    Grid.ReferenceDataOperation = false;

                    Grid.SumOperation();
                }
            }
        }

        /// <summary>
        /// 设置锚定
        /// </summary>
        private void SetAnchor()
        {
            // Both lookups tolerate a missing control. The button is anchored to the top edge, and
            // the box to the bottom-left so it follows the grid area as the form resizes.
            XPButton button = this.FindControl("FindMatButton") as XPButton;
            if (button != null)
            {
                button.Anchor = AnchorStyles.Top;
            }

            InputCheckBox checkBox = this.FindControl("IsCopyRow") as InputCheckBox;
            if (checkBox != null)
            {
                checkBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;

                GridInput gridInput = this.FindControl(this.GridInputName) as GridInput;

                if (gridInput != null)
                {
                    checkBox.Checked = gridInput.RowDataCopy;
                }
            }
        }

        /// <summary>
        /// 重算差异数量
        /// </summary>
        private void RefreshQuantity(GridInput BillGrid)
        {
            // Rebuilds DiffQuantity as InveQuantity minus AccQuantity for every data row, treating
            // a null cell as 0 and leaving the cell null when the difference is zero. For example,
            // book 10 and counted 7 gives -3, while book 5 and counted 5 leaves the cell empty.
            int endRow = BillGrid.AvailabilityDataRows + BillGrid.Rows.Fixed;
            for (int i = BillGrid.Rows.Fixed; i < endRow; i++)
            {
                BillGrid[i, "DiffQuantity"] = null;
                decimal accQuantity = new decimal(0);
                decimal inveQuantity = new decimal(0);
                decimal diffQuantity = new decimal(0);

                if (BillGrid[i, "AccQuantity"] != null)
                {
                    // decimal.Parse throws on non-numeric text, so both quantity cells must hold
                    // numbers or null.
                    accQuantity = decimal.Parse(BillGrid[i, "AccQuantity"].ToString());
                }
                if (BillGrid[i, "InveQuantity"] != null)
                {
                    inveQuantity = decimal.Parse(BillGrid[i, "InveQuantity"].ToString());
                }
                diffQuantity = inveQuantity - accQuantity;

                if (diffQuantity != new decimal(0))
                {
                    BillGrid[i, "DiffQuantity"] = diffQuantity.ToString();
                }
                else
                {
                    BillGrid[i, "DiffQuantity"] = null;
                }
            }
        }

        private void Kf_InventoryBill_InputTextTextChangedLeave(object sender, System.EventArgs e)
        {
            Control control = (Control)sender;
            // Any header text field that loses focus with text enables FindMatButton, and one left
            // empty disables it, whichever field it was.
            if (control.Text.Trim() != "")
                this.FindControl("FindMatButton").Enabled = true;
            else
                this.FindControl("FindMatButton").Enabled = false;

            // The field name is compared case-insensitively, and a warehouse change matters only
            // when the grid already has data rows.
            if (control.Name.Trim().ToUpper().Equals("WAREHOUSECODE"))
            {
                //数据刷新
                GridInput gridInput = (GridInput)this.FindControl(this.GridInputName);

                if (gridInput != null)
                {
                    if (gridInput.AvailabilityDataRows == 0)
                        return;
                    // OK reloads book quantities for the existing rows through RefreshData, and
                    // Cancel empties the grid through ClearData.
                    if (MessageWindow.Show("是否需要保存现有数据并刷新数量？", StaticVariable.MessageBoxTitle, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question).Equals(DialogResult.OK))
                        this.RefreshData();
                    else
                        this.ClearData();
                }
            }


        }

        private void ClearData()
        {
            GridInput gridInput = this.FindControl(this.GridInputName) as GridInput;

            if (gridInput != null)
            {
                // GridResume resets the grid. This runs when the user declines a refresh or the
                // refresh fails.
                gridInput.GridResume();
            }
        }

        private void RefreshData()
        {
            Control ware = this.FindControl("WareHouseCode");
            // Builds a condition table of FTYPE/FVALUE pairs for Kf_Inventory_RefreshData. The W
            // row carries the trimmed warehouse code, and the M row carries a parenthesised list
            // of the grid's quoted material codes.
            if (ware != null && ((MyInputText)ware).Text != null && ((MyInputText)ware).Text.Trim() != "")
            {
                GridInput gridInput = (GridInput)this.FindControl(this.GridInputName);
                DataTable table = new DataTable("ConditionTable");

                DataColumn typeDataColumn = new DataColumn("FTYPE", typeof(string));
                table.Columns.Add(typeDataColumn);

                //数据列定义,此栏位为数据栏位类型,用于区分SQL的查询条件

                DataColumn valueDataColumn = new DataColumn("FVALUE", typeof(string));
                table.Columns.Add(valueDataColumn);


                DataRow dr = table.NewRow();
                dr["FTYPE"] = "W";
                //数据列数值,此栏位为数据栏位值,用于传递给条件SQL的查询数据

                dr["FVALUE"] = ((MyInputText)ware).Text.Trim();
               
                table.Rows.Add(dr);

                //物料查询
                StringBuilder sbValue = new StringBuilder();
                sbValue.Append("(");
                for (int i = 0; i < gridInput.AvailabilityDataRows; i++)
                {
                    if (gridInput[i + gridInput.Rows.Fixed, "MatInCode"] != null)
                    {
                        sbValue.Append("'");
                        // Single quotes inside a code are doubled, so codes A1 and B'2 become
                        // ('A1','B''2').
                        sbValue.Append(gridInput[i + gridInput.Rows.Fixed, "MatInCode"].ToString().Replace("'", "''"));
                        sbValue.Append("',");
                    }
                }
                // Drops the comma written after the last quoted code.
                sbValue.Length = sbValue.Length - 1;
                sbValue.Append(")");

                dr = table.NewRow();
                dr["FTYPE"] = "M";
                //数据列数值,此栏位为数据栏位值,用于传递给条件SQL的查询数据
                dr["FVALUE"] = sbValue.ToString();
                table.Rows.Add(dr);

                DataSet ds;
                // On success, each row's MatInCode is looked up in BaseSetDataTable. AccQuantity
                // and InveQuantity are both set to the returned NowQuantity, and DiffQuantity is
                // cleared, so the count starts equal to the book figure.
                if (this.PublicServerOperation("Kf_Inventory_RefreshData", table, out ds))
                {
                    DataTable refreshDataTable = ds.Tables["BaseSetDataTable"];

                    for (int i = 0; i < gridInput.AvailabilityDataRows; i++)
                    {
                        if (gridInput[i + gridInput.Rows.Fixed, "MatInCode"] != null)
                        {
                            gridInput[i + gridInput.Rows.Fixed, "AccQuantity"] = this.GetRefreshMatData(refreshDataTable, gridInput[i + gridInput.Rows.Fixed, "MatInCode"].ToString());
                            gridInput[i + gridInput.Rows.Fixed, "InveQuantity"] = this.GetRefreshMatData(refreshDataTable, gridInput[i + gridInput.Rows.Fixed, "MatInCode"].ToString());
                            gridInput[i + gridInput.Rows.Fixed, "DiffQuantity"] = null;
                        }
                    }
                }
                else
                {
                    // A failed refresh warns the user and then clears the grid, just as declining
                    // the refresh would.
                    MessageWindow.Show("数据刷新失败!", StaticVariable.MessageBoxTitle, MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Warning);
                    this.ClearData();
                }
            }
            else
            {
                MessageWindow.Show("请先选择仓库!", StaticVariable.MessageBoxTitle, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Information);
            }
        }

        private decimal GetRefreshMatData(DataTable table, string matCode)
        {
            // Scans linearly and returns the NowQuantity of the first row whose trimmed MatInCode
            // equals the trimmed code. A null table, an empty table or no match yields 0.
            if (table != null && table.Rows.Count != 0)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    if (table.Rows[i]["MatInCode"].ToString().Trim().Equals(matCode.Trim()))
                        return decimal.Parse(table.Rows[i]["NowQuantity"].ToString());
                }
            }

            return new decimal(0);
        }
		#endregion
    }
}
