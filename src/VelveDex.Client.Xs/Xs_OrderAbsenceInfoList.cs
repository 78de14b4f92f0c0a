/*
 * A list form that runs a condition query into the upper grid gridQuery1 and, for the material on
 * the selected row, loads related customer orders into the lower grid gridQueryOrder. On Load a
 * one-shot timer opens the condition dialog. The dialog's condition is kept in QueryCondition, and
 * QueryOperation fills the upper grid. Each cursor move in the upper grid goes to
 * gridQuery1_AfterRowColChange, which stores the row's material in CurrentRowMatInCode. It then
 * calls RefreshAbsenceInfo, which sends a copy of QueryCondition plus MatInCode and PurQuantity to
 * the web service. Because RefreshAbsenceInfo reads both fields, a material must only be set after
 * a condition exists.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Resources;
using System.Text;

using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using C1.Win.C1FlexGrid;


namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderAbsenceInfoList 的摘要说明。
	/// </summary>
	public class Xs_OrderAbsenceInfoList : VelveDex.Win.Frm.FrmList
	{
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        /// <summary>
        /// Ticks every 1 ms once enabled, and only Load enables it; it is created in the components
        /// container, so Dispose releases it.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components = null;
        //本窗口打开时，物料编码为空
        private string CurrentRowMatInCode = string.Empty;
        /// <summary>
        /// Bottom-docked panel that holds the tab with the lower grid. splitterControlAbsenceInfo,
        /// also docked at the bottom, sits between it and gridQuery1.
        /// </summary>
        private DevExpress.XtraEditors.PanelControl panelControlAbsenceDetail;
        /// <summary>
        /// Lower grid bound to the AbsenceOrderInfo table. RefreshAbsenceInfo either empties it or
        /// loads it from the service reply.
        /// </summary>
        private VelveDex.Win.UserControl.GridQuery gridQueryOrder;
        private DevExpress.XtraTab.XtraTabControl xtraTabControlAbsenceDetail;
        private DevExpress.XtraTab.XtraTabPage xtraTabPageAbsenceOrder;
        private DevExpress.XtraEditors.SplitterControl splitterControlAbsenceInfo;

        /// <summary>
		/// 构造函数
		/// </summary>
		public Xs_OrderAbsenceInfoList()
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
			// The component container, which owns timer1, is released only on managed disposal.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			// Passed on to the base form whatever the value of disposing.
			base.Dispose( disposing );
		}


		#region Windows 窗体设计器生成的代码
        /// <summary>
        /// 窗口初始化
        /// 
        /// 创建日期：2006－07－21
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Xs_OrderAbsenceInfoList));
            VelveDex.Win.UserControl.GridQueryAddColmnsIndex gridQueryAddColmnsIndex1 = new VelveDex.Win.UserControl.GridQueryAddColmnsIndex();
        	this.RefreshButton = new System.Windows.Forms.ToolBarButton();
        	this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
        	this.ExitButton = new System.Windows.Forms.ToolBarButton();
        	this.QueryButton = new System.Windows.Forms.ToolBarButton();
        	this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
        	this.panelControlAbsenceDetail = new DevExpress.XtraEditors.PanelControl();
        	this.xtraTabControlAbsenceDetail = new DevExpress.XtraTab.XtraTabControl();
        	this.xtraTabPageAbsenceOrder = new DevExpress.XtraTab.XtraTabPage();
        	this.gridQueryOrder = new VelveDex.Win.UserControl.GridQuery();
        	this.splitterControlAbsenceInfo = new DevExpress.XtraEditors.SplitterControl();
        	this.timer1 = new System.Windows.Forms.Timer(this.components);
        	((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
        	((System.ComponentModel.ISupportInitialize)(this.panelControlAbsenceDetail)).BeginInit();
        	this.panelControlAbsenceDetail.SuspendLayout();
        	((System.ComponentModel.ISupportInitialize)(this.xtraTabControlAbsenceDetail)).BeginInit();
        	this.xtraTabControlAbsenceDetail.SuspendLayout();
        	this.xtraTabPageAbsenceOrder.SuspendLayout();
        	((System.ComponentModel.ISupportInitialize)(this.gridQueryOrder)).BeginInit();
        	this.SuspendLayout();
        	// 
        	// gridQuery1
        	// 
        	this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
        	this.gridQuery1.Location = new System.Drawing.Point(0, 98);
        	this.gridQuery1.Rows.Count = 2;
        	this.gridQuery1.Rows.DefaultSize = 18;
        	this.gridQuery1.Size = new System.Drawing.Size(592, 307);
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
        	this.TitleBar.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(211)))), ((int)(((byte)(249)))));
        	this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((int)(((byte)(230)))), ((int)(((byte)(240)))), ((int)(((byte)(254)))));
        	this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
        	this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
        	this.TitleBar.Appearance.Options.UseBackColor = true;
        	this.TitleBar.Appearance.Options.UseBorderColor = true;
        	this.TitleBar.Appearance.Options.UseImage = true;
        	this.TitleBar.Location = new System.Drawing.Point(0, 44);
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
        	// panelControlAbsenceDetail
        	// 
        	this.panelControlAbsenceDetail.Controls.Add(this.xtraTabControlAbsenceDetail);
        	this.panelControlAbsenceDetail.Dock = System.Windows.Forms.DockStyle.Bottom;
        	this.panelControlAbsenceDetail.Location = new System.Drawing.Point(0, 226);
        	this.panelControlAbsenceDetail.Name = "panelControlAbsenceDetail";
        	this.panelControlAbsenceDetail.Size = new System.Drawing.Size(592, 179);
        	this.panelControlAbsenceDetail.TabIndex = 16;
        	// 
        	// xtraTabControlAbsenceDetail
        	// 
        	this.xtraTabControlAbsenceDetail.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.xtraTabControlAbsenceDetail.Location = new System.Drawing.Point(2, 2);
        	this.xtraTabControlAbsenceDetail.Name = "xtraTabControlAbsenceDetail";
        	this.xtraTabControlAbsenceDetail.SelectedTabPage = this.xtraTabPageAbsenceOrder;
        	this.xtraTabControlAbsenceDetail.Size = new System.Drawing.Size(588, 175);
        	this.xtraTabControlAbsenceDetail.TabIndex = 0;
        	this.xtraTabControlAbsenceDetail.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.xtraTabPageAbsenceOrder});
        	// 
        	// xtraTabPageAbsenceOrder
        	// 
        	this.xtraTabPageAbsenceOrder.Controls.Add(this.gridQueryOrder);
        	this.xtraTabPageAbsenceOrder.Name = "xtraTabPageAbsenceOrder";
        	this.xtraTabPageAbsenceOrder.Size = new System.Drawing.Size(582, 148);
        	this.xtraTabPageAbsenceOrder.Text = "关联客户订单";
        	// 
        	// gridQueryOrder
        	// 
        	this.gridQueryOrder.AllowFreezing = C1.Win.C1FlexGrid.AllowFreezingEnum.Both;
        	this.gridQueryOrder.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.Spill;
        	this.gridQueryOrder.BackColor = System.Drawing.Color.White;
        	this.gridQueryOrder.Colmns = gridQueryAddColmnsIndex1;
        	this.gridQueryOrder.ColumnInfo = "10,1,0,0,0,75,Columns:";
        	this.gridQueryOrder.DataRowHeigth = 20;
        	this.gridQueryOrder.DataTableName = "AbsenceOrderInfo";
        	this.gridQueryOrder.Dock = System.Windows.Forms.DockStyle.Fill;
        	this.gridQueryOrder.FixedRowHeigth = 20;
        	this.gridQueryOrder.GridFixRowHeight = 25;
        	this.gridQueryOrder.GroupSortString = "";
        	this.gridQueryOrder.IFColsChanged = false;
        	this.gridQueryOrder.IsVirtualGridStyle = false;
        	this.gridQueryOrder.Location = new System.Drawing.Point(0, 0);
        	this.gridQueryOrder.Name = "gridQueryOrder";
        	this.gridQueryOrder.Rows.DefaultSize = 18;
        	this.gridQueryOrder.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
        	this.gridQueryOrder.ShowCursor = true;
        	this.gridQueryOrder.ShowSheetObjName = "";
        	this.gridQueryOrder.ShowSubtotalRow = true;
        	this.gridQueryOrder.Size = new System.Drawing.Size(582, 148);
        	this.gridQueryOrder.SortString = "";
        	this.gridQueryOrder.StyleInfo = resources.GetString("gridQueryOrder.StyleInfo");
        	this.gridQueryOrder.StylesData = null;
        	this.gridQueryOrder.StylesDataColmns = null;
        	this.gridQueryOrder.SumLabel = "";
        	this.gridQueryOrder.TabIndex = 1;
        	this.gridQueryOrder.ZeroClear = false;
        	// 
        	// splitterControlAbsenceInfo
        	// 
        	this.splitterControlAbsenceInfo.Dock = System.Windows.Forms.DockStyle.Bottom;
        	this.splitterControlAbsenceInfo.Location = new System.Drawing.Point(0, 221);
        	this.splitterControlAbsenceInfo.Name = "splitterControlAbsenceInfo";
        	this.splitterControlAbsenceInfo.Size = new System.Drawing.Size(592, 5);
        	this.splitterControlAbsenceInfo.TabIndex = 17;
        	this.splitterControlAbsenceInfo.TabStop = false;
        	// 
        	// timer1
        	// 
        	this.timer1.Interval = 1;
        	this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
        	// 
        	// Xs_OrderAbsenceInfoList
        	// 
        	this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
        	this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
        	this.Appearance.Options.UseBackColor = true;
        	this.Appearance.Options.UseFont = true;
        	this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
        	this.ClientSize = new System.Drawing.Size(592, 405);
        	this.Controls.Add(this.splitterControlAbsenceInfo);
        	this.Controls.Add(this.panelControlAbsenceDetail);
        	this.InputControlsStylesCode = "Xs_OrderAbsenceInfoList";
        	this.Name = "Xs_OrderAbsenceInfoList";
        	this.QueryReturnTableName = "ReturnTable";
        	this.ServerQueryOperationObjectCode = "Xs_OrderAbsenceInfo_ConditionQuery";
        	this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        	this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
        	this.Load += new System.EventHandler(this.Xs_OrderAbsenceInfoList_Load);
        	this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Xs_OrderAbsenceInfoList_KeyDown);
        	this.Controls.SetChildIndex(this.TitleBar, 0);
        	this.Controls.SetChildIndex(this.gridQuery1, 0);
        	this.Controls.SetChildIndex(this.panelControlAbsenceDetail, 0);
        	this.Controls.SetChildIndex(this.splitterControlAbsenceInfo, 0);
        	((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
        	((System.ComponentModel.ISupportInitialize)(this.panelControlAbsenceDetail)).EndInit();
        	this.panelControlAbsenceDetail.ResumeLayout(false);
        	((System.ComponentModel.ISupportInitialize)(this.xtraTabControlAbsenceDetail)).EndInit();
        	this.xtraTabControlAbsenceDetail.ResumeLayout(false);
        	this.xtraTabPageAbsenceOrder.ResumeLayout(false);
        	((System.ComponentModel.ISupportInitialize)(this.gridQueryOrder)).EndInit();
        	this.ResumeLayout(false);

        }
        #endregion


        #region 重写的方法
        /// <summary>
        /// 进行查询的责任方法
        /// 
        /// 创建日期：2007-7-21
        /// </summary>
        /// <param name="bShowDialog"></param>
        private void QueryButtonOperation(bool bShowDialog)
        {
            // True opens the condition dialog (Query button and first open); false reruns the last
            // condition (Refresh), and does nothing until a query has been made.
            if (bShowDialog)
            {
                // A new dialog is created on each press. Its QueryCondition and TitleCondition are
                // read after ShowDialog returns.
                Xs_OrderAbsenceInfoQc Xs_OrderAbsenceInfoQcDialog = new Xs_OrderAbsenceInfoQc();
                Xs_OrderAbsenceInfoQcDialog.ShowDialog();
                // A null condition means the dialog closed without building one, so the previous
                // condition, title and grid stay as they were.
                if (Xs_OrderAbsenceInfoQcDialog.QueryCondition != null)
                {
                    this.QueryCondition = Xs_OrderAbsenceInfoQcDialog.QueryCondition;
                    CommonProcess CommonProcessClass = new CommonProcess();
                    // Passes the dialog's TitleCondition to the title bar under the name
                    // QueryCondition.
                    CommonProcessClass.BrowseRowData(TitleBar, "QueryCondition", Xs_OrderAbsenceInfoQcDialog.TitleCondition);
                    // Clearing the remembered material makes RefreshAbsenceInfo take its empty
                    // branch and drop the lower grid's rows, so no orders from the old result
                    // remain. It also lets the first row of the new result fetch even if it holds
                    // the same material.
                    this.CurrentRowMatInCode = string.Empty;
                    this.RefreshAbsenceInfo(0);
                    if (this.QueryCondition != null) this.QueryOperation();
                }
            }
            else
                if (this.QueryCondition != null)
                {
                    // Same reset as after a new condition, so a refresh starts with an empty lower
                    // grid.
                    this.CurrentRowMatInCode = string.Empty;
                    this.RefreshAbsenceInfo(0);
                    this.QueryOperation();
                }
        }
        #endregion


        /// <summary>
        /// 系统标准按钮触发事件
        /// 
        /// 创建日期：2007-7-21
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            // Buttons are told apart by Tag, so the separator, which has no Tag, is ignored.
            if (e.Button.Tag == null) return;
            // The tags match those set in InitializeComponent. Any other tag falls through the
            // switch with no action.
            switch (e.Button.Tag.ToString())
            {
                case "QueryButton":
                    this.QueryButtonOperation(true);
                    break;
                case "RefreshButton":
                    this.QueryButtonOperation(false);
                    break;
                case "SysHelpButton":
                    // Sends F1 as a keystroke, so help is handled as if the user had pressed the
                    // key.
                    SendKeys.Send("{F1}");
                    break;
                case "ExitButton":
                    this.Close();
                    break;
            }
        }

        /// <summary>
        /// 程序快捷键响应函数
        /// 
        /// 创建日期：2007-7-21
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Xs_OrderAbsenceInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    break;
            }
        }

        //窗口加载
        private void Xs_OrderAbsenceInfoList_Load(object sender, System.EventArgs e)
        {
            TitleBar.Visible = true;
            // Opening the dialog from Load would block before the form is shown; the 1 ms timer
            // starts it once Load has returned.
            this.timer1.Enabled = true;
            // From here on, every cursor move in the upper grid drives the lower grid.
            this.gridQuery1.AfterRowColChange += new RangeEventHandler(gridQuery1_AfterRowColChange);
        }

        /// <summary>
        /// Example: moving between two rows that both hold material A only moves the cursor. Moving
        /// to a row with material B and PurQuantity 5 sets CurrentRowMatInCode to B and fetches
        /// with quantity 5.
        /// </summary>
        private void gridQuery1_AfterRowColChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {
            // With no data rows, or the cursor on a header row, the lower grid is cleared and the
            // remembered material reset, so choosing the same material again fetches anew.
            if (gridQuery1.Rows.Count == gridQuery1.Rows.Fixed || gridQuery1.Row == gridQuery1.Rows.Fixed - 1)
            {
                this.CurrentRowMatInCode = string.Empty;
                this.RefreshAbsenceInfo(0);
                return;
            }
            // Node rows are group or subtotal rows and hold no single material.
            if (gridQuery1.Rows[gridQuery1.Row].IsNode)
            {
                this.CurrentRowMatInCode = string.Empty;
                this.RefreshAbsenceInfo(0);
                return;
            }
            // The material and quantity are read by column name from the row under the cursor.
            int iRowIndex = gridQuery1.Row;
            string sMatInCode = string.Empty;
            // A null MatInCode cell leaves the lower grid and the remembered material as they
            // were. A blank one does the same, through the check below.
            if (gridQuery1[iRowIndex, "MatInCode"] != null)
            {

                // A missing or blank PurQuantity is sent as 0.
                decimal dPurQuantity = 0;
                //当没有申购数量时，系统不进行解析动作
                if (gridQuery1[iRowIndex, "PurQuantity"] != null &&
                    gridQuery1[iRowIndex, "PurQuantity"].ToString().Trim() != string.Empty)
                    dPurQuantity = decimal.Parse(gridQuery1[iRowIndex, "PurQuantity"].ToString().Trim());

                //[1]获取客户订单
                sMatInCode = gridQuery1[iRowIndex, "MatInCode"].ToString().Trim();
                // Fetch only when the material changes, so moving across columns or to another row
                // of the same material does not call the service again.
                if (sMatInCode != this.CurrentRowMatInCode && sMatInCode != string.Empty)
                {
                    // Stored before the call, because RefreshAbsenceInfo reads the material from
                    // this field and not from a parameter.
                    this.CurrentRowMatInCode = sMatInCode;
                    this.RefreshAbsenceInfo(dPurQuantity);
                }
            }
        }

        /// <summary>
        /// 刷新缺件信息
        /// </summary>
        private void RefreshAbsenceInfo(decimal dPurQuantity)
        {
            DataSet dsParameter;
            DataSet dsReturn = null;
            // An empty material signals a clear. Callers pass 0 in that case, and the quantity is
            // not used.
            if (this.CurrentRowMatInCode == string.Empty)
            {
                // Drop the data rows but keep the header rows.
                gridQueryOrder.Rows.Count = gridQueryOrder.Rows.Fixed;
            }
            else
            {

                // Request set for the server operation Xs_OrderAbsenceInfo_AbsenceInfoQuery. The
                // condition table and the parameter table are added to it below.
                dsParameter = new AccessDataSet().CreatInDataSet("Xs_OrderAbsenceInfo_AbsenceInfoQuery");
                // A DataTable can belong to only one DataSet, so the condition table is copied
                // rather than moved out of QueryCondition.
                dsParameter.Tables.Add(this.QueryCondition.Tables["QueryCondition"].Copy());

                // Name/value rows: the trimmed material code, and the quantity as decimal text in
                // the current culture. For example, 12.5 is sent as "12.5" where the decimal
                // separator is a point.
                QueryParameter dtQueryParameter = new QueryParameter();
                dtQueryParameter.Rows.Add(new string[] { "MatInCode", this.CurrentRowMatInCode.Trim() });
                dtQueryParameter.Rows.Add(new string[] { "PurQuantity", dPurQuantity.ToString() });
                dsParameter.Tables.Add(dtQueryParameter);


                // On false the service puts the error text in the first row of an "Exception"
                // table.
                if (StaticVariable.sVelveDexWebService.Execute(dsParameter, out dsReturn))
                {
                    // If the reply has no AbsenceOrderInfo table, the lower grid keeps its
                    // previous rows.
                    if (dsReturn.Tables.Contains("AbsenceOrderInfo"))
                        this.gridQueryOrder.DataInitialize(dsReturn.Tables["AbsenceOrderInfo"]);
                }
                else
                {
                    // The error text is trimmed and shown in a stop box. The lower grid keeps
                    // whatever rows it had.
                    MessageWindow.Show(dsReturn.Tables["Exception"].Rows[0]["Message"].ToString().Trim()
                        , StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);

                }

                // The request, parameter and reply sets are disposed after each completed service
                // call, whether it succeeded or not.
                if (dtQueryParameter != null) dtQueryParameter.Dispose();
                if (dsParameter != null) dsParameter.Dispose();
                if (dsReturn != null) dsReturn.Dispose();
            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Disable first so the dialog is opened only once; Refresh paints the form behind the
            // modal dialog.
            this.timer1.Enabled = false;
            this.Refresh();
            // Opens the condition dialog exactly as the Query button does, so closing it without a
            // condition leaves the form empty.
            this.QueryButtonOperation(true);
        }

    }
}
