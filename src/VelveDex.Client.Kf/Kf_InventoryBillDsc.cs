/*
 * Lets the user pick inventory rows from a server query and hands them back as a DataSet. The
 * caller sets WareHouseCode before the form loads. The Load handler copies that value into the
 * WareHouseCode input. The OK handler validates the grid, rejects an empty grid, and stores the
 * grid's table in SelectData before closing.
 */
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 库存表单选择
	/// </summary>
	public class Kf_InventoryBillDsc : VelveDex.Win.Frm.FrmBillDataSourceConsult 
	{
		private System.ComponentModel.Container components = null;

		public Kf_InventoryBillDsc()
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
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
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
			// Kf_InventoryBillDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(594, 327);
			this.InputTextStylesCode = "Kf_InventoryBillDsc";
			this.Name = "Kf_InventoryBillDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Kf_Inventory_QuoteQuery";
			this.Text = "Kf_InventoryBillDsc";
			this.Load += new System.EventHandler(this.Kf_InventoryBillDsc_Load);
			this.ResumeLayout(false);

		}
		#endregion
		private void Kf_InventoryBillDsc_Load(object sender, System.EventArgs e)
		{
            ((VelveDex.Win.UserControl.MyInputText)this.FindControl("WareHouseCode")).Text = _WareHouseCode;
		}
		/// <summary>
		/// Stays null until the setter runs, and only the Load handler reads it, so it must be
		/// assigned before the form is shown.
		/// </summary>
		string _WareHouseCode=null;
        /// <summary>
        /// 当前仓库编码
        /// </summary>
        public string WareHouseCode
        {
            set
            {
                _WareHouseCode = value;
            }
        }
		private void OkButton_Click(object sender, System.EventArgs e)
		{
            if (!((VelveDex.Win.UserControl.GridInput)this.FindControl(this.GridName)).DataValidity()) return;
            System.Data.DataTable Table_Source = ((VelveDex.Win.UserControl.GridInput)this.FindControl(this.GridName)).GridDataSource;
            // An empty grid keeps the dialog open with a warning and leaves SelectData untouched.
            if (Table_Source.Rows.Count == 0) VelveDex.Win.Common.MessageWindow.Show("请选定一条物料！", VelveDex.Win.Common.StaticVariable.MessageBoxTitle, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            else
            {
                this.SelectData = new System.Data.DataSet();
                this.SelectData.Tables.Add(Table_Source);
                this.Close();
            }
		}
	}
}
