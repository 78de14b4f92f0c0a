/*
 * Records an error as a (Code, Message) row in a table named Exception on a result DataSet,
 * creating that table at the front on first use; later calls append rows without moving it.
 */
using System;
using System.Data;

namespace VelveDex.BR.Common
{
    /// <summary>
    /// 把异常信息作为 Exception 表 (Code, Message) 加到 OutDataSet 的最前面
    /// </summary>
    public class AddExceptionTable
    {
        public AddExceptionTable(DataSet OutDataSet, string Code, string Message)
        {
            DataTable exceptionTable = OutDataSet.Tables["Exception"];
            if (exceptionTable == null)
            {
                exceptionTable = new DataTable("Exception");
                exceptionTable.Columns.Add("Code");
                exceptionTable.Columns.Add("Message");
                // The table collection only appends, so existing tables are copied out, the
                // collection is cleared, and they are re-added after Exception in their old order,
                // leaving Exception at index 0.
                DataTable[] tables = new DataTable[OutDataSet.Tables.Count];
                OutDataSet.Tables.CopyTo(tables, 0);
                OutDataSet.Tables.Clear();
                OutDataSet.Tables.Add(exceptionTable);
                OutDataSet.Tables.AddRange(tables);
            }
            exceptionTable.Rows.Add(new object[] { Code, Message });
        }
    }
}
