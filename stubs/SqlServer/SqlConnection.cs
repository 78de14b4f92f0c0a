// Stand-in for a SQL Server connection: takes the T-SQL text the business rules send,
// turns it into MariaDB's dialect (TSqlTranslator) and runs it through MySqlConnector.
using System;
using System.Data;
using MySqlConnector;

namespace SqlServer
{
    public class SqlConnection : IDisposable
    {
        private MySqlConnection connection;
        private MySqlTransaction transaction;

        public SqlConnection(string connectionString)
        {
            connection = new MySqlConnection(connectionString);
        }

        public void Open()
        {
            connection.Open();
        }

        public void BeginTransaction()
        {
            transaction = connection.BeginTransaction();
        }

        public void Commit()
        {
            transaction.Commit();
            transaction = null;
        }

        public void Rollback()
        {
            if (transaction != null) transaction.Rollback();
            transaction = null;
        }

        /// <summary>
        /// Runs a T-SQL batch and gives back its first result set (an empty table when it has none).
        /// </summary>
        public DataTable ExecuteQuery(string commandText)
        {
            DataTable table = new DataTable();
            using (MySqlCommand command = CreateCommand(commandText))
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                while (reader.FieldCount == 0 && reader.NextResult()) { }
                if (reader.FieldCount > 0) table.Load(reader);
            }
            return table;
        }

        public void ExecuteNonQuery(string commandText)
        {
            using (MySqlCommand command = CreateCommand(commandText))
            {
                command.ExecuteNonQuery();
            }
        }

        private MySqlCommand CreateCommand(string commandText)
        {
            MySqlCommand command = connection.CreateCommand();
            command.Transaction = transaction;
            command.CommandTimeout = 0;
            command.CommandText = TSqlTranslator.Translate(commandText, connection, transaction);
            return command;
        }

        public void Dispose()
        {
            if (transaction != null) Rollback();
            connection.Dispose();
        }
    }
}
