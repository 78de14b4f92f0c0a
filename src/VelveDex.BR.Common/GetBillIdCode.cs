/*
 * Asks the Gy_Sp_GetIdCode procedure for the next internal ID and bill number of a bill type. The
 * arguments go into a Name/Value table and are substituted into one Exec command, which
 * AccessSqlCommand runs. The first row of the BillIdCode result is copied into the out parameters,
 * and an empty result becomes an Exception table entry and false.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BR.BusinessRules
{
    /// <summary>
    /// 取得单据的下一个ID和单据号 (不占用, 保存时由 Gy_Sp_GetIdCode ...,1 占用)
    /// </summary>
    public class GetBillIdCode
    {
        public GetBillIdCode()
        {
        }

        public bool ServerExecute(DataTable InOperation, string BillCode, string BillDate, string ItemCode, bool Flag,
            out string BillId, out string BillIdCode, out DataSet OutDataSet)
        {
            // Out parameters are set first so every return path, including the early false ones,
            // leaves them as empty strings.
            BillId = "";
            BillIdCode = "";
            DataAccessParameter taskSet = new DataAccessParameter(InOperation.Rows[0]["ConnectionString"].ToString(), InOperation);
            DataTable parameterTable = new DataTable("InParameter");
            parameterTable.Columns.Add("Name");
            parameterTable.Columns.Add("Value");
            parameterTable.Rows.Add(new object[] { "BillCode", BillCode });
            parameterTable.Rows.Add(new object[] { "BillDate", BillDate });
            // A null ItemCode becomes an empty Value, which ReplaceSqlCommandText turns into an
            // unquoted SQL null; Flag becomes 1 or 0 and fills the unquoted {Option}.
            parameterTable.Rows.Add(new object[] { "ItemCode", ItemCode ?? "" });
            parameterTable.Rows.Add(new object[] { "Option", Flag ? "1" : "0" });
            DataRow subRow = taskSet.Tables["DataAccessSub"].NewRow();
            subRow["CommandText"] = ReplaceSqlCommandText.RowReplace("Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}", InOperation, parameterTable);
            subRow["ReturnDataTableName"] = "BillIdCode";
            taskSet.Tables["DataAccessSub"].Rows.Add(subRow);

            // When execution fails, OutDataSet is passed back as AccessSqlCommand produced it.
            if (!new AccessSqlCommand(taskSet).Execute(out OutDataSet)) return false;
            DataTable result = OutDataSet.Tables["BillIdCode"];
            if (result.Rows.Count == 0)
            {
                new AddExceptionTable(OutDataSet, "", "单据类型 " + BillCode + " 没有编号规则！");
                return false;
            }
            // The bill number is read from the result column BillCode, not from a column named
            // BillIdCode.
            BillId = result.Rows[0]["BillId"].ToString();
            BillIdCode = result.Rows[0]["BillCode"].ToString();
            return true;
        }
    }
}
