/*
 * Runs a report list: a condition dialog supplies a query condition, the inherited query fills
 * gridQuery1, and the grid's grouping columns are then shown, hidden and reordered from Name/Value
 * flags in that condition. Load turns on a 1 ms timer whose first tick turns itself off, repaints
 * and opens the dialog, so the dialog opens only after the form is on screen. Toolbar clicks are
 * sent to handlers by each button's Tag string. Query opens the dialog again, and Refresh reruns
 * the stored QueryCondition without it. QueryCondition, QueryOperation, gridQuery1, TitleBar and
 * toolBarBase are inherited from FrmList.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 进货返利统计分析清单
	/// </summary>
	public class Rp_StockReProfitStatInfoList : FrmList
	{
		/// <summary>
		/// BaseSettoolBar_ButtonClick matches these buttons by their Tag strings, not by reference,
		/// so changing a Tag in InitializeComponent changes which handler runs.
		/// </summary>
		private ToolBarButton ExitButton;
		private ToolBarButton RefreshButton;
		private ToolBarButton SysHelpButton;
		private ToolBarButton QueryButton;
        private ToolBarButton toolBarButton1;
        /// <summary>
        /// The Interval of 1 and the Tick handler make this timer a one-shot delay that moves the
        /// first query dialog out of the Load event.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components = null;

		public Rp_StockReProfitStatInfoList()
		{
			InitializeComponent();
		}

        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="disposing"></param>
		protected override void Dispose( bool disposing )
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

        /// <summary>
        /// 组件设计器支持所需的方法- 不要使用代码编辑器修改此方法的内容。
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_StockReProfitStatInfoList));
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
            // Rp_StockReProfitStatInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rp_StockReProfitStatInfoList";
            this.Name = "Rp_StockReProfitStatInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Rp_StockReProfitStatInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Rp_StockReProfitStatInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_StockReProfitStatInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }

        #region 方法

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="bShowDialog"></param>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // With bShowDialog false (Refresh), the current QueryCondition is reused, and if none
            // has been set yet, nothing happens.
            if (bShowDialog)
            {
                Rp_StockReProfitStatInfoQc clsRp_StockReProfitStatInfoQc = new Rp_StockReProfitStatInfoQc();
                clsRp_StockReProfitStatInfoQc.ShowDialog();
                // Returning early when the dialog yields no condition keeps the previous
                // condition, title text and grid as they were.
                if (clsRp_StockReProfitStatInfoQc.QueryCondition != null)
                {
                    QueryCondition = clsRp_StockReProfitStatInfoQc.QueryCondition;

                    CommonProcess cls = new CommonProcess();
                    cls.BrowseRowData(TitleBar, "QueryCondition", clsRp_StockReProfitStatInfoQc.TitleCondition);
                }
                else return;
            }

            if (QueryCondition != null)
            {
                // TransactGridColumns runs after the query so that it lays out the columns the
                // query has just put into gridQuery1.
                QueryOperation();

                TransactGridColumns();
            }
        }

        #endregion

        #region 事件方法

        /// <summary>
        /// 按下工具按钮共有属性集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseSettoolBar_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // Buttons with no Tag, such as the separator toolBarButton1, are ignored.
            if (e.Button.Tag == null) return;

            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Help is raised by simulating an F1 keystroke, the same key named in the
                    // button's tooltip.
                    System.Windows.Forms.SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 键盘事件集
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rp_StockReProfitStatInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case System.Windows.Forms.Keys.Escape:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rp_StockReProfitStatInfoList_Load(object sender, System.EventArgs e)
        {
            TitleBar.Visible = true;

            // Opening the dialog directly here would block before the maximized form has painted,
            // so the timer defers it.
            timer1.Enabled = true;
        }

        /// <summary>
        /// 启动定时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabling the timer first makes this run once, and Refresh paints the form before
            // the modal dialog takes over.
            timer1.Enabled = false;

            this.Refresh();

            QueryButtonOperation(true);
        }
        #endregion
        /// <summary>
        /// Lays out the grouping columns: it reads six flags from the condition, hides all eleven
        /// grouping columns, and then shows the Bacc and Counterman pairs on their own flags. It
        /// then shows one material-detail set picked by Type, moves the visible columns into a
        /// fixed order from index 1, and last calls SetSubTotal on the grid.
        /// </summary>
        private void TransactGridColumns()
        {
            // Each flag stays "0" unless some QueryCondition row has the matching Name with Value
            // "1". The pairs are IsN0 from IsBacc, IsC0 from IsCounterman, IsM0 from
            // IsMaterialSort, IsM1 from IsMaterial, IsC1 from IsColor and IsM2 from IsModel. A
            // flag is never set back to "0", so with duplicate names, any row with "1" wins.
            string IsN0 = "0";
            string IsC0="0";
            string IsM0="0";
            string IsM1="0";
            string IsC1="0";
            string IsM2="0";
            string strName = "";
            string strValue = "";

            if (QueryCondition != null)
            {
                for (int i = 0; i < QueryCondition.Tables["QueryCondition"].Rows.Count; i++)
                {
                    DataRow row = QueryCondition.Tables["QueryCondition"].Rows[i];

                    strName = row["Name"].ToString();
                    strValue = row["Value"].ToString();

                    if (strName == "IsBacc" && strValue == "1")
                    {
                        IsN0 = "1";

                    }

                    if (strName == "IsCounterman" && strValue == "1")
                    {
                        IsC0="1";
                    }

                    if (strName == "IsMaterialSort" && strValue == "1")
                    {
                        IsM0="1";
                       
                    }
                    if (strName == "IsMaterial" && strValue == "1")
                    {
                        IsM1 = "1";
                    }
                    if (strName == "IsColor" && strValue == "1")
                    {
                        IsC1 = "1";
                    }
                    if (strName == "IsModel" && strValue == "1")
                    {
                        IsM2 ="1";
                    }

                }

                //首先隐藏全部类型列
                if (gridQuery1.Cols.Contains("BaccCode")) gridQuery1.Cols["BaccCode"].Visible = false;
                // The Contains check before every column access lets this code run when the query
                // result lacks some of these columns.
                if (gridQuery1.Cols.Contains("BaccName")) gridQuery1.Cols["BaccName"].Visible = false;
                if (gridQuery1.Cols.Contains("CountermanCode")) gridQuery1.Cols["CountermanCode"].Visible = false;
                if (gridQuery1.Cols.Contains("CountermanName")) gridQuery1.Cols["CountermanName"].Visible = false;
                if (gridQuery1.Cols.Contains("MaterialSortCode")) gridQuery1.Cols["MaterialSortCode"].Visible = false;
                if (gridQuery1.Cols.Contains("MaterialSortName")) gridQuery1.Cols["MaterialSortName"].Visible = false;
                if (gridQuery1.Cols.Contains("MaterialCode")) gridQuery1.Cols["MaterialCode"].Visible = false;
                if (gridQuery1.Cols.Contains("MaterialName")) gridQuery1.Cols["MaterialName"].Visible = false;
                if (gridQuery1.Cols.Contains("ModelName")) gridQuery1.Cols["ModelName"].Visible = false;
                if (gridQuery1.Cols.Contains("ColorName")) gridQuery1.Cols["ColorName"].Visible = false;
                if (gridQuery1.Cols.Contains("UnitName")) gridQuery1.Cols["UnitName"].Visible = false; 

                //判断显示哪些类
                string Type = String.Empty;
                // The first matching branch wins. Type 1 needs MaterialSort only. Type 2 needs
                // Material with Color and Model off, so MaterialSort plus Material gives 2. Type 3
                // is Model without Color, and Type 4 is Color without Model. Type 5 covers the
                // rest: Color and Model together, or none of the four flags set, which shows the
                // full material detail.
                if (IsM0 == "1" && IsM1 == "0" && IsC1 == "0" && IsM2 == "0")
                { Type = "1"; }
                else if (IsM1 == "1" && IsC1 == "0" && IsM2 == "0")
                { Type = "2"; }
                else if (IsC1 == "0" && IsM2 == "1")
                { Type = "3"; }
                else if (IsC1 == "1" && IsM2 == "0")
                { Type = "4"; }
                else { Type = "5"; }


                // The Bacc and Counterman pairs do not depend on Type and can appear together with
                // any material set.
                if (IsN0 == "1")
                {
                    if (gridQuery1.Cols.Contains("BaccCode")) gridQuery1.Cols["BaccCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("BaccName")) gridQuery1.Cols["BaccName"].Visible = true;
                }

                if (IsC0 == "1")
                {
                    if (gridQuery1.Cols.Contains("CountermanCode")) gridQuery1.Cols["CountermanCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("CountermanName")) gridQuery1.Cols["CountermanName"].Visible = true;
                }

                if (Type == "1")
                {

                    // Type 1 is the only layout without UnitName, since sort-level rows show just
                    // the sort code and name.
                    if (gridQuery1.Cols.Contains("MaterialSortCode")) gridQuery1.Cols["MaterialSortCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("MaterialSortName")) gridQuery1.Cols["MaterialSortName"].Visible = true;
                }

                if (Type == "2")
                {
                    if (gridQuery1.Cols.Contains("MaterialCode")) gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("MaterialName")) gridQuery1.Cols["MaterialName"].Visible = true;
                    if (gridQuery1.Cols.Contains("UnitName")) gridQuery1.Cols["UnitName"].Visible = true; 
                }

                if (Type == "3")
                {
                    if (gridQuery1.Cols.Contains("MaterialCode")) gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("MaterialName")) gridQuery1.Cols["MaterialName"].Visible = true;
                    if (gridQuery1.Cols.Contains("ModelName")) gridQuery1.Cols["ModelName"].Visible = true;
                    if (gridQuery1.Cols.Contains("UnitName")) gridQuery1.Cols["UnitName"].Visible = true; 
                }

                if (Type == "4")
                {
                    if (gridQuery1.Cols.Contains("MaterialCode")) gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("MaterialName")) gridQuery1.Cols["MaterialName"].Visible = true;
                    if (gridQuery1.Cols.Contains("ColorName")) gridQuery1.Cols["ColorName"].Visible = true;
                    if (gridQuery1.Cols.Contains("UnitName")) gridQuery1.Cols["UnitName"].Visible = true; 
                }

                if (Type == "5")
                {
                    if (gridQuery1.Cols.Contains("MaterialCode")) gridQuery1.Cols["MaterialCode"].Visible = true;
                    if (gridQuery1.Cols.Contains("MaterialName")) gridQuery1.Cols["MaterialName"].Visible = true;
                    if (gridQuery1.Cols.Contains("ModelName")) gridQuery1.Cols["ModelName"].Visible = true;
                    if (gridQuery1.Cols.Contains("ColorName")) gridQuery1.Cols["ColorName"].Visible = true;
                    if (gridQuery1.Cols.Contains("UnitName")) gridQuery1.Cols["UnitName"].Visible = true; 
                }

                //列顺序调整
                int iCol = 0;
                
                // iCol is raised before each Move, so the first visible column goes to index 1 and
                // index 0 is left alone. The targets rise in this fixed order, so the visible
                // columns end up at 1..n in the listed order. For example, Bacc on with Type 2
                // gives BaccCode 1, BaccName 2, MaterialCode 3, MaterialName 4 and UnitName 5.
                if (gridQuery1.Cols.Contains("BaccCode") && gridQuery1.Cols["BaccCode"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["BaccCode"].Index, iCol); }
                if (gridQuery1.Cols.Contains("BaccName") && gridQuery1.Cols["BaccName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["BaccName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("CountermanCode") && gridQuery1.Cols["CountermanCode"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["CountermanCode"].Index, iCol); }
                if (gridQuery1.Cols.Contains("CountermanName") && gridQuery1.Cols["CountermanName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["CountermanName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("MaterialSortCode") && gridQuery1.Cols["MaterialSortCode"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["MaterialSortCode"].Index, iCol); }
                if (gridQuery1.Cols.Contains("MaterialSortName") && gridQuery1.Cols["MaterialSortName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["MaterialSortName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("MaterialCode") && gridQuery1.Cols["MaterialCode"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["MaterialCode"].Index, iCol); }
                if (gridQuery1.Cols.Contains("MaterialName") && gridQuery1.Cols["MaterialName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["MaterialName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("ModelName") && gridQuery1.Cols["ModelName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["ModelName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("ColorName") && gridQuery1.Cols["ColorName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["ColorName"].Index, iCol); }
                if (gridQuery1.Cols.Contains("UnitName") && gridQuery1.Cols["UnitName"].Visible) { iCol++; gridQuery1.Cols.Move(gridQuery1.Cols["UnitName"].Index, iCol); }
            }
            // SetSubTotal is called with the full column count even when QueryCondition is null
            // and no layout was applied.
            gridQuery1.SetSubTotal(gridQuery1.Cols.Count);
        }
	}
}
