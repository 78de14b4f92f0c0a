/*
 * Sends one Gy_NowQuanAdJust_NowQuanAdJust request per row in the warehouse grid, each carrying
 * that WareHouseCode and the DeleteFlag input. Completion is reported only when every request
 * succeeded.
 */
using System;
using System.Data;
using System.Windows.Forms;
using VelveDex.Win.UserControl;
using VelveDex.Win.Common;

namespace VelveDex.Client.Gy
{
    /// <summary>
    /// 整理库存量窗体: 确定操作
    /// </summary>
    public partial class Gy_NowQuanAdJust
    {
        #region 确定
        /// <summary>
        /// 按选中的仓库逐个整理现存量 (服务每次只取一个仓库 WareHouseCode), DeleteFlag 为 1 时删除整理后为零的记录
        /// </summary>
        private new void OkButton_Click(object sender, System.EventArgs e)
        {
            DataTable WareHouse = ((GridInput)this.FindControl(this.GridName)).GridDataSource;
            // An empty grid stops here with a prompt and sends nothing.
            if (WareHouse.Rows.Count == 0)
            {
                MessageWindow.Show("请选择要整理的仓库！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The previous cursor is kept so it is restored after the loop, whether or not a
            // request failed.
            Cursor Current = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            bool Error = false;
            foreach (DataRow _WareHouse in WareHouse.Rows)
            {
                QueryParameter Condition = new QueryParameter("QueryCondition");
                Condition.Rows.Add("WareHouseCode", _WareHouse["WareHouseCode"].ToString().Trim());
                // DeleteFlag is read on every pass, so all warehouses get the same value.
                Condition.Rows.Add("DeleteFlag", InputValue(this.FindControl("DeleteFlag")));
                DataSet OutDataSet;
                // 出错时停在该仓库, 之前的仓库已整理
                if (!Execute(CreatInDataSet("Gy_NowQuanAdJust_NowQuanAdJust", Condition), out OutDataSet))
                {
                    Error = true;
                    break;
                }
            }
            Cursor.Current = Current;
            // On failure no completion message is shown.
            if (!Error)
                MessageWindow.Show("整理库存量完毕！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        #endregion 确定
    }
}
