/*
 * Returns rows of Rp_V_BackrollDetailInfo as ReturnTable, filtered by the condition text built
 * from QueryCondition and sorted by bank, bill date and detail id, with no transaction.
 */
using System.Data;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 银行存款明细帐:银行日记帐的每一笔及其来源单据(BillCode,BillID)
	/// </summary>
	public class Rp_BackrollDetailInfo
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			string strConditionOnWhere = CreateQueryConditionString.Create(InDataSet.Tables["QueryCondition"]);
			string strText = "SELECT * FROM Rp_V_BackrollDetailInfo ";
			// An empty condition string means no filter, so WHERE is left out.
			if(strConditionOnWhere != "")
			{
				strText = strText + " WHERE " + strConditionOnWhere;
			}
			strText = strText + " ORDER BY BankCode,BillDate,BackrollSubID ";
			return Rp_Command.Execute(InDataSet, out OutDataSet, false, strText, "ReturnTable");
		}
	}
}
