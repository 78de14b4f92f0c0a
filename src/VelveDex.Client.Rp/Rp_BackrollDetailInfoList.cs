/*
 * Runs a condition query and lists the results in gridQuery1. On load, a one-shot timer opens the
 * Rp_BackrollDetailInfoQc dialog once. An accepted condition is stored in the inherited
 * QueryCondition, shown in the title bar and passed to base.QueryOperation. The Refresh button
 * reruns the stored condition. Toolbar clicks are routed by each button's Tag string.
 * Double-clicking a row reads its BillCode and BillID and opens the matching Rp_TempBill modally
 * in browse mode.
 */
namespace VelveDex.Client.Rp
{
    #region 命名空间引用
    using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Data;
	using System.ComponentModel;
	using System.Windows.Forms;
	using VelveDex.Win.Common;
	using VelveDex.Win.Frm;
	using static VelveDex.Win.UserControl.GridQuery;
	using C1.Win.C1FlexGrid;
    #endregion

    /// <summary>
    /// Rp_BackrollDetailInfoList
    /// </summary>
    public class Rp_BackrollDetailInfoList : VelveDex.Win.Frm.FrmList
    {
        #region 系统定义信息
        /// <summary>
        /// The click handler tells these buttons apart by their Tag strings, so the field
        /// references themselves are not used outside InitializeComponent.
        /// </summary>
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        /// <summary>
        /// Runs with a 1 ms interval; Load enables it and the first Tick disables it, so it acts as
        /// a single deferred call.
        /// </summary>
        private Timer timer1;
        /// <summary>
        /// timer1 is created with this container, so disposing the container also releases the
        /// timer.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public Rp_BackrollDetailInfoList()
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
        #endregion
        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_BackrollDetailInfoList));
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
            this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
            this.gridQuery1.Location = new System.Drawing.Point(0, 101);
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 18;
            this.gridQuery1.Size = new System.Drawing.Size(592, 222);
            this.gridQuery1.StyleInfo = resources.GetString("gridQuery1.StyleInfo");
            this.gridQuery1.TabIndex = 1;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridQuery1_DoubleClick);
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
            this.TitleBar.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(183)), ((System.Byte)(211)), ((System.Byte)(249)));
            this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(240)), ((System.Byte)(254)));
            this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
            this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            this.TitleBar.Appearance.Options.UseBackColor = true;
            this.TitleBar.Appearance.Options.UseBorderColor = true;
            this.TitleBar.Appearance.Options.UseImage = true;
            this.TitleBar.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Office2003;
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
            // Rp_BackrollDetailInfoList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rp_BackrollDetailInfoList";
            this.Name = "Rp_BackrollDetailInfoList";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Rp_BackrollDetailInfo_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Rp_BackrollDetailInfoList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_BackrollDetailInfoList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

		#region 操作过程
        /// <summary>
        /// 查询处理过程
        /// </summary>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // True comes from the Query button and the first opening; false comes from Refresh,
            // which skips the dialog.
            if (bShowDialog == true)
            {
                // A new dialog instance is created for each query.
                Rp_BackrollDetailInfoQc t_Qc = new Rp_BackrollDetailInfoQc();

                // Blocks until the dialog closes; its OK handler closes it only after the
                // condition has been built.
                t_Qc.ShowDialog();
                // A null condition, as when the dialog is closed without success, keeps the
                // previous condition, title and grid unchanged.
                if (t_Qc.QueryCondition != null)
                {
                    // Stored in the inherited property, which later Refresh clicks reuse without
                    // reopening the dialog.
                    QueryCondition = t_Qc.QueryCondition;

                    CommonProcess cp = new CommonProcess();
                    // Shows the dialog's readable condition text in the title bar so the user can
                    // see what the grid was filtered by.
                    cp.BrowseRowData(TitleBar, "QueryCondition", t_Qc.TitleCondition);

                    if (QueryCondition != null)
                    {
                        base.QueryOperation();
                    }
                }
            }
            else
            {
                // Refresh reruns the last accepted condition; before any condition has been
                // accepted it does nothing.
                if (QueryCondition != null)
                {
                    base.QueryOperation();
                }
            }
        }

        /// <summary>
        /// 设定工具条
        /// </summary>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // The separator button has no Tag, so clicks on it stop here.
            if (e.Button.Tag == null)
                return;

            // The case labels must match the Tag values set in InitializeComponent; a button whose
            // Tag matches no case falls to default and does nothing.
            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":		// 查询
                    QueryButtonOperation(true);
                    break;
                case "RefreshButton":		// 刷新
                    QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Help is raised by sending F1 to the form rather than calling a help routine
                    // directly.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
                default:
                    break;
            }
        }

		/// <summary>
		/// 按键的响应
		/// </summary>
		private void Rp_BackrollDetailInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch(e.KeyCode)
			{
				case Keys.Escape:
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// 画面打开的时候将标题栏打开
		/// </summary>
		private void Rp_BackrollDetailInfoList_Load(object sender, System.EventArgs e)
		{
			// The title bar is where QueryButtonOperation writes the accepted condition text.
			TitleBar.Visible=true;
			// Starts a one-tick timer instead of opening the condition dialog inside Load, so the
			// maximised list is shown before the modal dialog appears.
			this.timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, EventArgs e)
		{
			// The timer is stopped first so the condition dialog opens only once per screen
			// opening.
			this.timer1.Enabled =false;
			// Repaints the list before the modal dialog blocks the message loop.
			this.Refresh();
			this.QueryButtonOperation(true);
		}

		/// <summary>
		/// 行浏览操作过程
		/// </summary>
		private void BrowseRowOperation()
		{
			// Nothing opens when the grid has only fixed rows or the cursor is on the last fixed
			// row.
			if ((this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed) || (this.gridQuery1.Row == this.gridQuery1.Rows.Fixed - 1)) return;
			// An empty string means the value was not found; a cell holding only spaces counts as
			// missing.
			string pvBillCode = string.Empty;
			string pvBillID = string.Empty;
			if (this.gridQuery1.Cols.Contains("BillCode") && this.gridQuery1[this.gridQuery1.Row, "BillCode"] != null
				&& this.gridQuery1[this.gridQuery1.Row, "BillCode"].ToString().Trim() != "")
			{
				// The value is kept untrimmed, so a cell holding " 1350 " passes the blank check
				// but matches no case in the switch below.
				pvBillCode = this.gridQuery1[this.gridQuery1.Row, "BillCode"].ToString();
			}
			if (this.gridQuery1.Cols.Contains("BillID") && this.gridQuery1[this.gridQuery1.Row, "BillID"] != null
				&& this.gridQuery1[this.gridQuery1.Row, "BillID"].ToString().Trim() != "")
			{
				pvBillID = this.gridQuery1[this.gridQuery1.Row, "BillID"].ToString();
			}
			// Both a bill code and a bill ID are required; a missing column or blank cell opens
			// nothing.
			if ((pvBillCode == "") || (pvBillID == "")) return;
			// Holds one row that pairs the bill form's key column name with the selected BillID.
			QueryParameter pvQC = new QueryParameter("QueryCondition");
			Rp_TempBill t_Form;
			// The bill code picks the bill form and the key column used to query it; codes not
			// listed here are ignored.
			switch (pvBillCode)
			{
				// For example, BillCode "1350" with BillID "88" adds the row {"CloseBillID", "88"}
				// and opens the "Rp_PaymentBill" form with query "Rp_Payment_QueryOne". The other
				// cases differ only in the form name, query name, key column name and code passed.
				case "1350":
					pvQC.Rows.Add(new object[] { "CloseBillID", pvBillID });
					t_Form = new Rp_TempBill("Rp_PaymentBill", "Rp_Payment_QueryOne", "CloseBillCode", "1350", pvBillID);
					t_Form.Copy = false;
					// The form is given a copy, so the local parameter can be disposed right away.
					t_Form.QueryCondition = pvQC.Copy();
					pvQC.Dispose();
					// Every branch opens the bill with state 2, Copy false and no preloaded data,
					// and waits until that form is closed.
					t_Form.OperationState = OperationStateType.Browse;
					t_Form.QueryData = null;
					t_Form.ShowDialog();
					break;
				case "1351":
					pvQC.Rows.Add(new object[] { "CloseBillID", pvBillID });
					t_Form = new Rp_TempBill("Rp_GatheringBill", "Rp_Gathering_QueryOne", "CloseBillCode", "1351", pvBillID);
					t_Form.Copy = false;
					t_Form.QueryCondition = pvQC.Copy();
					pvQC.Dispose();
					t_Form.OperationState = OperationStateType.Browse;
					t_Form.QueryData = null;
					t_Form.ShowDialog();
					break;
				case "1390":
					pvQC.Rows.Add(new object[] { "DayChargeBillID", pvBillID });
					t_Form = new Rp_TempBill("Rp_DayChargeBill", "Rp_DayCharge_QueryOne", "DayChargeBillCode", "1390", pvBillID);
					t_Form.Copy = false;
					t_Form.QueryCondition = pvQC.Copy();
					pvQC.Dispose();
					t_Form.OperationState = OperationStateType.Browse;
					t_Form.QueryData = null;
					t_Form.ShowDialog();
					break;
				case "1420":
					pvQC.Rows.Add(new object[] { "BackTradeID", pvBillID });
					t_Form = new Rp_TempBill("Rp_BackTradeBill", "Rp_BackTrade_QueryOne", "BackTradeCode", "1420", pvBillID);
					t_Form.Copy = false;
					t_Form.QueryCondition = pvQC.Copy();
					pvQC.Dispose();
					t_Form.OperationState = OperationStateType.Browse;
					t_Form.QueryData = null;
					t_Form.ShowDialog();
					break;
			}
		}
		#endregion

		#region 画面事件
		/// <summary>
		/// BrowseRowOperation uses the grid's current Row rather than the clicked point, so a
		/// double-click on the header row is stopped by its fixed-row check.
		/// </summary>
		private void gridQuery1_DoubleClick(object sender, EventArgs e)
		{
			BrowseRowOperation();
		}
		#endregion
    }
}
