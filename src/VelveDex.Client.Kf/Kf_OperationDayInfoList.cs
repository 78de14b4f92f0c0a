/*
 * Shows a daily operations report in a grid, filled from a query sent through the shared web
 * service. Loading the form hides price and amount columns when the "Gy_PriceView" setting is "0",
 * then starts a one-shot timer whose tick opens the query-condition dialog. The Query button
 * repeats that dialog-driven query and Refresh re-sends the stored QueryCondition without the
 * dialog. A successful reply supplies the grid's column layout and rows. ParameterSetting and
 * SetColumnCaption then reapply column visibility and header text, branching on the number of
 * fixed header rows the query gave the grid.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;


namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 经营日报表
	/// </summary>
	public class Kf_OperationDayInfoList : FrmList
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
		private System.Windows.Forms.ToolBarButton toolBarButton1;
		/// <summary>
		/// Created through components with a 1 ms interval, so the first query dialog opens from a
		/// tick just after Load rather than inside it.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components = null;

		public Kf_OperationDayInfoList()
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
			if( disposing )
			{
				// components owns timer1, so disposing the container also releases the timer.
				if(components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_OperationDayInfoList));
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
            this.gridQuery1.Cols.Count = 10;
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
            // Kf_OperationDayInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_OperationDayInfoList";
            this.Name = "Kf_OperationDayInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_OperationDayInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_OperationDayInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_OperationDayInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

		#region 列表查询操作
		/// <summary>
		/// 按类型进行查询
		/// </summary>
		/// <param name="bShowDialog"></param>
		private void QueryButtonOperation(bool bShowDialog)	
		{
			//判断是否显示查询条件对话框
			if(bShowDialog)
			{
				//显示查询条件对话框
				VelveDex.Client.Kf.Kf_OperationDayInfoQc QueryForm=new VelveDex.Client.Kf.Kf_OperationDayInfoQc();
				// ShowDialog blocks until the dialog closes. If it leaves QueryCondition null, the
				// else branch returns without querying and the grid keeps its current contents.
				QueryForm.ShowDialog();
				//判断是否设置了查询条件
				if(QueryForm.QueryCondition!=null)
				{
					#region 生成仓库查询条件
					//定义变量存储仓库名称
					string strWareHouseName = string.Empty;
					//进行仓库列表的遍历
					foreach (DataRow row in QueryForm.QueryCondition.Tables["Table1"].Rows)
					{
						// Every warehouse name gets a leading comma, so rows "A" and "B" build
						// ",A,B".
						strWareHouseName += "," + row["WareHouseName"].ToString();
					}
					if (strWareHouseName != string.Empty)
					{
						// Drops the leading comma: ",A,B" has trimmed length 4, so Substring(1, 3)
						// gives "A,B". With no rows the string stays empty and the title field is
						// cleared.
						strWareHouseName = strWareHouseName.Substring(1, strWareHouseName.Trim().Length - 1);
					}
					CommonFunction.FindControl(TitleBar, "WareHouseName").Text = strWareHouseName;

					#endregion

					//表头条件赋值
					QueryCondition=QueryForm.QueryCondition;
					// Stores the conditions in the inherited QueryCondition so a later Refresh can
					// re-send them without reopening the dialog; the dialog's TitleCondition is
					// then shown on the title bar.
					CommonProcess cp=new CommonProcess();
					cp.BrowseRowData(TitleBar,"QueryCondition",QueryForm.TitleCondition);
				}
				else
				{return;}
			}
			#region 根据查询的条件类型，进行列表数据的查询
			// A Refresh before any confirmed query finds QueryCondition null and does nothing.
			if(QueryCondition!=null)
			{
				//声明传送到服务器端的DataSet
				DataSet dsQuery=new AccessDataSet().CreatInDataSet(this.ServerQueryOperationObjectCode);
                //进行查询条件的添加
                foreach (DataTable dtTable in QueryCondition.Tables)
                {
                    // Each table is copied because a DataTable can belong to only one DataSet, and
                    // the originals stay inside QueryCondition for later refreshes.
                    dsQuery.Tables.Add(dtTable.Copy());
                }
				//声明返回的DataSet
				DataSet dsResult=new DataSet();
				//向后台发送服务请求
				if(StaticVariable.sVelveDexWebService.Execute(dsQuery,out dsResult))
				{
					#region 后台执行成功之后来进行结果处理

					#region 列表数据查询

					//进行返回表是否存在与是否为空的判断

					if(dsResult.Tables.Contains("GridList") && dsResult.Tables["GridList"].Rows.Count>0)
					{
                        // The header height depends on the price-view setting: "0" gives 2 fixed
                        // rows, anything else 3. ParameterSetting and SetColumnCaption branch on
                        // this count, and it is only reset when GridList comes back with rows.
                        string sEndPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
                        if (sEndPriceView == "0")
                        {
                            this.gridQuery1.Rows.Fixed = 2;    //考虑到列标题行
                        }
                        else
                        {
                            this.gridQuery1.Rows.Fixed = 3;    //考虑到列标题行
                        }
                        //定义样式列信息
                        this.gridQuery1.StylesDataColmns=dsResult.Tables["GridList"];
                        //表格样式的构造
                        this.gridQuery1.StylesInitialize();
                        //返回数据表格的初始化
                        this.gridQuery1.DataInitialize(dsResult.Tables["ReturnTable"]);
					}

					//根据价格显示设置调整列表列
					ParameterSetting();

					//进行经营业务类型表的判断
					if( dsResult.Tables.Contains("OperationTypeTable"))
					{
						// Relabels the operation-type columns only when the reply includes that
						// table; otherwise the captions from ParameterSetting stay.
						SetColumnCaption( dsResult.Tables["OperationTypeTable"]);
					}
					#endregion

					#endregion
				}
				else
				{
					//显示服务器拒绝的信息
					VelveDex.Win.Common.MessageWindow.Show(
						dsResult.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
						StaticVariable.MessageBoxTitle,
						MessageBoxButtons.OK,MessageBoxIcon.Error);
				}
				//清理内存
				dsQuery.Dispose();
				// Both DataSets are disposed on success and on failure, once the grid has taken
				// its data.
				dsResult.Dispose();
			}
			#endregion
		}
		#endregion

		#region 公共工具栏事件处理
		/// <summary>
		/// 基本系统工具栏事件处理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
            // The separator button has no Tag, so clicks on it end here.
            if (e.Button.Tag == null)
                return;
			// Dispatch is by the Tag strings set in InitializeComponent, so a changed Tag must be
			// matched by its case label.
			switch(e.Button.Tag.ToString())
			{
				case "QueryButton":					//查询			
					QueryButtonOperation(true);
					break;
				case "RefreshButton":
					// Passing false skips the dialog and re-runs the last stored QueryCondition.
					QueryButtonOperation(false);			//刷新
					break;
				case "SysHelpButton":
					// Sends an F1 keystroke, matching the "(F1)" in the help button's tooltip.
					SendKeys.Send("{F1}");
					break;
				case "ExitButton":
					Close();
					break;
			}
		}
		#endregion

		#region 键盘事件
		private void Kf_OperationDayInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
					break;
				default:
					break;
			}
		}
		#endregion

		/// <summary>
		/// ParameterSetting here acts on the designer-built grid before any data arrives. The timer
		/// is enabled so the query dialog follows once loading finishes.
		/// </summary>
		private void Kf_OperationDayInfoList_Load(object sender, EventArgs e)
		{
			TitleBar.Visible=true;
			this.timer1.Enabled=true;
			ParameterSetting();
		}

		/// <summary>
		/// The timer is disabled first so it fires once. Refresh repaints the form before the modal
		/// dialog opens.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			this.timer1.Enabled=false;
			this.Refresh();
			QueryButtonOperation(true);	
		}

		#region 列表参数信息的设置
		/// <summary>
		/// 根据价格显示设置隐藏价格金额列并设置数量列标题
		/// </summary>
		private void ParameterSetting()
		{
            #region 列表数据的相关设置

            // Changes columns only when "Gy_PriceView" is "0"; any other value leaves every column
            // as the server's style table set it.
            string sEndPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
            if (sEndPriceView == "0")
            {
                // Each Contains check lets the method run on grids whose layout lacks some of
                // these columns, such as the designer grid before the first query.
                if (this.gridQuery1.Cols.Contains("StartPrice"))
                {
                    this.gridQuery1.Cols["StartPrice"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("StartMoney"))
                {
                    this.gridQuery1.Cols["StartMoney"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("InPrice"))
                {
                    this.gridQuery1.Cols["InPrice"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("InMoney"))
                {
                    this.gridQuery1.Cols["InMoney"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("OutPrice"))
                {
                    this.gridQuery1.Cols["OutPrice"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("OutMoney"))
                {
                    this.gridQuery1.Cols["OutMoney"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("EndPrice"))
                {
                    this.gridQuery1.Cols["EndPrice"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("EndMoney"))
                {
                    this.gridQuery1.Cols["EndMoney"].Visible = false;
                }
                // With 3 fixed rows, header rows 1 and 2 both get the text. With 2, only row 1
                // does. The column Caption ("入库") and the header cells ("入库合计") are set to
                // different strings.
                if (this.gridQuery1.Rows.Fixed == 3)
                {
                    if (this.gridQuery1.Cols.Contains("StartQuantity")) this.gridQuery1.Cols["StartQuantity"].Caption = "期初数量";
                    if (this.gridQuery1.Cols.Contains("StartQuantity")) this.gridQuery1[1, "StartQuantity"] = "期初数量";
                    if (this.gridQuery1.Cols.Contains("StartQuantity")) this.gridQuery1[2, "StartQuantity"] = "期初数量";
                    if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1.Cols["InQuantity"].Caption = "入库";
                    if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[1, "InQuantity"] = "入库合计";
                    if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[2, "InQuantity"] = "入库合计";
                    if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1.Cols["OutQuantity"].Caption = "出库";
                    if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[1, "OutQuantity"] = "出库合计";
                    if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[2, "OutQuantity"] = "出库合计";
                    if (this.gridQuery1.Cols.Contains("EndQuantity")) this.gridQuery1.Cols["EndQuantity"].Caption = "结存数量";
                    if (this.gridQuery1.Cols.Contains("EndQuantity")) this.gridQuery1[1, "EndQuantity"] = "结存数量";
                    if (this.gridQuery1.Cols.Contains("EndQuantity")) this.gridQuery1[2, "EndQuantity"] = "结存数量";
                }
                if (this.gridQuery1.Rows.Fixed == 2)
                {
                    if (this.gridQuery1.Cols.Contains("StartQuantity")) this.gridQuery1.Cols["StartQuantity"].Caption = "期初数量";
                    if (this.gridQuery1.Cols.Contains("StartQuantity")) this.gridQuery1[1, "StartQuantity"] = "期初数量";
                    if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1.Cols["InQuantity"].Caption = "入库";
                    if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[1, "InQuantity"] = "入库合计";
                    if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1.Cols["OutQuantity"].Caption = "出库";
                    if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[1, "OutQuantity"] = "出库合计";
                    if (this.gridQuery1.Cols.Contains("EndQuantity")) this.gridQuery1.Cols["EndQuantity"].Caption = "结存数量";
                    if (this.gridQuery1.Cols.Contains("EndQuantity")) this.gridQuery1[1, "EndQuantity"] = "结存数量";
                }
            }
            #endregion
		}
		#endregion

		#region 确定列的标题
		/// <summary>
		/// Relabels per-operation-type columns when "Gy_PriceView" is "0" and the table has rows.
		/// Each row's ColumnName is a prefix and OperationTypeName is its label. For example, a row
		/// with ColumnName "Sale" writes its name into the header cells of "SaleQuantity" and hides
		/// "SalePrice" and "SaleMoney".
		/// </summary>
		private void SetColumnCaption(DataTable dtOperationTypeTable)
		{
            string sEndPriceView = StaticVariable.GetAccInformation("Gy_PriceView");
            if (sEndPriceView == "0")
            {
                //进行经营业务类型表中无记录的判断
                if (dtOperationTypeTable.Rows.Count > 0)
                {
                    // The in/out totals labels are rewritten first, the same way ParameterSetting
                    // does, before the loop labels the type-specific columns.
                    if (this.gridQuery1.Rows.Fixed == 3)
                    {
                        if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1.Cols["InQuantity"].Caption = "入库";
                        if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[1, "InQuantity"] = "入库合计";
                        if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[2, "InQuantity"] = "入库合计";
                        if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1.Cols["OutQuantity"].Caption = "出库";
                        if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[1, "OutQuantity"] = "出库合计";
                        if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[2, "OutQuantity"] = "出库合计";
                        foreach (DataRow row in dtOperationTypeTable.Rows)
                        {
                            // Trimmed so padding in the returned value doesn't stop the built
                            // column key from matching a grid column name.
                            string strColumnName = row["ColumnName"].ToString().Trim();
                            if (this.gridQuery1.Cols.Contains(strColumnName + "Quantity")) this.gridQuery1[1, strColumnName + "Quantity"] = row["OperationTypeName"].ToString().Trim();
                            if (this.gridQuery1.Cols.Contains(strColumnName + "Quantity")) this.gridQuery1[2, strColumnName + "Quantity"] = row["OperationTypeName"].ToString().Trim();

                            if (this.gridQuery1.Cols.Contains(strColumnName + "Price")) this.gridQuery1.Cols[strColumnName + "Price"].Visible = false;
                            if (this.gridQuery1.Cols.Contains(strColumnName + "Money")) this.gridQuery1.Cols[strColumnName + "Money"].Visible = false;
                        }
                    }
                    // The same relabelling for the 2-row header, writing only header row 1.
                    if (this.gridQuery1.Rows.Fixed == 2)
                    {
                        if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1.Cols["InQuantity"].Caption = "入库";
                        if (this.gridQuery1.Cols.Contains("InQuantity")) this.gridQuery1[1, "InQuantity"] = "入库合计";
                        if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1.Cols["OutQuantity"].Caption = "出库";
                        if (this.gridQuery1.Cols.Contains("OutQuantity")) this.gridQuery1[1, "OutQuantity"] = "出库合计";
                        foreach (DataRow row in dtOperationTypeTable.Rows)
                        {
                            string strColumnName = row["ColumnName"].ToString().Trim();
                            if (this.gridQuery1.Cols.Contains(strColumnName + "Quantity")) this.gridQuery1[1, strColumnName + "Quantity"] = row["OperationTypeName"].ToString().Trim();

                            if (this.gridQuery1.Cols.Contains(strColumnName + "Price")) this.gridQuery1.Cols[strColumnName + "Price"].Visible = false;
                            if (this.gridQuery1.Cols.Contains(strColumnName + "Money")) this.gridQuery1.Cols[strColumnName + "Money"].Visible = false;
                        }
                    }
                }
            }
		}
		#endregion
	}
}
