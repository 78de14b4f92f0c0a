/*
 * Expands placeholders in SQL text from DataTable values. All overloads except
 * ColReplace(CommandText, Row) first swap @UserCode for the quoted UserName of the first
 * InOperation row, then one regex pass replaces {Name} and {'Name'} tokens, taking values from
 * Name/Value rows (RowReplace) or from the columns of one DataRow (ColReplace). FormatValue
 * decides quoting, null and number text for every value.
 */
using System;
using System.Data;
using System.Globalization;
using System.Text.RegularExpressions;

namespace VelveDex.BR.Common
{
    /// <summary>
    /// 替换SQL语句里的变量符: {'Name'} 换成加引号的值 (单引号加倍), {Name} 换成原值,
    /// 空值换成 null, @UserCode 换成 InOperation 的用户; 名称不区分大小写, 找不到的变量符保持不变。
    /// </summary>
    public class ReplaceSqlCommandText
    {
        /// <summary>
        /// Group 1 is an optional opening quote and the backreference \1 demands the same closing
        /// one, so {Name} and {'Name'} match but {'Name} does not; group 2 is the name, which must
        /// start with a letter or underscore.
        /// </summary>
        private static readonly Regex TokenRegex = new Regex(@"\{('?)([A-Za-z_][A-Za-z0-9_]*)\1\}");

        /// <summary>
        /// 用 Name/Value 表的记录替换变量符
        /// </summary>
        public static string RowReplace(string CommandText, DataTable InOperation, DataTable NameValueTable)
        {
            // User code goes in before the tokens so text inserted from values is never rescanned
            // for @UserCode; the token pass is also a single pass, so a value containing {X} is
            // left as it is.
            CommandText = ReplaceUserCode(CommandText, InOperation);
            if (NameValueTable == null) return CommandText;
            return TokenRegex.Replace(CommandText, delegate(Match match)
            {
                foreach (DataRow row in NameValueTable.Rows)
                {
                    // Names are compared trimmed and ignoring case, and with duplicate names the
                    // first row wins. Example: row (BaccCode, O'K) turns {'BaccCode'} into 'O''K'
                    // and {BaccCode} into O'K.
                    if (string.Equals(row["Name"].ToString().Trim(), match.Groups[2].Value, StringComparison.OrdinalIgnoreCase))
                    {
                        return FormatValue(row["Value"], match.Groups[1].Value != "");
                    }
                }
                // An unknown name keeps the token text, braces included, in the SQL.
                return match.Value;
            });
        }

        /// <summary>
        /// 用一个表替换变量符: Name/Value 表按记录, 其他表按第一条记录的列
        /// </summary>
        public static string RowReplace(string CommandText, DataTable Table)
        {
            if (Table == null) return CommandText;
            if (Table.Columns.Contains("Name") && Table.Columns.Contains("Value"))
            {
                // A Name/Value table serves both as the parameter source and as InOperation, so a
                // UserName column on it would also fill @UserCode.
                return RowReplace(CommandText, Table, Table);
            }
            CommandText = ReplaceUserCode(CommandText, Table);
            // With no rows only @UserCode can be replaced.
            return Table.Rows.Count == 0 ? CommandText : ColReplace(CommandText, Table.Rows[0]);
        }

        /// <summary>
        /// 用一条记录的列替换变量符
        /// </summary>
        public static string ColReplace(string CommandText, DataTable InOperation, DataRow Row)
        {
            CommandText = ReplaceUserCode(CommandText, InOperation);
            return Row == null ? CommandText : ColReplace(CommandText, Row);
        }

        public static string ColReplace(string CommandText, DataRow Row)
        {
            return TokenRegex.Replace(CommandText, delegate(Match match)
            {
                DataColumnCollection columns = Row.Table.Columns;
                // Tokens naming no column of the row are left unchanged.
                if (!columns.Contains(match.Groups[2].Value)) return match.Value;
                return FormatValue(Row[match.Groups[2].Value], match.Groups[1].Value != "");
            });
        }

        private static string ReplaceUserCode(string CommandText, DataTable InOperation)
        {
            if (InOperation == null || InOperation.Rows.Count == 0 || !InOperation.Columns.Contains("UserName"))
            {
                return CommandText;
            }
            string userCode = FormatValue(InOperation.Rows[0]["UserName"], true);
            // A MatchEvaluator is used instead of a replacement string, so $ sequences in a user
            // name are inserted literally rather than read as substitution patterns; \b leaves
            // names such as @UserCodeX alone, and matching ignores case.
            return Regex.Replace(CommandText, "@UserCode\\b", delegate(Match match) { return userCode; }, RegexOptions.IgnoreCase);
        }

        private static string FormatValue(object Value, bool Quoted)
        {
            // Null, DBNull and anything whose text is empty become the bare word null, even for
            // {'Name'} tokens.
            if (Value == null || Value == DBNull.Value || Value.ToString() == "") return "null";
            string text;
            if (Value is bool)
            {
                // Unquoted booleans become 1 or 0, as the IFNULL({StopFlag},0) columns expect;
                // quoted ones keep their True or False text.
                if (!Quoted) return (bool)Value ? "1" : "0";
                text = Value.ToString();
            }
            else if (Value is DateTime)
            {
                text = ((DateTime)Value).ToString("yyyy-MM-dd HH:mm:ss");
            }
            else
            {
                // Invariant culture keeps a decimal such as 1.5 written with a dot whatever the
                // server culture.
                text = Convert.ToString(Value, CultureInfo.InvariantCulture);
            }
            return Quoted ? "'" + text.Replace("'", "''") + "'" : text;
        }
    }
}
