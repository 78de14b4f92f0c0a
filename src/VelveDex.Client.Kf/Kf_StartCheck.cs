/*
 * Lets the user close or reopen the opening balance for chosen warehouses. Two grids found by name
 * on the base form drive it: DisposeWareHouseNo, on Dispose_TabPage1, lists warehouses not yet
 * closed, and DisposeWareHouseYes, on Dispose_TabPage2, lists closed ones. The selected tab
 * decides whether OkButton (close) or DefaultButton (reopen) is visible and which grid the
 * select-all and clear-all buttons change. Double-clicking a Select cell toggles it. Each action
 * joins the checked warehouse codes with commas and sends them to the web service under an
 * operation name, then reloads both grids from one query filtered by the current operator.
 */
using System;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using VelveDex.Win.Common;
using C1.Win.C1FlexGrid;
using DevExpress.XtraTab;
using System.Data;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// Relies on the base query form to create OkButton, DefaultButton and the named grids and tab
	/// control that the handlers look up with FindControl.
	/// </summary>
	public class Kf_StartCheck : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		private VelveDex.Win.UserControl.XPButton AllSelectButton;
		private VelveDex.Win.UserControl.XPButton AllClearButton;
		private System.ComponentModel.Container components = null;

		#region 构造和析构
		public Kf_StartCheck()
		{
			InitializeComponent();
		}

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

		private void InitializeComponent()
		{
			this.AllSelectButton = new VelveDex.Win.UserControl.XPButton();
			this.AllClearButton = new VelveDex.Win.UserControl.XPButton();
			this.SuspendLayout();
			// 
			// DefaultButton
			// 
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Text = "恢复结帐(&D)";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Text = "结帐(&O)";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// AllSelectButton
			// 
			this.AllSelectButton.Location = new System.Drawing.Point(52, 86);
			this.AllSelectButton.Name = "AllSelectButton";
			this.AllSelectButton.OperationState = 0;
			this.AllSelectButton.StateAdd = false;
			this.AllSelectButton.StateBrowse = false;
			this.AllSelectButton.StateUpdate = false;
			this.AllSelectButton.TabIndex = 12;
			this.AllSelectButton.Tag = "AllSelectButton";
			this.AllSelectButton.Text = "全选";
			this.AllSelectButton.Click += new System.EventHandler(this.AllSelectButton_Click);
			// 
			// AllClearButton
			// 
			this.AllClearButton.Location = new System.Drawing.Point(132, 36);
			this.AllClearButton.Name = "AllClearButton";
			this.AllClearButton.OperationState = 0;
			this.AllClearButton.StateAdd = false;
			this.AllClearButton.StateBrowse = false;
			this.AllClearButton.StateUpdate = false;
			this.AllClearButton.TabIndex = 13;
			this.AllClearButton.Tag = "AllClearButton";
			this.AllClearButton.Text = "全清";
			this.AllClearButton.Click += new System.EventHandler(this.AllClearButton_Click);
			// 
			// Kf_StartCheck
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.AllClearButton);
			this.Controls.Add(this.AllSelectButton);
			this.InputControlsStylesCode = "Kf_StartCheck";
			this.Name = "Kf_StartCheck";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Kf_StartCheck_Load);
			this.Controls.SetChildIndex(this.AllSelectButton, 0);
			this.Controls.SetChildIndex(this.AllClearButton, 0);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 恢复结帐
		/// </summary>
		 
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			DataSet oQueryResult = null; 
			
			string strWareHouse = string.Empty;
			// Reopening reads its choices from the grid of warehouses that are already closed.
			GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseYes");
			//判断表中是否没有数据行
			if(_InventoryGrid.Rows.Fixed == _InventoryGrid.Rows.Count)
			{
				// Only fixed header rows are present, so there is nothing to reopen and no request
				// is sent.
				MessageWindow.Show("期初已恢复结帐！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);//显示信息
				return;
			}
			// With one fixed row and three warehouses, Count is 4 and i runs from 1 to 3, so every
			// data row is covered.
			for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
			{
				// An empty Select cell counts as unchecked. A filled one must read True or False,
				// or bool.Parse throws.
				if(_InventoryGrid[i,"Select"] != null && bool.Parse(_InventoryGrid[i,"Select"].ToString()))
				{
					strWareHouse += (_InventoryGrid[i,"WareHouseCode"].ToString() + ",");
				}
			}
			if(strWareHouse!=string.Empty)
			{
				// Drops the trailing comma, e.g. "A01,B02," becomes "A01,B02".
				strWareHouse	=	strWareHouse.Substring(0,strWareHouse.Length-1);
			}
			else
			{
				MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);//显示信息
				return;
			}

			//查询条件
			DataTable QCondition = new DataTable("DisposeWareHouse");
			QCondition.Columns.Add("Name",System.Type.GetType("System.String"));
			QCondition.Columns.Add("Value",System.Type.GetType("System.String"));
			// The server receives a single Name/Value row whose Value is the whole comma-joined
			// list.
			QCondition.Rows.Add(new object[]{"WareHouse",strWareHouse});
			// "Kf_StartCheck_StartNoCheck" picks the reopen operation. The rest of the request matches
			// the close handler.
			DataSet queryCondition = new AccessDataSet().CreatInDataSet("Kf_StartCheck_StartNoCheck");
			queryCondition.Tables.Add(QCondition);
			
			//对web服务器进行异步操作 
			if(StaticVariable.sVelveDexWebService.WaitExecute(queryCondition,out oQueryResult))
			{
				// The grids are reloaded on success and on failure alike, so they show the state
				// the server now holds.
				MessageWindow.Show("恢复结帐完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				RefreshGrid();
			}
			else
			{
				// On failure the reply's Exception table carries the text shown, taken from its
				// first row.
				MessageWindow.Show(oQueryResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				RefreshGrid();
			}
			// Request and reply are disposed only after the message and the reload are done.
			QCondition.Dispose();
			queryCondition.Dispose();
			if(oQueryResult != null)
			{
				oQueryResult.Dispose();
			}
		}

		/// <summary>
		/// 结帐
		/// </summary>
		 
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			DataSet oQueryResult = null; 

			string strWareHouse = string.Empty;
			// Closing reads its choices from the grid of warehouses not yet closed. Apart from
			// that grid and the operation name, the steps match the reopen handler.
			GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseNo");
			//判断表中是否没有数据行
			if(_InventoryGrid.Rows.Fixed == _InventoryGrid.Rows.Count)
			{
				// The open-warehouse grid has only header rows, so every warehouse is already
				// closed.
				MessageWindow.Show("期初已结帐！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);//显示信息
				return;
			}
			for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
			{
				if(_InventoryGrid[i,"Select"] != null && bool.Parse(_InventoryGrid[i,"Select"].ToString()))
				{
					strWareHouse += (_InventoryGrid[i,"WareHouseCode"].ToString() + ",");
				}
			}
			if(strWareHouse!=string.Empty)
			{
				strWareHouse	=	strWareHouse.Substring(0,strWareHouse.Length-1);
			}
			else
			{
				MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);//显示信息
				return;
			}

			//查询条件
			DataTable QCondition = new DataTable("DisposeWareHouse");
			QCondition.Columns.Add("Name",System.Type.GetType("System.String"));
			QCondition.Columns.Add("Value",System.Type.GetType("System.String"));
			QCondition.Rows.Add(new object[]{"WareHouse",strWareHouse});
			// "Kf_StartCheck_StartCheck" picks the close operation. The condition table is the same as
			// for reopening.
			DataSet queryCondition = new AccessDataSet().CreatInDataSet("Kf_StartCheck_StartCheck");
			queryCondition.Tables.Add(QCondition);
			
			//对web服务器进行异步操作 
			if(StaticVariable.sVelveDexWebService.WaitExecute(queryCondition,out oQueryResult))
			{
				MessageWindow.Show("结帐完毕！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
				RefreshGrid();
			}
			else
			{
				MessageWindow.Show(oQueryResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
				RefreshGrid();
			}
			QCondition.Dispose();
			queryCondition.Dispose();
			if(oQueryResult != null)
			{
				oQueryResult.Dispose();
			}
		}
		#region 事件处理

		// 初始化

		private void Kf_StartCheck_Load(object sender, System.EventArgs e)
		{
			// Starts with the same button set that the tab handler gives Dispose_TabPage1.
			this.DefaultButton.Visible = false;
			GridInput _InventoryGridNo = (GridInput)this.FindControl("DisposeWareHouseNo");
			GridInput _InventoryGridYes = (GridInput)this.FindControl("DisposeWareHouseYes");
			//给表格添加事件
			_InventoryGridNo.DoubleClick += new EventHandler(Select_WareHouse);
			// Both grids share one toggle handler, which takes the grid from sender.
			_InventoryGridYes.DoubleClick += new EventHandler(Select_WareHouse);
			//给TAB添加事件
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			// Switching tabs swaps which action button is visible.
			Tab.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this._TabControl_SelectedPageChanged); 
			//改变GRID的边框
			_InventoryGridNo.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			_InventoryGridYes.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			_InventoryGridNo.ExtendLastCol = true;
			_InventoryGridYes.ExtendLastCol = true;

			//显示表格
			RefreshGrid();
			
		}

		//选中选项卡被改变时被触发的事件
		private void _TabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
		{
			// Pages are told apart by name. A page with any other name leaves both buttons as they
			// were.
			XtraTabControl TabControl = (XtraTabControl)sender;
			//选中选项卡是第一个选项卡时的处理
			if(TabControl.SelectedTabPage.Name == "Dispose_TabPage1")
			{
				this.OkButton.Visible = true;
				this.DefaultButton.Visible = false;
			}
			//选中选项卡是第二个选项卡时的处理
			if(TabControl.SelectedTabPage.Name == "Dispose_TabPage2")
			{
				this.OkButton.Visible = false;
				this.DefaultButton.Visible = true;
			}
		}

		//选定或取消仓库
		private void Select_WareHouse(Object sender,EventArgs e)
		{
			GridInput _Grid = (GridInput)sender;
			//判断是否不包含选定列
			if(_Grid.Cols[_Grid.Col].Name != "Select")//没有选定列
			{
				// A double-click outside the Select column changes nothing.
				return;
			}

			//判断是否没定义表格布局
			if(_Grid.Rows.Count == _Grid.Rows.Fixed || _Grid.Row == _Grid.Rows.Fixed - 1)
			{
				// Skips an empty grid and the header row, which is row Fixed - 1, i.e. row 0 when
				// there is one fixed row.
				return;
			}
				
			//改变此行是否是选定行的状态
			if(_Grid.Rows[_Grid.Row]["Select"] == null || !bool.Parse(_Grid.Rows[_Grid.Row]["Select"].ToString()))
			{
				// Toggles the cell: empty or False becomes True, and True becomes False.
				_Grid.Rows[_Grid.Row]["Select"] = true;
			}
			else
			{
				_Grid.Rows[_Grid.Row]["Select"] = false;
			}
		}

		//刷新表格
		private void RefreshGrid()
		{
			GridInput _InventoryGridNo = (GridInput)this.FindControl("DisposeWareHouseNo");
			GridInput _InventoryGridYes = (GridInput)this.FindControl("DisposeWareHouseYes");
			//隐藏选择列
			_InventoryGridNo.Cols[0].Visible = false;
			_InventoryGridYes.Cols[0].Visible = false;

			//取得网格数据集
			string maker = StaticVariable.OperationUserCode.ToString();
			DataSet ds = new AccessDataSet().CreatInDataSet("Kf_StartCheck_WareHouseQuery");
			DataTable QCondition = new DataTable("QueryCondition");
			QCondition.Columns.Add("Name");
			QCondition.Columns.Add("Value");
			QCondition.Columns.Add("FieldName");
			QCondition.Columns.Add("DataType");
			QCondition.Columns.Add("QueryConnectionType");
			DataRow dr;
			dr = QCondition.NewRow();
			dr["Name"] = "Maker"; 
			dr["Value"] = maker;
			dr["FieldName"] = "Maker";
			dr["DataType"] = "0";
			dr["QueryConnectionType"] = "3";
			QCondition.Rows.Add(dr);
			ds.Tables.Add(QCondition);
			DataSet oQueryResult = null;
			// One query returns both lists. If a table is missing from the reply, that grid keeps
			// its previous data.
			if(StaticVariable.sVelveDexWebService.Execute(ds,out oQueryResult))
			{
				if(oQueryResult.Tables["DisposeWareHouseNo"]!=null)
				{
					_InventoryGridNo.GridDataSource = oQueryResult.Tables["DisposeWareHouseNo"];
				}
				if(oQueryResult.Tables["DisposeWareHouseYes"]!=null)
				{
					_InventoryGridYes.GridDataSource = oQueryResult.Tables["DisposeWareHouseYes"];
				}
			}
			else
			{
				ds.Dispose();
				// Shows the first message from the reply's Exception table when the query fails.
				MessageWindow.Show(oQueryResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		/// <summary>
		/// 全清按钮被按下时执行的程序
		/// </summary>
		 
		private void AllClearButton_Click(object sender, System.EventArgs e)
		{
			//各个页签的全清处理
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			//未结帐仓库的全清处理
			if(Tab.SelectedTabPage.Name == "Dispose_TabPage1")
			{
				// Clear-all changes only the grid on the selected tab, leaving the other tab's
				// choices alone.
				GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseNo");
				// Uses the same row range as the action handlers: rows Fixed to Count - Fixed.
				for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
				{
					_InventoryGrid[i,"Select"] = false;
				}
			}
			//已结帐仓库的全清处理
			if(Tab.SelectedTabPage.Name == "Dispose_TabPage2")
			{
				GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseYes");
				for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
				{
					_InventoryGrid[i,"Select"] = false;
				}
			}
		}

		/// <summary>
		/// 全选按钮被按下时执行的程序
		/// </summary>
		 
		private void AllSelectButton_Click(object sender, System.EventArgs e)
		{
			//各个页签的全选处理
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			//未结帐仓库的全选处理
			if(Tab.SelectedTabPage.Name == "Dispose_TabPage1")
			{
				// Select-all mirrors clear-all: it checks every data row of the grid on the
				// selected tab only.
				GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseNo");
				for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
				{
					_InventoryGrid[i,"Select"] = true;
				}
			}
			//已结帐仓库的全选处理
			if(Tab.SelectedTabPage.Name == "Dispose_TabPage2")
			{
				// On the closed-warehouse tab the checked rows feed the reopen request.
				GridInput _InventoryGrid = (GridInput)this.FindControl("DisposeWareHouseYes");
				for(int i=_InventoryGrid.Rows.Fixed;i<=_InventoryGrid.Rows.Count-_InventoryGrid.Rows.Fixed;i++)
				{
					_InventoryGrid[i,"Select"] = true;
				}
			}
		}
		#endregion
	}
}
