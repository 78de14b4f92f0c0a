/*
 * Queries stock early-warning rows and returns them in a DataSet. It reads the connection string
 * from the first row of the InOperation table, turns the QueryCondition table into an extra
 * filter, and queues one SQL command on the DataAccessSub table of a DataAccessParameter, which
 * AccessSqlCommand then executes. Rows whose current stock is below the safe quantity get a flag
 * column and sort first. Any exception produces false and an output set holding the exception
 * text.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
	public class Kf_SafeEarlyWarning
	{
		public Kf_SafeEarlyWarning()
		{

		}
        #region 查询看板

        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                // Row 0 must exist; an empty InOperation table throws here and ends in the catch
                // branch.
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                #region 设定数据访问参数

                DataTable DataAccessSubTable;
                DataRow NewRow;
                DataAccessParameter accessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataAccessSubTable = accessParameter.Tables["DataAccessSub"];

                #endregion

                #region 取查询条件

                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                string ConditionQueryString = CreateQueryConditionString.Create(QueryConditionTable);

                // GridRowForeColor is 1 when stock is short, e.g. NowStorage 3 and SafeQuantity 5
                // give -2, so 1; equal values give 0, so 0.
                string SqlString = "SELECT * " + Environment.NewLine +
                                   " ,CASE WHEN NowStorage-SafeQuantity  <0 THEN 1 ELSE 0 END AS GridRowForeColor ";
                SqlString += "FROM Kf_V_EarlyWarning " + Environment.NewLine +
                             "WHERE SafeQuantity <> 0 ";
                // With no conditions, only the SafeQuantity filter applies.
                if (ConditionQueryString != "")
                    SqlString += " AND " + ConditionQueryString;
                 SqlString+="ORDER BY   CASE WHEN NowStorage-SafeQuantity  <0 THEN 1 ELSE 0 END Desc   ,MaterialSortCode,MaterialCode,ColorCode ";
                SqlString = ReplaceSqlCommandText.RowReplace(SqlString, InOperationTable);

                NewRow = DataAccessSubTable.NewRow();
                NewRow["CommandText"] = SqlString;
                NewRow["ReturnDataTableName"] = "ReturnTable";

                DataAccessSubTable.Rows.Add(NewRow);

                #endregion

                AccessSqlCommand SqlCommand = new AccessSqlCommand(accessParameter);
                if (SqlCommand.Execute(out OutDataSet))
                    return (true);

                return (false);
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on this path too, so a fresh set carries the
                // exception text.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, Environment.NewLine, ex.ToString());
                return false;
            }
        }

        #endregion

	}
}
