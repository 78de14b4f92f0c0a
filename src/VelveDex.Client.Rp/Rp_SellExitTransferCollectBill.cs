/*
 * Summary form for sales-return posting bills. It keeps the parent's behaviour and changes only
 * the bill number code 1031, the CWChecker checker field, the name and the title.
 */
namespace VelveDex.Client.Rp
{
	/// <summary>
	/// 销售退货过帐单的汇总 (只读单据): 样式与查询操作由调用方给出, 其余同其他入库过帐单的汇总
	/// </summary>
	public class Rp_SellExitTransferCollectBill : Rp_OtherInTransferCollectBill
	{
		public Rp_SellExitTransferCollectBill()
		{
			SellExitBill();
		}

		public Rp_SellExitTransferCollectBill(string inputTextStylesCode, string serverQueryOperationObjectCode)
			: base(inputTextStylesCode, serverQueryOperationObjectCode)
		{
			SellExitBill();
		}

		/// <summary>
		/// Runs after the base constructor, so these assignments override its values.
		/// </summary>
		private void SellExitBill()
		{
			this.BillIdNumberCode = "1031";
			this.CheckObjectCode = "CWChecker";
			this.Name = "Rp_SellExitTransferCollectBill";
			this.Text = "销售退货过帐汇总";
		}
	}
}
