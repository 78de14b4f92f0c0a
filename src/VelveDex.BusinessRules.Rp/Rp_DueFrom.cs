/*
 * Turns each bill operation into a batch of SQL command texts and runs it through the data layer.
 * Each operation method reads the connection string from the first InOperation row and builds a
 * DataAccessParameter. It then appends one DataAccessSub row per statement, in the order they must
 * run, and passes the batch to AccessSqlCommand, whose bool result and OutDataSet are handed back.
 * Brace placeholders are filled by ReplaceSqlCommandText from InOperation and from the caller's
 * QueryCondition, BillMainDataTable or BankInfo rows. Writes mostly go through Rp_Sp_DueFromAction
 * with an action code as its second argument; reads come from the view Rp_V_DueFrom, and
 * exceptions become a false return with an exception table.
 */
using System.Data;

namespace VelveDex.BusinessRules.Rp
{
    using VelveDex.BR.Common;
    using VelveDex.BR.BusinessRules;
    using VelveDex.DA;

    /// <summary>
    /// Holds no fields; every method builds its own DataAccessParameter and statement list, so no
    /// state carries from one call to the next and methods may be called in any order.
    /// </summary>
    public class Rp_DueFrom
    {
        public Rp_DueFrom()
        {
        }

        /// <summary>
        /// 通过自定义条件查询单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Lists every Rp_V_DueFrom row that matches the caller's conditions. Any exception,
            // such as a missing InOperation table or an empty one where Rows[0] throws, lands in
            // the catch below and becomes a false return.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                // Only the first InOperation row supplies the connection string, but the whole
                // table is passed on both to DataAccessParameter and to RowReplace.
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];

                string SqlText = "SELECT * FROM Rp_V_DueFrom ";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                // CreateQueryConditionString turns the QueryCondition table into filter text; when
                // it returns an empty string no WHERE is added and the query reads the whole view,
                // still ordered by NeedBillID.
                string StrCondition = CreateQueryConditionString.Create(pDataTable);
                if (StrCondition != "")
                {
                    SqlText = SqlText + " WHERE " + StrCondition;
                }
                SqlText = SqlText + " ORDER BY NeedBillID ";
                // RowReplace gets null instead of a condition table here, because the filter text
                // is already built; only InOperation can fill any placeholder left in the
                // statement.
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, null);
                DataRow DataAccessSubRow;
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                // The rows come back in OutDataSet under the name ReturnTable.
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);



                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                // Execute assigns OutDataSet in both branches, and its result is passed through
                // unchanged, so a failure reported by the data layer returns false with whatever
                // OutDataSet it built.
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                // The out parameter has to be assigned on every path, so a new DataSet is created
                // and AddExceptionTable stores the full exception text from ToString, which
                // includes type, message and stack trace, with an empty first argument.
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 按单据ID读取一张单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads one bill by id and reports a missing bill as a failure rather than as an empty
            // success.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];

                // {NeedBillID} is unquoted and filled by RowReplace from the QueryCondition table,
                // so that table must carry a NeedBillID value usable as a bare SQL number.
                string SqlText = "SELECT * FROM Rp_V_DueFrom WHERE NeedBillID={NeedBillID}";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataRow DataAccessSubRow;
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                // The result is named BillMainDataTable, the name the check below looks up and the
                // same table name InsertOperation and UpdateOperation read their input from.
                DataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    // A query that runs but finds no row still returns false: the exception table
                    // with the message that the bill does not exist and may have been deleted by
                    // another user is added to the same OutDataSet, next to the empty
                    // BillMainDataTable.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }


        /// <summary>
        /// 插入单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Allocates a new id and code, then queues three statements in order: the INSERT,
            // action 1 of Rp_Sp_DueFromAction for that id, and the Gy_Sp_GetIdCode call.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Insert, Update and Delete set ISTransactionOption to 1 on the first
                // DataAccessMain row; the query, check, hang, close and other methods leave it as
                // DataAccessParameter created it.
                DataAccessPar.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;
                string SqlText;

                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                // Only row 0 of BillMainDataTable is used; its BillDate, read as text, feeds both
                // the id allocation and the Gy_Sp_GetIdCode call below.
                string BillDate = BillMainDataTable.Rows[0]["BillDate"].ToString();

                //获取单据号
                string NeedBillID, BillCode;
                // Id and code are allocated before any statement is queued, with the code 1341 and
                // the bill date; if ServerExecute returns false, its OutDataSet is returned as it
                // stands and nothing is written.
                if (!new GetBillIdCode().ServerExecute(InOperationDataTable, "1341", BillDate, "", false, out NeedBillID, out BillCode, out OutDataSet))
                    return false;

                //新增单据
                SqlText = "INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate, KjYear, Period, BaccCode,   GPSortCode, PersonCode, APMoney, Remark, Maker, MakeDate)  VALUES ({NeedBillID}, {'NeedBillCode'}, '1341', {'BillDate'}, {KjYear}, {Period}, {'BaccCode'},   {'GPSortCode'}, {'PersonCode'}, {APMoney}, {'Remark'}, {'Maker'}, {'MakeDate'}) ";
                // The id and code are put in by hand before ColReplace fills the rest from the
                // bill row, so ColReplace never sees these two placeholders. With NeedBillID "57"
                // and BillCode "A-01", the VALUES list begins 57, 'A-01', '1341'.
                SqlText = SqlText.Replace("{NeedBillID}", NeedBillID);
                SqlText = SqlText.Replace("{'NeedBillCode'}", "'" + BillCode + "'");
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BillMainDataTable.Rows[0]);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                //引用单据后处理关系
                SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},1";
                SqlText = SqlText.Replace("{NeedBillID}", NeedBillID);
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BillMainDataTable.Rows[0]);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                //设置单据号
                SqlText = "Exec Gy_Sp_GetIdCode {'NeedBillCode'},{'BillDate'},{'ItemCode'},{Option}";
                // Every argument is filled by hand: the code 1341 quoted, BillDate with single
                // quotes doubled as SQL literal quoting requires, an empty ItemCode and option 1.
                // ColReplace then gets no row, so only InOperation can fill anything left.
                SqlText = SqlText.Replace("{'NeedBillCode'}", "'" + 1341 + "'");
                SqlText = SqlText.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
                SqlText = SqlText.Replace("{'ItemCode'}", "''");
                SqlText = SqlText.Replace("{Option}", "1");
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, null);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    try
                    {
                        // After a successful run a one-row BillIdCode table with BillId as Int32
                        // and BillCode as string is added to OutDataSet to report the allocated
                        // values; int.Parse expects NeedBillID to be an integer string.
                        DataTable BillIdCodeTable = new DataTable("BillIdCode");
                        BillIdCodeTable.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        BillIdCodeTable.Columns.Add("BillCode", System.Type.GetType("System.String"));
                        DataRow pRow = BillIdCodeTable.NewRow();
                        pRow["BillId"] = int.Parse(NeedBillID);
                        pRow["BillCode"] = BillCode;
                        BillIdCodeTable.Rows.Add(pRow);
                        OutDataSet.Tables.Add(BillIdCodeTable);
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
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 修改单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Queues three statements in one transaction: action 2 for the bill id, a row
            // statement built from the bill row, then action 1 for the same id.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Transaction flag set as in InsertOperation, so the three statements below are
                // handed to the data layer with ISTransactionOption 1.
                DataAccessPar.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;
                string SqlText;

                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                //反应用单据前处理关系
                SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},2,null,null";
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BillMainDataTable.Rows[0]);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);


                //修改单据
                SqlText = "INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate, KjYear, Period, BaccCode,   GPSortCode, PersonCode, APMoney, Remark, Maker, MakeDate)  VALUES ({NeedBillID}, {'NeedBillCode'}, '1341', {'BillDate'}, {KjYear}, {Period}, {'BaccCode'},   {'GPSortCode'}, {'PersonCode'}, {APMoney}, {'Remark'}, {'Maker'}, {'MakeDate'}) ";
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BillMainDataTable.Rows[0]);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                //引用单据后处理关系
                SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},1";
                SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BillMainDataTable.Rows[0]);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);

                // Unlike InsertOperation, no id table is added on success; OutDataSet holds only
                // what Execute returns.
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 删除单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // A single call of action 2 with the id from QueryCondition; the same action code also
            // opens UpdateOperation, where it is followed by a row statement and action 1.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Transaction flag set even though only one statement is queued.
                DataAccessPar.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                string SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},2";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Runs action 3 for one bill, passing who checked it and when.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                // Action 3 also needs {'Checker'} and {'CheckDate'}, so QueryCondition must supply
                // them with NeedBillID; the quoted placeholder form matches how InsertOperation
                // writes string values, as in {'NeedBillCode'} replaced by a quoted code.
                string SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},3,{'Checker'},{'CheckDate'}";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);


                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 弃审单据
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Runs action 4 with only the bill id from QueryCondition; no table name is set, so
            // OutDataSet carries only what Execute itself produces.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                string SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},4";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);


                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }
        /// <summary>
        /// 挂起操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool HangOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Runs action 6 with only the bill id from QueryCondition, in the same
            // single-statement form as AbandonCheckOperation.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                string SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},6";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }
        /// <summary>
        /// Queues CREATE of a temporary table, one INSERT per BankInfo row, action 5 and a re-read
        /// of the bill, in that order; unlike Insert, Update and Delete it leaves the transaction
        /// flag unset.
        /// </summary>
        public bool DueOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                string SqlText;

                DataTable pDataTable = InDataSet.Tables["QueryCondition"];

                DataTable BankInfoTable = InDataSet.Tables["BankInfo"];
                // The temporary table is created first so it exists before the row inserts and
                // before action 5 is called; TradeMoney is decimal(20,6) not null with default 0,
                // BankCode Char(10) not null.
                SqlText = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                // With two BankInfo rows the batch holds five statements: CREATE, two INSERTs, the
                // action 5 call and the SELECT. An empty BankInfo table queues no inserts and
                // leaves the temporary table empty.
                for (int i = 0; i < BankInfoTable.Rows.Count; i++)
                {
                    // Each BankInfo row fills its own INSERT through ColReplace; BankCode goes in
                    // as a quoted value and TradeMoney unquoted, so TradeMoney must be a number.
                    SqlText = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                    SqlText = ReplaceSqlCommandText.ColReplace(SqlText, InOperationDataTable, BankInfoTable.Rows[i]);
                    DataAccessSubRow = DataAccessSubTable.NewRow();
                    DataAccessSubRow["CommandText"] = SqlText;
                    DataAccessSubTable.Rows.Add(DataAccessSubRow);
                }

                // Arguments in order are id, action 5, null, null, @UserCode, BillDate, null and
                // AccountmanCode; NeedBillID, BillDate and AccountmanCode are filled from
                // QueryCondition.
                SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},5,null,null,@UserCode,{'BillDate'},null,{'AccountmanCode'}";
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                // The bill is re-read after the action 5 call in the same batch, so ReturnTable
                // shows the row as it stands after the procedure has run.
                SqlText = "SELECT * FROM Rp_V_DueFrom WHERE NeedBillID={NeedBillID}";
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);


                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }


        /// <summary>
        /// 手动关闭
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool CloseOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Runs action 7 for one bill and then re-reads it, as DueOperation does, returning the
            // row as ReturnTable.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                // HandCloseType is the seventh argument, after four null positions, and is
                // unquoted, so QueryCondition must give it in a form valid as a bare SQL value.
                string SqlText = "Exec Rp_Sp_DueFromAction {NeedBillID},7,null,null,null,null,{HandCloseType}";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                // Queued after the action 7 call so the returned row reflects the close just made.
                SqlText = "SELECT * FROM Rp_V_DueFrom WHERE NeedBillID={NeedBillID}";
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }

        /// <summary>
        /// 手动判断操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool HandCloseJudgeOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Calls Rp_Sp_DueFromGatheringHandCloseJudgeAction instead of Rp_Sp_DueFromAction,
            // passing only the bill id from QueryCondition.
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DataAccessPar = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubTable = DataAccessPar.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;

                string SqlText = "Exec Rp_Sp_DueFromGatheringHandCloseJudgeAction {NeedBillID}";
                DataTable pDataTable = InDataSet.Tables["QueryCondition"];
                SqlText = ReplaceSqlCommandText.RowReplace(SqlText, InOperationDataTable, pDataTable);
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = SqlText;
                // Whatever result set the procedure returns is named ReturnTable in OutDataSet.
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand ExecuteClass = new AccessSqlCommand(DataAccessPar);
                if (ExecuteClass.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (System.Exception x)
            {
                OutDataSet = new DataSet();
                AddExceptionTable newAddExceptionTable = new AddExceptionTable(OutDataSet, "", x.ToString());
                return false;
            }
        }
    }
}
