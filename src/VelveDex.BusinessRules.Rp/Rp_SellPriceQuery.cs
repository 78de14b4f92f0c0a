/*
 * Runs a selling-price query. It reads a connection string and name/value query conditions from
 * the incoming DataSet and builds an EXEC call to Rp_Sp_SellPriceQueryAction with three quoted
 * arguments. It queues that command as a DataAccessSub row in a DataAccessParameter and executes
 * it through AccessSqlCommand. The result comes back through the out DataSet. On an exception, an
 * exception table is added to a fresh DataSet and false is returned.
 */
using System;
using System.Data;
using VelveDex.DA;
using System.IO;

namespace VelveDex.BusinessRules.Rp
{
    public class Rp_SellPriceQuery
    {
        public Rp_SellPriceQuery()
        {
        }

        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                // Only the first InOperation row supplies the connection string, so an empty
                // InOperation table throws and ends in the catch block.
                string connectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                VelveDex.BR.Common.DataAccessParameter parameter = new VelveDex.BR.Common.DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = parameter.Tables["DataAccessSub"];

                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                // Unset conditions keep the text null, which is later quoted, so the procedure
                // receives the string 'null' rather than SQL NULL.
                string BillDate = "null";
                string MaterialSortCode = "null";
                string MaterialCode = "null";

                for (int i = 0; i < QueryConditionTable.Rows.Count; i++)
                {
                    string value = QueryConditionTable.Rows[i]["Value"].ToString().Trim();
                    // Blank or whitespace-only values are skipped, a later row with the same name
                    // overwrites an earlier one, and unrecognised names are ignored.
                    if (value != "")
                    {
                        switch (QueryConditionTable.Rows[i]["Name"].ToString().Trim())
                        {
                            case "BillDate":
                                BillDate = value;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = value;
                                break;
                            case "MaterialCode":
                                MaterialCode = value;
                                break;
                            default:
                                break;
                        }
                    }
                }

                string conditionString = VelveDex.BR.Common.CreateQueryConditionString.Create(QueryConditionTable);

                // Arguments are positional (date, sort code, material code), and single quotes are
                // doubled to keep each value inside its literal, e.g. O'Neil becomes 'O''Neil'.
                string commandText = @"EXEC Rp_Sp_SellPriceQueryAction '"
                    + BillDate.Replace("'", "''") + "','"
                    + MaterialSortCode.Replace("'", "''") + "','"
                    + MaterialCode.Replace("'", "''") + "'";
                commandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(commandText, InOperationTable, InDataSet.Tables["QueryCondition"]);

                // The row must be added to the parameter's DataAccessSub table before
                // AccessSqlCommand is built from it; results are requested under the name
                // ReturnTable.
                DataRow DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = commandText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand SE = new VelveDex.DA.AccessSqlCommand(parameter);
                if (SE.Execute(out OutDataSet))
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
                // OutDataSet must be assigned on every path as an out parameter, so a new DataSet
                // carries the exception details.
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
    }
}
