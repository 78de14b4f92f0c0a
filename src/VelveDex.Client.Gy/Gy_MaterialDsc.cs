/*
 * Reference dialog that queries "Gy_GPSort_QuoteMaterialQuery" into a grid; on OK it validates the
 * grid and hands the grid's table back through SelectData, which Gy_GPSortEdit reads after
 * ShowDialog returns.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Common;
using C1.Win.C1FlexGrid;
using System.Data;

namespace VelveDex.Client.Gy
{
	/// <summary>
	/// 工时算法物料参考。
	/// </summary>
	public class Gy_MaterialDsc : VelveDex.Win.Frm.FrmBillDataSourceConsult	
	{
		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public Gy_MaterialDsc()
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
			// Gy_MaterialDsc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(594, 327);
			this.InputTextStylesCode = "Gy_MaterialDsc";
			this.Name = "Gy_MaterialDsc";
			this.QueryReturnTableName = "ReturnTable";
			this.ServerQueryOperationObjectCode = "Gy_GPSort_QuoteMaterialQuery";
			this.Text = "Gy_MaterialDsc";
			this.ResumeLayout(false);

		}
		#endregion
		#region 私有过程和函数
		/// <summary>
		/// 确定按钮。
		/// </summary>
		private void OkButton_Click(object sender, System.EventArgs e)
		{
			if(!((VelveDex.Win.UserControl.GridInput)FindControl(GridName)).DataValidity())return;

			DataTable dt=((VelveDex.Win.UserControl.GridInput)FindControl(GridName)).GridDataSource;

			// An empty table shows a message and keeps the dialog open, leaving SelectData
			// unassigned.
			if(dt.Rows.Count==0)
				MessageWindow.Show("请选定一条物料分录！",StaticVariable.MessageBoxTitle,MessageBoxButtons.OK,MessageBoxIcon.Error);
			else
			{
				SelectData=new DataSet();
				// The grid's own DataTable is added, and the edit form then renames it to its main
				// table name.
				SelectData.Tables.Add(dt);
				this.Close();
			}
		}
		#endregion
	}
}
