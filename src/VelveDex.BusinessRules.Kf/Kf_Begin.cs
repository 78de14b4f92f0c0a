/*
 * Reads, searches, creates, replaces, deletes and changes the status of bills whose main and sub
 * rows live in Gy_InOutMain and Gy_InOutSub, with most state changes delegated to the stored
 * procedure Kf_Sp_BeginAction. Every public method follows the same path. It takes the connection
 * string from the first InOperation row and wraps it in a DataAccessParameter. It appends one
 * DataAccessSub row per SQL statement, with placeholders such as {InOutMainID} filled by
 * ReplaceSqlCommandText, and hands the whole set to AccessSqlCommand.Execute in a single call.
 * Success comes back as a bool, and results or an ExceptionTable come back through OutDataSet.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// The class has no fields, so calls share nothing but the pattern of building a
    /// DataAccessParameter, queueing CommandText rows in its DataAccessSub table and executing them
    /// once. The query methods name each result through ReturnDataTableName, while the insert,
    /// update, delete, check and abandon-check methods leave it unset.
    /// </summary>
    public class Kf_Begin
    {
        /// <summary> 
        /// 条件查询单据
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Any exception lands in the catch below, including a missing InOperation or
            // QueryCondition table, or an InOperation table with no rows.
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                // Row 0 of InOperation is required; with no rows Rows[0] throws, and the method
                // returns false through the catch.
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Each row added to DataAccessSub carries one CommandText and, for queries, the
                // name of the table its result is returned under; the rows reach AccessSqlCommand
                // only through DAP.
                DataTable DAS = DAP.Tables["DataAccessSub"];

                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // Create turns the QueryCondition rows into a filter fragment; an empty string
                // means no extra filter, and the base query runs as it is.
                string QConditionStr = CreateQueryConditionString.Create(QCTable);

                ///////////设置要访问数据库的访问参数
                string SqlStr = "SELECT * FROM Kf_V_Begin WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // Example: with a fragment of WareHouseCode='01', the text becomes the base
                // SELECT, then " AND WareHouseCode='01'", then the ORDER BY. User filters are
                // appended after the warehouse restriction tied to @UserCode.
                if (QConditionStr != "")
                {
                    SqlStr += " AND " + QConditionStr;
                }
                // Ordering by InOutMainID and then InOutSubID keeps each bill's sub rows together
                // and in sub order within the flat result.
                SqlStr += " ORDER BY InOutMainID,InOutSubID ";
                // Null is passed for the condition table because the filter was already built into
                // the text by Create above.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, null);

                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                // The flat search result comes back as one table named BaseSetDataTable. The
                // single-bill reads below split it into a main table and a sub table instead.
                DA_R["ReturnDataTableName"] = "BaseSetDataTable";
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                // The bool from Execute is passed straight back, and on false OutDataSet is
                // whatever Execute produced.
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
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
                // An out parameter must be assigned on every path, so a fresh DataSet replaces any
                // partial result before AddExceptionTable adds the exception text to it.
                OutDataSet = new DataSet();
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 查询单据单笔
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)//查询单据单笔
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DAS = DAP.Tables["DataAccessSub"];

                //查询单据主表
                string SqlStr = "SELECT * FROM Kf_V_BeginMain WHERE InOutMainID={InOutMainID}";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // {InOutMainID} is filled from QueryCondition, so the caller identifies the bill
                // there. Both statements below are filled from the same table and refer to the
                // same ID.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                // These result names match the tables that InsertOperation and UpdateOperation
                // read from their own input.
                DA_R["ReturnDataTableName"] = "BillMainDataTable";
                DAS.Rows.Add(DA_R);

                //查询单据子表
                SqlStr = "SELECT * FROM Kf_V_BeginSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                QCTable = InDataSet.Tables["QueryCondition"];
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillSubDataTable";
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
                {
                    // A successful Execute with zero main rows means no bill matched the ID. The
                    // method then adds a message saying the bill does not exist and may have been
                    // deleted by another user, and it returns false.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 新增操作
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Row 0 of DataAccessMain gets ISTransactionOption = 1, as in UpdateOperation and
                // DeleteOperation; the query, check and abandon-check methods leave it as the
                // constructor set it. Every statement queued below goes out in the one Execute
                // call at the end.
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DAS = DAP.Tables["DataAccessSub"];

                ///////////设置要访问数据库的访问参数
                string SqlStr;
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                // BillMainDataTable must have a row. Its BillDate string is used to obtain the new
                // number and is used again, quoted, in the Gy_Sp_GetIdCode call queued last.
                string BillDate = BillMainTable.Rows[0]["BillDate"].ToString();
                //获取单据编码
                string InOutMainID;
                string InOutCode;
                GetBillIdCode GetBillIdCodeRule = new GetBillIdCode();
                // GetBillIdCode supplies the new InOutMainID and InOutCode for bill code 1010 and
                // this date before anything is queued. If it fails, its own OutDataSet is returned
                // with false, and no statement from this method runs.
                flag = GetBillIdCodeRule.ServerExecute(InOperationTable, "1010", BillDate, "", false, out InOutMainID, out InOutCode, out OutDataSet);
                if (!flag)
                {
                    return false;
                }

                ///////////插入单据主表
                SqlStr = "INSERT INTO Gy_InOutMain "
                    + "(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, "
                    + "OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, "
                    + "MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) "
                    + "VALUES "
                    + "({InOutMainID},{'InOutCode'},'1010',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, "
                    + "'101001',{'PersonCode'},1,0,1,{'Remark'},{'Maker'},{'MakeDate'}, "
                    + "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                // The new ID and code are written into the text before ColReplace runs, so
                // ColReplace finds no such placeholders left and cannot take them from the bill
                // row. Example: ID 57 and code X-57 turn "({InOutMainID},{'InOutCode'}" into
                // "(57,'X-57'"; the code is wrapped in single quotes by hand, matching the
                // {'Name'} form.
                SqlStr = SqlStr.Replace("{InOutMainID}", InOutMainID);
                SqlStr = SqlStr.Replace("{'InOutCode'}", "'" + InOutCode + "'");
                // ColReplace fills the remaining placeholders, such as {'BillDate'}, {KjYear} and
                // the MDefineItem fields, from the first bill row. The values 1010 and 101001 and
                // the flags 1,0,1 are fixed in the text.
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillMainTable.Rows[0]);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                ///////////插入单据子表
                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // One INSERT is queued per sub row, in row order. An empty BillSubDataTable yields
                // a main row with no sub rows, and the procedure call after the loop is still
                // queued.
                for (int i = 0; i < BillSubTable.Rows.Count; i++)
                {
                    SqlStr = "INSERT INTO Gy_InOutSub "
                        + "(InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice ,InReProfit , InReProfitRate ,"
                        + "BoxQuantity , UnitWeight ,RemarkSub, "
                        + "SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) "
                        + "VALUES "
                        + "({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice} ,{InReProfit} , {InReProfitRate} ,{BoxQuantity} , {UnitWeight} ,{'RemarkSub'}, "
                        + "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    // Each sub row is forced onto the new InOutMainID before ColReplace runs, so
                    // whatever ID the sub row carries is not used. InOutSubID and the other values
                    // still come from the sub row itself.
                    SqlStr = SqlStr.Replace("{InOutMainID}", InOutMainID);
                    SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillSubTable.Rows[i]);
                    DA_R = DAS.NewRow();
                    DA_R["CommandText"] = SqlStr;
                    DAS.Rows.Add(DA_R);
                }

                ///////////执行单据计算,插入Gy_InOutBatch、Gy_InOutSerialNo表及修改Gy_InOutSub表
                SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},1";
                SqlStr = SqlStr.Replace("{InOutMainID}", InOutMainID);
                // After the ID replacement, this text has no braced placeholder left for
                // ColReplace to fill.
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillMainTable.Rows[0]);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                //更新单据编码
                SqlStr = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                // 1010 is the same bill code that was passed to GetBillIdCode and written to
                // BillCode in the main insert above.
                SqlStr = SqlStr.Replace("{'BillCode'}", "'" + 1010 + "'");
                // Each single quote in the date is doubled before the date is wrapped in quotes,
                // so it forms one SQL string literal: O'X becomes 'O''X'. The item code becomes
                // the empty literal '' and the option becomes 1.
                SqlStr = SqlStr.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
                SqlStr = SqlStr.Replace("{'ItemCode'}", "''");
                SqlStr = SqlStr.Replace("{Option}", "1");
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, null);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                // This Gy_Sp_GetIdCode call is queued last, after all the inserts and the
                // Kf_Sp_BeginAction call.
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
                {
                    // The BillIdCode table is added only after a successful Execute and hands the
                    // caller the new BillId and BillCode. If building it throws, for example when
                    // InOutMainID does not parse as an int, the table is left out and the method
                    // still returns true.
                    try
                    {
                        //使新增返回的dataset中有返回当前id,code信息
                        DataTable codeDataTable = new DataTable("BillIdCode");
                        codeDataTable.Columns.Add("BillId", typeof(int));
                        codeDataTable.Columns.Add("BillCode", typeof(string));
                        DataRow codeRow = codeDataTable.NewRow();
                        codeRow["BillId"] = int.Parse(InOutMainID);
                        codeRow["BillCode"] = InOutCode;
                        codeDataTable.Rows.Add(codeRow);
                        OutDataSet.Tables.Add(codeDataTable);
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
                // This also discards any OutDataSet already assigned by GetBillIdCode.
                OutDataSet = new DataSet();
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 更新操作
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DAS = DAP.Tables["DataAccessSub"];

                //删除旧单据
                string SqlStr;
                // Update keeps the bill's existing InOutMainID and InOutCode from
                // BillMainDataTable. No new number is requested, and Gy_Sp_GetIdCode is not
                // called.
                DataTable BillMainTable = InDataSet.Tables["BillMainDataTable"];
                // First it queues action 2 with two null arguments for this ID, the same action
                // DeleteOperation sends, and then the fresh inserts. Here the ID comes from the
                // bill row through ColReplace, while DeleteOperation takes it from QueryCondition.
                SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},2,null,null";
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillMainTable.Rows[0]);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                //插入新的单据
                ///////////插入单据主表
                SqlStr = "INSERT INTO Gy_InOutMain "
                    + "(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, "
                    + "OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, "
                    + "MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) "
                    + "VALUES "
                    + "({InOutMainID},{'InOutCode'},'1010',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, "
                    + "'101001',{'PersonCode'},1,0,1,{'Remark'},{'Maker'},{'MakeDate'}, "
                    + "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                // Unlike in InsertOperation, {InOutMainID} and {'InOutCode'} are left for
                // ColReplace, so the main row must carry both. The reinserted bill then has the
                // same ID the action-2 call above was given.
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillMainTable.Rows[0]);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                ///////////插入单据子表
                DataTable BillSubTable = InDataSet.Tables["BillSubDataTable"];
                // Each row of BillSubDataTable is inserted again, and its {InOutMainID} is left to
                // ColReplace on that sub row rather than forced to the main row's ID as in
                // InsertOperation.
                for (int i = 0; i < BillSubTable.Rows.Count; i++)
                {
                    SqlStr = "INSERT INTO Gy_InOutSub "
                        + "(InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,InReProfit , InReProfitRate ,"
                        + "BoxQuantity , UnitWeight , RemarkSub, "
                        + "SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) "
                        + "VALUES "
                        + "({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice},{InReProfit} , {InReProfitRate},{BoxQuantity} , {UnitWeight} ,{'RemarkSub'}, "
                        + "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillSubTable.Rows[i]);
                    DA_R = DAS.NewRow();
                    DA_R["CommandText"] = SqlStr;
                    DAS.Rows.Add(DA_R);
                }

                ///////////执行单据计算,插入Gy_InOutBatch、Gy_InOutSerialNo表及修改Gy_InOutSub表
                SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},1";
                // This is the same action-1 call as in InsertOperation, queued after the
                // reinserts, with the ID taken from the main row.
                SqlStr = ReplaceSqlCommandText.ColReplace(SqlStr, InOperationTable, BillMainTable.Rows[0]);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                // No BillIdCode table is added here, because the ID and code are the ones the
                // caller sent.
                if (flag)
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 删除操作
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Delete also sets ISTransactionOption, then queues a single procedure call and no
                // direct DELETE statements.
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable DAS = DAP.Tables["DataAccessSub"];

                ///////////执行存储过程执行删除操作
                string SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},2";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // {InOutMainID} is filled from QueryCondition, the same source the single-bill
                // queries use, so the caller identifies the bill the same way.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 审核操作
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Unlike the insert, update and delete methods, this one leaves
                // ISTransactionOption unset and queues one call with action 3.
                DataTable DAS = DAP.Tables["DataAccessSub"];

                string SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},3,{'Checker'},{'CheckDate'}";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // Checker and CheckDate are quoted placeholders filled by RowReplace from the same
                // tables as the ID.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 弃审操作
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is left unset here too.
                DataTable DAS = DAP.Tables["DataAccessSub"];

                string SqlStr = "Exec Kf_Sp_BeginAction {InOutMainID},4";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // Action 4 is sent with the ID alone; no checker or date is passed, unlike in
                // CheckOperation.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 查询单据单笔,合表:单据时价累计、货位
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DAS = DAP.Tables["DataAccessSub"];

                //查询单据主表
                string SqlStr = "SELECT * FROM Kf_V_BeginMain WHERE InOutMainID={InOutMainID}";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // The main row is read exactly as in QueryOneOperation. Only the sub rows come
                // from a different source, and the result names stay the same, so callers can read
                // either result the same way.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillMainDataTable";
                DAS.Rows.Add(DA_R);

                //查询单据子表
                SqlStr = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
                QCTable = InDataSet.Tables["QueryCondition"];
                // The table-valued function takes the bill ID as its only argument. No ORDER BY is
                // applied, so sub rows arrive in whatever order the function returns them.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillSubDataTable";
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
                {
                    // Only the main table is checked. A bill that has a main row but no rows from
                    // the function still counts as success.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 查询单据单笔,合表:单据数量累计、货位
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DAS = DAP.Tables["DataAccessSub"];

                //查询单据主表
                string SqlStr = "SELECT * FROM Kf_V_BeginMain WHERE InOutMainID={InOutMainID}";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // The flow is the same as in QueryCollect1Operation; only the sub-row source
                // differs.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillMainDataTable";
                DAS.Rows.Add(DA_R);

                //查询单据子表
                SqlStr = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
                QCTable = InDataSet.Tables["QueryCondition"];
                // Sub rows come from Kf_Fn_GetInOutCollectQuantity for this ID, returned as
                // BillSubDataTable with no ordering applied.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillSubDataTable";
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
                {
                    // A missing main row is reported with the same message as the other
                    // single-bill reads.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        /// <summary> 
        /// 查询单据单笔,合表:单据金额累计、货位
        /// </summary>
        /// <param name="InDataSet">传入的DataSet数据集参数</param>
        /// <param name="OutDataSet">返回的DataSet数据集参数,发生异常时Outdataset.tables["ExceptionTable"]中添加错误信息</param>
        /// <returns>false:发生异常;true:正确返回</returns>
        public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                bool flag;
                //获得传入的dataset中的InOperation，用于设置ReturnDataTableName信息 
                DataTable InOperationTable = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

                //设置数据库访问对象环境参数
                DataAccessParameter DAP = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DAS = DAP.Tables["DataAccessSub"];

                //查询单据主表
                string SqlStr = "SELECT * FROM Kf_V_BeginMain WHERE InOutMainID={InOutMainID}";
                DataTable QCTable = InDataSet.Tables["QueryCondition"];
                // Again the main query and result names are unchanged; across QueryOneOperation
                // and the three collect variants, only the sub-row source varies.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DataRow DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillMainDataTable";
                DAS.Rows.Add(DA_R);

                //查询单据子表
                SqlStr = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ";
                QCTable = InDataSet.Tables["QueryCondition"];
                // Sub rows come from Kf_Fn_GetInOutCollectMoney, filled with the same
                // QueryCondition ID as the main query.
                SqlStr = ReplaceSqlCommandText.RowReplace(SqlStr, InOperationTable, QCTable);
                DA_R = DAS.NewRow();
                DA_R["CommandText"] = SqlStr;
                DA_R["ReturnDataTableName"] = "BillSubDataTable";
                DAS.Rows.Add(DA_R);

                AccessSqlCommand TempSQLCmd = new AccessSqlCommand(DAP);
                flag = TempSQLCmd.Execute(out OutDataSet);
                if (flag)
                {
                    // Zero main rows gives false with the not-found message, even when Execute
                    // itself succeeded.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
    }
}
