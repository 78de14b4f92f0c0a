/*
 * Shows daily material in/out business funds in a maximized list. Shortly after the form loads, it
 * opens the query-condition dialog, sends the chosen conditions to the web service, and loads the
 * returned grid layout and rows into gridQuery1. The conditions are kept in QueryCondition, so
 * Refresh can run the same query again without the dialog, while Query asks for new conditions.
 * After each load, columns are hidden according to the account parameters Gy_InReProfit and
 * Gy_OutReProfit. Fixed column names are hidden first, then per-operation-type columns listed in
 * OperationTypeTable.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using C1.Win.C1FlexGrid;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 物料出入库业务日资金帐
	/// </summary>
	public class Kf_OperationDayFundInfoList : FrmList
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components = null;

		public Kf_OperationDayFundInfoList()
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
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_OperationDayFundInfoList));
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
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
			this.gridQuery1.Rows.Count = 2;
			this.gridQuery1.Rows.DefaultSize = 19;
			this.gridQuery1.TabIndex = 1;
			// 
			// toolBarBase
			// 
			this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																						   this.QueryButton,
																						   this.RefreshButton,
																						   this.toolBarButton1,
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
			this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(240)))), ((int)(((byte)(254)))));
			this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(245)))), ((int)(((byte)(255)))));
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
			// Kf_OperationDayFundInfoList
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
			this.Appearance.Options.UseBackColor = true;
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Kf_OperationDayFundInfoList";
			this.Name = "Kf_OperationDayFundInfoList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Kf_OperationDayFundInfo_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Load += new System.EventHandler(this.Kf_OperationDayFundInfoList_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_OperationDayFundInfoList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// With bShowDialog false, the stored QueryCondition is reused. If the dialog leaves
		/// QueryCondition null, the method returns and the grid keeps its previous contents.
		/// </summary>
		private void QueryButtonOperation(bool bShowDialog)
		{
			if (bShowDialog)
			{
				Kf_OperationDayFundInfoQc dialog = new Kf_OperationDayFundInfoQc();
				dialog.ShowDialog();

				if (dialog.QueryCondition != null)
				{
					string sWareHouseName = string.Empty;
					foreach(DataRow dr in dialog.QueryCondition.Tables["Table1"].Rows)
					{
						// Each name is prefixed with a comma. Rows "A" and "B" give ",A,B", and
						// the Substring below strips the leading comma to give "A,B".
						sWareHouseName = sWareHouseName + "," + dr["WareHouseName"].ToString();					
					}
					if (sWareHouseName != string.Empty)
					{
						sWareHouseName = sWareHouseName.Substring(1, sWareHouseName.Trim().Length - 1);	
					}
				
					CommonFunction.FindControl(TitleBar, "WareHouseName").Text = sWareHouseName;
					// Stored so that a later Refresh (bShowDialog false) repeats this query.
					QueryCondition = dialog.QueryCondition;
					CommonProcess sys = new CommonProcess();
					sys.BrowseRowData(TitleBar, "QueryCondition", dialog.TitleCondition);
				}
				else
				{
					return;
				}
			}


			//----------------------------------------------------------------------------------------------------
			if (QueryCondition != null )
			{
				//创建DataSet
				DataSet dsSource = new AccessDataSet().CreatInDataSet(ServerQueryOperationObjectCode);

				// Each table is copied because a DataTable can belong to only one DataSet, and
				// these tables stay in QueryCondition for later refreshes.
				foreach(DataTable dt in QueryCondition.Tables)
				{
					dsSource.Tables.Add(dt.Copy());
				}				
				//获取服务器返回的表的信息（表结构和数据）
				DataSet dsReturn = new DataSet();
				// On failure, the service fills an Exception table in dsReturn instead of the
				// result tables.
				if (StaticVariable.sVelveDexWebService.Execute(dsSource, out dsReturn))
				{
					if(dsReturn.Tables.Contains("GridList") && dsReturn.Tables["GridList"].Rows.Count > 0)
					{
						string sPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
						// When prices are hidden there are 2 fixed header rows, otherwise 3.
						// SetColumnCaption only acts when there are 3.
						if (sPriceView == "0") //0：不显示价格 , 1：显示价格
						{
							gridQuery1.Rows.Fixed = 2;
						}
						else
						{
							gridQuery1.Rows.Fixed = 3;
						}
						gridQuery1.StylesDataColmns = dsReturn.Tables["GridList"];
						gridQuery1.StylesInitialize();
						gridQuery1.DataInitialize(dsReturn.Tables["ReturnTable"]);
					}

					// Runs even when GridList is missing or empty, because the Contains checks
					// inside it tolerate absent columns.
					ParameterSetting();

					//处理栏目标题
					if (dsReturn.Tables.Contains("OperationTypeTable"))
					{
						SetColumnCaption(dsReturn.Tables["OperationTypeTable"]);
					}
				}
				else
				{
					// Shows the message from the first row of the Exception table returned by the
					// service.
					MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,
						MessageBoxButtons.OK , MessageBoxIcon.Error);
				}



				dsSource.Dispose();
				dsReturn.Dispose();
			}	
		
		}//private void QueryButtonOperation(bool bShowDialog)
		


		#region private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			if(e.Button.Tag == null) return;
			// Buttons are matched by their Tag string. The separator has no Tag, so it returns
			// above.
			switch(e.Button.Tag.ToString())
			{
				case"QueryButton":
					QueryButtonOperation(true);
					break;
				case"RefreshButton":
					QueryButtonOperation(false);
					break;
				case"SysHelpButton":     //系统帮助 
					SendKeys.Send("{F1}");
					break;
				case"ExitButton":
					this.Close(); 
					break;
			}		
		}
		#endregion
		
		
		#region private void Kf_OperationDayFundInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		private void Kf_OperationDayFundInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{	
			switch(e.KeyCode)
			{
				case Keys.Escape:
					break;
			}		
		}
		#endregion
		
		
		private void Kf_OperationDayFundInfoList_Load(object sender, System.EventArgs e)
		{
			TitleBar.Visible = true;
			// The 1 ms timer delays the dialog until the form has been shown, instead of opening
			// it inside Load.
			timer1.Enabled = true;
			
			// Applied before any data is loaded, so only columns that already exist are affected.
			ParameterSetting();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disabled first so the dialog opens only once.
			this.timer1.Enabled = false;

			// Repaints the maximized form before the modal dialog blocks its message loop.
			this.Refresh();

			QueryButtonOperation(true);

		}

		/// <summary>
		/// Each hide is guarded by Cols.Contains because the set of columns comes from the server's
		/// GridList table. A parameter value other than "0" leaves the columns as they are.
		/// </summary>
		private void ParameterSetting()
		{
			//根据参数设置某些列视图
			string sInReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
			if (sInReProfit == "0") //0：不需要 , 1：需要
			{
				if (gridQuery1.Cols.Contains("StartReProfit"))
				{
					gridQuery1.Cols["StartReProfit"].Visible = false;
				}
				if (gridQuery1.Cols.Contains("InReProfit"))
				{
					gridQuery1.Cols["InReProfit"].Visible = false;
				}
				if (gridQuery1.Cols.Contains("EndReProfit"))
				{
					gridQuery1.Cols["EndReProfit"].Visible = false;
				}
			}

			string sOutReProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
			if (sOutReProfit == "0") //0：不需要 , 1：需要
			{
				if (gridQuery1.Cols.Contains("OutReProfit"))
				{
					gridQuery1.Cols["OutReProfit"].Visible = false;
				}
			}
		}

		/// <summary>
		/// Each OperationTypeTable row names a column prefix. Its "ReProfit" column is hidden when
		/// the matching parameter is "0": InOutFlag "1" follows Gy_InReProfit, and any other flag
		/// follows Gy_OutReProfit. For example, ColumnName "X" with InOutFlag "1" and Gy_InReProfit
		/// "0" hides "XReProfit". Nothing is hidden unless the grid has 3 fixed rows, that is, when
		/// prices are shown.
		/// </summary>
		private void SetColumnCaption(DataTable dtOperationTypeTable)
		{
			//根据参数设置某些列视图
			string sInReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
			if (sInReProfit == "0") //0：不需要 , 1：需要
			{
				if (dtOperationTypeTable.Rows.Count > 0)
				{
					if (gridQuery1.Rows.Fixed == 3)
					{
						foreach(DataRow dr in dtOperationTypeTable.Rows)
						{
							string sColumnName = dr["ColumnName"].ToString().Trim();
							string sInOutFlag  = dr["InOutFlag"].ToString().Trim();
							if (sInOutFlag == "1")
							{
								if (gridQuery1.Cols.Contains(sColumnName + "ReProfit"))
									gridQuery1.Cols[sColumnName + "ReProfit"].Visible = false;
							}
						}
					}
				}
			}

			string sOutReProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
			if (sOutReProfit == "0") //0：不需要 , 1：需要
			{
				if (dtOperationTypeTable.Rows.Count > 0)
				{
					if (gridQuery1.Rows.Fixed == 3)
					{
						foreach(DataRow dr in dtOperationTypeTable.Rows)
						{
							string sColumnName = dr["ColumnName"].ToString().Trim();
							string sInOutFlag  = dr["InOutFlag"].ToString().Trim();
							if (sInOutFlag != "1")
							{
								if (gridQuery1.Cols.Contains(sColumnName + "ReProfit"))
									gridQuery1.Cols[sColumnName + "ReProfit"].Visible = false;
							}
						}
					}
				}
			}

		}

	}
}
