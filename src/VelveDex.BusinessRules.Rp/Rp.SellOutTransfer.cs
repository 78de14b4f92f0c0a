/*
 * Builds and runs the SQL behind sell-out transfer bills: listing, single-bill lookups, three
 * summary views, a print lookup, and the check and abandon-check actions. Each public method reads
 * the connection string from the first row of the request's "InOperation" table and wraps that
 * table in a DataAccessParameter. It then appends one "DataAccessSub" row per SQL command and
 * hands the whole batch to AccessSqlCommand.Execute. Before a command is queued,
 * ReplaceSqlCommandText fills its brace placeholders from the operation table plus either the
 * "QueryCondition" table or a single data row. Query commands name the result table they fill, and
 * the check commands are queued under a transaction flag. Every method returns Execute's result,
 * except that bill lookups also fail when no main row comes back; any exception yields a new
 * DataSet holding the exception text.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Rp
{
    /// <summary>
    /// Holds no fields, so each call builds its own DataAccessParameter and command list, and one
    /// instance can serve any number of calls.
    /// </summary>
    public class Rp_SellOutTransfer
    {
        public Rp_SellOutTransfer()
        {
        }


        /// <summary>
        /// 按条件查询
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Lists transfer lines that match the caller's filter, restricted to warehouses
            // returned by Gy_Fn_GetUserWareHouse. The rows are sorted by main id and then sub id
            // and returned as "BaseSetDataTable".
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                // The first InOperation row must exist; if the table is empty this indexer throws,
                // and the catch block turns that into a false result.
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                // The same InOperation table is passed on, and the DataAccessParameter built from
                // it supplies the DataAccessSub table that collects the commands below.
                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                // CreateQueryConditionString turns the QueryCondition table into a SQL fragment;
                // an empty string means the caller gave no extra filter.
                String conditionString = CreateQueryConditionString.Create(tableQueryCondition);
            

                String commandText = "SELECT * FROM Rp_V_SellOutTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // With a fragment such as "A.X = 1", the text becomes "... (@UserCode)) AND A.X =
                // 1 ORDER BY InOutMainID,InOutSubID". An empty fragment adds nothing, so there is
                // no dangling AND.
                if (conditionString != "")
                {
                    commandText = commandText + " AND " + conditionString;
                }
                // ORDER BY is appended only after the optional condition; adding it earlier would
                // place the condition after the sort clause and break the statement.
                commandText = commandText + " ORDER BY InOutMainID,InOutSubID ";
                // A null condition table is passed, so only the operation table is offered to
                // RowReplace for substitution in this listing query.
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, null);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                // The caller finds the rows under this table name in OutDataSet.
                dataAccessSubRow["ReturnDataTableName"] = "BaseSetDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                // Execute's result is passed straight through, and OutDataSet is whatever Execute
                // produced, even when it reports false.
                if (asc.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                // Any exception, including a missing table or an empty InOperation, ends here. A
                // fresh DataSet receives the exception text through AddExceptionTable, so the
                // caller still gets a non-null out value with the error.
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 单条记录查询
        /// </summary>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Loads one bill by InOutMainID. The header comes from Rp_V_SellOutTransferMain into
            // "BillMainDataTable", and the lines come from Kf_Fn_GetInOutSumSub into
            // "BillSubDataTable".
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据
                String commandText = "SELECT * FROM Rp_V_SellOutTransferMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                // RowReplace fills {InOutMainID} using the operation table and the QueryCondition
                // table, so the caller must supply the bill id there.
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                commandText = "SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) ";
                // The same QueryCondition table is read again, so the header and line commands
                // resolve the same bill id.
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // A successful run with no header row means the id matched no bill. The method
                    // adds a message saying the bill does not exist and may have been deleted by
                    // another user, then reports false. Any line rows already returned remain in
                    // OutDataSet.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }


        /// <summary>
        /// 签字操作
        /// </summary>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Saves a bill's header and line prices, then fills a bank temp table and runs
            // Kf_Sp_SellOutAction with action 5. The request must carry "BillMainDataTable" with
            // at least one row, plus "BillSubDataTable" and "BankInfo"; a missing one throws and
            // returns false through the catch.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                // Only the two check methods set ISTransactionOption to 1 on the first
                // DataAccessMain row. Every command queued below, from header update to procedure
                // call, therefore goes to Execute under that option as one batch.
                dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 更新出库主数据
                String commandText;

                DataTable tableMainInfo = InDataSet.Tables["BillMainDataTable"];
                DataTable tableSubInfo = InDataSet.Tables["BillSubDataTable"];
                DataTable tableBankInfo = InDataSet.Tables["BankInfo"];
                // The money precision defaults to 4 decimal places when the request gives no
                // usable setting.
                String MoneyDecimalDigits = "4";
                // Gy_Information is optional; it is consulted only when it exists and has both
                // ItemCode and ItemValue columns.
                if (InDataSet.Tables.Contains("Gy_Information"))
                {
                    DataTable tableGy_Information = InDataSet.Tables["Gy_Information"].Copy();
                    if (tableGy_Information.Columns.Contains("ItemCode") && tableGy_Information.Columns.Contains("ItemValue"))
                    {
                        foreach (DataRow row in tableGy_Information.Rows)
                        {
                            // The first row whose trimmed ItemCode is "Gy_MoneyDecimalDigits" ends
                            // the search whether or not its value parses. For example, "abc"
                            // leaves the default 4, and a later duplicate row is never read.
                            if (row["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits")
                            {
                                int digits;
                                if (int.TryParse(row["ItemValue"].ToString().Trim(), out digits))
                                {
                                    // Only a parsed integer is written back, so " 2 " becomes "2".
                                    // The rounding below then uses 2 places, and the SQL receives
                                    // digits rather than arbitrary text.
                                    MoneyDecimalDigits = digits.ToString();
                                }
                                break;
                            }
                        }
                    }
                }

                // The quoted placeholders such as {'Remark'} are filled from the first header row
                // as text values, while {InOutMainID} is a bare numeric key from the same row.
                commandText = "UPDATE Gy_InOutMain SET SellMode={'SellMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
                commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableMainInfo.Rows[0]);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                #region 将子表实际销售金额、成本、超市利润进行保存
                // One update is queued per line row; an empty line table queues none, and the
                // method still goes on to the bank and procedure steps.
                for (int i = 0; i < tableSubInfo.Rows.Count; i++)
                {
                    // The row is matched by MaterialCode through Gy_Material, not by sub id, so
                    // every bill line with that material is updated. OutMoney is computed in SQL:
                    // FactPrice 3.5 with OutQuantity 3 and 2 digits gives Round(10.5, 2) = 10.50.
                    // A rate of 0.25 gives OutReProfit 0.75. When two input rows share a material,
                    // the later queued update sets the final values.
                    commandText = "UPDATE Gy_InOutSub SET OutMoney= Round({FactPrice} * A.OutQuantity," + MoneyDecimalDigits + "), FactPrice={FactPrice}, CostPrice={CostPrice}, OutReProfitRate={OutReProfitRate}, OutReProfit=Round({OutReProfitRate} * A.OutQuantity," + MoneyDecimalDigits + ") FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ";
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableSubInfo.Rows[i]);

                    dataAccessSubRow = dataAccessSubTable.NewRow();
                    dataAccessSubRow["CommandText"] = commandText;
                    dataAccessSubTable.Rows.Add(dataAccessSubRow);
                }
                #endregion

                #region 插入临时表#Rp_BankInfo
                // The temp table is queued once per call and ahead of its inserts, so it exists
                // before any bank row is written.
                commandText = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                // An empty BankInfo leaves the temp table created but with no rows; each row
                // supplies a BankCode (quoted) and a numeric TradeMoney.
                for (int i = 0; i < tableBankInfo.Rows.Count; i++)
                {
                    commandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableBankInfo.Rows[i]);

                    dataAccessSubRow = dataAccessSubTable.NewRow();
                    dataAccessSubRow["CommandText"] = commandText;
                    dataAccessSubTable.Rows.Add(dataAccessSubRow);
                }
                #endregion

                // The procedure call is queued last, after the header, line and bank commands. It
                // receives the bill id, action 5, and CWChecker and CWCheckDate from the first
                // header row.
                commandText = "Exec Kf_Sp_SellOutAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
                commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableMainInfo.Rows[0]);
                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                // The success of the whole queued batch, as reported by Execute, is the method's
                // result.
                if (asc.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }


        /// <summary>
        /// 弃审操作
        /// </summary>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Queues a single call to Kf_Sp_SellOutAction with the bill id from QueryCondition and
            // action 6. Unlike the check methods, it sends no header, line or bank data and leaves
            // the transaction option untouched.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                String commandText = "Exec Kf_Sp_SellOutAction {InOutMainID},6";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                // RowReplace takes {InOutMainID} from QueryCondition, so no header or line tables
                // are needed in this request.
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                // No ReturnDataTableName is set, as with the other non-query commands here.
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 明细及单条查询
        /// </summary>
        public bool DetailQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Works like QueryOneOperation except for the line source. Lines come from
            // Rp_V_SellOutTransferSub ordered by InOutSubID, one row per stored line, instead of
            // Kf_Fn_GetInOutSumSub.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据
                String commandText = "SELECT * FROM Rp_V_SellOutTransferMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                // The ORDER BY keeps lines in their stored sub-id order for the detail view.
                commandText = "SELECT * FROM Rp_V_SellOutTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // The same not-found rule applies: no header row means false with the
                    // deleted-bill message added to OutDataSet.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 明细签字操作
        /// </summary>
        public bool DetailCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Works like CheckOperation, with two differences: no money precision is read, and
            // each line is updated by its own InOutSubID. The caller's OutMoney and OutReProfit
            // values are stored as given instead of being recomputed in SQL.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 更新出库主数据
                String commandText;

                DataTable tableMainInfo = InDataSet.Tables["BillMainDataTable"];
                DataTable tableBankInfo = InDataSet.Tables["BankInfo"];
                commandText = "UPDATE Gy_InOutMain SET SellMode={'SellMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
                // The header row must exist; its SellMode, AccountmanCode, Remark and bill id fill
                // the header update exactly as in CheckOperation.
                commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableMainInfo.Rows[0]);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                #region 将子表实际销售金额、成本、超市利润进行保存
                DataTable tableSubInfo = InDataSet.Tables["BillSubDataTable"];
                for (int i = 0; i < tableSubInfo.Rows.Count; i++)
                {
                    // Because the key includes InOutSubID, two lines with the same material can
                    // keep different prices here. For example, OutMoney 10.5 is written as
                    // supplied, and no rounding by digits is applied. RemarkSub is also saved,
                    // which CheckOperation does not do.
                    commandText = "UPDATE Gy_InOutSub SET OutMoney={OutMoney}, FactPrice={FactPrice}, CostPrice={CostPrice}, OutReProfitRate={OutReProfitRate}, OutReProfit={OutReProfit}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ";
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableSubInfo.Rows[i]);

                    dataAccessSubRow = dataAccessSubTable.NewRow();
                    dataAccessSubRow["CommandText"] = commandText;
                    dataAccessSubTable.Rows.Add(dataAccessSubRow);
                }
                #endregion

                #region 插入临时表#Rp_BankInfo
                // As in CheckOperation, the temp table is queued before its inserts and before the
                // procedure call that follows them.
                commandText = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                for (int i = 0; i < tableBankInfo.Rows.Count; i++)
                {
                    commandText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableBankInfo.Rows[i]);

                    dataAccessSubRow = dataAccessSubTable.NewRow();
                    dataAccessSubRow["CommandText"] = commandText;
                    dataAccessSubTable.Rows.Add(dataAccessSubRow);
                }
                #endregion

                // The procedure is called last with action 5 and the checker fields from the first
                // header row, the same call as in CheckOperation.
                commandText = "Exec Kf_Sp_SellOutAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
                commandText = ReplaceSqlCommandText.ColReplace(commandText, tableOperation, tableMainInfo.Rows[0]);
                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 明细弃审操作
        /// </summary>
        public bool DetailAbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same single command as AbandonCheckOperation: the bill id from QueryCondition is
            // passed with action 6, without the transaction option.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                String commandText = "Exec Kf_Sp_SellOutAction {InOutMainID},6";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                // A QueryCondition table without the bill id leaves the placeholder for RowReplace
                // to handle; nothing here validates it before execution.
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubTable.Rows.Add(dataAccessSubRow);

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }        
       
        /// <summary>
        /// 汇总1（物料信息汇总）查询
        /// </summary>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Returns the bill header together with material-level summary lines from
            // Kf_Fn_GetInOutCollectMaterial, using the same two result table names as the
            // single-bill lookups.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据
                String commandText = "SELECT * FROM Rp_V_SellOutTransferMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                // Only this function call differs from the other summary lookups; the header query
                // and the not-found rule are shared.
                commandText = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // An absent header fails the call even when the summary function returned
                    // rows.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 汇总2（物料品种汇总）查询
        /// </summary>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Returns the bill header together with quantity summary lines from
            // Kf_Fn_GetInOutCollectQuantity, keyed by the QueryCondition bill id.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据
                String commandText = "SELECT * FROM Rp_V_SellOutTransferMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                // The function result is returned as "BillSubDataTable", so callers read it in the
                // same place as the other line sources.
                commandText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // The not-found message and false result follow the same rule as the other
                    // lookups.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 汇总3（物料金额汇总）查询
        /// </summary>
        public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Returns the bill header together with money summary lines from
            // Kf_Fn_GetInOutCollectMoney, keyed by the QueryCondition bill id.
            try
            {
                DataTable tableOperation  = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据
                String commandText = "SELECT * FROM Rp_V_SellOutTransferMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                // Only the function name distinguishes this summary from the material and quantity
                // summaries.
                commandText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ";
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // A missing header still turns a successful execution into false with the
                    // deleted-bill message.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 打印相关操作
        /// </summary>
        public bool ReportQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Loads a bill for printing. The header comes from Rp_V_SellOutTransferQueryMain
            // instead of Rp_V_SellOutTransferMain, and the lines come from the same ordered view
            // used by DetailQueryOneOperation.
            try
            {
                DataTable tableOperation = InDataSet.Tables["InOperation"];
                String connectString = tableOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                #region 查询单据主数据

                // This query-main view is the only header source not shared with the other
                // lookups; its columns land in "BillMainDataTable".
                String commandText = "SELECT * FROM Rp_V_SellOutTransferQueryMain WHERE InOutMainID={InOutMainID}";
                DataTable tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                DataRow dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion
                #region 查询单据子数据
                // Lines are ordered by InOutSubID so printed rows follow the stored line order.
                commandText = "SELECT * FROM Rp_V_SellOutTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                tableQueryCondition = InDataSet.Tables["QueryCondition"];
                commandText = ReplaceSqlCommandText.RowReplace(commandText, tableOperation, tableQueryCondition);

                dataAccessSubRow = dataAccessSubTable.NewRow();
                dataAccessSubRow["CommandText"] = commandText;
                dataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(dataAccessSubRow);
                #endregion

                AccessSqlCommand asc = new AccessSqlCommand(dataAccessParameter);
                if (asc.Execute(out OutDataSet))
                {
                    // An empty header result makes the print lookup fail with the deleted-bill
                    // message, as in the other single-bill lookups.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                // The catch block matches the other methods: a new DataSet carries the exception
                // text, and the method returns false.
                OutDataSet = new DataSet();
                AddExceptionTable addException = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
    }
}
