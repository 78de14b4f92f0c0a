/*
 * List form showing all records from "Gy_GPSort_QueryAll", loaded on Load and on refresh. Toolbar
 * buttons are dispatched by their Tag string. The F5, F3 and Ctrl+C shortcuts reach the same
 * actions, and both paths pass SecurityOperation first. Browse, update and copy open Gy_GPSortEdit
 * modally with the current row's query condition and this form's QueryReturnTable, so the edit
 * form can update the list after saving. Add opens it without a condition.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Common;
using C1.Win.C1FlexGrid;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 工时算法一览表。
	/// </summary>
	public class Gy_GPSortList : VelveDex.Win.Frm.FrmList
	{
		private System.Windows.Forms.ToolBarButton AddButton;
		private System.Windows.Forms.ToolBarButton UpdateButton;
		private System.Windows.Forms.ToolBarButton DelButton;
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton CopyButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		/// <summary>
		/// These two buttons are toolbar separators and carry no Tag.
		/// </summary>
		private System.Windows.Forms.ToolBarButton toolBarButton5;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton BrowseButton;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Gy_GPSortList()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Gy_GPSortList));
			this.CopyButton = new System.Windows.Forms.ToolBarButton();
			this.AddButton = new System.Windows.Forms.ToolBarButton();
			this.UpdateButton = new System.Windows.Forms.ToolBarButton();
			this.DelButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.BrowseButton = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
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
																						   this.toolBarButton5,
																						   this.RefreshButton,
																						   this.toolBarButton4,
																						   this.SysHelpButton,
																						   this.ExitButton});
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Name = "TitleBar";
			// 
			// CopyButton
			// 
			this.CopyButton.ImageIndex = 7;
			this.CopyButton.Tag = "CopyButton";
			this.CopyButton.Text = "复制";
			this.CopyButton.ToolTipText = "通过复制当前记录内容来新增一条记录(Ctrl+C)";
			// 
			// AddButton
			// 
			this.AddButton.ImageIndex = 3;
			this.AddButton.Tag = "AddButton";
			this.AddButton.Text = "新增";
			this.AddButton.ToolTipText = "新增一条记录(F5)";
			// 
			// UpdateButton
			// 
			this.UpdateButton.ImageIndex = 4;
			this.UpdateButton.Tag = "UpdateButton";
			this.UpdateButton.Text = "修改";
			this.UpdateButton.ToolTipText = "修改当前记录内容(F3)";
			// 
			// DelButton
			// 
			this.DelButton.ImageIndex = 5;
			this.DelButton.Tag = "DelButton";
			this.DelButton.Text = "删除";
			// 
			// toolBarButton5
			// 
			this.toolBarButton5.Pushed = true;
			this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			this.RefreshButton.ToolTipText = "刷新当前表格内容";
			// 
			// toolBarButton4
			// 
			this.toolBarButton4.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// BrowseButton
			// 
			this.BrowseButton.ImageIndex = 6;
			this.BrowseButton.Tag = "BrowseButton";
			this.BrowseButton.Text = "浏览";
			this.BrowseButton.ToolTipText = "浏览当前记录详细内容";
			// 
			// Gy_GPSortList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.BrowseQueryConditionColmnsCode = "GPSortCode";
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Gy_GPSortList";
			this.Name = "Gy_GPSortList";
			this.ServerDelOperationObjectCode = "Gy_GPSort_Delete";
			this.ServerQueryOperationObjectCode = "Gy_GPSort_QueryAll";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Gy_GPSortList_KeyDown);
			this.Load += new System.EventHandler(this.Gy_GPSortList_Load);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();

		}
		#endregion
		#region 私有过程和函数
		/// <summary>
		/// 新增一条记录。
		/// </summary>
		private void AddRowOperation()
		{
			Gy_GPSortEdit frmGy_GPSortEdit=new Gy_GPSortEdit();
			// No QueryCondition is passed; in add state the edit form's Load does not query.
			frmGy_GPSortEdit.QueryData=QueryReturnTable;
			frmGy_GPSortEdit.OperationState=StaticVariable.OnAddOperation;//新增状态
			frmGy_GPSortEdit.ShowDialog();
		}
		
		/// <summary>
		/// 行浏览操作。
		/// </summary>
		private void BrowseRowOperation(int OperationState,bool Copy)
		{
			// Returns when the grid holds only fixed rows or the current row is the last header
			// row; e.g. with one fixed row, Row 0 is the header.
			if(gridQuery1.Rows.Count==gridQuery1.Rows.Fixed||gridQuery1.Row==gridQuery1.Rows.Fixed-1)return;
			if(gridQuery1.Rows[gridQuery1.Row].IsNode)return; //如是组，则不进行行浏览操作

			// Runs before BrowseRowQueryCondition is handed to the edit form.
			base.UpdateBrowseRowQueryCondition();
				
			Gy_GPSortEdit frmGy_GPSortEdit=new Gy_GPSortEdit();
			// Copy together with add state makes the edit form load this row and then save it as a
			// new record.
			frmGy_GPSortEdit.Copy=Copy;
			frmGy_GPSortEdit.QueryCondition=BrowseRowQueryCondition;
			frmGy_GPSortEdit.OperationState=OperationState;				
			frmGy_GPSortEdit.QueryData=QueryReturnTable;
			frmGy_GPSortEdit.ShowDialog();
		}

		/// <summary>
		/// 删除操作。
		/// </summary>
		private void DeleteButtonOperation()
		{
			base.DeleteOperation();
		}
		#endregion

		private void Gy_GPSortList_Load(object sender, System.EventArgs e)
		{
			base.QueryOperation();//查询操作
		}

		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation(StaticVariable.OnBrowseOperation,false);//浏览
		}

		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag, such as the separators, are ignored.
			if(e.Button.Tag==null)return;
			if(!SecurityOperation(sender,e.Button.Tag.ToString()))return;

			switch(e.Button.Tag.ToString())
			{
					//复制
				case "CopyButton":
					BrowseRowOperation(StaticVariable.OnAddOperation,true);//行浏览操作,
					break;
					//增加						
				case "AddButton":
					AddRowOperation();//添加一条记录操作
					break;
					//修改
				case "UpdateButton":
					BrowseRowOperation(StaticVariable.OnUpdateOperation,false);//行浏览操作
					break;
					//浏览
				case "BrowseButton":
					BrowseRowOperation(StaticVariable.OnBrowseOperation,false);//行浏览操作
					break;
					//删除
				case "DelButton":
					DeleteButtonOperation();
					break;
					//刷新
				case "RefreshButton":
					base.QueryOperation();
					break;
					//系统帮助
				case "SysHelpButton":
					SendKeys.Send("{F1}");//帮助热键
					break;
					//退出
				case "ExitButton":
					this.Close();
					break;
			}
		}

		private void Gy_GPSortList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
					//添加 
				case Keys.F5:
					// The shortcuts check Enabled themselves, because a disabled toolbar button
					// does not block the keyboard path.
					if(AddButton.Enabled)
					{
						if(!SecurityOperation(sender,AddButton.Tag.ToString()))return;

						AddRowOperation();//添加一条记录
					}
					break;
					//修改
				case Keys.F3:
					if(UpdateButton.Enabled)
					{
						if(!SecurityOperation(sender,UpdateButton.Tag.ToString()))return;

						BrowseRowOperation(StaticVariable.OnUpdateOperation,false);//行浏览操作
					}
					break;
					//复制
				case Keys.C:
					// Only Ctrl+C copies; a plain C key press does nothing.
					if((ModifierKeys&Keys.Control)==Keys.Control)
					{
						if(CopyButton.Enabled)
						{
							if(!SecurityOperation(sender,CopyButton.Tag.ToString()))return;

							BrowseRowOperation(StaticVariable.OnAddOperation,true);//行浏览操作
						}
					}
					break;
				// F4 is listed but does nothing.
				case Keys.F4:
					break;
			}		
		}
		
		private bool SecurityOperation(object sender,string KeyString)
		{
			// An empty key needs no authorization.
			if(KeyString.Trim()=="")return true;

			//授权编码
			string SecurityCode="Gy_GPSort_Edit";

			switch(KeyString)
			{
					//复制
				case "CopyButton":
					return CommonFunction.Security(@SecurityCode);

					//增加						
				case "AddButton":
					return CommonFunction.Security(@SecurityCode);
				
					//修改
				case "UpdateButton":
					// Update and delete with no selected data row return true without the security
					// check, leaving the empty case to BrowseRowOperation and DeleteOperation;
					// copy and add always check. Browse, refresh, help and exit fall through to
					// true.
					return gridQuery1.Rows.Count!=gridQuery1.Rows.Fixed&&gridQuery1.Row!=gridQuery1.Rows.Fixed-1?CommonFunction.Security(@SecurityCode):true;
				
					//删除
				case "DelButton":
					return gridQuery1.Rows.Count==gridQuery1.Rows.Fixed||gridQuery1.Row==gridQuery1.Rows.Fixed-1?true:CommonFunction.Security(@SecurityCode);
			}
			return true;
		}
	}
}
