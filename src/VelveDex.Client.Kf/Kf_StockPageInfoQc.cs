namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 库存台帐查询条件: 条件来自样式 Kf_StockPageInfoQc, 仓库列表 (Grid, 选中的仓库为 Table1) 同业务日资金帐
	/// </summary>
	public class Kf_StockPageInfoQc : Kf_OperationDayFundInfoQc
	{
		public Kf_StockPageInfoQc()
		{
			this.InputControlsStylesCode = "Kf_StockPageInfoQc";
			this.Name = "Kf_StockPageInfoQc";
			this.Text = "库存台帐查询条件";
		}
	}
}
