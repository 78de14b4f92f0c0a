/*
 * Shows a maximized summary grid with opening, in, out and ending quantity, price and amount
 * columns, queried through the base list form with the server operation and return table set in
 * InitializeComponent. On load it hides the price and amount columns when the account setting
 * Gy_PriceView is "0", and a one-shot timer then opens the condition dialog. The dialog's result
 * is stored as QueryCondition and its chosen warehouse names go into the title bar. QueryOperation
 * then runs, and TransactGridColumns shows and reorders the material columns from the condition's
 * flags. Refresh reruns the stored condition without the dialog, and toolbar clicks are dispatched
 * by each button's Tag string.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 窗体名称：列表窗体
	/// </summary>
	public class Kf_InOutCollectInfoList : FrmList  
	{
        private ToolBarButton ExitButton;
        private ToolBarButton RefreshButton;
        private ToolBarButton SysHelpButton;
        private ToolBarButton QueryButton;
        private ToolBarButton toolBarButton1; 
        /// <summary>
        /// Enabled in Load and switched off on its first tick, so with its 1 ms interval it fires
        /// once and opens the query dialog from the message loop after Load has returned.
        /// </summary>
        private Timer timer1;
        private IContainer components = null;

        /// <summary>
        ///  说明：构造方法
        /// </summary>
        public Kf_InOutCollectInfoList()
        {
            //构造方法
            InitializeComponent();
        }

        /// <summary>
        ///  说明：资源清理
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //资源清理
            if (disposing)
            {
                // components owns timer1, so disposing it also disposes the timer.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region 窗体 Designer 生成的代码

		/// <summary>
        ///  说明：设计器支持所需的方法 - 不要使用代码编辑器修改此
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Kf_InOutCollectInfoList));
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
            // Kf_InOutCollectInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Kf_InOutCollectInfoList";
            this.Name = "Kf_InOutCollectInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Kf_InOutCollectInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Kf_InOutCollectInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Kf_InOutCollectInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// 查询按钮操作
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // True comes from the Query button and the first timer tick; false (Refresh) skips the
            // dialog and reuses the QueryCondition kept from the last accepted dialog.
            if (bShowDialog)
            {

                Kf_InOutCollectInfoQc frm = new Kf_InOutCollectInfoQc();
                frm.ShowDialog();
                // A null QueryCondition is treated as cancel: the method returns, and the earlier
                // condition and grid stay as they were.
                if (frm.QueryCondition != null)
                {
                    string WareHouseName=string.Empty;
                    foreach (DataRow row in frm.QueryCondition.Tables["Table1"].Rows)
                    {
                        // Each warehouse row adds a leading comma, e.g. rows A and B give ",A,B",
                        // and the Substring below drops the first character to leave "A,B".
                        WareHouseName = WareHouseName + "," + row["WareHouseName"].ToString();
                    }
                    // Skipped when no rows were chosen, because Substring on an empty string would
                    // throw.
                    if(WareHouseName!=string.Empty)
                    WareHouseName =WareHouseName.Substring(1,WareHouseName.Trim().Length-1);
                    CommonFunction.FindControl(TitleBar, "WareHouseName").Text = WareHouseName;
                    // Kept on the form so that Refresh can rerun it and TransactGridColumns can
                    // read its flags.
                    this.QueryCondition = frm.QueryCondition;
                    CommonProcess cp = new CommonProcess();
                    cp.BrowseRowData(TitleBar, "QueryCondition", frm.TitleCondition);
                }
                else
                    return;
	
            }

            if (QueryCondition != null)
            {
                this.QueryOperation();
                //根据条件来动态显示列
                TransactGridColumns();
            }
        }

        /// <summary>
        /// 表头按钮按下
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The separator button has no Tag, so clicks on it stop here.
            if (e.Button.Tag == null) return;
            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":     //查询按钮
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":   //刷新按钮
                    QueryButtonOperation(false);
                    break;
                case "SysHelpButton":   //系统帮助按钮
                    // Help is raised as a simulated F1 keystroke, so it goes through whatever F1
                    // handling the active window has.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                case "ExitButton":      //关闭按钮
                    this.Close();
                    break; 
                default:
                    break;
            }
        }

        /// <summary>
        /// 键盘事件
        /// </summary>
        private void Kf_InOutCollectInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    break;

            }
        }

        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void Kf_InOutCollectInfoList_Load(object sender, System.EventArgs e)
        {
            TitleBar.Visible = true;
            timer1.Enabled = true;
            ParameterSetting();
        }

        /// <summary>
        /// 定时器触发进行查询
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Turned off before anything else so that the 1 ms timer cannot tick again while the
            // modal dialog below is open.
            timer1.Enabled = false;//Timer事件只触发一次
            // Repaints the form before the modal dialog opens over it.
            this.Refresh();
            QueryButtonOperation(true);
        }


        /// <summary>
        /// 根据不同的查询条件动态显示列
        /// </summary>
        private void TransactGridColumns()
        {
            // Each flag stays "0" unless a QueryCondition row with Name IsMaterialSort, IsMaterial
            // or IsColor has Value "1". Rows with other names are ignored.
            string sMaterialSortName = "0";
            string sMaterialCode = "0";
            string sColor = "0";
            string sType = "";
            string sValue = "";

            if (QueryCondition != null)
            {
                //检查是否存在物料名称选择条件
                for (int i = 0; i < this.QueryCondition.Tables["QueryCondition"].Rows.Count; i++)
                {
                    DataRow dataRow_QueryCondition=QueryCondition.Tables["QueryCondition"].Rows[i];
                    sType = dataRow_QueryCondition["Name"].ToString();
                    sValue = dataRow_QueryCondition["Value"].ToString();
                    if (sType == "IsMaterialSort" && sValue == "1")
                    {
                        sMaterialSortName = "1";
                    }
                    if (sType == "IsMaterial" && sValue == "1")
                    {
                        sMaterialCode = "1";
                    }
                    if (sType == "IsColor" && sValue == "1")
                    {
                        sColor = "1";
                    }
                }

                //设置显示列序列用
                gridQuery1.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
                //初始加载时先把要根据查询条件显示的列隐藏掉，再根据条件动态显示出来
                gridQuery1.Cols["MaterialSortName"].Visible = false;
                gridQuery1.Cols["MaterialCode"].Visible = false;
                gridQuery1.Cols["MaterialName"].Visible = false;
                gridQuery1.Cols["Model"].Visible = false;
                gridQuery1.Cols["ColorName"].Visible = false;
                gridQuery1.Cols["UnitName"].Visible = false;

                // When no flag is set, the code falls back to material plus colour, which the
                // sColor branch below turns into all five material columns.
                if (sMaterialSortName == "0" && sMaterialCode == "0" && sColor == "0")
                {
                    sMaterialCode = "1";//默认显示物料
                    sColor = "1";//默认显示颜色
                }
                // Outcomes: material alone shows code, name, model and unit. Colour, alone or with
                // material, adds ColorName. Sort alone shows only MaterialSortName. Sort combined
                // with material or colour leaves the sort column hidden.
                if (sMaterialCode == "1" && sColor == "0")
                {
                    gridQuery1.Cols["MaterialCode"].Visible = true;
                    gridQuery1.Cols["MaterialName"].Visible = true;
                    gridQuery1.Cols["Model"].Visible = true;
                    gridQuery1.Cols["UnitName"].Visible = true;
                }
                if (sColor == "1")
                {
                    gridQuery1.Cols["MaterialCode"].Visible = true;
                    gridQuery1.Cols["MaterialName"].Visible = true;
                    gridQuery1.Cols["Model"].Visible = true;
                    gridQuery1.Cols["ColorName"].Visible = true;
                    gridQuery1.Cols["UnitName"].Visible = true;
                }
               
                if (sMaterialSortName == "1" && sMaterialCode == "0" && sColor == "0")
                {
                    gridQuery1.Cols["MaterialSortName"].Visible = true;
                }
                // Visible columns are packed from position 1 in a fixed order, and hidden ones are
                // not moved. The default case gives KjYear 1, Period 2, MaterialCode 3,
                // MaterialName 4, Model 5, ColorName 6 and UnitName 7. Position 0 is never moved.
                int index = 0;
                index = index + 1;
                this.gridQuery1.Cols.Move(gridQuery1.Cols["KjYear"].Index, index); //会计年
                index = index + 1;
                this.gridQuery1.Cols.Move(gridQuery1.Cols["Period"].Index, index); //会计期
                if (gridQuery1.Cols["MaterialSortName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["MaterialSortName"].Index, index);
                }
                if (gridQuery1.Cols["MaterialCode"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["MaterialCode"].Index, index);
                }
                if (gridQuery1.Cols["MaterialName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["MaterialName"].Index, index);
                }
                if (gridQuery1.Cols["Model"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["Model"].Index, index);
                }
                if (gridQuery1.Cols["ColorName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["ColorName"].Index, index);
                }
                if (gridQuery1.Cols["UnitName"].Visible)
                {
                    index = index + 1;
                    this.gridQuery1.Cols.Move(gridQuery1.Cols["UnitName"].Index, index);
                }
                index = index + 1; 
            }

        }


        /// <summary>
        /// 参数设置
        /// 默认情况下,成本都是不可见的
        /// </summary>
        private void ParameterSetting()
        {
            // Only the exact value "0" hides the cost columns. Any other value leaves the price
            // and amount columns as the layout defines them.
            string Gy_PriceView = StaticVariable.GetAccInformation("Gy_PriceView");
            if (Gy_PriceView == "0")
            {
                // Each column is checked with Contains first, so a layout without one of these
                // columns simply skips it.
                if (gridQuery1.Cols.Contains("StartPrice"))
                {
                    gridQuery1.Cols["StartPrice"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("StartMoney"))
                {
                    gridQuery1.Cols["StartMoney"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("InPrice"))
                {
                    gridQuery1.Cols["InPrice"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("InMoney"))
                {
                    gridQuery1.Cols["InMoney"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("OutPrice"))
                {
                    gridQuery1.Cols["OutPrice"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("OutMoney"))
                {
                    gridQuery1.Cols["OutMoney"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("EndPrice"))
                {
                    gridQuery1.Cols["EndPrice"].Visible = false;
                }
                if (gridQuery1.Cols.Contains("EndMoney"))
                {
                    gridQuery1.Cols["EndMoney"].Visible = false;
                }

                // Each quantity column gets its caption and its row-1 header cell set to the same
                // text, but only when the grid has two fixed header rows, and only inside the
                // Gy_PriceView "0" branch.
                if (gridQuery1.Rows.Fixed == 2)//只有这样的表头（两行）才可以显示这些统计项
                {
                    if (gridQuery1.Rows.Fixed == 2)//只有这样的表头（两行）的数量才需要统计
                    {
                        if (gridQuery1.Cols.Contains("StartQuantity")) gridQuery1.Cols["StartQuantity"].Caption = "期初数量";
                        if (gridQuery1.Cols.Contains("StartQuantity")) gridQuery1[1, "StartQuantity"] = "期初数量";

                        if (gridQuery1.Cols.Contains("InQuantity")) gridQuery1.Cols["InQuantity"].Caption = "入库数量";
                        if (gridQuery1.Cols.Contains("InQuantity")) gridQuery1[1, "InQuantity"] = "入库数量";

                        if (gridQuery1.Cols.Contains("OutQuantity")) gridQuery1.Cols["OutQuantity"].Caption = "出库数量";
                        if (gridQuery1.Cols.Contains("OutQuantity")) gridQuery1[1, "OutQuantity"] = "出库数量";

                        if (gridQuery1.Cols.Contains("EndQuantity")) gridQuery1.Cols["EndQuantity"].Caption = "结存数量";
                        if (gridQuery1.Cols.Contains("EndQuantity")) gridQuery1[1, "EndQuantity"] = "结存数量";
                    }
                }
            }

        }



 
    }
}
