/*
 * A material picker for the sell price bill that queries through Rp_SellPrice_QuoteMaterialQuery.
 * OK validates the grid, puts its data table into SelectData and closes the form. Rp_SellPriceBill
 * reads SelectData after the dialog returns.
 */
namespace VelveDex.Client.Rp
{
	using System;
	using System.Data;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Resources;
	using VelveDex.Win.Frm;
	using VelveDex.Win.Common;
	using VelveDex.Win.UserControl;

	public class Rp_SellPriceBillDsc : FrmBillDataSourceConsult
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Rp_SellPriceBillDsc()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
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
			this.SuspendLayout();
			// 
			// AllSelectButton
			// 
			this.AllSelectButton.Name = "AllSelectButton";
			// 
			// AllClearButton
			// 
			this.AllClearButton.Name = "AllClearButton";
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// CancelOperationButton
			// 
			this.CancelOperationButton.Name = "CancelOperationButton";
			// 
			// QueryButton
			// 
			this.QueryButton.Name = "QueryButton";
			// 
			// Rp_SellPriceBillDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(594, 327);
			this.InputTextStylesCode = "Rp_SellPriceBillDsc";
			this.Name = "Rp_SellPriceBillDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Rp_SellPrice_QuoteMaterialQuery";
			this.Text = "Rp_SellPriceBillDsc";
			this.ResumeLayout(false);

		}
		#endregion

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			//检验表格数据正确性
			if(!((GridInput)this.FindControl(GridName)).DataValidity())return;

			DataTable DataSource=((GridInput)this.FindControl(GridName)).GridDataSource;
			// SelectData stays null when grid validation fails or the grid has no rows, and the
			// caller takes that as no selection. The grid's own table object is added to the new
			// DataSet.
			if(DataSource.Rows.Count==0)MessageWindow.Show("请选定一条物料分录！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			else
			{
				this.SelectData=new DataSet();
				this.SelectData.Tables.Add(DataSource);
				this.Close();
			}
		}
	}
}
