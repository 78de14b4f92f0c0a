/*
 * Runs two warehouse queries through the data-access layer, each driven by the tables of an input
 * DataSet. Both methods read a connection string from the first row of the InOperation table and
 * build a DataAccessParameter. Each adds one command row to that parameter's DataAccessSub table
 * and executes it with AccessSqlCommand. ConditionQueryOperation collects named filters from
 * QueryCondition and warehouse codes from Table1 into an Exec call, passing text arguments through
 * EscapeSqlText and numeric ones through SqlNumber. WareHouseOperation lists the warehouses
 * returned for a user function. Any exception is caught and reported as false, with an exception
 * table in a new DataSet.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// Kf_InOutDetailInfo 的摘要说明
    /// </summary>
    public class Kf_InOutDetailInfo
    {
        public Kf_InOutDetailInfo()
        {
        }
        /// <summary>
        /// 条件查询操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet) 
        {
        
            try
            {
                //获取连接串信息
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                // Only the first row of InOperation is read, and an empty table throws. The catch
                // block turns that into a false result.
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                //定义数据访问DataSet的参数
                DataAccessParameter DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                DataTable DataAccessSubDataTable = DataAccessParameter.Tables["DataAccessSub"];
                //访问条件表

                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];

                // Table1 must have a WareHouseCode column. Each of its rows adds one code to the
                // list sent to the procedure.
                DataTable WareHousetTable = InDataSet.Tables["Table1"].Copy();

                //变量

                string KjYearBegin = "";

                string PeriodBegin = "";

                string KjYearEnd = "";

                string PeriodEnd = "";

                // The flag filters start at "0". The three code filters start as the word null and
                // are later placed inside quotes like any supplied value.
                string IsMaterial = "0";

                string IsColor = "0";

                string MaterialSortCode = "null";

                string MaterialCode = "null";

                string ColorCode = "null";

                string IncludeNoCheckBill = "0";

                string strValue;

                //条件装载

                for (int i = 0; i < QueryConditionDataTable.Rows.Count; i++)
                {
                    strValue = QueryConditionDataTable.Rows[i]["Value"].ToString().Trim();

                    // A blank value leaves the default in place. Unknown names are ignored, and if
                    // a name repeats, its last non-blank value wins.
                    if (strValue != "")
                    {
                        switch (QueryConditionDataTable.Rows[i]["Name"].ToString().Trim())
                        {
                            case "KjYearBegin":
                                KjYearBegin = strValue;
                                break;
                            case "PeriodBegin":
                                PeriodBegin = strValue;
                                break;
                            case "KjYearEnd":
                                KjYearEnd = strValue;
                                break;
                            case "PeriodEnd":
                                PeriodEnd = strValue;
                                break;
                            case "IsMaterial":
                                IsMaterial = strValue;
                                break;
                            case "IsColor":
                                IsColor = strValue;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = strValue;
                                break;
                            case "MaterialCode":
                                MaterialCode = strValue;
                                break;
                            case "ColorCode":
                                ColorCode = strValue;
                                break;
                            case "IncludeNoCheckBill":
                                IncludeNoCheckBill = strValue;
                                break;
                        }
                    }
                }
                string WareHouseCode = string.Empty;

                foreach (DataRow row in WareHousetTable.Rows) 
                {
                    // A comma goes before every code, so rows A01 and B02 build ",A01,B02".
                    WareHouseCode += "," + row["WareHouseCode"].ToString();

                }
                // Dropping the leading comma turns ",A01,B02" into "A01,B02". With no rows the
                // list stays empty and is sent as ''.
                if (WareHouseCode != string.Empty) 
                {
                    WareHouseCode = WareHouseCode.Substring(1, WareHouseCode.Trim().Length - 1);
                }

                // The argument order is fixed: warehouse list, begin year, end year, begin period,
                // end period, the two flags, the three codes, then the unchecked-bill flag. A
                // PeriodBegin of "3" goes in as 3, while "3a" goes in as null.
                string ReplaceText = "Exec Kf_Sp_InOutDetailInfoAction '" + EscapeSqlText(WareHouseCode) + "'," + SqlNumber(KjYearBegin) + "," + SqlNumber(KjYearEnd) + "," + SqlNumber(PeriodBegin) + "," + SqlNumber(PeriodEnd) + "," + SqlNumber(IsMaterial) + "," + SqlNumber(IsColor) + ",'" + EscapeSqlText(MaterialSortCode) + "','" + EscapeSqlText(MaterialCode) + "','" + EscapeSqlText(ColorCode) + "'," + SqlNumber(IncludeNoCheckBill);

                DataRow NewRow = DataAccessSubDataTable.NewRow();

                NewRow["CommandText"] = ReplaceText;

                // The query result comes back under the table name ReturnTable.
                NewRow["ReturnDataTableName"] = "ReturnTable";

                DataAccessSubDataTable.Rows.Add(NewRow);

                AccessSqlCommand AccessSqlCommand = new AccessSqlCommand(DataAccessParameter);

                // OutDataSet is whatever Execute produces, and its success flag is returned
                // unchanged.
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }
            catch (Exception ex)
            {
                // A fresh DataSet is created here because the out parameter must be assigned
                // before returning.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;

            }

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubling each single quote keeps a value inside its quoted SQL literal, so a'b
            // becomes a''b. A null value is returned as null.
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值参数:非数值时使用null
        /// </summary>
        private static string SqlNumber(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                // Empty input is sent as SQL null, so the argument position in the Exec text
                // is never left empty.
                return "null";
            }
            decimal number;
            // Only an optional leading sign and a decimal point are accepted, using invariant
            // culture. "-1.5" passes, but "1,000", "1e3" and " 5" become null.
            if (decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
            {
                // The original text is returned, not the parsed decimal, so the caller's digits
                // appear in the Exec text exactly as given.
                return value;
            }
            return "null";
        }




        /// <summary>
        /// 查询仓库信息
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool WareHouseOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //获取连接串信息
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
               
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
               
                //定义数据访问DataSet的参数
                DataAccessParameter DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                DataTable DataAccessSubDataTable = DataAccessParameter.Tables["DataAccessSub"];
               

                // @UserCode is part of the command text and is not bound as a parameter. The text
                // returned by RowReplace, which receives the InOperation table, is what gets
                // stored.
                string CommandText = "SELECT * FROM Gy_WareHouse "
                                   + " WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ORDER BY WareHouseCode " ;



                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationDataTable, null);
                
                DataRow NewRow = DataAccessSubDataTable.NewRow();
                
                NewRow["CommandText"] = CommandText;
                
                NewRow["ReturnDataTableName"] = "ReturnTable";
                
                DataAccessSubDataTable.Rows.Add(NewRow);
                
                AccessSqlCommand AccessSqlCommand = new AccessSqlCommand(DataAccessParameter);
                
                // As in ConditionQueryOperation, the DataSet and the success flag come straight
                // from Execute.
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }


            }
            catch (Exception ex)
            {
                // Failures here are reported the same way as in ConditionQueryOperation, with an
                // exception table holding the exception text.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;

            }


        }





    }
}
