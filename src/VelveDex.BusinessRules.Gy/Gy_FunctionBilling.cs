/*
 * Reads and saves billing ranges for menu functions. Each method queues SQL text as rows of the
 * DataAccessSub table of a DataAccessParameter and runs the whole batch with one
 * AccessSqlCommand.Execute call. The connection key always comes from row 0 of InOperation, so
 * callers must supply that table with at least one row. Query rows carry a ReturnDataTableName,
 * which is the name their result has in OutDataSet; the update rows carry none. Any exception,
 * including one from CheckNumericColumn, is turned into a new OutDataSet holding an exception
 * table and a false result, and nothing runs when the throw happens before Execute.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;


namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 基礎資料_功能名稱計費
	/// </summary>
	public class Gy_FunctionBilling
	{
		#region "建構函數"
		public Gy_FunctionBilling()
		{
		}
		#endregion	

		/// <summary>
		/// 功能:查詢Gy_FunctionBilling
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool GetFunctionBillingInfo(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				// Only row 0 is read; an empty or missing InOperation table throws here and ends
				// in the catch block.
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion

                //查詢功能大類資料	
                string sSQLCommandText = "Exec Gy_Sp_FunctionMenuAction 'Admin',5 ";
				// The stored procedure is called with fixed arguments and no caller input; its
				// result comes back as FunctionCategoryTable, beside FunctionBillingTable from the
				// second command of the same batch.
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				drDataAccessSub["ReturnDataTableName"] = "FunctionCategoryTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);


				//查詢計費功能
				sSQLCommandText = "SELECT * FROM Gy_V_FunctionBilling A ORDER BY A.ViewSortCode,A.MenuEntranceIndex ";
				// Rows are ordered by ViewSortCode, then MenuEntranceIndex, the same order
				// BillingDetailQuery uses.
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				drDataAccessSub["ReturnDataTableName"] = "FunctionBillingTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				#region "執行SQL Command并傳回執行結果"
				AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objAP);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception ex)
			{
				// The out parameter must be assigned on every path, so the catch creates a new
				// DataSet, and AddExceptionTable records ex.ToString() in it.
				OutDataSet = new DataSet();
				AddExceptionTable objAET = new AddExceptionTable(OutDataSet,"",ex.ToString());
				objAET = null;
				return false;
			}
		}

		/// <summary>
		/// 功能:查詢Gy_FunctionBilling
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool BillingDetailQuery(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion

				DataTable dtInParameter = InDataSet.Tables["InParameter"];

				//查詢計費功能
				string sSQLCommandText = "SELECT * FROM Gy_V_FunctionBilling A WHERE A.ViewSortCode like ltrim(rtrim({'ViewSortCode'})) + '%' ORDER BY A.ViewSortCode,A.MenuEntranceIndex ";
				// RowReplace fills {'ViewSortCode'} from InParameter. LIKE with a trailing %
				// matches that code and every code that starts with it: a value of 01 selects 01,
				// 0101 and 0102, with spaces around the value stripped by ltrim/rtrim.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				drDataAccessSub["ReturnDataTableName"] = "FunctionBillingTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				#region "執行SQL Command并傳回執行結果"
				AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objAP);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				AddExceptionTable objAET = new AddExceptionTable(OutDataSet,"",ex.ToString());
				objAET = null;
				return false;
			}
		}

		/// <summary>
		/// 功能:儲存Gy_FunctionBilling
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool SaveBillingRangeInfo(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
					
				//Update Gy_FunctionBilling					
				string sSQLCommandText = string.Empty;

				// Each row of the caller's FunctionBillingTable becomes one UPDATE keyed on its
				// ViewCode; an empty table queues nothing, and Execute is still called.
				DataTable dtInfo = InDataSet.Tables["FunctionBillingTable"];
				foreach(DataRow drInfo in dtInfo.Rows)
				{
					// {BillingRange} sits in the template without quotes, so its value is checked
					// before the text is built; a bad value throws and no UPDATE in the batch
					// runs.
					CheckNumericColumn(drInfo, "BillingRange");
					sSQLCommandText = "UPDATE Gy_FunctionBilling SET BillingRange={BillingRange}WHERE ViewCode = {'ViewCode'}";
					sSQLCommandText = ReplaceSqlCommandText.ColReplace(sSQLCommandText,drInfo);
					DataRow drDataAccessSub = dtDataAccessSub.NewRow();
					drDataAccessSub["CommandText"] = sSQLCommandText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}

				#region "執行SQL Command并傳回執行結果"
				AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objAP);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				AddExceptionTable objAET = new AddExceptionTable(OutDataSet,"",ex.ToString());
				objAET = null;
				return false;
			}
		}

		/// <summary>
		/// Returns at once when the column is absent or holds null, DBNull, a boolean or a numeric
		/// type. Any other value must be read by decimal.TryParse with NumberStyles.Float and the
		/// invariant culture. So "12.5" and "1e3" pass, while "12,5" and "abc" throw a
		/// FormatException whose message is the column name.
		/// </summary>
		private static void CheckNumericColumn(DataRow drRow, string sColumnName)
		{
			if (!drRow.Table.Columns.Contains(sColumnName)) return;
			object oValue = drRow[sColumnName];
			TypeCode tc = Convert.GetTypeCode(oValue);
			// In the TypeCode enum, SByte through Decimal covers every integer type plus Single,
			// Double and Decimal; Char and String fall outside it and go on to parsing.
			if (tc == TypeCode.Empty || tc == TypeCode.DBNull || tc == TypeCode.Boolean || (tc >= TypeCode.SByte && tc <= TypeCode.Decimal)) return;
			decimal dValue;
			if (!decimal.TryParse(oValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
				throw new FormatException(sColumnName);
		}


	}
}
