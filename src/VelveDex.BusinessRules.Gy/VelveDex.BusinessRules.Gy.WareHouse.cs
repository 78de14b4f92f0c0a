/*
 * Runs the warehouse master-data operations for a caller that passes everything in one DataSet:
 * fetch one, fetch all, insert, update and delete. Each public method follows the same path. It
 * reads the connection string from the first row of the InOperation table and builds a
 * DataAccessParameter from it. It then queues one or more SQL templates as rows of that
 * parameter's DataAccessSub table, after ReplaceSqlCommandText has processed them against the
 * caller's data, and hands the batch to a single AccessSqlCommand.Execute call. The class holds no
 * fields, so no method depends on another having run first. Each method returns Execute's flag, or
 * false with an exception table when anything throws.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
    public class Gy_WareHouse
    {
        #region 构造
        public Gy_WareHouse()
        { }
        #endregion

        #region 查询
        #region 精确查询
        /// <summary>
        /// 精确查询一行
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Any failure inside lands in the catch below instead of reaching the caller. Examples
            // are a missing InOperation table (the name indexer returns null, so the next access
            // throws) or an empty one (Rows[0] throws).
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                // Only the first InOperation row supplies the connection string, though the whole
                // table is also handed to DataAccessParameter.
                string strConString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Ls_DataAccessParameter = new DataAccessParameter(strConString, InDataSet.Tables["InOperation"]);

                // Each row added to DataAccessSub carries one CommandText for the single Execute
                // call below.
                DataTable Ls_DATSub = Ls_DataAccessParameter.Tables["DataAccessSub"];

                #region 仓库查询
                string SqlStr;
                #region 原数据
                // The code to look up comes from the QueryCondition table, not BaseSetDataTable,
                // so a caller sends the key as a condition; RowReplace is given that table for the
                // WareHouseCode placeholder.
                SqlStr = "SELECT * FROM Gy_V_WareHouse WHERE WareHouseCode={'WareHouseCode'}";
                #endregion
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationDataTable, InDataSet.Tables["QueryCondition"]);

                DataRow dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;
                // Naming the result BaseSetDataTable matches the table Insert and Update read
                // their values from, so a fetched row can be edited and sent back in the same
                // shape.
                dr["ReturnDataTableName"] = "BaseSetDataTable";

                Ls_DATSub.Rows.Add(dr);

                #endregion

                //执行数据存取
                AccessSqlCommand op = new AccessSqlCommand(Ls_DataAccessParameter);
                // Execute assigns OutDataSet itself; the if only passes its success flag through.
                if (op.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // An out parameter must be assigned on every path, so the catch creates an empty
                // DataSet and AddExceptionTable records the exception text in it for callers that
                // get false.
                OutDataSet = new DataSet();
                AddExceptionTable addet = new AddExceptionTable(OutDataSet, "", err.ToString());

                return false;
            }

        }
        #endregion

        #region 查询全部行
        /// <summary>
        /// 查询全部行
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string strConString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Ls_DataAccessParameter = new DataAccessParameter(strConString, InDataSet.Tables["InOperation"]);

                DataTable Ls_DATSub = Ls_DataAccessParameter.Tables["DataAccessSub"];

                #region 仓库查询
                string SqlStr;
                #region 原数据
                // Sorting by WareHouseCode gives callers a stable listing order.
                SqlStr = "SELECT * FROM Gy_V_WareHouse ORDER BY WareHouseCode ";
                #endregion
                // Null is passed for the condition table because this template has no placeholders
                // to fill from the caller's data.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationDataTable, null);

                DataRow dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;
                dr["ReturnDataTableName"] = "BaseSetDataTable";

                Ls_DATSub.Rows.Add(dr);

                #endregion

                //执行数据存取
                AccessSqlCommand op = new AccessSqlCommand(Ls_DataAccessParameter);
                if (op.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addet = new AddExceptionTable(OutDataSet, "", err.ToString());

                return false;
            }

        }
        #endregion

        #region 插入基础资料
        /// <summary>
        /// 插入基础资料
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string strConString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Ls_DataAccessParameter = new DataAccessParameter(strConString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is set to 1 only in Insert and Delete, the two methods that
                // queue more than one statement; the single-statement methods leave it as
                // DataAccessParameter built it.
                Ls_DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable Ls_DATSub = Ls_DataAccessParameter.Tables["DataAccessSub"];

                #region 仓库插入
                string SqlStr;
                #region 原数据
                SqlStr = "INSERT INTO Gy_WareHouse (WareHouseCode,WareHouseName,PersonCode,Remark,StopFlag) VALUES ({'WareHouseCode'},{'WareHouseName'},{'PersonCode'},{'Remark'},{StopFlag}) ";
                #endregion
                // ColReplace takes values from the first row of BaseSetDataTable, so one call
                // inserts one warehouse. Extra rows are ignored, and an empty table throws into
                // the catch.
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationDataTable, InDataSet.Tables["BaseSetDataTable"].Rows[0]);

                DataRow dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;

                Ls_DATSub.Rows.Add(dr);
                #region 原数据
                // Links user code 'Admin' to the new warehouse in Gy_UserWareHouse. The
                // if-not-exists guard skips the insert when that pair already exists, so running
                // it twice adds no duplicate link row.
                SqlStr = "if not exists(SELECT 1 FROM Gy_UserWareHouse WHERE (UserCode = 'Admin') AND (WareHouseCode = {'WareHouseCode'})) INSERT INTO Gy_UserWareHouse (UserCode, WareHouseCode) VALUES ('Admin',{'WareHouseCode'}) ";
                #endregion
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationDataTable, InDataSet.Tables["BaseSetDataTable"].Rows[0]);

                // A fresh DataRow is needed for each statement, because adding the earlier dr
                // again would throw: it already belongs to the table.
                dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;
                Ls_DATSub.Rows.Add(dr);

                #endregion

                //执行数据存取
                AccessSqlCommand op = new AccessSqlCommand(Ls_DataAccessParameter);
                if (op.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addet = new AddExceptionTable(OutDataSet, "", err.ToString());

                return false;
            }
        }
        #endregion
        #endregion

        #region 更新
        #region 更新基础资料
        /// <summary>
        /// 更新基础资料
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool Update(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string strConString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Ls_DataAccessParameter = new DataAccessParameter(strConString, InDataSet.Tables["InOperation"]);

                DataTable Ls_DATSub = Ls_DataAccessParameter.Tables["DataAccessSub"];

                #region 仓库更新
                string SqlStr;
                #region 原数据
                // WareHouseCode appears only in the WHERE clause, so Update cannot change a
                // warehouse's key. A code with no matching row updates nothing, and this method
                // makes no check on the affected row count.
                SqlStr = "UPDATE Gy_WareHouse SET WareHouseName={'WareHouseName'}, PersonCode={'PersonCode'}, Remark={'Remark'}, StopFlag={StopFlag} WHERE WareHouseCode = {'WareHouseCode'}";
                #endregion
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationDataTable, InDataSet.Tables["BaseSetDataTable"].Rows[0]);

                DataRow dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;

                Ls_DATSub.Rows.Add(dr);
                #endregion

                //执行数据存取
                AccessSqlCommand op = new AccessSqlCommand(Ls_DataAccessParameter);
                if (op.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addet = new AddExceptionTable(OutDataSet, "", err.ToString());

                return false;
            }
        }
        #endregion
        #endregion

        #region 删除
        /// <summary>
        /// 删除基础资料
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string strConString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Ls_DataAccessParameter = new DataAccessParameter(strConString, InDataSet.Tables["InOperation"]);
                Ls_DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable Ls_DATSub = Ls_DataAccessParameter.Tables["DataAccessSub"];

                #region 仓库删除
                string SqlStr;
                #region 原数据
                // The link rows in Gy_RoleWareHouse and Gy_UserWareHouse are queued before the
                // Gy_WareHouse row. The warehouse row is removed last, so once all three
                // statements run no link to its code remains.
                SqlStr = "DELETE FROM Gy_RoleWareHouse WHERE (WareHouseCode = {'WareHouseCode'})";
                #endregion
                // Delete takes the key from QueryCondition, as QueryOne does, not from
                // BaseSetDataTable as Insert and Update do.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationDataTable, InDataSet.Tables["QueryCondition"]);

                DataRow dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;

                Ls_DATSub.Rows.Add(dr);

                #region 原数据
                SqlStr = "DELETE FROM Gy_UserWareHouse WHERE (WareHouseCode = {'WareHouseCode'})";
                #endregion
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationDataTable, InDataSet.Tables["QueryCondition"]);

                dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;

                Ls_DATSub.Rows.Add(dr);

                #region 原数据
                SqlStr = "DELETE FROM Gy_WareHouse WHERE (WareHouseCode = {'WareHouseCode'})";
                #endregion
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationDataTable, InDataSet.Tables["QueryCondition"]);

                dr = Ls_DATSub.NewRow();
                dr["CommandText"] = SqlStr;

                Ls_DATSub.Rows.Add(dr);
                #endregion
                //执行数据存取
                AccessSqlCommand op = new AccessSqlCommand(Ls_DataAccessParameter);
                if (op.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // This is the same failure shape as the other methods: an empty DataSet carrying
                // the exception text, with false returned.
                OutDataSet = new DataSet();
                AddExceptionTable addet = new AddExceptionTable(OutDataSet, "", err.ToString());

                return false;
            }
        }
        #endregion
    }
}
