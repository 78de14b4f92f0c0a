namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 收发存资金汇总: 与收发存汇总同一查询, 窗体读其中的返利 (…ReProfit) 列
    /// </summary>
    public class Kf_InOutCollectFundInfo : Kf_InOutCollectInfo
    {
    }
}
