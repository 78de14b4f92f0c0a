/*
 * Builds SQL statement batches for sell-exit transfer bills and runs them through the data access
 * layer. The batches list bills within the user's warehouses, load one bill with its detail or
 * summary rows, and check or abandon the check of a bill. Every public method reads the connection
 * string from the first InOperation row and wraps that table in a DataAccessParameter. It then
 * appends one DataAccessSub row per statement, filling the text from the input tables through
 * ReplaceSqlCommandText, and hands everything to AccessSqlCommand.Execute. The class keeps no
 * fields, so calls share no state, and an exception becomes a false return with an exception
 * table.
 */
using System;

using System.Data;

using VelveDex.BR;
using VelveDex.BR.Common;
using VelveDex.DA;


namespace VelveDex.BusinessRules.Rp
{
    /// <summary>
    /// 商品出库业务类
    /// 日期：2011-01-12
    /// </summary>
    public class Rp_SellExitTransfer
    {
        /// <summary>
        /// Takes no arguments and sets nothing; since the class holds no fields, one instance can
        /// serve any number of calls, each working only on the DataSet passed to it.
        /// </summary>
        public Rp_SellExitTransfer()
        {
        }


        #region 查询操作

        #region 查询条件操作

        /// <summary>
        /// 查询操作
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Expects InDataSet to hold an InOperation table with at least one row and a
            // QueryCondition table; a missing table or an empty InOperation throws, and the catch
            // below turns that into a false return.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                // Only the first InOperation row supplies the connection string, but the whole
                // table is still handed to the DataAccessParameter and to the replacement step.
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                // Each row later added here is one statement to run; a row that sets
                // ReturnDataTableName names the table its result is read back from in OutDataSet.
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // The condition rows are turned into a SQL fragment here; an empty string means
                // the caller gave no extra filter.
                string QueryConditionCommandText = CreateQueryConditionString.Create(QueryConditionDataTable);

                //添加SQL语句(带查询条件)
                string OperationCommandText = "SELECT * FROM Rp_V_SellExitTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // Only a non-empty fragment is appended, so the text never ends in a dangling AND;
                // for a fragment F the statement reads as the warehouse filter, then AND F, then
                // the ORDER BY.
                if (QueryConditionCommandText != "")
                {
                    OperationCommandText += " AND " + QueryConditionCommandText;
                }
                // Sorting by main ID and then sub ID keeps each bill's detail lines next to each
                // other, in sub ID order, within BaseSetDataTable.
                OperationCommandText += " ORDER BY InOutMainID,InOutSubID ";

                //替换SQL语句的操作方法编号
                OperationCommandText = ReplaceSqlCommandText.RowReplace(OperationCommandText, InOperationTable, null);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                // The list query queues a single statement whose result is named BaseSetDataTable.
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = OperationCommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BaseSetDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                // Execute assigns OutDataSet on both outcomes; on false it is passed back as
                // Execute left it, so the caller reads whatever the data access layer put in it.
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // A fresh DataSet replaces any partial output, and err.ToString() carries the
                // exception type, message and stack trace into the exception table.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        #endregion

        #region 查询一个单据
        /// <summary>
        /// 查询单个单据的全部信息(单据明细, 单据表体)
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Loads one bill as two result tables, both keyed by the InOutMainID in the
            // QueryCondition table: BillMainDataTable from the main view and BillSubDataTable from
            // Kf_Fn_GetInOutSumSub.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // RowReplace is given the QueryCondition table here, which is where this method
                // expects the {InOutMainID} token to be filled from.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                // These result table names are what the empty check below looks up, so renaming
                // one here means renaming it there as well.
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                CommandText = "SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // The same condition table is read again and the same InOutMainID goes into the
                // second statement, so both result sets describe one bill.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                // If Execute's output has no BillMainDataTable, the Tables indexer gives null and
                // the next check throws, which ends in the catch with a fresh DataSet.
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        // The query ran, but a bill missing from the main view is still reported
                        // as failure; the not-found message, saying it may have been deleted by
                        // another user, is added to the same OutDataSet.
                        return false;
                    }

                    // Success needs at least one main row; an empty BillSubDataTable is still
                    // accepted.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }

        #endregion

        #region 查询审核操作

        /// <summary>
        /// 查询审核操作
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Saves edited bill fields and checks the bill in one queued batch. The batch updates
            // the main row, updates detail prices per material, creates a temp table of bank
            // settlement amounts and fills it, then runs Kf_Sp_SellExitAction with 5 and the
            // checker name and date.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);

                /*************************设置该操作是一个事务性操作可省略该语句*************************/
                oDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                /**************************************************************************************/

                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                string CommandText;

                // BillMainDataTable must have at least one row: only Rows[0] is used, for both the
                // header update and the procedure call; an empty table throws before anything is
                // executed.
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];   //单据主表部分

                // Every row of this table produces one UPDATE statement; with zero rows no detail
                // update is queued, but the check itself still runs.
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];     //单据从表部分

                // BankInfo must be present even when there is nothing to settle, because the loop
                // below reads its row count and a missing table gives null.
                DataTable BillBankInfoDataTable = InDataSet.Tables["BankInfo"];        //银行结算信息

                //初始化DataAccessSub表
                string strRound = "4";//默认保留金额小数四位
                // strRound starts at 4 and is spliced directly into both ROUND calls below as the
                // number of decimal places.
                DataRow rowDataAccessSub;
                /*******************************************/
                //判断数据集是否有系统信息表
                if (InDataSet.Tables.Contains("Gy_Information"))
                {
                    // The lookup reads a copy of Gy_Information, so the caller's table is not
                    // touched.
                    System.Data.DataTable P_SysInformation = InDataSet.Tables["Gy_Information"].Copy();
                    // Both columns must exist for the lookup to run; without either one the
                    // default of 4 stands.
                    if (P_SysInformation.Columns.Contains("ItemCode")
                        && P_SysInformation.Columns.Contains("ItemValue"))
                    {
                        foreach (DataRow r in P_SysInformation.Rows)
                        {
                            // Only the first row whose trimmed ItemCode is Gy_MoneyDecimalDigits
                            // is consulted.
                            if (r["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits")
                            {
                                int digits;
                                // An ItemValue of "2" makes strRound "2", so OutMoney becomes
                                // Round(FactPrice * OutQuantity, 2); a value that is not an
                                // integer leaves 4 in place, and a negative one makes SQL Server
                                // round left of the decimal point.
                                if (int.TryParse(r["ItemValue"].ToString().Trim(), out digits))
                                {
                                    strRound = digits.ToString();
                                }
                                // The loop stops at the first matching row whether or not its
                                // value parsed, so a later row with the same ItemCode never
                                // overrides it.
                                break;
                            }
                        }
                    }
                }
                /*******************************************/

                //************第一条语句************
                //添加SQL语句
                CommandText = @"UPDATE Gy_InOutMain SET SellMode={'SellMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";

                //替换SQL语句的参数
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainDataTable.Rows[0]);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // The header update is queued ahead of every detail, settlement and procedure
                // statement, with SellMode, AccountmanCode, Remark and InOutMainID all taken from
                // the first main row.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //循环处理单据从表
                for (int i = 0; i < BillSubDataTable.Rows.Count; i++)
                {
                    // 修改单据从表
                    CommandText = @"UPDATE Gy_InOutSub SET OutMoney= Round({FactPrice} * A.OutQuantity,"
                                    + strRound
                                    + "), FactPrice={FactPrice}, OutReProfitRate={OutReProfitRate}, OutReProfit= Round({OutReProfitRate} * A.OutQuantity,"
                                    + strRound
                                    + ") FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ";

                    //替换SQL语句的参数 对应行的数据
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillSubDataTable.Rows[i]);

                    //初始化DataAccessSub表
                    rowDataAccessSub = DataAccessSubTable.NewRow();
                    // Detail lines are matched by MaterialCode through Gy_Material, not by
                    // InOutSubID, so every line of the bill with that material gets the same
                    // FactPrice. OutMoney is rebuilt from the quantity already stored, e.g.
                    // FactPrice 12.5, OutQuantity 3 and strRound 2 give 37.5. Two input rows with
                    // one material both run, and the later one's values remain.
                    rowDataAccessSub["CommandText"] = CommandText;
                    DataAccessSubTable.Rows.Add(rowDataAccessSub);
                }

                //************第二条语句************
                //添加SQL语句
                CommandText = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // The # prefix makes this a session-local SQL Server temp table with TradeMoney
                // defaulting to 0; it is queued before the inserts so they find it on the same
                // connection.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //循环处理结算信息
                for (int i = 0; i < BillBankInfoDataTable.Rows.Count; i++)
                {
                    // 修改单据账号余额财务数据,改为触发器处理
                    CommandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                    //替换SQL语句的参数 对应行的数据
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillBankInfoDataTable.Rows[i]);

                    //初始化DataAccessSub表
                    rowDataAccessSub = DataAccessSubTable.NewRow();
                    // One insert per BankInfo row, each taking BankCode and TradeMoney from that
                    // row; with no rows the temp table stays empty and the procedure call is still
                    // queued.
                    rowDataAccessSub["CommandText"] = CommandText;
                    DataAccessSubTable.Rows.Add(rowDataAccessSub);
                }

                //i存储过程语句
                CommandText = "Exec Kf_Sp_SellExitAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";    //单据审核

                //替换SQL语句的参数 对应行的数据
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainDataTable.Rows[0]);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // The procedure call is queued last, after the header, detail and settlement
                // statements, and takes InOutMainID, CWChecker and CWCheckDate from the first main
                // row.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //--------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                // The return value is Execute's own result; no result table names were set, so no
                // returned rows are examined here.
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // An exception raised while the batch is still being built, such as a missing
                // table or an empty BillMainDataTable, reaches this point before Execute is ever
                // called.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        #endregion


        #region 查询弃审核操作
        /// <summary>
        /// 查询弃审核操作
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Queues one call to Kf_Sp_SellExitAction with 6 for the bill named in QueryCondition,
            // passing no checker or date, and leaves the transaction flag unset, unlike the check
            // methods.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "Exec Kf_Sp_SellExitAction {InOutMainID},6";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // Here the InOutMainID comes from the QueryCondition table, whereas the check
                // methods take it from the bill's main row.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // No ReturnDataTableName is set, so no named result table is expected back from
                // this call.
                rowDataAccessSub["CommandText"] = CommandText;

                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }

        #endregion

        #region 查询一个单据(查询打印用)
        /// <summary>
        /// 查询单个单据的全部信息(单据明细, 单据表体)
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool DetailQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same two-table load as QueryOneOperation, except that BillSubDataTable comes from
            // the Rp_V_SellExitTransferSub view ordered by InOutSubID instead of from the summing
            // function.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                CommandText = "SELECT * FROM Rp_V_SellExitTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // Both statements draw InOutMainID from the same QueryCondition table, so the main
                // and detail results refer to one bill.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                // The table names match those of QueryOneOperation, so code reading one result can
                // read the other by the same names.
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        // An empty main result is reported as failure with the not-found message,
                        // as in QueryOneOperation.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }



        #endregion

        #region 查询审核操作(打印用)
        /// <summary>
        /// 查询审核操作
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool DetailCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Check variant that writes detail values as sent instead of recomputing them. It
            // skips the decimal-places lookup and updates each detail line by InOutMainID and
            // InOutSubID. The header update, temp table, settlement inserts and procedure call are
            // the same as in CheckOperation.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);

                /*************************设置该操作是一个事务性操作可省略该语句*************************/
                oDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                /**************************************************************************************/

                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                string CommandText;

                // As in CheckOperation, only Rows[0] is read, and an empty table throws before
                // anything runs.
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];   //单据主表部分

                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];     //单据从表部分

                // BankInfo is required here too, because the insert loop reads its row count.
                DataTable BillBankInfoDataTable = InDataSet.Tables["BankInfo"];        //银行结算信息
                //初始化DataAccessSub表
                DataRow rowDataAccessSub;

                //************第一条语句************
                //添加SQL语句
                CommandText = @"UPDATE Gy_InOutMain SET SellMode={'SellMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";

                //替换SQL语句的参数
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainDataTable.Rows[0]);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // The header update is queued first, with the same columns as in CheckOperation.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //循环处理单据从表
                for (int i = 0; i < BillSubDataTable.Rows.Count; i++)
                {
                    // 修改单据从表
                    CommandText = @"UPDATE Gy_InOutSub SET OutMoney=(-1) * {OutMoney}, FactPrice={FactPrice}, OutReProfitRate={OutReProfitRate}, OutReProfit=(-1) * {OutReProfit}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ";

                    //替换SQL语句的参数 对应行的数据
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillSubDataTable.Rows[i]);

                    //初始化DataAccessSub表
                    rowDataAccessSub = DataAccessSubTable.NewRow();
                    // Each input row targets one detail line by InOutSubID and stores the negated
                    // amounts: OutMoney 100 is written as -100 and OutReProfit 8 as -8, while
                    // FactPrice, OutReProfitRate and RemarkSub are stored as sent. An amount sent
                    // already negative is stored as positive.
                    rowDataAccessSub["CommandText"] = CommandText;
                    DataAccessSubTable.Rows.Add(rowDataAccessSub);
                }

                //************第二条语句************
                //添加SQL语句
                CommandText = @"CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // Queued before the inserts below for the same reason as in CheckOperation, since
                // they need the table to exist in this session.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //循环处理结算信息
                for (int i = 0; i < BillBankInfoDataTable.Rows.Count; i++)
                {
                    // 修改单据账号余额财务数据,改为触发器处理
                    CommandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                    //替换SQL语句的参数 对应行的数据
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillBankInfoDataTable.Rows[i]);

                    //初始化DataAccessSub表
                    rowDataAccessSub = DataAccessSubTable.NewRow();
                    // One insert per BankInfo row, with BankCode and TradeMoney from that row.
                    rowDataAccessSub["CommandText"] = CommandText;
                    DataAccessSubTable.Rows.Add(rowDataAccessSub);
                }

                //i存储过程语句
                CommandText = "Exec Kf_Sp_SellExitAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";    //单据审核

                //替换SQL语句的参数 对应行的数据
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainDataTable.Rows[0]);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // The procedure runs last with 5 and the checker fields from the first main row,
                // as in CheckOperation.
                rowDataAccessSub["CommandText"] = CommandText;
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //--------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // Any exception discards partial output and returns false with the exception text.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        #endregion


        #region 查询弃审核操作(打印用)
        /// <summary>
        /// 查询弃审核操作
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool DetailAbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same single procedure call as AbandonCheckOperation, with 6 and the InOutMainID from
            // QueryCondition, and no transaction flag set.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "Exec Kf_Sp_SellExitAction {InOutMainID},6";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // RowReplace fills {InOutMainID} from the QueryCondition table passed here.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                // Only CommandText is set; there is no result table name to read back.
                rowDataAccessSub["CommandText"] = CommandText;

                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }

        #endregion


        #region 查询单据汇总数据
        /// <summary>
        /// 查询单据汇总数据
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The three QueryCollect methods share the main-view statement and the empty check,
            // and differ only in the function behind BillSubDataTable:
            // Kf_Fn_GetInOutCollectMaterial here, Kf_Fn_GetInOutCollectQuantity in the second and
            // Kf_Fn_GetInOutCollectMoney in the third.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                CommandText = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // The function receives the same InOutMainID as the main statement, taken from the
                // same condition table.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                // Even when Execute returns true, a main view with no row for this ID still makes
                // the call fail with the not-found message.
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        /// <summary>
        /// 查询单据汇总数据
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Identical to QueryCollect1Operation except for the function queried for
            // BillSubDataTable.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                CommandText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // Kf_Fn_GetInOutCollectQuantity is given the InOutMainID from the condition table.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        // No main row means failure even though the summary function ran.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }

        /// <summary>
        /// 查询单据汇总数据
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Identical to QueryCollect1Operation except that BillSubDataTable comes from
            // Kf_Fn_GetInOutCollectMoney.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                CommandText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // The same InOutMainID that selects the main row selects the summary rows.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        // As in the other loaders, a missing main row turns into the not-found
                        // failure.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        #endregion

        #region 查询一个单据(报表用)
        /// <summary>
        /// 查询单个单据的全部信息(单据明细, 单据表体)
        /// </summary>
        /// <param name="InDataSet">入参DataSet对象</param>
        /// <param name="OutDataSet">出参DataSet对象</param>
        /// <returns>返回1表示成功,返回0表示失败</returns>
        public bool ReportQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Report load: the main row comes from Rp_V_SellExitTransferQueryMain instead of
            // Rp_V_SellExitTransferMain, and the detail rows come from the same sub view, in
            // InOutSubID order, as in DetailQueryOneOperation.
            try
            {
                //获得操作配置信息表
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string DatabaseLocation = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //初始化数据库访问组件的入参
                DataAccessParameter oDataAccessParameter = new DataAccessParameter(DatabaseLocation, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = oDataAccessParameter.Tables["DataAccessSub"];

                //------------根据操作类型执行的语句---------------
                //添加SQL语句
                string CommandText = "SELECT * FROM Rp_V_SellExitTransferQueryMain WHERE InOutMainID={InOutMainID}";

                //替换SQL语句的参数
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                DataRow rowDataAccessSub;
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);

                //************第二条语句************
                //替换SQL语句的SQL查询
                CommandText = "SELECT * FROM Rp_V_SellExitTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";

                //替换SQL语句的参数
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];   //查询条件部分
                // The detail statement takes its InOutMainID from the same QueryCondition table as
                // the main statement.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionDataTable);

                //初始化DataAccessSub表
                rowDataAccessSub = DataAccessSubTable.NewRow();
                rowDataAccessSub["CommandText"] = CommandText;
                rowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubTable.Rows.Add(rowDataAccessSub);
                //------------------------------------------------

                //执行数据库访问组件
                AccessSqlCommand oAccessSqlCommand = new AccessSqlCommand(oDataAccessParameter);
                // On success both BillMainDataTable and BillSubDataTable are looked up by the
                // names set above.
                if (oAccessSqlCommand.Execute(out OutDataSet))
                {
                    //判断是否有数据，如果没有则返回错误信息
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        //返回错误信息
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        // An empty main result fails the call with the not-found message added to
                        // OutDataSet.
                        return false;
                    }

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception err)
            {
                // Exceptions, including a missing QueryCondition or InOperation table, end here
                // with a fresh DataSet holding only the exception table.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", err.ToString());
                return false;
            }
        }
        #endregion


        #endregion
    }
}
