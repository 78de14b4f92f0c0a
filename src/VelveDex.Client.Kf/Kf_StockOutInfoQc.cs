namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 出货查询条件: 条件来自样式 Kf_StockOutInfoQc, 仓库列表 (Grid, 选中的仓库为 Table1) 同业务日资金帐
	/// </summary>
	public class Kf_StockOutInfoQc : Kf_OperationDayFundInfoQc
	{
		public Kf_StockOutInfoQc()
		{
			this.InputControlsStylesCode = "Kf_StockOutInfoQc";
			this.Name = "Kf_StockOutInfoQc";
			this.Text = "出货查询条件";
		}
	}
}
