namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 收发存资金明细: 与收发存明细同一查询 (每张单据一行, BillCode 与 InOutMainID 用于打开单据),
    /// 窗体读其中的返利 (Start/In/Out/EndReProfit) 列
    /// </summary>
    public class Kf_InOutDetailFundInfo : Kf_InOutDetailInfo
    {
    }
}
