/*
 * Builds a stored-procedure call from name/value condition rows and runs it through the
 * data-access layer. Query takes the connection string from the first row of the "InOperation"
 * table, starts every condition at a default, and overrides the defaults from the "QueryCondition"
 * rows. It formats the values into one Exec statement and adds it as a command row to the
 * parameter's "DataAccessSub" table before executing. The bool return and OutDataSet carry the
 * outcome; an exception instead yields a new DataSet holding an exception table.
 */
namespace VelveDex.BusinessRules.Kf
{
    using System;
    using System.Data;
    using VelveDex.BR.Common;
    using VelveDex.DA;

    public class Kf_AgoQuanQuery
    {
        public Kf_AgoQuanQuery()
        {
        }

        /// <summary>
        /// Requires InDataSet to hold "InOperation" with at least one row and "QueryCondition" with
        /// Name and Value columns; otherwise the lookup throws and the catch returns false.
        /// </summary>
        public bool Query(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter parameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = parameter.Tables["DataAccessSub"];
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // Flags default to 0, the date to today as yyyy-MM-dd, and text conditions to the
                // word null, which is still sent inside quotes as 'null'.
                string IsWareHouse = "0";
                string IsMaterialSort = "0";
                string IsMaterial = "0";
                string IsColor = "0";
                string QueryDate = DateTime.Now.ToString("yyyy-MM-dd");
                string WareHouseCode = "null";
                string MaterialSortCode = "null";
                string MaterialCode = "null";
                string ColorCode = "null";
                string Operation = "null";
                for (int i = 0; i < QueryCondition.Rows.Count; i++)
                {
                    string strVal = QueryCondition.Rows[i]["Value"].ToString().Trim();
                    // Blank values are skipped so defaults stand, unmatched names fall through the
                    // switch, and a repeated name keeps its last non-blank value.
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
                            case "QueryDate":
                                QueryDate = strVal;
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
                // Flags go unquoted through SqlNumber and text goes quoted through SqlText; e.g.
                // IsColor "1" and MaterialCode "A'1" appear as 1 and 'A''1'.
                string commandText = "Exec Kf_Sp_AgoQuanQuery '" + SqlText(QueryDate) + "'," + SqlNumber(IsWareHouse) + "," + SqlNumber(IsMaterialSort) + "," + SqlNumber(IsMaterial) + "," + SqlNumber(IsColor) + ",'" + SqlText(WareHouseCode) + "','" + SqlText(MaterialSortCode) + "','" + SqlText(MaterialCode) + "','" + SqlText(ColorCode) + "','" + SqlText(Operation) + "'";
                DataRow row = DataAccessSub.NewRow();
                row["CommandText"] = commandText;
                row["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(row);
                // The command row must already be in DataAccessSub here, since the command is
                // built from the same parameter object.
                AccessSqlCommand command = new AccessSqlCommand(parameter);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }

        private static string SqlText(string value)
        {
            // Doubling each quote keeps an embedded apostrophe inside the literal, so O'Neil is
            // sent as 'O''Neil'.
            return value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            int number;
            // Anything that is not a plain integer, such as "yes" or "1.5", becomes 0, while "+7"
            // is rewritten as 7.
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }
    }
}
