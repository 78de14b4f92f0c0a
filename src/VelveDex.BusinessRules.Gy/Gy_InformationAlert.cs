/*
 * Builds a batch of SQL command rows from a request DataSet and runs it to fetch one kind of
 * information alert. Each public method reads the connection string from the first InOperation
 * row. It then queues a CREATE of a local temporary table, one INSERT per InParameter row and an
 * Exec of a stored procedure whose result set is named for the output, and hands the batch to
 * AccessSqlCommand. The methods share no state and differ only in the temporary table, procedure
 * and result table names. Any exception is caught and reported as a false result, with an
 * exception table in OutDataSet.
 */
using System;
using System.Data;

using VelveDex.BR.Common;
using VelveDex.DA;
namespace VelveDex.BusinessRules.Gy
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; each method builds its own
    /// DataAccessParameter and command list from scratch.
    /// </summary>
    public class Gy_InformationAlert
    {
        //构造函数
        public Gy_InformationAlert()
        {

        }

        //预警提醒操作方法
        public bool WarningRemindOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Failures such as a missing InOperation table, an InOperation table with no rows or a
            // missing InParameter table throw inside this block and end in the catch block's false
            // result.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                // Only row 0 is read; an InOperation table with no rows throws here.
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                // The whole InOperation table goes in with the connection string. The
                // DataAccessSub table taken from DAP is the command list that AccessSqlCommand
                // runs, one row per statement, in the order rows are added.
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                // The # prefix makes this a SQL Server local temporary table, which exists only in
                // the session that created it, so the INSERT and Exec rows need that same session
                // to see it. iRowNumber counts 1, 2, 3 in insert order, which keeps the order of
                // the InParameter rows.
                sCommandText = "CREATE TABLE dbo.#WarningRemindLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                // With zero InParameter rows no INSERT is queued and the procedure still runs,
                // against an empty table. For three rows the command list holds five statements:
                // CREATE, three INSERTs, then Exec.
                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    // The template is set again on each pass because the line below overwrites
                    // sCommandText with the filled text, which has no placeholders left for the
                    // next row. The placeholders name the ConfigCode and ConfigValue columns.
                    sCommandText = "INSERT INTO dbo.#WarningRemindLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    // ColReplace gets the operation table as well as the current parameter row;
                    // only the text it returns is queued.
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                // Added after every INSERT, so it runs once the temporary table holds all
                // parameter rows.
                sCommandText = "Exec Gy_Sp_InformationAlertAction_WarningRemind";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                // Only this row sets ReturnDataTableName. The procedure's result therefore comes
                // back as the WarningRemindTable table, while the CREATE and INSERT rows leave the
                // name unset.
                dr["ReturnDataTableName"] = "WarningRemindTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                // On false, OutDataSet is whatever Execute assigned; nothing is added to it here.
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                // The out parameter must be assigned on every path, and a fresh DataSet gives the
                // exception table a home, so callers get a non-null DataSet on this path.
                OutDataSet = new DataSet();
                // exp.ToString() carries the exception type, message and stack trace, not just the
                // message.
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }

        }

        //在线邮件操作方法
        public bool OnlineMailOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same sequence as WarningRemindOperation, with OnlineMail in the temporary table,
            // procedure and result table names. When renaming one, keep the CREATE and INSERT
            // table names identical.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                sCommandText = "CREATE TABLE dbo.#OnlineMailLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    // Must name the same table that the CREATE above makes, or the INSERT fails
                    // and the batch reports false.
                    sCommandText = "INSERT INTO dbo.#OnlineMailLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                sCommandText = "Exec Gy_Sp_InformationAlertAction_OnlineMail";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                // Callers find this procedure's result under OnlineMailTable.
                dr["ReturnDataTableName"] = "OnlineMailTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }

        }

        //在线任务操作方法
        public bool OnlineTaskOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same sequence for online tasks: #OnlineTaskLocalTable is filled from InParameter,
            // then Gy_Sp_InformationAlertAction_OnlineTask runs.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                sCommandText = "CREATE TABLE dbo.#OnlineTaskLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    sCommandText = "INSERT INTO dbo.#OnlineTaskLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                sCommandText = "Exec Gy_Sp_InformationAlertAction_OnlineTask";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                // The result comes back as OnlineTaskTable.
                dr["ReturnDataTableName"] = "OnlineTaskTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }

        }

        /// <summary>
        /// Runs the same sequence for report tips. #ReportTipsLocalTable is filled from
        /// InParameter, Gy_Sp_InformationAlertAction_ReportTips runs, and its rows come back as
        /// ReportTipsTable.
        /// </summary>
        public bool ReportTipsOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                sCommandText = "CREATE TABLE dbo.#ReportTipsLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    // One INSERT is queued per parameter row, so duplicate ConfigCode values
                    // become separate rows with distinct iRowNumber values.
                    sCommandText = "INSERT INTO dbo.#ReportTipsLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                sCommandText = "Exec Gy_Sp_InformationAlertAction_ReportTips";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dr["ReturnDataTableName"] = "ReportTipsTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }

        }

        //业务提示操作方法
        public bool BusinessTipsOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same sequence for business tips, using #BusinessTipsLocalTable,
            // Gy_Sp_InformationAlertAction_BusinessTips and the result name BusinessTipsTable.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                sCommandText = "CREATE TABLE dbo.#BusinessTipsLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    // ConfigCode is char(50) and ConfigValue nvarchar(200), so filled values are
                    // held to those column sizes.
                    sCommandText = "INSERT INTO dbo.#BusinessTipsLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                sCommandText = "Exec Gy_Sp_InformationAlertAction_BusinessTips";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dr["ReturnDataTableName"] = "BusinessTipsTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                // As in the other methods, the exception table is the only content of OutDataSet
                // on this path.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        //懒人系统操作方法
        public bool LandingSystemOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same sequence for the LandingSystem data, using #LandingSystemLocalTable,
            // Gy_Sp_InformationAlertAction_LandingSystem and the result name LandingSystemTable.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string sConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtAccess; DataRow dr;
                DataAccessParameter DAP = new DataAccessParameter(sConnectionString, InDataSet.Tables["InOperation"]);
                dtAccess = DAP.Tables["DataAccessSub"];

                string sCommandText;
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                sCommandText = "CREATE TABLE dbo.#LandingSystemLocalTable (iRowNumber int Identity(1,1),ConfigCode char(50), ConfigValue nvarchar(200)) ";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                dtAccess.Rows.Add(dr);

                for (int index = 0; index < dtInParameter.Rows.Count; index++)
                {
                    sCommandText = "INSERT INTO dbo.#LandingSystemLocalTable (ConfigCode, ConfigValue) VALUES ({'ConfigCode'},{'ConfigValue'}) ";
                    sCommandText = ReplaceSqlCommandText.ColReplace(sCommandText, dtInOperation, dtInParameter.Rows[index]);
                    dr = dtAccess.NewRow();
                    dr["CommandText"] = sCommandText;
                    dtAccess.Rows.Add(dr);
                }

                sCommandText = "Exec Gy_Sp_InformationAlertAction_LandingSystem";
                dr = dtAccess.NewRow();
                dr["CommandText"] = sCommandText;
                // The result comes back as LandingSystemTable.
                dr["ReturnDataTableName"] = "LandingSystemTable";
                dtAccess.Rows.Add(dr);

                AccessSqlCommand ASC = new AccessSqlCommand(DAP);
                if (ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Whatever step failed, the exception text goes into this new DataSet and the
                // method returns false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
    }
}
