/*
 * Builds SQL command batches for the Rp_CloseBill gathering bill and runs them through the data
 * access layer. Each public method takes the connection string from the first row of the
 * "InOperation" table and wraps it in a DataAccessParameter. It then appends rows to that
 * parameter's "DataAccessSub" table, one per command text, and passes the whole set to
 * AccessSqlCommand.Execute. ReplaceSqlCommandText fills brace placeholders such as {CloseBillID}
 * or {'BillDate'} from the input tables. On an exception, each method returns false with a new
 * DataSet holding an exception table. Insert and update fill the temporary table #Rp_BankInfo
 * before Rp_Sp_GatheringAction runs with action code 1.
 */
#region 引用命名空间
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;
using VelveDex.BR.Common;
#endregion

namespace VelveDex.BusinessRules.Rp
{
    
	/// <summary>
	/// Holds no fields, so each method depends only on its input DataSet and shares no state
	/// between calls.
	/// </summary>
	public class Rp_Gathering
	{
        /// <summary>
		/// 构造函数
		/// </summary>
		public Rp_Gathering()
		{
		}
		
		/// <summary>
		/// 获取查询条件操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{				
				// InOperation must have at least one row; if it has none, the Rows[0] access
				// throws and the catch block reports the failure.
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = 	InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				// The parameter set is built from the same InOperation table, and the commands
				// added below are queued in its DataAccessSub table.
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];

				DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
				
				// An empty condition string means no filter. For example, with no conditions the
				// text becomes "SELECT * FROM Rp_V_Gathering  ORDER BY CloseBillID".
				string sCondition = CreateQueryConditionString.Create(QueryConditionDataTable);

				string sqlQuery = @"SELECT * FROM Rp_V_Gathering ";
				if (sCondition != "")
				{
					sqlQuery = sqlQuery + @" WHERE " + sCondition;
				}

			    sqlQuery = sqlQuery + @" ORDER BY CloseBillID ";	
				// The second table is null, so only values from InOperation can fill any
				// placeholder left in the text.
				sqlQuery = ReplaceSqlCommandText.RowReplace(sqlQuery,InOperationTable,null);

				DataRow item;
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;
				// The query result comes back in OutDataSet under this table name.
				item["ReturnDataTableName"] = @"ReturnTable";
				DataAccessSubTable.Rows.Add(item);    
				
				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
					return true;
				return false;					
					
			}
			catch(Exception ex)
			{
				// OutDataSet is an out parameter, so it must be assigned here before returning;
				// the full exception text goes into the exception table.
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}

		/// <summary>
		/// 查询单一单据
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = 	InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];

				// {CloseBillID} is filled by RowReplace from the QueryCondition table, together
				// with InOperation.
				string sqlQuery = @"SELECT * FROM Rp_V_Gathering WHERE CloseBillID={CloseBillID}";

				DataTable Condition = InDataSet.Tables["QueryCondition"];		
				sqlQuery = ReplaceSqlCommandText.RowReplace(sqlQuery,InOperationTable,Condition);
	
				DataRow item;
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;
				item["ReturnDataTableName"] = @"BillMainDataTable";
				DataAccessSubTable.Rows.Add(item);             

				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
				{
			        // An empty result is treated as a failure, with a message that the bill
			        // doesn't exist and may have been deleted by another user.
			        if(OutDataSet.Tables["BillMainDataTable"].Rows.Count ==0)
					{ 
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					return true;	
				}
				return false;					
					
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}    
        
		/// <summary>
		/// 插入操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				string sBillId ="";
				string sBillCode="";

				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				// Insert, update and delete set ISTransactionOption to 1 on the main parameter
				// row. Queries, check and uncheck leave it unchanged.
				DATASET.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;	
	
				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];
			
				string sqlQuery;
				DataRow item;

				DataTable BillMainDataTable =InDataSet.Tables["BillMainDataTable"];
				DataTable BankInfoDataTable = InDataSet.Tables["BankInfo"];

				// The temporary table is queued ahead of its own inserts. If BankInfo has no rows,
				// the table is created but stays empty.
				sqlQuery = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;
			    DataAccessSubTable.Rows.Add(item);				
				for(int i=0;i<BankInfoDataTable.Rows.Count;i++)
				{
					// BankCode is quoted and TradeMoney is not, so ColReplace writes the amount as
					// a bare number taken from each BankInfo row.
					sqlQuery = @"Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BankInfoDataTable.Rows[i]);
				
					item =DataAccessSubTable.NewRow();
					item["CommandText"] = sqlQuery;
					DataAccessSubTable.Rows.Add(item);    				
				}

				// The bill type is the literal '1351'. CloseBillID and CloseBillCode are replaced
				// by hand below; every other placeholder comes from the first row of
				// BillMainDataTable.
				sqlQuery = @"INSERT INTO Rp_CloseBill (CloseBillID,CloseBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,Remark,InOutMainID, NeedBillID, Maker,MakeDate) " +
							@" VALUES ({CloseBillID},{'CloseBillCode'},'1351',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'Remark'},{InOutMainID},{NeedBillID},{'Maker'},{'MakeDate'}) ";
				
				string sBillDate = BillMainDataTable.Rows[0]["BillDate"].ToString();
				// Gets a new id and code for bill type "1351" on the given bill date before
				// anything is queued. If this fails, its OutDataSet is returned together with
				// false.
				if(!new GetBillIdCode().ServerExecute(InOperationTable,"1351",sBillDate,"",false,out sBillId,out sBillCode,out OutDataSet))
					return false;

                // The generated id and code are replaced before ColReplace runs, so the row's own
                // values can no longer fill those two placeholders.
                sqlQuery = sqlQuery.Replace(@"{CloseBillID}",sBillId);
				sqlQuery = sqlQuery.Replace(@"{'CloseBillCode'}",@"'" + sBillCode + @"'");
                sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BillMainDataTable.Rows[0]);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

                // Action code 1 is queued after the Rp_CloseBill insert, and the same generated id
                // is passed to the procedure.
                sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},1";
				sqlQuery = sqlQuery.Replace(@"{CloseBillID}",sBillId);
				sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BillMainDataTable.Rows[0]);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);                

				// Gy_Sp_GetIdCode is called for bill type '1351' on the same bill date with an
				// empty item code and option 1. It is queued last in the batch.
				sqlQuery = @"Exec Gy_Sp_GetIdCode {'CloseBillCode'},{'BillDate'},{'ItemCode'},{Option}";

				sqlQuery = sqlQuery.Replace(@"{'CloseBillCode'}",@"'"+"1351"+@"'");
				sqlQuery = sqlQuery.Replace(@"{'BillDate'}",@"'"+sBillDate+@"'");
				sqlQuery = sqlQuery.Replace(@"{'ItemCode'}",@"''");
				sqlQuery = sqlQuery.Replace(@"{Option}",@"1");
				sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,null);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);
						
				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				// Only a successful batch reaches the code that returns the generated id and code
				// to the caller.
				if(DataAccess.Execute(out OutDataSet))
				{
					// Any error while building the BillIdCode table is swallowed, and the method
					// still returns true, because the batch has already succeeded.
					try		
					{
						DataTable BillIdCodeTable = new DataTable("BillIdCode");
						BillIdCodeTable.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						BillIdCodeTable.Columns.Add("BillCode",System.Type.GetType("System.String"));
						DataRow dr = BillIdCodeTable.NewRow();
						// int.Parse throws if the generated id is not numeric; the empty catch
						// below absorbs that.
						dr["BillId"] =int.Parse(sBillId);
						dr["BillCode"] = sBillCode;

						BillIdCodeTable.Rows.Add(dr);
						OutDataSet.Tables.Add(BillIdCodeTable);
					}
					catch
					{
					}
					return true;
				}
				return false;
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}

		/// <summary>
		/// 更新操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				DATASET.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];
			
				string sqlQuery;
				DataRow item;

				DataTable BillMainDataTable =InDataSet.Tables["BillMainDataTable"];
				DataTable BankInfoDataTable = InDataSet.Tables["BankInfo"];

				// An update queues action code 2 first, the same code the delete path uses. It
				// then rebuilds the bank table, reinserts the bill row and runs action code 1.
				// This call passes two extra null arguments that the delete call omits.
				sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},2,null,null";
				sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BillMainDataTable.Rows[0]);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

				sqlQuery = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;
			    DataAccessSubTable.Rows.Add(item);				
				for(int i=0;i<BankInfoDataTable.Rows.Count;i++)
				{
					sqlQuery = @"Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BankInfoDataTable.Rows[i]);
				
					item =DataAccessSubTable.NewRow();
					item["CommandText"] = sqlQuery;
					DataAccessSubTable.Rows.Add(item);    				
				}

				sqlQuery = @"INSERT INTO Rp_CloseBill (CloseBillID,CloseBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,Remark,InOutMainID, NeedBillID, Maker,MakeDate) " +
							@" VALUES ({CloseBillID},{'CloseBillCode'},'1351',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'Remark'},{InOutMainID},{NeedBillID},{'Maker'},{'MakeDate'}) ";
				
				// No id is generated here, so CloseBillID, CloseBillCode and every other value
				// come from the first row of BillMainDataTable, keeping the existing id and code.
				sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BillMainDataTable.Rows[0]);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

				// Action code 1 runs after the reinsert, the same way as in the insert path.
				sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},1";
				sqlQuery = ReplaceSqlCommandText.ColReplace(sqlQuery,InOperationTable,BillMainDataTable.Rows[0]);

				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);                

				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
					return true;
				return false;					
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}

		/// <summary>
		/// 删除操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				DATASET.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;	
	
				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];
			
				// Delete queues a single action code 2 call under the transaction flag, with the
				// bill id taken from QueryCondition through RowReplace.
				string sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},2";
		
				DataTable QueryCondition =InDataSet.Tables["QueryCondition"];
				sqlQuery = ReplaceSqlCommandText.RowReplace(sqlQuery,InOperationTable,QueryCondition );

				DataRow item;
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
					return true;
				return false;					
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}
		
		/// <summary>
		/// 审核操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);
	
				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];
			
				// Action code 3 also takes the checker and check date, both filled from
				// QueryCondition or InOperation.
				string sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},3,{'Checker'},{'CheckDate'}";

				DataTable QueryCondition =InDataSet.Tables["QueryCondition"];
				sqlQuery = ReplaceSqlCommandText.RowReplace(sqlQuery,InOperationTable,QueryCondition );
				DataRow item;
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
					return true;
				return false;					
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}

		/// <summary>
		/// 反审核操作
		/// </summary>
		/// <param name="InDataSet">输入DataSet</param>
		/// <param name="OutDataSet">返回DataSet</param>
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				string sConnectString = InOperationTable.Rows[0]["ConnectionString"].ToString();
				
				DataAccessParameter DATASET = new DataAccessParameter(sConnectString,InDataSet.Tables["InOperation"]);

				DataTable DataAccessSubTable = DATASET.Tables["DataAccessSub"];
			
				// Action code 4 takes only the bill id, and like check it runs without setting the
				// transaction flag.
				string sqlQuery = @"Exec Rp_Sp_GatheringAction {CloseBillID},4";
                
				DataTable QueryCondition =InDataSet.Tables["QueryCondition"];
				sqlQuery = ReplaceSqlCommandText.RowReplace(sqlQuery,InOperationTable,QueryCondition );
				DataRow item;
				item =DataAccessSubTable.NewRow();
				item["CommandText"] = sqlQuery;				
				DataAccessSubTable.Rows.Add(item);

				AccessSqlCommand DataAccess = new AccessSqlCommand(DATASET);
				if(DataAccess.Execute(out OutDataSet))
					return true;
				return false;					
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;	
			}
		}
      
	}
}
