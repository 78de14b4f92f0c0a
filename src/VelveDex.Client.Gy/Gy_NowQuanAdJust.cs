/*
 * Dialog for tidying stock quantities: it places the inherited buttons and points the OK button at
 * the handler in the other part of this partial class. On load it fills the warehouse grid and the
 * KjYear box from one Gy_NowQuanAdJust_WareHouse request. The grid rows loaded here are what
 * OkButton_Click later walks through.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using VelveDex.Win.UserControl;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;

namespace VelveDex.Client.Gy
{
    /// <summary>
    /// 整理库存量窗体。
    /// </summary>
    public partial class Gy_NowQuanAdJust : FrmBillDataSourceConsult
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.Container components = null;

        #region 构造函数
        public Gy_NowQuanAdJust()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        #endregion 构造函数

        ///<summary>
        ///清理所有正在使用的资源。
        ///</summary>

        protected override void Dispose(bool disposing)
        {

            // The designer container is disposed only when disposing is true; the base is disposed
            // in every case.
            if (disposing)
            {

                if (components != null)
                {

                    components.Dispose();

                }

            }

            base.Dispose(disposing);

        }

        #region 窗体初始化
        private void InitializeComponent()
        {
            AllSelectButton.Location = new System.Drawing.Point(7, 290);
            AllSelectButton.Name = "AllSelectButton";
            AllSelectButton.Size = new System.Drawing.Size(64, 26);
            AllClearButton.Location = new System.Drawing.Point(95, 290);
            AllClearButton.Name = "AllClearButton";
            AllClearButton.Size = new System.Drawing.Size(64, 26);
            OkButton.Location = new System.Drawing.Point(383, 290);
            OkButton.Name = "OkButton";
            OkButton.Size = new System.Drawing.Size(80, 26);
            OkButton.Click += new System.EventHandler(this.OkButton_Click);
            CancelOperationButton.Location = new System.Drawing.Point(487, 290);
            CancelOperationButton.Name = "CancelOperationButton";
            CancelOperationButton.Size = new System.Drawing.Size(80, 26);
            QueryButton.Name = "QueryButton";
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(134)));
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(608, 325);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.InputTextStylesCode = "Gy_NowQuanAdJust";
            this.LookAndFeel.SkinName = "DevExpress Style";
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = true;
            this.LookAndFeel.UseWindowsXPTheme = false;
            this.MaximizeBox = false;
            this.Name = "Gy_NowQuanAdJust";
            this.QueryReturnTableName = "ReturnTable";
            this.ServerQueryOperationObjectCode = "Gy_NowQuanAdJust_WareHouse";
            this.Load += new System.EventHandler(this.Gy_NowQuanAdJust_Load);
        }
        #endregion 窗体初始化

        #region MyRegion 窗体载入
        /// <summary>
        /// The request is sent straight through StaticVariable.sVelveDexWebService, not the form's
        /// Execute.
        /// </summary>
        private void Gy_NowQuanAdJust_Load(object sender, System.EventArgs e)
        {
            this.FindControl("QueryConditionGroupBox").Text = "整理库存量参数";
            this.IsSuperadditionDataReadOnly = true;//附加数据只读
            this.IsSuperadditionData = false;//附加数据
            DataSet indataset = new AccessDataSet().CreatInDataSet(this.ServerQueryOperationObjectCode);
            DataSet outdataset = null;

            if (StaticVariable.sVelveDexWebService.Execute(indataset, out outdataset))
            {
                GridInput WareHouseGrid = (GridInput)this.FindControl(this.GridName);
                // The first column is hidden and a selection column is shown, using the form's
                // SelectColumnName.
                WareHouseGrid.Cols[0].Visible = false;
                WareHouseGrid.ShowSelectColumn = true;
                WareHouseGrid.SelectColumnName = this.SelectColumnName;

                WareHouseGrid.GridDataSource = outdataset.Tables["ReturnTable"];
                WareHouseGrid.ExtendLastCol = true;
                // KjYear takes the first cell of ReturnTableKjYear; an empty table throws here.
                this.FindControl("KjYear").Text = outdataset.Tables["ReturnTableKjYear"].Rows[0][0].ToString();
            }
            else
            {
                // On failure the text comes from the first row of the returned Exception table.
                MessageWindow.Show(outdataset.Tables["Exception"].Rows[0]["Message"].ToString().Trim(),
                    StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }
        #endregion 窗体载入

     
    }
}
