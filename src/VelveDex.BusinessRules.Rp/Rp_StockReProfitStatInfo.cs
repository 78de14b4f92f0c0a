/*
 * Builds a grouped SUM query over Rp_V_StockReProfitStatInfo whose grouping columns follow the Is*
 * flags, returning ReturnTable. Each of the eleven columns is either grouped or selected as NULL,
 * so the column set never changes.
 */
using System.Data;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 采购返利统计:按所选项目(IsBacc,IsCounterman,IsMaterialSort,IsMaterial,IsColor,IsModel)合计入库数量,金额与返利
	/// </summary>
	public class Rp_StockReProfitStatInfo
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
			string strConditionOnWhere = CreateQueryConditionString.Create(dtQueryCondition);
			// Choosing color or model also brings in material code, name and unit, because
			// strItems ties those to IsMaterial.
			bool bMaterial = Rp_Command.Condition(dtQueryCondition, "IsMaterial") == "1" || Rp_Command.Condition(dtQueryCondition, "IsColor") == "1"
				|| Rp_Command.Condition(dtQueryCondition, "IsModel") == "1";
			//没有选物料项目时按物料,规格,颜色统计(列表此时显示这些列)
			bool bDetail = !bMaterial && Rp_Command.Condition(dtQueryCondition, "IsMaterialSort") != "1";
			//项目:条件名,列
			string[,] strItems = {{"IsBacc", "BaccCode"}, {"IsBacc", "BaccName"}, {"IsCounterman", "CountermanCode"}, {"IsCounterman", "CountermanName"},
				{"IsMaterialSort", "MaterialSortCode"}, {"IsMaterialSort", "MaterialSortName"}, {"IsMaterial", "MaterialCode"}, {"IsMaterial", "MaterialName"},
				{"IsModel", "ModelName"}, {"IsColor", "ColorName"}, {"IsMaterial", "UnitName"}};
			string strColumns = "";
			string strGroup = "";
			for (int i = 0; i < strItems.GetLength(0); i++)
			{
				// With only IsBacc=1, bDetail is true, so Bacc, material, model, color and unit
				// columns are grouped. With only IsMaterialSort=1, just the sort code and name are
				// grouped.
				if (Rp_Command.Condition(dtQueryCondition, strItems[i, 0]) == "1" || (strItems[i, 0] == "IsMaterial" && bMaterial)
					|| (bDetail && (strItems[i, 0] == "IsMaterial" || strItems[i, 0] == "IsModel" || strItems[i, 0] == "IsColor")))
				{
					strColumns = strColumns + strItems[i, 1] + ", ";
					strGroup = strGroup + (strGroup == "" ? " GROUP BY " : ", ") + strItems[i, 1];
				}
				else
				{
					strColumns = strColumns + "NULL AS " + strItems[i, 1] + ", ";
				}
			}
			string strText = "SELECT " + strColumns + "SUM(InQuantity) AS InQuantity, SUM(InMoney) AS InMoney, SUM(InReProfit) AS InReProfit FROM Rp_V_StockReProfitStatInfo ";
			if(strConditionOnWhere != "")
			{
				strText = strText + " WHERE " + strConditionOnWhere;
			}
			// ORDER BY repeats the group list, e.g. " GROUP BY BaccCode, BaccName ORDER BY
			// BaccCode, BaccName".
			strText = strText + strGroup + (strGroup == "" ? "" : strGroup.Replace("GROUP BY", "ORDER BY"));
			return Rp_Command.Execute(InDataSet, out OutDataSet, false, strText, "ReturnTable");
		}
	}
}
