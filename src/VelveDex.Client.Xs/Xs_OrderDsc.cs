/*
 * Quote-source selection dialog built on FrmBillDataSourceConsult. The designer block points it at
 * the Xs_Order_QuoteQuery server query with result table ReturnTable, and its OK button passes the
 * grid's rows back through SelectData before closing.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using System.Data;

namespace VelveDex.Client.Xs
{
	/// <summary>
	/// Xs_OrderDsc 的摘要说明。
	/// </summary>
	public class Xs_OrderDsc :VelveDex.Win.Frm.FrmBillDataSourceConsult	
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Xs_OrderDsc()
		{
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

		#region Windows 窗体设计器生成的代码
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
			// Xs_OrderDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(594, 327);
			this.InputTextStylesCode = "Xs_OrderDsc";
			this.Name = "Xs_OrderDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Xs_Order_QuoteQuery";
			this.Text = "Xs_OrderDsc";
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// If grid validation fails or the grid holds no rows, OK keeps the dialog open and returns
		/// nothing. Otherwise the grid's table is placed in a new DataSet in SelectData for the
		/// caller, and the dialog closes.
		/// </summary>
		private void OkButton_Click(object sender,System.EventArgs e)
		{
			if(!((GridInput)this.FindControl(GridName)).DataValidity())
				return;
			 DataTable gridDT=((GridInput)this.FindControl(GridName)).GridDataSource;
			if(gridDT.Rows.Count==0)
				MessageWindow.Show("请选定一条物料分录！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Hand);
			else
			{
				SelectData	=new DataSet();
				SelectData.Tables.Add(gridDT);
				Close();
			}
		}
	}
}
