/*
 * Runs a profit query for the sale and return data by building a stored-procedure call from the
 * caller's query conditions. The connection string comes from the first row of the InOperation
 * table, and that table also builds the data-access parameters. The BillDate, MaterialSortCode and
 * MaterialCode values from QueryCondition are quoted into an EXEC statement. That statement is
 * queued as a row in DataAccessSub and executed through AccessSqlCommand.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
    public class Rp_SellReProfitQuery
    {
        public Rp_SellReProfitQuery()
        {
        }

        /// <summary>
        /// Returns true only when the command executes successfully; otherwise it returns false,
        /// and after an exception OutDataSet carries an exception table.
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            //查询操作
            string LocalCommandText;
            DataTable DataAccessSubTable;
            DataRow SqlCommandRow;
            try
            {
                //构造SqlCommand.CommandText
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                //构造数据库连接字符串
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccess = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataAccessSubTable = DataAccess.Tables["DataAccessSub"];


                DataTable ConditionTable = InDataSet.Tables["QueryCondition"];
                // A condition that is not supplied keeps the literal text null, so it is sent
                // quoted as 'null' and not as SQL NULL.
                string DateValue = "null";
                string MaterialSortCode = "null";
                string MaterialCode = "null";
                string ConditionValue;
                //条件选择处理
                for (int i = 0; i < ConditionTable.Rows.Count; i++)
                {
                    ConditionValue = ConditionTable.Rows[i]["Value"].ToString().Trim();
                    // Blank or whitespace-only values are skipped, so the default stays; if a name
                    // repeats, the later row wins.
                    if (ConditionValue != "")
                    {

                        // Rows with any other name are ignored.
                        switch (ConditionTable.Rows[i]["Name"].ToString().Trim())
                        {
                            case "BillDate":
                                DateValue = ConditionValue;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = ConditionValue;
                                break;
                            case "MaterialCode":
                                MaterialCode = ConditionValue;
                                break;
                        }

                    }
                }
                // 条件构造过程结束
                LocalCommandText = VelveDex.BR.Common.CreateQueryConditionString.Create(ConditionTable);
                // Arguments go in the fixed order date, sort code, material code, and doubling
                // quotes keeps O'Neil inside its literal as 'O''Neil'. With only MaterialCode=A1
                // this gives: EXEC Rp_Sp_SellReProfitQueryAction 'null','null','A1'.
                LocalCommandText = "EXEC Rp_Sp_SellReProfitQueryAction '"+DateValue.Replace("'", "''")+"','"+MaterialSortCode.Replace("'", "''")+"','"+MaterialCode.Replace("'", "''")+"'";
                LocalCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(LocalCommandText, InOperationTable, InDataSet.Tables["QueryCondition"]);
                SqlCommandRow = DataAccessSubTable.NewRow();
                SqlCommandRow["CommandText"] = LocalCommandText;
                SqlCommandRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(SqlCommandRow);
                
                //进行数据访问
                VelveDex.DA.AccessSqlCommand accessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccess);
                if (accessSqlCommand.Execute(out OutDataSet))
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
                // An out parameter must be assigned before returning, so an empty DataSet is
                // created to hold the exception details.
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
                return false;
            }
        }
      
    }
}
