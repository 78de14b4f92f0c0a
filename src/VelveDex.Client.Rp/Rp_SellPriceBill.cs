/*
 * Edits one sell price bill on the FrmBill base form, moving between Add, Modify and Browse
 * states; the designer code binds the server operation codes and the control codes each step works
 * on. Toolbar clicks and function keys pass a button Tag through SecurityOperation, then call an
 * operation method that uses the base query, save, delete, check and paging calls. Each state
 * change reruns ToolState, asks for a new bill id and code in Add, and in Browse reruns
 * ToolStateData. That method reads the Checker control to allow check or uncheck, and the same
 * test blocks update and delete. DscButton opens Rp_SellPriceBillDsc, and the rows it returns are
 * loaded into the grid.
 */
namespace VelveDex.Client.Rp
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using VelveDex.Win.Frm;
	using VelveDex.Win.Common;
	using VelveDex.Win.UserControl;

	public class Rp_SellPriceBill : FrmBill
	{
		/// <summary>
		/// Each Tag string set in InitializeComponent is the key that both toolBarBase_ButtonClick
		/// and SecurityOperation switch on, so a changed Tag must be changed in both switches or
		/// the button stops working.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton SaveButton;
		private System.Windows.Forms.ToolBarButton QuitButton;
		/// <summary>
		/// toolBarButton1, toolBarButton2 and toolBarButton3 are separators with no Tag, so
		/// toolBarBase_ButtonClick returns at its null-Tag test when one of them is clicked.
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
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Rp_SellPriceBill()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_SellPriceBill));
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
			// toolBarBase
			// 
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
			// Rp_SellPriceBill
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BillCodeObjectCode = "PriceCode";
			this.BillIdNumberCode = "1321";
			this.BillIDObjectCode = "PriceMainID";
			this.CheckObjectCode = "Checker";
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.InputTextStylesCode = "Rp_SellPriceBill";
			this.Name = "Rp_SellPriceBill";
			this.QueryConditionObjectCode = "PriceMainID";
			this.ServerAbandonCheckOperationObjectCode = "Rp_SellPrice_AbandonCheck";
			this.ServerCheckOperationObjectCode = "Rp_SellPrice_Check";
			this.ServerDelOperationObjectCode = "Rp_SellPrice_Delete";
			this.ServerInsertOperationObjectCode = "Rp_SellPrice_Insert";
			this.ServerQueryOperationObjectCode = "Rp_SellPrice_QueryOne";
			this.ServerUpdateOperationObjectCode = "Rp_SellPrice_Update";
			this.Text = "FrmBill---新增";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_SellPriceBill_KeyDown);
			this.InputCheckBoxCheckedChanged += new EventHandler(this.Rp_SellPriceBill_InputCheckBoxCheckedChanged);
			this.OperationStateChange += new System.EventHandler(this.Rp_SellPriceBill_OperationStateChange);
			this.ButtonClick +=new System.EventHandler(Rp_SellPriceBill_ButtonClick);
			this.Load += new System.EventHandler(this.Rp_SellPriceBill_Load);

		}
		#endregion

		/// <summary>
		/// 工具栏按钮方法
		/// </summary>
		private void ToolState()
		{
			// Add and Modify leave only Save and Quit enabled, so an edit must be saved or
			// abandoned before paging, auditing or starting another bill. Browse enables every
			// listed button, and callers then run ToolStateData to narrow Check and AbandonCheck.
			// SysHelpButton and ExitButton are never changed here.
			switch(this.OperationState)
			{
				case OperationStateType.Add:				//增加状态
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					break;
				case OperationStateType.Modify:				//编辑状态
					AddButton.Enabled=false;
					UpdateButton.Enabled=false;
					DelButton.Enabled=false;
					SaveButton.Enabled=true;
					QuitButton.Enabled=true;
					HeadRowButton.Enabled=false;
					TopRowButton.Enabled=false;
					DownRowButton.Enabled=false;
					EndRowButton.Enabled=false;
					CheckButton.Enabled=false;
					AbandonCheckButton.Enabled=false;
					break;
				case OperationStateType.Browse:				//浏览状态
					AddButton.Enabled=true;
					UpdateButton.Enabled=true;
					DelButton.Enabled=true;
					SaveButton.Enabled=false;
					QuitButton.Enabled=false;
					HeadRowButton.Enabled=true;
					TopRowButton.Enabled=true;
					DownRowButton.Enabled=true;
					EndRowButton.Enabled=true;
					CheckButton.Enabled=true;
					AbandonCheckButton.Enabled=true;
					break;
			}
		}

		/// <summary>
		/// 工具栏按钮方法
		/// </summary>
		private void ToolStateData()
		{
			// A Checker text that is neither empty nor the literal "null" counts as audited: Check
			// is turned off and AbandonCheck on. Any other value gives the reverse. No other
			// button is touched here.
			if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				CheckButton.Enabled=false;
				AbandonCheckButton.Enabled=true;
			}
			else
			{
				CheckButton.Enabled=true;
				AbandonCheckButton.Enabled=false;
			}
		}

		/// <summary>
		/// 浏览操作
		/// </summary>
		private void BrowseOperation()
		{
			DataSet ResultData;			//服务器返回的数据集

			//查询操作
			if(this.QueryOperation(ServerQueryOperationObjectCode,out ResultData))
			{
				//在控件中显示记录集
				this.BillBrowseData(ResultData,false);
				// While Copy is true, the check buttons are not set from the loaded data.
				// Rp_SellPriceBill_Load clears Copy right after its first browse, so later browses
				// do set them.
				if(!this.Copy)//复制操作不能调用此方法
				{
					ToolStateData();
				}
			}
			else
			{
				// A failed query resets the controls to their defaults only in Browse state. The
				// server message in the "Exception" table is shown only when some result data came
				// back.
				if(this.OperationState==OperationStateType.Browse)
				{
					this.BillInputControlResume();//回复控件默认值显示
				}
				if(ResultData!=null)MessageWindow.Show(ResultData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// SaveButton方法
		/// </summary>
		private void SaveButtonOperation()
		{
			//检验表头控件数据的正确性
			if(!this.BillDataValidity())return;
			// Header validation and then the duplicate-material grid check must both pass before
			// the bill data is gathered. A false from either leaves the state and the data as they
			// were.
			if (!this.JudgeGridDataValid() ) return;

			DataSet ResultData;					//服务器返回的数据集
			DataSet CommitTable=this.GetBillData;

			//保存数据
			switch(this.OperationState)
			{
				// Add saves through the insert operation and Modify through the update operation.
				// On success, the switch to Browse raises OperationStateChange, which refreshes
				// the toolbar. On failure, the Message of the first row in the first result table
				// is shown. In any other state, nothing is saved.
				case OperationStateType.Add://增加
					if (this.SaveOperation(this.ServerInsertOperationObjectCode, CommitTable,out ResultData))
					{
						this.OperationState=OperationStateType.Browse;//浏览状态
					}
					else
						MessageWindow.Show(ResultData.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
					break;
			
				case OperationStateType.Modify://编辑
					if(this.SaveOperation(this.ServerUpdateOperationObjectCode,CommitTable,out ResultData))
						this.OperationState=OperationStateType.Browse;//浏览状态
					else
						MessageWindow.Show(ResultData.Tables[0].Rows[0]["Message"].ToString(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
					break;			
			}
		}

		/// <summary>
		/// DelButton方法
		/// </summary>
		private void DelButtonOperation()
		{
			DataSet ResultData;					//服务器返回的数据集

			// The guards run in a fixed order: with no bill id loaded, a message is shown; an
			// audited bill is refused; a null QueryCondition returns silently; only then is the
			// user asked to confirm.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
				if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能删除！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
			{
				if(this.QueryCondition==null)return;

				//询问正确否
				if(MessageWindow.Show("是否删除当前单据？",StaticVariable.MessageBoxTitle,MessageBoxButtons.YesNo,MessageBoxIcon.Question)==DialogResult.No)return;

				if(this.DeleteOperation(this.ServerDelOperationObjectCode,out ResultData))
				{
					// After a successful delete, the controls are reset and, while QueryCondition
					// is still set, the record it now identifies is browsed.
					this.BillInputControlResume();//回复控件默认值显示
					if(this.QueryCondition!=null)
						this.BrowseOperation();
				}
				else
				{
					MessageWindow.Show(ResultData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// UpdateButton方法
		/// </summary>
		private void UpdateButtonOperation()
		{
			// Only a loaded bill that is not audited can enter Modify. Both guards use the same
			// empty and "null" rules as DelButtonOperation.
			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
				if(this.FindControl(this.CheckObjectCode).Text.Trim()!="" && this.FindControl(this.CheckObjectCode).Text.Trim()!="null")
			{
				MessageWindow.Show("当前单据已审核,不能修改！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
				this.OperationState = OperationStateType.Modify;
		}

		/// <summary>
		/// QuitButton方法
		/// </summary>
		private void QuitButtonOperation()
		{
			// Browse is set first, so the state-change handler refreshes the buttons. The controls
			// are then reset and the bill is queried again from QueryCondition, which drops any
			// unsaved input.
			this.OperationState = OperationStateType.Browse;					//浏览状态
			this.BillInputControlResume();//回复控件默认值显示
			if(this.QueryCondition!=null)
				this.BrowseOperation();
		}

		/// <summary>
		/// CheckButton方法
		/// </summary>
		private void CheckButtonOperation()
		{
			DataTable datatemp;
			DataRow dr;
			DataSet ResultData;					//服务器返回的数据集

			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
			{
				// The condition table is copied, so the rows added here stay out of the form's own
				// QueryCondition. The copy gets two Name/Value rows, Checker with the current user
				// code and CheckDate with the current time, so a condition of n rows is sent as
				// n+2.
				datatemp=this.QueryCondition.Copy();
				dr=datatemp.NewRow();
				dr["Name"]="Checker";
				dr["Value"]=StaticVariable.OperationUserCode;
				datatemp.Rows.Add(dr);
				dr=datatemp.NewRow();
				dr["Name"]="CheckDate";
				dr["Value"]=StaticVariable.NewDateTime.ToString();
				datatemp.Rows.Add(dr);
				// On success, the checker code, checker name and check date are written straight
				// into the header controls instead of being queried again. ToolStateData then sees
				// a non-empty Checker and swaps the Check and AbandonCheck buttons.
				if(this.CheckOperation(this.ServerCheckOperationObjectCode,datatemp,out ResultData))
				{
					((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText=StaticVariable.OperationUserCode;
					((MyInputText)this.FindControl("CheckerName")).TextBoxText=StaticVariable.OperationUserName;
					((MyInputText)this.FindControl("CheckDate")).TextBoxText=StaticVariable.NewDateTime.ToString();
					this.ToolStateData();
				}
				else
				{
					MessageWindow.Show(ResultData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// AbandonCheckButton方法
		/// </summary>
		private void AbandonCheckButtonOperation()
		{
			DataTable datatemp;
			DataSet ResultData;					//服务器返回的数据集

			if(this.FindControl(this.QueryConditionObjectCode).Text.Trim()=="")
			{
				MessageWindow.Show("当前无可操作的单据！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			}
			else
			{
				// The condition is sent without extra rows. On success, the three audit fields are
				// cleared, so ToolStateData turns Check back on and AbandonCheck off.
				datatemp=this.QueryCondition.Copy();
				if(this.CheckOperation(this.ServerAbandonCheckOperationObjectCode,datatemp,out ResultData))
				{
					((MyInputText)this.FindControl(this.CheckObjectCode)).TextBoxText="";
					((MyInputText)this.FindControl("CheckerName")).TextBoxText="";
					((MyInputText)this.FindControl("CheckDate")).TextBoxText="";
					this.ToolStateData();
				}
				else
				{
					MessageWindow.Show(ResultData.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				}
			}
		}

		/// <summary>
		/// 2HeadRowButton方法
		/// </summary>
		private void HeadRowButtonOperation()
		{
			// The bill is reloaded only when the base positioning call returns true.
			// EndRowButtonOperation follows the same rule.
			if(this.HeadPage())
				this.BrowseOperation();
		}

		/// <summary>
		/// 2EndRowButton方法
		/// </summary>
		private void EndRowButtonOperation()
		{
			if(this.EndPage())
				this.BrowseOperation();
		}

		/// <summary>
		/// 2TopRowButton方法
		/// </summary>
		private void TopRowButtonOperation()
		{
			// When moving up returns false, the first bill is tried instead.
			// DownRowButtonOperation falls back to the last bill in the same way.
			if(this.TopPage())
				this.BrowseOperation();
			else
			{
				if(this.HeadPage())this.BrowseOperation();
			}
		}

		/// <summary>
		/// 2DownRowButton方法
		/// </summary>
		private void DownRowButtonOperation()
		{
			if(this.DownPage())
				this.BrowseOperation();
			else
			{
				if(this.EndPage())this.BrowseOperation();
			}
		}

		/// <summary>
		/// 自动产生单据编号（内码）
		/// </summary>
		private void GetBillIdCodeOperation()
		{
			string billid;
			string billcode;
			// The number rule code and the BillDate control's text are passed to GetBillIdCode. On
			// success, the returned code goes to the PriceCode control and the id to the
			// PriceMainID control; on false, both controls stay as they were.
			if(this.GetBillIdCode(this.BillIdNumberCode,this.FindControl(this.GetKyYearPeriodDateObjectCode).Text,"",false,out billid,out billcode))
			{
				this.FindControl(this.BillCodeObjectCode).Text=billcode;
				this.FindControl(this.BillIDObjectCode).Text=billid;
			}
		}

		//按钮事件
		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag==null)return;
			// The permission check runs before dispatch. SecurityOperation returns true for every
			// Tag it does not list, so Save, Quit, paging, help and exit are never blocked.
			if(!this.SecurityOperation(sender,e.Button.Tag.ToString()))return;
			switch(e.Button.Tag.ToString())
			{
				case "AddButton":										//增加
					// Add only sets the state; the state-change handler then updates the toolbar
					// and fills in a new bill id and code.
					this.OperationState = OperationStateType.Add;
					break;
				case "UpdateButton":									//编辑
					UpdateButtonOperation();
					break;
				case "QuitButton":										//放弃
					QuitButtonOperation();
					break;
				case "SaveButton":										//保存
					SaveButtonOperation();
					break;
				case "DelButton":										//删除
					DelButtonOperation();
					break;
				case "CheckButton":										//审核
					CheckButtonOperation();
					break;
				case "AbandonCheckButton":								//弃审
					AbandonCheckButtonOperation();
					break;
				case "HeadRowButton":									//首张
					HeadRowButtonOperation();
					break;
				case "EndRowButton":									//末张
					EndRowButtonOperation();
					break;
				case "TopRowButton":									//上张
					TopRowButtonOperation();
					break;
				case "DownRowButton":									//下张
					DownRowButtonOperation();
					break;
				case "SysHelpButton":									//帮助
					// Help is raised by sending an F1 keystroke to the control that has focus.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
			}
		}

		//FrmBill方法
		private void Rp_SellPriceBill_OperationStateChange(object sender, System.EventArgs e)
		{
			// ToolState must run before ToolStateData, because in Browse it enables both check
			// buttons and ToolStateData then turns one of them off.
			ToolState();
			if(this.OperationState==OperationStateType.Add)
			{
				this.GetBillIdCodeOperation();
			}
			if(this.OperationState==OperationStateType.Browse)
				ToolStateData();
		}

		private void Rp_SellPriceBill_Load(object sender, System.EventArgs e)
		{
			ToolState();
			// The record is browsed when the form opens in Browse state or as a copy. Copy is
			// cleared afterwards, so later browses update the check buttons again.
			if(this.OperationState==OperationStateType.Browse || this.Copy)
			{
				//浏览记录
				this.BrowseOperation();
				this.Copy=false;
			}
			SetAnchor();
		}

		private void Rp_SellPriceBill_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Each shortcut acts only while its toolbar button is enabled, so keys follow the same
			// state rules as clicks. F5 and F3 repeat the permission check. F6 and the paging keys
			// skip it, because SecurityOperation would allow them anyway. PageUp, PageDown, Home
			// and End act only while Ctrl is held, and F4 does nothing.
			switch(e.KeyCode)
			{
					//增加
				case Keys.F5:
					if(AddButton.Enabled)
					{
						if(!this.SecurityOperation(sender,AddButton.Tag.ToString()))return;
						this.OperationState=OperationStateType.Add;
					}
					break;
				case Keys.F3:
					if(UpdateButton.Enabled)
					{
						if(!this.SecurityOperation(sender,UpdateButton.Tag.ToString()))return;
						UpdateButtonOperation();
					}
					break;
				case Keys.F6:
					if(SaveButton.Enabled)
					{
						SaveButtonOperation();
					}
					break;
				case Keys.PageDown:
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(DownRowButton.Enabled)
						{
							DownRowButtonOperation();
						}
					} 
					break;
				case Keys.PageUp:
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(TopRowButton.Enabled)
						{
							TopRowButtonOperation();
						}
					} 
					break;
				case Keys.Home:
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(HeadRowButton.Enabled)
						{
							HeadRowButtonOperation();
						}
					} 
					break;
				case Keys.End:
					if((ModifierKeys & Keys.Control)==Keys.Control)
					{
						if(EndRowButton.Enabled)
						{
							EndRowButtonOperation();
						}
					} 
					break;
				case Keys.F4:
					break;
			}
		}

		private bool SecurityOperation(object sender,string KeyString)
		{
			// Add, Update and Delete need the edit right, and Check and AbandonCheck need the
			// check right. An empty key and any other key return true.
			if(KeyString.Trim()=="")return true;
			//主程序前缀
			string SecFrontString="Rp_SellPrice_Edit";
			string CheckFrontString="Rp_SellPrice_Check";
			switch(KeyString)
			{
				case "AddButton":
					return CommonFunction.Security(SecFrontString);
				case "UpdateButton":
					return CommonFunction.Security(SecFrontString);
				case "DelButton":
					return CommonFunction.Security(SecFrontString);
				case "CheckButton":
					return CommonFunction.Security(CheckFrontString);
				case "AbandonCheckButton":
					return CommonFunction.Security(CheckFrontString);
			}
			return true;
		}

		/// <summary>
		/// 判断是否符合条件
		/// </summary>
		private bool JudgeGridDataValid()
		{
			// Data rows run from Rows.Fixed up to Rows.Fixed+AvailabilityDataRows-1. Each trimmed
			// MaterialCode is compared with every later row, and a null later cell compares as an
			// empty string. For example, with Fixed=1 and three data rows, equal codes in grid
			// rows 1 and 3 report row (1) against row (3) and select grid row 3. A grid that is
			// not found passes.
			GridInput gridInput1 = this.FindControl(this.GridInputName) as GridInput;  
			if(gridInput1 != null)
			{
				string mId = string.Empty;
				for(int i = gridInput1.AvailabilityDataRows + gridInput1.Rows.Fixed,locatRow = gridInput1.Rows.Fixed; locatRow < i; locatRow++)
				{
					mId = string.Empty;
					if(gridInput1.Cols.Contains("MaterialCode") && gridInput1[locatRow,"MaterialCode"] != null)
					{
						// A row whose MaterialCode cell is null is not used as the left side of a
						// comparison.
						string messageHead = "第(" + Convert.ToString(locatRow - gridInput1.Rows.Fixed + 1).Trim() + ")行";
						mId = gridInput1[locatRow,"MaterialCode"].ToString().Trim();

						for(int k = locatRow + 1;k < i;k ++)
						{
							string messageHead2="第(" + Convert.ToString(k - gridInput1.Rows.Fixed + 1).Trim() + ")行";
							string iId = string.Empty;
							if(gridInput1[k,"MaterialCode"] != null)
							{
								iId = gridInput1[k,"MaterialCode"].ToString().Trim();
							}
							if(mId.Equals(iId))
							{
								MessageWindow.Show(messageHead + "物料不能与" + messageHead2 + "物料相同！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
								gridInput1.Focus();
								// The first duplicate found stops the check: the grid gets focus,
								// the later row's MaterialCode cell is selected, a space keystroke
								// is sent, and false blocks the save.
								if(gridInput1.Cols.Contains("MaterialCode"))gridInput1.Select(k,gridInput1.Cols["MaterialCode"].Index);
								System.Windows.Forms.SendKeys.Send(' '.ToString());
								return false;
							}
						}
					}
				}
			}
			return true;
		}

		private void DscButton_Click()
		{
			Rp_SellPriceBillDsc F=new Rp_SellPriceBillDsc();
			F.ShowDialog();
			// SelectData stays null unless the picker's OK step accepted rows.
			// ReferenceDataOperation is true only while the data source is assigned. The table is
			// renamed to MainTableName before BillBrowseData receives it, and the grid's
			// SumOperation runs last.
			if(F.SelectData!=null)
			{
				GridInput gridInput=(GridInput)this.FindControl(this.GridInputName);
				gridInput.ReferenceDataOperation=true;
				gridInput.GridDataSource=F.SelectData.Tables[0];
				F.SelectData.Tables[0].TableName=this.MainTableName;//注意
				gridInput.ReferenceDataOperation=false;
				this.BillBrowseData(F.SelectData,true,F.IsSuperadditionData);
				gridInput.SumOperation();
			}
		}

		#region 操作控件
		#region 按钮事件
		//按钮事件
		private void Rp_SellPriceBill_ButtonClick(object sender, System.EventArgs e)
		{
			XPButton xpbtn=sender as XPButton;
			if(xpbtn!=null)
			{
				// Only the button named DscButton is handled; clicks on other XPButtons are
				// ignored.
				if(xpbtn.Name=="DscButton")
				{
					this.DscButton_Click();
				}
			}
		}
		#endregion 按钮事件

		#region CheckBox事件
		private void Rp_SellPriceBill_InputCheckBoxCheckedChanged(object sender, System.EventArgs e)
		{
			InputCheckBox inpCheckBox=sender as InputCheckBox;
			if(inpCheckBox!=null)
			{
				// Only the IsCopyRow checkbox is handled. Its Checked value is copied to the
				// grid's RowDataCopy when the grid is found.
				if(inpCheckBox.Name=="IsCopyRow")
				{
					GridInput gridInput1=this.FindControl(this.GridInputName) as GridInput;
					if (gridInput1!=null)
					{
						gridInput1.RowDataCopy=inpCheckBox.Checked;
					}
				}
			}
		}
		#endregion CheckBox事件
		#endregion 操作控件

		private void SetAnchor()
		{
			// Runs at the end of Load. DscButton is anchored to the top. The IsCopyRow checkbox is
			// anchored bottom-left and set from the grid's RowDataCopy. A control that is not
			// found is skipped.
			XPButton xpbtn =this.FindControl("DscButton") as XPButton;
			if(xpbtn!=null)
			{
				xpbtn.Anchor=AnchorStyles.Top;
			}

			InputCheckBox inpCheckBox=this.FindControl("IsCopyRow") as InputCheckBox;
			if(inpCheckBox!=null)
			{
				inpCheckBox.Anchor=(AnchorStyles.Bottom | AnchorStyles.Left);
				GridInput gridInput1=this.FindControl(this.GridInputName) as GridInput;
				if (gridInput1!=null)
				{
					inpCheckBox.Checked=gridInput1.RowDataCopy;
				}
			}
		}
	}
}
