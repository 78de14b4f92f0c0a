/*
 * Builds SQL text for "other in" transfer bills and queues each statement as a row in the
 * DataAccessSub table of a DataAccessParameter. The whole queue then runs in one
 * AccessSqlCommand.Execute call. Each method reads the connection string from InOperation, fills
 * brace placeholders through ReplaceSqlCommandText from InOperation plus QueryCondition or a bill
 * row, and executes. Reads return named tables such as BillMainDataTable and BillSubDataTable.
 * Check methods end with Kf_Sp_OtherInAction code 5 and abandon methods send code 6. No state is
 * kept between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using VelveDex.BR.Common;												// TABLE辅助操作类
using VelveDex.DA;														// 访问数据库类

namespace VelveDex.BusinessRules.Rp								
{
	/// <summary>
	/// Rp_OtherInTransfer
	/// </summary>
	public class Rp_OtherInTransfer
	{
        //查询符合条件的入库单
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The try covers every step, including reading row 0 of InOperation, so a missing
            // table or an empty row set ends in the catch below instead of reaching the caller.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read, and ConnectionString must be present
                // there; the same table is later handed to ReplaceSqlCommandText so its values can
                // fill the SQL text.
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                // Each command becomes a new DataAccessSub row and nothing runs until Execute, so
                // the order in which rows are added is the order the commands are submitted.
                DataRow newdataAccessSub;

                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // CreateQueryConditionString turns the caller's QueryCondition rows into one
                // predicate; an empty string means no extra filter and the warehouse restriction
                // stays the only condition.
                string WhereCondition = CreateQueryConditionString.Create(QueryCondition);
                if (WhereCondition != "")
                {
                    // Example: if Create returns "X = 1", the text becomes "... FROM
                    // dbo.Gy_Fn_GetUserWareHouse(@UserCode))  AND X = 1" before the ORDER BY is
                    // appended, so the returned predicate must be a plain condition without its
                    // own ORDER BY.
                    CommandText1 = CommandText1 + " AND " + WhereCondition;
                }
                //排序
                CommandText1 += " ORDER BY InOutMainID,InOutSubID ";
                //替换语句中系统运行上下文环境
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, null);

                // RowReplace above received null in place of QueryCondition, so only InOperation
                // values are substituted; the single command row names its result
                // BaseSetDataTable, which is where callers find the list in OutDataSet.
                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BaseSetDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                // Execute must assign OutDataSet as an out parameter; on false that data set is
                // passed back as it is, with no message added here.
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // The out parameter has to be assigned on every path, so a fresh empty DataSet is
                // created before AddExceptionTable attaches ex.ToString(), which includes the
                // stack trace; the constructed helper object is not used afterwards.
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //查询单据中的一个出库单
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads one bill: its main record and its lines, with the InOutMainID placeholder in
            // both statements filled from QueryCondition and InOperation.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // The main and the line statement are resolved against the same QueryCondition
                // table, so both select the same InOutMainID.
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) ";

                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                // Two rows are queued, main first, and each names its result table, so a
                // successful Execute is expected to give OutDataSet both BillMainDataTable and
                // BillSubDataTable.
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // A missing bill is not an exception: Execute succeeded but returned zero
                        // main rows, so a message saying the bill does not exist and may have been
                        // deleted by another user is added and false is returned, with the
                        // returned tables left in place.
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    // Only the main table is checked; a bill with a main row but no lines still
                    // returns true.
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //Operation操作中所必需的
        //审核
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Checking writes several statements, so everything from the main update to the stored
            // procedure call is queued first and submitted in one Execute call.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // ISTransactionOption is set on the first DataAccessMain row before any command
                // row is added; the query and abandon methods leave this flag as
                // DataAccessParameter created it.
                clsDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1;
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                
                // Rows[0] of BillMainDataTable supplies AccountmanCode, Remark and InOutMainID;
                // only that first row is used, and if the table has no rows the indexer throws and
                // the catch turns it into a false result.
                CommandText1 = "UPDATE Gy_InOutMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";

                // 替换SQL语句中的关键动态字段
                CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillMainDataTable.Rows[0]);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                // Update rows carry no ReturnDataTableName, unlike the read methods, since they
                // produce no table for the caller.
                DataAccessSub.Rows.Add(newdataAccessSub);
                //======修改子表
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                //获取小数点位数
                string DecimalDigits = "4";
                // Money precision defaults to 4 digits and is only overridden when the caller
                // sends a Gy_Information table that has both ItemCode and ItemValue columns.
                if (InDataSet.Tables.Contains("Gy_Information") == true)
                {
                    // The loop runs over a Copy() of the table, so the caller's Gy_Information
                    // table is only read.
                    DataTable Gy_InformationTable = InDataSet.Tables["Gy_Information"].Copy();
                    if (Gy_InformationTable.Columns.Contains("ItemCode") == true && Gy_InformationTable.Columns.Contains("ItemValue") == true)
                    {
                        foreach (DataRow nrow in Gy_InformationTable.Rows)
                        {
                            // The first row whose trimmed ItemCode is Gy_MoneyDecimalDigits
                            // decides; later rows with the same code are never reached because of
                            // the break.
                            if (nrow["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits")
                            {
                                int nDigits;
                                // Example: ItemValue " 2 " trims and parses to 2, giving
                                // Round(..., 2) below; "two" fails TryParse, DecimalDigits stays
                                // "4", and the loop still stops at this row.
                                if (int.TryParse(nrow["ItemValue"].ToString().Trim(), out nDigits))
                                {
                                    DecimalDigits = nDigits.ToString();
                                }
                                break;
                            }
                        }
                    }
                }
                // One UPDATE is queued per BillSubDataTable row; with zero rows only the main
                // update and the procedure call are sent.
                for (int nIndex = 0; nIndex < BillSubDataTable.Rows.Count; nIndex++)
                {
                    // Precision is concatenated into the text, not a placeholder. Example:
                    // FactPrice 1.2345 and InQuantity 3 give 3.7035, stored as 3.70 with "2".
                    // Matching joins Gy_Material on MaterialCode, so every line of the bill with
                    // that material gets the same price, and duplicate MaterialCode rows rewrite
                    // the same lines, the last one winning.
                    CommandText1 = "UPDATE Gy_InOutSub SET InMoney=Round({FactPrice} * A.InQuantity," + DecimalDigits + "), FactPrice={FactPrice} FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ";

                    // 替换SQL语句中的关键动态字段
                    CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillSubDataTable.Rows[nIndex]);

                    // Each line row is passed to ColReplace above, so FactPrice and MaterialCode
                    // come from that line while InOperation supplies the rest.
                    newdataAccessSub = DataAccessSub.NewRow();
                    newdataAccessSub["CommandText"] = CommandText1;
                    DataAccessSub.Rows.Add(newdataAccessSub);
                }

                // 固定直接查询的SQL语句
                CommandText1 = "Exec Kf_Sp_OtherInAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";

                // 替换SQL语句中的关键动态字段
                CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillMainDataTable.Rows[0]);

                // The procedure call is queued last, after the main and line updates, with the
                // bill id, action code 5, and CWChecker and CWCheckDate from the first main row.
                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                // The batch result from AccessSqlCommand is returned unchanged; no message is
                // added here on false.
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //弃审
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Abandoning a check sends one statement, Kf_Sp_OtherInAction with action code 6 and
            // only the bill id; no transaction flag is set and no result table name is given.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                // 固定直接查询的SQL语句
                string CommandText1 = "Exec Kf_Sp_OtherInAction {InOutMainID},6";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                // Here InOutMainID is resolved against QueryCondition, while the check methods
                // take it from BillMainDataTable, so callers supply the bill id in a different
                // table for each.
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                // Execute's result is returned unchanged.
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        //DetailOperation操作中所必需的
        //查询单据中的一个出库单
        public bool DetailQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same main-record read as QueryOneOperation, but lines come from the
            // Rp_V_OtherInTransferSub view instead of Kf_Fn_GetInOutSumSub.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM Rp_V_OtherInTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";

                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                // Lines are queued after the main record; ORDER BY InOutSubID keeps
                // BillSubDataTable in line-id order.
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // Not-found handling matches the other single-bill reads: false with a
                        // message, even though Execute succeeded.
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //Operation操作中所必需的
        //审核
        public bool DetailCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Differs from CheckOperation only in how lines are written: each line is matched by
            // InOutSubID and keeps the InMoney given in its row, with no rounding and no
            // Gy_Information lookup.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // Same transaction flag as CheckOperation, set before any command row is added.
                clsDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1;
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];

                // Same main update as CheckOperation, taken from the first BillMainDataTable row.
                CommandText1 = "UPDATE Gy_InOutMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";

                // 替换SQL语句中的关键动态字段
                CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillMainDataTable.Rows[0]);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                DataAccessSub.Rows.Add(newdataAccessSub);
                //======修改子表
                DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];

                // Example: three rows with InOutSubID 11, 12 and 13 queue three UPDATEs, each
                // touching only its own line, before the procedure call.
                for (int nIndex = 0; nIndex < BillSubDataTable.Rows.Count; nIndex++)
                {
                    // InMoney, FactPrice, RemarkSub and InOutSubID come from the current row;
                    // InMoney is written as sent, not derived from FactPrice and quantity.
                    CommandText1 = "UPDATE Gy_InOutSub SET InMoney={InMoney}, FactPrice={FactPrice}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ";

                    // 替换SQL语句中的关键动态字段
                    CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillSubDataTable.Rows[nIndex]);

                    newdataAccessSub = DataAccessSub.NewRow();
                    newdataAccessSub["CommandText"] = CommandText1;
                    DataAccessSub.Rows.Add(newdataAccessSub);
                }

                // 固定直接查询的SQL语句
                CommandText1 = "Exec Kf_Sp_OtherInAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";

                // 替换SQL语句中的关键动态字段
                CommandText1 = ReplaceSqlCommandText.ColReplace(CommandText1, table1, BillMainDataTable.Rows[0]);

                // The code-5 procedure call is queued last, as in CheckOperation.
                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //弃审
        public bool DetailAbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same as AbandonCheckOperation: one code-6 call with the bill id resolved from
            // QueryCondition.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                // 固定直接查询的SQL语句
                string CommandText1 = "Exec Kf_Sp_OtherInAction {InOutMainID},6";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        //QueryCollect1Operation操作中所必需的
        //物资
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // QueryCollect1, 2 and 3 share the main-record read and the not-found check; they
            // differ only in the table-valued function that fills BillSubDataTable.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";

                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                // Lines come from Kf_Fn_GetInOutCollectMaterial, called with the bill id.
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // Zero main rows give false with the not-found message, as in the other
                        // single-bill reads.
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //QueryCollect2Operation操作中所必需的
        //单位
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same shape as QueryCollect1Operation, but lines come from
            // Kf_Fn_GetInOutCollectQuantity.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
  
                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
        //QueryCollect3Operation操作中所必需的
        //计价单位
        public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Same shape as QueryCollect1Operation, but lines come from
            // Kf_Fn_GetInOutCollectMoney.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ";

                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        //ReportQueryOneOperation操作中所必需的
        //查询单据中的一个出库单
        public bool ReportQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The main record comes from Rp_V_OtherInTransferQueryMain, not
            // Rp_V_OtherInTransferMain; lines use the same ordered view query as
            // DetailQueryOneOperation.
            try
            {
                // 得到当前系统操作的连接字段串
                DataTable table1 = InDataSet.Tables["InOperation"];
                string ConnectionString = table1.Rows[0]["ConnectionString"].ToString();
                // 定义类变量
                DataAccessParameter clsDataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // 构造查询命令
                DataTable DataAccessSub = clsDataAccessParameter.Tables["DataAccessSub"];
                DataRow newdataAccessSub;

                //====主表 BillMainDataTable
                // 固定直接查询的SQL语句
                string CommandText1 = "SELECT * FROM Rp_V_OtherInTransferQueryMain WHERE InOutMainID={InOutMainID}";

                // 动态的条件SQL语句部分
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                //====子表 BillSubDataTable
                // 固定直接查询的SQL语句
                CommandText1 = "SELECT * FROM Rp_V_OtherInTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";

                // 动态的条件SQL语句部分
                QueryCondition = InDataSet.Tables["QueryCondition"];
                CommandText1 = ReplaceSqlCommandText.RowReplace(CommandText1, table1, QueryCondition);

                newdataAccessSub = DataAccessSub.NewRow();
                newdataAccessSub["CommandText"] = CommandText1;
                newdataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSub.Rows.Add(newdataAccessSub);

                // 执行数据库操作
                AccessSqlCommand clsAccessSqlCommand1 = new AccessSqlCommand(clsDataAccessParameter);
                // A successful Execute with zero main rows still ends in false below.
                if (clsAccessSqlCommand1.Execute(out OutDataSet) == true)
                {
                    //如果返回的是0行数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Exceptions end as in every other method: a new DataSet with the exception text
                // and a false result.
                OutDataSet = new DataSet();
                AddExceptionTable clsAddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }
    }
}
