/*
 * Builds batches of SQL text for stock-in transfer bills and hands them to the data-access layer.
 * Each public method reads the connection string from the first row of the InOperation table and
 * wraps that same table in a DataAccessParameter. It then appends one row per statement to the
 * parameter's DataAccessSub table and runs the batch through AccessSqlCommand.Execute. Query
 * methods tag every SELECT with a ReturnDataTableName so results land in OutDataSet as
 * BaseSetDataTable, BillMainDataTable or BillSubDataTable; the audit methods leave that column
 * unset. The class has no fields, so calls share no state, and any exception is returned as false
 * with an exception table in OutDataSet.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Rp_StockInTransfer 类的执行方法
	/// </summary>
	public class Rp_StockInTransfer
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Any exception from here on, including a missing input table or an empty InOperation
			// table, becomes a false result in the catch block rather than being thrown to the
			// caller.
			try
			{				
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				// Only the first row of InOperation is read; an empty table raises an index error
				// that ends in the catch block.
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				// The same InOperation table is given to the data-access parameter object, whose
				// DataAccessSub table then collects the statements to run, one row each, in the
				// order they are added.
				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//条件
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// The condition table is turned into a WHERE fragment; an empty string means the
				// user set no extra filter.
				string strConditionOnWhere = CreateQueryConditionString.Create(dtQueryCondition);

				// Rows are first limited to the warehouses returned by Gy_Fn_GetUserWareHouse for
				// @UserCode, so the user's own conditions can only narrow that set, never widen
				// it.
				string strText = "SELECT * FROM Rp_V_StockInTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				// The AND is added only when there is a fragment, so an empty condition table
				// still leaves a valid query instead of one ending in a bare AND.
				if(strConditionOnWhere != "")
				{
					strText = strText + " AND " +strConditionOnWhere;
				}				
				// ORDER BY must come after the conditions for the SQL to be valid; for example,
				// fragment X gives "...(@UserCode)) AND X ORDER BY InOutMainID,InOutSubID".
				strText = strText + " ORDER BY InOutMainID,InOutSubID ";
				

				// RowReplace gets no condition table here, so only values from InOperation can
				// fill placeholders in this statement.
				strText = ReplaceSqlCommandText.RowReplace(strText,dtOperateInfo, null);
				
				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				// The rows of this SELECT come back in OutDataSet under the table name
				// BaseSetDataTable.
				drDataAccessSub["ReturnDataTableName"] = "BaseSetDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				// Execute's result is passed straight back; on false, OutDataSet holds whatever
				// Execute produced.
				if(DataAccessor.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				// A fresh DataSet is needed because the out parameter must be assigned on every
				// path; it carries only the text from e.ToString().
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}

		}
		
		//快速查询单个单据不包括子表信息
		public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// The bill id comes from the QueryCondition table; RowReplace fills {InOutMainID}
				// from it together with InOperation.
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) "; 
				// This fetches the same QueryCondition table again, so the detail statement is
				// filled with the same bill id as the main one.
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// Detail lines come from the table-valued function Kf_Fn_GetInOutSumSub rather
				// than from the sub view used by the detail queries.
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					// A bill with no main row counts as a failure even though Execute succeeded.
					// The message says the bill does not exist and may have been deleted by
					// another user; it is added alongside the query results already in OutDataSet.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//财务审核菜单
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
			
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				// Only the two audit methods set this flag on the first DataAccessMain row, before
				// any statement is queued; the query and abandon methods leave it unset.
				daDataAccess.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];
			
				string strText;
				// Only the first row of BillMainDataTable is used, both for the header update and
				// for the procedure call; an empty table throws and ends in the catch block.
				DataTable dtBillMain = InDataSet.Tables["BillMainDataTable"];
				// BankInfo must be present even when there are no bank items, since its row count
				// drives the insert loop below.
				DataTable dtBankInfo = InDataSet.Tables["BankInfo"];

				//主表
				strText = "UPDATE Gy_InOutMain SET PurMode={'PurMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
				// ColReplace fills each {Name} or {'Name'} placeholder from the matching column of
				// the single row it is given.
				strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillMain.Rows[0]);
		
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//帐套和结算精度	
				string strValue = "4";

				// Money results are rounded to 4 places unless the optional Gy_Information table
				// carries a Gy_MoneyDecimalDigits entry; a DataSet without that table, or without
				// both needed columns, keeps the default.
				if (InDataSet.Tables.Contains("Gy_Information"))//因老版本不兼容(没有Gy_Information)，调整一下判断结构
				{
					DataTable dtGy_Information = InDataSet.Tables["Gy_Information"].Copy();
					if (dtGy_Information.Columns.Contains("ItemCode") && dtGy_Information.Columns.Contains("ItemValue"))
					{
						foreach (DataRow dr in dtGy_Information.Rows)
						{
							// Only the first row whose trimmed ItemCode matches is used. The loop
							// stops there whether or not its value parses, so ItemValue "abc"
							// keeps 4 and a later matching row is never read.
							if (dr["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits")
							{
								int intDigits;
								// Only text that parses as an int replaces the default, so the
								// value spliced into the SQL below is always an integer; for
								// example, " 2 " becomes "2".
								if (int.TryParse(dr["ItemValue"].ToString().Trim(), out intDigits))
								{
									strValue = intDigits.ToString();
								}
								break;
							}
						}
					}
				}
				//细表
				DataTable dtBillSub = InDataSet.Tables["BillSubDataTable"];				
				// Each sub row produces one UPDATE; an empty BillSubDataTable queues none and goes
				// straight on to the bank items.
				for(int i=0; i<dtBillSub.Rows.Count; i++)
				{
					// Money is recomputed in SQL from the stored InQuantity and the posted price,
					// rounded to the chosen digits: FactPrice 1.2345 with InQuantity 10 and 2
					// digits gives Round(12.345, 2) = 12.35. The match is by MaterialCode through
					// Gy_Material, so every line of the bill with that material gets the same
					// price and rate.
					strText = "UPDATE Gy_InOutSub SET InMoney=Round({FactPrice} * A.InQuantity,"+strValue+") , FactPrice={FactPrice}, InReProfitRate={InReProfitRate}, InReProfit=Round({InReProfitRate} * A.InQuantity,"+strValue+") FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ";
					strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillSub.Rows[i]);
					
					drDataAccessSub = dtDataAccessSub.NewRow();					
					drDataAccessSub["CommandText"] = strText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}
				
				//银行项目
				strText = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				// The temporary table is queued before any insert and before the procedure call. A
				// # table belongs to the session that created it, so only statements run on that
				// same connection can see its rows.
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
				// One insert is queued per BankInfo row; with no rows the table is still created,
				// just empty.
				for(int i=0; i<dtBankInfo.Rows.Count; i++)
				{
					strText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBankInfo.Rows[i]);
					
					drDataAccessSub = dtDataAccessSub.NewRow();					
					drDataAccessSub["CommandText"] = strText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}
				
				//审核存储过程
				strText = "Exec Kf_Sp_StockInAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
				// The procedure call is queued last, with action code 5 and the checker and check
				// date taken from the bill's main row, after the header, detail and bank
				// statements above.
				strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillMain.Rows[0]);
				
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
	
				//执行
				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				// As in every method here, the exception text is the only content of the returned
				// DataSet.
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}

		}

		//反财务审核菜单
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
			
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];
				
				//审核存储过程
				string strText = "Exec Kf_Sp_StockInAction {InOutMainID},6";
				// Action code 6 is passed with only the bill id, taken from QueryCondition rather
				// than BillMainDataTable. Unlike the audit, no checker, date or bank data is sent,
				// and the transaction flag is not set.
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);
				
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
	
				//执行
				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}

		}

		//A档快速查询(取得单个单据包括子表信息)
		public bool DetailQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM Rp_V_StockInTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID "; 
				// Detail lines come from the view Rp_V_StockInTransferSub ordered by InOutSubID,
				// one row per stored line, instead of the function result used by
				// QueryOneOperation.
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					// The check for a missing main row is the same as in QueryOneOperation.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//A档财务审核菜单
		public bool DetailCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
			
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				// As in CheckOperation, this flag is set on the first DataAccessMain row before
				// anything is queued.
				daDataAccess.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];
			
				string strText;
				DataTable dtBillMain = InDataSet.Tables["BillMainDataTable"];
				DataTable dtBankInfo = InDataSet.Tables["BankInfo"];

				//主表
				strText = "UPDATE Gy_InOutMain SET PurMode={'PurMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
				strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillMain.Rows[0]);
		
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				DataTable dtBillSub = InDataSet.Tables["BillSubDataTable"];				
				// Unlike CheckOperation, there is no rounding step and no Gy_Information lookup:
				// InMoney and InReProfit are written exactly as the client sent them, line by
				// line.
				for(int i=0; i<dtBillSub.Rows.Count; i++)
				{
					// Each line is matched by InOutSubID within the bill, so one sub row updates
					// exactly one detail line, and RemarkSub is saved as well.
					strText = "UPDATE Gy_InOutSub SET InMoney={InMoney}, FactPrice={FactPrice}, InReProfitRate={InReProfitRate}, InReProfit={InReProfit}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ";
					strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillSub.Rows[i]);
					
					drDataAccessSub = dtDataAccessSub.NewRow();					
					drDataAccessSub["CommandText"] = strText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}
				
				//银行项目
				strText = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				// The bank temp table and its inserts are queued in the same order as in
				// CheckOperation and must stay ahead of the procedure call below.
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
				for(int i=0; i<dtBankInfo.Rows.Count; i++)
				{
					strText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBankInfo.Rows[i]);
					
					drDataAccessSub = dtDataAccessSub.NewRow();					
					drDataAccessSub["CommandText"] = strText;
					dtDataAccessSub.Rows.Add(drDataAccessSub);
				}
				
				//审核存储过程
				strText = "Exec Kf_Sp_StockInAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
				// Action code 5 again, filled from the first main row as in the summary audit.
				strText = ReplaceSqlCommandText.ColReplace(strText, dtOperateInfo, dtBillMain.Rows[0]);
				
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
	
				//执行
				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//A档反财务审核菜单
		public bool DetailAbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];
				
				//审核存储过程
				string strText = "Exec Kf_Sp_StockInAction {InOutMainID},6";
				// This builds the same statement as AbandonCheckOperation, so the detail and
				// summary screens undo the audit the same way.
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);
				
				drDataAccessSub = dtDataAccessSub.NewRow();					
				drDataAccessSub["CommandText"] = strText;
				dtDataAccessSub.Rows.Add(drDataAccessSub);
	
				//执行
				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}
        
		//查询A档合计1单据不包括子表信息
		public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) "; 
				// The three collect queries differ only in the function that fills
				// BillSubDataTable: Kf_Fn_GetInOutCollectMaterial here, then the Quantity and
				// Money variants in the next two methods.
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//查询A档合计2单据不包括子表信息
		public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) "; 
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// The main query is the same as in QueryCollect1Operation; only the detail
				// function differs.
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//查询A档合计3单据不包括子表信息
		public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) "; 
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// Kf_Fn_GetInOutCollectMoney receives the same bill id that was filled into the
				// main query above.
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					// Like the other single-bill queries, a missing header is reported as a
					// failure with the deleted-bill message.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}

		//报表预览
		public bool ReportQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable dtOperateInfo = InDataSet.Tables["InOperation"];								
				string strConn = dtOperateInfo.Rows[0]["ConnectionString"].ToString();
		
				DataTable dtDataAccessSub;
				DataRow drDataAccessSub;

				DataAccessParameter daDataAccess = new DataAccessParameter(strConn, InDataSet.Tables["InOperation"]);
				dtDataAccessSub = daDataAccess.Tables["DataAccessSub"];

				//主表
				string strText = "SELECT * FROM Rp_V_StockInTransferQueryMain WHERE InOutMainID={InOutMainID}";			
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// The header comes from Rp_V_StockInTransferQueryMain instead of the main view
				// used by the other queries, while the detail view and its ordering match
				// DetailQueryOneOperation.
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();			
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				//细表
				strText = "SELECT * FROM Rp_V_StockInTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID "; 
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, dtQueryCondition);

				drDataAccessSub = dtDataAccessSub.NewRow();				
				drDataAccessSub["CommandText"] = strText;
				drDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				AccessSqlCommand DataAccessor = new AccessSqlCommand(daDataAccess);
			
				if(DataAccessor.Execute(out OutDataSet))
				{
					// The result is still false when Execute succeeds but the header view returns
					// nothing for this id.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				// The same catch pattern applies: the out DataSet is replaced, and only the
				// exception text is returned.
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}
	}
}
