/*
 * Queries stock levels against their lower and upper limits for display. ConditionQueryOperation
 * takes the connection string and caller conditions from the input DataSet, builds a SELECT over
 * Kf_V_EarlyWarning, adds it as a command row to the data-access parameters and runs it through
 * AccessSqlCommand. On an exception it returns false with a DataSet holding an exception table.
 */
using System;
using System.Data;

namespace VelveDex.BusinessRules.Kf
{
    public class Kf_UpLowEarlyWarning
    {
        public Kf_UpLowEarlyWarning()
        {

        }


        /// <summary>
        ///Kf_上下限预警_Query
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //操作数据表
                DataTable TableOperation = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read; a missing table or row throws and lands
                // in the catch.
                string ConnectionString = TableOperation.Rows[0]["ConnectionString"].ToString();
                //DataParameterSetting
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObject =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable TableDataAccess = DataAccessParameterObject.Tables["DataAccessSub"];
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                string CreatedQueryCondition = VelveDex.BR.Common.CreateQueryConditionString.Create(QueryConditionTable);
                // BETWEEN is inclusive, so with LowStorage 10 and HighStorage 50 a NowStorage of
                // 50 gets 0 and 51 gets 1; rows with both limits 0 are excluded.
                string CmdText = "SELECT *,CASE WHEN NowStorage NOT BETWEEN LowStorage AND HighStorage THEN 1 ELSE 0 END AS GridRowForeColor FROM Kf_V_EarlyWarning" +
                                 " WHERE (LowStorage <> 0 or HighStorage <> 0 ) ";
                // An empty condition string adds no filter, so AND is appended only when there is
                // something to join.
                if (CreatedQueryCondition != "")
                {
                    CmdText += " AND " + CreatedQueryCondition;
                }
                CmdText += " ORDER BY MaterialSortCode,MaterialCode,ColorCode ";
                //Replace操作
                CmdText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CmdText, TableOperation, null);
                //构建操作Parameter
                DataRow da = TableDataAccess.NewRow();
                da["CommandText"] = CmdText;
                da["ReturnDataTableName"] = "ReturnTable";
                // Adding this row queues the command, and its result is named ReturnTable.
                TableDataAccess.Rows.Add(da);
                VelveDex.DA.AccessSqlCommand AccessSqlCommandObject =
                                new VelveDex.DA.AccessSqlCommand(DataAccessParameterObject);
                //execute
                if (AccessSqlCommandObject.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception ex)
            {
                // The out parameter must be assigned on every path, so a new DataSet carries the
                // exception text.
                OutDataSet = new DataSet();
                VelveDex.BR.Common.AddExceptionTable AddTable = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }

        }
    }
}
