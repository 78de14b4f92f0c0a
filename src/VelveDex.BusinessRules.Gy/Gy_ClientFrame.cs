/*
 * Serves lookups for the client frame: form layouts, bill numbers, the current user's functions
 * and code schemes. Each public method only supplies SQL text paired with a result table name. The
 * shared Run helper substitutes the parameters, queues the commands in one DataAccessParameter and
 * executes them together, so each call returns all its tables in a single OutDataSet.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Gy
{
    /// <summary>
    /// 客户端框架用的查询: 窗体布局, 单据号, 用户权限, 编码方案
    /// </summary>
    public class Gy_ClientFrame
    {
        /// <summary>
        /// 样式代码 (QueryCondition 的 StylesCode) 的布局: InputList (System_InputList 的录入控件) 与
        /// GridList (该样式及其录入表格的 System_GridList 列)
        /// </summary>
        public bool QueryStyles(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The grid query also pulls in grids named by the ItemSource of input controls of type
            // 4 or 5 in the same style, so their columns come back in GridList as well, sorted by
            // grid and then column.
            return Run(InDataSet, "QueryCondition", out OutDataSet,
                "SELECT * FROM System_InputList WHERE InputCode={'StylesCode'} ORDER BY ControlOrder", "InputList",
                "SELECT * FROM System_GridList WHERE GridCode={'StylesCode'} OR GridCode IN (SELECT ItemSource FROM System_InputList WHERE InputCode={'StylesCode'} AND ControlType IN (4,5)) ORDER BY GridCode, ColumnOrder", "GridList");
        }

        /// <summary>
        /// 单据内码与单据号 (InParameter: BillCode, BillDate, ItemCode, Option) 及单据日期所在的会计年度与期间 (KjQj)
        /// </summary>
        public bool GetBillIdCode(DataSet InDataSet, out DataSet OutDataSet)
        {
            if (!Run(InDataSet, "InParameter", out OutDataSet,
                "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}", "BillIdCode",
                "SELECT KjYear, Period FROM Gy_Kjrlb WHERE {'BillDate'} BETWEEN BeginDate AND EndDate", "KjQj")) return false;
            // Success depends only on BillIdCode having a row; an empty KjQj, when the date falls
            // in no accounting period, still returns true.
            if (OutDataSet.Tables["BillIdCode"].Rows.Count > 0) return true;
            // The exception is added to the DataSet that already holds the two query results, so
            // the caller receives both.
            new AddExceptionTable(OutDataSet, "", "单据类型没有编号规则！");
            return false;
        }

        /// <summary>
        /// 当前用户 (@UserCode) 直接或经角色拥有的功能 (UserFunction.FunctionID)
        /// </summary>
        public bool QueryUserFunction(DataSet InDataSet, out DataSet OutDataSet)
        {
            // No parameter table is passed, so only @UserCode is replaced, from InOperation's
            // UserName; UNION makes a function granted both directly and through a role appear
            // once.
            return Run(InDataSet, null, out OutDataSet,
                "SELECT FunctionID FROM Gy_UserFunction WHERE UserCode=@UserCode UNION SELECT R.FunctionID FROM Gy_RoleFunction R, Gy_UserRole U WHERE U.RoleCode=R.RoleCode AND U.UserCode=@UserCode", "UserFunction");
        }

        /// <summary>
        /// 编码方案 (InParameter 的 ItemCode)
        /// </summary>
        public bool QueryCodeScheme(DataSet InDataSet, out DataSet OutDataSet)
        {
            return Run(InDataSet, "InParameter", out OutDataSet, "SELECT ItemCode, CodeScheme FROM Gy_CodeScheme WHERE ItemCode={'ItemCode'}", "CodeScheme");
        }

        // 命令与返回表名成对, 参数取自表 ParameterTable 的 Name/Value
        private bool Run(DataSet InDataSet, string ParameterTable, out DataSet OutDataSet, params string[] Commands)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                DataAccessParameter ParaDataSet = new DataAccessParameter(InOperation.Rows[0]["ConnectionString"].ToString(), InOperation);
                DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
                // Commands come in (SQL, table name) pairs; an odd count makes Commands[i + 1]
                // throw, and the catch turns that into an Exception table.
                for (int i = 0; i < Commands.Length; i += 2)
                {
                    DataRow DataRowNew = DataAccessSub.NewRow();
                    // With ParameterTable null only @UserCode is substituted; a named table
                    // missing from InDataSet yields null and likewise skips token replacement.
                    DataRowNew["CommandText"] = ReplaceSqlCommandText.RowReplace(Commands[i], InOperation, ParameterTable == null ? null : InDataSet.Tables[ParameterTable]);
                    DataRowNew["ReturnDataTableName"] = Commands[i + 1];
                    DataAccessSub.Rows.Add(DataRowNew);
                }
                return new AccessSqlCommand(ParaDataSet).Execute(out OutDataSet);
            }
            catch (Exception Error)
            {
                // Any exception, such as a missing InOperation table or row, ends here as a fresh
                // DataSet holding only the Exception table, and the method returns false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", Error.ToString());
                return false;
            }
        }
    }
}
