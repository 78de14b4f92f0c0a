/*
 * Runs a server-side warehouse operation for an accounting period, in one direction from each of
 * two tab pages. On load and after each run, RefreshGrid asks the web service for the current
 * user's warehouses, fills the DisposeWareHouseNo and DisposeWareHouseYes grids, and caches two
 * year/period pairs in fields. The OK button sends each ticked warehouse in DisposeWareHouseNo to
 * Kf_EndCheck_Check with the NowKjQj period. The Default button sends each ticked row in
 * DisposeWareHouseYes to Kf_EndCheck_NoCheck with the CheckKjQj period. Double-clicking a Select
 * cell toggles it, and the all-select and all-clear buttons set every row of the grid on the
 * visible page.
 */
namespace VelveDex.Client.Kf
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using System.ComponentModel;
	using VelveDex.Win.Frm;
	using VelveDex.Win.Common;
	using VelveDex.Win.UserControl;

	/// <summary>
	/// The grids, the tab control and the period label are not fields here; each use finds them by
	/// name through FindControl, so every handler relies on controls with exactly these names being
	/// present.
	/// </summary>
	public class Kf_EndCheck : FrmQueryConditionInput
	{
		#region Designer生成的代码

		private VelveDex.Win.UserControl.XPButton AllSelectButton;
		private VelveDex.Win.UserControl.XPButton AllClearButton;

		/// <summary>
		/// Year and period from the reply's NowKjQj row, used by the OK button; they are reset to
		/// empty strings when the reply has no such row.
		/// </summary>
		private string sKjYear = "";
		private string sPeriod = "";
		/// <summary>
		/// Label text shown while the first tab page is selected.
		/// </summary>
		private string sKjYearPeriod = "";
		/// <summary>
		/// Year and period from CheckKjQj, used by the Default button; without a CheckKjQj row they
		/// copy the NowKjQj values, so both buttons then target the same period.
		/// </summary>
		private string sCKjYear = "";
		private string sCPeriod = "";
		private string sCKjYearPeriod = "";
		/// <summary>
		/// 0 while Dispose_TabPage1 is selected and 1 for Dispose_TabPage2; RefreshGrid reads it to
		/// pick which period text to show.
		/// </summary>
		private int TabSelect = 0;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Set only between StartProgress and EndProgress, and null otherwise.
		/// </summary>
		private Kf_ProgressForm        progressForm   = null;

		public	Kf_EndCheck()
		{
			InitializeComponent();
		}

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
		private void InitializeComponent()
		{
			this.AllSelectButton = new VelveDex.Win.UserControl.XPButton();
			this.AllClearButton = new VelveDex.Win.UserControl.XPButton();
			this.SuspendLayout();
			// 
			// DefaultButton
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Text = "恢复结帐(&D)";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// OkButton
			this.OkButton.Name = "OkButton";
			this.OkButton.Text = "结帐(&O)";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// AllSelectButton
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
			// Kf_EndCheck
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.AllClearButton);
			this.Controls.Add(this.AllSelectButton);
			this.InputControlsStylesCode = "Kf_EndCheck";
			this.Name = "Kf_EndCheck";
			this.StateExplain = false;
			this.Load += new System.EventHandler(this.Kf_EndCheck_Load);
			this.Controls.SetChildIndex(this.AllSelectButton, 0);
			this.Controls.SetChildIndex(this.AllClearButton, 0);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// Repaints the form before the blocking warehouse loop starts, then shows the progress
		/// window and paints it at once, because the loop keeps the UI thread busy until it ends.
		/// </summary>
		protected virtual void StartProgress()
		{
			this.Refresh();
			progressForm	= new Kf_ProgressForm(this);
			progressForm.Show();
			progressForm.Refresh();
		}

		/// <summary>
		/// Must follow StartProgress, since it disposes the window without a null check; clearing
		/// the field makes later null checks skip progress updates.
		/// </summary>
		protected virtual void EndProgress()
		{
			progressForm.Dispose(); 
			progressForm=null;
		}

		/// <summary>
		/// Sends Kf_EndCheck_NoCheck once per ticked warehouse in DisposeWareHouseYes with sCKjYear
		/// and sCPeriod, so RefreshGrid must have run first to fill those fields.
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			DataSet       Dts = null;	
			string sWareHouse = string.Empty;
			GridInput Grid = (GridInput)this.FindControl("DisposeWareHouseYes");

			// A grid that holds only its fixed header rows has nothing to process.
			if (Grid.Rows.Fixed == Grid.Rows.Count)
			{
				MessageWindow.Show("当前会计期间未结帐！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}
			////结帐的仓库
			DataTable WareHouse =new DataTable("WareHouseYes");
			WareHouse.Columns.Add("WareHouseCode");

			// With one fixed row and Count 4, y runs from 1 to 3, visiting the three data rows.
			for(int y = Grid.Rows.Fixed;y <= Grid.Rows.Count - Grid.Rows.Fixed;y++)
			{
				// A null Select cell counts as unticked; any other value must parse as a bool.
				if(Grid[y,"Select"] != null && bool.Parse(Grid[y,"Select"].ToString()))
				{
					WareHouse.Rows.Add(new object[] {Grid[y,"WareHouseCode"].ToString()});
				}
			}

			if(WareHouse.Rows.Count <= 0)
			{
				MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			// The previous cursor is kept so it can be restored after the loop.
			Cursor Current = Cursor.Current ;
			Cursor.Current = Cursors.WaitCursor ;
			StartProgress();

			decimal ProTotalValue = WareHouse.Rows.Count;
			// Each warehouse advances the bar by 100 divided by the count: with 3 warehouses
			// ProAddValue becomes 33.33, 66.67 and 100, shown as 33, 67 and 100 after
			// Convert.ToInt32 rounds.
			decimal ProValue = 100 / ProTotalValue ;
			decimal ProAddValue = 0;
			bool Error = false;
			foreach(DataRow _WareHouse in WareHouse.Rows)
			{
				ProAddValue += ProValue;
				if(progressForm != null)
					progressForm.SetProgressValue(Convert.ToInt32(ProAddValue));
				sWareHouse = _WareHouse["WareHouseCode"].ToString().Trim();
				// Each request carries a Name/Value table with three rows: the warehouse code, the
				// year and the period.
				DataTable ToServe = new DataTable("DisposeWareHouse");
				ToServe.Columns.Add("Name",Type.GetType("System.String"));
				ToServe.Columns.Add("Value",Type.GetType("System.String"));
				ToServe.Rows.Add(new string[] {"WareHouse",sWareHouse});
				ToServe.Rows.Add(new string[] {"KjYear",sCKjYear});
				ToServe.Rows.Add(new string[] {"Period",sCPeriod});
				DataSet inDataSet = new AccessDataSet().CreatInDataSet("Kf_EndCheck_NoCheck");
				inDataSet.Tables.Add(ToServe);
				// On failure the reply is expected to hold an Exception table whose first row
				// carries the message shown.
				if(!StaticVariable.sVelveDexWebService.Execute(inDataSet,out Dts))
				{
					MessageWindow.Show(Dts.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					Error = true;
				}
				if(ToServe != null)ToServe.Dispose();
				if(inDataSet != null)inDataSet.Dispose();
				if(Dts != null)Dts.Dispose();

				// Stops at the first failed warehouse; warehouses sent earlier in the loop are not
				// undone here.
				if(Error)break;
			}

			EndProgress();
			Cursor.Current = Current ;

			if(!Error)
			{
				MessageWindow.Show("恢复结帐完毕！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
			}
			// Reloads the grids and cached periods whether or not an error occurred.
			this.RefreshGrid();
		}

		/// <summary>
		/// Mirror of DefaultButton_Click over DisposeWareHouseNo, sending Kf_EndCheck_Check with
		/// sKjYear and sPeriod.
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			DataSet       Dts = null;	
			string sWareHouse = string.Empty;
			GridInput Grid = (GridInput)this.FindControl("DisposeWareHouseNo");

			if (Grid.Rows.Fixed == Grid.Rows.Count)
			{
				MessageWindow.Show("期初未结帐！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}
			////结帐的仓库
			DataTable WareHouse =new DataTable("WareHouseNo");
			WareHouse.Columns.Add("WareHouseCode");

			for(int y = Grid.Rows.Fixed;y <= Grid.Rows.Count - Grid.Rows.Fixed;y++)
			{
				if(Grid[y,"Select"] != null && bool.Parse(Grid[y,"Select"].ToString()))
				{
					WareHouse.Rows.Add(new object[] {Grid[y,"WareHouseCode"].ToString()});
				}
			}

			if(WareHouse.Rows.Count <= 0)
			{
				MessageWindow.Show("请至少选定一个仓库！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
				return;
			}

			Cursor Current = Cursor.Current ;
			Cursor.Current = Cursors.WaitCursor ;
			StartProgress();

			decimal ProTotalValue = WareHouse.Rows.Count;
			decimal ProValue = 100 / ProTotalValue ;
			decimal ProAddValue = 0;
			bool Error = false;
			foreach(DataRow _WareHouse in WareHouse.Rows)
			{
				ProAddValue += ProValue;
				if(progressForm != null)
					progressForm.SetProgressValue(Convert.ToInt32(ProAddValue));
				sWareHouse = _WareHouse["WareHouseCode"].ToString().Trim();
				DataTable ToServe = new DataTable("DisposeWareHouse");
				ToServe.Columns.Add("Name",Type.GetType("System.String"));
				ToServe.Columns.Add("Value",Type.GetType("System.String"));
				ToServe.Rows.Add(new string[] {"WareHouse",sWareHouse});
				ToServe.Rows.Add(new string[] {"KjYear",sKjYear});
				ToServe.Rows.Add(new string[] {"Period",sPeriod});
				DataSet inDataSet = new AccessDataSet().CreatInDataSet("Kf_EndCheck_Check");
				inDataSet.Tables.Add(ToServe);
				if(!StaticVariable.sVelveDexWebService.Execute(inDataSet,out Dts))
				{
					MessageWindow.Show(Dts.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
					Error = true;
				}
				if(ToServe != null)ToServe.Dispose();
				if(inDataSet != null)inDataSet.Dispose();
				if(Dts != null)Dts.Dispose();

				if(Error)break;
			}

			EndProgress();
			Cursor.Current = Current ;

			if(!Error)
			{
				MessageWindow.Show("结帐完毕！",StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Information);
			}
			this.RefreshGrid();
		}
		#endregion

		/// <summary>
		/// Hides DefaultButton to match the first tab page and TabSelect 0, wires double-click on
		/// both grids and the tab change, then loads the data before styling the grids.
		/// </summary>
		private void Kf_EndCheck_Load(object sender, System.EventArgs e)
		{
			this.DefaultButton.Visible = false;
			GridInput DisposeWareHouseNo = (GridInput)this.FindControl("DisposeWareHouseNo");
			GridInput DisposeWareHouseYes = (GridInput)this.FindControl("DisposeWareHouseYes");
			DisposeWareHouseNo.DoubleClick +=new EventHandler(Select_WareHouse);
			DisposeWareHouseYes.DoubleClick +=new EventHandler(Select_WareHouse);
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			Tab.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(_TabControl_SelectedPageChanged);
			this.RefreshGrid();
			DisposeWareHouseNo.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			DisposeWareHouseYes.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			DisposeWareHouseNo.ExtendLastCol = true;
			DisposeWareHouseYes.ExtendLastCol = true;
			// Moves lab and KjYearPeriod to the top of the z-order so they are drawn over any
			// overlapping control.
			this.FindControl("lab").BringToFront();
			this.FindControl("KjYearPeriod").BringToFront();
		}

		/// <summary>
		/// Swaps which action button is visible and which cached period the label shows; pages with
		/// other names change nothing.
		/// </summary>
		private void _TabControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
		{
			DevExpress.XtraTab.XtraTabControl _TabControl = (DevExpress.XtraTab.XtraTabControl)sender;
			if(_TabControl.SelectedTabPage.Name=="Dispose_TabPage1")
			{
				this.OkButton.Visible = true;
				this.DefaultButton.Visible = false;
				this.FindControl("KjYearPeriod").Text = sKjYearPeriod;
				TabSelect = 0;
			}
			if(_TabControl.SelectedTabPage.Name=="Dispose_TabPage2")
			{
				this.OkButton.Visible = false;
				this.DefaultButton.Visible = true;
				this.FindControl("KjYearPeriod").Text = sCKjYearPeriod;
				TabSelect = 1;
			}
		}

		/// <summary>
		/// 切换仓库的选定状态
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Select_WareHouse(object sender, System.EventArgs e)
		{
			GridInput Grid = (GridInput)sender;
			// Only double-clicks in the Select column toggle a row.
			if (Grid.Cols[Grid.Col].Name != "Select")return;
			// Ignores an empty grid and the last fixed row; with Fixed 1, a double-click on row 0
			// does nothing.
			if (Grid.Rows.Count == Grid.Rows.Fixed || Grid.Row == Grid.Rows.Fixed - 1) return;
			// A null or false cell becomes true, and a true cell becomes false.
			if(Grid.Rows[Grid.Row]["Select"] == null || !Boolean.Parse(Grid.Rows[Grid.Row]["Select"].ToString()))
			{
				Grid.Rows[Grid.Row]["Select"] = true;
			}
			else
			{
				Grid.Rows[Grid.Row]["Select"] = false;
			}
		}

		/// <summary>
		/// 加网格
		/// </summary>
		private void RefreshGrid()
		{
			GridInput WareHouseNo = (GridInput)this.FindControl("DisposeWareHouseNo");
			GridInput WareHouseYes = (GridInput)this.FindControl("DisposeWareHouseYes");
			WareHouseNo.Cols[0].Visible = false;
			WareHouseYes.Cols[0].Visible = false;

			string userCode = StaticVariable.OperationUserCode.ToString();

			DataSet inDataSet = new AccessDataSet().CreatInDataSet("Kf_EndCheck_WareHouseQuery");

			DataRow queryRow;
			DataTable queryTable = new DataTable("QueryCondition");
			queryTable.Columns.Add("Name");
			queryTable.Columns.Add("Value");
			queryTable.Columns.Add("FieldName");
			queryTable.Columns.Add("DataType");
			queryTable.Columns.Add("QueryConnectionType");

			queryRow = queryTable.NewRow();
			queryRow["Name"] = "Maker";		queryRow["Value"] = userCode;	
			queryRow["FieldName"] = "Maker";		queryRow["DataType"] = "0";
			queryRow["QueryConnectionType"] = "3";
			queryTable.Rows.Add(queryRow);

			inDataSet.Tables.Add(queryTable) ;

			DataSet pReturnValue =null; ;

			// Success fills both grids and both period pairs; failure only shows the server's
			// message and leaves the cached periods unchanged.
			if(StaticVariable.sVelveDexWebService.Execute(inDataSet,out pReturnValue))
			{
				if(pReturnValue.Tables["DisposeWareHouseNo"] != null)
				{
					WareHouseNo.GridDataSource = pReturnValue.Tables["DisposeWareHouseNo"];
				}
				if(pReturnValue.Tables["DisposeWareHouseYes"] != null)
				{
					WareHouseYes.GridDataSource = pReturnValue.Tables["DisposeWareHouseYes"];
				}
				if(pReturnValue.Tables["NowKjQj"] != null && pReturnValue.Tables["NowKjQj"].Rows.Count > 0)
				{
					sKjYear = pReturnValue.Tables["NowKjQj"].Rows[0]["KjYear"].ToString();
					sPeriod = pReturnValue.Tables["NowKjQj"].Rows[0]["Period"].ToString();
					sKjYearPeriod = pReturnValue.Tables["NowKjQj"].Rows[0]["KjYearPeriod"].ToString();
				}
				else
				{
					sKjYear = "";
					sPeriod = "";
					sKjYearPeriod = "";
				}
				if(pReturnValue.Tables["CheckKjQj"] != null && pReturnValue.Tables["CheckKjQj"].Rows.Count > 0)
				{
					sCKjYear = pReturnValue.Tables["CheckKjQj"].Rows[0]["KjYear"].ToString();
					sCPeriod = pReturnValue.Tables["CheckKjQj"].Rows[0]["Period"].ToString();
					sCKjYearPeriod = pReturnValue.Tables["CheckKjQj"].Rows[0]["KjYearPeriod"].ToString();
				}
				else
				{
					// Fallback so the Default button still sends a period when the reply has no
					// CheckKjQj row.
					sCKjYear = sKjYear;
					sCPeriod = sPeriod;
					sCKjYearPeriod = sKjYearPeriod;
				}
				// Keeps the label in step with the selected tab after each reload.
				if(TabSelect == 0)
				{
					this.FindControl("KjYearPeriod").Text = sKjYearPeriod;
				}
				else
				{
					this.FindControl("KjYearPeriod").Text = sCKjYearPeriod;
				}
			}
			else
			{
				inDataSet.Dispose();
				MessageWindow.Show(pReturnValue.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),StaticVariable.MessageBoxTitle,System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Unticks every data row of the grid on the selected page; any other page leaves both
		/// grids unchanged.
		/// </summary>
		private void AllClearButton_Click(object sender, System.EventArgs e)
		{
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			if(Tab.SelectedTabPage.Name=="Dispose_TabPage1")
			{
				GridInput WareHouseNo = (GridInput)this.FindControl("DisposeWareHouseNo");
				for(int lay = WareHouseNo.Rows.Fixed;lay <= WareHouseNo.Rows.Count - WareHouseNo.Rows.Fixed;lay++)
				{
					WareHouseNo[lay,"Select"]=false;
				}
			}
			if(Tab.SelectedTabPage.Name=="Dispose_TabPage2")
			{
				GridInput WareHouseYes = (GridInput)this.FindControl("DisposeWareHouseYes");
				for(int lay = WareHouseYes.Rows.Fixed;lay <= WareHouseYes.Rows.Count - WareHouseYes.Rows.Fixed;lay++)
				{
					WareHouseYes[lay,"Select"]=false;
				}
			}
		}

		/// <summary>
		/// Ticks every data row of the grid on the selected page, over the same row range the
		/// action buttons scan.
		/// </summary>
		private void AllSelectButton_Click(object sender, System.EventArgs e)
		{
			DevExpress.XtraTab.XtraTabControl Tab = (DevExpress.XtraTab.XtraTabControl)this.FindControl("Dispose_Tab");
			if(Tab.SelectedTabPage.Name=="Dispose_TabPage1")
			{
				GridInput WareHouseNo = (GridInput)this.FindControl("DisposeWareHouseNo");
				for(int lay = WareHouseNo.Rows.Fixed;lay <= WareHouseNo.Rows.Count - WareHouseNo.Rows.Fixed;lay++)
				{
					WareHouseNo[lay,"Select"]=true;
				}
			}
			if(Tab.SelectedTabPage.Name=="Dispose_TabPage2")
			{
				GridInput WareHouseYes = (GridInput)this.FindControl("DisposeWareHouseYes");
				for(int lay = WareHouseYes.Rows.Fixed;lay <= WareHouseYes.Rows.Count - WareHouseYes.Rows.Fixed;lay++)
				{
					WareHouseYes[lay,"Select"]=true;
				}
			}
		}
    }
}
