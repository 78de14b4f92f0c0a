/*
 * Builds the EXEC text for one of two stored procedures from name and value rows, runs it through
 * the data access layer and hands back the data set that layer fills. Both public methods follow
 * the same path. They read the connection string from the first InOperation row and build a
 * DataAccessParameter from that table. They collect conditions from QueryCondition, quote each
 * argument through SqlText, and add one row with CommandText and ReturnDataTableName to the
 * parameter set's DataAccessSub table before executing it with AccessSqlCommand. The class keeps
 * no fields, so calls share no state.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Xs
{
    /// <summary>
    /// 采购到货缺货明细表。
    /// </summary>
    public class Xs_OrderAbsenceInfo
    {
        /// <summary>
        /// Nothing is set up here; each method works only from the DataSet passed to it, so one
        /// instance can serve any number of calls.
        /// </summary>
        public Xs_OrderAbsenceInfo() { }

        /// <summary>
        /// 搜索条件查询函数。
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            //条件输入表
            DataTable InOperationTable;
            //参数数据集
            DataAccessParameter ParameterDS;
            //数据表
            DataTable InDataAccessTable;
            DataRow InDataAccessRow;
            //参数
            string strBeginBillDate = "null";
            // An unset condition keeps the text null, which is later written inside quotes, so the
            // procedure receives the string 'null' rather than SQL NULL; the two flags default to
            // '0' instead.
            string strEndBillDate = "null";
            string strBeginConDate = "null";
            string strEndConDate = "null";
            string strBaccCode = "null";
            string strMaterialSortCode = "null";
            string strMaterialCode = "null";
            string strColorCode = "null";
            string strIncludeNoCheckBill = "0";
            string strNoDeliverBill = "0";
            string strOperation = "null";

            try
            {
                //获取连接字符串
                InOperationTable = InDataSet.Tables["InOperation"];
                // Only row 0 of InOperation is read; a missing table or an empty one throws here,
                // which lands in the catch block and returns false.
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                //实例化参数类
                ParameterDS = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //获得处理存储过程信息数据表
                InDataAccessTable = ParameterDS.Tables["DataAccessSub"];

                //查询条件表
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                string tmpValue = "";
                for (int row = 0; row < QueryCondition.Rows.Count; row++)
                {
                    // Values are trimmed, so a value of spaces counts as empty and leaves the
                    // default in place.
                    tmpValue = QueryCondition.Rows[row]["Value"].ToString().Trim();
                    if (tmpValue != "")
                    {
                        // Names are trimmed and matched exactly, case included; unknown names are
                        // ignored, and if a name appears twice the last non-empty value wins.
                        switch (QueryCondition.Rows[row]["Name"].ToString().Trim())
                        {
                            case "BeginBillDate":
                                strBeginBillDate = tmpValue;
                                break;
                            case "EndBillDate":
                                strEndBillDate = tmpValue;
                                break;
                            case "BeginConDate":
                                strBeginConDate = tmpValue;
                                break;
                            case "EndConDate":
                                 strEndConDate = tmpValue;
                                 break;
                            case "BaccCode":
                                    strBaccCode = tmpValue;
                                    break;
                            case "MaterialSortCode":
                                strMaterialSortCode = tmpValue;
                                break;
                            case "MaterialCode":
                                strMaterialCode = tmpValue;
                                break;
                            case "ColorCode":
                                strColorCode = tmpValue;
                                 break;
                            case "IncludeNoCheckBill":
                                strIncludeNoCheckBill = tmpValue;
                                break;
                            case "NoDeliverBill":
                                strNoDeliverBill = tmpValue;
                                break;
                            case "Operation":
                                strOperation = tmpValue;
                                break;
                        }
                    }
                }

                //取得要执行的SQL命令
                string strSQL = "EXEC Xs_Sp_OrderAbsenceInfoAction '" + 
                                    SqlText(strBeginBillDate) + "','" + 
                                    SqlText(strEndBillDate) + "','" + 
                                    SqlText(strBeginConDate) + "','" +
                                    SqlText(strEndConDate) + "','" + 
                                    SqlText(strBaccCode) + "','" + 
                                    SqlText(strMaterialSortCode) + "','" + 
                                    SqlText(strMaterialCode) + "','" +
                                    SqlText(strColorCode) + "','" + 
                                    SqlText(strIncludeNoCheckBill) + "','" +
                                    SqlText(strOperation) + "','" +
                                    SqlText(strNoDeliverBill) + "'";

                //填入数据源表
                InDataAccessRow = InDataAccessTable.NewRow();
                // The EXEC text holds eleven positional quoted arguments, with Operation tenth and
                // NoDeliverBill last, so moving one changes which procedure parameter receives it;
                // a value such as A'B reaches the procedure as 'A''B'.
                InDataAccessRow["CommandText"] = strSQL;
                // This table name travels in the same row as the command; the other query uses
                // AbsenceOrderInfo, so the two result sets carry different names.
                InDataAccessRow["ReturnDataTableName"] = "ReturnTable";
                // AccessSqlCommand is built from ParameterDS alone, so adding the row to
                // ParameterDS's own DataAccessSub table is how the command reaches it; the row
                // must be added before that constructor runs.
                InDataAccessTable.Rows.Add(InDataAccessRow);
                
                //执行
                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(ParameterDS);
                // The method returns whatever Execute reports, and OutDataSet is the set that
                // Execute fills in either case.
                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception, including missing tables or columns, gives a fresh DataSet to
                // which AddExceptionTable adds the full exception text, and the method returns
                // false.
                OutDataSet = new DataSet();
                //返回服务器异常
                new AddExceptionTable(OutDataSet, "", ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// 到货信息查询函数。
        /// </summary>
        public bool AbsenceInfoQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            //条件输入表
            DataTable InOperationTable;
            //参数数据集
            DataAccessParameter ParameterDS;
            //数据表
            DataTable InDataAccessTable;
            DataRow InDataAccessRow;
            //参数
            string strBeginBillDate = "null";
            string strEndBillDate = "null";
            string strBeginConDate = "null";
            string strEndConDate = "null";
            string strBaccCode = "null";
            string strIncludeNoCheckBill = "0";
            // This query has no material, color or operation conditions, so those names in
            // QueryCondition fall through the switch and are ignored.
            string strNoDeliverBill = "0";

            try
            {
                //获取连接字符串
                InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                //实例化参数类
                ParameterDS = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //获得处理存储过程信息数据表
                InDataAccessTable = ParameterDS.Tables["DataAccessSub"];

                //查询条件表
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // InParameter is read separately from the conditions; if the table is absent, the
                // foreach below throws and the catch block returns false.
                DataTable InParameter = InDataSet.Tables["InParameter"];
                string tmpValue = "";

                for (int row = 0; row < QueryCondition.Rows.Count; row++)
                {
                    tmpValue = QueryCondition.Rows[row]["Value"].ToString().Trim();
                    if (tmpValue != "")
                    {
                        switch (QueryCondition.Rows[row]["Name"].ToString().Trim())
                        {
                            case "BeginBillDate":
                                strBeginBillDate = tmpValue;
                                break;
                            case "EndBillDate":
                                strEndBillDate = tmpValue;
                                break;
                            case "BeginConDate":
                                strBeginConDate = tmpValue;
                                break;
                            case "EndConDate":
                                strEndConDate = tmpValue;
                                break;
                            case "BaccCode":
                                strBaccCode = tmpValue;
                                break;
                            case "IncludeNoCheckBill":
                                strIncludeNoCheckBill = tmpValue;
                                break;
                            case "NoDeliverBill":
                                strNoDeliverBill = tmpValue;
                                break;
                        }
                    }
                }

                // The order-note code defaults to the text null and is the only InParameter value
                // placed in the command.
                string strMatInCode = "null";
                string strPurQuantity = "0";
                //取出参数表参数 
                foreach (DataRow row in InParameter.Rows)
                {
                    // Only the name is trimmed here: the value is used untrimmed, and unlike
                    // QueryCondition, an empty value still replaces the default, with later rows
                    // overwriting earlier ones.
                    if (row["Name"].ToString().Trim() == "MatInCode")
                        strMatInCode = row["Value"].ToString();

                    if (row["Name"].ToString().Trim() == "PurQuantity")
                        strPurQuantity = row["Value"].ToString();
                }

                //取得要执行的SQL命令
                string strSQL = "EXEC Xs_Sp_OrderAbsenceOrderInfoAction '" +
                                    SqlText(strMatInCode) + "','" + //入库单编号
                                    SqlText(strBeginBillDate) + "','" + //采购开始日期
                                    SqlText(strEndBillDate) + "','" + //采购结束日期
                                    SqlText(strBeginConDate) + "','" + //要求到货开始日期
                                    SqlText(strEndConDate) + "','" + //要求到货结束日期
                                    SqlText(strBaccCode) + "','" + //客户编号
                                    SqlText(strIncludeNoCheckBill) + "','" + //验收中的数量是否包括未验收入库单中的
                                    SqlText(strNoDeliverBill) + "'";//未发货采购单是否包括

                //填入数据源表
                InDataAccessRow = InDataAccessTable.NewRow();
                InDataAccessRow["CommandText"] = strSQL;
                // Eight positional arguments go to this procedure, with the order-note code first
                // and the NoDeliverBill flag last, and the result is named AbsenceOrderInfo.
                InDataAccessRow["ReturnDataTableName"] = "AbsenceOrderInfo";
                InDataAccessTable.Rows.Add(InDataAccessRow);
                
                //执行
                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(ParameterDS);
                // As in the first query, the result and OutDataSet come straight from Execute.
                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Failures are reported the same way as in the first query: a new DataSet with the
                // exception text added, and false returned.
                OutDataSet = new DataSet();
                //返回服务器异常
                new AddExceptionTable(OutDataSet, "", ex.ToString());

                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号。
        /// </summary>
        private static string SqlText(string value)
        {
            // A null value becomes an empty string, so the argument is written as ''; the callers
            // here pass ToString results, which a DBNull cell turns into an empty string.
            if (value == null)
                return "";
            // Each single quote is doubled so that the value stays inside its quoted argument, for
            // example it's becomes it''s.
            return value.Replace("'", "''");
        }
    }
}
