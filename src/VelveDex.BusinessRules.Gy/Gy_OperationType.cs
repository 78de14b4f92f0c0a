/*
 * Turns requests for operation types, passed as DataSets, into SQL text, and runs that SQL through
 * the shared data-access layer. Each public method follows the same path: it reads the connection
 * string from the first row of the InOperation table and builds a DataAccessParameter. It then
 * adds one row per SQL statement to its DataAccessSub table and hands the parameter to
 * AccessSqlCommand.Execute, whose result DataSet and success flag are passed straight back. The
 * class keeps no state between calls. Failures inside a method come back as false, with an
 * exception table in a fresh OutDataSet, rather than as thrown exceptions.
 */
using System;
using System.Data;
using VelveDex;
using VelveDex.BR.Common;
using VelveDex.DA;
namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 业务类型
	/// </summary>
	public class Gy_OperationType
	{
		/// <summary>
		/// Holds no fields, so one instance can serve any number of calls.
		/// </summary>
		public Gy_OperationType()
		{
        }

        #region 查询单条记录
        /// <summary>
        /// Reads one operation type by code; the code value comes from the QueryCondition table,
        /// and the rows return under the name BaseSetDataTable.
        /// </summary>
        public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {   //取得操作员信息
                // InOperation must hold at least one row; if the table or row is missing, the
                // exception is caught below and the method returns false.
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();
              
                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                // Every row added to this table is one statement for AccessSqlCommand to run;
                // CommandText holds the SQL and ReturnDataTableName names the result table.
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                string sql;

                DataTable queryCondition = InDataSet.Tables["QueryCondition"];
                sql = @"SELECT * FROM  Gy_V_OperationType WHERE OperationTypeCode = {'OperationTypeCode'}";
                // RowReplace receives both the operator table and the QueryCondition table, which
                // are the sources for the {'OperationTypeCode'} placeholder.
                sql = ReplaceSqlCommandText.RowReplace(sql, inOperationDT, queryCondition);

                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                dr["ReturnDataTableName"] = "BaseSetDataTable";
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                // The success flag and the DataSet produced by Execute are passed back unchanged.
                if (ProClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // The out parameter has to be assigned on every path, so the error path creates a
                // new DataSet to carry the exception table built from the full exception text.
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }
        }
        #endregion

        #region 查询所有记录
        /// <summary>
        /// Lists operation types, filtered by whatever conditions QueryCondition describes, ordered
        /// by OperationTypeCode.
        /// </summary>
        public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                string sql;
                DataTable queryCondition = InDataSet.Tables["QueryCondition"];

                // CreateQueryConditionString turns the condition table into a WHERE fragment. An
                // empty result means no filter, so every row of the view is returned.
                string queryConditionStr = CreateQueryConditionString.Create(queryCondition);

                sql = @"SELECT * FROM  Gy_V_OperationType ";
                if (queryConditionStr != "")		//有查询条件
                {

                    sql = sql + " WHERE " + queryConditionStr;
                }
                // ORDER BY is appended after the optional WHERE clause; putting it first would
                // yield invalid SQL.
                sql = sql + " ORDER BY OperationTypeCode ";
                // Null is passed in place of a condition table, since the conditions are already
                // written into the text; only InOperation is passed for any remaining
                // placeholders.
                sql = ReplaceSqlCommandText.RowReplace(sql, inOperationDT, null);


                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                dr["ReturnDataTableName"] = "BaseSetDataTable";
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                if (ProClass.Execute(out OutDataSet))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }
        }
        #endregion

        #region 条件查询
        /// <summary>
        /// Filters on the BillCode column, using the Value field from the first QueryCondition row.
        /// The Name field is read but never used in the SQL.
        /// </summary>
        public bool QuerySortCondition(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                string sql;
                //取出查询条件
                DataTable queryCondition = InDataSet.Tables["QueryCondition"];
 
                // QueryCondition must have at least one row, or indexing it throws and the method
                // returns false.
                string QueryCondition = queryCondition.Rows[0]["Name"].ToString().Trim();
                string QueryContent = queryCondition.Rows[0]["Value"].ToString().Trim();
                
                sql = @"SELECT * FROM  Gy_V_OperationType ";
                // A blank value, after trimming, adds no WHERE clause, so every operation type is
                // returned.
                if (QueryContent!="")
                {
                    // Each single quote is doubled so the value stays inside the SQL string
                    // literal. For example, O'Brien becomes O''Brien.
                    string escapedContent = QueryContent.Replace("'", "''");
                    // The same escaped value appears both in the equality test and in the trimmed
                    // non-blank test.
                    sql = sql + " WHERE BillCode = '" + escapedContent + "' and ltrim(rtrim('" + escapedContent + "')) <> ''";
                }
                sql = sql + " ORDER BY OperationTypeCode ";
                sql = ReplaceSqlCommandText.RowReplace(sql, inOperationDT, null);

                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                dr["ReturnDataTableName"] = "BaseSetDataTable";
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                if (ProClass.Execute(out OutDataSet))
                {

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理
                return false;
            }
        }
        #endregion

        #region 查询排序条件
        /// <summary>
        /// Returns the bill codes and names offered as choices. These are codes starting with 10,
        /// except the three listed, in code order. It ignores QueryCondition.
        /// </summary>
        public bool SortQueryCondition(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                string sql;

                // The statement is fixed and has no placeholders, so it skips the RowReplace step.
                sql = @"SELECT BillCode, BillName FROM Gy_Bill WHERE (BillCode like '10%') AND (BillCode NOT IN ('1010','1080','1090')) ORDER BY BillCode ";
                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                dr["ReturnDataTableName"] = "BaseSetDataTable";
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                if (ProClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }
        }
        #endregion

        #region 增加
        /// <summary>
        /// Adds one operation type from the first row of BaseSetDataTable, then refreshes
        /// InOutFlag. Both statements go into a single Execute call.
        /// </summary>
        public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                //执行SQL
                string sql;
                DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];
                sql = "INSERT INTO Gy_OperationType (BillCode,OperationTypeCode,OperationTypeName) VALUES ({'BillCode'},{'OperationTypeCode'},{'OperationTypeName'}) ";
                // ColReplace fills the three placeholders from the first BaseSetDataTable row;
                // that row must exist.
                sql = ReplaceSqlCommandText.ColReplace(sql, inOperationDT, BaseSetDataTable.Rows[0]);

                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                // No ReturnDataTableName is set, because the insert returns no rows.
                Sqldt.Rows.Add(dr);

                // Has no WHERE clause, so it sets InOutFlag on every row of Gy_OperationType,
                // including the one just inserted: 1 when BillCode is one of the five listed
                // codes, otherwise 0. It is added after the insert so the new row is covered.
                sql = "UPDATE Gy_OperationType SET InOutFlag = case when BillCode in ('1020','1021','1040','1060','1070') then 1 else 0 end ";
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                Sqldt.Rows.Add(dr);


                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                if (ProClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }
        }
        #endregion

        #region 更新
        /// <summary>
        /// Renames an existing operation type. Only OperationTypeName changes; the row is found by
        /// OperationTypeCode and BillCode is left alone.
        /// </summary>
        public bool Update(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                //执行SQL
                string sql;
                DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];
                sql = @"UPDATE Gy_OperationType SET OperationTypeName={'OperationTypeName'} WHERE OperationTypeCode = {'OperationTypeCode'}";
                // Both values are taken from the first BaseSetDataTable row, so that row must
                // contain OperationTypeCode as well as the new name.
                sql = ReplaceSqlCommandText.ColReplace(sql, inOperationDT, BaseSetDataTable.Rows[0]);

                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                if (ProClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// Deletes an operation type by code. Rows with FixedItemFlag = 1 are protected.
        /// </summary>
        public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {   //取得操作员信息
                DataTable inOperationDT = InDataSet.Tables["InOperation"];

                //构造输入参数
                string ConnectionString = inOperationDT.Rows[0]["ConnectionString"].ToString();

                //构造返回值
                DataAccessParameter Param = new DataAccessParameter(ConnectionString,
                    InDataSet.Tables["InOperation"]);
                DataTable Sqldt = Param.Tables["DataAccessSub"];
                DataRow dr;
                //执行SQL
                string sql;
                DataTable queryCondition = InDataSet.Tables["QueryCondition"];
                // For a fixed code, raiserror with severity 16 stops the statement with an error
                // instead of deleting. Otherwise only rows with FixedItemFlag = 0 are removed, so
                // an unknown code deletes nothing and still counts as success.
                sql = "if exists(select 1 from Gy_OperationType where (OperationTypeCode = {'OperationTypeCode'} and FixedItemFlag = 1 )) begin raiserror('固定业务类型,不可删除！',16,1) end else DELETE FROM Gy_OperationType WHERE (OperationTypeCode = {'OperationTypeCode'} and FixedItemFlag = 0 )";
                sql = ReplaceSqlCommandText.RowReplace(sql, inOperationDT, queryCondition);
               
                //构造返回值
                dr = Sqldt.NewRow();
                dr["CommandText"] = sql;
                Sqldt.Rows.Add(dr);

                //执行存储过程
                AccessSqlCommand ProClass = new AccessSqlCommand(Param);

                // If the fixed-item error reaches the caller, it does so through Execute's false
                // result or its output DataSet, not through the catch block below.
                if (ProClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable exceptionTable = new AddExceptionTable(OutDataSet, "", e.ToString());		// 异常处理

                return false;
            }

        }
        #endregion
    }
}
