/*
 * Query-condition dialog for the daily funds list. On load and on Default it fetches the warehouse
 * list from the web service into the "Grid" control, which has a Select check column. Select-all
 * and clear-all set that column on editable rows. OK closes the dialog only when
 * CreateQueryConditionString succeeds. The list form then reads QueryCondition, TitleCondition and
 * the selected warehouses' WareHouseName values.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using VelveDex.Win.Common;
using System.Data;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 物料出入库业务日资金帐查询条件
	/// </summary>
	public class Kf_OperationDayFundInfoQc : FrmQueryConditionInput
	{
		private XPButton AllClearButton;
		private XPButton AllSelectButton;
		private System.ComponentModel.Container components = null;

		public Kf_OperationDayFundInfoQc()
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

		#region Windows 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.AllClearButton = new VelveDex.Win.UserControl.XPButton();
			this.AllSelectButton = new VelveDex.Win.UserControl.XPButton();
			this.SuspendLayout();
			// 
			// DefaultButton
			// 
			this.DefaultButton.Name = "DefaultButton";
			this.DefaultButton.Click += new System.EventHandler(this.DefaultButton_Click);
			// 
			// OkButton
			// 
			this.OkButton.Name = "OkButton";
			this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// AllClearButton
			// 
			this.AllClearButton.Location = new System.Drawing.Point(88, 88);
			this.AllClearButton.Name = "AllClearButton";
			this.AllClearButton.OperationState = 0;
			this.AllClearButton.StateAdd = false;
			this.AllClearButton.StateBrowse = false;
			this.AllClearButton.StateUpdate = false;
			this.AllClearButton.TabIndex = 12;
			this.AllClearButton.Text = "全清";
			this.AllClearButton.Click += new System.EventHandler(this.AllClearButton_Click);
			// 
			// AllSelectButton
			// 
			this.AllSelectButton.Location = new System.Drawing.Point(176, 56);
			this.AllSelectButton.Name = "AllSelectButton";
			this.AllSelectButton.OperationState = 0;
			this.AllSelectButton.StateAdd = false;
			this.AllSelectButton.StateBrowse = false;
			this.AllSelectButton.StateUpdate = false;
			this.AllSelectButton.TabIndex = 13;
			this.AllSelectButton.Text = "全选";
			this.AllSelectButton.Click += new System.EventHandler(this.AllSelectButton_Click);
			// 
			// Kf_OperationDayFundInfoQc
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(346, 229);
			this.Controls.Add(this.AllSelectButton);
			this.Controls.Add(this.AllClearButton);
			this.InputControlsStylesCode = "Kf_OperationDayFundInfoQc";
			this.Name = "Kf_OperationDayFundInfoQc";
			this.StateExplain = false;
			this.Text = "物料出入库业务日资金帐查询条件";
			this.Load += new System.EventHandler(this.Kf_OperationDayFundInfo_Load);
			this.Controls.SetChildIndex(this.AllClearButton, 0);
			this.Controls.SetChildIndex(this.AllSelectButton, 0);
			this.Controls.SetChildIndex(this.DefaultButton, 0);
			this.Controls.SetChildIndex(this.OkButton, 0);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Restores the default inputs, then reloads the warehouse rows by assigning a new data
		/// source, which replaces any ticked selections.
		/// </summary>
		private void DefaultButton_Click(object sender, System.EventArgs e)
		{
			InputControlResume();

			RefreshGrid();

		}

		private void OkButton_Click(object sender, System.EventArgs e)
		{
			// When building the condition fails, the dialog stays open so the input can be
			// corrected.
			if (CreateQueryConditionString())
			{
				this.Close();
			}
		}

		private void Kf_OperationDayFundInfo_Load(object sender, System.EventArgs e)
		{
			RefreshGrid();
		}

		/// <summary>
		/// Styles the grid before calling the service, so the border and empty-area colour are set
		/// even if the call fails.
		/// </summary>
		private void RefreshGrid()
		{
			//刷新库房Grid
			GridInput accessGrid = (GridInput)FindControl("Grid");
			if (accessGrid != null)
			{
				accessGrid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Fixed3D;
				accessGrid.Styles.EmptyArea.BackColor = Color.FloralWhite;
				
			}

			DataSet dsSourceWareHouse = new AccessDataSet().CreatInDataSet("Kf_OperationDayFundInfo_WareHouse");
			DataSet dsReturnWareHouse = new DataSet();
			if (StaticVariable.sVelveDexWebService.Execute(dsSourceWareHouse, out dsReturnWareHouse))
			{
				// Checked again so a form without a "Grid" control skips binding.
				if (FindControl("Grid") != null)
				{
					// Select becomes the check column that the all-select and all-clear handlers
					// write.
					accessGrid.SelectColumnName = "Select";
					accessGrid.ShowSelectColumn = true;

					accessGrid.GridDataSource = dsReturnWareHouse.Tables["ReturnTable"];
				}
			}
			else
			{
				// On failure, the request DataSet is disposed and the message from the first row
				// of the Exception table is shown.
				dsSourceWareHouse.Dispose();
				MessageWindow.Show(dsReturnWareHouse.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle,
					MessageBoxButtons.OK , MessageBoxIcon.Error);
			}

		}

		private void AllClearButton_Click(object sender, System.EventArgs e)
		{
			GridInput accessGrid = (GridInput)FindControl("Grid");
			int intRowCount = accessGrid.Rows.Count;
			int intFixed = accessGrid.Rows.Fixed;
			// Starts after the fixed header rows and skips non-editable rows, which keep their
			// state.
			for(int i=intFixed; i<intRowCount; i++)
			{
				if (accessGrid.Rows[i].AllowEditing)
				{
					accessGrid[i, "Select"] = false;
				}
				else
				{
					continue;
				}
			}
		}

		private void AllSelectButton_Click(object sender, System.EventArgs e)
		{
			GridInput accessGrid = (GridInput)FindControl("Grid");
			int intRowCount = accessGrid.Rows.Count;
			int intFixed = accessGrid.Rows.Fixed;
			// Same bounds as clear-all: non-editable rows are skipped.
			for(int i=intFixed; i<intRowCount; i++)
			{
				if (accessGrid.Rows[i].AllowEditing)
				{
					accessGrid[i, "Select"] = true;
				}
				else
				{
					continue;
				}
			}
		}
	}
}
