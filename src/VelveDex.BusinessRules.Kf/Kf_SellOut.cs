/*
 * Turns sales-out bill requests into SQL text for a shared data-access layer and returns the
 * results as DataSets. Every public method reads the connection string from the first InOperation
 * row and builds a DataAccessParameter. It then appends one DataAccessSub row per statement,
 * holding the command text and, for reads, the name of the result table. All of a method's
 * statements run in a single AccessSqlCommand.Execute call. Insert queues a header insert, line
 * inserts, a Kf_Sp_SellOutAction call and a bill-number update; update removes the bill through
 * the same procedure and re-inserts it; delete, check and uncheck are single procedure calls that
 * differ in the action code passed.
 */
namespace VelveDex.BusinessRules.Kf
{
    #region 命名空间
    using System;
    using System.Data;
    using VelveDex.DA;
    using VelveDex.BR.Common;
    using VelveDex.BR.BusinessRules;
    #endregion

    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls; each method builds its own
    /// parameter object and statement list from the incoming DataSet.
    /// </summary>
    public class Kf_SellOut
    {
        /// <summary>
        /// 构造器
        /// </summary>
        public Kf_SellOut()
        {

        }

        #region public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 按条件检索操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Any exception from here down, such as a missing table or an InOperation table with
            // no rows, ends in the catch below instead of reaching the caller.
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                // Rows[0] must exist; with an empty InOperation table the indexer throws and the
                // catch turns that into an exception table.
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                // The same InOperation table is passed to the parameter object, which supplies the
                // DataAccessSub table that the statements are added to.
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                // Turns the caller's condition rows into a WHERE fragment; an empty string means
                // no extra filter is applied.
                string sqlWhere = CreateQueryConditionString.Create(QueryConditionTable);

                // The base filter keeps only rows whose warehouse is returned by
                // Gy_Fn_GetUserWareHouse; @UserCode stays in the text as a named parameter, not as
                // a brace placeholder.
                string CommandText = "SELECT * FROM Kf_V_SellOut WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // The fragment is joined with AND after the warehouse filter, e.g. sqlWhere
                // "WareHouseCode='01'" gives "...(@UserCode))  AND WareHouseCode='01' ORDER BY
                // ..."; when it is empty the text goes straight to ORDER BY.
                if (sqlWhere != "") CommandText += " AND " + sqlWhere;
                // Sorting by main ID, then sub ID, keeps each bill's lines together and in line
                // order.
                CommandText += " ORDER BY InOutMainID,InOutSubID ";
                // Null is passed as the row source because the filter text is already built; only
                // InOperation values can be substituted here.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, null);

                // One sub row per statement; ReturnDataTableName is the name under which this
                // result is read back from OutDataSet, here BaseSetDataTable.
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BaseSetDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                // The success flag of Execute is passed straight through; on false, OutDataSet is
                // whatever Execute filled in.
                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // A fresh set replaces anything partly built, so the caller gets only the
                // exception table holding the full exception text.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 读取单据操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                // {InOutMainID} is filled from the QueryCondition table, so the caller must send
                // that column; the header and the lines are read by two statements queued in one
                // batch.
                string CommandText = "SELECT * FROM Kf_V_SellOutMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                // Lines of the same bill are returned as BillSubDataTable, ordered by InOutSubID.
                CommandText = "SELECT * FROM Kf_V_SellOutSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    // An empty header table means no bill has that ID. The method then adds the
                    // "bill does not exist, may have been deleted by another user" message and
                    // returns false, even though the queries themselves succeeded.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 新增操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // Sets ISTransactionOption to 1 on the first DataAccessMain row, which must
                // already exist after construction; insert, update and delete set it, while the
                // read, check and uncheck paths leave it as built.
                dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                string CommandText;

                #region 获取主表
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                // Only the first header row is used; BillDate is kept as text and fed both to
                // number generation and to the final Gy_Sp_GetIdCode call.
                string BillDate = BillMainTable.Rows[0]["BillDate"].ToString();

                string InOutMainID, InOutCode;
                // Gets the new main ID and bill number for bill code 1030 on BillDate. On failure
                // its OutDataSet is returned as is, and nothing is queued or run. The same code
                // must match the BillCode written in the header insert and the one passed to
                // Gy_Sp_GetIdCode.
                if (!new GetBillIdCode().ServerExecute(InOperationTable, "1030", BillDate, "", false, out InOutMainID, out InOutCode, out OutDataSet)) return false;

                // Placeholders written as {'Name'} stand for text values and {Name} for numeric
                // ones. InOutFlag, RedBlueFlag and StartFlag are fixed at 0 and BillCode at 1030.
                // MDefineItem1 to 6 are text slots and 7 to 10 numeric, the same layout as
                // SDefineItem on the lines.
                CommandText = "INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, " +
                              "OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, " +
                              "OrderCode, " +//订单号，对应表OrderCode类型nvarchar(160)
                              /*订货平台增加*/
                              "MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) " +
                              "VALUES ({InOutMainID},{'InOutCode'},'1030',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, " +
                              "{'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},0,0,0,{'Remark'},{'Maker'},{'MakeDate'},convert(nvarchar(160),{'OrderCode'}), " +
                              /*订货平台增加*/
                              "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";

                // The generated ID and code are written in before ColReplace runs, so any
                // InOutMainID or InOutCode carried in the header row is not used; the code is
                // wrapped in quotes here by hand.
                CommandText = CommandText.Replace("{InOutMainID}", InOutMainID);
                CommandText = CommandText.Replace("{'InOutCode'}", "'" + InOutCode + "'");
                // ColReplace fills the remaining placeholders from InOperation and the first
                // header row.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainTable.Rows[0]);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                #region 明细表
                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // One INSERT per line row; with no line rows the header insert, the procedure call
                // and the number update are still queued.
                for (int i = 0; i < BillSubTable.Rows.Count; i++)
                {
                    // InOutSubID and the order link columns OrderMainID and OrderSubID come from
                    // each line row as sent, so the caller numbers the lines.
                    CommandText = "INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub," +
                                /*订货平台增加*/
                                  "OrderCode, OrderMainID , OrderSubID , " +
                    /*订货平台增加*/
                              "SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) " +

                                  "VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},{OutQuantity},{OutMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'},{'OrderCode'}, " +
                    /*订货平台增加*/
                                  "{OrderMainID} , {OrderSubID} , " +
                    /*订货平台增加*/
                              "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";

                    // Every line gets the newly generated header ID, whatever InOutMainID the row
                    // itself holds.
                    CommandText = CommandText.Replace("{InOutMainID}", InOutMainID);
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillSubTable.Rows[i]);
                    newDataAccessSubRow = dataAccessSubTable.NewRow();
                    newDataAccessSubRow["CommandText"] = CommandText;
                    dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                }
                #endregion

                #region 检测入库
                // Action 1 is queued after the header insert and all line inserts, so it runs on
                // the bill as a whole.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},1";
                CommandText = CommandText.Replace("{InOutMainID}", InOutMainID);
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainTable.Rows[0]);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                #region 更新单号
                CommandText = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                // The integer 1030 is concatenated into a quoted literal, giving '1030'.
                CommandText = CommandText.Replace("{'BillCode'}", "'" + 1030 + "'");
                // Single quotes inside BillDate are doubled so the value stays one SQL literal,
                // e.g. a'b becomes 'a''b'.
                CommandText = CommandText.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
                // ItemCode goes in as an empty string literal and Option as 1.
                CommandText = CommandText.Replace("{'ItemCode'}", "''");
                CommandText = CommandText.Replace("{Option}", "1");
                // All four placeholders are already filled by hand; null is passed for the row, so
                // only InOperation values could still be used.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, null);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                // All statements queued above run in one Execute call: header first, then lines,
                // action 1 and the number update last.
                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    try
                    {
                        // On success, a one-row BillIdCode table reports the new ID and bill
                        // number back to the caller next to the Execute results.
                        DataTable BillIdCodeTable = new DataTable("BillIdCode");
                        BillIdCodeTable.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        BillIdCodeTable.Columns.Add("BillCode", System.Type.GetType("System.String"));
                        DataRow BillIdCodeRow = BillIdCodeTable.NewRow();
                        // int.Parse throws if the generated ID is not an integer string, which the
                        // empty catch below absorbs.
                        BillIdCodeRow["BillId"] = int.Parse(InOutMainID);
                        BillIdCodeRow["BillCode"] = InOutCode;
                        BillIdCodeTable.Rows.Add(BillIdCodeRow);
                        OutDataSet.Tables.Add(BillIdCodeTable);
                    }
                    catch { }
                    // Any failure while adding BillIdCode, such as a parse error or a table of
                    // that name already in OutDataSet, is swallowed, and the insert still reports
                    // success.
                    return true;
                }
                else
                    return false;
            }
            catch (Exception e)
            {
                // A fresh set replaces any output from GetBillIdCode or Execute, so only the
                // exception table is returned.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 修改操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // Set as in InsertOperation; the removal, re-insert and action 1 call below are
                // queued in one batch.
                dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                string CommandText;

                #region 删除单据
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                // Action 2 is called for the ID in the header row; the two explicit nulls are the
                // extra arguments that DeleteOperation leaves out.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},2,null,null";
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainTable.Rows[0]);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                #region 新增主表
                // The header is re-inserted with the ID and bill number taken from the header row,
                // so no new number is generated and Gy_Sp_GetIdCode is not called.
                CommandText = "INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, " +
                              "OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate,OrderCode, " +
                              /*订货平台增加*/
                              "MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) " +
                              "VALUES ({InOutMainID},{'InOutCode'},'1030',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, " +
                              "{'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},0,0,0,{'Remark'},{'Maker'},{'MakeDate'},convert(nvarchar(160),{'OrderCode'}), " +
                              /*订货平台增加*/
                              "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                // Unlike insert, {InOutMainID} and {'InOutCode'} are filled by ColReplace from the
                // header row, so that row must carry both values.
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainTable.Rows[0]);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                #region 新增明细表
                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // Every line row sent becomes an INSERT; the lines are rebuilt from
                // BillSubDataTable as sent.
                for (int i = 0; i < BillSubTable.Rows.Count; i++)
                {
                    CommandText = "INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, " +
                                  "OrderCode, OrderMainID , OrderSubID ," +
                                  /*订货平台增加*/
                                  "SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) " +
                                  "VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},{OutQuantity},{OutMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'},{'OrderCode'} ,{OrderMainID} , {OrderSubID} , " +
                                  /*订货平台增加*/
                                  "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    // Each line takes InOutMainID from its own row, not from the header, so every
                    // line row must carry the same ID as the header.
                    CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillSubTable.Rows[i]);
                    newDataAccessSubRow = dataAccessSubTable.NewRow();
                    newDataAccessSubRow["CommandText"] = CommandText;
                    dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                }
                #endregion

                #region 检测入库
                // The same action 1 call as after an insert, queued last once the header and lines
                // are re-inserted.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},1";
                CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationTable, BillMainTable.Rows[0]);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // Set as in insert and update, although only one statement is queued.
                dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                string CommandText;

                #region 删除
                // Action 2 with only the ID; here the ID comes from the QueryCondition table
                // through RowReplace, while UpdateOperation reads it from the header row.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},2";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);
                #endregion

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 审核操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is not set here; the single procedure call runs with the
                // parameter object as built.
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                string CommandText;

                // Action 3 also passes Checker and CheckDate from QueryCondition as quoted text,
                // plus @HardwareValue, which stays in the text as a named parameter.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},3,{'Checker'},{'CheckDate'},@HardwareValue";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 销审核操作
        /// </summary>
        /// <param name="InDataSet">输入的DataSet</param>
        /// <param name="OutDataSet">输出的DataSet</param>
        /// <returns>操作成败</returns>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];
                string CommandText;

                // Action 4 takes only the ID from QueryCondition, with no checker or date.
                CommandText = "Exec Kf_Sp_SellOutAction {InOutMainID},4";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        /// <summary>
        /// 汇总处理材料流向
        /// 根据上传的父类单据号,明细根据物料汇总
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {

                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                // Reads the header the same way QueryOneOperation does, so the same missing-bill
                // check applies after Execute.
                string CommandText = "SELECT * FROM Kf_V_SellOutMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                // The lines come from the table-valued function Kf_Fn_GetInOutCollectMaterial
                // instead of the line view, but they are returned under the same BillSubDataTable
                // name, so callers read them in the same way.
                CommandText = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
                QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    // No header row means the bill ID was not found; the message is added and
                    // false is returned even though Execute succeeded.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 汇总处理数量流向
        /// 根据上传的父类单据号，明细根据物料、订单、订单明细汇总
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {

                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                string CommandText = "SELECT * FROM Kf_V_SellOutMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                // This function, Kf_Fn_GetInOutCollectQuantity, is the only difference from
                // QueryCollect1Operation; the header read and the missing-bill check are
                // identical.
                CommandText = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
                QueryConditionTable = InDataSet.Tables["QueryCondition"];
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                newDataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    // Same missing-bill check as the other header reads; the message is added to
                    // the set that Execute returned.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #region public bool QuoteQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 订单引用
        /// </summary>
        /// <param name="InDataSet">上发数据集</param>
        /// <param name="OutDataSet">返回数据集</param>
        /// <returns>操作是否成功</returns>
        public bool QuoteQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                DataTable QueryConditionTable = InDataSet.Tables["QueryCondition"];
                string sqlWhere = CreateQueryConditionString.Create(QueryConditionTable);

                // Unlike ConditionQueryOperation there is no warehouse filter; with an empty
                // condition the WHERE is left out and every row of Kf_V_SellOutDscOrder is
                // returned.
                string CommandText = "SELECT * FROM Kf_V_SellOutDscOrder ";
                if (sqlWhere != "")
                    CommandText += " WHERE " + sqlWhere;
                // Sorted by order header, then order line.
                CommandText += " Order By OrderMainID,OrderSubID ";
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, null);

                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                // The result is returned under the name ReturnTable.
                newDataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region public bool QueryNowQuantityOperation(DataSet InDataSet, out DataSet OutDataSet)
        /// <summary>
        /// 根据仓库代码和物料代码列表返回实时结存数量
        /// </summary>
        /// <param name="InDataSet">上发数据集</param>
        /// <param name="OutDataSet">返回数据集</param>
        /// <returns>操作是否成功</returns>
        public bool QueryNowQuantityOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dataAccessSubTable = dataAccessParameter.Tables["DataAccessSub"];

                // The warehouse and the material codes come from the InParameter table, not from
                // QueryCondition.
                string CommandText = "SELECT MatInCode, NowQuantity FROM Kf_NowQuantity WHERE WareHouseCode = {'WareHouseCode'} and MatInCode in ";
                DataTable InParameterDataTable = InDataSet.Tables["InParameter"];
                // The warehouse placeholder is filled first. The template ({MatInCode}) is then
                // filled from the same table and passed to Kf_Move.BuildQuotedInList, whose result
                // is appended right after "in ". Both pieces form a single SELECT.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, InParameterDataTable) + Kf_Move.BuildQuotedInList(ReplaceSqlCommandText.RowReplace("({MatInCode})", InOperationTable, InParameterDataTable));

                DataRow newDataAccessSubRow = dataAccessSubTable.NewRow();
                newDataAccessSubRow["CommandText"] = CommandText;
                // Only MatInCode and NowQuantity are selected, returned as ReturnTable.
                newDataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                dataAccessSubTable.Rows.Add(newDataAccessSubRow);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dataAccessParameter);

                if (accessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // A fresh set replaces anything partly built, as in the other methods.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

    }
}
