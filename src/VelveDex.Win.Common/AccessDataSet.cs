/*
 * Builds the one-row InOperation request that service calls start from; callers add their own
 * tables to the returned DataSet.
 */
using System;
using System.Data;

namespace VelveDex.Win.Common
{
    public class AccessDataSet
    {
        /// <summary>
        /// 生成调用服务的 InDataSet: InOperation (Type, UserName, PassWord, ConnectionString, Version)
        /// </summary>
        public DataSet CreatInDataSet(string OperationCode)
        {
            DataTable operationTable = new DataTable("InOperation");
            foreach (string column in new string[] { "Type", "UserName", "PassWord", "ConnectionString", "Version" })
            {
                operationTable.Columns.Add(column);
            }
            // Only Type and the current user code are filled. The service writes ConnectionString
            // itself, and the password and version stay empty.
            operationTable.Rows.Add(new object[] { OperationCode, StaticVariable.OperationUserCode, "", "", "" });
            DataSet inDataSet = new DataSet();
            inDataSet.Tables.Add(operationTable);
            return inDataSet;
        }
    }
}
