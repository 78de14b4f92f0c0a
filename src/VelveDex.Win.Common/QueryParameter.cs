using System;
using System.Data;

namespace VelveDex.Win.Common
{
    /// <summary>
    /// 名称/值参数表 (Name, Value), 默认表名 InParameter
    /// </summary>
    public class QueryParameter : DataTable
    {
        public QueryParameter() : this("InParameter")
        {
        }

        public QueryParameter(string TableName) : base(TableName)
        {
            this.Columns.Add("Name");
            this.Columns.Add("Value");
        }
    }
}

namespace VelveDex.Win.Comm
{
    /// <summary>
    /// 旧的客户端公用名称空间, 窗体仍引用它; 其成员都在 VelveDex.Win.Common
    /// </summary>
    public static class CommNamespace
    {
    }
}
