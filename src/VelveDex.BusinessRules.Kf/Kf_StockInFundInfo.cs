/*
 * Forwards this query's warehouse lookup unchanged to the shared in/out detail rules.
 */
namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 入库资金查询: 查询条件窗体取有权限的仓库
    /// </summary>
    public class Kf_StockInFundInfo
    {
        public bool WareHouseOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            // A new instance is made on every call; its result and OutDataSet pass straight
            // through.
            return new Kf_InOutDetailInfo().WareHouseOperation(InDataSet, out OutDataSet);
        }
    }
}
