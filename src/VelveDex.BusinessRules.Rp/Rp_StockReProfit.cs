/*
 * Builds SQL for stock re-profit bills and hands it to a data-access layer that runs it against
 * the connection named in the request. Each public method reads the connection string from
 * InOperation, builds a DataAccessParameter and appends one DataAccessSub row per statement. It
 * then calls AccessSqlCommand.Execute and returns that call's result. Placeholders in braces are
 * filled by ReplaceSqlCommandText, either from the QueryCondition table or from a bill row.
 * Insert, Update and Delete set the transaction flag before queuing, and all five bill actions
 * call Rp_Sp_StockReProfitAction with an action number. Any exception produces a fresh OutDataSet
 * that carries the exception text, and the method returns false.
 */
namespace VelveDex.BusinessRules.Rp
{
    #region

    using System;
    using System.Data;
    using VelveDex.BR.Common;
    using VelveDex.BR.BusinessRules;
    using VelveDex.DA;

    #endregion

    /// <summary>
    /// Holds no fields, so every method builds all of its state for each call from InDataSet and
    /// reports back only through OutDataSet and the Boolean.
    /// </summary>
    public class Rp_StockReProfit
    {
        public Rp_StockReProfit()
        {
        }
        #region 查询

        /// <summary>
        /// Lists bill lines from Rp_V_StockReProfit, filtered by the rows of QueryCondition, and
        /// asks for the result under the table name ReturnTable.
        /// </summary>
        public Boolean ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read. If the table is empty, Rows[0] throws
                // here and the catch below turns that into a false return with an exception table.
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                DataTable QueryCon = InDataSet.Tables["QueryCondition"];
                // CreateQueryConditionString turns the condition rows into the body of a WHERE
                // clause. An empty string means no filter.
                string QWHERE = CreateQueryConditionString.Create(QueryCon);

                string CommandText = @"SELECT * FROM Rp_V_StockReProfit ";
                // With no conditions the WHERE is skipped. For example, QWHERE = "" gives "SELECT
                // * FROM Rp_V_StockReProfit  ORDER BY ReProfitMainID,ReProfitSubID ", which
                // returns every row of the view.
                if (QWHERE != "")
                {
                    CommandText += " WHERE " + QWHERE;
                }
                // Sorting by main id and then sub id keeps the lines of one bill next to each
                // other, in line order.
                CommandText += " ORDER BY ReProfitMainID,ReProfitSubID ";
                // RowReplace runs after the WHERE and ORDER BY are appended, so it sees the
                // finished statement and can fill placeholders from InOperation anywhere in it.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation);

                // NewRow only creates a row with the DataAccessSub schema. The row belongs to the
                // table only after the Rows.Add call below, and this method reads it nowhere else.
                DataRow SubRow = PDataAccessSub.NewRow();
                SubRow["CommandText"] = CommandText;
                // Names the result table in OutDataSet that callers read the rows from.
                SubRow["ReturnDataTableName"] = "ReturnTable";
                PDataAccessSub.Rows.Add(SubRow);

                //数据访问;
                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter); ;
                // Execute assigns OutDataSet on both outcomes. On false, the caller gets whatever
                // Execute placed there.
                if (MyDataAccess.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                // The out parameter must be assigned on every path. A new DataSet is made here
                // because the exception may have been thrown before Execute assigned one.
                OutDataSet = new DataSet();
                // e.ToString() carries the exception type, message and stack trace into the
                // exception table.
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region 单笔查询
        /// <summary>
        /// 单笔查询
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>

        public Boolean QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Loads one bill in a single Execute call. The header comes from
            // Rp_V_StockReProfitMain and the lines from Rp_V_StockReProfitSub, and both are keyed
            // by the ReProfitMainID taken from QueryCondition.
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                //主查询语句;
                string MainCommandText = @"SELECT * FROM Rp_V_StockReProfitMain WHERE ReProfitMainID={ReProfitMainID}";
                DataTable QueryCon = InDataSet.Tables["QueryCondition"];
                // RowReplace fills {ReProfitMainID} from QueryCon. The same table feeds the line
                // query below, so both statements use the same id.
                MainCommandText = ReplaceSqlCommandText.RowReplace(MainCommandText, InOperation, QueryCon);

                DataRow MainRow = PDataAccessSub.NewRow();
                MainRow["CommandText"] = MainCommandText;
                // BillMainDataTable and BillSubDataTable are the same table names that
                // InsertOperation and UpdateOperation read from InDataSet.
                MainRow["ReturnDataTableName"] = "BillMainDataTable";
                PDataAccessSub.Rows.Add(MainRow);

                //子查询语句;
                string SubCommandText = @"SELECT * FROM Rp_V_StockReProfitSub WHERE ReProfitMainID={ReProfitMainID} ORDER BY ReProfitSubID ";
                QueryCon = InDataSet.Tables["QueryCondition"];
                SubCommandText = ReplaceSqlCommandText.RowReplace(SubCommandText, InOperation, QueryCon);

                DataRow SubRow = PDataAccessSub.NewRow();
                SubRow["CommandText"] = SubCommandText;
                SubRow["ReturnDataTableName"] = "BillSubDataTable";
                PDataAccessSub.Rows.Add(SubRow);

                //数据访问;
                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter);
                // A true result from Execute is not yet a success here. The header table must also
                // contain a row.
                if (MyDataAccess.Execute(out OutDataSet) == true)
                {
                    //如果单据不存在;
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0 )
                    {
                        // Execute worked but found no header row. A message table is added and
                        // false is returned. The line table, which may be empty, stays in
                        // OutDataSet.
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
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region 新增单据

        /// <summary>
        /// Saves a new bill. It gets a fresh id and code, then queues the header insert, one insert
        /// per line, the action-1 call and a Gy_Sp_GetIdCode call. It runs them all and returns the
        /// id and code in a BillIdCode table.
        /// </summary>
        public Boolean InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Set by GetBillIdCode before any statement is queued, then written into the header
            // and every line.
            string StrBillId, StrBillCode;
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //开启事务;
                DAParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                // The BillCode column always receives the literal '1330'. This is the same value
                // passed to GetBillIdCode and written into the Gy_Sp_GetIdCode call.
                string SqlCommand = @"INSERT INTO Rp_ReProfitMain (ReProfitMainID,ReProfitCode,BillCode,BillDate,EffictDate,Maker,MakeDate,Remark)"
                    + @" VALUES ({ReProfitMainID},{'ReProfitCode'},'1330',{'BillDate'},{'EffictDate'},{'Maker'},{'MakeDate'},{'Remark'}) ";

                //取得单据编码;
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                // Only the first header row is used. Its BillDate goes to GetBillIdCode and is
                // reused in the Gy_Sp_GetIdCode call.
                string BillDate = BillMainDataTable.Rows[0]["BillDate"].ToString();

                // If no id or code can be obtained, the method returns here with GetBillIdCode's
                // OutDataSet, before Execute has run any queued statement.
                if (new GetBillIdCode().ServerExecute(InOperation, "1330", BillDate, "", false, out StrBillId, out StrBillCode, out OutDataSet) == false)
                {
                    return false;
                }

                // These replacements run before ColReplace, so the generated values are already in
                // place and ColReplace fills only the remaining fields from the header row. For
                // example, StrBillId 57 turns {ReProfitMainID} into 57, and StrBillCode X1 turns
                // {'ReProfitCode'} into 'X1'.
                SqlCommand = SqlCommand.Replace("{ReProfitMainID}", StrBillId);
                SqlCommand = SqlCommand.Replace("{'ReProfitCode'}", "'" + StrBillCode + "'");
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillMainDataTable.Rows[0]);

                //插入主表;
                DataRow MainRow = PDataAccessSub.NewRow();
                MainRow["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(MainRow);

                //插入到子表;
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];

                // Queues one INSERT per line row. With zero line rows, only the header insert and
                // the two procedure calls are queued.
                for (int i = 0; i < BillSubDataTable.Rows.Count; i++)
                {

                    SqlCommand = @"INSERT INTO Rp_ReProfitSub (ReProfitMainID,ReProfitSubID,MaterialCode,ReProfitRate,RemarkSub)";

                    SqlCommand += @" VALUES ({ReProfitMainID},{ReProfitSubID},{'MaterialCode'},{ReProfitRate},{'RemarkSub'}) ";
                    // The new header id is written first. ReProfitSubID, MaterialCode,
                    // ReProfitRate and RemarkSub are then filled from the line row itself.
                    SqlCommand = SqlCommand.Replace("{ReProfitMainID}", StrBillId);
                    SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillSubDataTable.Rows[i]);

                    DataRow SubRow = PDataAccessSub.NewRow();
                    SubRow["CommandText"] = SqlCommand;
                    PDataAccessSub.Rows.Add(SubRow);

                }

                // Exec Rp_Sp_StockReProfitAction {ReProfitMainID},1;//登记(不验证库存，不插流水，在页面按钮判断，并在客户端提醒);
                SqlCommand = "Exec Rp_Sp_StockReProfitAction {ReProfitMainID},1";
                // Queued after the header and line inserts, and uses the same generated id that
                // they do.
                SqlCommand = SqlCommand.Replace("{ReProfitMainID}", StrBillId);
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillMainDataTable.Rows[0]);

                DataRow SubRow1 = PDataAccessSub.NewRow();
                SubRow1["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(SubRow1);

                // Exec Gy_Sp_GetIdCode {'ReProfitCode'},{'BillDate'},{ItemCode},{Option};
                //确认单据号，可用于多人编辑同时保存时，发现单据已被变更时，查找新号，替换UI中的单号;
                //Option=1,查找但不改变单据号;

                SqlCommand = @"Exec Gy_Sp_GetIdCode {'ReProfitCode'},{'BillDate'},{'ItemCode'},{Option}";
                // The quoted placeholder is replaced with a quoted literal, so the text reads
                // '1330'.
                SqlCommand = SqlCommand.Replace("{'ReProfitCode'}", "'" + 1330 + "'");
                // Single quotes in BillDate are doubled so the value stays a single SQL string.
                // For example, O'K becomes 'O''K'.
                SqlCommand = SqlCommand.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
                // ItemCode is sent as an empty string and Option as 1. The call reuses the bill
                // type and date given to GetBillIdCode.
                SqlCommand = SqlCommand.Replace("{'ItemCode'}", "''");
                SqlCommand = SqlCommand.Replace("{Option}", "1");
                // No row is passed, so InOperation is the only source for any placeholder still
                // left in the text.
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, null);

                DataRow SubRowI = PDataAccessSub.NewRow();
                SubRowI["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(SubRowI);

                AccessSqlCommand MyDataAccess;

                MyDataAccess = new AccessSqlCommand(DAParameter);
                if (MyDataAccess.Execute(out OutDataSet))
                {
                    //增加数据集
                    try
                    {
                        // Adds the assigned id and code to OutDataSet as a one-row BillIdCode
                        // table so the caller can learn them.
                        DataTable BillIdCodeDataTable = new DataTable("BillIdCode");

                        BillIdCodeDataTable.Columns.Add("BillId", Type.GetType("System.Int32"));
                        BillIdCodeDataTable.Columns.Add("BillCode", Type.GetType("System.String"));
                        DataRow Row = BillIdCodeDataTable.NewRow();
                        // int.Parse throws on a non-numeric id, and Tables.Add throws if
                        // OutDataSet already has a table named BillIdCode. The empty catch
                        // swallows both, so the method still returns true, just without this
                        // table.
                        Row["BillId"] = int.Parse(StrBillId);
                        Row["BillCode"] = StrBillCode;
                        BillIdCodeDataTable.Rows.Add(Row);
                        OutDataSet.Tables.Add(BillIdCodeDataTable);
                    }
                    catch
                    {
                    }
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 修改单据

        /// <summary>
        /// Rewrites a saved bill. It queues action 2 for the old bill, re-inserts the header and
        /// lines with the ids carried in InDataSet, and then queues action 1, all with the
        /// transaction flag set.
        /// </summary>
        public Boolean UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //开启事务;
                DAParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                //先回滚并删除原单据;
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                // Action 2 is queued ahead of the inserts, which reuse the same ReProfitMainID.
                // The id comes from the first header row.
                string SqlCommand = "Exec Rp_Sp_StockReProfitAction {ReProfitMainID},2,null,null";
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillMainDataTable.Rows[0]);

                DataRow Row1 = PDataAccessSub.NewRow();
                Row1["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(Row1);

                //重新插入主表;
                SqlCommand = @"INSERT INTO Rp_ReProfitMain (ReProfitMainID,ReProfitCode,BillCode,BillDate,EffictDate,Maker,MakeDate,Remark)"
                    + @" VALUES ({ReProfitMainID},{'ReProfitCode'},'1330',{'BillDate'},{'EffictDate'},{'Maker'},{'MakeDate'},{'Remark'}) ";
                // Unlike in Insert, every value comes from the incoming header row, including
                // ReProfitMainID and ReProfitCode, so the bill keeps its existing id and code.
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillMainDataTable.Rows[0]);

                DataRow Row2 = PDataAccessSub.NewRow();
                Row2["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(Row2);

                //插入到子表
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                for (int i = 0; i < BillSubDataTable.Rows.Count; i++)
                {

                    SqlCommand = @"INSERT INTO Rp_ReProfitSub (ReProfitMainID,ReProfitSubID,MaterialCode,ReProfitRate,RemarkSub)";

                    SqlCommand += @" VALUES ({ReProfitMainID},{ReProfitSubID},{'MaterialCode'},{ReProfitRate},{'RemarkSub'}) ";
                    // ColReplace fills {ReProfitMainID} from each line row, so each insert takes
                    // the line row's own id value rather than the header's.
                    SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillSubDataTable.Rows[i]);

                    DataRow SubRow = PDataAccessSub.NewRow();
                    SubRow["CommandText"] = SqlCommand;
                    PDataAccessSub.Rows.Add(SubRow);

                }

                //Exec Rp_Sp_StockReProfitAction {ReProfitMainID},1;      //登记(不验证库存，不插流水，在页面按钮判断，并在客户端提醒);
                SqlCommand = @"Exec Rp_Sp_StockReProfitAction {ReProfitMainID},1";
                // The same action 1 that follows an insert, with the id taken from the header row.
                SqlCommand = ReplaceSqlCommandText.ColReplace(SqlCommand, InOperation, BillMainDataTable.Rows[0]);

                DataRow SubRow1 = PDataAccessSub.NewRow();
                SubRow1["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(SubRow1);

                AccessSqlCommand MyDataAccess;

                MyDataAccess = new AccessSqlCommand(DAParameter);
                // No BillIdCode table is added. The id and code are the ones the caller sent.
                if (MyDataAccess.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {

                    return false;
                }

            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 删除单据

        /// <summary>
        /// Removes a bill with a single action-2 call. The id comes from QueryCondition rather than
        /// from a bill row.
        /// </summary>
        public Boolean DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //开启事务;
                DAParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                // The transaction flag above is set here even though only one statement is queued.
                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                //Exec Rp_Sp_StockReProfitAction {ReProfitMainID},2;      //回滚并删除(不用验证库存);
                string SqlCommand = "Exec Rp_Sp_StockReProfitAction {ReProfitMainID},2";
                DataTable QcDT = InDataSet.Tables["QueryCondition"];
                SqlCommand = ReplaceSqlCommandText.RowReplace(SqlCommand, InOperation, QcDT);

                DataRow Row3 = PDataAccessSub.NewRow();
                Row3["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(Row3);

                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter);
                if (MyDataAccess.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }

        }
        #endregion

        #region 确认

        /// <summary>
        /// Confirms a bill through action 3. The id, Checker and CheckDate come from
        /// QueryCondition, with the last two in the quoted {'...'} placeholder form used for text
        /// elsewhere. No transaction flag is set.
        /// </summary>
        public Boolean CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                //Exec Rp_Sp_StockReProfitAction {ReProfitMainID},3;      //确认;
                string SqlCommand = "Exec Rp_Sp_StockReProfitAction {ReProfitMainID},3,{'Checker'},{'CheckDate'}";
                DataTable QcDT = InDataSet.Tables["QueryCondition"];
                SqlCommand = ReplaceSqlCommandText.RowReplace(SqlCommand, InOperation, QcDT);

                DataRow Row3 = PDataAccessSub.NewRow();
                Row3["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(Row3);

                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter);
                if (MyDataAccess.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {

                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }

        }
        #endregion

        #region 弃审

        /// <summary>
        /// Reverses a confirmation through action 4, passing only the id. As in CheckOperation, the
        /// transaction flag is left unset.
        /// </summary>
        public Boolean AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {

            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                //Exec Rp_Sp_StockReProfitAction {ReProfitMainID},4;      //弃审;
                string SqlCommand = "Exec Rp_Sp_StockReProfitAction {ReProfitMainID},4";
                DataTable QcDT = InDataSet.Tables["QueryCondition"];
                SqlCommand = ReplaceSqlCommandText.RowReplace(SqlCommand, InOperation, QcDT);

                DataRow Row3 = PDataAccessSub.NewRow();
                Row3["CommandText"] = SqlCommand;
                PDataAccessSub.Rows.Add(Row3);

                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter);
                if (MyDataAccess.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }

        }
        #endregion

        #region 1.3.1配料材料列表(参照)查询

        /// <summary>
        /// Uses the same pattern as ConditionQueryOperation, against Rp_V_MatertialRefer, sorted by
        /// MaterialSortCode and then MaterialCode.
        /// </summary>
        public Boolean QuoteMaterialQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

                //数据访问参数;
                DataSet DAParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable PDataAccessSub = DAParameter.Tables["DataAccessSub"];

                DataTable QueryCon = InDataSet.Tables["QueryCondition"];
                string QWHERE = CreateQueryConditionString.Create(QueryCon);
                string CommandText = @"SELECT * FROM Rp_V_MatertialRefer ";
                // An empty condition string returns every row of the view.
                if (QWHERE != "")
                {
                    CommandText += " WHERE " + QWHERE;
                }
                CommandText += " ORDER BY MaterialSortCode, MaterialCode ";
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperation);

                DataRow SubRow = PDataAccessSub.NewRow();
                SubRow["CommandText"] = CommandText;
                // Uses the same ReturnTable name as the bill-line query, so callers read both
                // results by one table name.
                SubRow["ReturnDataTableName"] = "ReturnTable";
                PDataAccessSub.Rows.Add(SubRow);

                //数据访问;
                AccessSqlCommand MyDataAccess = new AccessSqlCommand(DAParameter); ;
                if (MyDataAccess.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion
    }
}
