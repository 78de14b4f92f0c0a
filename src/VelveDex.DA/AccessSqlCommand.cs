/*
 * Runs a batch of SQL statements described by a parameter DataSet over one SqlServer connection.
 * The constructor only keeps the DataSet. Execute reads the connection string and the transaction
 * flag from the first DataAccessMain row, then walks DataAccessSub row by row. Rows without a
 * result name go to ExecuteNonQuery, and rows with one go to ExecuteQuery. Any exception,
 * including a failed Open, ends in the same one-table Exception result.
 */
using System;
using System.Data;
using SqlServer;

namespace VelveDex.DA
{
    /// <summary>
    /// 执行 DataAccessParameter 里 DataAccessSub 的SQL语句:
    /// 按加入的顺序在同一个连接上执行, DataAccessMain.ISTransactionOption=1 时在一个事务里执行;
    /// ReturnDataTableName 不为空的语句, 其结果以该名称加入 OutDataSet (没有记录也加入)。
    /// 失败时返回 false, OutDataSet 的第一个表为 Exception (Message)。
    /// </summary>
    public class AccessSqlCommand
    {
        /// <summary>
        /// Held by reference, so changes made to the DataSet before Execute are seen.
        /// </summary>
        private DataSet dataAccessParameter;

        public AccessSqlCommand(DataSet DataAccessParameter)
        {
            dataAccessParameter = DataAccessParameter;
        }

        public bool Execute(out DataSet OutDataSet)
        {
            OutDataSet = new DataSet();
            // Read before the try, so a missing DataAccessMain table or row throws to the caller
            // instead of returning false.
            DataRow mainRow = dataAccessParameter.Tables["DataAccessMain"].Rows[0];
            DataTable subTable = dataAccessParameter.Tables["DataAccessSub"];
            // Only the exact string "1" turns the transaction on; "true", blank or DBNull leave it
            // off.
            bool transactionOption = mainRow["ISTransactionOption"].ToString() == "1";
            try
            {
                using (SqlConnection connection = new SqlConnection(mainRow["ConnectionString"].ToString()))
                {
                    connection.Open();
                    if (transactionOption) connection.BeginTransaction();
                    try
                    {
                        foreach (DataRow subRow in subTable.Rows)
                        {
                            string commandText = subRow["CommandText"].ToString().Trim();
                            string tableName = subRow["ReturnDataTableName"].ToString().Trim();
                            // Blank or whitespace-only statements are skipped, so such rows never
                            // add a result table even if they name one.
                            if (commandText == "") continue;
                            if (tableName == "")
                            {
                                connection.ExecuteNonQuery(commandText);
                            }
                            else
                            {
                                DataTable table = connection.ExecuteQuery(commandText);
                                table.TableName = tableName;
                                // Two rows with the same result name make Tables.Add throw
                                // DuplicateNameException, which rolls back and returns false.
                                OutDataSet.Tables.Add(table);
                            }
                        }
                        if (transactionOption) connection.Commit();
                    }
                    catch
                    {
                        // Rolls back before rethrowing, so the outer catch reports the original
                        // exception after the transaction is undone.
                        if (transactionOption) connection.Rollback();
                        throw;
                    }
                }
                return true;
            }
            catch (Exception exp)
            {
                // A new DataSet replaces the old one, so result tables from statements that
                // succeeded before the failure are dropped and Exception is the only table
                // returned.
                OutDataSet = new DataSet();
                DataTable exceptionTable = new DataTable("Exception");
                exceptionTable.Columns.Add("Code");
                exceptionTable.Columns.Add("Message");
                exceptionTable.Rows.Add(new object[] { "", exp.Message });
                OutDataSet.Tables.Add(exceptionTable);
                return false;
            }
        }
    }
}
