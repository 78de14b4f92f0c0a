/*
 * Condition dialog that lists warehouses from the server in a grid with a Select tick column, and
 * builds the query condition when OK is pressed. Load and the Default button both call
 * RefreshGrid; the Default button first resets the inputs with InputControlResume. OK closes the
 * form only when CreateQueryConditionString returns true, and the list form reads QueryCondition
 * after ShowDialog, treating null as cancel. All Select and All Clear tick or untick every
 * editable data row.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using VelveDex.Win.Frm;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 窗体名称：条件输入窗体
	/// </summary>
	public class Kf_InOutCollectInfoQc : FrmQueryConditionInput 
	{
        private System.ComponentModel.Container components = null;
        private XPButton AllClearButton;
        private XPButton AllSelectButton;

        /// <summary>
        ///  说明：构造方法
        /// </summary>
        public Kf_InOutCollectInfoQc()
        {
            //构造方法
            InitializeComponent();
        }

        /// <summary>
        ///  说明：资源清理
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            //资源清理
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

		#region 窗体 Designer 生成的代码

		/// <summary>
        ///  说明：设计器支持所需的方法 - 不要使用代码编辑器修改此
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
            // Kf_InOutCollectInfoQc
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(346, 229);
            this.Controls.Add(this.AllSelectButton);
            this.Controls.Add(this.AllClearButton);
            this.InputControlsStylesCode = "Kf_InOutCollectInfoQc";
            this.Name = "Kf_InOutCollectInfoQc";
            this.StateExplain = false;
            this.Text = "收发存汇总查询条件";
            this.Load += new System.EventHandler(this.Kf_InOutCollectInfo_Load);
            this.Controls.SetChildIndex(this.AllClearButton, 0);
            this.Controls.SetChildIndex(this.AllSelectButton, 0);
            this.Controls.SetChildIndex(this.DefaultButton, 0);
            this.Controls.SetChildIndex(this.OkButton, 0);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// 默认按钮
        /// </summary>
        private void DefaultButton_Click(object sender, System.EventArgs e)
        {
            InputControlResume();
            RefreshGrid();
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        private void OkButton_Click(object sender, System.EventArgs e)
        {
 
            // A false result keeps the dialog open so the user can correct the input.
            if (CreateQueryConditionString())
            {
                this.Close();
            }
        }

        /// <summary>
        /// 窗体载入
        /// </summary>
        private void Kf_InOutCollectInfo_Load(object sender, System.EventArgs e)
        {
            RefreshGrid();
        }

        /// <summary>
        /// 刷新网格
        /// </summary>
        private void RefreshGrid()
        {
            // Grid is looked up by name. When it is missing, the styling and binding are skipped,
            // but the server call still runs.
            GridInput Grid = (GridInput)FindControl("Grid");
            if (Grid != null)
            {
                Grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;//网格控件无边框
                Grid.Styles.EmptyArea.BackColor = Color.FloralWhite;//设置网格空白区域背景颜色
            }

            DataSet myDataSet = new DataSet();
            AccessDataSet myAccessDataSet = new AccessDataSet();

            // Builds the request for the Kf_InOutCollectInfo_WareHouse operation; on success the
            // rows come back in ReturnTable.
            myDataSet = myAccessDataSet.CreatInDataSet("Kf_InOutCollectInfo_WareHouse");
            DataSet ReturnDataSet = new DataSet();
            if (StaticVariable.sVelveDexWebService.Execute(myDataSet, out ReturnDataSet))
            {
                if (FindControl("Grid") != null)
                {
                    // Select is the tick column that the All Select and All Clear buttons write
                    // to.
                    Grid.SelectColumnName = "Select";//把第一列字段定义为选择列
                    Grid.ShowSelectColumn = true;//显示选择列
                    Grid.GridDataSource = ReturnDataSet.Tables["ReturnTable"];
                }
            }
            else
            {
                myDataSet.Dispose();
                // On failure, the first row of the service's Exception table supplies the message
                // shown to the user, and the grid is left unbound.
                MessageWindow.Show(ReturnDataSet.Tables["Exception"].Rows[0]["Message"].ToString().Trim(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

     
        }

        /// <summary>
        /// 全清按钮
        /// </summary>
        private void AllClearButton_Click(object sender, System.EventArgs e)
        {
            GridInput Gr = (GridInput)FindControl("Grid");
            int i = Gr.Rows.Count;//得到网格的行数
            int j = Gr.Rows.Fixed;
            // Starts at Rows.Fixed so header rows are never touched. For example, with 1 fixed row
            // and 5 rows, rows 1 to 4 are visited.
            for (int k = j; k < i; k++)//遍历所有行
            {
                // Skips rows that are not editable, so only those keep their current
                // tick.
                if (!Gr.Rows[k].AllowEditing) continue;
                Gr[k, "Select"] = false;
            }
        }

        /// <summary>
        /// 全选按钮
        /// </summary>
        private void AllSelectButton_Click(object sender, System.EventArgs e)
        {
            GridInput Gr = (GridInput)FindControl("Grid");
            int i = Gr.Rows.Count;//得到网格的行数
            int j = Gr.Rows.Fixed;
            // Uses the same row range as the clear loop, from Rows.Fixed up to Rows.Count.
            for (int k = j; k < i; k++)//遍历所有行
            {
                // Same rule as the clear loop: rows that are not editable are skipped.
                if (!Gr.Rows[k].AllowEditing) continue;
                Gr[k, "Select"] = true;
            }

        }

     

    }
}
