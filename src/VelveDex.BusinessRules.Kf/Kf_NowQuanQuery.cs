/*
 * Runs the Kf_Sp_NowQuanQuery stored procedure with warehouse, material sort, material and color
 * filters taken from name/value rows in the input DataSet. Query reads the connection string and
 * the QueryCondition table, fills nine parameters from defaults and supplied values, builds an
 * Exec statement through SqlNumber and SqlText, adds it as a DataAccessSub row and hands the
 * parameters to AccessSqlCommand. Any exception is returned as false with an exception table in
 * OutDataSet.
 */
using System;
using System.Globalization;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    public class Kf_NowQuanQuery
    {
        public Kf_NowQuanQuery()
        {
        }


        public bool Query(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {

                DataTable InOperation = InDataSet.Tables["InOperation"];

                // Only the first InOperation row is read; an empty table throws and ends up in the
                // catch block.
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);


                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                DataRow addrow;

                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];

                // Flags default to "0" and codes to the literal text "null", which reaches the
                // procedure quoted as 'null' when no condition row supplies a value.
                string IsWareHouse = "0";
                string IsMaterialSort = "0";
                string IsMaterial = "0";
                string IsColor = "0";
                string WareHouseCode = "null";
                string MaterialSortCode = "null";
                string MaterialCode = "null";
                string ColorCode = "null";
                string Operation = "null";

                string strVal;

                for (int i = 0; i < QueryCondition.Rows.Count; i++)
                {
                    strVal = QueryCondition.Rows[i]["Value"].ToString().Trim();
                    // Blank values are skipped so the defaults stay, names not listed in the
                    // switch are ignored, and a repeated name keeps its last non-blank value.
                    if (strVal != "")
                    {
                        switch (QueryCondition.Rows[i]["Name"].ToString().Trim())
                        {
                            case "IsWareHouse":
                                IsWareHouse = strVal;
                                break;
                            case "IsMaterialSort":
                                IsMaterialSort = strVal;
                                break;
                            case "IsMaterial":
                                IsMaterial = strVal;
                                break;
                            case "IsColor":
                                IsColor = strVal;
                                break;
                            case "WareHouseCode":
                                WareHouseCode = strVal;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = strVal;
                                break;
                            case "MaterialCode":
                                MaterialCode = strVal;
                                break;
                            case "ColorCode":
                                ColorCode = strVal;
                                break;
                            case "Operation":
                                Operation = strVal;
                                break;
                        }
                    }
                }

                // Flags go in unquoted after integer validation, and codes go in single quotes
                // after embedded quotes are doubled, so MaterialCode O'Neil becomes 'O''Neil'.
                string strSql = "Exec Kf_Sp_NowQuanQuery " +
                    SqlNumber(IsWareHouse) + "," +
                    SqlNumber(IsMaterialSort) + "," +
                    SqlNumber(IsMaterial) + "," +
                    SqlNumber(IsColor) + ",'" +
                    SqlText(WareHouseCode) + "','" +
                    SqlText(MaterialSortCode) + "','" +
                    SqlText(MaterialCode) + "','" +
                    SqlText(ColorCode) + "','" +
                    SqlText(Operation) + "'";

                addrow = dataAccessSubTable.NewRow();

                addrow["CommandText"] = strSql;
                // ReturnTable is the name requested for the result table in OutDataSet.
                addrow["ReturnDataTableName"] = "ReturnTable";
                dataAccessSubTable.Rows.Add(addrow);

                if (new AccessSqlCommand(dataAccessParameter).Execute(out OutDataSet))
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
                // The out parameter must be assigned on every path, so the catch creates an empty
                // DataSet and adds the exception text to it.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Non-integer text such as "yes" or "1.5" becomes "0", while "-2" passes through as -2.
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "0";
        }

        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside its quoted SQL literal.
            return value.Replace("'", "''");
        }
    }
}
