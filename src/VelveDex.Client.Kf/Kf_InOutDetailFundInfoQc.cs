/*
 * Query-condition dialog that loads a list from the web service into the form's "Grid" input and
 * lets the user tick rows in its "Select" column before confirming. On load and on reset,
 * RefreshGrid requests the "Kf_InOutDetailFundInfo_WareHouse" dataset and binds the returned
 * "ReturnTable" with a checkbox column. The select-all and clear-all buttons then write that
 * column for each editable data row. OK closes the dialog only when the base
 * CreateQueryConditionString returns true, so the user stays on the form to correct the input
 * otherwise.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 物料收发存资金明细帐查询条件
	/// </summary>
    public class Kf_InOutDetailFundInfoQc : FrmQueryConditionInput
	{
        private XPButton AllClearButton;
        private XPButton AllSelectButton;
        private System.ComponentModel.Container components = null;
		public Kf_InOutDetailFundInfoQc()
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
            // Kf_InOutDetailFundInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.Add(this.AllSelectButton);
            this.Controls.Add(this.AllClearButton);
            this.InputControlsStylesCode = "Kf_InOutDetailFundInfoQc";
            this.Name = "Kf_InOutDetailFundInfoQc";
            this.StateExplain = false;
            this.Text = "物料收发存资金明细帐查询条件";
            this.Load += new System.EventHandler(this.Kf_InOutDetailFundInfo_Load);
            this.Controls.SetChildIndex(this.AllClearButton, 0);
            this.Controls.SetChildIndex(this.AllSelectButton, 0);
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// 重置条件按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            // Input controls go back to their defaults first, then the grid is queried and bound
            // again from the server.
            this.InputControlResume();
            this.RefreshGrid();
        }

        /// <summary>
        /// 确定按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
            if (this.CreateQueryConditionString())
            {
                this.Close();
            }
        }
        
        private void Kf_InOutDetailFundInfo_Load(object sender, EventArgs e)
        {
            this.RefreshGrid();
        }

        #region 刷新Grid数据
        /// <summary>
        /// 刷新Grid数据
        /// </summary>
        private void RefreshGrid()
        {
            // The grid is looked up by name each time it is needed; when it is absent, styling and
            // binding are skipped but the server request is still sent.
            VelveDex.Win.UserControl.GridInput grid = ((VelveDex.Win.UserControl.GridInput)this.FindControl("Grid"));

            if (grid != null)
            {
                grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.Light3D;
                grid.Styles.EmptyArea.BackColor = System.Drawing.Color.FloralWhite;
            }

            // The request is identified only by this operation code and is executed through the
            // shared web service object.
            DataSet InDataSet = new AccessDataSet().CreatInDataSet("Kf_InOutDetailFundInfo_WareHouse");

            DataSet ReturnDataSet = null;
            // On success the rows arrive in table "ReturnTable"; on failure the first row of table
            // "Exception" carries the message shown to the user.
            if (StaticVariable.sVelveDexWebService.Execute(InDataSet, out ReturnDataSet))
            {
                if (this.FindControl("Grid") != null)
                {
                    // Naming the select column "Select" ties it to the column the select-all and
                    // clear-all handlers write.
                    grid.SelectColumnName = "Select";
                    grid.ShowSelectColumn = true;
                    grid.GridDataSource = ReturnDataSet.Tables["ReturnTable"];
                }
            }
            else
            {
                // The request dataset is disposed only on this failure path.
                InDataSet.Dispose();
                MessageWindow.Show(ReturnDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                        StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region 全清按钮按下，清空选择栏
        /// <summary>
        /// 全清按钮按下，清空选择栏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllClearButton_Click(object sender, System.EventArgs e)
        {
            VelveDex.Win.UserControl.GridInput grid = ((VelveDex.Win.UserControl.GridInput)this.FindControl("Grid"));

            int iRowCount = grid.Rows.Count;
            // Rows.Fixed counts header rows, so with 1 fixed row and a Count of 6 the loop visits
            // rows 1 to 5.
            int iFixedCount = grid.Rows.Fixed;

            // Starts after the fixed header rows. Rows that are not editable are skipped and stay
            // untouched.
            for (int iRow = iFixedCount; iRow < iRowCount; iRow++)
            {
                if (!grid.Rows[iRow].AllowEditing)
                {
                    continue;
                }
                grid[iRow, "Select"] = false;
            }
        }
        #endregion

        #region 全选按钮按下，将选择栏全选
        /// <summary>
        /// 全选按钮按下，将选择栏全选
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AllSelectButton_Click(object sender, System.EventArgs e)
        {
            VelveDex.Win.UserControl.GridInput grid = ((VelveDex.Win.UserControl.GridInput)this.FindControl("Grid"));

            int iRowCount = grid.Rows.Count;
            int iFixedCount = grid.Rows.Fixed;

            // Same bounds as clear-all: header rows and non-editable rows are skipped.
            for (int iRow = iFixedCount; iRow < iRowCount; iRow++)
            {
                if (!grid.Rows[iRow].AllowEditing)
                {
                    continue;
                }

                // Every editable row is ticked, even rows that are currently filtered or scrolled
                // out of view.
                grid[iRow, "Select"] = true;
            }
        }
        #endregion
    }
}
