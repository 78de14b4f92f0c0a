/*
 * Builds SQL text for a sell re-profit bill and runs it through the shared data-access layer. It
 * covers a filtered list query, a single-bill fetch of head and detail rows, insert, update and
 * delete, check and abandon-check through the stored procedure Rp_Sp_SellReProfitAction, and a
 * material reference list. Every public method follows the same path: it reads the connection
 * string from the first InOperation row and wraps that table in a DataAccessParameter. It then
 * adds one DataAccessSub row per statement and hands the whole set to AccessSqlCommand.Execute,
 * whose boolean becomes the return value. Any exception is turned into a fresh OutDataSet carrying
 * an exception table, and the method returns false.
 */
namespace VelveDex.BusinessRules.Rp
{
    using System;
    using System.Data;
    using VelveDex.BR.BusinessRules;
    using VelveDex.BR.Common;
    using VelveDex.DA;

    /// <summary>
    /// Has no fields, so each method builds everything it needs from its own InDataSet argument and
    /// nothing carries over between calls.
    /// </summary>
    public class Rp_SellReProfit
    {
        public Rp_SellReProfit()
        {
        }

        /// <summary>
        /// 条件查询操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // A missing InOperation or QueryCondition table yields null from DataTableCollection's
            // name indexer, so the later member access throws and ends up in the catch below
            // rather than escaping.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                // Rows[0] needs at least one InOperation row; an empty table throws
                // IndexOutOfRangeException, which the catch turns into a false result.
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                // Each row added to DataAccessSub is one statement that Execute runs, and
                // ReturnDataTableName names the result table in OutDataSet.
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];


                //处理查询条件区参数,构造只有值的查询条件Sql
                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // Create gets only the condition rows; an empty return means no filter, so no
                // WHERE is added and the whole view is read.
                string str_QueryCondition = CreateQueryConditionString.Create(dtQueryCondition);

                //处理查询返回的SQLString
                string str_QuerySqlCommandText = "SELECT * FROM Rp_V_SellReProfit ";
                //替换查询条件参数

                if (str_QueryCondition != "")
                {
                    // The spaces around WHERE keep the clause apart from the view name and the
                    // condition text, e.g. "SELECT * FROM Rp_V_SellReProfit  WHERE <condition>".
                    str_QuerySqlCommandText = str_QuerySqlCommandText + " WHERE " + str_QueryCondition;
                }

                // ORDER BY is appended after the optional WHERE, so the rows come grouped by head
                // id and then sub id whether or not a filter was applied.
                str_QuerySqlCommandText = str_QuerySqlCommandText + " ORDER BY ReProfitMainID,ReProfitSubID ";
                //替换SQLString中的其他已知参数
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, null);


                //将查询命令加入到DataAccess的执行体内，这里因只有一个查询命令对象
                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                // Only a single statement is queued, so OutDataSet should hold one result table.
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                // Callers read the list from the table named ReturnTable in OutDataSet.
                dtDataAccessSubRow["ReturnDataTableName"] = "ReturnTable";

                // NewRow only creates a detached row; without Rows.Add the statement would not be
                // part of DataAccessSub and Execute would run nothing.
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // On false, OutDataSet is whatever Execute produced, and this method passes it on
                // unchanged.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                // The out parameter must be assigned on every path, so a new DataSet is created
                // here before the exception text is attached.
                OutDataSet = new DataSet();
                // The AddExceptionTable object is built with OutDataSet and the full exception
                // text; the local aet is never read afterwards.
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        //========================================================================
        /// <summary>
        /// 单据查询操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Queues two SELECTs in one batch, head first and then details, both keyed by the same
            // {ReProfitMainID} placeholder taken from QueryCondition.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                // Same requirement as the other methods: at least one InOperation row must exist.
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                //先处理查询命令
                //构造Sql字符串
                string str_QuerySqlCommandText = "SELECT * FROM Rp_V_SellReProfitMain WHERE ReProfitMainID={ReProfitMainID}";
                //替换其中的参数
                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // Unlike the list query, RowReplace receives the QueryCondition table as well,
                // since that is where the bill id for {ReProfitMainID} is supplied.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, dtQueryCondition);

                //将查询命令加入到DataAccess的执行体内，这里因只有一个查询命令对象
                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                // BillMainDataTable and BillSubDataTable are the same table names that
                // InsertOperation and UpdateOperation read from their input, so a fetched bill has
                // the shape those methods expect back.
                dtDataAccessSubRow["ReturnDataTableName"] = "BillMainDataTable";

                // The head statement is added first, so its result table is filled before the
                // detail query in the same batch.
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //增加细表查询命令


                //构造Sql字符串
                str_QuerySqlCommandText = "SELECT * FROM Rp_V_SellReProfitSub WHERE ReProfitMainID={ReProfitMainID} ORDER BY ReProfitSubID ";
                //替换其中的参数
                dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // dtQueryCondition is looked up again from the same InDataSet table, so the detail
                // query resolves the same id as the head query.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, dtQueryCondition);

                //将查询命令加入到DataAccess的执行体内
                dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                // The ORDER BY ReProfitSubID in this statement returns detail lines in sub-id
                // order.
                dtDataAccessSubRow["ReturnDataTableName"] = "BillSubDataTable";

                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // The lookup of the head table below only happens after a successful Execute.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    // A successful query with zero head rows means the id matched no bill, so this
                    // is reported as a failure even though the SQL itself ran.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // The message says the bill does not exist and may have been deleted by
                        // another user; it is added to the OutDataSet that already holds the empty
                        // result tables.
                        AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }

                // Execute failed, and its OutDataSet is returned as is.
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }

        }

        //========================================================================
        /// <summary>
        /// 插入操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The statements are queued in a fixed order: head insert, one insert per detail row,
            // the action procedure with code 1, and then Gy_Sp_GetIdCode.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessMain = dsPara.Tables["DataAccessMain"];
                // The flag is set on the first DataAccessMain row before any statement is added,
                // so the whole batch is marked for transaction control.
                dt_DataAccessMain.Rows[0]["ISTransactionOption"] = 1;  //设置事务控制

                //得到操作执行体
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                //开始设定执行体
                string str_QuerySqlCommandText;
                //处理主表信息
                //插入数据
                str_QuerySqlCommandText = "INSERT INTO Rp_ReProfitMain (ReProfitMainID,ReProfitCode,BillCode,BillDate,EffictDate,Maker,MakeDate,Remark) VALUES ({ReProfitMainID},{'ReProfitCode'},'1331',{'BillDate'},{'EffictDate'},{'Maker'},{'MakeDate'},{'Remark'}) ";

                // Only the first head row is used, both for the bill date here and for the
                // placeholders later.
                DataTable dt_BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                //设置ID号
                string str_BillDate = dt_BillMainDataTable.Rows[0]["BillDate"].ToString();
                string bill_id;
                string bill_code;
                GetBillIdCode GetBillIdCode = new GetBillIdCode();
                // The id and code are fetched before anything is queued, using the literal "1331"
                // (also written into the BillCode column) and the bill date as text.
                bool bfalg = GetBillIdCode.ServerExecute(dt_InOperation, "1331", str_BillDate, "", false, out bill_id, out bill_code, out OutDataSet);
                if (!bfalg)
                {
                    // If no id could be obtained, nothing has been executed yet, and OutDataSet is
                    // the one set by ServerExecute.
                    return false;
                }

                // The id goes in unquoted, so it lands in the SQL as a bare number; e.g. bill_id
                // "57" gives "VALUES (57,".
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{ReProfitMainID}", bill_id);
                // The code is wrapped in quotes here, so these two placeholders are filled from
                // the generated values rather than from the submitted head row.
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{'ReProfitCode'}", "'" + bill_code + "'");

                // The remaining placeholders (BillDate, EffictDate, Maker, MakeDate, Remark) are
                // left for ColReplace with the first head row.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillMainDataTable.Rows[0]);

                //将操作命令加入到DataAccess的执行体内，这里只有一个操作命令对象
                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                // Non-query statements get no ReturnDataTableName.
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);


                //细表信息
                DataTable dt_BillSubDataTable = InDataSet.Tables["BillSubDataTable"];


                // One INSERT per detail row; with zero detail rows only the head insert, the
                // procedure call and the code write-back are queued.
                for (int int_RowIndex = 0; int_RowIndex < dt_BillSubDataTable.Rows.Count; int_RowIndex++)
                {
                    //插入数据
                    str_QuerySqlCommandText = "INSERT INTO Rp_ReProfitSub (ReProfitMainID,ReProfitSubID,MaterialCode,ReProfitRate,RemarkSub) VALUES ({ReProfitMainID},{ReProfitSubID},{'MaterialCode'},{ReProfitRate},{'RemarkSub'}) ";

                    // Every detail row gets the generated head id, so all lines point to the new
                    // head no matter what id the submitted row carries.
                    str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{ReProfitMainID}", bill_id);

                    // ReProfitSubID, MaterialCode, ReProfitRate and RemarkSub are left for
                    // ColReplace with that detail row.
                    str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillSubDataTable.Rows[int_RowIndex]);

                    //将操作命令加入到DataAccess的执行体内
                    dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                    dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                    dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);
                }

                //执行单据的操作SP
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},1";
                // The action call is queued after all detail inserts, so within the batch it runs
                // once the head and every line are in place.
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{ReProfitMainID}", bill_id);

                // After the id replacement no placeholder is left in "Exec
                // Rp_Sp_SellReProfitAction <id>,1", but the text still passes through ColReplace
                // with the head row.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillMainDataTable.Rows[0]);

                dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //调取回写代号的SP
                str_QuerySqlCommandText = "Exec Gy_Sp_GetIdCode {'ReProfitCode'},{'BillDate'},{'ItemCode'},{Option}";
                // The int 1331 is concatenated into the string, so the placeholder becomes the
                // quoted literal '1331', matching the value given to GetBillIdCode.
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{'ReProfitCode'}", "'" + 1331 + "'");
                // Single quotes inside the date text are doubled before it is wrapped in quotes,
                // so a quote in the value cannot end the SQL string literal early.
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{'BillDate'}", "'" + str_BillDate.Replace("'", "''") + "'");
                // The item code is sent as an empty SQL string and Option as 1.
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{'ItemCode'}", "''");
                str_QuerySqlCommandText = str_QuerySqlCommandText.Replace("{Option}", "1");

                // No data row is passed here, since every placeholder in this statement has
                // already been replaced by hand.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, null);

                dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);


                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // The BillIdCode table is only added after a successful Execute, so a failed batch
                // never reports a generated id.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
//将主表ID赋入到OutDataSet中
                    try
                    {
                        // The table holds one row with the new id as Int32 and the code as text,
                        // so the caller can learn which bill was created.
                        DataTable dtBillIdCode = new DataTable("BillIdCode");
                        dtBillIdCode.Columns.Add("BillId", Type.GetType("System.Int32"));
                        dtBillIdCode.Columns.Add("BillCode", Type.GetType("System.String"));

                        DataRow addrow = dtBillIdCode.NewRow();
                        // int.Parse throws if bill_id is not an integer string; the empty catch
                        // then skips the BillIdCode table while the method still returns true.
                        addrow["BillId"] = int.Parse(bill_id);
                        addrow["BillCode"] = bill_code;

                        dtBillIdCode.Rows.Add(addrow);
                        // DataSet.Tables.Add throws if OutDataSet already holds a table named
                        // BillIdCode; the empty catch swallows that the same way.
                        OutDataSet.Tables.Add(dtBillIdCode);
                    }
                    catch
                    {
                    }


                    // The result is true as soon as Execute succeeded, whether or not the
                    // BillIdCode table was added.
                    return true;
                }
                // Execute failed, so no BillIdCode table is added and its OutDataSet is returned
                // as is.
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }


        }



        //========================================================================
        /// <summary>
        /// 更新操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Rebuilds an existing bill in one batch: the action procedure with code 2, then the
            // head and detail inserts again, then the action procedure with code 1.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessMain = dsPara.Tables["DataAccessMain"];
                // The flag is set before any statement is added, so the procedure calls and the
                // inserts are marked for transaction control together.
                dt_DataAccessMain.Rows[0]["ISTransactionOption"] = 1;  //设置事务控制

                //得到操作执行体
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                //开始设定执行体
                string str_QuerySqlCommandText;
                //处理主表信息
                //首先执行单据的操作SP，将原有数据红冲
                DataTable dt_BillMainDataTable = InDataSet.Tables["BillMainDataTable"];

                // Code 2 is the same action code DeleteOperation sends; here it gets two extra
                // null arguments and is queued first, so the later inserts follow it.
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},2,null,null";

                // The bill id comes from the first head row, not from QueryCondition as in
                // DeleteOperation.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillMainDataTable.Rows[0]);

                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //插入数据
                str_QuerySqlCommandText = "INSERT INTO Rp_ReProfitMain (ReProfitMainID,ReProfitCode,BillCode,BillDate,EffictDate,Maker,MakeDate,Remark) VALUES ({ReProfitMainID},{'ReProfitCode'},'1331',{'BillDate'},{'EffictDate'},{'Maker'},{'MakeDate'},{'Remark'}) ";

                // No new id or code is requested, so ReProfitMainID and ReProfitCode are left in
                // the text for ColReplace with the submitted head row, and the bill keeps the
                // values it was sent with.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillMainDataTable.Rows[0]);

                //将操作命令加入到DataAccess的执行体内
                dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);


                //细表信息
                DataTable dt_BillSubDataTable = InDataSet.Tables["BillSubDataTable"];


                // As in InsertOperation, zero detail rows leaves only the head insert between the
                // two procedure calls.
                for (int int_RowIndex = 0; int_RowIndex < dt_BillSubDataTable.Rows.Count; int_RowIndex++)
                {
                    //插入数据
                    str_QuerySqlCommandText = "INSERT INTO Rp_ReProfitSub (ReProfitMainID,ReProfitSubID,MaterialCode,ReProfitRate,RemarkSub) VALUES ({ReProfitMainID},{ReProfitSubID},{'MaterialCode'},{ReProfitRate},{'RemarkSub'}) ";

                    // Unlike InsertOperation, {ReProfitMainID} is not replaced with a generated
                    // id, so each line's head id is taken from the detail row itself.
                    str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillSubDataTable.Rows[int_RowIndex]);

                    //将操作命令加入到DataAccess的执行体内
                    dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                    dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                    dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);
                }

                //执行单据的操作SP
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},1";

                // The closing action call with code 1 takes its id from the same head row as the
                // first call.
                str_QuerySqlCommandText = ReplaceSqlCommandText.ColReplace(str_QuerySqlCommandText, dt_InOperation, dt_BillMainDataTable.Rows[0]);

                dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);


                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // There is no Gy_Sp_GetIdCode call and no BillIdCode table here, because the bill
                // keeps its existing id and code.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }


        }

        //========================================================================
        /// <summary>
        /// 删除操作
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Delete is a single call of the action procedure with code 2 for the id in
            // QueryCondition.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessMain = dsPara.Tables["DataAccessMain"];
                // Transaction control is set even though only one statement is queued.
                dt_DataAccessMain.Rows[0]["ISTransactionOption"] = 1;  //设置事务控制

                //得到操作执行体
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                string str_QuerySqlCommandText;

                //执行单据的删除SP
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},2";

                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // RowReplace fills {ReProfitMainID} from the InOperation and QueryCondition
                // tables, the same source QueryOneOperation uses.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, dtQueryCondition);

                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // The result only reflects whether Execute succeeded; unlike QueryOneOperation, no
                // check is made for a bill that does not exist.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }


        }


        /// <summary>
        /// Runs the action procedure with code 3 for one bill, passing the id along with checker
        /// and check date placeholders.
        /// </summary>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                // Unlike insert, update and delete, this method never sets ISTransactionOption, so
                // the single statement runs without that flag.
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                string str_QuerySqlCommandText;

                //执行单据的审核SP
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},3,{'Checker'},{'CheckDate'}";

                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // {'Checker'} and {'CheckDate'} as well as the id are left for RowReplace with the
                // InOperation and QueryCondition tables, so one of them has to supply these
                // values.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, dtQueryCondition);

                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // The procedure's own outcome is only seen through Execute's result and
                // OutDataSet.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// Runs the action procedure with code 4 for one bill; only the id is passed, with no
        /// checker or date.
        /// </summary>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                // Like CheckOperation, this method queues one statement and never sets
                // ISTransactionOption.
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                //下面开始对参数表添加数据
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                string str_QuerySqlCommandText;

                //执行单据的弃审SP
                str_QuerySqlCommandText = "Exec Rp_Sp_SellReProfitAction {ReProfitMainID},4";

                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                // The id for {ReProfitMainID} comes from QueryCondition through RowReplace, as in
                // DeleteOperation and CheckOperation.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, dtQueryCondition);

                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // The boolean from Execute is passed straight through as the result.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }

        }

        /// <summary>
        /// 参考物料
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QuoteMaterialQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Builds the same kind of filtered list query as ConditionQueryOperation, but over
            // Rp_V_MatertialRefer, sorted by MaterialSortCode and then MaterialCode.
            try
            {
                //取得通用DataAccess表
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                // Same requirement as the other methods: at least one InOperation row must exist,
                // or the catch returns false.
                string db_ConnectionString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //将InOperation表插入到DataAccess参数表内，作为其表头
                DataAccessParameter dsPara = new DataAccessParameter(db_ConnectionString, InDataSet.Tables["InOperation"]);

                // Only one query statement is added to this table, so one result table comes back.
                DataTable dt_DataAccessSub = dsPara.Tables["DataAccessSub"];

                //处理参数表信息
                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                //处理查询条件区参数,构造只有值的查询条件Sql
                string str_QueryCondition = CreateQueryConditionString.Create(dtQueryCondition);

                //处理主表查询SQLString
                string str_QuerySqlCommandText = "SELECT * FROM Rp_V_MatertialRefer ";
                //替换查询条件参数

                if (str_QueryCondition != "")
                {
                    // An empty condition string from Create leaves the view unfiltered, exactly as
                    // in ConditionQueryOperation.
                    str_QuerySqlCommandText = str_QuerySqlCommandText + " WHERE " + str_QueryCondition;
                }

                //替换SQLString中的其他已知参数
                str_QuerySqlCommandText = str_QuerySqlCommandText + " ORDER BY MaterialSortCode, MaterialCode ";
                // ORDER BY is appended before RowReplace runs, and null is passed for the
                // condition table because the filter values are already in the text from Create.
                str_QuerySqlCommandText = ReplaceSqlCommandText.RowReplace(str_QuerySqlCommandText, dt_InOperation, null);

                //将查询命令加入到DataAccess的执行体内，这里因只有一个查询命令对象
                DataRow dtDataAccessSubRow = dt_DataAccessSub.NewRow();
                dtDataAccessSubRow["CommandText"] = str_QuerySqlCommandText;
                // The result table is also named ReturnTable, so callers read this list the same
                // way as the bill list.
                dtDataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                dt_DataAccessSub.Rows.Add(dtDataAccessSubRow);

                //执行执行体
                AccessSqlCommand clsAddOrEditData = new AccessSqlCommand(dsPara);

                // On failure, OutDataSet is whatever Execute produced.
                if (clsAddOrEditData.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                // As in every other method, the out parameter is replaced with a new DataSet that
                // carries only the exception table.
                OutDataSet = new DataSet();
                AddExceptionTable aet = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }

        }

    }
}
