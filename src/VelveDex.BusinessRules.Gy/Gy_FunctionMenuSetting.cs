/*
 * Loads the function menu list and saves edits to each entry's name, remark, images and hidden
 * flag, through the same DataAccessSub batch and AccessSqlCommand.Execute call as the other
 * classes here. GetFunctionMenuInfo returns one table, FunctionMenuTable, from a stored procedure
 * call. SaveFunctionMenuInfo turns each row of FunctionMenuReturnTable into one UPDATE against the
 * menu table that the row's FunctionType selects. Failures, including an IsHiddenFunction value
 * that is not numeric, come back as false, with an exception table in a new OutDataSet.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;


namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// Gy_FunctionMenuSetting 的摘要描述
	/// </summary>
	public class Gy_FunctionMenuSetting
	{
		#region "建構函數"
		public Gy_FunctionMenuSetting()
		{
		}
		#endregion	

		/// <summary>
		/// 功能:查詢Gy_FunctionMenu
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool GetFunctionMenuInfo(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion

				//查詢功能名稱	
				string sSQLCommandText = "Exec Gy_Sp_FunctionMenuAction 'Admin',4 ";
				// The procedure gets fixed arguments and no caller input; its result set is
				// returned under the name FunctionMenuTable.
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				drDataAccessSub["ReturnDataTableName"] = "FunctionMenuTable";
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
		/// 功能:儲存Gy_FunctionMenu
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool SaveFunctionMenuInfo(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
					

				string sSQLCommandText = string.Empty;

				DataTable dtInfo = InDataSet.Tables["FunctionMenuReturnTable"];
				foreach(DataRow drInfo in dtInfo.Rows)
				{
					// IsHiddenFunction is written into every UPDATE without quotes, so it is
					// checked first; a failure throws, and Execute is never reached for the batch.
					CheckNumericColumn(drInfo, "IsHiddenFunction");
					// FunctionType selects the target table: "1" for System_MenuCategory, "2" for
					// System_MenuModule and "3" for System_MenuEntrance. It is trimmed first, so "
					// 2 " still matches.
					string sType =drInfo["FunctionType"].ToString().Trim();
					// Doubling single quotes keeps the code inside the quoted literal of the WHERE
					// clause: A'1 becomes A''1, which SQL reads back as A'1.
					string sCode = drInfo["FunctionCode"].ToString().Trim().Replace("'", "''");
					if(sType == "1")
					{
						sSQLCommandText = "UPDATE System_MenuCategory SET MenuCategoryName={'FunctionName'}, Remark={'Remark'}, SmallImage={'SmallImage'}, LargeImage={'LargeImage'}, OriginalImage={'OriginalImage'}, IsHiddenFunction={IsHiddenFunction} WHERE MenuCategoryID='"+ sCode +"'";
					}
					if(sType == "2")
					{
						sSQLCommandText = "UPDATE System_MenuModule SET MenuModuleName={'FunctionName'}, Remark={'Remark'}, SmallImage={'SmallImage'}, LargeImage={'LargeImage'}, OriginalImage={'OriginalImage'}, IsHiddenFunction={IsHiddenFunction} WHERE MenuModuleID='"+ sCode +"'";
					}
					if(sType == "3")
					{
						sSQLCommandText = "UPDATE System_MenuEntrance SET MenuEntranceName={'FunctionName'}, Remark={'Remark'}, SmallImage={'SmallImage'}, LargeImage={'LargeImage'}, OriginalImage={'OriginalImage'}, IsHiddenFunction={IsHiddenFunction} WHERE MenuEntranceID='"+ sCode +"'";
					}
					
					// The remaining {'…'} and {IsHiddenFunction} placeholders name columns of
					// drInfo and are handed to ColReplace with the row; FunctionCode is already in
					// the text at this point.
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
		/// Absent columns, null, DBNull, booleans and numeric types pass unchanged. Any other value
		/// must parse as an invariant-culture decimal with NumberStyles.Float, or a FormatException
		/// naming the column is thrown.
		/// </summary>
		private static void CheckNumericColumn(DataRow drRow, string sColumnName)
		{
			if (!drRow.Table.Columns.Contains(sColumnName)) return;
			object oValue = drRow[sColumnName];
			TypeCode tc = Convert.GetTypeCode(oValue);
			if (tc == TypeCode.Empty || tc == TypeCode.DBNull || tc == TypeCode.Boolean || (tc >= TypeCode.SByte && tc <= TypeCode.Decimal)) return;
			decimal dValue;
			if (!decimal.TryParse(oValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
				throw new FormatException(sColumnName);
		}


	}
}
