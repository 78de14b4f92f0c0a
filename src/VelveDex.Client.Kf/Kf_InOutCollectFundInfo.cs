/*
 * Two WinForms forms make up a query-and-report screen: a list form that shows the results and a
 * modal dialog where the user chooses the query conditions. On load, the list form starts a
 * one-shot timer, and its tick opens the dialog. The dialog fills a checkbox grid with warehouse
 * rows from the web service and builds a QueryCondition DataSet. The list form copies the chosen
 * warehouse names into the title bar, runs the inherited query and then shows, hides and reorders
 * the detail columns according to flags in that DataSet. The Refresh button runs the stored
 * condition again without opening the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using VelveDex.Win.Common;
using System.Resources;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Kf
{
	public class Kf_InOutCollectFundInfoList : VelveDex.Win.Frm.FrmList
	{
        #region 窗体设计器变量
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton; 
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        /// <summary>
        /// Defers the first query until the form has loaded; with Interval 1 it fires almost at
        /// once, and timer1_Tick turns it off so it runs only once.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        #endregion 
		//构造方法
		public Kf_InOutCollectFundInfoList()
		{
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
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// The Tag strings set here are the keys that BaseSettoolBar_ButtonClick switches on, so a
        /// renamed Tag silently disables its button; the separator has no Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Kf_InOutCollectFundInfoList));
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
            this.imageListBase.Images.SetKeyName(2, "Save.BMP");
            this.imageListBase.Images.SetKeyName(3, "Update.BMP");
            this.imageListBase.Images.SetKeyName(4, "");
            this.imageListBase.Images.SetKeyName(5, "Query.BMP");
            this.imageListBase.Images.SetKeyName(6, "Print.BMP");
            this.imageListBase.Images.SetKeyName(7, "Print.BMP");
            this.imageListBase.Images.SetKeyName(8, "Refresh.BMP");
            this.imageListBase.Images.SetKeyName(9, "Help.BMP");
            this.imageListBase.Images.SetKeyName(10, "Exit.BMP");
            this.imageListBase.Images.SetKeyName(11, "Query.BMP");
            this.imageListBase.Images.SetKeyName(12, "Complete.BMP");
            this.imageListBase.Images.SetKeyName(13, "Audit.BMP");
            this.imageListBase.Images.SetKeyName(14, "Save.BMP");
            this.imageListBase.Images.SetKeyName(15, "Cancel.bmp");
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
            // Kf_InOutCollectFundInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_InOutCollectFundInfoList";
            this.Name = "Kf_InOutCollectFundInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_InOutCollectFundInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_InOutCollectFundInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_InOutCollectFundInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        #region 重载的方法
        /// <summary>
        /// 查询条件
        /// </summary>
        /// <param name="bShowDialog"></param>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // True comes from the Query button and the first timer tick, false from Refresh, which
            // reuses the stored this.QueryCondition.
            if (bShowDialog)
            {
                Kf_InOutCollectFundInfoQc frmQueryConditionInput = new Kf_InOutCollectFundInfoQc();
                frmQueryConditionInput.ShowDialog();//模态显示,屏蔽其他窗口
                if (frmQueryConditionInput.QueryCondition != null)
                {
                    string strWareHouse = string.Empty;
                    // Each selected warehouse adds a comma and then its name, so rows "A" and "B"
                    // give ",A,B".
                    foreach (DataRow row in frmQueryConditionInput.QueryCondition.Tables["Table1"].Rows)
                    {
                        strWareHouse = strWareHouse + "," + row["WareHouseName"].ToString();
                    }
                    if (strWareHouse != string.Empty)
                    {
                        // Drops the leading comma: ",A,B" has length 4, so Substring(1, 3) gives
                        // "A,B"; with no rows the string stays empty and the title field is
                        // cleared.
                        strWareHouse = strWareHouse.Substring(1, strWareHouse.Trim().Length - 1);
                    }
                    // The title bar must contain a control named WareHouseName, because the result
                    // of FindControl is used without a null check.
                    CommonFunction.FindControl(this.TitleBar, "WareHouseName").Text = strWareHouse;

                    //查询条件传给查询条件变量
                    this.QueryCondition = frmQueryConditionInput.QueryCondition;
                    CommonProcess objCommonProcess = new CommonProcess();
                    // Passes the dialog's TitleCondition to the title bar's QueryCondition area,
                    // so the header describes the condition now stored.
                    objCommonProcess.BrowseRowData(this.TitleBar, "QueryCondition", frmQueryConditionInput.TitleCondition);
                }
                else
                {
                    // A null condition means the dialog was closed without a valid condition; the
                    // method returns and leaves the previous results and title untouched.
                    return;
                }
            }
            // When Refresh is pressed before any condition exists, this is null and nothing runs;
            // the column layout is applied after each query so it matches the grid that query
            // filled.
            if (this.QueryCondition != null)
            {
                //调用公共查询条件方法
                base.QueryOperation();
                //弹性表格设置
                this.TransactGridColumns();
            }
        }
        #endregion

		#region 基类的方法
        /// <summary>
        /// 操作提示条事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons without a Tag and unknown Tag values fall through with no action.
            if (e.Button.Tag != null)
            {
                switch (e.Button.Tag.ToString())
                {
                    case "QueryButton":
                        this.QueryButtonOperation(true);
                        break;
                    case "RefreshButton":
                        this.QueryButtonOperation(false);
                        break;
                    case "SysHelpButton":
                        // Help is raised by sending F1, so it takes the same path as pressing the
                        // key.
                        SendKeys.Send("{F1}");
                        break;
                    case "ExitButton":
                        this.Close();
                        break;
                }
            }
        }

        #endregion 

        #region 窗体事件处理方法
        /// <summary>
        /// 按键事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Kf_InOutCollectFundInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                return;
            }
        }

        /// <summary>
        /// 加载事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Kf_InOutCollectFundInfoList_Load(object sender, System.EventArgs e)
        {
            this.TitleBar.Visible = true;
            //必须的条件代码
            this.timer1.Enabled = true;
            //参数设定,该参数是设置界面可见性的,一定要放load中不能放在timer1_Tick()中,要不然timer是消失的,当timer没机会执行
            ParameterSetting();
        }

        /// <summary>
        /// 加载数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first because ShowDialog runs its own message loop, and a still-enabled
            // timer would keep ticking and open more dialogs.
            this.timer1.Enabled = false;
            // Paints the maximised form before the modal dialog appears over it.
            this.Refresh();
            //调用查询
            this.QueryButtonOperation(true);
        }

        /// <summary>
        /// 弹性表格设置
        /// </summary>
        private void TransactGridColumns()
        {
            // The flags are kept as the strings "0" and "1" because they are compared with the
            // text of the condition rows.
            string IsMaterialSort = "0";
            string IsMaterial = "0";
            string IsColor = "0";
            string Name = "";
            string Value = "";

            if (this.QueryCondition != null)
            {
                // Every Name/Value row is scanned; any row with a matching name and value "1" sets
                // its flag, other names are ignored, and duplicate rows change nothing.
                for (int i = 0; i < this.QueryCondition.Tables["QueryCondition"].Rows.Count; i++)
                {
                    DataRow dr = this.QueryCondition.Tables["QueryCondition"].Rows[i];
                    Name = dr["Name"].ToString();
                    Value = dr["Value"].ToString();

                    if (Name == "IsMaterialSort" && Value == "1")
                    {
                        IsMaterialSort = "1";
                    }
                    if (Name == "IsMaterial" && Value == "1")
                    {
                        IsMaterial = "1";
                    }
                    if (Name == "IsColor" && Value == "1")
                    {
                        IsColor = "1";
                    }
                }

                //先所有其他隐藏,不允许数据
                this.gridQuery1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
                // All six detail columns are hidden first so each query starts from a clean
                // layout; otherwise columns shown for an earlier condition would stay visible.
                // Unlike ParameterSetting, this code makes no Contains check, so these columns
                // must exist.
                gridQuery1.Cols["MaterialSortName"].Visible = false;
                gridQuery1.Cols["MaterialCode"].Visible = false;
                gridQuery1.Cols["MaterialName"].Visible = false;
                gridQuery1.Cols["Model"].Visible = false;
                gridQuery1.Cols["ColorName"].Visible = false;
                gridQuery1.Cols["UnitName"].Visible = false;
                //当所有规格等于0时,程序把规格设为1
                if (IsMaterialSort == "0" && IsMaterial == "0" && IsColor == "0")
                {
                    // When no level is chosen, the grid falls back to the colour level, which
                    // shows the most columns.
                    IsMaterial = "1";
                    IsColor = "1";
                }
                //当物料等于1时,显示物料
                if (IsMaterial == "1" && IsColor == "0")
                {
                    // Material level without colour shows code, name, model and unit.
                    this.gridQuery1.Cols["MaterialCode"].Visible = true;
                    this.gridQuery1.Cols["MaterialName"].Visible = true;
                    this.gridQuery1.Cols["Model"].Visible = true;
                    this.gridQuery1.Cols["UnitName"].Visible = true;
                }
                //当颜色等于1时
                if (IsColor == "1")
                {
                    // Colour level adds ColorName to the material columns, whatever IsMaterial is.
                    this.gridQuery1.Cols["MaterialCode"].Visible = true;
                    this.gridQuery1.Cols["MaterialName"].Visible = true;
                    this.gridQuery1.Cols["Model"].Visible = true;
                    this.gridQuery1.Cols["ColorName"].Visible = true;
                    this.gridQuery1.Cols["UnitName"].Visible = true;
                }
                //当类别为1时
                if (IsMaterialSort == "1" && IsMaterial == "0" && IsColor == "0")
                {
                    // The category column shows only when category is the sole flag; for example,
                    // IsMaterialSort=1 with IsMaterial=1 shows the material columns and keeps
                    // MaterialSortName hidden.
                    this.gridQuery1.Cols["MaterialSortName"].Visible = true;
                }

                // Column positions are filled from index 1, and index 0 is left where it is. At
                // colour level this gives KjYear 1, Period 2, MaterialCode 3, MaterialName 4,
                // Model 5, ColorName 6 and UnitName 7, while hidden columns and all others stay
                // after them.
                int ColumnPosition = 0;
                ColumnPosition++;
                this.gridQuery1.Cols.Move(this.gridQuery1.Cols["KjYear"].Index, ColumnPosition);
                ColumnPosition++;
                this.gridQuery1.Cols.Move(this.gridQuery1.Cols["Period"].Index, ColumnPosition);
                if (this.gridQuery1.Cols["MaterialSortName"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialSortName"].Index, ColumnPosition);
                }
                if (this.gridQuery1.Cols["MaterialCode"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialCode"].Index, ColumnPosition);
                }
                if (this.gridQuery1.Cols["MaterialName"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["MaterialName"].Index, ColumnPosition);
                }
                if (this.gridQuery1.Cols["Model"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["Model"].Index, ColumnPosition);
                }
                if (this.gridQuery1.Cols["ColorName"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["ColorName"].Index, ColumnPosition);
                }
                if (this.gridQuery1.Cols["UnitName"].Visible)
                {
                    ColumnPosition++;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["UnitName"].Index, ColumnPosition);
                }
                ColumnPosition++;
            }
        }
        /// 参数设定
        private void ParameterSetting()
        {
            //取再计量的一管理核算级账户参数
            string Gy_InReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
            // Only the value "0" hides the start, in and end columns; any other value leaves their
            // visibility unchanged. This runs once from Load, so it applies to the columns present
            // before the first query.
            if (Gy_InReProfit == "0")
            {
                    if (this.gridQuery1.Cols.Contains("StartReProfit"))
                    {
                        this.gridQuery1.Cols["StartReProfit"].Visible = false;
                    }
                    if (this.gridQuery1.Cols.Contains("InReProfit"))
                    {
                        this.gridQuery1.Cols["InReProfit"].Visible = false;
                    }
                    if (this.gridQuery1.Cols.Contains("EndReProfit"))
                    {
                        this.gridQuery1.Cols["EndReProfit"].Visible = false;
                    }
            }
            //取再计量的一管理核算级账户参数
            string Gy_OutReProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
            // Same rule for the out column, driven by its own account setting.
            if (Gy_OutReProfit == "0")
            {
                    if (this.gridQuery1.Cols.Contains("OutReProfit"))
                    {
                        this.gridQuery1.Cols["OutReProfit"].Visible = false;
                    }
            }
        }

        #endregion
    }

	/// <summary>
	/// Kf_InOutCollectFundInfoQc 查询条件实现
	/// </summary>
	public class Kf_InOutCollectFundInfoQc : VelveDex.Win.Frm.FrmQueryConditionInput
	{
		/// <summary>
		/// 设计器变量
		/// </summary>
        VelveDex.Win.UserControl.XPButton AllClearButton;
        /// <summary>
        /// The two buttons tick or untick every editable row in the warehouse grid.
        /// </summary>
        VelveDex.Win.UserControl.XPButton AllSelectButton;
        
        /// <summary>
        /// Released in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.Container components = null;

		//构造方法
        public Kf_InOutCollectFundInfoQc()
		{
			// 此调用是窗体设计器所必须的。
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
            this.AllClearButton = new VelveDex.Win.UserControl.XPButton();
            this.AllSelectButton = new VelveDex.Win.UserControl.XPButton();
            this.SuspendLayout();
            // 
            // DefaultButton
            // 
            this.DefaultButton.Name = "DefaultButton";
            this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
            // 
            // OkButton
            // 
            this.OkButton.Name = "OkButton";
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // AllClearButton
            // 
            this.AllClearButton.Location = new System.Drawing.Point(88, 88);
            this.AllClearButton.Name = "AllClearButton";
            this.AllClearButton.OperationState = 0;
            this.AllClearButton.StateAdd = false;
            this.AllClearButton.StateBrowse = false;
            this.AllClearButton.StateUpdate = false;
            this.AllClearButton.TabIndex = 12;
            this.AllClearButton.Text = "全清";
            this.AllClearButton.Click += new System.EventHandler(this.AllClearButton_Click);
            // 
            // AllSelectButton
            // 
            this.AllSelectButton.Location = new System.Drawing.Point(176, 56);
            this.AllSelectButton.Name = "AllSelectButton";
            this.AllSelectButton.OperationState = 0;
            this.AllSelectButton.StateAdd = false;
            this.AllSelectButton.StateBrowse = false;
            this.AllSelectButton.StateUpdate = false;
            this.AllSelectButton.TabIndex = 13;
            this.AllSelectButton.Text = "全选";
            this.AllSelectButton.Click += new System.EventHandler(this.AllSelectButton_Click);
            // 
            // Kf_InOutCollectFundInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.Add(this.AllSelectButton);
            this.Controls.Add(this.AllClearButton);
            this.InputControlsStylesCode = "Kf_InOutCollectFundInfoQc";
            this.Name = "Kf_InOutCollectFundInfoQc";
            this.StateExplain = false;
            this.Text = "物料收发存资金总帐查询条件";
            this.Load += new System.EventHandler(this.Kf_InOutCollectFundInfo_Load);
            this.Controls.SetChildIndex(this.AllClearButton, 0);
            this.Controls.SetChildIndex(this.AllSelectButton, 0);
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

        }
		#endregion

		#region 重载的方法
        /// <summary>
        /// 恢复默认值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			//基类方法
			this.InputControlResume();
			//单位显示恢复
			this.RefreshGrid();
		}

        /// <summary>
        /// 条件代码查询方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
            //调用基类方法，生成查询条件查询代码
            if (this.CreateQueryConditionString())
            {
                // The dialog closes only when CreateQueryConditionString succeeds; otherwise it
                // stays open so the user can correct the input.
                this.Close();
            }
		}
		#endregion

        #region 窗口事件处理
		/// <summary>
		/// 权限方法加载
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Kf_InOutCollectFundInfo_Load(object sender, System.EventArgs e)
		{
			// Loads the warehouse list each time the dialog opens; DefaultButton_Click calls the
			// same method, so restoring defaults also reloads the list and drops any ticks.
			this.RefreshGrid();
		}
        /// <summary>
        /// 查询网格刷新获取数据
        /// </summary>
        private void RefreshGrid()
        {
            //网格表格设置
            GridInput grid = (GridInput)this.FindControl("Grid");
            // Styling is skipped when no control named Grid exists, but the data step below still
            // calls the service.
            if (grid != null)
            {
                grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Inset;
                grid.Styles.EmptyArea.BackColor = Color.FloralWhite;
            }
            //生成问询代码
            AccessDataSet objDataSet = new AccessDataSet();
            // The request DataSet names the warehouse lookup operation that the web service should
            // run.
            DataSet objInDataSet = objDataSet.CreatInDataSet("Kf_InOutCollectFundInfo_WareHouse");
            //请求服务
            DataSet myDataSet = null;
            // On success, the returned ReturnTable is bound with a "Select" checkbox column; the
            // query form later reads the ticked rows as Table1.
            if (StaticVariable.sVelveDexWebService.Execute(objInDataSet, out myDataSet))
            {
                // This checks the lookup again instead of the local grid variable; both come from
                // the same FindControl("Grid") call.
                if (this.FindControl("Grid") != null)
                {
                    grid.SelectColumnName = "Select";
                    grid.ShowSelectColumn = true;
                    grid.GridDataSource = myDataSet.Tables["ReturnTable"];
                }
            }
            else
            {
                // The request DataSet is disposed only on this path. The message shown is taken
                // from the first row of the Exception table returned by the service.
                objInDataSet.Dispose();
                MessageWindow.Show(myDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// 全清
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllClearButton_Click(object sender, System.EventArgs e)
        {
            //获取网格
            GridInput grid = (GridInput)this.FindControl("Grid");
            //行数
            int RowNumber = grid.Rows.Count;
            //固定行
            int RowFixed = grid.Rows.Fixed;
            // Row indexes below Rows.Fixed are header rows and are skipped. Rows that disallow
            // editing are skipped too, and keep their tick.
            for (int i = RowFixed; i < RowNumber; i++)
            {
                if (!grid.Rows[i].AllowEditing)
                {
                    continue;
                }
    
                // Clearing sets the cell to false rather than to null, so every editable row holds
                // a definite boolean.
                grid[i, "Select"] = false;
            }
        }
        /// <summary>
        /// 全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllSelectButton_Click(object sender, System.EventArgs e)
        {
            //获取网格
            GridInput grid = (GridInput)this.FindControl("Grid");
            //行数
            int RowNumber = grid.Rows.Count;
            //固定行
            int RowFixed = grid.Rows.Fixed;
            // Same range as the clear loop. Rows that disallow editing are left as they are.
            for (int i = RowFixed; i < RowNumber; i++)
            {
                if (!grid.Rows[i].AllowEditing)
                {
                    continue;
                }
                grid[i, "Select"] = true;
            }
        }
        #endregion

    }
}
