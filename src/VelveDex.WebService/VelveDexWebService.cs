/*
 * Dispatches service operations by reflection inside the calling process. The constructor reads
 * the connection string once from WebService/VelveDex.WebService.xml beside the assembly. Execute
 * writes that string into the request and uses FindMethod to map the operation code to a
 * business-rules class and method. A fresh instance of that class then runs the call with the
 * request and an out DataSet. Every failure, from an unknown code to an exception inside the rule,
 * becomes false plus an Exception table.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using VelveDex.BR.Common;

namespace VelveDex.WebService
{
    /// <summary>
    /// VelveDex 业务服务: 按 InOperation 的操作代码 (Type) 调用业务规则。
    /// 操作代码 &lt;模块&gt;_&lt;实体&gt;_&lt;动作&gt; 对应类 VelveDex.BusinessRules.&lt;模块&gt;.&lt;模块&gt;_&lt;实体&gt; (不区分大小写)
    /// 的方法 &lt;动作&gt;, 没有时为 &lt;动作&gt;Operation。在客户端进程里执行 (IsLocalExec)。
    /// </summary>
    public class VelveDexWebService
    {
        /// <summary>
        /// Recognised module prefixes. The entry found here names the
        /// VelveDex.BusinessRules.&lt;module&gt; assembly and namespace, spelled as written here
        /// whatever the case of the operation code.
        /// </summary>
        private static readonly string[] Modules = { "Gy", "Kf", "Rp", "Xs" };
        private string connectionString;

        public VelveDexWebService()
        {
            DataSet settings = new DataSet();
            // Resolved from the assembly's own folder, not the working directory; a missing file
            // or Settings row throws from the constructor.
            settings.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(VelveDexWebService).Assembly.Location), "WebService", "VelveDex.WebService.xml"));
            connectionString = settings.Tables["Settings"].Rows[0]["ConnectionString"].ToString();
        }

        public bool Execute(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                // Overwrites any connection string the client sent, so rules always get the one
                // from the settings file.
                operationTable.Rows[0]["ConnectionString"] = connectionString;
                // Added empty if absent, so rules can read the column without checking for it.
                if (!operationTable.Columns.Contains("IsLocalExec")) operationTable.Columns.Add("IsLocalExec");
                string operationCode = operationTable.Rows[0]["Type"].ToString().Trim();

                MethodInfo method = FindMethod(operationCode);
                if (method == null)
                {
                    OutDataSet = new DataSet();
                    new AddExceptionTable(OutDataSet, "", "没有此业务操作: " + operationCode);
                    return false;
                }
                object[] arguments = new object[] { InDataSet, null };
                // Reflection copies the method's out value back into arguments[1] after Invoke. A
                // new instance is created for each call, so rule objects keep no state between
                // calls.
                bool result = (bool)method.Invoke(Activator.CreateInstance(method.DeclaringType), arguments);
                // A rule that leaves its out DataSet null still gives the caller an empty DataSet.
                OutDataSet = (DataSet)arguments[1] ?? new DataSet();
                return result;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                // Exceptions thrown inside the rule arrive wrapped in TargetInvocationException.
                // The inner exception is reported so the text, stack trace included, names the
                // real error.
                new AddExceptionTable(OutDataSet, "", (exp is TargetInvocationException ? exp.InnerException : exp).ToString());
                return false;
            }
        }

        /// <summary>
        /// 调用方等待执行结束
        /// </summary>
        public bool WaitExecute(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same call as Execute; both run synchronously on the caller's thread.
            return Execute(InDataSet, out OutDataSet);
        }

        private static MethodInfo FindMethod(string operationCode)
        {
            // Example: "Kf_Move_QuoteQuery" splits into class "Kf_Move" and verb "QuoteQuery".
            // That gives module "Kf", type VelveDex.BusinessRules.Kf.Kf_Move, and method
            // QuoteQuery or else QuoteQueryOperation.
            int verbIndex = operationCode.LastIndexOf('_');
            // With no underscore (-1), or one only at the start, there is no class name, so the
            // code counts as unknown.
            if (verbIndex <= 0) return null;
            string className = operationCode.Substring(0, verbIndex);
            string verb = operationCode.Substring(verbIndex + 1);
            string module = Array.Find(Modules, delegate(string m) { return className.StartsWith(m + "_", StringComparison.OrdinalIgnoreCase); });
            if (module == null) return null;

            // If the assembly is absent, Assembly.Load throws, and Execute reports an exception
            // rather than an unknown operation.
            Type type = Assembly.Load("VelveDex.BusinessRules." + module)
                .GetType("VelveDex.BusinessRules." + module + "." + className, false, true);
            if (type == null) return null;
            BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase;
            // Only a public instance method taking (DataSet, out DataSet) matches; methods with
            // other signatures are ignored. Execute also casts its return value to bool.
            Type[] parameters = new Type[] { typeof(DataSet), typeof(DataSet).MakeByRefType() };
            return type.GetMethod(verb, flags, null, parameters, null) ?? type.GetMethod(verb + "Operation", flags, null, parameters, null);
        }
    }
}
