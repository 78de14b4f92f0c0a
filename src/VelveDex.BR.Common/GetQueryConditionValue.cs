/*
 * Returns the untrimmed Value of the first row whose trimmed Name equals Name exactly, case
 * included; an absent name yields an empty string, the same as a blank value.
 */
using System;
using System.Data;

namespace VelveDex.BR.Common
{
    /// <summary>
    /// 取得 Name/Value 表里某个名称的值
    /// </summary>
    public class GetQueryConditionValue
    {
        public static string GetValue(DataTable Table, string Name)
        {
            foreach (DataRow row in Table.Rows)
            {
                if (row["Name"].ToString().Trim() == Name) return row["Value"].ToString();
            }
            return "";
        }
    }
}
