/*
 * Lists, backs up, restores and drops SQL Server databases that are recorded in a catalog table
 * named System_DataBasesInfo. Each public method reads its parameters as Name/Value rows from an
 * "InParameter" table and takes the server name from the "DataServerName" row. It then loads the
 * login settings and the catalog database name from two XML files through
 * GetVelveDexSystemDatabase. Catalog statements are queued as rows of a
 * CommandText/ReturnDataTableName table, and SQLDMOExecute runs them over one SQL-DMO connection,
 * turning result sets into tables of OutDataSet. Restores and drops first use their own SQL-DMO
 * connection, ending sessions on the target database before acting. Public methods catch every
 * exception, so callers see failure only as a false return with an exception table added to
 * OutDataSet.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
namespace VelveDex.BusinessRules.Gy
{
    /// <summary>
    /// Holds no fields, so every call stands alone and depends only on its input DataSet, the two
    /// configuration files and the server those files point to.
    /// </summary>
    public class Gy_DataManage
    {
        public Gy_DataManage()
        {
        }

        /// <summary>
        /// 得到帐套信息
        /// </summary>
        public bool GetAccountInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                string sDataServerName = string.Empty;
                string sVelveDexSystemDatabase = string.Empty;
                string sUserName = string.Empty;
                string sPassWord = string.Empty;
                string sConnectType = string.Empty;

                // InParameter is required; without it the method stops before reading any file or
                // contacting a server.
                if (!InDataSet.Tables.Contains("InParameter"))
                {
                    // Every early exit builds a fresh OutDataSet, because an out parameter must be
                    // assigned before returning, and adds one exception table carrying code "002".
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此数据服务器参数错误！");
                    return false;
                }

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                // Name becomes the primary key only if the table has none yet, so that
                // Rows.Contains and Rows.Find below can look rows up by name; a table whose Name
                // values repeat cannot take this key, and the exception ends in the catch.
                if (dtInParameter.PrimaryKey.Length == 0)
                {
                    dtInParameter.PrimaryKey = new DataColumn[] { dtInParameter.Columns["Name"] };
                }
                // GetDataServerName returns a trimmed value, so a missing row, a null value or a
                // value of only spaces all come back empty and stop here.
                sDataServerName = this.GetDataServerName(dtInParameter);
                if (sDataServerName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此服务器参数配置错误！");
                    return false;
                }

                // Only the presence of an IsLocalExec column in InOperation is tested; its value
                // is never read. With the column, both configuration files are read from the
                // WebService folder under the application start-up path; without it, they are read
                // from the AppDomain's shadow copy directories.
                if (InDataSet.Tables.Contains("InOperation") && InDataSet.Tables["InOperation"].Columns.Contains("IsLocalExec"))
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType, true))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }
                else
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }

                // Command queue for SQLDMOExecute: each row is one statement, and a non-empty
                // ReturnDataTableName makes it fetch the results into a table of that name, while
                // an empty one runs the statement without results.
                DataTable InDataAccess = new DataTable();
                InDataAccess.Columns.Add("CommandText");
                InDataAccess.Columns.Add("ReturnDataTableName");

                // The catalog table is named as database.dbo.table, so the query does not depend
                // on which database the login starts in.
                string sSelectSql = "SELECT DataBasesName, Number, CountingRoomName, DefaultBackupFolder FROM " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo ";

                DataRow drDataAccess = InDataAccess.NewRow();
                drDataAccess["CommandText"] = sSelectSql;
                // On success OutDataSet holds one table named AccountInfo with these four columns,
                // all typed as strings by SQLDMOQueryResultsConvertToDataTable.
                drDataAccess["ReturnDataTableName"] = "AccountInfo";
                InDataAccess.Rows.Add(drDataAccess);

                // On failure SQLDMOExecute has already put the exception table into OutDataSet, so
                // it is passed back unchanged.
                if (!this.SQLDMOExecute(sDataServerName, sUserName, sPassWord, sConnectType, InDataAccess, out OutDataSet))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                // The empty code separates unexpected exceptions from the "002" checks above, and
                // ex.ToString() keeps the type, message and stack trace.
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 备份帐套
        /// </summary>
        public bool BackupAccountInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                string sDataServerName = string.Empty;
                string sVelveDexSystemDatabase = string.Empty;
                string sUserName = string.Empty;
                string sPassWord = string.Empty;
                string sConnectType = string.Empty;

                // Parameter checks and configuration loading repeat GetAccountInfo step for step;
                // only the work after the configuration lookup differs.
                if (!InDataSet.Tables.Contains("InParameter"))
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此数据服务器参数错误！");
                    return false;
                }

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                if (dtInParameter.PrimaryKey.Length == 0)
                {
                    dtInParameter.PrimaryKey = new DataColumn[] { dtInParameter.Columns["Name"] };
                }
                sDataServerName = this.GetDataServerName(dtInParameter);
                if (sDataServerName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此服务器参数配置错误！");
                    return false;
                }

                if (InDataSet.Tables.Contains("InOperation") && InDataSet.Tables["InOperation"].Columns.Contains("IsLocalExec"))
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType, true))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }
                else
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }

                DataTable InDataAccess = new DataTable();
                InDataAccess.Columns.Add("CommandText");
                InDataAccess.Columns.Add("ReturnDataTableName");

                // The caller's AccountInfo table lists the databases to back up and must have
                // DataBasesName and BackupDataBaseName columns; if the table is absent this is
                // null, and the loop below throws into the catch.
                DataTable dtAccountInfo = InDataSet.Tables["AccountInfo"];

                // The Path row names the target folder; when that row is missing the result is
                // empty, which Directory.Exists reports as false, so the check below covers both
                // cases.
                string sBackupFolder = dtInParameter.Rows.Contains("Path") ? dtInParameter.Rows.Find(new object[] { "Path" })["Value"].ToString() : string.Empty;

                if (!System.IO.Directory.Exists(sBackupFolder))
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "指定备份的目录不存在！");
                    return false;
                }

                // Three statements are queued for each database, but nothing runs until the single
                // SQLDMOExecute call after the loop; they then run in order on one connection, and
                // the first one that fails stops all that follow.
                foreach (DataRow dr in dtAccountInfo.Rows)
                {
                    // Removes a registered dump device named RestoreDevice if one exists. The
                    // statement is queued again for every database; after the first run the exists
                    // test finds nothing.
                    string runSql = "if exists (SELECT * FROM master.dbo.sysdevices WHERE (name = N'RestoreDevice')) exec sp_dropdevice 'RestoreDevice'";
                    DataRow drDataAccess = InDataAccess.NewRow();
                    drDataAccess["CommandText"] = runSql; ;
                    drDataAccess["ReturnDataTableName"] = "";
                    InDataAccess.Rows.Add(drDataAccess);

                    // The branch depends on the database's category value in sysdatabases. Outside
                    // 4 to 7 the database is backed up directly; inside that range
                    // sp_replicationdboption first sets 'merge publish' on and then the same
                    // backup runs. Both branches write to folder plus "\" plus BackupDataBaseName,
                    // so folder C:\Bak and acc01.bak give TO DISK = 'C:\Bak\acc01.bak'.
                    runSql = " If (select category  from sysdatabases where  name='" + EscapeSqlText(dr["DataBasesName"].ToString()) + "') not between 4 and 7 "
                        + "        BACKUP DATABASE " + QuoteSqlName(dr["DataBasesName"].ToString().Trim()) + " TO DISK =  '"
                        + EscapeSqlText(sBackupFolder) + "\\" + EscapeSqlText(dr["BackupDataBaseName"].ToString().Trim()) + "' with PASSWORD ='<BACKUP_PASSWORD>'"
                        + "  Else    begin        exec sp_replicationdboption '" + EscapeSqlText(dr["DataBasesName"].ToString()) + "','merge publish',true "
                        + "       BACKUP DATABASE " + QuoteSqlName(dr["DataBasesName"].ToString().Trim()) + " TO DISK =  '"
                        + EscapeSqlText(sBackupFolder) + "\\" + EscapeSqlText(dr["BackupDataBaseName"].ToString().Trim()) + "'  with PASSWORD ='<BACKUP_PASSWORD>'   "
                        + " End ";

                    drDataAccess = InDataAccess.NewRow();
                    drDataAccess["CommandText"] = runSql; ;
                    drDataAccess["ReturnDataTableName"] = "";
                    InDataAccess.Rows.Add(drDataAccess);

                    // Stores the folder as DefaultBackupFolder so a later GetAccountInfo returns
                    // it. Because it is queued after the backup and execution stops at the first
                    // error, it only runs when that backup statement succeeded.
                    runSql = "update " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo set DefaultBackupFolder = '" + EscapeSqlText(sBackupFolder) + "' where DataBasesName = '" + EscapeSqlText(dr["DataBasesName"].ToString()) + "'";

                    drDataAccess = InDataAccess.NewRow();
                    drDataAccess["CommandText"] = runSql; ;
                    drDataAccess["ReturnDataTableName"] = "";
                    InDataAccess.Rows.Add(drDataAccess);
                }

                // No statement asks for results, so a successful call returns an empty OutDataSet.
                if (!this.SQLDMOExecute(sDataServerName, sUserName, sPassWord, sConnectType, InDataAccess, out OutDataSet))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 恢复帐套
        /// </summary>
        public bool RestoreAccountInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                string sDataServerName = string.Empty;
                string sVelveDexSystemDatabase = string.Empty;
                string sUserName = string.Empty;
                string sPassWord = string.Empty;
                string sConnectType = string.Empty;

                if (!InDataSet.Tables.Contains("InParameter"))
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此数据服务器参数错误！");
                    return false;
                }

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                if (dtInParameter.PrimaryKey.Length == 0)
                {
                    dtInParameter.PrimaryKey = new DataColumn[] { dtInParameter.Columns["Name"] };
                }
                sDataServerName = this.GetDataServerName(dtInParameter);
                if (sDataServerName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此服务器参数配置错误！");
                    return false;
                }

                if (InDataSet.Tables.Contains("InOperation") && InDataSet.Tables["InOperation"].Columns.Contains("IsLocalExec"))
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType, true))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }
                else
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }

                DataTable InDataAccess = new DataTable();
                InDataAccess.Columns.Add("CommandText");
                InDataAccess.Columns.Add("ReturnDataTableName");

                // Here Path names a backup file rather than a folder; a missing row gives an empty
                // name, which File.Exists reports as false.
                string sFileName = dtInParameter.Rows.Contains("Path") ? dtInParameter.Rows.Find(new object[] { "Path" })["Value"].ToString() : string.Empty;

                if (!System.IO.File.Exists(sFileName))
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "指定的恢复文件已不存在！");
                    return false;
                }
                // RestoreInfo uses the same Name/Value layout keyed on Name. If the table is
                // absent this is null and the next line throws into the catch.
                DataTable dtRestoreInfo = InDataSet.Tables["RestoreInfo"];
                if (dtRestoreInfo.PrimaryKey.Length == 0)
                {
                    dtRestoreInfo.PrimaryKey = new DataColumn[] { dtRestoreInfo.Columns["Name"] };
                }

                string sNumber = string.Empty;
                string sCountingRoomName = string.Empty;
                string sDataBasesName = string.Empty;

                // Values are taken without trimming, so a value of only spaces passes the
                // completeness check below.
                sNumber = dtRestoreInfo.Rows.Contains(new object[] { "Number" }) ? dtRestoreInfo.Rows.Find(new object[] { "Number" })["Value"].ToString() : string.Empty;
                sCountingRoomName = dtRestoreInfo.Rows.Contains(new object[] { "CountingRoomName" }) ? dtRestoreInfo.Rows.Find(new object[] { "CountingRoomName" })["Value"].ToString() : string.Empty;
                sDataBasesName = dtRestoreInfo.Rows.Contains(new object[] { "DataBasesName" }) ? dtRestoreInfo.Rows.Find(new object[] { "DataBasesName" })["Value"].ToString() : string.Empty;

                if (sNumber == string.Empty || sCountingRoomName == string.Empty || sDataBasesName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "信息不全，不能成功恢复帐套！");
                    return false;
                }

                // The database is restored first, on its own connection; the catalog is only
                // touched when the restore succeeds, otherwise OutDataSet carries the restore's
                // exception table.
                if (!this.SQLDMORestoreDataBase(sDataServerName, sUserName, sPassWord, sConnectType, sFileName, sDataBasesName, out OutDataSet))
                {
                    return false;
                }

                // Upsert keyed on Number. An existing row gets the new CountingRoomName and
                // DataBasesName. Otherwise a row is inserted that copies KeyCode and KeyValue from
                // some existing row whose value is not blank; TOP 1 has no ORDER BY, so which row
                // is used is not defined, and the value is NULL when no such row exists.
                string runSql = "if exists(SELECT 1 FROM "
                    + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo "
                    + " where Number = '" + EscapeSqlText(sNumber) + "') "
                    + "begin "
                    + "\tupdate " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo "
                    + "\tset CountingRoomName = '" + EscapeSqlText(sCountingRoomName) + "' , "
                    + "\t    DataBasesName ='" + EscapeSqlText(sDataBasesName) + "' "
                    + "\twhere "
                    + "\tNumber =  '" + EscapeSqlText(sNumber) + "'"
                    + "\t end else begin "
                    + "\tINSERT INTO " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo "
                    + "\t      (CountingRoomName, DataBasesName, Number,KeyCode, KeyValue) "
                    + "\tselect '" + EscapeSqlText(sCountingRoomName) + "' as CountingRoomName , '" + EscapeSqlText(sDataBasesName) + "' as DataBasesName ,  '" + EscapeSqlText(sNumber) + "' as Number "
                    + ",(select top 1 KeyCode from " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo where ltrim(rtrim(isnull(KeyCode,''))) <> '') as KeyCode"
                    + ",(select top 1 KeyValue from " + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo where ltrim(rtrim(isnull(KeyValue,''))) <> '') as KeyValue "
                    + " end";

                DataRow drDataAccess = InDataAccess.NewRow();
                drDataAccess["CommandText"] = runSql; ;
                // The non-empty table name routes this statement through ExecuteWithResults and
                // the conversion into a table named AccountInfo, not through ExecuteImmediate.
                drDataAccess["ReturnDataTableName"] = "AccountInfo";
                InDataAccess.Rows.Add(drDataAccess);

                if (!this.SQLDMOExecute(sDataServerName, sUserName, sPassWord, sConnectType, InDataAccess, out OutDataSet))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Restores a backup file over the named database in four steps on one SQL-DMO connection:
        /// connect, end every session using that database, read the logical file names held in the
        /// backup, then restore. OutDataSet is empty on success and holds one exception table on
        /// failure.
        /// </summary>
        private bool SQLDMORestoreDataBase(string sServiceName, string sUserName, string sPassword, string sConnectType, string sFileName, string sDataBasesName, out DataSet OutDataSet)
        {
            OutDataSet = new DataSet();
            SQLDMO.SQLServer PersistSQLDMO = new SQLDMO.SQLServerClass();

            bool Flag = false;
            string sDataFileName = string.Empty;
            string sLogFileName = string.Empty;

            SQLDMO.QueryResults qr;
            try
            {
                // ConnectType "1" selects a SQL Server login with the configured user name and
                // password and a 10-second login timeout. Any other value, including empty,
                // selects integrated Windows login with no credentials.
                if (sConnectType.Trim() == "1")
                {
                    PersistSQLDMO.LoginTimeout = 10;
                    PersistSQLDMO.Name = sServiceName;
                    PersistSQLDMO.LoginSecure = false;
                    PersistSQLDMO.Connect(sServiceName, sUserName, sPassword);
                }
                else
                {
                    PersistSQLDMO.LoginSecure = true;
                    PersistSQLDMO.Connect(sServiceName, null, null);
                }

                // Sessions whose current database is the target are killed so that the restore can
                // get exclusive use of it. QueryResults rows and columns are numbered from 1,
                // which is why the loop runs from 1 through Rows, and column 1 is the spid.
                qr = PersistSQLDMO.ExecuteWithResults("select spid  from master.dbo.sysprocesses   where db_name(dbid)='" + EscapeSqlText(sDataBasesName) + "'");
                for (int i = 1; i <= qr.Rows; i++)
                {
                    PersistSQLDMO.KillProcess(qr.GetColumnLong(i, 1));
                }

                // RESTORE FILELISTONLY returns one row per file in the backup, with the logical
                // name in column 1 and the type in column 3, where D is data and L is log. If
                // there are several files of one type, only the last one is kept, and only these
                // two receive MOVE clauses.
                qr = PersistSQLDMO.ExecuteWithResults("RESTORE FILELISTONLY FROM  DISK ='" + EscapeSqlText(sFileName.Trim()) + "' with Password = '<BACKUP_PASSWORD>' ");
                for (int i = 1; i <= qr.Rows; i++)
                {
                    if (qr.GetColumnString(i, 3) == "D")
                    {
                        sDataFileName = qr.GetColumnString(i, 1);
                    }
                    if (qr.GetColumnString(i, 3) == "L")
                    {
                        sLogFileName = qr.GetColumnString(i, 1);
                    }
                }
                // Releases the reference to the file list result before the restore runs.
                qr = null;

                // Both files are moved into the Data folder under the server's SQLDataRoot and
                // named after the target database. For example, root C:\MSSQL and database Acc2
                // give C:\MSSQL\Data\Acc2.mdf and C:\MSSQL\Data\Acc2.ldf. REPLACE overwrites an
                // existing database of that name, and RECOVERY brings it online.
                PersistSQLDMO.ExecuteImmediate("RESTORE DATABASE " + QuoteSqlName(sDataBasesName.Trim()) + " FROM DISK ='" + EscapeSqlText(sFileName.Trim()) + "'  With PASSWORD='<BACKUP_PASSWORD>', Move '" + EscapeSqlText(sDataFileName) + "' TO '" + PersistSQLDMO.Registry.SQLDataRoot + "\\Data\\" + EscapeSqlText(sDataBasesName) + ".mdf', Move '" + EscapeSqlText(sLogFileName) + "' TO '" + PersistSQLDMO.Registry.SQLDataRoot + "\\Data\\" + EscapeSqlText(sDataBasesName.Trim()) + ".ldf',REPLACE ,RECOVERY");

                Flag = true;
            }
            catch (Exception ex)
            {
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                Flag = false;
            }
            finally
            {
                // Disconnects only when ConnectionID shows a live connection, then always closes
                // the SQL-DMO object, so the object is also released when Connect itself failed.
                if (PersistSQLDMO.ConnectionID > -1)
                {
                    PersistSQLDMO.DisConnect();
                }
                PersistSQLDMO.Close();
            }

            return Flag;
        }

        /// <summary>
        /// 删除帐套
        /// </summary>
        public bool DeleteAccountInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                string sDataServerName = string.Empty;
                string sVelveDexSystemDatabase = string.Empty;
                string sUserName = string.Empty;
                string sPassWord = string.Empty;
                string sConnectType = string.Empty;

                if (!InDataSet.Tables.Contains("InParameter"))
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此数据服务器参数错误！");
                    return false;
                }

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                if (dtInParameter.PrimaryKey.Length == 0)
                {
                    dtInParameter.PrimaryKey = new DataColumn[] { dtInParameter.Columns["Name"] };
                }
                sDataServerName = this.GetDataServerName(dtInParameter);
                if (sDataServerName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "此服务器参数配置错误！");
                    return false;
                }

                if (InDataSet.Tables.Contains("InOperation") && InDataSet.Tables["InOperation"].Columns.Contains("IsLocalExec"))
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType, true))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }
                else
                {
                    if (!this.GetVelveDexSystemDatabase(sDataServerName, out sVelveDexSystemDatabase, out sUserName, out sPassWord, out sConnectType))
                    {
                        OutDataSet = new DataSet();
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "配置文件里没有此业务服务器！");
                        return false;
                    }
                }

                DataTable InDataAccess = new DataTable();
                InDataAccess.Columns.Add("CommandText");
                InDataAccess.Columns.Add("ReturnDataTableName");

                // The Number and DataBasesName given in InParameter mark one entry that is
                // excluded from deletion; both are required, and they are compared untrimmed
                // against trimmed row values below.
                string sCurrRunNumber = string.Empty;
                string sCurrRunDataBasesName = string.Empty;

                sCurrRunNumber = dtInParameter.Rows.Contains("Number") ? dtInParameter.Rows.Find(new object[] { "Number" })["Value"].ToString() : string.Empty;
                sCurrRunDataBasesName = dtInParameter.Rows.Contains("DataBasesName") ? dtInParameter.Rows.Find(new object[] { "DataBasesName" })["Value"].ToString() : string.Empty;

                if (sCurrRunNumber == string.Empty || sCurrRunDataBasesName == string.Empty)
                {
                    OutDataSet = new DataSet();
                    new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "002", "信息不全，不能成功删除帐套！");
                    return false;
                }

                DataTable dtAccountInfo = InDataSet.Tables["AccountInfo"];

                // Guard statement: if the given Number is not in the catalog, raiserror at
                // severity 16 makes the ExecuteImmediate call throw inside SQLDMOExecute, so the
                // method returns false before anything is dropped.
                string runSql = "if not exists(SELECT 1 FROM "
                    + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo "
                    + " where Number = '" + EscapeSqlText(sCurrRunNumber) + "') "
                    + "begin "
                    + "\traiserror('当前运行帐套已不存在,不可删除其它帐套！',16,1) end ";

                DataRow drDataAccess = InDataAccess.NewRow();
                drDataAccess["CommandText"] = runSql; ;
                drDataAccess["ReturnDataTableName"] = "";
                InDataAccess.Rows.Add(drDataAccess);

                if (!this.SQLDMOExecute(sDataServerName, sUserName, sPassWord, sConnectType, InDataAccess, out OutDataSet))
                {
                    return false;
                }

                // Clears the guard so that the same queue can collect the catalog deletes without
                // running the check a second time.
                InDataAccess.Rows.Clear();

                // For each row of the caller's AccountInfo, the database is dropped only when both
                // its Number and its DataBasesName differ from the kept pair, and the catalog row
                // is deleted whenever the Number differs. With kept pair 001/Acc1, row 002/Acc1
                // loses its catalog row but database Acc1 stays, and row 001/Acc2 is left
                // untouched.
                foreach (DataRow dr in dtAccountInfo.Rows)
                {
                    if (dr["Number"].ToString().Trim() != sCurrRunNumber && dr["DataBasesName"].ToString().Trim() != sCurrRunDataBasesName)
                    {
                        // Each drop runs at once on its own connection, while the catalog deletes
                        // wait for the loop to end. A failed drop returns immediately with its
                        // exception table, so earlier drops stay done and no catalog row is
                        // deleted.
                        if (!this.SQLDMODeleteDataBase(sDataServerName, sUserName, sPassWord, sConnectType, dr["DataBasesName"].ToString().Trim(), out OutDataSet)) return false;
                    }
                    if (dr["Number"].ToString().Trim() != sCurrRunNumber)
                    {
                        runSql = "delete FROM "
                            + sVelveDexSystemDatabase.Trim() + ".dbo.System_DataBasesInfo "
                            + " where Number = '" + EscapeSqlText(dr["Number"].ToString().Trim()) + "'";

                        drDataAccess = InDataAccess.NewRow();
                        drDataAccess["CommandText"] = runSql; ;
                        drDataAccess["ReturnDataTableName"] = "";
                        InDataAccess.Rows.Add(drDataAccess);
                    }
                }

                if (!this.SQLDMOExecute(sDataServerName, sUserName, sPassWord, sConnectType, InDataAccess, out OutDataSet))
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Connects like the restore method, ends every session using the named database, and drops
        /// that database only if sysdatabases lists it, so a name that is not present completes
        /// without error.
        /// </summary>
        private bool SQLDMODeleteDataBase(string sServiceName, string sUserName, string sPassword, string sConnectType, string sDataBasesName, out DataSet OutDataSet)
        {
            OutDataSet = new DataSet();
            SQLDMO.SQLServer PersistSQLDMO = new SQLDMO.SQLServerClass();

            bool Flag = false;

            SQLDMO.QueryResults qr;
            try
            {
                if (sConnectType.Trim() == "1")
                {
                    PersistSQLDMO.LoginTimeout = 10;
                    PersistSQLDMO.Name = sServiceName;
                    PersistSQLDMO.LoginSecure = false;
                    PersistSQLDMO.Connect(sServiceName, sUserName, sPassword);
                }
                else
                {
                    PersistSQLDMO.LoginSecure = true;
                    PersistSQLDMO.Connect(sServiceName, null, null);
                }

                qr = PersistSQLDMO.ExecuteWithResults("select spid  from master.dbo.sysprocesses   where db_name(dbid)='" + EscapeSqlText(sDataBasesName) + "'");
                for (int i = 1; i <= qr.Rows; i++)
                {
                    PersistSQLDMO.KillProcess(qr.GetColumnLong(i, 1));
                }

                // The existence test uses the trimmed name while DROP DATABASE uses the name as
                // given and bracketed by QuoteSqlName.
                PersistSQLDMO.ExecuteImmediate("if exists(select 1  from master.dbo.sysdatabases where name = '" + EscapeSqlText(sDataBasesName.Trim()) + "') drop database " + QuoteSqlName(sDataBasesName));

                Flag = true;
            }
            catch (Exception ex)
            {
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                Flag = false;
            }
            finally
            {
                if (PersistSQLDMO.ConnectionID > -1)
                {
                    PersistSQLDMO.DisConnect();
                }
                PersistSQLDMO.Close();
            }

            return Flag;
        }

        /// <summary>
        /// Runs every queued statement in row order over one connection; rows with blank
        /// CommandText are skipped. Statements are not wrapped in a transaction, so those that ran
        /// before a failure keep their effect.
        /// </summary>
        private bool SQLDMOExecute(string sServiceName, string sUserName, string sPassword, string sConnectType, DataTable dtDataAccess, out DataSet OutDataSet)
        {
            OutDataSet = new DataSet();
            SQLDMO.SQLServer PersistSQLDMO = new SQLDMO.SQLServerClass();

            bool Flag = false;

            string runSql = string.Empty;
            string ReturnDataTableName = string.Empty;


            try
            {
                if (sConnectType.Trim() == "1")
                {
                    PersistSQLDMO.LoginTimeout = 10;
                    PersistSQLDMO.Name = sServiceName;
                    PersistSQLDMO.LoginSecure = false;
                    PersistSQLDMO.Connect(sServiceName, sUserName, sPassword);
                }
                else
                {
                    PersistSQLDMO.LoginSecure = true;
                    PersistSQLDMO.Connect(sServiceName, null, null);
                }

                runSql = string.Empty;
                ReturnDataTableName = string.Empty;
                foreach (DataRow drDataAccess in dtDataAccess.Rows)
                {
                    runSql = drDataAccess["CommandText"].ToString().Trim();
                    ReturnDataTableName = drDataAccess["ReturnDataTableName"].ToString().Trim();
                    if (runSql != string.Empty)
                    {
                        if (ReturnDataTableName != string.Empty)
                        {
                            // Each result table is added under its requested name; a second row
                            // asking for a name already in OutDataSet makes Tables.Add throw,
                            // ending the run in the catch.
                            SQLDMO.QueryResults OutQueryResults = PersistSQLDMO.ExecuteWithResults(runSql);
                            OutDataSet.Tables.Add(this.SQLDMOQueryResultsConvertToDataTable(OutQueryResults, ReturnDataTableName));
                        }
                        else
                        {
                            PersistSQLDMO.ExecuteImmediate(runSql);
                        }
                    }
                }
                Flag = true;
            }
            catch (Exception ex)
            {
                // On failure OutDataSet keeps any result tables added before the error, followed
                // by the exception table.
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                Flag = false;
            }
            finally
            {
                if (PersistSQLDMO.ConnectionID > -1)
                {
                    PersistSQLDMO.DisConnect();
                }
                PersistSQLDMO.Close();
            }

            return Flag;
        }

        /// <summary>
        /// Builds a DataTable named sDataTableName with one string column per result column,
        /// copying every cell as text through GetColumnString. Indexes start at 1 as SQL-DMO
        /// requires, and two result columns with the same name make Columns.Add throw.
        /// </summary>
        private System.Data.DataTable SQLDMOQueryResultsConvertToDataTable(SQLDMO.QueryResults _QueryResults, string sDataTableName)
        {
            System.Data.DataTable dtResult = new System.Data.DataTable(sDataTableName);
            for (int col = 1; col <= _QueryResults.Columns; col++)
            {
                dtResult.Columns.Add(_QueryResults.get_ColumnName(col));
            }
            for (int row = 1; row <= _QueryResults.Rows; row++)
            {
                System.Data.DataRow drResult = dtResult.NewRow();
                for (int col = 1; col <= _QueryResults.Columns; col++)
                {
                    drResult[_QueryResults.get_ColumnName(col)] = _QueryResults.GetColumnString(row, col);
                }
                dtResult.Rows.Add(drResult);
            }
            return dtResult;
        }

        /// <summary>
        /// Doubles each single quote so that the value can sit inside a '...' literal, for example
        /// O'Neil becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Wraps a name in brackets and doubles each closing bracket, so a]b becomes [a]]b]; null
        /// gives [].
        /// </summary>
        private static string QuoteSqlName(string value)
        {
            return "[" + (value == null ? string.Empty : value.Replace("]", "]]")) + "]";
        }

        #region GetParameterValue

        /// <summary>
        /// Relies on the caller having set Name as the primary key, since Rows.Contains and
        /// Rows.Find need one. Returns the trimmed Value of the DataServerName row, or an empty
        /// string when that row is missing; a DBNull value also yields an empty string.
        /// </summary>
        private string GetDataServerName(DataTable dtInParameter)
        {
            if (dtInParameter.Rows.Contains(new object[] { "DataServerName" }))
            {
                return dtInParameter.Rows.Find(new object[] { "DataServerName" })["Value"].ToString().Trim();
            }
            else
            {
                return string.Empty;
            }
        }

        #endregion

        #region GetVelveDex.BR.ConnectSQLServerConfigure/VelveDex.BR.SystemDatabaseConfigure

        /// <summary>
        /// Loads the login settings and the catalog database name from two XML files read with
        /// DataSet.ReadXml, despite their .dll extension, from the AppDomain's shadow copy
        /// directories. It returns false on any exception, such as a missing file, table or column,
        /// and in that case the out values may already be partly filled.
        /// </summary>
        private bool GetVelveDexSystemDatabase(string DataServerName, out string sVelveDexSystemDatabase, out string sUserName, out string sPassWord, out string sConnectType)
        {
            sVelveDexSystemDatabase = string.Empty;
            sUserName = string.Empty;
            sPassWord = string.Empty;
            sConnectType = string.Empty;

            bool Flag = false;

            System.Data.DataSet VelveDex_BR_ConnectSQLServerConfigure = new System.Data.DataSet();
            System.Data.DataSet VelveDex_BR_SystemDatabaseConfigure = new System.Data.DataSet();

            try
            {
                // The path is the ShadowCopyDirectories string followed by a backslash and the
                // file name.
                VelveDex_BR_ConnectSQLServerConfigure.ReadXml(System.AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories + "\\VelveDex.BR.ConnectSQLServerConfigure.dll");
                DataTable dt = VelveDex_BR_ConnectSQLServerConfigure.Tables[0];

                // The loop exits after its first pass, so only the first row is read; with zero
                // rows Flag stays false and the second file is never opened.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sPassWord = dt.Rows[i]["PassWord"].ToString().Trim();
                    sUserName = dt.Rows[i]["UserName"].ToString().Trim();
                    sConnectType = dt.Rows[i]["ConnectType"].ToString().Trim();
                    Flag = true;
                    break;
                }

                if (Flag)
                {
                    Flag = false;
                    VelveDex_BR_SystemDatabaseConfigure.ReadXml(System.AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories + "\\VelveDex.BR.SystemDatabaseConfigure.dll");
                    dt = VelveDex_BR_SystemDatabaseConfigure.Tables[0];
                    // Only the first row of the second file counts; an empty table makes Rows[0]
                    // throw, which the catch turns into false.
                    sVelveDexSystemDatabase = dt.Rows[0]["VelveDexSystemDatabase"].ToString().Trim();
                    Flag = true;
                }
            }
            catch
            {
                Flag = false;
            }

            if (VelveDex_BR_ConnectSQLServerConfigure != null) VelveDex_BR_ConnectSQLServerConfigure.Dispose();

            return Flag;
        }

        /// <summary>
        /// Same lookup as the overload above, except that isLocalExec picks the WebService folder
        /// under Application.StartupPath for both files; passing false reads the same shadow copy
        /// location as the other overload. Callers pass true only when InOperation has an
        /// IsLocalExec column.
        /// </summary>
        private bool GetVelveDexSystemDatabase(string DataServerName, out string sVelveDexSystemDatabase, out string sUserName, out string sPassWord, out string sConnectType, bool isLocalExec)
        {
            sVelveDexSystemDatabase = string.Empty;
            sUserName = string.Empty;
            sPassWord = string.Empty;
            sConnectType = string.Empty;

            bool Flag = false;

            System.Data.DataSet VelveDex_BR_ConnectSQLServerConfigure = new System.Data.DataSet();
            System.Data.DataSet VelveDex_BR_SystemDatabaseConfigure = new System.Data.DataSet();

            try
            {
                if (isLocalExec)
                {
                    VelveDex_BR_ConnectSQLServerConfigure.ReadXml(System.Windows.Forms.Application.StartupPath + "\\WebService\\VelveDex.BR.ConnectSQLServerConfigure.dll");
                }
                else
                {
                    VelveDex_BR_ConnectSQLServerConfigure.ReadXml(System.AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories + "\\VelveDex.BR.ConnectSQLServerConfigure.dll");
                }
                DataTable dt = VelveDex_BR_ConnectSQLServerConfigure.Tables[0];

                // As in the other overload, only the first row supplies PassWord, UserName and
                // ConnectType, and an empty table leaves Flag false.
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    sPassWord = dt.Rows[i]["PassWord"].ToString().Trim();
                    sUserName = dt.Rows[i]["UserName"].ToString().Trim();
                    sConnectType = dt.Rows[i]["ConnectType"].ToString().Trim();
                    Flag = true;
                    break;
                }

                if (Flag)
                {
                    Flag = false;
                    // The second file is read from the same location as the first, so both
                    // settings always come from one folder.
                    if (isLocalExec)
                    {
                        VelveDex_BR_SystemDatabaseConfigure.ReadXml(System.Windows.Forms.Application.StartupPath + "\\WebService\\VelveDex.BR.SystemDatabaseConfigure.dll");
                    }
                    else
                    {
                        VelveDex_BR_SystemDatabaseConfigure.ReadXml(System.AppDomain.CurrentDomain.SetupInformation.ShadowCopyDirectories + "\\VelveDex.BR.SystemDatabaseConfigure.dll");
                    }
                    dt = VelveDex_BR_SystemDatabaseConfigure.Tables[0];
                    sVelveDexSystemDatabase = dt.Rows[0]["VelveDexSystemDatabase"].ToString().Trim();
                    Flag = true;
                }
            }
            catch
            {
                Flag = false;
            }

            // Both DataSets are released here, whether the lookup succeeded or not.
            if (VelveDex_BR_ConnectSQLServerConfigure != null) VelveDex_BR_ConnectSQLServerConfigure.Dispose();
            if (VelveDex_BR_SystemDatabaseConfigure != null) VelveDex_BR_SystemDatabaseConfigure.Dispose();

            return Flag;
        }

        #endregion
    }
}
