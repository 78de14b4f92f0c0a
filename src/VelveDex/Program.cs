/*
 * Serves as the program's entry point. Start fills StaticVariable before FrmMain is built, because
 * FrmMain's constructor calls the web service through StaticVariable.sVelveDexWebService.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using VelveDex.WebService;
using VelveDex.Win.Common;

namespace VelveDex
{
    public class Program
    {
        [STAThread]
        public static void Main()
        {
            Start();
            Application.EnableVisualStyles();
            Application.Run(new FrmMain());
        }

        /// <summary>
        /// 读取设定, 设定 StaticVariable
        /// </summary>
        public static void Start()
        {
            // zh-CN governs the decimal and date parsing in the input controls.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
            // Missing keys give null.
            StaticVariable.OperationUserCode = ConfigurationManager.AppSettings["UserCode"];
            StaticVariable.OperationUserName = ConfigurationManager.AppSettings["UserName"];
            StaticVariable.sVelveDexWebService = new VelveDexWebService();
        }
    }
}
