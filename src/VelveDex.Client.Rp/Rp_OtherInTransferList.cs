/*
 * Lists other inbound transfer documents in a grid. On load it hides profit columns according to
 * account settings, then a one-shot timer opens the query condition dialog. The chosen condition
 * is kept in QueryCondition and run through QueryOperation, and Refresh reruns it. Toolbar clicks
 * are dispatched on each button's Tag, and Ctrl+F also opens the query dialog. The posting button
 * or a grid double-click opens the selected row's document in Rp_OtherInTransferBill in browse
 * state.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// Rp_OtherInTransferList 的摘要说明。
	/// </summary>
	public class Rp_OtherInTransferList : VelveDex.Win.Frm.FrmList
	{
        /// <summary>
        /// BaseSettoolBar_ButtonClick switches on each button's Tag, not its Name; toolBarButton4
        /// and toolBarButton5 are separators and have no Tag.
        /// </summary>
        private System.Windows.Forms.ToolBarButton ExitButton;
        private System.Windows.Forms.ToolBarButton RefreshButton;
        private System.Windows.Forms.ToolBarButton SysHelpButton;
        private System.Windows.Forms.ToolBarButton toolBarButton5;
        private System.Windows.Forms.ToolBarButton toolBarButton4;
        private System.Windows.Forms.ToolBarButton BrowseButton;
        private System.Windows.Forms.ToolBarButton QueryButton;
        /// <summary>
        /// Runs every 1 ms; Load enables it and its first Tick disables it, so it serves as a
        /// single deferred call.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components = null;

		public Rp_OtherInTransferList()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Components in the container, including timer1, are released only on an explicit
			// Dispose, not from a finalizer.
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
		/// 设计器支持所需的方法 - 不要使用代码编辑器 
		/// 修改此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_OtherInTransferList));
            this.toolBarButton5 = new System.Windows.Forms.ToolBarButton();
            this.RefreshButton = new System.Windows.Forms.ToolBarButton();
            this.toolBarButton4 = new System.Windows.Forms.ToolBarButton();
            this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
            this.ExitButton = new System.Windows.Forms.ToolBarButton();
            this.BrowseButton = new System.Windows.Forms.ToolBarButton();
            this.QueryButton = new System.Windows.Forms.ToolBarButton();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
            this.SuspendLayout();
            // 
            // gridQuery1
            // 
            this.gridQuery1.ColumnInfo = "1,1,0,0,0,90,Columns:0{Width:0;}\t";
            this.gridQuery1.Location = new System.Drawing.Point(0, 98);
            this.gridQuery1.Rows.Count = 2;
            this.gridQuery1.Rows.DefaultSize = 18;
            this.gridQuery1.Size = new System.Drawing.Size(592, 225);
            this.gridQuery1.StyleInfo = resources.GetString("gridQuery1.StyleInfo");
            this.gridQuery1.TabIndex = 1;
            this.gridQuery1.DoubleClick += new System.EventHandler(this.gridBaseSetQuery_DoubleClick);
            // 
            // toolBarBase
            // 
            this.toolBarBase.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.BrowseButton,
            this.toolBarButton5,
            this.QueryButton,
            this.RefreshButton,
            this.toolBarButton4,
            this.SysHelpButton,
            this.ExitButton});
            this.toolBarBase.Size = new System.Drawing.Size(1176, 45);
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
            // toolBarButton5
            // 
            this.toolBarButton5.Name = "toolBarButton5";
            this.toolBarButton5.Pushed = true;
            this.toolBarButton5.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // RefreshButton
            // 
            this.RefreshButton.ImageIndex = 8;
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Tag = "RefreshButton";
            this.RefreshButton.Text = "刷新";
            this.RefreshButton.ToolTipText = "刷新当前表格内容";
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
            // BrowseButton
            // 
            this.BrowseButton.ImageIndex = 6;
            this.BrowseButton.Name = "BrowseButton";
            this.BrowseButton.Tag = "BrowseButton";
            this.BrowseButton.Text = "过帐";
            this.BrowseButton.ToolTipText = "过帐当前单据详细内容";
            // 
            // QueryButton
            // 
            this.QueryButton.ImageIndex = 11;
            this.QueryButton.Name = "QueryButton";
            this.QueryButton.Tag = "QueryButton";
            this.QueryButton.Text = "查询";
            this.QueryButton.ToolTipText = "查询(Ctrl+F)";
            // 
            // timer1
            // 
            this.timer1.Interval = 1;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // Rp_OtherInTransferList
            // 
            this.Appearance.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.BrowseQueryConditionColmnsCode = "InOutMainID";
            this.ClientSize = new System.Drawing.Size(592, 323);
            this.InputControlsStylesCode = "Rp_OtherInTransferList";
            this.Name = "Rp_OtherInTransferList";
            this.ServerQueryOperationObjectCode = "Rp_OtherInTransfer_ConditionQuery";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Load += new System.EventHandler(this.Rp_OtherInTransferList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_OtherInTransferList_KeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
            this.ResumeLayout(false);

		}
        #endregion

        #region 特定过程
        /// <summary>
		/// 行浏览符合行运行过程
		/// </summary>
		private void BrowseRowOperation()
		{
			// Stop when the grid has no data rows or the cursor is on the header row, so no
			// document is opened from a header row.
			if (this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed || this.gridQuery1.Row == this.gridQuery1.Rows.Fixed - 1)
			{
				return;
			}
            // A null or "0" key in the browse column means the row holds no document, such as a
            // total or blank row.
            if (this.gridQuery1[this.gridQuery1.Row, this.BrowseQueryConditionColmnsCode] == null || this.gridQuery1[this.gridQuery1.Row, this.BrowseQueryConditionColmnsCode].ToString().Trim() == "0")
			{
				return;
			}
            // Must run before the dialog is built, because the dialog is handed
            // BrowseRowQueryCondition as it stands at this point.
            this.UpdateBrowseRowQueryCondition();

            // Copy is false and the state is Browse, so the bill opens for viewing the existing
            // document rather than creating a copy.
            Rp_OtherInTransferBill dialog = new Rp_OtherInTransferBill();
            dialog.Copy = false;
            dialog.QueryCondition = this.BrowseRowQueryCondition;
            dialog.OperationState = OperationStateType.Browse;
            // The dialog receives the whole current result table along with the condition for the
            // selected row.
            dialog.QueryData = this.QueryReturnTable;
            dialog.ShowDialog();
		}

		/// <summary>
		/// 查询操作
		/// </summary>
		/// <param name="bShowDialog">查询条件是否显示</param>
		private void QueryButtonOperation(bool bShowDialog)
		{
			if (bShowDialog)
			{
                Rp_OtherInTransferQc qc = new Rp_OtherInTransferQc();
				// The dialog is modal, so QueryCondition is read only after the user closes it.
				qc.ShowDialog();
				// Null means the dialog closed without a valid condition, so the previous
				// condition and results are left as they are.
				if (qc.QueryCondition != null) 
				{
					this.QueryCondition = qc.QueryCondition;
					if(this.QueryCondition != null)
					{
						this.QueryOperation();
					};
				}
			}
			else
			{
				// Refresh reruns the last condition and does nothing before the first query.
				if(this.QueryCondition != null)
				{
					this.QueryOperation();
				}
			}
		}
		
		#endregion

		#region 基类事件过程
	

		private void gridBaseSetQuery_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation();
			
		}

		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Separator buttons have no Tag, so clicks on them are ignored.
			if (e.Button.Tag == null) return;
			// SecurityOperation returns true for every key string, so every tagged button goes on
			// to the switch.
			if (!this.SecurityOperation(sender, e.Button.Tag.ToString()))	return;
			switch (e.Button.Tag.ToString())
			{
				case @"BrowseButton" :
					this.BrowseRowOperation();
					break;
				case @"RefreshButton" :
					this.QueryButtonOperation(false);
					break;
				case @"SysHelpButton" :
					// Help is reached by sending an F1 keystroke to the active window, not by
					// opening help directly.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case @"ExitButton" :
					// Closing the list also closes any query or bill dialog it owns, since those
					// are modal and already closed by now.
					this.Close();
					break;
				case @"QueryButton" :
					this.QueryButtonOperation(true);
					break;
			}
		}

		#endregion

		#region 自定义事件过程

		private void Rp_OtherInTransferList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F :
					// Only Ctrl+F opens the query dialog; a plain F does nothing.
					if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						// The shortcut runs only while BrowseButton is enabled.
						if (this.BrowseButton.Enabled )
						{
							this.QueryButtonOperation(true);							
						}
					}
					break;
				default :
					break;
			}		
		}
		
		#endregion
		
		#region 权限
		/// <summary>
		/// Both paths return true; KeyString and sender do not change the result.
		/// </summary>
		private bool SecurityOperation(object sender, string KeyString)
		{
			if (KeyString == "")	return true;
			return true;
		}
		#endregion

        private void Rp_OtherInTransferList_Load(object sender, System.EventArgs e)
        {
            // Column visibility is set on Load, before the first query has filled the grid.
            this.ParameterSetting();
            this.TitleBar.Visible = true;//窗口显示控件
            // The query dialog is deferred to the timer so the list window is shown and painted
            // before the modal dialog opens.
            this.timer1.Enabled = true;
        }

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Disabled first so the 1 ms timer fires only once.
            this.timer1.Enabled = false;
            // Repaints the list immediately so it is drawn before the modal query dialog blocks
            // the UI thread.
            this.Refresh();
            QueryButtonOperation(true);//显示查询条件                    
        }


        /// <summary>
        /// 根据参数设置信息，隐藏返回数据集中的毛利列
        /// </summary>
        private void ParameterSetting()
        {
            // The setting comes back as a string; only "0" hides the inbound profit and
            // profit-rate columns.
            string Gy_InReProfit = StaticVariable.GetAccInformation("Gy_InReProfit");
            // Only the exact value "0" hides the columns; any other value, including null, leaves
            // them visible.
            if (Gy_InReProfit == "0")//如果为0就隐藏相关列
            {
                // Columns absent from the grid are skipped, so there is no lookup failure.
                if (this.gridQuery1.Cols.Contains("InReProfit"))
                {
                    this.gridQuery1.Cols["InReProfit"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("InReProfitRate"))
                {
                    this.gridQuery1.Cols["InReProfitRate"].Visible = false;
                }
            }

            // Same rule for the outbound pair: "0" hides OutReProfit and OutReProfitRate, and the
            // two settings are checked independently.
            string Gy_OutReProfit = StaticVariable.GetAccInformation("Gy_OutReProfit");
            if (Gy_OutReProfit == "0")//如果为0就隐藏相关列
            {
                if (this.gridQuery1.Cols.Contains("OutReProfit"))
                {
                    this.gridQuery1.Cols["OutReProfit"].Visible = false;
                }
                if (this.gridQuery1.Cols.Contains("OutReProfitRate"))
                {
                    this.gridQuery1.Cols["OutReProfitRate"].Visible = false;
                }
            }

        }

    }
}
