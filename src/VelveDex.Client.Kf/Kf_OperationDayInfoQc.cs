namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 物料出入库业务日报查询条件: 条件来自样式 Kf_OperationDayInfoQc, 仓库列表 (Grid, 选中的仓库为 Table1) 同业务日资金帐
	/// </summary>
	public class Kf_OperationDayInfoQc : Kf_OperationDayFundInfoQc
	{
		public Kf_OperationDayInfoQc()
		{
			this.InputControlsStylesCode = "Kf_OperationDayInfoQc";
			this.Name = "Kf_OperationDayInfoQc";
			this.Text = "物料出入库业务日报查询条件";
		}
	}
}
