/*
 * Sums ChargeMoney from Rp_V_DayCharge per charge category, and also per person when StatType is
 * "1", returning ReturnTable.
 */
using System.Data;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 日常费用汇总:按费用类别(StatType=1 时再按经手人)合计费用
	/// </summary>
	public class Rp_DayChargeCollectInfo
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
			string strConditionOnWhere = CreateQueryConditionString.Create(dtQueryCondition);
			bool bPerson = Rp_Command.Condition(dtQueryCondition, "StatType") == "1";

			// In the category-only case PersonCode and PersonName are still selected, as NULL, so
			// the result has the same columns either way.
			string strText = "SELECT ChargeSortCode, MAX(ChargeSortName) AS ChargeSortName, "
				+ (bPerson ? "PersonCode, MAX(PersonName) AS PersonName, " : "NULL AS PersonCode, NULL AS PersonName, ")
				+ "SUM(ChargeMoney) AS ChargeMoney FROM Rp_V_DayCharge ";
			if(strConditionOnWhere != "")
			{
				strText = strText + " WHERE " + strConditionOnWhere;
			}
			//按经手人时经手人列在前,行也按经手人排
			strText = strText + " GROUP BY ChargeSortCode" + (bPerson ? ", PersonCode ORDER BY PersonCode, ChargeSortCode" : " ORDER BY ChargeSortCode");
			return Rp_Command.Execute(InDataSet, out OutDataSet, false, strText, "ReturnTable");
		}
	}
}
