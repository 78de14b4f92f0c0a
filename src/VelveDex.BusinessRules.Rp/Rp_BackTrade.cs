/*
 * Runs the database side of the BackTrade bill: listing, fetching one bill, insert, update,
 * delete, check and abandon-check. Every public method takes a DataSet whose InOperation table
 * supplies the connection string in row 0 and, depending on the method, a QueryCondition or
 * BillMainDataTable table. Each method builds SQL text with placeholders, fills them through
 * ReplaceSqlCommandText, queues each statement as a row of the DataAccessSub table, and runs the
 * batch once through AccessSqlCommand.Execute. Results and errors both come back in OutDataSet,
 * and the bool reports success.
 */
using System;
using System.Data;

using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Rp
{
    /// <summary>
    /// Holds no fields, so each call is independent and only shares the InOperation, QueryCondition
    /// and BillMainDataTable conventions with its caller.
    /// </summary>
    public class Rp_BackTrade
    {
        public Rp_BackTrade()
        {
        }

        //条件查询调用的方法函数
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Any exception in this block, such as a missing InOperation table or an InOperation
            // with zero rows, lands in the catch below instead of reaching the caller.
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入
                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Statements added to this table are what Execute later runs; nothing is sent to
                // the database before that call.
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];  //查询条件的结果集
                // When QueryCondition yields an empty string the query has no WHERE clause and
                // returns every row of the view.
                string SearchStringCondition = CreateQueryConditionString.Create(QueryCondition);

                string CommandText = "SELECT * FROM Rp_V_BackTrade ";
                if (SearchStringCondition != "")
                {
                    CommandText = CommandText + " WHERE " + SearchStringCondition;
                }
                // With no condition the text becomes "SELECT * FROM Rp_V_BackTrade  ORDER BY
                // BackTradeID ", so results are always sorted by BackTradeID whether or not a
                // filter was added.
                CommandText = CommandText + " ORDER BY BackTradeID ";

                // The QueryCondition rows were already turned into the WHERE text above, so only
                // InOperation is passed here and the condition table is given as null.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation, null);

                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                // The result set is returned under the name ReturnTable; callers look it up by
                // that name.
                NewDataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(NewDataAccessSubRow);


                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // On failure OutDataSet is whatever Execute produced, so error details from the
                // data layer pass through unchanged.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // The caller always gets a non-null DataSet, holding an exception table built from
                // the full exception text.
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        // 提取当前单据的数据库函数
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入
                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];
                // The {BackTradeID} placeholder is filled from the QueryCondition table in the
                // RowReplace call below, not from InOperation alone.
                string CommandText = "SELECT * FROM Rp_V_BackTrade WHERE BackTradeID={BackTradeID}";

                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);

                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                // The name BillMainDataTable is what the row-count check below reads, so both must
                // change together.
                NewDataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(NewDataAccessSubRow);


                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                {
                    // A successful query with zero rows is turned into a failure: an exception
                    // table is added saying the bill does not exist and may have been deleted by
                    // another user, and the empty BillMainDataTable stays in OutDataSet.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        // 保存数据库
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //构造输入,输出参数
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // The ISTransactionOption flag is set to 1 here and in UpdateOperation and
                // DeleteOperation, but not in the check, abandon-check or query methods.
                NewDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
               DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];
                // Only row 0 of BillMainDataTable is used; additional rows are ignored by every
                // statement built below.
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入
                string CommandText = "INSERT INTO Rp_BackTradeBill (" +
                    "BackTradeID,BackTradeCode,BillDate,KjYear,Period,PersonCode,InBankCode,OutBankCode,TradeMoney,Remark,Maker,MakeDate) VALUES (" +
                    "{BackTradeID},{'BackTradeCode'},{'BillDate'},{KjYear},{Period},{'PersonCode'},{'InBankCode'},{'OutBankCode'},{TradeMoney},{'Remark'},{'Maker'},{'MakeDate'}) ";
                //取单据ID，和单据编号
                string SearchDate = BillMainDataTable.Rows[0]["BillDate"].ToString();
                // Filled by GetBillIdCode with the new bill's ID and code before any SQL is
                // queued.
                string OutMergeBillID = "";
                string OutMergeBillCode = "";
                // If a new ID and code cannot be obtained the method returns false at once with
                // GetBillIdCode's OutDataSet, and none of the statements below are built or run.
                if (!new GetBillIdCode().ServerExecute(
                    InOperation,
                    "1420",
                    SearchDate,
                    "",
                    false,
                    out OutMergeBillID,
                    out OutMergeBillCode,
                    out OutDataSet))
                {
                    return false;
                }
                // The ID and code are written in directly so the later ColReplace does not take
                // them from BillMainDataTable; the ID goes in unquoted and the code is wrapped in
                // single quotes.
                CommandText = CommandText.Replace("{BackTradeID}", OutMergeBillID);
                CommandText = CommandText.Replace("{'BackTradeCode'}", "'" + OutMergeBillCode + "'");
                // The twelve columns in the INSERT list must stay in the same order as the twelve
                // placeholders in VALUES, since ColReplace only fills placeholders by name.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillMainDataTable.Rows[0]);
                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                //保存保解冻当前等额指标
                CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},1";
                // Mode 1 runs against the ID just generated, and is queued after the INSERT so it
                // follows the new row inside the same batch.
                CommandText = CommandText.Replace("{BackTradeID}", OutMergeBillID);
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillMainDataTable.Rows[0]);
                NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                // The third queued statement calls Gy_Sp_GetIdCode with option 1, passing the same
                // "1420" literal used with GetBillIdCode above; the two literals must stay in
                // step.
                CommandText = "Exec Gy_Sp_GetIdCode {'BackTradeCode'},{'BillDate'},{'ItemCode'},{Option}";
                CommandText = CommandText.Replace("{'BackTradeCode'}", "'" + "1420" + "'");
                // Single quotes in the date are doubled so the value stays one SQL string literal,
                // e.g. O'x becomes 'O''x'.
                CommandText = CommandText.Replace("{'BillDate'}", "'" + SearchDate.Replace("'", "''") + "'");
                CommandText = CommandText.Replace("{'ItemCode'}", "''");
                CommandText = CommandText.Replace("{Option}", "1");
                // No bill row is passed because every placeholder in this statement has already
                // been filled by hand.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, null);
                NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);



                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // All three queued statements run in one Execute call; a false return leaves
                // OutDataSet as the data layer filled it.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                {
                    try
                    {
                        // A BillIdCode table with one row carrying the new ID and code is added so
                        // the caller learns what was assigned.
                        DataTable BillIdCode = new DataTable("BillIdCode");
                        BillIdCode.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        BillIdCode.Columns.Add("BillCode", System.Type.GetType("System.String"));
                        DataRow NewRow = BillIdCode.NewRow();
                        // If the ID string does not parse as an int, the exception is swallowed by
                        // the empty catch and the method still returns true, just without the
                        // BillIdCode table.
                        NewRow["BillId"] = int.Parse(OutMergeBillID);
                        NewRow["BillCode"] = OutMergeBillCode;
                        BillIdCode.Rows.Add(NewRow);
                        OutDataSet.Tables.Add(BillIdCode);
                    }
                    catch
                    {
                    }
                    // Only reached after Execute succeeded, whether or not BillIdCode was added.
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Exceptions thrown by GetBillIdCode or the SQL building end here too, with a
                // fresh DataSet holding the exception text.
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        // 修改数据库
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Marked the same way as in InsertOperation; the three statements below go to
                // Execute as one batch.
                NewDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];

                string CommandText;

                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                //恢复原当前等额指标
                CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},2,null,null";
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillMainDataTable.Rows[0]);
                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                //强制修改
                CommandText = "INSERT INTO Rp_BackTradeBill (" +
                    "BackTradeID,BackTradeCode,BillDate,KjYear,Period,PersonCode,InBankCode,OutBankCode,TradeMoney,Remark,Maker,MakeDate) VALUES (" +
                    "{BackTradeID},{'BackTradeCode'},{'BillDate'},{KjYear},{Period},{'PersonCode'},{'InBankCode'},{'OutBankCode'},{TradeMoney},{'Remark'},{'Maker'},{'MakeDate'}) ";

                // The column list and placeholder order match InsertOperation exactly; a change to
                // one should be mirrored in the other.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillMainDataTable.Rows[0]);
                NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                //保存保解冻当前等额指标
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                // Step three: mode 1 on the same ID, queued last so it follows the INSERT as in
                // InsertOperation.
                CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},1";
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillMainDataTable.Rows[0]);
                NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // Success means all three queued statements ran; the order mode 2, INSERT, mode 1
                // is fixed by the order rows were added to DataAccessSub.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        // 删除数据库
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Set as for insert and update, although only one statement is queued here.
                NewDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入

                //恢复原当前等额指标
                string CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},2";
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // The bill ID is taken from QueryCondition through RowReplace, the same way
                // QueryOneOperation finds its row.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);

                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // No ReturnDataTableName is set, so any result set is named by the data layer, and
                // the caller should rely on the bool and any exception table.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        // 审核
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入
                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is not set here, unlike the insert, update and delete
                // methods.
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];


                //保存保解冻当前等额指标
                string CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},3,{'Checker'},{'CheckDate'}";
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // Only row-level substitution is used; the bill row itself is not sent for a
                // check.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);

                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // Returns whatever Execute reports; no row-count check is made, so a nonexistent
                // ID is not reported as an error here.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        //放弃审核
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"]; //输入参数的结果集
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString(); //执行年度库的SQL语句

                //以下为执行的一条SQL语句---------SQL语句可以在另外的工程中写，也可以植入
                DataAccessParameter NewDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = NewDataAccessParameter.Tables["DataAccessSub"];

                //保存保解冻当前等额指标
                string CommandText = "Exec Rp_Sp_BackTradeAction {BackTradeID},4";
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // Same substitution as CheckOperation and DeleteOperation, so QueryCondition must
                // carry BackTradeID.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);

                DataRow NewDataAccessSubRow = DataAccessSub.NewRow();
                NewDataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(NewDataAccessSubRow);

                AccessSqlCommand NewAccessSqlCommand = new AccessSqlCommand(NewDataAccessParameter);
                // As with CheckOperation, a single queued statement is run without the
                // ISTransactionOption flag and the result is not inspected.
                if (NewAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Same fallback as the other methods: a new DataSet with the exception text and a
                // false return.
                OutDataSet = new DataSet();
                AddExceptionTable NewAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

    }
}
