/*
 * Runs single-table data access against Gy_Color: look up one color or all colors, insert a row,
 * change a name, or delete a row by code. Each public method follows the same path. It reads the
 * connection string from the first row of the caller's "InOperation" table and wraps it in a
 * DataAccessParameter. It adds one command row to that parameter's "DataAccessSub" table. Then
 * AccessSqlCommand.Execute runs it. Success comes back as a bool, and the results or the error
 * details come back in OutDataSet.
 */
using System;
using System.Data;

using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// Gy_Color 的摘要描述。
	/// </summary>
	public class Gy_Color
	{
		public Gy_Color()
		{
		}

		/// <summary>
		/// 查詢一筆資料
		/// </summary>
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Any exception thrown below, including a missing table or an empty InOperation, is
			// turned into a false result by the catch block at the end.
			try
			{	
				// 順取 InOperation 資料表取複套機碼
				DataTable oInOperation=InDataSet.Tables["InOperation"];
				// Only row 0 of InOperation is read, so it must exist; extra rows do not change
				// the connection string.
				string sConnectionString=oInOperation.Rows[0]["ConnectionString"].ToString();

				// 設定動態資料存取服務通訊格式
				DataTable oDataAccessSub;
				DataRow orwDataAccessSub;
				// The whole InOperation table is passed along as well as the connection string, so
				// the data-access layer gets all of the caller's operation settings.
				DataAccessParameter oDataAccessParameter=new DataAccessParameter(sConnectionString,InDataSet.Tables["InOperation"]);
				// Each row added to DataAccessSub is one command to execute; every method here
				// adds exactly one.
				oDataAccessSub=oDataAccessParameter.Tables["DataAccessSub"];

				// 定義 SQL 陳述式
				string sCommandText;
				DataTable oQueryCondition=InDataSet.Tables["QueryCondition"];
				sCommandText=@"SELECT ColorCode, ColorName FROM Gy_Color WHERE ColorCode={'ColorCode'}";
				// RowReplace gets the template and the caller's QueryCondition table, which
				// supplies the ColorCode for the {'ColorCode'} placeholder.
				sCommandText=ReplaceSqlCommandText.RowReplace(sCommandText,oInOperation,oQueryCondition);
				orwDataAccessSub=oDataAccessSub.NewRow();
				orwDataAccessSub["CommandText"]=sCommandText;
				// The result rows come back under this table name, which is the same name Insert
				// and Update read their input from, so a fetched row can be edited and sent back.
				orwDataAccessSub["ReturnDataTableName"]="BaseSetDataTable";
				oDataAccessSub.Rows.Add(orwDataAccessSub);

				// 動態存取資料
				AccessSqlCommand oAccessSqlCommand=new AccessSqlCommand(oDataAccessParameter);
				// Execute fills OutDataSet on both outcomes; this method only passes its bool
				// through.
				if(oAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Err)
			{
				// A fresh DataSet replaces whatever Execute may have produced, and the error text
				// goes into an exception table so the caller can inspect it after a false return.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

		/// <summary>
		/// 查詢所有資料
		/// </summary>
		public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{	
				// 順取 InOperation 資料表取複套機碼
				DataTable oInOperation=InDataSet.Tables["InOperation"];
				string sConnectionString=oInOperation.Rows[0]["ConnectionString"].ToString();

				// 設定動態資料存取服務通訊格式
				DataTable oDataAccessSub;
				DataRow orwDataAccessSub;
				DataAccessParameter oDataAccessParameter=new DataAccessParameter(sConnectionString,InDataSet.Tables["InOperation"]);
				oDataAccessSub=oDataAccessParameter.Tables["DataAccessSub"];

				// 定義 SQL 陳述式
				string sCommandText;
				sCommandText=@"SELECT ColorCode, ColorName FROM Gy_Color ORDER BY ColorCode";
				// The query has no placeholders that need caller values, so null is passed instead
				// of a condition table.
				sCommandText=ReplaceSqlCommandText.RowReplace(sCommandText,oInOperation,null);
				orwDataAccessSub=oDataAccessSub.NewRow();
				orwDataAccessSub["CommandText"]=sCommandText;
				orwDataAccessSub["ReturnDataTableName"]="BaseSetDataTable";
				oDataAccessSub.Rows.Add(orwDataAccessSub);

				// 動態存取資料
				AccessSqlCommand oAccessSqlCommand=new AccessSqlCommand(oDataAccessParameter);
				if(oAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Err)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

		/// <summary>
		/// 新增一筆資料
		/// </summary>
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{	
				// 順取 InOperation 資料表取複套機碼
				DataTable oInOperation=InDataSet.Tables["InOperation"];
				string sConnectionString=oInOperation.Rows[0]["ConnectionString"].ToString();

				// 設定動態資料存取服務通訊格式
				DataTable oDataAccessSub;
				DataRow orwDataAccessSub;
				DataAccessParameter oDataAccessParameter=new DataAccessParameter(sConnectionString,InDataSet.Tables["InOperation"]);
				oDataAccessSub=oDataAccessParameter.Tables["DataAccessSub"];

				// 定義 SQL 陳述式
				string sCommandText;
				DataTable oBaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				sCommandText=@"INSERT INTO Gy_Color(ColorCode, ColorName) VALUES ({'ColorCode'}, {'ColorName'})";
				// ColReplace fills {'ColorCode'} and {'ColorName'} from row 0 of BaseSetDataTable
				// only; any extra rows are ignored, and an empty table throws, which ends in the
				// catch.
				sCommandText=ReplaceSqlCommandText.ColReplace(sCommandText,oInOperation,oBaseSetDataTable.Rows[0]);
				orwDataAccessSub=oDataAccessSub.NewRow();
				orwDataAccessSub["CommandText"]=sCommandText;
				// No ReturnDataTableName is set here, because an INSERT returns no rows to name.
				oDataAccessSub.Rows.Add(orwDataAccessSub);

				// 動態存取資料
				AccessSqlCommand oAccessSqlCommand=new AccessSqlCommand(oDataAccessParameter);
				if(oAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Err)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

		/// <summary>
		/// 修改一筆資料
		/// </summary>
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{	
				// 順取 InOperation 資料表取複套機碼
				DataTable oInOperation=InDataSet.Tables["InOperation"];
				string sConnectionString=oInOperation.Rows[0]["ConnectionString"].ToString();

				// 設定動態資料存取服務通訊格式
				DataTable oDataAccessSub;
				DataRow orwDataAccessSub;
				DataAccessParameter oDataAccessParameter=new DataAccessParameter(sConnectionString,InDataSet.Tables["InOperation"]);
				oDataAccessSub=oDataAccessParameter.Tables["DataAccessSub"];

				// 定義 SQL 陳述式
				string sCommandText;
				DataTable oBaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				// ColorCode is used only as the key, so a row's code cannot be changed through
				// this statement; a code that matches no row simply updates nothing.
				sCommandText=@"UPDATE Gy_Color SET  ColorName = {'ColorName'} WHERE ColorCode = {'ColorCode'}";
				// As in Insert, only the first row of BaseSetDataTable supplies the values.
				sCommandText=ReplaceSqlCommandText.ColReplace(sCommandText,oInOperation,oBaseSetDataTable.Rows[0]);
				orwDataAccessSub=oDataAccessSub.NewRow();
				orwDataAccessSub["CommandText"]=sCommandText;
				oDataAccessSub.Rows.Add(orwDataAccessSub);

				// 動態存取資料
				AccessSqlCommand oAccessSqlCommand=new AccessSqlCommand(oDataAccessParameter);
				if(oAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Err)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

		/// <summary>
		/// 刪除一筆資料
		/// </summary>
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{	
				// 順取 InOperation 資料表取複套機碼
				DataTable oInOperation=InDataSet.Tables["InOperation"];
				string sConnectionString=oInOperation.Rows[0]["ConnectionString"].ToString();

				// 設定動態資料存取服務通訊格式
				DataTable oDataAccessSub;
				DataRow orwDataAccessSub;
				DataAccessParameter oDataAccessParameter=new DataAccessParameter(sConnectionString,InDataSet.Tables["InOperation"]);
				oDataAccessSub=oDataAccessParameter.Tables["DataAccessSub"];

				// 定義 SQL 陳述式
				string sCommandText;
				DataTable oQueryCondition=InDataSet.Tables["QueryCondition"];
				// The key comes from QueryCondition rather than BaseSetDataTable, the same way
				// QueryOne gets its key, so a caller can delete with the same condition it used to
				// fetch.
				sCommandText=@"DELETE FROM Gy_Color WHERE (ColorCode = {'ColorCode'})";
				sCommandText=ReplaceSqlCommandText.RowReplace(sCommandText,oInOperation,oQueryCondition);
				orwDataAccessSub=oDataAccessSub.NewRow();
				orwDataAccessSub["CommandText"]=sCommandText;
				oDataAccessSub.Rows.Add(orwDataAccessSub);

				// 動態存取資料
				AccessSqlCommand oAccessSqlCommand=new AccessSqlCommand(oDataAccessParameter);
				if(oAccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Err)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

	}
}
