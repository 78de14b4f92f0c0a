/*
 * Process-wide client state set at startup. sVelveDexWebService must be assigned before
 * GetAccInformation or any helper that uses it, because account settings are fetched through it on
 * first use.
 */
using System;
using System.Data;
using VelveDex.WebService;

namespace VelveDex.Win.Common
{
    /// <summary>
    /// 客户端的全局变量, 由程序启动时设定
    /// </summary>
    public class StaticVariable
    {
        public static VelveDexWebService sVelveDexWebService;
        public static string OperationUserCode = "";
        public static string OperationUserName = "";
        public static string MessageBoxTitle = "VelveDex";
        public static bool IsServerRegistered;

        // 操作状态: 0 新增, 1 修改, 2 浏览
        public const int OnAddOperation = 0;
        public const int OnUpdateOperation = 1;
        public const int OnBrowseOperation = 2;

        /// <summary>
        /// Same values as the constants above and FrmBase's nested classes; the form code compares
        /// OperationState against these.
        /// </summary>
        public class OperationState
        {
            public const int Add = 0;
            public const int Updade = 1;
            public const int Browse = 2;
        }

        /// <summary>
        /// Cached after the first successful fetch for the rest of the process; a failed fetch
        /// caches nothing, so the next call tries again.
        /// </summary>
        private static DataTable accInformation;

        public static DateTime NewDateTime
        {
            // Reads the client machine's clock, not the server's.
            get { return DateTime.Now; }
        }

        /// <summary>
        /// 帐套参数 (Gy_AccInformation.ItemValue), 第一次使用时向服务读取; 没有时为空字符串
        /// </summary>
        public static string GetAccInformation(string ItemCode)
        {
            if (accInformation == null)
            {
                DataSet outDataSet;
                if (!sVelveDexWebService.Execute(new AccessDataSet().CreatInDataSet("Gy_SysSetting_GetSystemInfo"), out outDataSet)) return "";
                accInformation = outDataSet.Tables["Gy_Information"];
            }
            // Quotes are doubled so item codes containing ' match literally; the trimmed ItemValue
            // of the first matching row is returned.
            DataRow[] rows = accInformation.Select("ItemCode='" + ItemCode.Replace("'", "''") + "'");
            return rows.Length == 0 ? "" : rows[0]["ItemValue"].ToString().Trim();
        }
    }
}
