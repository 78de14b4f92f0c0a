/*
 * Turns rows of a QueryCondition table into a SQL filter fragment: each row with a non-blank
 * FieldName and Value becomes one parenthesised comparison, joined with AND in table order.
 * Gy_Customer.QueryAll appends the result after its own WHERE clause.
 */
using System;
using System.Data;

namespace VelveDex.BR.Common
{
    /// <summary>
    /// 由 QueryCondition (Name, Value, FieldName, DataType, QueryConnectionType) 生成查询条件字符串,
    /// 各条件以 AND 连接, 没有条件时返回空字符串。
    /// DataType: 0 字符, 1 数值, 2 日期; QueryConnectionType: 0 =, 1 &gt;=, 2 &lt;=, 3 包含, 4 &lt;&gt;, 5 &gt;, 6 &lt;
    /// </summary>
    public class CreateQueryConditionString
    {
        /// <summary>
        /// Indexed by QueryConnectionType; index 3 is the contains case.
        /// </summary>
        private static readonly string[] Operators = { "=", ">=", "<=", "LIKE", "<>", ">", "<" };

        public static string Create(DataTable QueryCondition)
        {
            string condition = "";
            // Only FieldName is checked; Value, DataType and QueryConnectionType are read from
            // each row without a check.
            if (QueryCondition == null || !QueryCondition.Columns.Contains("FieldName")) return condition;
            foreach (DataRow row in QueryCondition.Rows)
            {
                string fieldName = row["FieldName"].ToString().Trim();
                string value = row["Value"].ToString().Trim();
                if (fieldName == "" || value == "") continue;

                int connectionType;
                // A non-numeric type leaves connectionType at 0 and an out-of-range one such as 9
                // is mapped to index 0, so both compare with =.
                int.TryParse(row["QueryConnectionType"].ToString(), out connectionType);
                string op = Operators[connectionType >= 0 && connectionType < Operators.Length ? connectionType : 0];
                if (op == "LIKE")
                {
                    op = " LIKE ";
                    // Example: FieldName BaccName, Value Ab'c, type 3 gives (BaccName LIKE
                    // '%Ab''c%'); DataType is ignored in this case.
                    value = "'%" + value.Replace("'", "''") + "%'";
                }
                else if (row["DataType"].ToString().Trim() != "1")
                {
                    // Only DataType 1 stays unquoted: Value 5, type 1, DataType 1 gives (Qty>=5),
                    // while any other DataType gives (Qty>='5').
                    value = "'" + value.Replace("'", "''") + "'";
                }
                condition += (condition == "" ? "" : " AND ") + "(" + fieldName + op + value + ")";
            }
            return condition;
        }
    }
}
