/*
 * Reads and maintains goods-sort records: a header row in Gy_GPSort and its member materials in
 * Gy_GPSortDetail. Every public method follows the same path: it reads the connection string from
 * the first row of the caller's InOperation table, builds a DataAccessParameter, and queues one
 * SQL text per row in its DataAccessSub table. Each method then runs the whole queue with one
 * AccessSqlCommand.Execute call and returns its result set. The write methods also set the
 * ISTransactionOption flag. Every method turns an exception into a false return plus an exception
 * table in OutDataSet.
 */
using System;
using System.Data;

using VelveDex.BR;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	public class Gy_GPSort
	{
		public Gy_GPSort()
		{	}

		//查询单个货物分类信息
		public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
		{
			// An out parameter must be assigned before any return, so it starts empty; Execute
			// then replaces it with the real result set.
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				// An InOperation table with no rows makes Rows[0] throw here, which lands in the
				// catch and yields false.
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);

				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				string CommandText;
				DataTable Table = InDataSet.Tables["QueryCondition"];

				// The {'GPSortCode'} placeholder is filled by RowReplace from the QueryCondition
				// table, so the caller must supply a GPSortCode column there.
				CommandText		= "SELECT GPSortCode, GPSortName  FROM Gy_GPSort WHERE GPSortCode={'GPSortCode'} ";
				CommandText     = ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,Table);

				DataRow DASubDataRow = DASubDataTable.NewRow();

				DASubDataRow["CommandText"]						= CommandText;
				// ReturnDataTableName names the table this query's rows come back under, so the
				// caller finds the header in "BaseSetDataTable" and the members in "GPSortDetail".
				DASubDataRow["ReturnDataTableName"]				= "BaseSetDataTable";
				DASubDataTable.Rows.Add(DASubDataRow);

				// The left outer join keeps a detail row even when its MaterialCode has no match
				// in Gy_MaterialInfo; MaterialName and Model are then null.
				CommandText		= "SELECT Gy_GPSortDetail.GPSortCode, Gy_GPSortDetail.MaterialCode, Gy_MaterialInfo.MaterialName ,Gy_MaterialInfo.Model FROM Gy_GPSortDetail LEFT OUTER JOIN Gy_MaterialInfo ON Gy_GPSortDetail.MaterialCode = Gy_MaterialInfo.MaterialCode WHERE Gy_GPSortDetail.GPSortCode={'GPSortCode'} ";
				CommandText     = ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,Table);

				DASubDataRow = DASubDataTable.NewRow();

				DASubDataRow["CommandText"]						= CommandText;
				DASubDataRow["ReturnDataTableName"]				= "GPSortDetail";
				DASubDataTable.Rows.Add(DASubDataRow);

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);

				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				// The constructor is called only for its effect of writing err's text into
				// OutDataSet; the instance itself is discarded.
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}

		//查询全部货物分类信息
		public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
		{
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);

				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				string CommandText;

				CommandText		= "SELECT GPSortCode, GPSortName FROM Gy_GPSort ORDER BY GPSortCode";
				// A null row source is passed because this query has no placeholders to fill from
				// a condition table.
				CommandText     = ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,null);

				DataRow DASubDataRow = DASubDataTable.NewRow();

				DASubDataRow["CommandText"]						= CommandText;
				DASubDataRow["ReturnDataTableName"]				= "BaseSetDataTable";
				DASubDataTable.Rows.Add(DASubDataRow);

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);

				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}

		//新建货物分类资料		
		public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
		{
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);

				// Only the write methods set this flag on the first DataAccessMain row; the
				// queries leave it as DataAccessParameter built it.
				DAPS.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				string CommandText;
				DataTable inBaseTable	= InDataSet.Tables["BaseSetDataTable"];
				DataTable inDetailTable	= InDataSet.Tables["GPSortDetail"];

				CommandText		= "INSERT INTO Gy_GPSort(GPSortCode, GPSortName) VALUES ({'GPSortCode'}, {'GPSortName'})";
				// Only the first row of BaseSetDataTable is used, so extra header rows are
				// ignored. An empty table throws and returns false.
				CommandText     = ReplaceSqlCommandText.ColReplace(CommandText,InOperationTable,inBaseTable.Rows[0]);

				DataRow DASubDataRow = DASubDataTable.NewRow();
				DASubDataRow["CommandText"]						= CommandText;
				DASubDataTable.Rows.Add(DASubDataRow);

				// One INSERT is queued per detail row after the header insert. An empty
				// GPSortDetail table inserts the header alone.
				foreach(DataRow row in inDetailTable.Rows)
				{
					CommandText		= "INSERT INTO Gy_GPSortDetail (GPSortCode,MaterialCode) VALUES ({'GPSortCode'},{'MaterialCode'}) ";
					CommandText     = ReplaceSqlCommandText.ColReplace(CommandText,InOperationTable,row);

					DASubDataRow = DASubDataTable.NewRow();
					DASubDataRow["CommandText"]						= CommandText;
					DASubDataTable.Rows.Add(DASubDataRow);
				}

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);
				
				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}

		//修改货物分类资料		
		public bool Update(DataSet InDataSet, out DataSet OutDataSet)
		{
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);

				DAPS.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				string CommandText;
				DataTable inBaseTable	= InDataSet.Tables["BaseSetDataTable"];
				DataTable inDetailTable	= InDataSet.Tables["GPSortDetail"];

				CommandText		= "UPDATE Gy_GPSort SET  GPSortName = {'GPSortName'} WHERE GPSortCode = {'GPSortCode'}";
				// Only GPSortName is changed; GPSortCode is the key and is taken from the same
				// first header row.
				CommandText     = ReplaceSqlCommandText.ColReplace(CommandText,InOperationTable,inBaseTable.Rows[0]);

				DataRow DASubDataRow = DASubDataTable.NewRow();
				DASubDataRow["CommandText"]						= CommandText;
				DASubDataTable.Rows.Add(DASubDataRow);

				// Builds the IN list of material codes to keep. Each code is trimmed and its
				// quotes are doubled so the literal stays well formed.
				string materialcodelist = string.Empty;
				foreach(DataRow row in inDetailTable.Rows)
				{
					materialcodelist += "'" + row["MaterialCode"].ToString().Trim().Replace("'", "''") + "', ";
				}
				// The trailing '' keeps the list valid when there are no rows. With codes A and B
				// the list is 'A', 'B', ''; with none it is '' alone, so every detail row with a
				// non-empty code is deleted.
				materialcodelist += "''";
					
				// The NOT IN list is joined in directly, and only {'GPSortCode'} is left for
				// ColReplace to fill from the header row. Together with the conditional inserts
				// below, the stored members end up matching the submitted list.
				CommandText		= "DELETE FROM Gy_GPSortDetail WHERE  GPSortCode = {'GPSortCode'} AND MaterialCode NOT IN (" + materialcodelist + ")";
				CommandText     = ReplaceSqlCommandText.ColReplace(CommandText,InOperationTable,inBaseTable.Rows[0]);

				DASubDataRow = DASubDataTable.NewRow();
				DASubDataRow["CommandText"]						= CommandText;
				DASubDataTable.Rows.Add(DASubDataRow);

				foreach(DataRow row in inDetailTable.Rows)
				{
					// The if-not-exists guard skips materials already stored, so a row kept by the
					// delete above is not inserted twice.
					CommandText		= "if not exists(select 1 from Gy_GPSortDetail where  GPSortCode = {'GPSortCode'} AND MaterialCode= {'MaterialCode'}) INSERT INTO Gy_GPSortDetail (GPSortCode,MaterialCode) VALUES ({'GPSortCode'},{'MaterialCode'}) ";
					CommandText     = ReplaceSqlCommandText.ColReplace(CommandText,InOperationTable,row);

					DASubDataRow = DASubDataTable.NewRow();
					DASubDataRow["CommandText"]						= CommandText;
					DASubDataTable.Rows.Add(DASubDataRow);
				}

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);
				
				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}
		
		//删除货物分类资料
		public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
		{
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();
				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);
				DAPS.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				string CommandText;
				// Both deletes take GPSortCode from QueryCondition, so the caller passes the key
				// there and not in BaseSetDataTable.
				DataTable Table = InDataSet.Tables["QueryCondition"];

				// Detail rows are queued before the header, so no detail rows are left pointing at
				// a code that is gone from Gy_GPSort.
				CommandText		= "DELETE FROM Gy_GPSortDetail WHERE (GPSortCode = {'GPSortCode'})";
				CommandText     = ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,Table);

				DataRow DASubDataRow = DASubDataTable.NewRow();

				DASubDataRow["CommandText"]						= CommandText;
				DASubDataTable.Rows.Add(DASubDataRow);


				CommandText		= "DELETE FROM Gy_GPSort WHERE (GPSortCode = {'GPSortCode'})";
				CommandText     = ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,Table);

				DASubDataRow = DASubDataTable.NewRow();

				DASubDataRow["CommandText"]						= CommandText;
				DASubDataTable.Rows.Add(DASubDataRow);

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);

				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}

		//报价界面查询资料
		public bool QuoteMaterialQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			OutDataSet = new DataSet();
			try
			{
				DataTable InOperationTable		= InDataSet.Tables["InOperation"];
				string	  connectionstring		= InOperationTable.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DAPS	= new DataAccessParameter(connectionstring,InDataSet.Tables["InOperation"]);

				DataTable DASubDataTable = DAPS.Tables["DataAccessSub"];

				DataTable inCondition = InDataSet.Tables["QueryCondition"];
				// CreateQueryConditionString turns the QueryCondition rows into a WHERE fragment.
				// An empty result adds no WHERE clause, so every row of Gy_V_MaterialInfo comes
				// back.
				string sql = CreateQueryConditionString.Create(inCondition);
				
				string CommandText = "SELECT * FROM Gy_V_MaterialInfo ";
				if(sql != "")
				{
					CommandText += " WHERE " + sql;
				}


				CommandText += " ORDER BY MaterialSortCode, MaterialCode ";

				// The text is passed through RowReplace with no row source after the ORDER BY is
				// appended, so any placeholders in it are filled from InOperation alone.
				CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, null);

				DataRow DASubDataRow = DASubDataTable.NewRow();
				DASubDataRow["CommandText"]						= CommandText;
				DASubDataRow["ReturnDataTableName"]				= "ReturnTable";
				DASubDataTable.Rows.Add(DASubDataRow);
				

				AccessSqlCommand DA = new AccessSqlCommand(DAPS);

				if(DA.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception err)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet ,"",err.ToString());
				return false;
			}
		}
	}
}
