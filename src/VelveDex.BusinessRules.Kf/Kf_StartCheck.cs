/*
 * Lists the user's warehouses split by whether opening balances are done, and opens or reverses
 * opening balances for the warehouses the caller passes in. Each of the three operations reads the
 * connection string from the first InOperation row and queues SQL text as rows in the
 * DataAccessSub table of a DataAccessParameter. It then runs that queue through one
 * AccessSqlCommand. Placeholders such as @UserCode and {'WareHouse'} go through
 * ReplaceSqlCommandText.RowReplace with InOperation and, for the balance calls, the
 * DisposeWareHouse table. Each operation returns the Execute result, or false with a new DataSet
 * carrying an exception table when anything throws.
 */
using System;
using VelveDex.BR.Common;
using System.Data;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// Business rules for opening balances (and reversing them) per warehouse, using the same
    /// Kf_Sp_MonthCheck procedure with modes 1 and 2.
    /// </summary>
    public class Kf_StartCheck
    {
        public Kf_StartCheck()
        {
        }

        /// <summary>
        /// Returns DisposeWareHouseNo and DisposeWareHouseYes. On failure it returns false with an
        /// exception table.
        /// </summary>
        public Boolean WareHouseQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read, so an empty InOperation table throws and
                // the method returns false through the catch.
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 查询处理仓库     
                String _UserCode = InDataSet.Tables["QueryCondition"].Rows[0]["Value"].ToString();

                // Warehouses still without opening balances. The list is only filled while the
                // account setting Kf_StartEnd is '0'.
                String SqlContext = "SELECT Gy_WareHouse.WareHouseCode, Gy_WareHouse.WareHouseName "
                                  + "FROM Gy_WareHouse WHERE WareHouseCode IN "
                                  + "(SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) AND (Gy_WareHouse.BeginDealFlag = 0) "
                                  + " AND (EXISTS (SELECT 1 FROM Gy_AccInformation WHERE (ItemCode = 'Kf_StartEnd') AND (ItemValue = N'0'))) ";

                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "DisposeWareHouseNo";
                // The two queries are queued in this order and come back as separately named
                // tables, so callers find them by name, not by position.
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                #region 查询所有已经做完期初的仓库(含不启用库房管理的账套)
                // Opened warehouses. When Kf_StartEnd is '1' and no warehouse has BeginDealFlag =
                // 1, every warehouse of the user is returned.
                SqlContext = "SELECT  Gy_WareHouse.WareHouseCode,Gy_WareHouse.WareHouseName   "
                            + "FROM Gy_WareHouse WHERE  WareHouseCode IN "
                            + "(SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) AND ((Gy_WareHouse.BeginDealFlag = 1) "
                            + "AND  (EXISTS (SELECT 1 FROM Gy_AccInformation WHERE "
                            + " (ItemCode = 'Kf_StartEnd') AND (ItemValue = N'0'))) OR (EXISTS (SELECT 1 FROM Gy_AccInformation WHERE "
                            + " (ItemCode = 'Kf_StartEnd') AND (ItemValue = N'1'))) "
                            + " AND (NOT EXISTS(SELECT 1 FROM Gy_WareHouse WHERE  BeginDealFlag = 1))) ";

                // When Kf_StartEnd is '0', the two lists split the user's warehouses by
                // BeginDealFlag. A warehouse with flag 0 lands in DisposeWareHouseNo and one with
                // flag 1 in DisposeWareHouseYes. When it is '1', the first list is empty.
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "DisposeWareHouseYes";
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                AccessSqlCommand _AccessSqlCommand = new AccessSqlCommand(_DataAccessParameter);
                // The result and OutDataSet come straight from Execute; this method adds nothing
                // of its own on success or failure.
                if (_AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception _Exception)
            {
                // Any throw ends here, including a missing table or row in InDataSet. The caller's
                // OutDataSet is a new DataSet with the exception table added, never a partial
                // result.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }
        /// <summary>
        /// 开账
        /// </summary>
        public Boolean StartCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 开账
                // Cpuname may be null; the next statement turns null into an empty string, so the
                // EXEC text still ends with a closed '' argument.
                String SqlContext, Cpuname = Operation.GetCpuID();               

                // Mode 1 opens balances; year and period are passed as 0 because no period is
                // chosen here. The CPU id has its quotes doubled the same way as in the close.
                SqlContext = "exec Kf_Sp_MonthCheck 0,0,{'WareHouse'},1,'" + (Cpuname ?? String.Empty).Replace("'", "''") + "'";
                // {'WareHouse'} is expanded using the caller's DisposeWareHouse table, so
                // InDataSet must contain that table. Only one command row is queued, whatever its
                // row count.
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, InDataSet.Tables["DisposeWareHouse"]);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                // Unlike the warehouse queries, no ReturnDataTableName is set here, so success is
                // judged by Execute's return value alone.
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                AccessSqlCommand _AccessSqlCommand = new AccessSqlCommand(_DataAccessParameter);
                if (_AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception _Exception)
            {
                // A failure while building the command, such as a missing DisposeWareHouse table,
                // returns false here before anything is sent to the database.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }
        /// <summary>
        /// 取消开账
        /// </summary>
        public Boolean StartNoCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 取消开账
                String SqlContext;               

                // Mode 2 reverses the opening for the listed warehouses, with no transaction flag
                // and no CPU id.
                SqlContext = "exec Kf_Sp_MonthCheck 0,0,{'WareHouse'},2";
                // Expanded against the same DisposeWareHouse table as the opening call. Callers
                // can therefore reverse exactly the warehouses they opened by passing the same
                // rows.
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, InDataSet.Tables["DisposeWareHouse"]);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                // No ReturnDataTableName is given, matching the opening call, so the caller only
                // learns success or failure.
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                AccessSqlCommand _AccessSqlCommand = new AccessSqlCommand(_DataAccessParameter);
                if (_AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception _Exception)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }
    }
}
