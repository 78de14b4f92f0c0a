/*
 * Lists customers in gridQuery1 and opens single records in a modal Gy_CustomerEdit. One tick
 * after Load, the timer opens the query dialog, and an accepted condition is stored and passed to
 * the inherited QueryOperation. Toolbar clicks and keyboard shortcuts both go through
 * SecurityOperation before dispatching. They identify the command by the button's Tag string. Add,
 * copy, edit and browse each hand the editor the current QueryReturnTable. Copy, edit and browse
 * also pass the selected row's condition.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// Customer 的摘要说明。
	/// </summary>
	public class Gy_CustomerList : FrmList
	{		
		/// <summary>
		/// Each button's Tag repeats its name, and the click, key and permission switches match on
		/// those strings, so a renamed Tag silently stops its command.
		/// </summary>
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton CopyButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		/// <summary>
		/// toolBarButton4 and toolBarButton1 are separators with no Tag or image.
		/// </summary>
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton BrowseButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		/// <summary>
		/// Interval 1 with Enabled set only in Load.
		/// </summary>
		private System.Windows.Forms.Timer timer1;		
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Gy_CustomerList()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}
		/// <summary>
		/// 清理所有正在使用的资源。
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
		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Gy_CustomerList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.CausesValidation = false;
			this.gridQuery1.ColumnInfo = "2,1,0,0,0,85,Columns:";
			this.gridQuery1.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.gridQuery1.Location = new System.Drawing.Point(0, 110);
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Rows.DefaultSize = 19;
			this.gridQuery1.Rows.Fixed = 0;
			this.gridQuery1.ShowErrors = C1.Win.C1FlexGrid.ShowErrorsEnum.None;
			this.gridQuery1.Size = new System.Drawing.Size(1152, 424);
			this.gridQuery1.TabIndex = 1;
			this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																							this.BrowseButton,
																							this.CopyButton,
																							this.AddButton,
																							this.UpdateButton,
																							this.DelButton,
																							this.toolBarButton1,
																							this.QueryButton,
																							this.RefreshButton,
																							this.toolBarButton4,
																							this.SysHelpButton,
																							this.ExitButton});
			this.toolBarBase.Size = new System.Drawing.Size(1152, 47);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			this.imageListBase.Images.SetKeyName(0, "");
			this.imageListBase.Images.SetKeyName(1, "");
			this.imageListBase.Images.SetKeyName(2, "");
			this.imageListBase.Images.SetKeyName(3, "");
			this.imageListBase.Images.SetKeyName(4, "");
			this.imageListBase.Images.SetKeyName(5, "");
			this.imageListBase.Images.SetKeyName(6, "");
			this.imageListBase.Images.SetKeyName(7, "");
			this.imageListBase.Images.SetKeyName(8, "");
			this.imageListBase.Images.SetKeyName(9, "");
			this.imageListBase.Images.SetKeyName(10, "");
			this.imageListBase.Images.SetKeyName(11, "");
			this.imageListBase.Images.SetKeyName(12, "");
			this.imageListBase.Images.SetKeyName(13, "");
			this.imageListBase.Images.SetKeyName(14, "");
			this.imageListBase.Images.SetKeyName(15, "");
			// 
			// TitleBar
			// 
			this.TitleBar.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(240)), ((System.Byte)(254)));
			this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(239)), ((System.Byte)(245)), ((System.Byte)(255)));
			this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.TitleBar.Appearance.Options.UseBackColor = true;
			this.TitleBar.Appearance.Options.UseBorderColor = true;
			this.TitleBar.Appearance.Options.UseImage = true;
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Name = "CopyButton";
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前记录内容来新增一条记录(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Name = "AddButton";
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一条记录(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 4;
			this.UpdateButton.Name = "UpdateButton";
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前记录内容(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 5;
			this.DelButton.Name = "DelButton";
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			this.DelButton.ToolTipText = "删除当前记录内容";
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Name = "toolBarButton4";
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Name = "SysHelpButton";
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Name = "ExitButton";
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			this.ExitButton.ToolTipText = "退出窗体";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Name = "BrowseButton";
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前记录详细内容";
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Name = "QueryButton";
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "查询(Ctrl+F)";
			// 
			// toolBarButton1
			// 
			this.toolBarButton1.Name = "toolBarButton1";
			this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// timer1
			// 
			this.timer1.Interval = 1;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Gy_CustomerList
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseBackColor = true;
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "BaccCode";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Gy_CustomerList";
			this.Name = "Gy_CustomerList";
			this.ServerDelOperationObjectCode = "Gy_Customer_Delete";
			this.ServerQueryOperationObjectCode = "Gy_Customer_QueryAll";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Gy_CustomerList_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Gy_CustomerList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		//新增资料过程
		private void AddRowOperation()
		{
			// Unlike BrowseRowOperation, no row condition or Copy flag is passed, so add works
			// even on an empty grid.
			Gy_CustomerEdit rowEdit = new Gy_CustomerEdit();
			rowEdit.QueryData = this.QueryReturnTable;
			// OperationState follows the callers: 0 is new or copy, 1 is edit and 2 is browse
			// only.
			rowEdit.OperationState = StaticVariable.OnAddOperation;	
			// The list is not re-queried after the editor closes; Refresh does that.
			rowEdit.ShowDialog();
		}
		//浏览表格特定行资料过程
		private void BrowseRowOperation(int OperationState,bool Copy)
		{
			// With no fixed rows, no selection gives Row -1, which equals Fixed - 1. The first
			// test also stops on an empty grid.
			if (this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed || this.gridQuery1.Row == this.gridQuery1.Rows.Fixed - 1) return;//表格无资料时不作处理
			// Outline node rows stand for no single record, so they open nothing.
			if(this.gridQuery1.Rows[this.gridQuery1.Row].IsNode == true) return;
			// Runs before BrowseRowQueryCondition is handed to the editor below, so the editor
			// gets the condition as it stands after this call for the selected row.
			this.UpdateBrowseRowQueryCondition();

			Gy_CustomerEdit rowEdit = new Gy_CustomerEdit();//以下修改为 由特殊编辑窗口进行窗体资料浏览
			// True only on the copy path, which pairs it with OnAddOperation.
			rowEdit.Copy = Copy; 
			rowEdit.QueryCondition = this.BrowseRowQueryCondition;
			rowEdit.OperationState = OperationState;	
			rowEdit.QueryData = this.QueryReturnTable;
			rowEdit.ShowDialog();
			
		}
		//删除资料过程
		private void DeleteButtonOperation()
		{
			// No row check here; SecurityOperation skips the permission check when no row is
			// selected.
			this.DeleteOperation();
		}
		//窗体资料查询过程
		private void QueryButtonOperation(bool bShowDialog)
		{
			if(bShowDialog)
			{
				Gy_CustomerQc QcFrm = new Gy_CustomerQc();
				QcFrm.ShowDialog();
				if(QcFrm.QueryCondition != null)
				{
					this.QueryCondition = QcFrm.QueryCondition;
					CommonProcess commonProcess = new CommonProcess();
					// Puts the dialog's readable condition text on the title bar.
					commonProcess.BrowseRowData(this.TitleBar,"QueryCondition",QcFrm.TitleCondition);
				}
				else
				{
					// A cancelled dialog keeps the previous condition and runs no query.
					return;
				}
			}
			// Refresh reuses the last accepted condition. Before any condition is accepted it does
			// nothing.
			if(this.QueryCondition != null)
			{
				// Inherited query; fills the grid from the stored condition.
				this.QueryOperation();
			}
		}
		//检查版本是否已经注册
		private void SoftIsRegisterCheck()
		{
			if(StaticVariable.IsServerRegistered == false)
			{
				this.AddButton.Enabled = false;
				this.UpdateButton.Enabled = false;
				this.DelButton.Enabled = false;
				this.CopyButton.Enabled = false;
			}
		}

		/// <summary>
		/// The query dialog is not opened here but on the first timer tick.
		/// </summary>
		private void Gy_CustomerList_Load(object sender, System.EventArgs e)
		{				
			this.TitleBar.Visible = true;
			this.timer1.Enabled = true;
		}

		/// <summary>
		/// Runs once, one tick after Load, so the query dialog opens over a form that is already
		/// shown. Turning the timer off first stops the dialog from reopening on every tick.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			this.timer1.Enabled = false;
			// Paints the form now, because the modal dialog below blocks painting until it closes.
			this.Refresh();
			this.QueryButtonOperation(true);//进入窗体自动启动查询窗口	
		}

		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{			  
			// Opens the row in the browse state with no SecurityOperation call, unlike the Browse
			// button.
			this.BrowseRowOperation(StaticVariable.OnBrowseOperation,false);
		}

		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separator buttons have no Tag and stop here.
			if(e.Button.Tag == null) return;
			// A false result ends the click with no further action here.
			if(this.SecurityOperation(sender,e.Button.Tag.ToString())== false) return;
			// Each case string must equal a Tag set in InitializeComponent; an unmatched Tag falls
			// through and does nothing.
			switch (e.Button.Tag.ToString())
			{
				case "CopyButton":
					this.BrowseRowOperation(StaticVariable.OnAddOperation,true);
					break;
				case "AddButton":											
					this.AddRowOperation();
					break;
				case "UpdateButton":											
					this.BrowseRowOperation(StaticVariable.OnUpdateOperation,false);
					break;
				case "BrowseButton":											
					this.BrowseRowOperation(StaticVariable.OnBrowseOperation,false);
					break;
				case "DelButton":											
					this.DeleteButtonOperation();
					break;
				case "QueryButton":											
					this.QueryButtonOperation(true);
					break;
				case "RefreshButton":											
					this.QueryButtonOperation(false);
					break;
				case "SysHelpButton":											
					// Help is raised as an F1 keypress rather than called directly.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":											
					this.Close();
					break;
														
			}	
		}

		private void Gy_CustomerList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Only add, edit, copy and query have shortcuts; delete, browse, refresh, help and
			// exit are toolbar-only, and F4 does nothing.
			switch (e.KeyCode)
			{
				case Keys.F5:					
					// Checking Enabled makes each shortcut honour its disabled toolbar button, as
					// a click would.
					if(AddButton.Enabled)
					{
						if(this.SecurityOperation(sender,this.AddButton.Tag.ToString())== false) return;
						this.AddRowOperation();
					}
					break;					
				case Keys.F3:
					if(UpdateButton.Enabled)
					{
						if(this.SecurityOperation(sender,this.UpdateButton.Tag.ToString())== false) return;
						this.BrowseRowOperation(StaticVariable.OnUpdateOperation,false);
					}
					break;
				case Keys.C:
					// KeyCode holds only the C key, so the Ctrl state is read from ModifierKeys.
					if((System.Windows.Forms.Keys.Control & System.Windows.Forms.Control.ModifierKeys) == System.Windows.Forms.Keys.Control)
					{
						if(CopyButton.Enabled)
						{
							if(this.SecurityOperation(sender,this.CopyButton.Tag.ToString())== false) return;
							this.BrowseRowOperation(StaticVariable.OnAddOperation,true);
						}
					}
					break;
				case Keys.F:
					if((System.Windows.Forms.Keys.Control & System.Windows.Forms.Control.ModifierKeys) == System.Windows.Forms.Keys.Control)
					{						
						if(QueryButton.Enabled)
						{
							if(this.SecurityOperation(sender,this.QueryButton.Tag.ToString())== false) return;
							this.QueryButtonOperation(true);
						}
					}
					break;
				case Keys.F4:
					break;
				default :
					break;
			}
		}
		//功能按钮权限判断函数
		private bool SecurityOperation(object sender,string KeyString)
		{
			// A blank key is allowed without any check.
			if(KeyString.Trim() == "" ) return true;
			// Copy, add, update and delete all check this one permission code.
			string EditObjectCode = "Gy_Customer_Edit";
			switch (KeyString)
			{
				case "CopyButton":						
					return CommonFunction.Security(EditObjectCode);						
				case "AddButton":						
					return CommonFunction.Security(EditObjectCode);						
				case "UpdateButton":						
					// Update and delete check the edit permission only when a row is selected.
					// With no row selected they pass here.
					if(this.gridQuery1.Rows.Count != this.gridQuery1.Rows.Fixed && this.gridQuery1.Row != this.gridQuery1.Rows.Fixed - 1)
					{
						return CommonFunction.Security(EditObjectCode);	
					}
					return true;
				case "DelButton":						
					if(this.gridQuery1.Rows.Count != this.gridQuery1.Rows.Fixed && this.gridQuery1.Row != this.gridQuery1.Rows.Fixed - 1)
					{
						return CommonFunction.Security(EditObjectCode);	
					}
					return true;				
				default :
					break;
			}
			// Browse, query, refresh, help and exit reach here and are always allowed.
			return true;
		}
	}
}
