/*
 * Builds batches of SQL text for warehouse month-end closing and runs each batch through
 * AccessSqlCommand. Every public method reads the connection string from row 0 of the
 * "InOperation" table and wraps it in a DataAccessParameter. It then adds one row per command to
 * that parameter's "DataAccessSub" table and makes one Execute call. WareHouseQueryOperation
 * queues four read queries. CheckOperation and NoCheckOperation each queue one Kf_Sp_MonthCheck
 * call, with mode 3 or 4.
 */
using System;
using VelveDex.BR.Common;
using System.Data;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// Has no fields, so every call builds its own parameter object and calls share no state.
    /// </summary>
    public class Kf_EndCheck
    {
        public Kf_EndCheck()
        {
        }

        /// <summary>
        /// Needs "InOperation" with ConnectionString in row 0 and "QueryCondition" with Value in
        /// row 0. Returns true only when Execute succeeds, with each query's rows in OutDataSet
        /// under its ReturnDataTableName.
        /// </summary>
        public Boolean WareHouseQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                // Commands added to "DataAccessSub" below run only when AccessSqlCommand executes
                // this same parameter object, so the order of adding is the order they are queued.
                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 查询处理仓库     
                String _UserCode = InDataSet.Tables["QueryCondition"].Rows[0]["Value"].ToString();

                // Result "DisposeWareHouseNo": warehouses returned by Gy_Fn_GetUserWareHouse for
                // @UserCode whose EndDealFlag is still 0.
                String SqlContext = "SELECT Gy_WareHouse.WareHouseCode, Gy_WareHouse.WareHouseName FROM Gy_WareHouse WHERE "
                                  + " WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) AND (Gy_WareHouse.EndDealFlag = 0) ";

                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "DisposeWareHouseNo";
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                #region 查询所有已经结账的仓库(含不启用库房管理的账套)
                // Result "DisposeWareHouseYes": the user's warehouses with EndDealFlag = 1. In
                // SQL, AND binds tighter than OR, so the second branch is the NOT EXISTS plus
                // EXISTS pair. That branch returns all of the user's warehouses when no warehouse
                // has the flag set but some period from the BeginFlag period onward has KfFlag =
                // 1.
                SqlContext = "SELECT  Gy_WareHouse.WareHouseCode, Gy_WareHouse.WareHouseName "
                            +" FROM Gy_WareHouse WHERE "
                            +" WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode))"
                            +" AND ((Gy_WareHouse.EndDealFlag = 1) OR"
                            +" NOT EXISTS(SELECT 1 FROM Gy_WareHouse WHERE"
                            +"  Gy_WareHouse.EndDealFlag = 1) AND "
                            +" EXISTS(SELECT TOP 1 Gy_Kjrlb.Kjyear, Gy_Kjrlb.Period"
                            +" FROM Gy_Kjrlb CROSS JOIN"
                            +" (SELECT TOP 1 KJYEAR, PERIOD FROM GY_KJRLB "
                            +" WHERE (BEGINFLAG = 1)) A"
                            +" WHERE ((Gy_Kjrlb.KfFlag = 1) AND "
                            +" (A.KJYEAR = Gy_Kjrlb.Kjyear) AND (A.PERIOD <= Gy_Kjrlb.Period)"
                            +" OR (Gy_Kjrlb.KfFlag = 1) AND "
                            +" (A.KJYEAR < Gy_Kjrlb.Kjyear) ) AND "
                            +" NOT EXISTS(SELECT 1 FROM Gy_WareHouse WHERE"
                            +" Gy_WareHouse.EndDealFlag = 1) ORDER BY Gy_Kjrlb.Kjyear DESC,"
                            +" Gy_Kjrlb.Period DESC)) ";
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "DisposeWareHouseYes";
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                #region 当前期间
                // Result "NowKjQj": ascending order with TOP 1 picks the earliest period from the
                // BeginFlag period onward whose KfFlag is 0. KjYearPeriod joins the year and a
                // two-digit period with a dot, so period 3 becomes "03" and period 11 stays "11".
                SqlContext = "SELECT TOP 1 Gy_Kjrlb.KjYear,Gy_Kjrlb.Period, LTRIM(RTRIM(CONVERT(CHAR(4),Gy_Kjrlb.KjYear)))+'.'"
                            +"+CASE WHEN len(LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period))))=1 THEN '0'+LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period)))"
                            +" ELSE LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period))) END  AS KjYearPeriod "
                            +" FROM Gy_Kjrlb CROSS JOIN"
                            +" (SELECT TOP 1  Kjyear, Period FROM Gy_Kjrlb"
                            +" WHERE  (BeginFlag = 1)) A "
                            +" WHERE (Gy_Kjrlb.KfFlag = 0) "
                            +" AND (A.Kjyear=Gy_Kjrlb.Kjyear AND A.Period<=Gy_Kjrlb.Period OR A.Kjyear<Gy_Kjrlb.Kjyear)"
                            +" ORDER BY Gy_Kjrlb.Kjyear, Gy_Kjrlb.Period";

                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "NowKjQj";
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                #region 检查是否所有第一年都建账
                // Result "CheckKjQj": descending order picks the latest period with KfFlag = 1
                // from the BeginFlag period onward. The NOT EXISTS test makes it empty as soon as
                // any warehouse has EndDealFlag = 1.
                SqlContext = "SELECT TOP 1 Gy_Kjrlb.Kjyear, Gy_Kjrlb.Period,"
                             +"LTRIM(RTRIM(CONVERT(CHAR(4),Gy_Kjrlb.KjYear)))+'.'+ "
                             +"CASE WHEN len(LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period))))=1 THEN '0'+LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period)))"
                             +" ELSE LTRIM(RTRIM(CONVERT(CHAR(2),Gy_Kjrlb.Period))) END  AS KjYearPeriod "
                             +" FROM Gy_Kjrlb CROSS JOIN"
                             +" (SELECT TOP 1 KJYEAR, PERIOD FROM GY_KJRLB WHERE"
                             +" (BEGINFLAG = 1)) A WHERE ((Gy_Kjrlb.KfFlag = 1) AND "
                             +" (A.KJYEAR = Gy_Kjrlb.Kjyear) AND (A.PERIOD <= Gy_Kjrlb.Period) OR"
                             +" (Gy_Kjrlb.KfFlag = 1) AND "
                             +" (A.KJYEAR < Gy_Kjrlb.Kjyear) ) AND "
                             +" NOT EXISTS(SELECT 1 FROM Gy_WareHouse WHERE "
                             +" Gy_WareHouse.EndDealFlag = 1) ORDER"
                             +" BY Gy_Kjrlb.Kjyear DESC, Gy_Kjrlb.Period DESC";
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, null);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataRow["ReturnDataTableName"] = "CheckKjQj";
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                // Execute fills OutDataSet, and its result is passed straight back as this
                // method's return value.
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
                // Any exception, including a missing table, row or column in the input, ends here.
                // OutDataSet then holds only the exception table written by AddExceptionTable, and
                // the method returns false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Queues one Kf_Sp_MonthCheck call with mode 3 and the machine's CPU id. The input must
        /// also hold a "DisposeWareHouse" table, which is passed to RowReplace.
        /// </summary>
        public Boolean CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Sets ISTransactionOption on the main parameter row. NoCheckOperation does not
                // set this flag.
                _DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 结账
                String SqlContext;
                String ccperiod = String.Empty, cvbillcode = String.Empty, Cpuname = Operation.GetCpuID();

                // The braced tokens {Kjyear}, {Period} and {'WareHouse'} are left for RowReplace,
                // which gets InOperation and DisposeWareHouse. The CPU id goes in as a quoted
                // literal. Single quotes in it are doubled so the literal stays closed, and a null
                // id becomes an empty string.
                SqlContext = "exec Kf_Sp_MonthCheck {Kjyear},{Period},{'WareHouse'},3,'" + (Cpuname ?? String.Empty).Replace("'", "''") + "'";
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, InDataSet.Tables["DisposeWareHouse"]);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                // No ReturnDataTableName is set, so this command asks for no named result table.
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                AccessSqlCommand _AccessSqlCommand = new AccessSqlCommand(_DataAccessParameter);
                // As in the query method, the Execute result decides the return value.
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
                // Same failure path as the query method: a fresh DataSet with only the exception
                // table, and false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reverses a closing by calling Kf_Sp_MonthCheck with mode 4. This call passes no CPU id
        /// argument and does not set the transaction flag; otherwise it follows the same steps as
        /// CheckOperation.
        /// </summary>
        public Boolean NoCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable pInTable = InDataSet.Tables["InOperation"];
                String ConnectionString = pInTable.Rows[0]["ConnectionString"].ToString();  //获取调用所需要数据连接 
                DataTable TempDataTable;
                DataRow TempDataRow;

                DataAccessParameter _DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TempDataTable = _DataAccessParameter.Tables["DataAccessSub"];

                #region 取消结账
                String SqlContext;

                SqlContext = "exec Kf_Sp_MonthCheck {Kjyear},{Period},{'WareHouse'},4";
                // The same tokens are filled from InOperation and DisposeWareHouse, so a caller
                // must send the same tables as for CheckOperation.
                SqlContext = ReplaceSqlCommandText.RowReplace(SqlContext, pInTable, InDataSet.Tables["DisposeWareHouse"]);

                TempDataRow = TempDataTable.NewRow();
                TempDataRow["CommandText"] = SqlContext;
                TempDataTable.Rows.Add(TempDataRow);
                #endregion

                AccessSqlCommand _AccessSqlCommand = new AccessSqlCommand(_DataAccessParameter);
                // Returns whatever Execute reports, with OutDataSet set by that call.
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
                // Any exception gives an OutDataSet holding only the exception table, and a false
                // return.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", _Exception.ToString());
                return false;
            }
        }
    }
}
