/*
 * A query-condition dialog for stock-in fund analysis that shows warehouses in a grid with tick
 * boxes. On load and on reset, RefreshGrid asks the web service for the warehouse list and binds
 * it with a "Select" column. The select-all and clear-all buttons tick or untick each editable
 * data row. OK closes the dialog only when the inherited condition builder reports success.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using VelveDex.Win.Frm;

using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;
using C1.Win.C1FlexGrid.Classic;

namespace VelveDex.Client.Kf
{
    public class Kf_StockInFundInfoQc : FrmQueryConditionInput
    {
        private XPButton AllClearButton;
        private XPButton AllSelectButton;
        private System.ComponentModel.Container components = null;

		public Kf_StockInFundInfoQc()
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
            this.AllClearButton = new XPButton();
            this.AllSelectButton = new XPButton();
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
            this.AllClearButton.OperationState = VelveDex.Win.UserControl.XPButton.OperationStates.Default;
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
            this.AllSelectButton.OperationState = VelveDex.Win.UserControl.XPButton.OperationStates.Default;
            this.AllSelectButton.StateAdd = false;
            this.AllSelectButton.StateBrowse = false;
            this.AllSelectButton.StateUpdate = false;
            this.AllSelectButton.TabIndex = 13;
            this.AllSelectButton.Text = "全选";
            this.AllSelectButton.Click += new System.EventHandler(this.AllSelectButton_Click);
            // 
            // Kf_StockInFundInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.Add(this.AllSelectButton);
            this.Controls.Add(this.AllClearButton);
            this.InputControlsStylesCode = "Kf_StockInFundInfoQc";
            this.Name = "Kf_StockInFundInfoQc";
            this.StateExplain = false;
            this.Text = "入库资金分析查询条件";
            this.Load += new System.EventHandler(this.Kf_StockInFundInfo_Load);
            this.Controls.SetChildIndex(this.AllClearButton, 0);
            this.Controls.SetChildIndex(this.AllSelectButton, 0);
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

		}
		#endregion

        #region Private 方法

        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // After the inherited input-control call, the grid is rebuilt from a fresh service
            // call, so any earlier ticks are lost.
            base.InputControlResume();
            RefreshGrid();
        }

        private void OkButton_Click(object sender, System.EventArgs e)
        {
            // On false the dialog stays open, so the user can correct the conditions and press OK
            // again.
            if (CreateQueryConditionString())
            {
                Close();
            }
        }

        private void Kf_StockInFundInfo_Load(object sender, EventArgs e)
        {
            RefreshGrid();
	    }
        private void RefreshGrid() 
        {
            GridInput grid = (GridInput)FindControl("Grid");
            // When no control named "Grid" exists, styling is skipped, and the same lookup below
            // also skips the binding.
            if (grid != null)
            {
                grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
                grid.Styles.EmptyArea.BackColor = Color.FloralWhite;
            }

            DataSet dsInput = new AccessDataSet().CreatInDataSet("Kf_StockInFundInfo_WareHouse");
            DataSet dsOutput = null;
            // A false result means failure, and the handler then expects dsOutput to carry an
            // "Exception" table whose first row holds the message.
            if (StaticVariable.sVelveDexWebService.Execute(dsInput, out dsOutput))
            {
                if (FindControl("Grid") != null)
                {
                    grid.SelectColumnName = "Select";
                    grid.ShowSelectColumn = true;
                    grid.GridDataSource = dsOutput.Tables["ReturnTable"];
                }
            }
            else
            {
                // Only the input set is disposed, and only on this failure path.
                dsInput.Dispose();
                MessageWindow.Show(dsOutput.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void AllClearButton_Click(object sender, System.EventArgs e)
        {
            GridInput grid = (GridInput)FindControl("Grid");
            int row = grid.Rows.Count;
            // Starting at Rows.Fixed skips the header rows. For example, with one fixed row and
            // Count 5, rows 1 to 4 are cleared.
            for (int s = grid.Rows.Fixed; s < row; s++)
            {
                // Skips rows that cannot be edited, so those rows keep their current tick.
                if (!(grid.Rows[s].AllowEditing))
                    continue;
                grid[s, "Select"] = false;
            }
        }

        private void AllSelectButton_Click(object sender, System.EventArgs e)
        {
            GridInput grid = (GridInput)FindControl("Grid");
            int row = grid.Rows.Count;
            // Uses the same row range as the clear-all loop, so header rows are never ticked.
            for (int s = grid.Rows.Fixed; s < row; s++)
            {
                // Skips rows that cannot be edited, so those rows keep their current tick.
                if (!(grid.Rows[s].AllowEditing))
                    continue;
                grid[s, "Select"] = true;
            }
        }

        #endregion
    }
}
