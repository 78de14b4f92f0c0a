/*
 * Static helpers shared by client forms. Security and the rounding helpers both fetch data from
 * the service lazily. Security caches the user's function list in a static table on first use. The
 * rounding helpers read digit counts through StaticVariable.GetAccInformation. GetParentCode is an
 * instance method that works only on its arguments.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace VelveDex.Win.Common
{
    /// <summary>
    /// 客户端公用函数: 找控件, 权限检查, 小数位, 编码方案
    /// </summary>
    public class CommonFunction
    {
        /// <summary>
        /// Loaded once per process by the first non-Admin check and never refreshed; a failed load
        /// leaves it null, so the next call retries.
        /// </summary>
        private static DataTable userFunction;

        /// <summary>
        /// 按名称在容器及其子控件中查找控件, 没有时返回 null
        /// </summary>
        public static Control FindControl(Control Parent, string Name)
        {
            // Searches depth-first, so a match inside an earlier child wins over a later sibling
            // with the same name.
            if (Parent == null || string.IsNullOrEmpty(Name)) return null;
            foreach (Control control in Parent.Controls)
            {
                if (control.Name == Name) return control;
                Control found = FindControl(control, Name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// 功能权限检查: Admin 有全部权限, 其他用户按 Gy_UserFunction/Gy_RoleFunction; 没有权限时提示并返回 false
        /// </summary>
        public static bool Security(string FunctionID)
        {
            // Case-sensitive match, so "admin" still goes through the function list.
            if (StaticVariable.OperationUserCode == "Admin") return true;
            if (userFunction == null)
            {
                DataSet outDataSet;
                if (!StaticVariable.sVelveDexWebService.Execute(new AccessDataSet().CreatInDataSet("Gy_ClientFrame_QueryUserFunction"), out outDataSet))
                {
                    MessageWindow.Show(outDataSet.Tables["Exception"].Rows[0]["Message"].ToString(), StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                userFunction = outDataSet.Tables["UserFunction"];
            }
            // Quotes are doubled for the filter: "A'B" becomes FunctionID='A''B'.
            if (userFunction.Select("FunctionID='" + FunctionID.Replace("'", "''") + "'").Length > 0) return true;
            MessageWindow.Show("您没有此项操作的权限！", StaticVariable.MessageBoxTitle, MessageBoxButtons.OK, MessageBoxIcon.Stop);
            return false;
        }

        public static decimal NumberDeci(decimal Value)
        {
            // Digits come from the account setting; 2 is used when the setting is absent or not an
            // integer.
            return Round(Value, "Gy_NumberDecimalDigits", 2);
        }

        public static decimal UnitPriceDeci(decimal Value)
        {
            return Round(Value, "Gy_PriceDecimalDigits", 4);
        }

        public static decimal MoneyDeci(decimal Value)
        {
            return Round(Value, "Gy_MoneyDecimalDigits", 2);
        }

        private static decimal Round(decimal Value, string ItemCode, int DefaultDigits)
        {
            int digits;
            // A setting outside 0..28 makes Math.Round throw ArgumentOutOfRangeException.
            if (!int.TryParse(StaticVariable.GetAccInformation(ItemCode), out digits)) digits = DefaultDigits;
            // AwayFromZero means 2.345 at 2 digits gives 2.35, where the default rounding would
            // give 2.34.
            return Math.Round(Value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 按编码方案 (各级长度, 如 "222") 取上级编码和级次; 编码长度不合方案时返回 false 和提示
        /// </summary>
        public bool GetParentCode(string Code, string CodeScheme, out string ParentCode, out int CodeLevel, out string Message)
        {
            ParentCode = "";
            CodeLevel = 0;
            Message = "";
            int length = 0, parentLength = 0;
            Code = (Code ?? "").Trim();
            // Example with scheme "222" and code "0102": the running lengths are 2, 4, 6. At level
            // 2 the length 4 matches, so ParentCode is "01" and CodeLevel is 2. Code "01" gives
            // level 1 and an empty parent.
            foreach (char digit in CodeScheme ?? "")
            {
                parentLength = length;
                length += digit - '0';
                CodeLevel++;
                if (Code.Length == length)
                {
                    ParentCode = Code.Substring(0, parentLength);
                    return true;
                }
            }
            // Reset so a failed call never reports the last level tried; a null or empty scheme
            // always ends here.
            CodeLevel = 0;
            Message = "编码“" + Code + "”的长度不符合编码方案“" + CodeScheme + "”！";
            return false;
        }
    }
}
