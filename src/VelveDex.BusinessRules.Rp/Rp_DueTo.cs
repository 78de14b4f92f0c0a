/*
 * Builds and runs SQL batches for bills stored in Rp_NeedBill and read back through the Rp_V_DueTo
 * view. Every public method follows the same path: it reads the connection string from the first
 * InOperation row and wraps InOperation in a DataAccessParameter. It then appends command rows
 * (CommandText, plus ReturnDataTableName when results are wanted) to that parameter's
 * DataAccessSub table and passes the whole parameter to AccessSqlCommand.Execute, returning its
 * OutDataSet. Brace placeholders are filled by ReplaceSqlCommandText from InOperation plus either
 * the QueryCondition table or the first BillMainDataTable row. Most bill state changes call
 * Rp_Sp_DueToAction with a numeric action code. Any exception yields false and a fresh DataSet
 * carrying the exception text.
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
	/// Holds no fields, so an instance keeps no state between calls and each method builds its own
	/// DataAccessParameter from scratch.
	/// </summary>
	public class Rp_DueTo
	{
		public Rp_DueTo()
		{
		}

		/// <summary>
		/// Lists bills from Rp_V_DueTo filtered by the QueryCondition table, returning them in a
		/// table named ReturnTable.
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// The same try/catch shape recurs in every method: success or failure from Execute is
			// passed through unchanged, and only exceptions are converted here.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// DataAccessSub is the queue of commands that AccessSqlCommand will run; each
				// method adds its statements as new rows here.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				// This table supplies both the WHERE text here and, in the other methods, the
				// values for brace placeholders such as {NeedBillID}.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];			

				//主条件字符
				string MainStr=CreateQueryConditionString.Create(dtCondition);

				//创建一个空行添加到dtDataAccessSub表中,以便执行后续的方法

				//------可以自己修改的部分----

				//生成一SQL字符串
				string strSql="SELECT * FROM Rp_V_DueTo ";
				// An empty condition string means no filter. For example, with no conditions the
				// SQL is "SELECT * FROM Rp_V_DueTo  ORDER BY NeedBillID ", while a condition text
				// of "A=1" gives "SELECT * FROM Rp_V_DueTo  WHERE A=1 ORDER BY NeedBillID ".
				if(MainStr!="" )
				{
                    // The base string ends in a space, so appending " WHERE " produces a double
                    // space, which SQL ignores.
                    strSql=strSql+" WHERE "+MainStr;
				}
                // The sort is appended after the optional WHERE so the clause order stays valid in
                // both cases.
                strSql = strSql + " ORDER BY NeedBillID ";//这样去引用

				//----------------------
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,null);

				// Naming the return table is what makes the query's rows come back in OutDataSet;
				// the command rows in other methods that leave this column unset are run without a
				// named result.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				drCommand["ReturnDataTableName"]="ReturnTable";
				dtDataAccessSub.Rows.Add(drCommand);

				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// OutDataSet comes straight from Execute, so on failure it carries whatever error
				// tables that call produced.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回查询结果
					//OutDataSet包含一个ReturnTable,返回的查询结果！！！！ 
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// An out parameter must be assigned on every path, so a new DataSet is created
				// here to hold only the exception details.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Loads a single bill by NeedBillID, taken from QueryCondition, into a table named
		/// BillMainDataTable.
		/// </summary>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Unlike the list query, this placeholder is filled from the QueryCondition table
				// rather than turned into a WHERE string.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//创建一个空行添加到dtDataAccessSub表中,以便执行后续的方法
				string strSql="SELECT * FROM Rp_V_DueTo WHERE NeedBillID={NeedBillID}";
				//------可以自己修改的部分----

				DataTable dtQueryCondition=InDataSet.Tables["QueryCondition"];
				//生成一SQL字符串

				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				// The name BillMainDataTable matches the table the insert and update methods read
				// their input from.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				drCommand["ReturnDataTableName"]="BillMainDataTable";
				dtDataAccessSub.Rows.Add(drCommand);

				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// A successful query that finds no row is still treated as a failure below, so
				// callers get false for a missing bill.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回查询结果
					//OutDataSet包含一个DataTable,返回的查询结果！！！！ 
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						// The message is added to the existing OutDataSet, so the empty
						// BillMainDataTable stays alongside the error table.
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
					{
						// True here means the bill exists and its row is in BillMainDataTable.
						return true;
					}
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Creates a new bill by obtaining a new id and code, inserting the Rp_NeedBill row, then
		/// calling the action procedure with code 1, all in one batch.
		/// </summary>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Any failure before Execute leaves the database untouched, because nothing runs until
			// the queued commands are executed.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();


				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				// Setting ISTransactionOption to 1 on the main parameter row marks this
				// multi-statement batch with that option; the query-only methods leave it
				// unchanged.
				daParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				// The INSERT, the action call and the numbering call below are appended here in
				// that order.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//------可以自己修改的部分----
				string BillID;
				// The bill code 1340 is hard-wired both into the INSERT's BillCode column and into
				// the numbering calls below.
				string strBillCode;
				// Quoted placeholders such as {'BillDate'} stand for string values and unquoted
				// ones such as {KjYear} for numbers; the manual replacements below follow the same
				// convention.
				string strSql="INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate, KjYear, Period, BaccCode, "+
				              "  GPSortCode, PersonCode, ARMoney, Remark, Maker, MakeDate) "+
				              " VALUES ({NeedBillID}, {'NeedBillCode'}, '1340', {'BillDate'}, {KjYear}, {Period}, {'BaccCode'}, "+
				              "  {'GPSortCode'}, {'PersonCode'}, {ARMoney}, {'Remark'}, {'Maker'}, {'MakeDate'}) ";

				// Only the first row of BillMainDataTable is used, so a caller passing several
				// rows still creates one bill.
				DataTable dtBillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				// The bill date is read as text before numbering, because GetBillIdCode takes it
				// as an argument.
				string strBillDate=dtBillMainDataTable.Rows[0]["BillDate"].ToString();

				//获得自动编号
				if(!new GetBillIdCode().ServerExecute(dtInOperation,"1340",strBillDate,"",false,out BillID,out strBillCode,out OutDataSet))
				{
					// When numbering fails, OutDataSet is whatever GetBillIdCode set, and no SQL
					// has been queued or run.
					return false;
				}

				//额外列值插入
				strSql=strSql.Replace("{NeedBillID}",BillID);
				// The code is wrapped in single quotes, matching the quoted placeholder form,
				// while BillID above is inserted bare as a number.
				strSql=strSql.Replace("{'NeedBillCode'}","'"+strBillCode+"'");

				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMainDataTable.Rows[0]);


				// This INSERT row has no ReturnDataTableName, so it produces no result table of
				// its own.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//添加--检查成功--的执行语句
				strSql="Exec Rp_Sp_DueToAction {NeedBillID},1";

				//额外列值插入
				strSql=strSql.Replace("{NeedBillID}",BillID);
				// No other placeholders remain in this string after the BillID replacement.
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMainDataTable.Rows[0]);

				// Each command needs its own new row, because the previous row is already in the
				// table.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);


				//获取编号成功，方法更改，可以不用这步
				//添加--锁表且获得编号--的执行语句
				strSql="Exec Gy_Sp_GetIdCode {'NeedBillCode'},{'BillDate'},{'ItemCode'},{Option}";

				//额外列值插入
				strSql=strSql.Replace("{'NeedBillCode'}","'"+1340+"'");
				// Single quotes inside the date text are doubled before it is wrapped in quotes,
				// so a value containing O'x becomes 'O''x' and the SQL literal still ends where
				// intended.
				strSql=strSql.Replace("{'BillDate'}","'"+strBillDate.Replace("'","''")+"'");
				// An empty ItemCode is written as the SQL literal '' rather than left as a
				// placeholder.
				strSql=strSql.Replace("{'ItemCode'}","''");
				strSql=strSql.Replace("{Option}","1");				
				// Passing null as the row means only InOperation values can fill any remaining
				// placeholders.
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,null);

				// This is the last command queued, so it comes after the INSERT and the action
				// call in the batch.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);



				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The id and code are added to OutDataSet only when the batch succeeds.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//添加编号,给外边的单据相关操作，但是目前不适用
					try
					{
						//执行完成，将返回数据集中添加一个表
						DataTable dt=new DataTable("BillIdCode");
						// The columns are typed as Int32 and String, so consumers read BillId as
						// an integer.
						dt.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						dt.Columns.Add("BillCode",System.Type.GetType("System.String"));

						DataRow dr=dt.NewRow();
						// If BillID does not parse as an integer, or OutDataSet already holds a
						// table named BillIdCode, the empty catch below swallows the error and the
						// method still returns true without this table.
						dr["BillId"]=int.Parse(BillID);
						dr["BillCode"]=strBillCode;
						dt.Rows.Add(dr);

						// Returning true does not depend on whether this table was added.
						OutDataSet.Tables.Add(dt);
					}
					catch
					{
					}

					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Replaces an existing bill by running action 2 on its NeedBillID, re-inserting the row
		/// from BillMainDataTable, then running action 1, all in one batch.
		/// </summary>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// The NeedBillID and NeedBillCode come from the input row here, so the replacement
			// keeps the same id and code.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				// Grouping the delete, insert and action call under ISTransactionOption 1 mirrors
				// the insert path.
				daParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				// Three commands are queued below; their order matters because the INSERT reuses
				// the id that action 2 was given.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//------可以自己修改的部分----
				string strSql;

				// Every placeholder in the three statements below is filled from the first row of
				// this table.
				DataTable dtBillMainDataTable=InDataSet.Tables["BillMainDataTable"];

				//添加--删除原单据--的执行语句
				strSql="Exec Rp_Sp_DueToAction {NeedBillID},2,null,null";
				//额外列值插入
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMainDataTable.Rows[0]);

				// This call passes two extra nulls that the delete method's call with the same
				// action code does not.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//添加--插入单据主表--的执行语句
				strSql="INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate, KjYear, Period, BaccCode, "+
					"  GPSortCode, PersonCode, ARMoney, Remark, Maker, MakeDate) "+
					" VALUES ({NeedBillID}, {'NeedBillCode'}, '1340', {'BillDate'}, {KjYear}, {Period}, {'BaccCode'}, "+
					"  {'GPSortCode'}, {'PersonCode'}, {ARMoney}, {'Remark'}, {'Maker'}, {'MakeDate'}) ";

				//额外列值已经插入

				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMainDataTable.Rows[0]);


				// The INSERT is identical to the one in InsertOperation, but every value,
				// including the id and code, comes from the input row.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);


				//添加--检查成功--的执行语句
				strSql="Exec Rp_Sp_DueToAction {NeedBillID},1";
				// The same action 1 call as after an insert runs last, after the row has been
				// re-inserted.
				strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMainDataTable.Rows[0]);

				// No command in this method sets ReturnDataTableName, so OutDataSet holds only
				// what Execute adds itself.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);


				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// Success or failure covers the whole batch of three commands.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs action 2 on the NeedBillID given in QueryCondition.
		/// </summary>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Only one command is queued, but ISTransactionOption is still set to 1 below, as in
			// insert and update.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();


				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				// This matches the flag set by the insert and update paths.
				daParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				// A single command row is added; no result table is requested.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToAction {NeedBillID},2";

				// The id comes from QueryCondition here, not from BillMainDataTable as in the
				// update path.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];		
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);


				// The batch contains only this command.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// No result table is named, so OutDataSet holds only what Execute adds itself.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs action 3 with a checker and check date taken from QueryCondition.
		/// </summary>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// No ISTransactionOption is set for this single-command batch.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Exactly one command row is queued below.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToAction {NeedBillID},3,{'Checker'},{'CheckDate'}";

				// QueryCondition must supply NeedBillID, Checker and CheckDate for every
				// placeholder to be filled.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];		
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);


				// No ReturnDataTableName is set, so no result rows are returned.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);
				
				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs action 4 on the NeedBillID given in QueryCondition.
		/// </summary>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Same single-command pattern as CheckOperation but with no extra arguments.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Exactly one command row is queued below.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToAction {NeedBillID},4";

				// Only NeedBillID is taken from this table.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];		
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);


				// No result table is requested.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs action 6 on the NeedBillID given in QueryCondition.
		/// </summary>
		public bool HangOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Same single-command shape as the check and abandon methods.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Exactly one command row is queued below.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToAction {NeedBillID},6";

				// Only NeedBillID is taken from this table.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];		
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);


				// No result table is requested.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);


				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Loads bank amounts into a temporary table, runs action 5 on the bill, then re-reads the
		/// bill, all within one batch.
		/// </summary>
		public bool DueOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Four kinds of command are queued: create table, one insert per bank row, the action
			// call, and the final SELECT.
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Order in this table matters: the temporary table must exist before any insert
				// into it.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//获得条件
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];

				// Each BankInfo row must supply BankCode and TradeMoney for its insert.
				DataTable BankInfo=InDataSet.Tables["BankInfo"];

				//建立临时表
				string strSql="CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
				// The CREATE statement is queued first so the inserts below can target the
				// temporary table.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				// With zero BankInfo rows, the temporary table is created but left empty before
				// the action call.
				for(int i=0;i<BankInfo.Rows.Count;i++)
				{
					// The SQL string is rebuilt on each pass because ColReplace returns a new
					// string with one row's values filled in.
					strSql="Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
					// Each insert takes its values from its own BankInfo row; for example, two
					// rows queue two separate INSERT commands.
					strSql=ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,BankInfo.Rows[i]);

					// Each insert gets its own command row, queued after the CREATE.
					drCommand=dtDataAccessSub.NewRow();
					drCommand["CommandText"]=strSql;
					dtDataAccessSub.Rows.Add(drCommand);
				}

				//生成一SQL字符串
				strSql="Exec Rp_Sp_DueToAction {NeedBillID},5,null,null,@UserCode,{'BillDate'},null,{'AccountmanCode'}";

				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);

				// The action call is queued after all bank inserts.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//查询单据操作，返回操作完成后的单据
				//生成一SQL字符串
				strSql="SELECT * FROM Rp_V_DueTo WHERE NeedBillID={NeedBillID}";
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);

				// The final SELECT runs after the action, so ReturnTable shows the bill in its
				// state after action 5.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				drCommand["ReturnDataTableName"]="ReturnTable";
				dtDataAccessSub.Rows.Add(drCommand);


				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute, including ReturnTable, is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs action 7 with a HandCloseType from QueryCondition, then returns the bill's
		/// refreshed view row in ReturnTable.
		/// </summary>
		public bool CloseOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			//单据行关闭强制关闭应收中转票
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Two commands are queued below: the action call, then the SELECT.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToAction {NeedBillID},7,null,null,null,null,{HandCloseType}";

				// QueryCondition must supply both NeedBillID and HandCloseType.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];							
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);

				// The action call is queued first so the SELECT below sees its effect.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				dtDataAccessSub.Rows.Add(drCommand);

				//查询单据操作，返回操作完成后的单据
				//生成一SQL字符串
				strSql="SELECT * FROM Rp_V_DueTo WHERE NeedBillID={NeedBillID}";
				//----------------------可以自己修改的部分

				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);

				// Naming this result ReturnTable matches the list query and the due method.
				drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				drCommand["ReturnDataTableName"]="ReturnTable";
				dtDataAccessSub.Rows.Add(drCommand);


				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}


		/// <summary>
		/// Calls a separate procedure, Rp_Sp_DueToPaymentHandCloseJudgeAction, for one NeedBillID
		/// and returns its result set as ReturnTable.
		/// </summary>
		public bool HandCloseJudgeOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			//单据行关闭强制关闭应收中转票
			try
			{
				//---------------从 InDataSet 里获取参数----------------
				DataTable dtInOperation = InDataSet.Tables["InOperation"];

				//数据库连接参数,角色分配功能时使用的是
				string strConnectionString=dtInOperation.Rows[0]["ConnectionString"].ToString();

				//--------------重新组织 InDataSet 里的参数-----------
				DataAccessParameter daParameter=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);

				// Exactly one command row is queued below.
				DataTable dtDataAccessSub=daParameter.Tables["DataAccessSub"];

				//生成一SQL字符串
				string strSql="Exec Rp_Sp_DueToPaymentHandCloseJudgeAction {NeedBillID}";

				// Only NeedBillID is taken from this table.
				DataTable dtCondition=InDataSet.Tables["QueryCondition"];							
				//----------------------可以自己修改的部分
				strSql=ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtCondition);

				// Unlike the other action calls, this procedure call itself names a return table,
				// so its output rows reach the caller.
				DataRow drCommand=dtDataAccessSub.NewRow();
				drCommand["CommandText"]=strSql;
				drCommand["ReturnDataTableName"]="ReturnTable";
				dtDataAccessSub.Rows.Add(drCommand);


				//执行语句		
				AccessSqlCommand sqlCommand=new AccessSqlCommand(daParameter);			
				// The result of Execute is passed through unchanged.
				if (sqlCommand.Execute(out OutDataSet))
				{
					//执行成功，返回数据集
					return true;
				}
				else
				{
					//执行失败，直接返回OutDataSet
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same exception conversion as the other methods.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
	}
}
