/*
 * Builds the request DataSet handed to AccessSqlCommand: one DataAccessMain row with the
 * connection string and a transaction option of 0, plus an empty DataAccessSub table that callers
 * fill with one (CommandText, ReturnDataTableName) row per SQL command.
 */
using System;
using System.Data;

namespace VelveDex.BR.Common
{
    /// <summary>
    /// 数据访问参数: DataAccessMain (连接字符串, 事务控制选项) 和 DataAccessSub (要执行的SQL命令集合)
    /// </summary>
    public class DataAccessParameter : DataSet
    {
        public DataAccessParameter(string ConnectionString)
        {
            DataTable mainTable = new DataTable("DataAccessMain");
            mainTable.Columns.Add("ConnectionString");
            // Typed as int; Gy_SupSort sets it to 1 for its write requests.
            mainTable.Columns.Add("ISTransactionOption", typeof(int));
            mainTable.Rows.Add(new object[] { ConnectionString, 0 });
            this.Tables.Add(mainTable);

            DataTable subTable = new DataTable("DataAccessSub");
            subTable.Columns.Add("CommandText");
            subTable.Columns.Add("ReturnDataTableName");
            this.Tables.Add(subTable);
        }

        public DataAccessParameter(string ConnectionString, DataTable InOperation)
            : this(ConnectionString)
        {
        }
    }
}
