/*
 * Runs a filtered, ordered query over the waste-book view, limited to warehouses returned for the
 * user code, and returns the result set. The SQL is built from the condition table and passed
 * through RowReplace with the operation table. It is then queued as a row in the parameter's
 * DataAccessSub table and executed. Errors return false with an exception table.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
 


namespace VelveDex.BusinessRules.Kf
{
    public class Kf_WasteBookInfo
    {
        public Kf_WasteBookInfo()
        {
        }

        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable inOperation = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read; an empty table throws and lands in the
                // catch.
                string con = inOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter Para = new DataAccessParameter(con, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = Para.Tables["DataAccessSub"];

                DataTable ConditionTable = InDataSet.Tables["QueryCondition"];
                string ConditionStr = CreateQueryConditionString.Create(ConditionTable);
                string strSql = "SELECT * FROM Kf_V_WasteBookInfo WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // An empty condition string leaves only the warehouse filter.
                if (ConditionStr != "")
                {
                    strSql = strSql + " AND " + ConditionStr;
                }

                strSql = strSql + " ORDER BY BillDate,InOutMainID,InOutSubID ";
                strSql = ReplaceSqlCommandText.RowReplace(strSql, inOperation, null); ;

                DataRow dr = DataAccessSub.NewRow();
                dr["CommandText"] = strSql;
                // Rows come back in a table named ReturnTable inside OutDataSet.
                dr["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(dr);

                AccessSqlCommand ac = new AccessSqlCommand(Para);

                if (ac.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // OutDataSet must be assigned on every path, so the catch builds a new set
                // carrying the exception text.
                OutDataSet = new DataSet();
                AddExceptionTable AddException = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
      
    }
}
