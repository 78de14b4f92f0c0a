/*
 * Reads, creates, updates and deletes users in Gy_User together with their role links in
 * Gy_UserRole. Each method queues SQL text into the DataAccessSub table of a DataAccessParameter
 * and runs it in one AccessSqlCommand.Execute call. Insert and Update share one sequence: write
 * the user row, delete every Gy_UserRole row for the code, then insert one link per checked role,
 * so after a successful run the stored links match the checked set. QueryOne and QueryEmptyOne
 * both return a RoleInfo table listing every role with a RoleCheck flag. Insert, Update and Delete
 * switch the batch to transaction mode; the queries do not.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;


namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 基礎資料_使用者表
	/// </summary>
	public class Gy_User
	{
		#region "建構函數"
		public Gy_User()
		{
		}
		#endregion	

        /// <summary>
        /// 功能:查詢Gy_User
        /// </summary>
        /// <param name="InDataSet">輸入DataSet</param>
        /// <param name="OutDataSet">輸出DataSet</param>
        /// <returns>true 成功  false 失敗</returns>
        public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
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

                //查詢使用者表
                string sUserCode = (ReplaceSqlCommandText.RowReplace("{UserCode}", dtInParameter) ?? string.Empty).Replace("'", "''");
                // Because of the 'Admin' exclusion, asking for that code gives an empty UserInfo
                // table, while RoleInfo still lists every role.
                string sSQLCommandText = "SELECT * FROM Gy_User WHERE UserCode='" + sUserCode + "' AND UserCode <> 'Admin'";
                DataRow drDataAccessSub = dtDataAccessSub.NewRow();
                drDataAccessSub["CommandText"] = sSQLCommandText;
                drDataAccessSub["ReturnDataTableName"] = "UserInfo";
                dtDataAccessSub.Rows.Add(drDataAccessSub);

                //加入Role
                sSQLCommandText = "SELECT A.RoleCode, A.RoleName, (case when B.RoleCode is null then 0 else 1 end) as RoleCheck "
                                + "FROM Gy_Role A LEFT OUTER JOIN (SELECT RoleCode FROM Gy_UserRole WHERE (UserCode ='" + sUserCode + "')) B "
                                + "ON A.RoleCode = B.RoleCode order by A.RoleCode";
                // The query just built lists every Gy_Role row, and the left join against this
                // user's Gy_UserRole rows sets RoleCheck to 1 where a link exists and 0 where none
                // does. With roles R1, R2 and R3 and a user who holds only R2, the flags are 0, 1,
                // 0 in RoleCode order.
                drDataAccessSub = dtDataAccessSub.NewRow();
                drDataAccessSub["CommandText"] = sSQLCommandText;
                drDataAccessSub["ReturnDataTableName"] = "RoleInfo";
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
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable objAET = new AddExceptionTable(OutDataSet, "", ex.ToString());
                objAET = null;
                return false;
            }
        }
        /// <summary>
        /// 功能:查詢Gy_User
        /// </summary>
        /// <param name="InDataSet">輸入DataSet</param>
        /// <param name="OutDataSet">輸出DataSet</param>
        /// <returns>true 成功  false 失敗</returns>
        public bool QueryEmptyOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

                #region "設定SQL Command相關的參數"
                DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
                DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];
                #endregion

                //加入Role
                string sSQLCommandText = "SELECT A.RoleCode, A.RoleName, 0 as RoleCheck FROM Gy_Role A order by A.RoleCode";
                // Same RoleInfo columns as QueryOne, but RoleCheck is fixed at 0 for every role,
                // and no UserInfo table is returned, since no user code is read.
                DataRow drDataAccessSub = dtDataAccessSub.NewRow();
                drDataAccessSub["CommandText"] = sSQLCommandText;
                drDataAccessSub["ReturnDataTableName"] = "RoleInfo";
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
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable objAET = new AddExceptionTable(OutDataSet, "", ex.ToString());
                objAET = null;
                return false;
            }
        }
	
		/// <summary>
		/// 功能:查詢全部Gy_User
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion

				//查詢
				string sSQLCommandText = "SELECT * FROM Gy_User WHERE UserCode <> 'Admin' ORDER BY UserCode";
				// The template contains no {…} placeholders, and InParameter is passed as null.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,null);
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				// Unlike the other queries in this class, the result comes back under the generic
				// name ReturnData.
				drDataAccessSub["ReturnDataTableName"] = "ReturnData";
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
		/// 功能:插入Gy_User
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				objAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;//利用交易模式連線
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
	 
				//INSERT INTO Gy_User
				DataTable dtInParameter = InDataSet.Tables["InParameter"];		
				// RoleInfo is read for two columns: Name holds the role code, and a Value of "1"
				// marks the role as checked.
				DataTable dtInRole = InDataSet.Tables["RoleInfo"];		
				// Extracted and quote-escaped once, then reused by the role DELETE and every role
				// INSERT below.
				string sUserCode = (ReplaceSqlCommandText.RowReplace("{UserCode}",dtInParameter) ?? string.Empty).Replace("'", "''");	
				
				//使用者資料
				foreach(DataRow drParameter in dtInParameter.Rows)
				{
					// StopFlag goes into the INSERT without quotes, so every parameter row is
					// checked before any SQL is queued; a bad value throws into the catch, and
					// nothing executes.
					CheckNumericColumn(drParameter, "StopFlag");
				}
				string sSQLCommandText = "INSERT INTO Gy_User (UserCode,UserName,PassWord,Remark,StopFlag) "
					+ "VALUES ({'UserCode'},{'UserName'},{'PassWord'},{'Remark'},{StopFlag}) ";
					// RowReplace fills the quoted placeholders and the bare {StopFlag} from
					// InParameter.
					sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInParameter);
					DataRow drDataAccessSub = dtDataAccessSub.NewRow();
					drDataAccessSub["CommandText"] = sSQLCommandText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);

			
				//刪除UserRole
				sSQLCommandText = "DELETE FROM Gy_UserRole where UserCode = '" + sUserCode + "'";
				// The links are cleared before the checked ones are inserted, so a leftover
				// Gy_UserRole row for the same code is neither kept nor duplicated; with no
				// existing links, the DELETE removes nothing.
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
				
				//新增UserRole
				foreach(DataRow drSub in dtInRole.Rows)
				{
					// A link is added only when Value is exactly "1" after trimming; "0", blank,
					// DBNull or "True" are skipped. Name is trimmed and its quotes doubled before
					// it becomes the RoleCode literal.
					if(drSub["Value"].ToString().Trim() == "1")
					{
						sSQLCommandText = "INSERT INTO Gy_UserRole (UserCode,RoleCode) "
							+ "VALUES ('" + sUserCode + "','" + drSub["Name"].ToString().Trim().Replace("'", "''") + "') ";
						drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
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
		/// 功能:更新Gy_User
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool Update(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				objAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;//利用交易模式連線
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
	 
				//UPDATE Gy_User WHERE
				DataTable dtInParameter = InDataSet.Tables["InParameter"];
				DataTable dtInRole = InDataSet.Tables["RoleInfo"];
				string sUserCode = (ReplaceSqlCommandText.RowReplace("{UserCode}",dtInParameter) ?? string.Empty).Replace("'", "''");
				
				//使用者資料
				foreach(DataRow drParameter in dtInParameter.Rows)
				{
					// As in Insert, StopFlag is checked on every row before the unquoted
					// {StopFlag} is filled in.
					CheckNumericColumn(drParameter, "StopFlag");
				}
				string sSQLCommandText = "UPDATE Gy_User SET UserName={'UserName'}, PassWord={'PassWord'}, Remark={'Remark'}, StopFlag={StopFlag} "
					+ " WHERE UserCode = {'UserCode'} ";
					// UserCode appears only in the WHERE clause, so this statement cannot change
					// it. A code that matches no user updates nothing, and the role rows for that
					// code are still deleted and re-inserted below.
					sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInParameter);
					DataRow drDataAccessSub = dtDataAccessSub.NewRow();
					drDataAccessSub["CommandText"] = sSQLCommandText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);

			
				//刪除UserRole
				sSQLCommandText = "DELETE FROM Gy_UserRole where UserCode = '" + sUserCode + "'";
				// The role links are rebuilt exactly as in Insert: delete all of them for the
				// user, then add one per checked role.
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
				
				//新增UserRole
				foreach(DataRow drSub in dtInRole.Rows)
				{
					if(drSub["Value"].ToString().Trim() == "1")
					{
						sSQLCommandText = "INSERT INTO Gy_UserRole (UserCode,RoleCode) "
							+ "VALUES ('" + sUserCode + "','" + drSub["Name"].ToString().Trim().Replace("'", "''") + "') ";
						drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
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
		/// 功能:刪除Gy_User
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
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

				objAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;//利用交易模式連線

				//刪除UserRole
				string sSQLCommandText = "DELETE FROM Gy_UserRole WHERE (UserCode = {'UserCode'} and UserCode <> 'Admin')";
				// Each DELETE takes {'UserCode'} from InParameter through RowReplace. Gy_UserRole,
				// Gy_UserMaterialSort, Gy_UserWareHouse, Gy_UserDepartment and Gy_UserFunction are
				// cleared first, and the Gy_User row is removed last.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//刪除UserMaterialSort
				sSQLCommandText = "DELETE FROM Gy_UserMaterialSort WHERE (UserCode = {'UserCode'})";
				// Only the Gy_UserRole and Gy_User deletes carry the <> 'Admin' condition, so for
				// the code Admin this statement and the three after it still remove rows.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
				
				//刪除UserWareHouse
				sSQLCommandText = "DELETE FROM Gy_UserWareHouse WHERE (UserCode = {'UserCode'})";
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//刪除UserDepartment
				sSQLCommandText = "DELETE FROM Gy_UserDepartment WHERE (UserCode = {'UserCode'})";
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//刪除UserFunction
				sSQLCommandText = "DELETE FROM Gy_UserFunction WHERE (UserCode = {'UserCode'})";
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
			
				//刪除UserInfo
				sSQLCommandText = "DELETE FROM Gy_User WHERE (UserCode = {'UserCode'} and UserCode <> 'Admin')";
				// With the 'Admin' condition, this statement matches no row when the code is
				// Admin.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInOperation,dtInParameter);
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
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
		/// Absent columns, null, DBNull, booleans and numeric types return at once. Other values
		/// must parse as an invariant-culture decimal, or a FormatException carrying the column
		/// name is thrown.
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
