/*
 * Each public method turns InDataSet into SQL text and queues each command as a row of the
 * DataAccessSub table of a DataAccessParameter built from the InOperation connection string. It
 * then runs the whole batch with one AccessSqlCommand.Execute and returns that call's success
 * along with its output DataSet. The two query methods read the Rp_V_BankBanlance views. Insert
 * and update write one Rp_BackrollBill row per BillSubDataTable row and then call
 * Rp_Sp_BankBanlanceAction; delete, check and abandon-check call only that procedure, with action
 * codes 2, 3 and 4. Every method catches exceptions and returns false, with a new DataSet that
 * holds an exception table.
 */
using System;
using System.Data;

namespace VelveDex.BusinessRules.Rp
{
    /// <summary>
    /// 银行存款日记账
    /// </summary>
    public class Rp_BankBanlance
    {
        /// <summary>
        /// 条件查询方法
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("QueryCondition",[10]) => {"CompanyCode","BackrollCode","BillDateStart"...)
        /// </param>
        /// <param name="OutDataSet">
        /// 结构形如
        /// DataSet("ReturnTable",[n]) => {"BackrollCode","BillDate","BankCode",...}
        /// </param>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                // Row 0 of InOperation supplies the connection string. If the table has no rows,
                // this line throws and the catch below returns false.
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Each row added to DataAccessSub carries one command. ReturnDataTableName names
                // the table that command's result gets in OutDataSet, which is the name
                // QueryOneOperation later reads back.
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                // The condition table is turned into a WHERE fragment before the SQL text is
                // assembled.
                string WhereString = VelveDex.BR.Common.CreateQueryConditionString.Create(QueryConditionDataTable);

                string CommandText = "SELECT * FROM Rp_V_BankBanlance  ";
                // An empty fragment leaves the view unfiltered. For example, no conditions give
                // "SELECT * FROM Rp_V_BankBanlance   ORDER BY BackrollID,BankCode ".
                if (WhereString != "")
                {
                    CommandText += " WHERE " + WhereString;
                }
                CommandText += " ORDER BY BackrollID,BankCode ";
                // RowReplace gets null in place of a condition table, because the conditions are
                // already written into WhereString.
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, null);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                // Execute assigns OutDataSet, so the out parameter is set on both return paths.
                // The result is passed back unchanged.
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                // An out parameter must be assigned before returning. A fresh DataSet therefore
                // carries the exception text through AddExceptionTable, and the caller gets false
                // plus that table instead of a thrown exception.
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }


        /// <summary>
        /// 明细查询方法
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("QueryCondition",[1]) => {"BackrollID"...)
        /// </param>
        /// <param name="OutDataSet">
        /// 结构形如
        /// DataSet("BillMainDataTable",[1]) => {"BackrollID","BackrollCode","BillDate",...}
        /// DataSet("BillSubDataTable",[n]) => {"BackrollID","BankCode","InFundMoney",...}
        /// </param>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString =InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                // The {BackrollID} placeholder is left for RowReplace, which is given the
                // QueryCondition table. The main and sub commands go into the same DataAccessSub,
                // so one Execute returns both BillMainDataTable and BillSubDataTable.
                string CommandText = "SELECT * FROM Rp_V_BankBanlanceMain WHERE BackrollID={BackrollID}";
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, QueryConditionDataTable);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(DataAccessSubRow);

                CommandText = "SELECT * FROM Rp_V_BankBanlanceSub WHERE BackrollID={BackrollID} ORDER BY BankCode ";
                // This reads the same QueryCondition table again, so both commands take their
                // BackrollID from it.
                QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, QueryConditionDataTable);
                DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSub.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    // A successful Execute with no main row means no bill with that BackrollID was
                    // found. The method adds a message saying the bill does not exist and may have
                    // been deleted by another user, then returns false. OutDataSet still holds the
                    // empty result tables.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }


        /// <summary>
        /// 单据插入
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("BillMainDataTable",[1]) => {"BackrollCode","BillDate","KjYear",...}
        /// DataSet("BillSubDataTable",[n]) => {"BankCode","InFundMoney",...}
        /// </param>
        /// <param name="OutDataSet">
        /// 结构形如
        /// DataSet("BillIdCode",[1]) => {"BillId","BillCode"}
        /// </param>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Both start empty so they are definitely assigned. GetBillIdCode sets them through
            // its out parameters.
            string BillId = "";
            string BillCode = "";
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // The flag is set before any command is queued. InsertOperation, UpdateOperation
                // and DeleteOperation set it; the query, check and abandon-check methods do not.
                DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                #region 处理单据编码
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                string BillDate = BillMainTable.Rows[0]["BillDate"].ToString();
                // GetBillIdCode receives the InOperation table, the code "1410" and the bill date
                // from main row 0, and yields the new BillId and BillCode. If it fails, its own
                // OutDataSet is returned with false before any SQL has been queued.
                if (!new BR.BusinessRules.GetBillIdCode().ServerExecute(InOperationDataTable, "1410", BillDate,
                    "", false, out BillId, out BillCode, out OutDataSet))
                {
                    return false;
                }
                #endregion

                string CommandText;
                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // One INSERT is queued per sub row. An empty sub table queues no inserts, but the
                // procedure and code commands below are still queued.
                for (int si = 0; si < BillSubTable.Rows.Count; si++)
                {
                    CommandText = "INSERT INTO Rp_BackrollBill (BackrollID,BackrollCode,BillDate,KjYear,Period,BankCode,InFundMoney,InOutFlag,StartFlag,Remark,Maker,MakeDate) VALUES ({BackrollID},{'BackrollCode'},{'BillDate'},{KjYear},{Period},{'BankCode'},{InFundMoney},1,1,{'Remark'},{'Maker'},{'MakeDate'}) ";
                    // BackrollID and BackrollCode are replaced first with the generated values, so
                    // those placeholders are gone before ColReplace runs. The remaining
                    // placeholders are filled from the main row and then from the current sub row.
                    // InOutFlag and StartFlag are fixed at 1.
                    CommandText = CommandText.Replace("{BackrollID}", BillId);
                    CommandText = CommandText.Replace("{'BackrollCode'}", "'" + BillCode + "'");
                    CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillMainTable.Rows[0]);
                    CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillSubTable.Rows[si]);
                    DataRow DataAccessSubRow = DataAccessSub.NewRow();
                    DataAccessSubRow["CommandText"] = CommandText;
                    DataAccessSub.Rows.Add(DataAccessSubRow);
                }

                // Action 1 is queued after every INSERT, with the generated BillId already written
                // into the text.
                CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},1";
                CommandText = CommandText.Replace("{BackrollID}", BillId);
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillMainTable.Rows[0]);
                DataRow DataAccessSubRow2 = DataAccessSub.NewRow();
                DataAccessSubRow2["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow2);

                // Gy_Sp_GetIdCode is queued as the last command of the batch. It gets the same
                // "1410" code and bill date that were passed to GetBillIdCode, an empty item code,
                // and option 1.
                CommandText = "Exec Gy_Sp_GetIdCode {'BackrollCode'},{'BillDate'},{'ItemCode'},{Option}";
                CommandText = CommandText.Replace("{'BackrollCode'}", "'" + "1410" + "'");
                // Single quotes in the date are doubled so it stays one SQL string literal. For
                // example, a'b becomes 'a''b'.
                CommandText = CommandText.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
                CommandText = CommandText.Replace("{'ItemCode'}", "''");
                CommandText = CommandText.Replace("{Option}", "1");
                // The cast to DataRow selects the ColReplace overload that takes a row, here with
                // no row supplied.
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace
                    (CommandText, InOperationDataTable, (DataRow)null);
                DataRow DataAccessSubRow3 = DataAccessSub.NewRow();
                DataAccessSubRow3["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow3);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    try
                    {
                        // After a successful Execute, a BillIdCode table is appended so the caller
                        // learns the generated id and code. The BillId column is typed Int32, so
                        // the string id goes through int.Parse.
                        DataTable BillIdCodeTable = new DataTable("BillIdCode");
                        BillIdCodeTable.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        BillIdCodeTable.Columns.Add("BillCode", System.Type.GetType("System.String"));
                        DataRow BillIdCodeTableRow1 = BillIdCodeTable.NewRow();
                        BillIdCodeTableRow1["BillId"] = int.Parse(BillId);
                        BillIdCodeTableRow1["BillCode"] = BillCode;
                        BillIdCodeTable.Rows.Add(BillIdCodeTableRow1);
                        OutDataSet.Tables.Add(BillIdCodeTable);
                    }
                    catch { }
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }


        /// <summary>
        /// 单据修改
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("BillMainDataTable",[1]) => {"BackrollID","BackrollCode","BillDate",...}
        /// DataSet("BillSubDataTable",[n]) => {"BankCode","InFundMoney",...}
        /// </param>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // As in InsertOperation, the flag is set before the three groups of commands are
                // queued.
                DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                string CommandText;
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                // The batch first runs action 2, the same code DeleteOperation uses, with two
                // extra null arguments. BackrollID comes from main row 0, not from a
                // QueryCondition table.
                CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},2,null,null";
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, 
                    InOperationDataTable, BillMainTable.Rows[0]);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow);

                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // Sub rows are written again with the same INSERT text as InsertOperation, so keep
                // the two texts in step. No new id is generated here, so BackrollID and
                // BackrollCode come from the main row through ColReplace.
                for (int si = 0; si < BillSubTable.Rows.Count; si++)
                {
                    CommandText = "INSERT INTO Rp_BackrollBill (BackrollID,BackrollCode,BillDate,KjYear,Period,BankCode,InFundMoney,InOutFlag,StartFlag,Remark,Maker,MakeDate) VALUES ({BackrollID},{'BackrollCode'},{'BillDate'},{KjYear},{Period},{'BankCode'},{InFundMoney},1,1,{'Remark'},{'Maker'},{'MakeDate'}) ";
                    CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillMainTable.Rows[0]); 
                    CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillSubTable.Rows[si]);
                    DataRow DataAccessSubRow2 = DataAccessSub.NewRow();
                    DataAccessSubRow2["CommandText"] = CommandText;
                    DataAccessSub.Rows.Add(DataAccessSubRow2);
                }

                // Action 1 closes the batch as in InsertOperation. There is no Gy_Sp_GetIdCode
                // call and no BillIdCode table, because the bill keeps its existing code.
                CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},1";
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BillMainTable.Rows[0]);
                DataRow DataAccessSubRow3 = DataAccessSub.NewRow();
                DataAccessSubRow3["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow3);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                // The result of Execute is returned as given. No check of the returned tables is
                // made here.
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }


        /// <summary>
        /// 单据删除
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("QueryCondition",[1]) => {"BackrollID"...) 
        /// </param>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // The flag is set even though only one command is queued here.
                DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                // Action 2 takes BackrollID from QueryCondition. Unlike UpdateOperation, no null
                // arguments follow it.
                string CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},2";
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, QueryConditionDataTable);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }


        /// <summary>
        /// 单据审核
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("QueryCondition",[5]) => {"BackrollID"...) 
        /// </param>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is not set here, so DataAccessMain keeps whatever
                // DataAccessParameter built.
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                // Action 3 also needs Checker and CheckDate, which the InOperation or
                // QueryCondition table passed to RowReplace is expected to supply.
                string CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},3,{'Checker'},{'CheckDate'}";
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, QueryConditionDataTable);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }

        /// <summary>
        /// 单据弃审
        /// </summary>
        /// <param name="InDataSet">
        /// 结构形如
        /// DataSet("InOperation",[5]) => {"Type","UserName","PassWord","ConnectionString","Version"}
        /// DataSet("QueryCondition",[5]) => {"BackrollID"...) 
        /// </param>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                VelveDex.BR.Common.DataAccessParameter DataAccessParameter =
                    new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                // Action 4 takes only BackrollID. Apart from that, the method follows the same
                // steps as CheckOperation.
                string CommandText = "Exec Rp_Sp_BankBanlanceAction {BackrollID},4";
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace
                    (CommandText, InOperationDataTable, QueryConditionDataTable);
                DataRow DataAccessSubRow = DataAccessSub.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSub.Rows.Add(DataAccessSubRow);

                VelveDex.DA.AccessSqlCommand AccessSqlCommand = new VelveDex.DA.AccessSqlCommand(DataAccessParameter);
                // There is a single command, so the outcome of Execute is the outcome of the
                // abandon-check.
                if (AccessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                // The same exception pattern as the other methods applies: a new DataSet with an
                // exception table, and a return value of false.
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exception.ToString());
                return false;
            }
        }
    }
}
