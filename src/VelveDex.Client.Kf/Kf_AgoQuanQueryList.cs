/*
 * A query list form that gets filter conditions from a dialog, runs the inherited query and then
 * sets up its result grid from grouping flags found in those conditions. When the form loads, it
 * shows the title bar and starts a timer that ticks once, and that tick opens the condition
 * dialog. Toolbar clicks are routed by each button's Tag: Query reopens the dialog, Refresh reruns
 * the stored QueryCondition, Help sends F1 and Exit closes the form. QueryCondition is the state
 * shared between the dialog path and the refresh path. Column visibility, column order, subtotals
 * and sorting are rebuilt from it on every run.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;

using C1.Win.C1FlexGrid;
using VelveDex.Win.Frm;
using static VelveDex.Win.UserControl.GridQuery;

using static VelveDex.Win.UserControl.XPButton;

namespace VelveDex.Client.Kf
{
	public class Kf_AgoQuanQueryList : FrmList
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.Windows.Forms.Timer timer1;

		private System.ComponentModel.IContainer components = null;

		public Kf_AgoQuanQueryList()
		{
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				if ( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// The Tag strings given to the buttons here must match the case labels in
		/// BaseSettoolBar_ButtonClick, because dispatch uses Tag and not Name. The separator gets
		/// no Tag, so clicks on it are dropped.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_AgoQuanQueryList));
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Rows.DefaultSize = 19;
			this.gridQuery1.TabIndex = 1;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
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
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Name = "RefreshButton";
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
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
			// 
			// QueryButton
			// 
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Name = "QueryButton";
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "录入查询条件";
			// 
			// timer1
			// 
			this.timer1.Interval = 1;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// Kf_AgoQuanQueryList
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseBackColor = true;
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Kf_AgoQuanQueryList";
			this.Name = "Kf_AgoQuanQueryList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Kf_AgoQuanQuery_Query";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.Kf_AgoQuanQueryList_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_AgoQuanQueryList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// With bShowDialog true, the dialog supplies a new condition first. With false, the stored
		/// condition is reused. After the query, the condition rows decide which grouping columns
		/// show, where they sit, and whether subtotals and sorting are on.
		/// </summary>
		private void QueryButtonOperation(bool bShowDialog)
		{
			//	查询条件录入
			if (bShowDialog)
			{
				Kf_AgoQuanQueryQc ResForm = new Kf_AgoQuanQueryQc();
				ResForm.ShowDialog();

				// A null condition means no usable input, so the previous query and grid layout
				// stay as they were.
				if (ResForm.QueryCondition != null)
				{
					this.QueryCondition = ResForm.QueryCondition;

					//	查询表框显示查询条件
					CommonProcess BrowseRow = new CommonProcess();
					BrowseRow.BrowseRowData(TitleBar, "QueryCondition", ResForm.TitleCondition);
				}
				else
					return;
			}
			//	重新查询
			if (this.QueryCondition != null)
				this.QueryOperation();

			// Flags are kept as the strings "0" and "1" so they compare directly with the
			// condition's Value text.
			string IsWareHouse = "0";
			string IsMaterialSort = "0";
			string IsMaterial = "0";
			string IsColor = "0";

			string ConditionName="";
			string ConditionValue="";

			// Refresh without any earlier condition leaves the grid untouched.
			if (this.QueryCondition!=null)
			{
				// This expects the condition DataSet's first table to have Name and Value columns.
				// Rows with any other name are ignored.
				for (int iLoop=0;iLoop<this.QueryCondition.Tables[0].Rows.Count;iLoop++ )
				{
					DataRow row = this.QueryCondition.Tables[0].Rows[iLoop];
					ConditionName = row["Name"].ToString();
					ConditionValue = row["Value"].ToString();
					// Any row with this name and value "1" sets the flag, so duplicate rows do no
					// harm.
					if (ConditionName=="IsWareHouse" && ConditionValue=="1")
					{
						IsWareHouse="1";
					}
					if (ConditionName=="IsMaterialSort" && ConditionValue=="1")
					{
						IsMaterialSort="1";
					}
					if (ConditionName=="IsMaterial" && ConditionValue=="1")
					{
						IsMaterial="1";
					}
					if (ConditionName=="IsColor" && ConditionValue=="1")
					{
						IsColor="1";
					}
				}

				// Both branches below overwrite this sort setting, so the mode that takes effect
				// is chosen there.
				gridQuery1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.MultiColumn ;
				// All grouping columns are hidden first, so only the current flags make any of
				// them visible again.
				gridQuery1.Cols["WareHouseName"].Visible = false;
				gridQuery1.Cols["MaterialSortName"].Visible = false;
				gridQuery1.Cols["MaterialCode"].Visible = false;
				gridQuery1.Cols["MaterialName"].Visible = false;
				gridQuery1.Cols["Model"].Visible = false;
				gridQuery1.Cols["ColorName"].Visible = false;
				gridQuery1.Cols["UnitName"].Visible = false;

				// With no grouping chosen, results are grouped by material and colour.
				if (IsWareHouse=="0" && IsMaterialSort=="0" && IsMaterial=="0" && IsColor=="0")
				{
					IsMaterial="1";
					IsColor="1";
				}

				// Grouping by category alone, or by warehouse and category, turns off subtotals
				// and sorting.
				if ((IsWareHouse=="0" && IsMaterialSort=="1" && IsMaterial=="0" && IsColor=="0")
					|| (IsWareHouse=="1" && IsMaterialSort=="1" && IsMaterial=="0" && IsColor=="0"))
				{
					this.gridQuery1.ShowSubTotal = false;
					gridQuery1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None ;
				}
				else
				{
					this.gridQuery1.ShowSubTotal = true;
					gridQuery1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.SingleColumn ;
				}
                
				// Warehouse and category columns depend only on their own flags, whatever the
				// material and colour choices are.
				if (IsWareHouse=="1")
				{
					gridQuery1.Cols["WareHouseName"].Visible = true;
				}
				if (IsMaterialSort=="1")
				{
					gridQuery1.Cols["MaterialSortName"].Visible = true;
				}
				// Material without colour shows the material columns and unit but hides the
				// colour.
				if (IsMaterial=="1" && IsColor=="0")
				{
					gridQuery1.Cols["MaterialCode"].Visible = true;
					gridQuery1.Cols["MaterialName"].Visible = true;
					gridQuery1.Cols["Model"].Visible = true;
					gridQuery1.Cols["UnitName"].Visible = true;
				}

				// For example, IsMaterial "1" and IsColor "1" show code, name, model, colour and
				// unit. With IsWareHouse also "1", the columns then pack as WareHouseName 1,
				// MaterialCode 2, MaterialName 3, Model 4, ColorName 5, UnitName 6, NowQuantity 7.
				if (IsMaterial=="1" && IsColor=="1")
				{
					gridQuery1.Cols["MaterialCode"].Visible = true;
					gridQuery1.Cols["MaterialName"].Visible = true;
					gridQuery1.Cols["Model"].Visible = true;
					gridQuery1.Cols["ColorName"].Visible = true;
					gridQuery1.Cols["UnitName"].Visible = true;
				}
				// Colour alone shows only the colour name.
				if (IsMaterial=="0" && IsColor=="1")
				{
					gridQuery1.Cols["ColorName"].Visible = true;
				}
				// Visible grouping columns are packed from index 1 in a fixed order, with
				// NowQuantity last; index 0 is not moved. For example, warehouse and colour
				// visible gives WareHouseName 1, ColorName 2, NowQuantity 3.
				int ColumnPosition=0;
				if (gridQuery1.Cols["WareHouseName"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["WareHouseName"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["MaterialSortName"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["MaterialSortName"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["MaterialCode"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["MaterialCode"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["MaterialName"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["MaterialName"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["Model"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["Model"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["ColorName"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["ColorName"].Index,ColumnPosition);
				}
				if (gridQuery1.Cols["UnitName"].Visible == true)
				{
					ColumnPosition+=1;
					gridQuery1.Cols.Move(gridQuery1.Cols["UnitName"].Index,ColumnPosition);
				}
				// NowQuantity is always moved, so with no grouping column visible it lands at
				// index 1.
				ColumnPosition+=1;
				gridQuery1.Cols.Move(gridQuery1.Cols["NowQuantity"].Index,ColumnPosition);

				// This runs only after every column has been placed, so it sees the final layout.
				this.gridQuery1.SetSubTotal(gridQuery1.Cols.Count);
			}
		
		}


		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a tag, such as the separator, are ignored.
			if ( e.Button.Tag == null) return;
			// Tags with no matching case fall through and do nothing.
			switch(e.Button.Tag.ToString()) 
			{
				case "QueryButton":
					QueryButtonOperation(true);
					break;
				case "RefreshButton":
					QueryButtonOperation(false);
					break;
				case "SysHelpButton":
					// Help is raised as an F1 keystroke, so whatever handles F1 for the form also
					// serves this button.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					this.Close();
					break;
			}
		}

		private void Kf_AgoQuanQueryList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode) 
			{
				case Keys.Escape :
					break;
			}
		}

		private void Kf_AgoQuanQueryList_Load(object sender, System.EventArgs e)
		{

			TitleBar.Visible = true ;
			// Starting the timer here, and not calling the dialog directly, lets Load finish
			// before the dialog opens.
			timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the tick runs only once; this opens the condition dialog after the
			// form has been shown and repainted.
			timer1.Enabled = false;
			// This repaints the form so it is fully drawn behind the modal dialog.
			this.Refresh();
			QueryButtonOperation(true);
		}

	}
}
