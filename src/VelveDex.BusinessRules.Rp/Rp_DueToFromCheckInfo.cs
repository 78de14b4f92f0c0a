/*
 * Builds SQL for a receivables/payables check screen and runs it through the data-access layer,
 * one public operation per request. Every operation reads the connection string from the first row
 * of the InOperation table and wraps it in a DataAccessParameter. It then adds one or more rows,
 * each carrying a CommandText, to that parameter's DataAccessSub table and hands the whole set to
 * AccessSqlCommand.Execute, whose result and output DataSet go straight back to the caller. Any
 * exception, such as a missing table or an empty InOperation, is caught and turned into a false
 * return with a fresh DataSet holding an exception table.
 */
using System;
using System.Data;
using System.IO;

using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
    /// <summary>
    /// 应收应付勾对表
    /// </summary>
    public class Rp_DueToFromCheckInfo
    {
        #region 构造函数
        /// <summary>
        ///     构造函数
        /// </summary>
        /// 
        public Rp_DueToFromCheckInfo()
        {
        }
        #endregion

        #region 查询的BR
        /// <summary>
        /// 查询的BR
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            #region 变量的声明及部分变量赋初值
            String ConnStr;
            DataTable InOperationTable;
            DataTable DASubTable;
            DataRow NewRow;
            DataTable QueryConditionTable;
            #endregion 变量的声明及部分变量赋初值,
            try
            {
                #region 提取出节点错误信息
                // Same setup as the other operations: an empty InOperation table makes Rows[0]
                // throw, which the catch reports as a failed call.
                InOperationTable = InDataSet.Tables["InOperation"];
                ConnStr = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter DA_Para = new DataAccessParameter(ConnStr, InDataSet.Tables["InOperation"]);
                DASubTable = DA_Para.Tables["DataAccessSub"];
                QueryConditionTable = InDataSet.Tables["QueryCondition"];
                #endregion
                #region 自动生成的获得查询条件的块
                // Each condition starts as the text null, so a condition that is absent or blank
                // leaves its stored-procedure argument at null.
                String XsSetKjYearStart = "null";
                String XsSetQ_PeriodStart = "null";
                String XsSetKjYearEnd = "null";
                String XsSetQ_PeriodEnd = "null";
                String XsSetBaccCode = "null";
                String XsSetMDefineItem1 = "null";


                String PCol;
                // Rows whose trimmed Value is empty are skipped, and names that match no case are
                // ignored; if a name repeats, the last non-empty value wins.
                for (int i = 0; i < QueryConditionTable.Rows.Count; i++)
                {
                    PCol = QueryConditionTable.Rows[i]["Value"].ToString().Trim();
                    if (PCol != "")
                    {
                        switch (QueryConditionTable.Rows[i]["Name"].ToString().Trim())
                        {
                            case "KjYearStart": XsSetKjYearStart = PCol; break;
                            case "PeriodStart": XsSetQ_PeriodStart = PCol; break;
                            case "KjYearEnd": XsSetKjYearEnd = PCol; break;
                            case "PeriodEnd": XsSetQ_PeriodEnd = PCol; break;
                            case "BaccCode": XsSetBaccCode = PCol; break;
                            case "MDefineItem1": XsSetMDefineItem1 = PCol; break;


                        }
                    }
                }
                #endregion
                #region 拼存储过程的调用
                string sqlCondition = CreateQueryConditionString.Create(QueryConditionTable);
                // Year and period go through SqlNumber and are written unquoted, while BaccCode
                // and MDefineItem1 are quoted text; with no BaccCode condition the procedure
                // receives the quoted text 'null', not SQL NULL.
                String XsSql = "EXEC Rp_Sp_DueToFromCheckInfoAction " + SqlNumber(XsSetKjYearStart) + ","
                    + SqlNumber(XsSetKjYearEnd) + ","
                    + SqlNumber(XsSetQ_PeriodStart) + ","
                    + SqlNumber(XsSetQ_PeriodEnd) + ",'"
                    + SqlText(XsSetBaccCode) + "','"
                    + SqlText(XsSetMDefineItem1) + "'";
                // The assembled call is still passed through RowReplace with the operation and
                // condition tables before it is queued.
                XsSql = ReplaceSqlCommandText.RowReplace(XsSql, InOperationTable, InDataSet.Tables["QueryCondition"]);
                #endregion
                #region 加入DataAccessSub
                //*插入并执行语句的执行部分BR

                //* 向Sub表中添加对应的条件
                NewRow = DASubTable.NewRow();
                NewRow["CommandText"] = XsSql;
                // Names the result table so the query rows come back under ReturnTable in
                // OutDataSet.
                NewRow["ReturnDataTableName"] = "ReturnTable";
                DASubTable.Rows.Add(NewRow);
                //*调用DataAccess执行数据访问
                AccessSqlCommand theCommand = new AccessSqlCommand(DA_Para);
                // The return value and OutDataSet come directly from Execute.
                if (theCommand.Execute(out OutDataSet) == true)
                    return true;
                else
                    return false;
                #endregion
            }
            catch (Exception e)
            {
                // The out parameter must be assigned on every path, so a new DataSet carries the
                // exception text back to the caller.
                OutDataSet = new DataSet();
                AddExceptionTable Add = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Writes an integer literal, or null when the text does not parse; "2023" gives 2023,
        /// while "abc" or "99999999999" (too large for int) both give null.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            return int.TryParse(value, out number) ? number.ToString() : "null";
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside its quoted literal, e.g. O'Neil becomes
        /// O''Neil; a null input comes back as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
        #endregion

        #region 检查密码的BR
        /// <summary>
        /// 检查密码的BR
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool CheckMimaOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            #region 变量的声明及部分变量赋初值
            String ConnStr;
            DataTable InOperationTable;
            DataTable DASubTable;
            DataRow NewRow;

            #endregion
            try
            {
                #region 提取出节点错误信息
                InOperationTable = InDataSet.Tables["InOperation"];
                ConnStr = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter DA_Para = new DataAccessParameter(ConnStr, InDataSet.Tables["InOperation"]);
                DASubTable = DA_Para.Tables["DataAccessSub"];
                #endregion
                #region 拼执行的SQL
                // Raises a severity-16 error when no Gy_Bacc row has the given BaccCode with a
                // matching MDefineItem1; both sides are trimmed and NULL counts as empty, so a
                // blank entry matches a NULL column.
                String XsSql = "\tif not exists(select 1 from Gy_Bacc where BaccCode = {'BaccCode'} and ltrim(rtrim(isnull(MDefineItem1,''))) = ltrim(rtrim(isnull({'MDefineItem1'},''))) ) " +
                    "begin" +
                    "\t raiserror('对帐密码不正确！',16,1) end";

                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                // The {'BaccCode'} and {'MDefineItem1'} placeholders are filled from the
                // QueryCondition table by RowReplace.
                XsSql = ReplaceSqlCommandText.RowReplace(XsSql, InOperationTable, QueryConditionTable);
                #endregion
                #region 加入DataAccessSub
                //*向Sub表中添加对应的条件

                NewRow = DASubTable.NewRow();
                NewRow["CommandText"] = XsSql;
                // No ReturnDataTableName is set, so the check returns no rows; success or failure
                // shows only in Execute's result.
                DASubTable.Rows.Add(NewRow);
                //*调用DataAccess执行数据访问

                AccessSqlCommand theCommand = new AccessSqlCommand(DA_Para);
                if (theCommand.Execute(out OutDataSet) == true)
                    return true;
                else
                    return false;
                #endregion
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable Add = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 批量查看的BR
        /// <summary>
        /// 批量查看的BR
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool BillLookOverOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            #region 变量的声明及部分变量赋初值
            String ConnStr;
            DataTable InOperationTable;
            DataTable DataAccessSubTable;
            #endregion
            try
            {
                #region 提取出节点错误信息
                InOperationTable = InDataSet.Tables["InOperation"];
                ConnStr = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter DA_Para = new DataAccessParameter(ConnStr, InDataSet.Tables["InOperation"]);
                // Sets the transaction option on the main access row so that the updates queued
                // below are sent together under that option.
                DA_Para.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1; //控制事务
                DataAccessSubTable = DA_Para.Tables["DataAccessSub"];
                #endregion

                String XsSql;
                DataRow NewRow;
                DataTable LookOverDataTable = InDataSet.Tables["LookOverData"];

                // Queues one UPDATE per LookOverData row; an empty table queues nothing, but
                // Execute is still called.
                for (int i = 0; i < LookOverDataTable.Rows.Count; i++)
                {
                    //修改是否查看
                    XsSql = "UPDATE Gy_InOutSub SET  IsLookOver = {IsLookOver} WHERE InOutMainID ={InOutMainID} AND InOutSubID = {InOutSubID}";
                    // ColReplace fills {IsLookOver}, {InOutMainID} and {InOutSubID} from the
                    // current row's columns, so LookOverData needs columns with those names.
                    XsSql = ReplaceSqlCommandText.ColReplace(XsSql, InOperationTable, LookOverDataTable.Rows[i]);
                    NewRow = DataAccessSubTable.NewRow();
                    NewRow["CommandText"] = XsSql;
                    DataAccessSubTable.Rows.Add(NewRow);
                }

                AccessSqlCommand theCommand = new AccessSqlCommand(DA_Para);
                if (theCommand.Execute(out OutDataSet) == true)
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable Add = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

    }
}
