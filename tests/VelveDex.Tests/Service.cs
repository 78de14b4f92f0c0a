using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.Win.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace VelveDex.Tests
{
    /// <summary>
    /// Calls the service as the client does: the program's start, then AccessDataSet and sVelveDexWebService.
    /// </summary>
    public static class Service
    {
        static Service()
        {
            VelveDex.Program.Start();
        }

        /// <summary>
        /// The account set's connection string, as the service fills it in
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                DataSet settings = new DataSet();
                settings.ReadXml(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(typeof(Service).Assembly.Location), "WebService", "VelveDex.WebService.xml"));
                return settings.Tables["Settings"].Rows[0]["ConnectionString"].ToString();
            }
        }

        public static bool Call(string operationCode, out DataSet outDataSet, params DataTable[] tables)
        {
            DataSet inDataSet = new AccessDataSet().CreatInDataSet(operationCode);
            foreach (DataTable table in tables) inDataSet.Tables.Add(table);
            return StaticVariable.sVelveDexWebService.Execute(inDataSet, out outDataSet);
        }

        public static DataSet Run(string operationCode, params DataTable[] tables)
        {
            DataSet outDataSet;
            bool result = Call(operationCode, out outDataSet, tables);
            Assert.True(result, result ? "" : Message(outDataSet));
            return outDataSet;
        }

        /// <summary>
        /// Runs plain SQL on the account set and gives back the rows of the last command
        /// </summary>
        public static DataTable Sql(params string[] commandTexts)
        {
            DataAccessParameter parameter = new DataAccessParameter(ConnectionString);
            foreach (string commandText in commandTexts) parameter.Tables["DataAccessSub"].Rows.Add(commandText, null);
            parameter.Tables["DataAccessSub"].Rows[commandTexts.Length - 1]["ReturnDataTableName"] = "ReturnTable";
            DataSet outDataSet;
            Assert.True(new AccessSqlCommand(parameter).Execute(out outDataSet), outDataSet.Tables.Contains("Exception") ? Message(outDataSet) : "");
            return outDataSet.Tables["ReturnTable"];
        }

        public static string Message(DataSet outDataSet)
        {
            return outDataSet.Tables["Exception"].Rows[0]["Message"].ToString();
        }

        /// <summary>
        /// A Name/Value table such as QueryCondition or InParameter
        /// </summary>
        public static DataTable NameValue(string tableName, params string[] nameValues)
        {
            DataTable table = new DataTable(tableName);
            table.Columns.Add("Name");
            table.Columns.Add("Value");
            for (int i = 0; i < nameValues.Length; i += 2) table.Rows.Add(nameValues[i], nameValues[i + 1]);
            return table;
        }

        /// <summary>
        /// A one-row table with the given columns and values (a column given again takes the later value)
        /// </summary>
        public static DataTable Row(string tableName, params string[] columnValues)
        {
            DataTable table = new DataTable(tableName);
            for (int i = 0; i < columnValues.Length; i += 2) if (!table.Columns.Contains(columnValues[i])) table.Columns.Add(columnValues[i]);
            DataRow row = table.NewRow();
            for (int i = 0; i < columnValues.Length; i += 2) row[columnValues[i]] = columnValues[i + 1];
            table.Rows.Add(row);
            return table;
        }
    }
}
