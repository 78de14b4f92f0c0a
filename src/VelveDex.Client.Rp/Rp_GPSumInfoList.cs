/*
 * Shows a summary report in a grid on a FrmList form, driven by a condition dialog. After Load, a
 * one-shot timer opens Rp_GPSumInfoQc. A returned condition is stored in the inherited
 * QueryCondition, written to the title bar and passed to the inherited QueryOperation, which fills
 * gridQuery1. SetGridColumnVisible then shows and orders the grouping columns. Toolbar clicks are
 * dispatched by each button's Tag string, and a combo box named AccountGridType toggles the AP and
 * AR amount columns separately from any query.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Data;
using C1.Win.C1FlexGrid;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using DevExpress.XtraPrinting;
using DevExpress.Utils;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
 
namespace VelveDex.Client.Rp
{
    /// <summary>
    /// Rp_GPSumInfoList 的摘要说明。
    /// </summary>
    public class Rp_GPSumInfoList : VelveDex.Win.Frm.FrmList
    {
        /// <summary>
        /// These toolbar buttons are matched by their Tag strings in BaseSettoolBar_ButtonClick, so
        /// a changed Tag disconnects the button from its action.
        /// </summary>
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        /// <summary>
        /// Created in the components container with a 1 ms interval and enabled once from Load, so
        /// its single tick opens the condition dialog right after the form appears.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
		private System.ComponentModel.IContainer components = null;
        public Rp_GPSumInfoList()
        {
            // Load, KeyDown, the toolbar click and the combo box event are all attached inside
            // InitializeComponent, so none of the handlers run unless this call is made.
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // disposing is true only for an explicit Dispose call; components then disposes
            // timer1, which was registered in it.
            if (disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form 设计器生成的代码
        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_GPSumInfoList));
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
            // gridQuery
            // 
			this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
            this.gridQuery1.Location = new System.Drawing.Point(0, 98);
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 18;
            this.gridQuery1.Size = new System.Drawing.Size(592, 225);
			this.gridQuery1.StyleInfo = resources.GetString("gridQuery1.StyleInfo");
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
            this.toolBarBase.Size = new System.Drawing.Size(1152, 45);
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
            this.TitleBar.Appearance.BackColor = Color.FromArgb(183, 211, 249);
            this.TitleBar.Appearance.BackColor2 = Color.FromArgb(230, 240, 254);
            this.TitleBar.Appearance.BorderColor = Color.FromArgb(240, 240, 240);
            this.TitleBar.Appearance.GradientMode = LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true;
            this.TitleBar.Location = new System.Drawing.Point(0, 44);
            this.TitleBar.LookAndFeel.Style = LookAndFeelStyle.Office2003;
            this.TitleBar.Size = new System.Drawing.Size(592, 54);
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
            // Rp_GPSumInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rp_GPSumInfoList";
            this.Name = "Rp_GPSumInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Rp_GPSumInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Rp_GPSumInfoList_InputComboBoxSelectedIndexChanged);
            this.Load += new System.EventHandler(this.Rp_GPSumInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_GPSumInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);
            
        }
        #endregion
 
	

        /// <summary>
        /// Shows the condition dialog when bShowDialog is true, otherwise reruns the query with the
        /// current QueryCondition. If the dialog yields no condition, the previous condition, title
        /// and grid are kept. Refresh does nothing until a condition has been set once.
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // true comes from the Query button and the startup timer, false from the Refresh
            // button.
            if (bShowDialog)
            {
             
                // A new dialog is created on each call, so the dialog keeps no inputs from the
                // previous query.
                Rp_GPSumInfoQc qc=new VelveDex.Client.Rp.Rp_GPSumInfoQc();
                qc.ShowDialog();
                // A null condition means the dialog gave nothing back; the early exit keeps the
                // earlier query and title untouched.
                if (qc.QueryCondition != null)
                {
                    this.QueryCondition = qc.QueryCondition;

                    VelveDex.Win.Frm.CommonProcess comm = new VelveDex.Win.Frm.CommonProcess();
                    // Shows the dialog's readable condition text in the title bar.
                    comm.BrowseRowData(TitleBar,"QueryCondition",qc.TitleCondition);

                    if (this.QueryCondition != null)
                    {
                        QueryOperation();
                    }
                    // Runs after the query so the grouping columns are shown and ordered on the
                    // grid as just loaded. A plain refresh does not run it again.
                    SetGridColumnVisible();
                }
            }
            else
            {
                // Reuses the stored condition unchanged, so a refresh repeats the last query
                // against current data.
                if (this.QueryCondition != null)
                {
                    this.QueryOperation();
                }
            }
        }

        #region 工具条处理
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The separator button has no Tag, so clicks on it end here.
            if (e.Button.Tag == null)
                return;

            // The Tag strings are set in InitializeComponent and must match the case labels below
            // exactly.
            string strTag = e.Button.Tag.ToString();

            switch (strTag)
            {
                case "QueryButton":
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    QueryButtonOperation(false);
                    break;
               case "SysHelpButton":
                    // Help is raised as an F1 key press, so it goes through the same path as
                    // pressing F1.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
                // Tags that match no case are ignored without any message.
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Shows account or category columns by the RadCheck condition: "0" account, "1" category,
        /// "2" both. With no RadCheck row it defaults to "0". Any other value leaves all three
        /// hidden.
        /// </summary>
        private void SetGridColumnVisible()
        {
            // The default of "0" means a condition with no RadCheck row shows the BaccCode and
            // BaccName columns.
            string radType = "0";
            string name = "";
            string value="";
            if (this.QueryCondition != null)
            {
                // If RadCheck appears more than once, the last row wins.
                for (int i = 0; i<this.QueryCondition.Tables[0].Rows.Count; i++)
                {
                       DataRow row = this.QueryCondition.Tables[0].Rows[i];
					   // Expects the first table of the condition to hold Name and Value columns;
					   // each value is compared as a string.
					   name = row["Name"].ToString();
					   value = row["Value"].ToString();
                       if (name == "RadCheck")
                       {
                           radType = value;
                       }
                }
                // All three are hidden first, so a value matching no branch leaves them hidden.
                gridQuery1.Cols["BaccCode"].Visible = false;
                gridQuery1.Cols["BaccName"].Visible = false;
                gridQuery1.Cols["GPSortName"].Visible = false;
                if (radType == "0")
                {
                    gridQuery1.Cols["BaccCode"].Visible = true;
                    gridQuery1.Cols["BaccName"].Visible = true;
                    gridQuery1.Cols["GPSortName"].Visible = false;
                }
                if (radType == "1")
                {
                    gridQuery1.Cols["BaccCode"].Visible = false;
                    gridQuery1.Cols["BaccName"].Visible = false;
                    gridQuery1.Cols["GPSortName"].Visible = true;
                }
                if (radType == "2")
                {
                    gridQuery1.Cols["BaccCode"].Visible = true;
                    gridQuery1.Cols["BaccName"].Visible = true;
                    gridQuery1.Cols["GPSortName"].Visible = true;
                }

                // Packs the columns from index 1, after the fixed column 0, in the order KjYear,
                // Period, BaccCode, BaccName, GPSortName. Absent or hidden ones are skipped.
                // Example: radType "1" with both KjYear and Period gives KjYear 1, Period 2,
                // GPSortName 3.
                int iNo=0;
                if (gridQuery1.Cols.Contains("KjYear"))
                {
                    iNo++;
                    // Move takes the column's current index and its target index, so the fixed
                    // column 0 stays first and each found column fills the next slot.
                    gridQuery1.Cols.Move(gridQuery1.Cols["KjYear"].Index, iNo);
                }
                if (gridQuery1.Cols.Contains("Period"))
                {
                    iNo++;
                    gridQuery1.Cols.Move(gridQuery1.Cols["Period"].Index, iNo);
                }
                // Visibility set above decides the order, so a hidden grouping column keeps its
                // old position after the visible ones.
                if (gridQuery1.Cols["BaccCode"].Visible)
                {
                    iNo++;
                    gridQuery1.Cols.Move(gridQuery1.Cols["BaccCode"].Index, iNo);
                }
                if (gridQuery1.Cols["BaccName"].Visible)
                {
                    iNo++;
                    gridQuery1.Cols.Move(gridQuery1.Cols["BaccName"].Index, iNo);
                }
                if (gridQuery1.Cols["GPSortName"].Visible)
                {
                    iNo++;
                    gridQuery1.Cols.Move(gridQuery1.Cols["GPSortName"].Index, iNo);
                }
            }
        }
 

    
        #region KeyDown
        /// <summary>
        /// The body is empty, so nothing on this form reacts to key presses here.
        /// </summary>
        private void Rp_GPSumInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
        }
        #endregion

        private void Rp_GPSumInfoList_Load(object sender, System.EventArgs e)
        {
            // Makes the title bar visible before the dialog opens, because the condition text is
            // written there.
            TitleBar.Visible = true;
            // The dialog is opened from the timer rather than from Load, so the form is already
            // shown behind the modal dialog.
            timer1.Enabled = true;
        }

        #region 计时器
        /// <summary>
        /// Runs only once per Load, because the handler disables the timer before opening the
        /// dialog.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so the dialog opens only once.
            timer1.Enabled = false;
            // Paints the form before the modal dialog blocks the message loop.
            this.Refresh();
            QueryButtonOperation(true);
        }
        #endregion

        #region 下拉框改变事件
        /// <summary>
        /// Only the AccountGridType box is handled. "01" shows both payable and receivable columns,
        /// "02" payable only, "03" receivable only. Any other value leaves visibility unchanged.
        /// Columns not in the grid are skipped.
        /// </summary>
        private void Rp_GPSumInfoList_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Events from every other input combo box are ignored by this check.
            if ((sender is VelveDex.Win.UserControl.InputComboBox) && ((VelveDex.Win.UserControl.InputComboBox)sender).Name == "AccountGridType")
            {
                VelveDex.Win.UserControl.InputComboBox comboBox = (VelveDex.Win.UserControl.InputComboBox)sender;
                // The value is trimmed first, so " 01 " is treated as "01".
                String value = comboBox.Value.Trim();
                switch (value)
                {
                    // Case "01" shows all eight AP and AR amount columns that the grid contains.
                    case "01":
                        if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = true;
                        break;
                    // Case "02" shows the four AP amount columns and hides the four AR amount
                    // columns.
                    case "02":
                        if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = false;
                        break;
                    // Case "03" hides the four AP amount columns and shows the four AR amount
                    // columns.
                    case "03":
                        if (gridQuery1.Cols.Contains("APNeedMoney")) gridQuery1.Cols["APNeedMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("APCloseMoney")) gridQuery1.Cols["APCloseMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("APEraseMoney")) gridQuery1.Cols["APEraseMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("APDiffMoney")) gridQuery1.Cols["APDiffMoney"].Visible = false;
                        if (gridQuery1.Cols.Contains("ARNeedMoney")) gridQuery1.Cols["ARNeedMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARCloseMoney")) gridQuery1.Cols["ARCloseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("AREraseMoney")) gridQuery1.Cols["AREraseMoney"].Visible = true;
                        if (gridQuery1.Cols.Contains("ARDiffMoney")) gridQuery1.Cols["ARDiffMoney"].Visible = true;
                        break;
                }
            }
        }
        #endregion
    }
}
