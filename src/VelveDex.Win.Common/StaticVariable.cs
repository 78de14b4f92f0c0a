using System;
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

        public static DateTime NewDateTime
        {
            get { return DateTime.Now; }
        }
    }
}
