/*
 * Hands the request unchanged to Rp_GPSumInfo, so conditions and result are the same.
 */
using System.Data;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 应收应付汇总:条件与结果同 Rp_GPSumInfo
	/// </summary>
	public class Rp_GPCollectInfo
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return new Rp_GPSumInfo().ConditionQueryOperation(InDataSet, out OutDataSet);
		}
	}
}
