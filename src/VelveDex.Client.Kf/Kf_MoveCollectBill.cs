/*
 * Configures the transfer-bill summary form. Either constructor ends in MoveBill, which sets the
 * bill number code, uses MoveMainID as both the key and the query field, and names the price
 * columns hidden under Gy_PriceView.
 */
namespace VelveDex.Client.Kf
{
	/// <summary>
	/// 调拨单汇总: 按调用方给的样式和服务查询显示当前调拨单的汇总 (只读); 禁止显示金额时单价、金额列隐藏
	/// </summary>
	public class Kf_MoveCollectBill : Kf_BeginCollectBill
	{
		public Kf_MoveCollectBill()
		{
			MoveBill();
		}

		public Kf_MoveCollectBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
			: base(inputTextStylesCode, serverQueryOperationObjectCode)
		{
			MoveBill();
		}

		/// <summary>
		/// Called last in each constructor, so these values replace any the base constructors set.
		/// </summary>
		private void MoveBill()
		{
			this.BillCodeObjectCode = "MoveCode";
			this.BillIdNumberCode = "1080";
			this.BillIDObjectCode = "MoveMainID";
			this.QueryConditionObjectCode = "MoveMainID";
			this.Name = "Kf_MoveCollectBill";
			this.Text = "调拨单汇总";
			this.HiddenSetting = "Gy_PriceView";
			this.HiddenColumns = new string[] { "Price", "FMoney" };
		}
	}
}
