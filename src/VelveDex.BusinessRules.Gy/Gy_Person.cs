/*
 * Provides person master-data operations: each public method builds one SQL command text from a
 * fixed template for the Gy_Person table or the Gy_V_Person view, fills its braced placeholders
 * from the caller's DataSet, and hands it to AccessSqlCommand to run. All methods follow the same
 * path: read the connection string from the first InOperation row, wrap it with the InOperation
 * table in a DataAccessParameter, add one row to its DataAccessSub table, then execute. The two
 * read methods name their result table BaseSetDataTable, and the three write methods set no return
 * table name. Any exception becomes a false result with an exception table instead of being
 * thrown.
 */
using System;
using System.Data;

using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 个人基本信息ServiceClass
	/// </summary>
	public class Gy_Person
	{
		/// <summary>
		/// Gy_Person构造函数
		/// </summary>
		public Gy_Person()
		{
		}

		/// <summary>
		/// 根据查询条件检索一条记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（包含"InOperation"(调操作信息）、"QueryCondition"（查询条件）表）</param>
		/// <param name="OutDataSet">输出数据集（返回"BaseSetDataTable"表）</param>
		/// <returns>如果成功返回true，否则返回false并返回错误信息</returns>
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{
			// The try covers every step, including the lookups of input tables, so a null
			// InDataSet or a missing or empty InOperation table comes back as false plus an
			// exception table rather than as an exception.
			try
			{
				//构造取数访问接口InDataSet结构
				DataTable tdtInOperation=InDataSet.Tables["InOperation"];
				// Only the first InOperation row is read, and with zero rows Rows[0] throws into
				// the catch block.
				string strConnectionString=tdtInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter tdsDataAccessSubInDataSet=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				// DataAccessSub is the table that AccessSqlCommand reads statements from, one per
				// row, and this method adds exactly one row.
				DataTable tdtDataAccessSub=tdsDataAccessSubInDataSet.Tables["DataAccessSub"];

				// {'PersonCode'} is a placeholder, not SQL, and RowReplace swaps it for a value
				// from the QueryCondition table before the text is executed.
				string strSqlText="SELECT * FROM Gy_V_Person WHERE PersonCode={'PersonCode'}";
				// Tables[name] returns null when the table is absent, so a missing QueryCondition
				// table is passed on as null rather than failing here.
				DataTable tdtQueryCondition=InDataSet.Tables["QueryCondition"];
				strSqlText=ReplaceSqlCommandText.RowReplace(strSqlText,tdtInOperation,tdtQueryCondition);
				DataRow tdrDataAccessSub=tdtDataAccessSub.NewRow();
				tdrDataAccessSub["CommandText"]=strSqlText;
				// This name becomes the table name in OutDataSet, which is how callers find the
				// result rows; Insert, Update and Delete leave it unset.
				tdrDataAccessSub["ReturnDataTableName"]="BaseSetDataTable";
				tdtDataAccessSub.Rows.Add(tdrDataAccessSub);

				//调数据操作类进行查询
				AccessSqlCommand tobjAccessSqlCommand=new AccessSqlCommand(tdsDataAccessSubInDataSet);
				// On both outcomes OutDataSet is whatever Execute produced, so failure details
				// from the data layer pass through unchanged.
				if(tobjAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				//捕捉异常将异常追加为OutDataSet的ExceptionMessageTable
				OutDataSet=new DataSet();
				// OutDataSet is an out parameter and must be assigned on every path; the fresh
				// DataSet drops anything partly built, and AddExceptionTable writes ex.ToString()
				// into it with an empty string as its second argument.
				AddExceptionTable tobjAddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 根据查询条件检索所有的记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（包含"InOperation"(调操作信息）表）</param>
		/// <param name="OutDataSet">输出数据集（返回"BaseSetDataTable"表）</param>
		/// <returns>如果成功返回true，否则返回false并返回错误信息</returns>
		public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//构造取数访问接口InDataSet结构
				DataTable tdtInOperation=InDataSet.Tables["InOperation"];
				string strConnectionString=tdtInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter tdsDataAccessSubInDataSet=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				DataTable tdtDataAccessSub=tdsDataAccessSubInDataSet.Tables["DataAccessSub"];
				// This template takes no values from a condition table, so null is passed for that
				// table below, while InOperation is still supplied to the substitution.
				string strSqlText="SELECT * FROM Gy_V_Person ORDER BY PersonCode";
				strSqlText=ReplaceSqlCommandText.RowReplace(strSqlText,tdtInOperation,null);
				DataRow tdrDataAccessSub=tdtDataAccessSub.NewRow();
				tdrDataAccessSub["CommandText"]=strSqlText;
				tdrDataAccessSub["ReturnDataTableName"]="BaseSetDataTable";
				tdtDataAccessSub.Rows.Add(tdrDataAccessSub);

				//调数据操作类进行查询
				AccessSqlCommand tobjAccessSqlCommand=new AccessSqlCommand(tdsDataAccessSubInDataSet);
				if(tobjAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				//捕捉异常将异常追加为OutDataSet的ExceptionMessageTable
				OutDataSet=new DataSet();
				AddExceptionTable tobjAddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 新增一条记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（包含"InOperation"(调操作信息）、"BaseSetDataTable"表）</param>
		/// <param name="OutDataSet">输出数据集（返回"ReturnParameter"表及其他写成功后返回的表）</param>
		/// <returns>如果成功返回true，否则返回false并返回错误信息</returns>
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//构造取数访问接口InDataSet结构
				DataTable tdtInOperation=InDataSet.Tables["InOperation"];
				string strConnectionString=tdtInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter tdsDataAccessSubInDataSet=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				DataTable tdtDataAccessSub=tdsDataAccessSubInDataSet.Tables["DataAccessSub"];
				// The column list and the VALUES list must match one for one, and StopFlag is
				// written as {StopFlag} without quotes, a different placeholder form from the
				// others.
				string strSqlText="INSERT INTO Gy_Person (PersonCode,PersonName,Birthday,Sex,Nation,IDentityNo,Marriage,Headship,Remark,StopFlag) VALUES ({'PersonCode'},{'PersonName'},{'Birthday'},{'Sex'},{'Nation'},{'IDentityNo'},{'Marriage'},{'Headship'},{'Remark'},{StopFlag}) ";
				DataTable tdtBaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				// ColReplace fills placeholders from a single DataRow, and only the first
				// BaseSetDataTable row is used, so inserting two people needs two calls; an empty
				// table throws into the catch block.
				strSqlText=ReplaceSqlCommandText.ColReplace(strSqlText,tdtInOperation,tdtBaseSetDataTable.Rows[0]);
				DataRow tdrDataAccessSub=tdtDataAccessSub.NewRow();
				tdrDataAccessSub["CommandText"]=strSqlText;
				tdtDataAccessSub.Rows.Add(tdrDataAccessSub);

				//调数据操作类写数据
				AccessSqlCommand tobjAccessSqlCommand=new AccessSqlCommand(tdsDataAccessSubInDataSet);
				if(tobjAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				//捕捉异常将异常追加为OutDataSet的ExceptionMessageTable
				OutDataSet=new DataSet();
				AddExceptionTable tobjAddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新一条记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（包含"InOperation"(调操作信息）、"BaseSetDataTable"表）</param>
		/// <param name="OutDataSet">输出数据集（返回"ReturnParameter"表及其他写成功后返回的表）</param>
		/// <returns>如果成功返回true，否则返回false并返回错误信息</returns>
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//构造取数访问接口InDataSet结构
				DataTable tdtInOperation=InDataSet.Tables["InOperation"];
				string strConnectionString=tdtInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter tdsDataAccessSubInDataSet=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				DataTable tdtDataAccessSub=tdsDataAccessSubInDataSet.Tables["DataAccessSub"];
				// PersonCode is the key in the WHERE clause and is not in the SET list, so this
				// method cannot change a person's code.
				string strSqlText="UPDATE Gy_Person SET PersonName={'PersonName'}, Birthday={'Birthday'}, Sex={'Sex'}, Nation={'Nation'}, IDentityNo={'IDentityNo'}, Marriage={'Marriage'}, Headship={'Headship'}, Remark={'Remark'}, StopFlag={StopFlag} WHERE PersonCode = {'PersonCode'}";
				DataTable tdtBaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				// As in Insert, values come only from the first BaseSetDataTable row, and the same
				// row is the only source for the WHERE placeholder.
				strSqlText=ReplaceSqlCommandText.ColReplace(strSqlText,tdtInOperation,tdtBaseSetDataTable.Rows[0]);
				DataRow tdrDataAccessSub=tdtDataAccessSub.NewRow();
				tdrDataAccessSub["CommandText"]=strSqlText;
				tdtDataAccessSub.Rows.Add(tdrDataAccessSub);

				//调数据操作类写数据
				AccessSqlCommand tobjAccessSqlCommand=new AccessSqlCommand(tdsDataAccessSubInDataSet);
				if(tobjAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				//捕捉异常将异常追加为OutDataSet的ExceptionMessageTable
				OutDataSet=new DataSet();
				AddExceptionTable tobjAddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// 根据查询条件删除一条记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（包含"InOperation"(调操作信息）、"QueryCondition"（查询条件）表）</param>
		/// <param name="OutDataSet">输出数据集（返回"ReturnParameter"表及其他写成功后返回的表）</param>
		/// <returns>如果成功返回true，否则返回false并返回错误信息</returns>
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//构造取数访问接口InDataSet结构
				DataTable tdtInOperation=InDataSet.Tables["InOperation"];
				string strConnectionString=tdtInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter tdsDataAccessSubInDataSet=new DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				DataTable tdtDataAccessSub=tdsDataAccessSubInDataSet.Tables["DataAccessSub"];
				// The delete key comes from QueryCondition, as in QueryOne, not from
				// BaseSetDataTable as in Insert and Update.
				string strSqlText="DELETE FROM Gy_Person WHERE (PersonCode = {'PersonCode'})";
				DataTable tdtQueryCondition=InDataSet.Tables["QueryCondition"];
				strSqlText=ReplaceSqlCommandText.RowReplace(strSqlText,tdtInOperation,tdtQueryCondition);
				DataRow tdrDataAccessSub=tdtDataAccessSub.NewRow();
				tdrDataAccessSub["CommandText"]=strSqlText;
				tdtDataAccessSub.Rows.Add(tdrDataAccessSub);

				//调数据操作类进行删除
				AccessSqlCommand tobjAccessSqlCommand=new AccessSqlCommand(tdsDataAccessSubInDataSet);
				if(tobjAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				//捕捉异常将异常追加为OutDataSet的ExceptionMessageTable
				OutDataSet=new DataSet();
				AddExceptionTable tobjAddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
	}
}
