/*
 * Builds and runs one stored-procedure call for a summary report from a request DataSet.
 * ConditionQueryOperation reads the connection string from the InOperation table and collects
 * filter values from the QueryCondition rows. It formats those values into an EXEC statement with
 * SqlNumber and SqlText, passes the statement through ReplaceSqlCommandText, and adds it as a row
 * to the DataAccessSub table that AccessSqlCommand executes. Any exception is caught and returned
 * as an exception table in a new DataSet, with false as the result.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
    public class Rp_GPSumInfo
    {
        public Rp_GPSumInfo()
        { 
        
        }

        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_tb = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read. An empty table throws, and the catch
                // below handles it.
                string ConnectionString = InOperation_tb.Rows[0]["ConnectionString"].ToString();

               
                // The command row built below is appended to this object's DataAccessSub table,
                // which is what gets executed.
                DataAccessParameter myDataAccess = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub_tb = myDataAccess.Tables["DataAccessSub"];

                DataTable QueryCondition_tb = InDataSet.Tables["QueryCondition"];

                //初期化条件
                //会计年度 专用
                string pKjYearStart   = "null";
                string pPeriodStart   = "null";
                string pKjYearEnd     = "null";
                string pPeriodEnd     = "null";
                string pBaccCode      = "null";
                string pGPSortCode    = "null";
                // These defaults are SQL text. Unset years and periods become NULL, while the two
                // flags default to 0.
                string pRadCheck      = "0";
                string pIncludeNoCheckBill = "0";

                string QueryConditionValue;

                //遍历条件
                for (int j = 0; j < QueryCondition_tb.Rows.Count; j++)
                {
                    QueryConditionValue = QueryCondition_tb.Rows[j]["Value"].ToString().Trim();

                    // Blank values keep their defaults and unknown names are ignored. If a name
                    // repeats, the last non-blank value wins.
                    if (QueryConditionValue != "")
                    {
                        switch(QueryCondition_tb.Rows[j]["Name"].ToString().Trim())
                        { 
                            case "KjYearStart":
                                pKjYearStart = QueryConditionValue;
                                break;
                            case "PeriodStart":
                                pPeriodStart = QueryConditionValue;
                                break;
                            case "KjYearEnd":
                                pKjYearEnd = QueryConditionValue;
                                break;
                            case "PeriodEnd":
                                pPeriodEnd = QueryConditionValue;
                                break;
                            case "BaccCode":
                                pBaccCode = QueryConditionValue;
                                break;
                            case "GPSortCode":
                                pGPSortCode = QueryConditionValue;
                                break;
                            case "RadCheck":
                                pRadCheck = QueryConditionValue;
                                break;
                            case "IncludeNoCheckBill":
                                pIncludeNoCheckBill = QueryConditionValue;
                                break;
                        }
                    }
                }

                string QueryConditionString = CreateQueryConditionString.Create(QueryCondition_tb);

                // Years are passed before periods, which differs from the declaration order.
                // Numbers go in unquoted, so a PeriodStart of "abc" becomes null. Text goes in
                // quoted, so an unset BaccCode is sent as the string 'null', not SQL NULL, and O'B
                // becomes 'O''B'.
                string CommandText = "EXEC Rp_Sp_GPSumInfoAction " + SqlNumber(pKjYearStart, "null") + "," + SqlNumber(pKjYearEnd, "null") + "," + SqlNumber(pPeriodStart, "null") + "," + SqlNumber(pPeriodEnd, "null") + ",'" + SqlText(pBaccCode) + "','" + SqlText(pGPSortCode) + "'," + SqlNumber(pRadCheck, "0") + "," + SqlNumber(pIncludeNoCheckBill, "0");

                //加入查询条件
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation_tb, InDataSet.Tables["QueryCondition"]);


                //--增加操作单元格表内容
                DataRow row = DataAccessSub_tb.NewRow();
                row["CommandText"]         = CommandText;
                row["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub_tb.Rows.Add(row);

                AccessSqlCommand myAccess = new AccessSqlCommand(myDataAccess);
                // The result simply mirrors Execute, which also fills OutDataSet.
                if (myAccess.Execute(out OutDataSet))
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
                // The out parameter must be assigned on every path, so the error details go into a
                // fresh DataSet.
                OutDataSet = new DataSet();

                AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());

                return false;
            }
        }

        private static string SqlNumber(string value, string fallback)
        {
            long number;
            // The original string is returned rather than the parsed number, so "12" stays "12",
            // while "1.5" or "null" gives the fallback.
            return long.TryParse(value, out number) ? value : fallback;
        }

        private static string SqlText(string value)
        {
            // A null value passes through unchanged, and every other value has its single quotes
            // doubled so it stays inside the quoted literal.
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
