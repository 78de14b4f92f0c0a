/*
 * Builds SQL command batches for the daily charge bill stored in Rp_DayChargeBill and read through
 * the Rp_V_DayCharge view, then runs them through the data-access layer. Every public method reads
 * the connection string from the first row of the "InOperation" table and wraps it in a
 * DataAccessParameter. It then appends rows to that parameter's "DataAccessSub" table, each row
 * holding one CommandText and sometimes a name for the result table, and hands the whole set to
 * AccessSqlCommand.Execute, whose result becomes the method's bool. Brace placeholders such as
 * {DayChargeBillID} or {'Remark'} are filled by ReplaceSqlCommandText.RowReplace or ColReplace
 * from InOperation plus a condition table or a data row. Any exception is turned into a new
 * DataSet carrying an exception table and a false result.
 */
using System;
using System.Data;

namespace VelveDex.BusinessRules.Rp
{
	///<summary>
	///付款预算登记表业务逻辑类。
	///</summary>
	public class Rp_DayCharge
	{
		#region 构造函数。
		/// <summary>
		/// The class keeps no fields, so one instance can serve any number of calls; each method
		/// builds its own DataAccessParameter from scratch.
		/// </summary>
		public Rp_DayCharge(){}
		#endregion
		#region 业务处理方法。
		/// <summary>
		/// 根据条件查询操作流水（借据）。
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				// The caller must supply an "InOperation" table with at least one row, because the
				// connection string is read from Rows[0]; a missing table or empty table throws
				// and lands in the catch below.
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				String CommandText;
				DataRow DataAccessSubRow;
				// The DataAccessParameter is built from the connection string and InOperation; its
				// "DataAccessSub" table collects one row per statement, and the statements are
				// handed to Execute in the order the rows were added.
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];
				//获取查询条件；
				string ConditionstrWhere=VelveDex.BR.Common.CreateQueryConditionString.Create(QueryConditionTable);
				//以下设置查询语句，此为最简单的直接将数据表中的数据返回；
				CommandText="SELECT * FROM Rp_V_DayCharge WHERE (1=1) ";
				// When QueryCondition yields no condition text, the query stays "WHERE (1=1)" and
				// returns every row of the view; the constant 1=1 lets a condition be appended
				// with a plain " AND " either way.
				if(ConditionstrWhere!="")
				{
					CommandText+=" AND "+ConditionstrWhere;
				}
				CommandText+=" ORDER BY DayChargeBillID ";
				// RowReplace is given null for the condition table, so only placeholders that
				// InOperation can fill are replaced here; the WHERE text has already been built by
				// CreateQueryConditionString.
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,null);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				// The rows come back in OutDataSet under the table name "ReturnTable", ordered by
				// DayChargeBillID.
				DataAccessSubRow["ReturnDataTableName"]="ReturnTable";
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				///开始执行其他查询或处理
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				// OutDataSet is an out parameter, so the catch must assign it; a fresh DataSet
				// carries the exception text to the caller.
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		/// 根据指定值查询单笔操做流水。
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];
				// {DayChargeBillID} is filled by RowReplace from the QueryCondition table, so the
				// caller passes the bill ID there rather than in a data row.
				CommandText="SELECT * FROM Rp_V_DayCharge WHERE DayChargeBillID={DayChargeBillID}";
				///此处以赋值。
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryConditionTable);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				// The result is named "BillMainDataTable", the same name InsertOperation and
				// UpdateOperation expect as input, so a loaded bill can be edited and sent back.
				DataAccessSubRow["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				///开始执行其他查询或处理
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					// A successful query that finds no row is still reported as false: the message
					// is added to OutDataSet alongside the empty BillMainDataTable.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
					{
						return true;
					}
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		///新增一笔操作流水。
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// BillIdCode and BillCode are declared outside the try because they are out arguments
			// of GetBillIdCode and are used again after the batch runs.
			string BillIdCode,BillCode;
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				//输入数据集；
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				//银行额度表
				DataTable BankInfoTable=InDataSet.Tables["BankInfo"];
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Setting ISTransactionOption to 1 asks the executor to treat the batch as a
				// transaction, so the temp table, bill row, stored procedure call and code
				// write-back are executed as one unit.
				DataAccessDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];

				// A local "#" temp table is visible only to the SQL Server session that creates
				// it, so it must be created in this same batch, ahead of the inserts that fill it
				// and the Rp_Sp_DayChargeAction call that follows.
				CommandText = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);

				// One insert is queued per BankInfo row; with an empty BankInfo table the temp
				// table is created but stays empty.
				for(int i=0;i<BankInfoTable.Rows.Count;i++)
				{
					CommandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					// ColReplace fills {'BankCode'} and {TradeMoney} from the current BankInfo
					// row, so each statement carries one bank's values.
					CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BankInfoTable.Rows[i]);
					DataAccessSubRow=DataAccessSubTable.NewRow();
					DataAccessSubRow["CommandText"]=CommandText;
					DataAccessSubTable.Rows.Add(DataAccessSubRow);
				}

				//插入单据主表;
				#region 插入单据主表;
				CommandText="INSERT INTO Rp_DayChargeBill (DayChargeBillID,DayChargeBillCode,BillDate,KjYear,Period,ChargeSortCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate) VALUES ({DayChargeBillID},{'DayChargeBillCode'},{'BillDate'},{KjYear},{Period},{'ChargeSortCode'},{'PersonCode'},{'Remark'},{'Maker'},{'MakeDate'},{'Checker'},{'CheckDate'}) ";
				string BillDate=BillMainDataTable.Rows[0]["BillDate"].ToString();
				// The bill ID and code come from GetBillIdCode for bill type "1390" and the bill
				// date; if that call fails, the method returns at once with the OutDataSet it
				// produced and nothing has been executed.
				if(!new VelveDex.BR.BusinessRules.GetBillIdCode().ServerExecute(InOperation,"1390",BillDate,"",false,out BillIdCode,out BillCode,out OutDataSet))
				{
					return false;
				}
				// The ID and code are substituted by hand before ColReplace runs, so any
				// DayChargeBillID or DayChargeBillCode values in the input row are ignored for the
				// insert.
				CommandText=CommandText.Replace("{DayChargeBillID}",BillIdCode);
				CommandText=CommandText.Replace("{'DayChargeBillCode'}","'"+BillCode+"'");
				// Remaining fields come from the first BillMainDataTable row only; extra rows are
				// not written.
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				#endregion;

				//生成银行余额
				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},1";
				CommandText=CommandText.Replace("{DayChargeBillID}",BillIdCode);
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);

				//回写单据编码
				#region 回写单据编码;
				CommandText="Exec Gy_Sp_GetIdCode {'DayChargeBillCode'},{'BillDate'},{'ItemCode'},{Option}";
				// The placeholder named for the bill code is filled with the bill type "1390", the
				// same type passed to GetBillIdCode, not with the generated bill code.
				CommandText=CommandText.Replace("{'DayChargeBillCode'}","'1390'");
				// Single quotes in the date are doubled so a value such as O'x becomes 'O''x' and
				// stays one SQL string literal.
				CommandText=CommandText.Replace("{'BillDate'}","'"+BillDate.Replace("'","''")+"'");
				CommandText=CommandText.Replace("{'ItemCode'}","''");
				CommandText=CommandText.Replace("{Option}","1");
				// ColReplace with a null row fills only what InOperation can supply, since every
				// bill-specific placeholder has already been replaced.
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,null);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				#endregion;

				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				///开始执行其他查询或处理
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					//将单据编码返回到输出表中；
					try
					{
						// The generated ID and code are returned in a one-row "BillIdCode" table
						// so the caller learns the keys of the new bill.
						DataTable BillIdCodeTable=new DataTable("BillIdCode");
						BillIdCodeTable.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						BillIdCodeTable.Columns.Add("BillCode",System.Type.GetType("System.String"));
						DataRow BillIdCodeRow=BillIdCodeTable.NewRow();
						// int.Parse throws if BillIdCode is not an integer; the empty catch below
						// then drops the BillIdCode table, but the method still returns true
						// because the batch has already run.
						BillIdCodeRow["BillId"]=int.Parse(BillIdCode);
						BillIdCodeRow["BillCode"]=BillCode;
						BillIdCodeTable.Rows.Add(BillIdCodeRow);
						OutDataSet.Tables.Add(BillIdCodeTable);
					}
					catch{}
					return true;
				}
				else
				{
					return false;
				}
				
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		/// <summary>
		///更新一笔操作流水
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				//输入数据集；
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				DataTable BankInfoTable=InDataSet.Tables["BankInfo"];
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Update also runs as one transaction, so the action-2 call and the re-written
				// bill row are applied together.
				DataAccessDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];

				//批量调整银行余额；
				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},2,null,null";
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);


				// The temp table is recreated for this batch's own session, after the action-2
				// call and before the bank rows that fill it.
				CommandText = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);

				for(int i=0;i<BankInfoTable.Rows.Count;i++)
				{
					CommandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BankInfoTable.Rows[i]);
					DataAccessSubRow=DataAccessSubTable.NewRow();
					DataAccessSubRow["CommandText"]=CommandText;
					DataAccessSubTable.Rows.Add(DataAccessSubRow);
				}
				//修改单据主表;
				#region 修改单据主表;
				CommandText="INSERT INTO Rp_DayChargeBill (DayChargeBillID,DayChargeBillCode,BillDate,KjYear,Period,ChargeSortCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate) VALUES ({DayChargeBillID},{'DayChargeBillCode'},{'BillDate'},{KjYear},{Period},{'ChargeSortCode'},{'PersonCode'},{'Remark'},{'Maker'},{'MakeDate'},{'Checker'},{'CheckDate'}) ";
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				#endregion;

				//生成银行余额
				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},1";
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);

		
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				///开始执行其他查询或处理
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		/// <summary>
		///删除一笔操作流水
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Delete is one stored procedure call with action code 2, run with the transaction
				// flag set; the bill ID is taken from QueryCondition by RowReplace.
				DataAccessDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];

				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},2";
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryConditionTable);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		///审核一笔操作流水
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//将审核置为是；
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Unlike insert, update and delete, the check batch leaves ISTransactionOption as
				// DataAccessParameter set it, since it holds a single statement.
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];

				// Action code 3 takes the checker and check date as extra arguments, both filled
				// from QueryCondition together with the bill ID.
				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},3,{'Checker'},{'CheckDate'}";
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryConditionTable);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		///弃审一笔操作流水
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//将审核置为否；
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataTable DataAccessSubTable;
				string CommandText;
				DataRow DataAccessSubRow;
				VelveDex.BR.Common.DataAccessParameter DataAccessDataSet=new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccessSubTable=DataAccessDataSet.Tables["DataAccessSub"];

				// Action code 4 takes only the bill ID; no checker or date is passed when a check
				// is withdrawn.
				CommandText="Exec Rp_Sp_DayChargeAction {DayChargeBillID},4";
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				CommandText=VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryConditionTable);
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubTable.Rows.Add(DataAccessSubRow);
				VelveDex.DA.AccessSqlCommand accessSqlCommand=new VelveDex.DA.AccessSqlCommand(DataAccessDataSet);
				// The bool returned here comes straight from Execute, and OutDataSet is whatever
				// the executor produced for the call.
				if(accessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		#endregion;

	}
}
