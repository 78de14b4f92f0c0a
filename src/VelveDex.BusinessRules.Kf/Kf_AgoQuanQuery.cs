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

        public bool Query(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable table3 = InDataSet.Tables["InOperation"];
                // This assumes InOperation has at least one row. A missing table or row throws and
                // ends up in the error table.
                string ConnectionString = table3.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter parameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable table = ((DataSet) parameter).Tables["DataAccessSub"];
                DataTable table2 = InDataSet.Tables["QueryCondition"];
                string str2 = "0";
                string str3 = "0";
                string str4 = "0";
                string str5 = "0";
                // With no QueryDate condition, the query defaults to today's date on the server
                // clock, formatted as yyyy-MM-dd.
                string str6 = DateTime.Now.ToString("yyyy-MM-dd");
                string str7 = "null";
                string str8 = "null";
                string str9 = "null";
                string str10 = "null";
                string str11 = "null";
                for (int i = 0; i < table2.Rows.Count; i++)
                {
                    string str12 = table2.Rows[i]["Value"].ToString().Trim();
                    // Blank values are skipped, so the defaults stay in place. A name that appears
                    // twice keeps its last non-blank value, and unknown names are ignored.
                    if (str12 != "")
                    {
                        switch (table2.Rows[i]["Name"].ToString().Trim())
                        {
                            case "IsWareHouse":
                                str2 = str12;
                                break;
                            case "IsMaterialSort":
                                str3 = str12;
                                break;
                            case "IsMaterial":
                                str4 = str12;
                                break;
                            case "IsColor":
                                str5 = str12;
                                break;
                            case "QueryDate":
                                str6 = str12;
                                break;
                            case "WareHouseCode":
                                str7 = str12;
                                break;
                            case "MaterialSortCode":
                                str8 = str12;
                                break;
                            case "MaterialCode":
                                str9 = str12;
                                break;
                            case "ColorCode":
                                str10 = str12;
                                break;
                            case "Operation":
                                str11 = str12;
                                break;
                        }
                    }
                }
                // Values are spliced into the command text, so each goes through a helper first.
                // Text values sit inside single quotes, and numeric flags are passed bare. Unset
                // codes are sent as the literal text 'null', not SQL NULL.
                string commandText = "Exec Kf_Sp_AgoQuanQuery '" + SqlText(str6) + "'," + SqlNumber(str2) + "," + SqlNumber(str3) + "," + SqlNumber(str4) + "," + SqlNumber(str5) + ",'" + SqlText(str7) + "','" + SqlText(str8) + "','" + SqlText(str9) + "','" + SqlText(str10) + "','" + SqlText(str11) + "'";
                DataRow row = table.NewRow();
                row["CommandText"] = commandText;
                // The stored procedure's result set is returned in OutDataSet under the table name
                // ReturnTable.
                row["ReturnDataTableName"] = "ReturnTable";
                table.Rows.Add(row);
                AccessSqlCommand command = new AccessSqlCommand((DataSet) parameter);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                // On any exception, callers get a new DataSet holding the exception text instead
                // of the query result.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }

        private static string SqlText(string value)
        {
            // Doubling each single quote keeps the value inside its SQL string literal. For
            // example, O'Neil becomes O''Neil.
            return value.Replace("'", "''");
        }

        private static string SqlNumber(string value)
        {
            int number;
            // Anything that is not an integer becomes 0, the same default as an unset flag. For
            // example, "1" stays 1 and "yes" becomes 0.
            return int.TryParse(value, out number) ? number.ToString() : "0";
        }
    }
}
