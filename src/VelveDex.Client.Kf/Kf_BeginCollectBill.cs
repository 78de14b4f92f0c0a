/*
 * Bill form for an opening-stock summary, using a style code and query code that the caller
 * supplies. On load in browse or copy mode it runs the query and shows the bill. It then anchors
 * the box button and hides HiddenColumns when the account setting named by HiddenSetting is "0".
 * The box button toggles the unit-weight and box-quantity columns, and the added toolbar button
 * closes the form.
 */
using System;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 期初单汇总: 按调用方给的样式和服务查询显示当前期初单的汇总 (只读)
	/// </summary>
	public class Kf_BeginCollectBill : VelveDex.Win.Frm.FrmBill
	{
		private System.Windows.Forms.ToolBarButton ExitButton;
		/// <summary>
		/// 为 "0" 时隐藏 HiddenColumns 的账套参数
		/// </summary>
		protected string HiddenSetting = "Gy_InReProfit";
		/// <summary>
		/// Column names hidden in both the main and summary grids when HiddenSetting reads "0".
		/// </summary>
		protected string[] HiddenColumns = new string[] { "InReProfit" };

		public Kf_BeginCollectBill()
		{
			InitializeComponent();
		}

		public Kf_BeginCollectBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
		{
			InitializeComponent();
			// The parameterless constructor leaves the style and query codes unset.
			this.InputTextStylesCode = inputTextStylesCode;
			this.ServerQueryOperationObjectCode = serverQueryOperationObjectCode;
		}

		private void InitializeComponent()
		{
			this.ExitButton = new System.Windows.Forms.ToolBarButton();
			this.ExitButton.Tag = "ExitButton";
			this.ExitButton.Text = "退出";
			this.toolBarBase.Buttons.Add(this.ExitButton);
			this.toolBarBase.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBarBase_ButtonClick);
			this.ClientSize = new System.Drawing.Size(680, 403);
			this.BillCodeObjectCode = "InOutCode";
			this.BillIdNumberCode = "1010";
			this.BillIDObjectCode = "InOutMainID";
			this.CheckObjectCode = "Checker";
			this.GetKyYearPeriodDateObjectCode = "BillDate";
			this.QueryConditionObjectCode = "InOutMainID";
			this.Name = "Kf_BeginCollectBill";
			this.Text = "期初单汇总";
			this.ButtonClick += new System.EventHandler(this.Kf_BeginCollectBill_ButtonClick);
			this.Load += new System.EventHandler(this.Kf_BeginCollectBill_Load);
		}

		private void toolBarBase_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
		{
			// Only the toolbar button tagged ExitButton reacts; a null Tag is skipped.
			if (e.Button.Tag != null && e.Button.Tag.ToString() == "ExitButton") Close();
		}

		private void Kf_BeginCollectBill_Load(object sender, System.EventArgs e)
		{
			if (this.OperationState == StaticVariable.OperationState.Browse || this.Copy)
			{
				DataSet returnSet;
				// On failure the input controls are reset and the error shown; Copy is cleared
				// either way.
				if (QueryOperation(ServerQueryOperationObjectCode, out returnSet)) BillBrowseData(returnSet, false);
				else
				{
					this.BillInputControlResume();
					ShowError(returnSet);
				}
				this.Copy = false;
			}
			XPButton boxButton = FindControl("BoxButton") as XPButton;
			if (boxButton != null) boxButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			GridInput gridInput = FindControl(GridInputName) as GridInput;
			// 不显示返利时返利列也隐藏, 如期初单
			if (gridInput != null && StaticVariable.GetAccInformation(HiddenSetting) == "0")
				foreach (string column in HiddenColumns)
				{
					if (gridInput.Cols.Contains(column)) gridInput.Cols[column].Visible = false;
					// Each column is checked with Contains in both grids, so absent columns are
					// skipped.
					if (gridInput.Sum_FlexGrid.Cols.Contains(column)) gridInput.Sum_FlexGrid.Cols[column].Visible = false;
				}
		}

		private void Kf_BeginCollectBill_ButtonClick(object sender, System.EventArgs e)
		{
			XPButton button = sender as XPButton;
			GridInput gridInput = FindControl(GridInputName) as GridInput;
			// Only a click from the XPButton named BoxButton, with the grid present, is handled.
			if (button == null || button.Name != "BoxButton" || gridInput == null) return;
			foreach (string column in new string[] { "UnitWeight", "BoxQuantity" })
				if (gridInput.Cols.Contains(column)) gridInput.Cols[column].Visible = !gridInput.Cols[column].Visible;
		}
	}
}
