/*
 * Shows a maximized report list of business-type detail rows in gridQuery1, filled by the base
 * FrmList query through the server operation "Rp_GPDetailInfo_ConditionQuery" with result table
 * "ReturnTable". The opener fills the two public condition DataSets. Load then makes
 * DsThisQueryCondition the active QueryCondition, shows DsThisTitleCondition in the title bar and
 * runs the first query, and Refresh runs it again. Double-clicking a data row reads its BillCode
 * and BillID and opens a read-only Rp_TempBill dialog for five known bill codes. An input combo
 * box named AccountGridType shows or hides the payable (AP) and receivable (AR) amount columns.
 */
#region { Namespace Import } ...
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using static VelveDex.Win.UserControl.XPButton;
using static VelveDex.Win.UserControl.GridQuery;
#endregion

namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 业务类型明细表一览
	/// </summary>
	public class Rp_GPDetailInfoList : VelveDex.Win.Frm.FrmList 
	{
		#region ...{ Define }...

		/// <summary>
		/// The toolbar handler finds each button by its Tag string, not by this field, so a Tag set
		/// in InitializeComponent must match a case label in BaseSettoolBar_ButtonClick.
		/// </summary>
		private System.Windows.Forms.ToolBarButton ExitButton;
		private System.Windows.Forms.ToolBarButton RefreshButton;
		private System.Windows.Forms.ToolBarButton SysHelpButton;
		private System.Windows.Forms.ToolBarButton QueryButton;
        	/// <summary>
        	/// Separator placed between Refresh and Help; it has no Tag, so clicks on it are
        	/// ignored.
        	/// </summary>
        	private System.Windows.Forms.ToolBarButton toolBarButton1;
		/// <summary>
		/// Read only once, in Load, where it is passed to CommonProcess.BrowseRowData with the
		/// TitleBar, so the opener must fill it before the form loads.
		/// </summary>
		public DataSet DsThisTitleCondition = new DataSet();									//表头条件数据集
		/// <summary>
		/// Load assigns this DataSet to QueryCondition before the first query, so it must be filled
		/// before the form loads.
		/// </summary>
		public DataSet DsThisQueryCondition = new DataSet();										//查询条件数据集
		private System.ComponentModel.IContainer components = null;
		#endregion

		#region ...{ Initialize }...
		
		/// <summary>
		/// Only builds the designer controls; no data is queried until Load runs.
		/// </summary>
		public Rp_GPDetailInfoList()
		{
			//
			// Windows Form Designer 支持所必需的
			//
			InitializeComponent();
		}

		#endregion

		#region ...{ Dispose }...
		/// <summary> 
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not on finalization;
			// the base class is always called afterwards.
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

		#region ...{ Windows Form Designer generated code }...
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Rp_GPDetailInfoList));
			this.RefreshButton = new System.Windows.Forms.ToolBarButton();
			this.SysHelpButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.QueryButton = new System.Windows.Forms.ToolBarButton();
            		this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).BeginInit();
			this.SuspendLayout();
			// 
			// gridQuery1
			// 
			this.gridQuery1.Name = "gridQuery1";
			this.gridQuery1.Rows.Count = 2;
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
			this.toolBarBase.Name = "toolBarBase";
			this.toolBarBase.Size = new System.Drawing.Size(1152, 43);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.BaseSettoolBar_ButtonClick);
			// 
			// imageListBase
			// 
			this.imageListBase.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListBase.ImageStream")));
			// 
			// TitleBar
			// 
			this.TitleBar.Appearance.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(183)), ((System.Byte)(211)), ((System.Byte)(249)));
			this.TitleBar.Appearance.BackColor2 = System.Drawing.Color.FromArgb(((System.Byte)(230)), ((System.Byte)(240)), ((System.Byte)(254)));
			this.TitleBar.Appearance.BorderColor = System.Drawing.Color.FromArgb(((System.Byte)(240)), ((System.Byte)(240)), ((System.Byte)(240)));
			this.TitleBar.Appearance.GradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
			this.TitleBar.Appearance.Options.UseBackColor = true;
			this.TitleBar.Appearance.Options.UseBorderColor = true;
			this.TitleBar.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.TitleBar.LookAndFeel.UseDefaultLookAndFeel = true;
			this.TitleBar.LookAndFeel.UseWindowsXPTheme = false;
			this.TitleBar.Name = "TitleBar";
			// 
			// RefreshButton
			// 
			this.RefreshButton.ImageIndex = 8;
			this.RefreshButton.Tag = "RefreshButton";
			this.RefreshButton.Text = "刷新";
			// 
			// SysHelpButton
			// 
			this.SysHelpButton.ImageIndex = 9;
			this.SysHelpButton.Tag = "SysHelpButton";
			this.SysHelpButton.Text = "帮助";
			this.SysHelpButton.ToolTipText = "系统帮助信息(F1)";
			// 
			// ExitButton
			// 
			this.ExitButton.ImageIndex = 10;
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			// 
			// QueryButton
			// 
			this.QueryButton.Enabled = false;
			this.QueryButton.ImageIndex = 11;
			this.QueryButton.Tag = "QueryButton";
			this.QueryButton.Text = "查询";
			this.QueryButton.ToolTipText = "录入查询条件";
			this.QueryButton.Visible = false;
            		this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// Appearance
			// 
			this.Appearance.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
			this.Appearance.Options.UseFont = true;
			// 
			// Rp_GPDetailInfoList
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(592, 323);
			this.InputControlsStylesCode = "Rp_GPDetailInfoList";
			this.LookAndFeel.SkinName = "DevExpress Style";
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
			this.LookAndFeel.UseDefaultLookAndFeel = true;
			this.LookAndFeel.UseWindowsXPTheme = false;
			this.Name = "Rp_GPDetailInfoList";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Rp_GPDetailInfo_ConditionQuery";
			this.ToolBarButtonStyleCode = null;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.Rp_GPDetailInfoList_KeyDown);
			this.InputComboBoxSelectedIndexChanged += new System.EventHandler(this.Rp_GPDetailInfoList_InputComboBoxSelectedIndexChanged);
			this.Activated += new System.EventHandler(this.Rp_GPDetailInfoList_Activated);
			this.Load += new System.EventHandler(this.Rp_GPDetailInfoList_Load);
			((System.ComponentModel.ISupportInitialize)(this.BrowseRowQueryCondition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridQuery1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.TitleBar)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		#region ...{ Common Event Define }...
		/// <summary>
		/// 按钮查询
		/// </summary>
		/// <param name="bShowDialog"></param>
		private void QueryButtonOperation(bool bShowDialog) 
		{
			// With a null condition set the call does nothing; otherwise the base QueryOperation
			// reloads the grid.
			if (this.QueryCondition != null)
			{
				this.QueryOperation();
			}
		}
		/// <summary>
		/// 按钮单击事件
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void BaseSettoolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Buttons without a Tag, such as the separator, fall out here before ToString could be
			// called on null.
			if (e.Button.Tag == null) return;
			switch (e.Button.Tag.ToString())
			{
				// QueryButton is disabled and hidden in InitializeComponent, so Refresh is the
				// visible way to reach the query.
				case "QueryButton":			//查询操作		
					QueryButtonOperation(true);
					break;
				case "RefreshButton":
					QueryButtonOperation(false);
					break;
				case "SysHelpButton":		//帮助
					// Help is opened by simulating an F1 key press on the active window rather
					// than by a direct call.
					System.Windows.Forms.SendKeys.Send("{F1}");
					break;
				case "ExitButton":			//退出
					this.Close();
					break;
			}
		}
		#endregion

		#region ...{ Form Even }...
		private void Rp_GPDetailInfoList_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case System.Windows.Forms.Keys.Escape:
					break;
			}
		}

		private void Rp_GPDetailInfoList_Activated(object sender, System.EventArgs e)
		{

		}

		#endregion

		#region ...{ Custom Operation }...
		private void Rp_GPDetailInfoList_Load(object sender, System.EventArgs e)
		{
			this.TitleBar.Visible=true;

			// Must come before QueryOperation below, which uses QueryCondition.
			this.QueryCondition		=	this.DsThisQueryCondition;
			CommonProcess cp=new CommonProcess();
			cp.BrowseRowData(this.TitleBar,"QueryCondition",this.DsThisTitleCondition);
			// Non-null unless the opener set DsThisQueryCondition to null, since the field starts
			// as a new DataSet.
			if (this.QueryCondition != null)
			{
				this.QueryOperation();
			}
		}
		/// <summary>
		/// 定位一行
		/// </summary>
		private void BrowseRowOperation()
		{
			//数据检查
			if(this.gridQuery1.Rows.Count == this.gridQuery1.Rows.Fixed) return;
			// Together with the check above, this skips grids with no data rows and double-clicks
			// on the last fixed header row; for example, with Fixed = 1, Row 0 is the header.
			if(this.gridQuery1.Row == this.gridQuery1.Rows.Fixed - 1) return;
            string BillCode=string.Empty;
            string BillID=string.Empty;
            // A value counts only if the column exists and the cell trims to non-empty text; the
            // stored value itself is not trimmed.
            if(this.gridQuery1.Cols.Contains("BillCode")&&this.gridQuery1[this.gridQuery1.Row,"BillCode"]!=null&&this.gridQuery1[this.gridQuery1.Row,"BillCode"].ToString().Trim()!="")
            {
                BillCode=this.gridQuery1[this.gridQuery1.Row,"BillCode"].ToString();
            }
            if(this.gridQuery1.Cols.Contains("BillID")&&this.gridQuery1[this.gridQuery1.Row,"BillID"]!=null&&this.gridQuery1[this.gridQuery1.Row,"BillID"].ToString().Trim()!="")
            {
                BillID=this.gridQuery1[this.gridQuery1.Row,"BillID"].ToString();
            }
            
            // Both keys are required; a row missing either opens nothing.
            if(BillCode==""||BillID=="")
            {
                return;
            }
            //调用一览弹出窗口
            VelveDex.Win.Common.QueryParameter qb=new VelveDex.Win.Common.QueryParameter("QueryCondition");
            // Every case below follows the same steps: one key row goes into qb, a dialog is built
            // from a bill form name, a single-record query code, a code column name, the bill code
            // and the ID, the condition is passed as qb.Copy() before qb is disposed, and the
            // dialog opens in Browse state with no preloaded data.
            Rp_TempBill tempBill;
            // Bill codes not listed here fall through with no dialog and no message.
            switch(BillCode)
            {
                // Codes 1340, 1341 and 1345 use the NeedBillID and NeedBillCode keys.
                case "1340":
                    qb.Rows.Add(new object[]{"NeedBillID",BillID});
                    tempBill=new Rp_TempBill("Rp_DueToBill","Rp_DueTo_QueryOne","NeedBillCode","1340",BillID);
                    tempBill.Copy=false;
                    // The copy is taken before the Dispose on the next line, so qb must not be
                    // used after that point.
                    tempBill.QueryCondition=qb.Copy();
                    qb.Dispose();
                    tempBill.OperationState = OperationStateType.Browse;
                    tempBill.QueryData = null;
                    // Opens as a modal dialog; the grid is not re-queried when it closes.
                    tempBill.ShowDialog();
                    break;
                case "1341":
                    qb.Rows.Add(new object[]{"NeedBillID",BillID});
                    tempBill=new Rp_TempBill("Rp_DueFromBill","Rp_DueFrom_QueryOne","NeedBillCode","1341",BillID);
                    tempBill.Copy=false;
                    tempBill.QueryCondition=qb.Copy();
                    qb.Dispose();
                    tempBill.OperationState = OperationStateType.Browse;
                    tempBill.QueryData = null;
                    tempBill.ShowDialog();
                    break;

                case "1345":
                    qb.Rows.Add(new object[]{"NeedBillID",BillID});
                    tempBill=new Rp_TempBill("Rp_EraseBill","Rp_Erase_QueryOne","NeedBillCode","1345",BillID);
                    tempBill.Copy=false;
                    tempBill.QueryCondition=qb.Copy();
                    qb.Dispose();
                    tempBill.OperationState = OperationStateType.Browse;
                    tempBill.QueryData = null;
                    tempBill.ShowDialog();
                    break;
                // Codes 1350 and 1351 use the CloseBillID and CloseBillCode keys instead of the
                // Need keys.
                case "1350":
                    qb.Rows.Add(new object[]{"CloseBillID",BillID});
                    tempBill=new Rp_TempBill("Rp_PaymentBill","Rp_Payment_QueryOne","CloseBillCode","1350",BillID);
                    tempBill.Copy=false;
                    tempBill.QueryCondition=qb.Copy();
                    qb.Dispose();
                    tempBill.OperationState = OperationStateType.Browse;
                    tempBill.QueryData = null;
                    tempBill.ShowDialog();
                    break;

                case "1351":
                    qb.Rows.Add(new object[]{"CloseBillID",BillID});
                    tempBill=new Rp_TempBill("Rp_GatheringBill","Rp_Gathering_QueryOne","CloseBillCode","1351",BillID);
                    tempBill.Copy=false;
                    tempBill.QueryCondition=qb.Copy();
                    qb.Dispose();
                    tempBill.OperationState = OperationStateType.Browse;
                    tempBill.QueryData = null;
                    tempBill.ShowDialog();
                    break;
            }
		}

		/// <summary>
		/// Fires for a double-click anywhere on the grid, header included; BrowseRowOperation
		/// filters out rows that are not data rows.
		/// </summary>
		private void gridQuery1_DoubleClick(object sender, System.EventArgs e)
		{
			BrowseRowOperation();   //定位一行
		}
		#endregion

		#region ...{ SelectedIndexChange }...
        private void Rp_GPDetailInfoList_InputComboBoxSelectedIndexChanged(object sender, System.EventArgs e)
        {
	        // Senders that are not an InputComboBox are ignored.
	        if(sender is VelveDex.Win.UserControl.InputComboBox)
	        {
		        VelveDex.Win.UserControl.InputComboBox	thisObj;
		        thisObj=(VelveDex.Win.UserControl.InputComboBox)sender;
		        // Only the combo box named AccountGridType changes column visibility; others pass
		        // through untouched.
		        if(thisObj.Name=="AccountGridType")
		        {
			        // The value is trimmed first, so " 02" acts as "02". "01" shows all eight AP
			        // and AR columns, "02" shows AP and hides AR, "03" shows AR and hides AP, and
			        // any other value leaves visibility as it was. Each column is checked with
			        // Contains first, since the query result may lack it.
			        switch(thisObj.Value.Trim())
			        {
                            case "01":
                            //应收应付
                                if(this.gridQuery1.Cols.Contains("APNeedMoney"))//应方应付金额
                                    this.gridQuery1.Cols["APNeedMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["APCloseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APEraseMoney"))//销账
                                    this.gridQuery1.Cols["APEraseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APDiffMoney"))//尾差
                                    this.gridQuery1.Cols["APDiffMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARNeedMoney"))//应收金额
                                    this.gridQuery1.Cols["ARNeedMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["ARCloseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("AREraseMoney"))//销账
                                    this.gridQuery1.Cols["AREraseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARDiffMoney"))//尾差
                                    this.gridQuery1.Cols["ARDiffMoney"].Visible=true;
                                break;

                            // For example, choosing "02" after "03" makes the four AP columns
                            // visible again and hides the four AR columns.
                            case"02":
                            //应付
                                if(this.gridQuery1.Cols.Contains("APNeedMoney"))//应方应付金额
                                    this.gridQuery1.Cols["APNeedMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["APCloseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APEraseMoney"))//销账
                                    this.gridQuery1.Cols["APEraseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("APDiffMoney"))//尾差
                                    this.gridQuery1.Cols["APDiffMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARNeedMoney"))//应收金额
                                    this.gridQuery1.Cols["ARNeedMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("ARCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["ARCloseMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("AREraseMoney"))//销账
                                    this.gridQuery1.Cols["AREraseMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("ARDiffMoney"))//尾差
                                    this.gridQuery1.Cols["ARDiffMoney"].Visible=false;
                                break;
                            // This is the mirror of "02": the four AP columns are hidden and the
                            // four AR columns are shown.
                            case"03":
                            //应收
                                if(this.gridQuery1.Cols.Contains("APNeedMoney"))//应方应付金额
                                    this.gridQuery1.Cols["APNeedMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("APCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["APCloseMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("APEraseMoney"))//销账
                                    this.gridQuery1.Cols["APEraseMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("APDiffMoney"))//尾差
                                    this.gridQuery1.Cols["APDiffMoney"].Visible=false;
                                if(this.gridQuery1.Cols.Contains("ARNeedMoney"))//应收金额
                                    this.gridQuery1.Cols["ARNeedMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARCloseMoney"))//冲抵
                                    this.gridQuery1.Cols["ARCloseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("AREraseMoney"))//销账
                                    this.gridQuery1.Cols["AREraseMoney"].Visible=true;
                                if(this.gridQuery1.Cols.Contains("ARDiffMoney"))//尾差
                                    this.gridQuery1.Cols["ARDiffMoney"].Visible=true;
                                break;
			        }
		        }
	        }
        }
        #endregion
	}
}
