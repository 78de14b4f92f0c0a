// Stand-in for SQL-DMO (SQLDMO.SQLServer, QueryResults, Registry): the members the account-set manager
// calls. It connects to this machine's MariaDB (127.0.0.1 and the port of the service's settings) and runs
// T-SQL through SqlServer.SqlConnection. SQL Server's admin statements are done here on MariaDB:
// BACKUP DATABASE writes the database's whole dump (MySqlBackup.NET) to the file, after a header line
// with the database's name and the password's SHA-256; RESTORE FILELISTONLY names the data and log files
// of that database; RESTORE DATABASE creates the database anew from the dump; sysprocesses, KILL,
// sysdatabases and DROP DATABASE go to MariaDB's process list and databases. There are no backup
// devices and no replication: the sysdevices look-up does nothing, and a database's category is 0.
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;
using SqlServer;

namespace SQLDMO
{
    public interface SQLServer
    {
        int LoginTimeout { get; set; }
        string Name { get; set; }
        bool LoginSecure { get; set; }
        int ConnectionID { get; }
        Registry Registry { get; }
        void Connect(object ServerName, object Login, object Password);
        QueryResults ExecuteWithResults(string Command);
        void ExecuteImmediate(string Command);
        void KillProcess(int ProcessID);
        void DisConnect();
        void Close();
    }

    public class SQLServerClass : SQLServer
    {
        private const string TextPattern = @"'((?:[^']|'')*)'";
        private const string NamePattern = @"\[((?:[^\]]|\]\])*)\]";
        private string connectionString;
        private SqlConnection connection;

        public int LoginTimeout { get; set; }
        public string Name { get; set; }
        public bool LoginSecure { get; set; }

        public int ConnectionID
        {
            get { return connection == null ? -1 : 0; }
        }

        public Registry Registry
        {
            get { return new Registry(Native("SELECT @@datadir").Rows[0][0].ToString().TrimEnd('/')); }
        }

        /// <summary>
        /// Any server name is this machine's MariaDB; a secure login is the service's own user.
        /// </summary>
        public void Connect(object ServerName, object Login, object Password)
        {
            DataSet settings = new DataSet();
            settings.ReadXml(Path.Combine(Path.GetDirectoryName(typeof(SQLServerClass).Assembly.Location), "WebService", "VelveDex.WebService.xml"));
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(settings.Tables["Settings"].Rows[0]["ConnectionString"].ToString());
            builder.Server = "127.0.0.1";
            builder.Database = "";
            if (LoginTimeout > 0) builder.ConnectionTimeout = (uint)LoginTimeout;
            if (!LoginSecure)
            {
                builder.UserID = Convert.ToString(Login);
                builder.Password = Convert.ToString(Password);
            }
            connectionString = builder.ConnectionString;
            connection = new SqlConnection(connectionString);
            connection.Open();
        }

        public QueryResults ExecuteWithResults(string Command)
        {
            return new QueryResults(Run(Command));
        }

        public void ExecuteImmediate(string Command)
        {
            Run(Command);
        }

        public void KillProcess(int ProcessID)
        {
            Native("KILL " + ProcessID);
        }

        public void DisConnect()
        {
            connection.Dispose();
            connection = null;
        }

        public void Close()
        {
            if (connection != null) DisConnect();
        }

        private DataTable Run(string command)
        {
            Match m;
            if (Regex.IsMatch(command, @"master\.dbo\.sysdevices", RegexOptions.IgnoreCase))
            {
                return new DataTable();
            }
            if ((m = Find(command, @"^\s*select\s+spid\s+from\s+master\.dbo\.sysprocesses\s+where\s+db_name\(dbid\)\s*=\s*" + TextPattern)).Success)
            {
                return Native("SELECT ID AS spid FROM information_schema.PROCESSLIST WHERE DB = '" + m.Groups[1].Value + "'");
            }
            if ((m = Find(command, @"master\.dbo\.sysdatabases\s+where\s+name\s*=\s*" + TextPattern + @"\s*\)\s*drop\s+database\s+" + NamePattern)).Success)
            {
                Native("DROP DATABASE IF EXISTS " + Quote(Unquote(m.Groups[2].Value)));
                return new DataTable();
            }
            if ((m = Find(command, @"BACKUP\s+DATABASE\s+" + NamePattern + @"\s+TO\s+DISK\s*=\s*" + TextPattern + @"\s*with\s+PASSWORD\s*=\s*" + TextPattern)).Success)
            {
                Backup(Unquote(m.Groups[1].Value), FileName(m.Groups[2].Value), m.Groups[3].Value.Replace("''", "'"));
                return new DataTable();
            }
            if ((m = Find(command, @"^\s*RESTORE\s+FILELISTONLY\s+FROM\s+DISK\s*=\s*" + TextPattern + @"\s*with\s+Password\s*=\s*" + TextPattern)).Success)
            {
                string dump;
                return FileList(FileName(m.Groups[1].Value), m.Groups[2].Value.Replace("''", "'"), out dump);
            }
            if ((m = Find(command, @"^\s*RESTORE\s+DATABASE\s+" + NamePattern + @"\s+FROM\s+DISK\s*=\s*" + TextPattern + @"\s*With\s+PASSWORD\s*=\s*" + TextPattern)).Success)
            {
                Restore(Unquote(m.Groups[1].Value), FileName(m.Groups[2].Value), m.Groups[3].Value.Replace("''", "'"), command);
                return new DataTable();
            }
            return connection.ExecuteQuery(command);
        }

        private void Backup(string database, string fileName, string password)
        {
            using (MySqlConnection dumpConnection = Open(database))
            using (MySqlCommand command = dumpConnection.CreateCommand())
            using (MySqlBackup backup = new MySqlBackup(command))
            {
                File.WriteAllText(fileName, "-- BACKUP DATABASE " + database + " WITH PASSWORD SHA256 " + Hash(password) + "\n" + backup.ExportToString());
            }
        }

        /// <summary>
        /// The logical files of the backed-up database: LogicalName, PhysicalName, Type (D data, L log)
        /// </summary>
        private DataTable FileList(string fileName, string password, out string dump)
        {
            dump = File.ReadAllText(fileName);
            Match header = Regex.Match(dump, @"\A-- BACKUP DATABASE (.*) WITH PASSWORD SHA256 (\S*)\n");
            if (!header.Success) throw new Exception("The media family on device '" + fileName + "' is incorrectly formed. SQL Server cannot process this media family.");
            if (header.Groups[2].Value != Hash(password)) throw new Exception("Access is denied due to a password failure");
            string database = header.Groups[1].Value;
            string dataRoot = Registry.SQLDataRoot + "/Data/";
            DataTable files = new DataTable();
            files.Columns.Add("LogicalName");
            files.Columns.Add("PhysicalName");
            files.Columns.Add("Type");
            files.Rows.Add(database, dataRoot + database + ".mdf", "D");
            files.Rows.Add(database + "_log", dataRoot + database + "_log.ldf", "L");
            return files;
        }

        private void Restore(string database, string fileName, string password, string command)
        {
            string dump;
            DataTable files = FileList(fileName, password, out dump);
            foreach (Match move in Regex.Matches(command, @"Move\s+" + TextPattern + @"\s+TO", RegexOptions.IgnoreCase))
            {
                string logicalName = move.Groups[1].Value.Replace("''", "'");
                if (files.Select("LogicalName = '" + move.Groups[1].Value + "'").Length == 0)
                    throw new Exception("Logical file '" + logicalName + "' is not part of database '" + database + "'. Use RESTORE FILELISTONLY to list the logical file names.");
            }
            Native("DROP DATABASE IF EXISTS " + Quote(database));
            Native("CREATE DATABASE " + Quote(database));
            using (MySqlConnection dumpConnection = Open(database))
            using (MySqlCommand dumpCommand = dumpConnection.CreateCommand())
            using (MySqlBackup backup = new MySqlBackup(dumpCommand))
            {
                backup.ImportFromString(dump);
            }
        }

        private MySqlConnection Open(string database)
        {
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(connectionString);
            builder.Database = database;
            MySqlConnection dumpConnection = new MySqlConnection(builder.ConnectionString);
            dumpConnection.Open();
            return dumpConnection;
        }

        /// <summary>
        /// Runs MariaDB's own SQL on a connection of its own
        /// </summary>
        private DataTable Native(string sql)
        {
            DataTable table = new DataTable();
            using (MySqlConnection nativeConnection = Open(""))
            using (MySqlDataReader reader = new MySqlCommand(sql, nativeConnection).ExecuteReader())
            {
                if (reader.FieldCount > 0) table.Load(reader);
            }
            return table;
        }

        private static Match Find(string command, string pattern)
        {
            return Regex.Match(command, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        private static string Unquote(string name)
        {
            return name.Replace("]]", "]");
        }

        private static string Quote(string name)
        {
            return "`" + name.Replace("`", "``") + "`";
        }

        /// <summary>
        /// A SQL Server file name in T-SQL text: '' undone, \ as this machine's separator
        /// </summary>
        private static string FileName(string text)
        {
            return text.Replace("''", "'").Replace('\\', Path.DirectorySeparatorChar);
        }

        private static string Hash(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password)));
            }
        }
    }

    public class QueryResults
    {
        private DataTable table;

        public QueryResults(DataTable table)
        {
            this.table = table;
        }

        public int Rows
        {
            get { return table.Rows.Count; }
        }

        public int Columns
        {
            get { return table.Columns.Count; }
        }

        public string get_ColumnName(int Column)
        {
            return table.Columns[Column - 1].ColumnName;
        }

        public string GetColumnString(int Row, int Column)
        {
            return Convert.ToString(table.Rows[Row - 1][Column - 1]);
        }

        public int GetColumnLong(int Row, int Column)
        {
            return Convert.ToInt32(table.Rows[Row - 1][Column - 1]);
        }
    }

    public class Registry
    {
        public Registry(string sqlDataRoot)
        {
            SQLDataRoot = sqlDataRoot;
        }

        public string SQLDataRoot { get; private set; }
    }
}
