namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 调拨单选货: 调出仓库 (WareHouseCode) 的存货, 如盘点单的选货
	/// </summary>
	public class Kf_MoveBillDsc : Kf_InventoryBillDsc
	{
		public Kf_MoveBillDsc()
		{
			this.InputTextStylesCode = "Kf_MoveBillDsc";
			this.Name = "Kf_MoveBillDsc";
			this.ServerQueryOperationObjectCode = "Kf_Move_QuoteQuery";
			this.Text = "选择存货";
		}
	}
}
