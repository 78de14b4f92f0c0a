/*
 * Shows a daily charge collection report as a list form built on FrmList. On load, a one-shot
 * timer opens the query-condition dialog. The condition chosen there is stored in QueryCondition
 * and shown in the title bar, and the base QueryOperation fills gridQuery1 from the server
 * operation named in InitializeComponent. After each query, a StatType row in the condition
 * decides whether the person columns are shown next to column 0, and then subtotals are set.
 * Toolbar clicks are routed by button Tag to query with the dialog, refresh with the stored
 * condition, help or close.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Threading;


using static VelveDex.Win.UserControl.XPButton;

using VelveDex.Win.Comm;
using VelveDex.Win.Frm;
using C1.Win.C1FlexGrid;




namespace VelveDex.Client.Rp
{
	/// <summary>
	/// FrmList 的摘要说明。
	/// </summary>
	public class Rp_DayChargeCollectInfoList : VelveDex.Win.Frm.FrmList
	{
		/// <summary>
		/// The toolbar buttons are told apart by their Tag strings, not by these fields, in
		/// BaseSettoolBar_ButtonClick.
		/// </summary>
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton toolBarButton4;
		private System.Windows.Forms.ToolBarButton QueryButton;
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// This container owns timer1 through its constructor, so Dispose releases the timer along
		/// with it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public Rp_DayChargeCollectInfoList()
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
			// Components are released only on explicit disposal, not when called from a finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Rp_DayChargeCollectInfoList));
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
			// Rp_DayChargeCollectInfoList
			// 
			this.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(224)), ((System.Byte)(224)), ((System.Byte)(224)));
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseBackColor = true;
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Rp_DayChargeCollectInfoList";
			this.Name = "Rp_DayChargeCollectInfoList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Rp_DayChargeCollectInfo_ConditionQuery";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Load += new System.EventHandler(this.Rp_DayChargeCollectInfoList_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_DayChargeCollectInfoList_KeyDown);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion


		//查询按钮操作流程
		private void QueryButtonOperation(bool bShowDialog)
		{
			if (bShowDialog)
			{
				// ShowDialog blocks until the dialog closes, and only then are its QueryCondition
				// and TitleCondition read.
				Rp_DayChargeCollectInfoQc fm = new Rp_DayChargeCollectInfoQc();
				fm.ShowDialog();
				// A null condition ends the operation here, so the previous condition, title bar
				// and grid stay as they were.
				if (fm.QueryCondition != null)
				{
					this.QueryCondition = fm.QueryCondition;

					//在TitleBar中显示查询条件
                    CommonProcess aCommonProcess = new CommonProcess();
                    // The dialog's readable condition text is written into the title bar's
                    // "QueryCondition" field, separate from the DataSet kept for the query.
                    aCommonProcess.BrowseRowData(this.TitleBar, "QueryCondition", fm.TitleCondition);
                    
				}
				else
				{
					return;
				}
			}
			// A refresh passes false and reruns the stored condition; with no stored condition no
			// query is sent.
			if (this.QueryCondition != null)
			{
				//调用基础框架的查询流程：向Server查询，并将返回的Table绑定显示
				this.QueryOperation();
			}

			// "0" means no per-person breakdown and is kept unless the loop below finds StatType =
			// "1".
			string aPersonType = "0";
			string aName = "";
			string aValue = "";
            if (this.QueryCondition != null)
            {
                // Only a row with Name "StatType" and Value "1" turns on the per-person breakdown;
                // any other value, or no such row, keeps "0".
                for (int i = 0; i < this.QueryCondition.Tables[0].Rows.Count; i++)
                {
                    // Each row of the condition's first table is expected to have "Name" and
                    // "Value" columns.
                    DataRow aRow = this.QueryCondition.Tables[0].Rows[i];
                    aName = aRow["Name"].ToString();
                    aValue = aRow["Value"].ToString();
                    if (aName == "StatType" && aValue == "1")
                    {
                        aPersonType = "1";
                    }
                }

                // Sorting is turned off before the subtotal rows are added.
                this.gridQuery1.AllowSorting = AllowSortingEnum.None;
                // Hide both columns before showing them again, so a later query without the
                // breakdown does not keep them visible.
                this.gridQuery1.Cols["PersonCode"].Visible = false;
                this.gridQuery1.Cols["PersonName"].Visible = false;
                if (aPersonType == "1")
                {
                    this.gridQuery1.Cols["PersonCode"].Visible = true;
                    this.gridQuery1.Cols["PersonName"].Visible = true;
                }

                // Visible person columns go to positions 1 and 2, right after column 0; with both
                // shown, PersonCode lands at 1 and PersonName at 2.
                int aColIndex = 0;
                if (this.gridQuery1.Cols["PersonCode"].Visible == true)
                {
                    aColIndex = aColIndex + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["PersonCode"].Index, aColIndex);
                }
                if (this.gridQuery1.Cols["PersonName"].Visible == true)
                {
                    aColIndex = aColIndex + 1;
                    this.gridQuery1.Cols.Move(this.gridQuery1.Cols["PersonName"].Index, aColIndex);
                }
                // Subtotals run after visibility and order are settled.
                this.gridQuery1.SetSubTotal(this.gridQuery1.Cols.Count);
            }
		}

		//工具条按钮操作流程
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// The separator button has no Tag, so clicks on it are ignored.
			if (e.Button.Tag == null) return;
			// The Tag is matched by exact string, and an unmatched Tag does nothing.
			switch (e.Button.Tag.ToString())
			{
				case "QueryButton":
					//查询流程操作
					this.QueryButtonOperation(true);
					break;

				case "RefreshButton":
					//刷新查询
					this.QueryButtonOperation(false);
					break;

				case "SysHelpButton":
					//帮助
					SendKeys.Send("{F1}");
					break;

				case "ExitButton":
					//关闭窗口
					this.Close();
					break;
			}
		}

		//捕捉特殊按键
		private void Rp_DayChargeCollectInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Escape:
					break;
			}
		}


		private void Rp_DayChargeCollectInfoList_Load(object sender, System.EventArgs e)
		{
			// The query is not run here. It waits for the timer, so the form can finish loading
			// first.
			this.TitleBar.Visible = true;
			timer1.Enabled = true;
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Disable first so the tick only fires once; with a 1 ms interval the query dialog
			// opens just after Load has finished.
			timer1.Enabled = false;
			// Paint the list before the modal dialog blocks the form.
			this.Refresh();
			this.QueryButtonOperation(true);
		}
	}
}
