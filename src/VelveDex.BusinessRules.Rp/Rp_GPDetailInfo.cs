/*
 * Adds a RadCheck condition of "3" to QueryCondition, then runs Rp_GPSumInfo's query with it.
 */
using System.Data;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 应收应付明细:条件同 Rp_GPSumInfo,每张单据(BillCode,BillID)一行(RadCheck=3)
	/// </summary>
	public class Rp_GPDetailInfo
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
			DataRow drRadCheck = dtQueryCondition.NewRow();
			drRadCheck["Name"] = "RadCheck";
			drRadCheck["Value"] = "3";
			// The row goes into the caller's own table, so it stays in InDataSet afterwards.
			dtQueryCondition.Rows.Add(drRadCheck);
			return new Rp_GPSumInfo().ConditionQueryOperation(InDataSet, out OutDataSet);
		}
	}
}
