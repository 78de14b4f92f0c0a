/*
 * Builds SQL text for bill rows kept in Rp_NeedBill and read back through the Rp_V_Erase view,
 * then runs it through the shared data-access layer. Each public method takes its connection
 * string from the first row of the InOperation table and wraps it in a DataAccessParameter. It
 * then appends one or more command rows to that parameter's DataAccessSub table and hands the
 * whole set to AccessSqlCommand.Execute. Brace placeholders are filled from InOperation plus
 * either a QueryCondition table or the first BillMainDataTable row. Any thrown exception becomes a
 * new DataSet holding an exception table, and the method returns false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Has no fields; every method builds its own parameter set from the incoming DataSet, so one
	/// instance can serve many calls.
	/// </summary>
	public class Rp_Erase
	{
		public Rp_Erase()
		{}

		/// <summary>
		/// Lists bills from Rp_V_Erase, filtered by the QueryCondition table and sorted by
		/// NeedBillID. The result is whatever Execute puts in OutDataSet, under the table name
		/// ReturnTable.
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				string WhereString=CreateQueryConditionString.Create(QueryCondition);
				String CommandText="SELECT * FROM Rp_V_Erase ";
				// An empty condition string leaves the query unfiltered, giving "SELECT * FROM
				// Rp_V_Erase  ORDER BY NeedBillID ".
				if(WhereString!="")
				{
					CommandText+=" WHERE "+WhereString;
				}
				CommandText+=" ORDER BY NeedBillID ";
				// Null is passed as the row source, so only InOperation can supply values for
				// placeholders still left in the text.
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,null);			
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubRow["ReturnDataTableName"]="ReturnTable";
				DataAccessSub.Rows.Add(DataAccessSubRow);
				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}	
			}
			catch(Exception exc)
			{
				// The out parameter must be assigned on every path, so a fresh DataSet carries the
				// exception text, including its stack trace, back to the caller.
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Loads one bill, chosen by the NeedBillID in QueryCondition, into BillMainDataTable. An
		/// empty result counts as failure even though the SQL itself ran.
		/// </summary>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				// The {NeedBillID} token has no quotes around it, so the value RowReplace supplies
				// lands in the SQL as a bare number.
				string CommandText="SELECT * FROM Rp_V_Erase WHERE NeedBillID={NeedBillID}";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);	
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubRow["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSub.Rows.Add(DataAccessSubRow);	
				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					// Zero rows means the id matched nothing. A message saying the bill no longer
					// exists is added to the same OutDataSet, and false is returned.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					return true;
				}
				else
				{
					return false;
				}	
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Creates a bill. It first obtains a new id and code, then queues three commands under the
		/// transaction flag: the insert, Rp_Sp_EraseAction with mode 1 for the new id, and
		/// Gy_Sp_GetIdCode with option 1. On success it adds a BillIdCode table so the caller
		/// learns the id and code.
		/// </summary>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region 获取参数

				DataTable InOperation=InDataSet.Tables["InOperation"];
				String ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// ISTransactionOption is set to 1 on the DataAccessMain row, the same flag the
				// update and delete paths set before queuing their commands.
				OutDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				
				#endregion

				#region 生成从表

				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				string CommandText="";
				// Tokens written as {'Name'} stand for text values and end up wrapped in single
				// quotes, while {Name} tokens go in bare. The BillCode column is written as the
				// literal '1345', the same value later passed to GetBillIdCode.
				CommandText="INSERT INTO Rp_NeedBill (NeedBillID,NeedBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,EraseType,EraseMoney,Remark,Maker,MakeDate) VALUES ({NeedBillID},{'NeedBillCode'},'1345',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'EraseType'},{EraseMoney},{'Remark'},{'Maker'},{'MakeDate'}) ";
				GetBillIdCode GetBillIdCode=new GetBillIdCode();
				string BillId;
				string BillCode;
				string BillDate=BillMainDataTable.Rows[0]["BillDate"].ToString();
				// The id and code must exist before the SQL is finished, since both are
				// substituted into it. If this call fails, the method returns false with whatever
				// OutDataSet ServerExecute produced.
				bool ReuslutValue=GetBillIdCode.ServerExecute(InOperation,"1345",BillDate,"",false,out BillId,out BillCode,out OutDataSet);
				if(!ReuslutValue)
				{
					return false;
				}
				// These two tokens are replaced by hand before ColReplace runs, so the generated
				// values win over anything in the row. For example, BillId "57" and BillCode "A01"
				// give VALUES (57,'A01','1345',...).
				CommandText=CommandText.Replace("{NeedBillID}",BillId);
				CommandText=CommandText.Replace("{'NeedBillCode'}","'"+BillCode+"'");
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);

				// The action procedure receives the same generated id, so it works on the row the
				// insert creates.
				CommandText="Exec Rp_Sp_EraseAction {NeedBillID},1";
				CommandText=CommandText.Replace("{NeedBillID}",BillId);
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
	
				CommandText="Exec Gy_Sp_GetIdCode {'NeedBillCode'},{'BillDate'},{'ItemCode'},{Option}";
				// The first argument is the literal 1345 in quotes, not the generated code, giving
				// Exec Gy_Sp_GetIdCode '1345',...
				CommandText=CommandText.Replace("{'NeedBillCode'}","'"+1345+"'");
				// Each single quote in the date is doubled so the value stays inside one SQL
				// literal. ItemCode becomes an empty literal and Option becomes 1.
				CommandText=CommandText.Replace("{'BillDate'}","'"+BillDate.Replace("'","''")+"'");
				CommandText=CommandText.Replace("{'ItemCode'}","''");
				CommandText=CommandText.Replace("{Option}","1");
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,null);
				DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
				#endregion

				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					#region 在out dataset中加入最后的id和code;
					// Any error while building BillIdCode is swallowed, so the method still
					// returns true after the commands have run. Note that int.Parse needs BillId
					// to be numeric text.
					try
					{
						DataTable BillIdCode=new DataTable("BillIdCode");
						BillIdCode.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						BillIdCode.Columns.Add("BillCode",System.Type.GetType("System.String"));
						DataRow DR=BillIdCode.NewRow();
						DR["BillId"]=int.Parse(BillId);
						DR["BillCode"]=BillCode;
						BillIdCode.Rows.Add(DR);
						OutDataSet.Tables.Add(BillIdCode);
					}
					catch
					{
					}
					#endregion 
					return true;
				}
				else
				{
					return false;
				}	
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Rewrites an existing bill under the transaction flag. It queues three commands in order:
		/// Rp_Sp_EraseAction in mode 2 with two null arguments, an insert of the first
		/// BillMainDataTable row, and then mode 1. Unlike the insert path, NeedBillID and
		/// NeedBillCode come from the row itself through ColReplace, so the bill keeps its id.
		/// </summary>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region 生成数据
				DataTable InOperation=InDataSet.Tables["InOperation"];
				String ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				OutDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
			
				string CommandText="";
				
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				CommandText="Exec Rp_Sp_EraseAction {NeedBillID},2,null,null";
				// ColReplace fills {NeedBillID} from the first BillMainDataTable row. The two
				// later commands read the same row, so all three target one id.
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);

				CommandText="INSERT INTO Rp_NeedBill (NeedBillID,NeedBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,EraseType,EraseMoney,Remark,Maker,MakeDate) VALUES ({NeedBillID},{'NeedBillCode'},'1345',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'EraseType'},{EraseMoney},{'Remark'},{'Maker'},{'MakeDate'}) ";
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);

				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				CommandText="Exec Rp_Sp_EraseAction {NeedBillID},1";
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
				#endregion

				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}		
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Queues a single Rp_Sp_EraseAction call in mode 2, taking the NeedBillID from
		/// QueryCondition, with the transaction flag set. The update path calls mode 2 as well but
		/// with two extra null arguments.
		/// </summary>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region 准备数据

				DataTable InOperation=InDataSet.Tables["InOperation"];
				String ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				OutDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				#endregion

				#region 执行存储过程

				string CommandText="Exec Rp_Sp_EraseAction {NeedBillID},2";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
				#endregion
				
				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}	
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Calls Rp_Sp_EraseAction in mode 3, passing the id plus Checker and CheckDate as quoted
		/// text. All three values are filled by RowReplace from QueryCondition and InOperation, and
		/// the transaction flag is left unset.
		/// </summary>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region 生成数据

				DataTable InOperation=InDataSet.Tables["InOperation"];
				String ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				string CommandText="Exec Rp_Sp_EraseAction {NeedBillID},3,{'Checker'},{'CheckDate'}";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
				#endregion

				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}				
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}

		/// <summary>
		/// Calls Rp_Sp_EraseAction in mode 4 with only the NeedBillID from QueryCondition. The
		/// transaction flag is not set, and the result is whatever Execute returns.
		/// </summary>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region 生成数据

				DataTable InOperation=InDataSet.Tables["InOperation"];
				String ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter OutDataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=OutDataAccessParameter.Tables["DataAccessSub"];
				string CommandText="Exec Rp_Sp_EraseAction {NeedBillID},4";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataAccessSubRow=DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSub.Rows.Add(DataAccessSubRow);
				#endregion

				AccessSqlCommand objAccessSqlCommand=new AccessSqlCommand(OutDataAccessParameter);
				if(objAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}			
			}
			catch(Exception exc)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExcep=new AddExceptionTable(OutDataSet,"",exc.ToString());
				return false;
			}
		}
	}
}
