/*
 * Shared helpers for the Rp classes. Execute runs pairs of SQL text and result-table name,
 * Condition reads one value from a Name/Value table, and MoneyDecimalDigits reads the rounding
 * digits from Gy_Information.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 执行一组SQL语句(语句,返回表名)的公用过程
	/// </summary>
	internal class Rp_Command
	{
		//执行:ISTransaction 为真时在一个事务中执行；返回 BillMainDataTable 为空时报单据不存在
		public static bool Execute(DataSet InDataSet, out DataSet OutDataSet, bool ISTransaction, params string[] TextAndTableName)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];
				DataAccessParameter daDataAccess = new DataAccessParameter(dtOperateInfo.Rows[0]["ConnectionString"].ToString(), dtOperateInfo);
				if (ISTransaction)
				{
					daDataAccess.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				}
				DataTable dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];
				// TextAndTableName is read in pairs, text then result name; a null name leaves
				// ReturnDataTableName unset for statements that return nothing.
				for (int i = 0; i < TextAndTableName.Length; i += 2)
				{
					DataRow drDataAccessSub = dtDataAccessSub.NewRow();
					drDataAccessSub["CommandText"] = TextAndTableName[i];
					if (TextAndTableName[i + 1] != null)
					{
						drDataAccessSub["ReturnDataTableName"] = TextAndTableName[i + 1];
					}
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
				if (!DataAccessor.Execute(out OutDataSet))
				{
					return false;
				}
				// A BillMainDataTable result with no rows is reported as a deleted bill, so the
				// call fails even though the SQL ran.
				if (OutDataSet.Tables.Contains("BillMainDataTable") && OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
				{
					new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
					return false;
				}
				return true;
			}
			catch (Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//条件表中某条件的值,没有时为空
		public static string Condition(DataTable dtQueryCondition, string Name)
		{
			string strValue = "";
			foreach (DataRow dr in dtQueryCondition.Rows)
			{
				// The loop does not stop at a match, so a duplicated name yields the last row's
				// value; no match gives "".
				if (dr["Name"].ToString().Trim() == Name)
				{
					strValue = dr["Value"].ToString().Trim();
				}
			}
			return strValue;
		}

		//帐套的金额小数位数(Gy_MoneyDecimalDigits),缺省4位
		public static string MoneyDecimalDigits(DataSet InDataSet)
		{
			if (InDataSet.Tables.Contains("Gy_Information") && InDataSet.Tables["Gy_Information"].Columns.Contains("ItemCode"))
			{
				foreach (DataRow dr in InDataSet.Tables["Gy_Information"].Rows)
				{
					int intDigits;
					// The first Gy_MoneyDecimalDigits row whose ItemValue parses as an integer
					// decides, e.g. " 2 " returns "2"; no usable row gives "4".
					if (dr["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits" && int.TryParse(dr["ItemValue"].ToString().Trim(), out intDigits))
					{
						return intDigits.ToString();
					}
				}
			}
			return "4";
		}
	}
}
