// **********************************************
// 系 统：生产管理系统
// 子 系 统：材料库管理系统
// 程 序 名：VelveDex.BusinessRules.Rp.Rp_MoveTransfer
// 程序说明：材料调拨凭证程序
// **********************************************
namespace VelveDex.BusinessRules.Rp
{
    //Rp_MoveTransfer业务规则类
    public class Rp_MoveTransfer
    {
        //构造函数
        public Rp_MoveTransfer()
        {
        }

        #region 条件查询业务方法 函数名：ConditionQueryOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,Sys_SQL] 传出参数：OutDataSet DataSet数据集[BaseSetDataTable]
        /// <summary>
        /// 条件查询业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool ConditionQueryOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            // Everything runs inside one try, so a missing InOperation table, an empty InOperation
            // table or a missing column all end in the catch below. The caller then gets false and
            // an exception table instead of an exception.
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                string StrCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read. It must exist and carry a
                // ConnectionString column, otherwise Rows[0] throws and the catch returns false.
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                // The DataAccessParameter built from the connection string and InOperation exposes
                // a DataAccessSub table. Each statement to run is added to it as a row, and
                // AccessSqlCommand later executes whatever rows it holds.
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //将传入参数InDataSet中QueryCondition对象的查询条件生成字符串
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // Create turns the QueryCondition rows into one SQL fragment. An empty result
                // means no extra filter, and the check below relies on that.
                StrCondition = VelveDex.BR.Common.CreateQueryConditionString.Create(TableQueryCondition);
                
                //设定SQL语句（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransfer WHERE WareHouseOutCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // " AND " is appended only for a non-empty fragment, which keeps the WHERE clause
                // valid when nothing was selected. For example, a fragment "MoveCode LIKE 'A%'"
                // yields "...(@UserCode)) AND MoveCode LIKE 'A%' ORDER BY MoveMainID,MoveSubID".
                if (StrCondition != "")
                {
                    StrCommandText = StrCommandText + " AND " + StrCondition;
                }
                // ORDER BY is appended after the optional condition, because text added after it
                // would break the statement. Sorting by MoveMainID then MoveSubID keeps each
                // bill's lines together and in line order.
                StrCommandText = StrCommandText + " ORDER BY MoveMainID,MoveSubID ";

                //将InDataSet->[InOperation]的[RowValue]中值替换StrCommandText参数
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, null);

                //新增数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                // The row carries both the SQL and the name its result comes back under, so
                // callers find this result in OutDataSet as BaseSetDataTable.
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BaseSetDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // As an out parameter, OutDataSet is assigned by Execute whether it returns true
                // or false. On false the caller receives whatever the data layer put there, and no
                // message is added here.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BaseSetDataTable数据
                    return true;
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // A new DataSet replaces anything Execute may have assigned. After an exception
                // the caller sees only the exception table holding e.ToString(), never partial
                // query results.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 查询单条记录业务方法 函数名：QueryOneOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  查询单条记录业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool QueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                // As in every method here, the connection string comes only from the first
                // InOperation row, and the whole InOperation table is also handed to
                // DataAccessParameter.
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，查询主表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferMain WHERE MoveMainID={MoveMainID}";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // QueryCondition is passed here, whereas the condition query passes null, so
                // {MoveMainID} is filled from the caller's QueryCondition. The same value fills
                // both the main and the sub query, so both result tables describe the same bill.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增主表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                // The main row is added before the sub row, and each gets its own
                // ReturnDataTableName, so the caller reads BillMainDataTable and BillSubDataTable
                // by name.
                RowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，查询子表（改动部分！！！）
                StrCommandText = "SELECT * FROM dbo.Kf_Fn_GetMoveSumSub({MoveMainID}) ";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // Sub lines here come from the Kf_Fn_GetMoveSumSub table function, not the
                // Rp_V_MoveTransferSub view that DetailQueryOneOperation reads, and no ORDER BY is
                // added.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增子表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // If Execute succeeds but OutDataSet has no BillMainDataTable, reading its Rows
                // throws. The catch then replaces the result with an exception table.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BillMainDataTable,BillSubDataTable数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // A successful run with no main row counts as failure. The message (the
                        // bill does not exist and may have been deleted by another user) is added
                        // to the returned set, and the sub table stays in it.
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // Any exception, including one from the empty-bill check above, discards the
                // executed result in favour of a new set holding only the exception text.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 审核业务方法 函数名：CheckOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  审核业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool CheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            // A single batch is built in a fixed order and sent to one Execute call. The order is
            // the main-table update, then one sub-table update per BillSubDataTable row, then
            // Kf_Sp_MoveAction with the code 5.
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet->[InOperation]传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //修改占用常量
                DataAccessParameterObj.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                // Just above, ISTransactionOption in the first DataAccessMain row is set to 1, as
                // in DetailCheckOperation. The query and abandon methods leave it as
                // DataAccessParameter set it.
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，更新主表（改动部分！！！）
                StrCommandText = "UPDATE Kf_MoveMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE MoveMainID={MoveMainID} ";

                // BillMainDataTable must hold at least one row. Only Rows[0] is used, here and
                // again for the Kf_Sp_MoveAction call, so further rows are ignored.
                System.Data.DataTable TableBillMainDataTable = InDataSet.Tables["BillMainDataTable"];

                // ColReplace receives the first main row, so AccountmanCode, Remark and MoveMainID
                // are taken from that row rather than from QueryCondition.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillMainDataTable.Rows[0]);

                //新增主表信息数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                // Update rows get no ReturnDataTableName, unlike the rows the query methods add.
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，更新子表（改动部分！！！）
                
                //读取GY_Information表的Gy_MoneyDecimalDigits内容并赋值给Decimal_Place,Decimal_Place为金额小数点需要保留的位数
                System.Data.DataTable DataTableGyInformation;
                // The precision starts as "4" and changes only if a Gy_MoneyDecimalDigits entry is
                // found below.
                string Decimal_Place = "4"; //默认设置为4位

                // Gy_Information is optional in the input. If it is missing, or lacks an ItemCode
                // or ItemValue column, the default of 4 stands.
                if (InDataSet.Tables.Contains("Gy_Information")) //判断数据集是否包含Gy_Information
                {
                    // The loop reads a copy, so the caller's Gy_Information table is not modified.
                    DataTableGyInformation = InDataSet.Tables["Gy_Information"].Copy();

                    if (DataTableGyInformation.Columns.Contains("ItemCode") && DataTableGyInformation.Columns.Contains("ItemValue"))  //判断数据集里是否存在ItemCode列和ItemValue列
                    {
                        // Rows are scanned in table order, and the first match ends the scan. With
                        // duplicate Gy_MoneyDecimalDigits rows, only the first one counts.
                        foreach (System.Data.DataRow GyInformationRowObj in DataTableGyInformation.Rows)  //循环数据集的每一行
                        {
                            // ItemCode is trimmed before the comparison, so "
                            // Gy_MoneyDecimalDigits " with padding still matches.
                            if (GyInformationRowObj["ItemCode"].ToString().Trim() == "Gy_MoneyDecimalDigits") //判断ItemCode列是否等于Gy_MoneyDecimalDigits，是则将ItemValue的列值赋给Decimal_Place
                            {
                                // The value is trimmed too, so an ItemValue of " 2 " becomes "2".
                                Decimal_Place = GyInformationRowObj["ItemValue"].ToString().Trim();
                                break;
                            }
                        }
                    }

                }

                //小数位数只允许为整数，否则使用默认值
                int DecimalDigits;
                // The text is parsed as an int because it is concatenated directly into the UPDATE
                // below. "2" gives 2, while "2.5" or "two" fail to parse and fall back to 4.
                if (!int.TryParse(Decimal_Place, out DecimalDigits))
                {
                    DecimalDigits = 4;
                }
                // Rewriting Decimal_Place from the parsed int means only an integer's digits, and
                // possibly a minus sign, reach the SQL. For example, "2" produces Round(...,2) and
                // "-1" produces Round(...,-1).
                Decimal_Place = DecimalDigits.ToString();

                System.Data.DataTable TableBillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                // One UPDATE is queued per BillSubDataTable row. With zero rows, the batch holds
                // only the main update and the action call.
                for (int RowNumber = 0; RowNumber < TableBillSubDataTable.Rows.Count; RowNumber++)
                {
                    //新增子表信息数据行
                    StrCommandText = "UPDATE Kf_MoveSub SET FMoney=Round({Price} * A.Quantity," +Decimal_Place + "), Price={Price} "
                                    +  "FROM Kf_MoveSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode "
                                    +  "WHERE A.MoveMainID={MoveMainID} AND B.MaterialCode = {'MaterialCode'} ";

                    // Lines are matched by MaterialCode through Gy_Material, not by MoveSubID, so
                    // every line of the bill with that material receives this row's Price. FMoney
                    // is recomputed from each line's own Quantity: Price 1.5 with Quantity 3 and 4
                    // digits gives Round(4.5,4) = 4.5. Two input rows with the same material queue
                    // two statements that target the same lines.
                    StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillSubDataTable.Rows[RowNumber]);

                    //新增数据行
                    RowDataAccessSub = TableDataAccessSub.NewRow();
                    RowDataAccessSub["CommandText"] = StrCommandText;
                    TableDataAccessSub.Rows.Add(RowDataAccessSub);
                }

                
                // Kf_Sp_MoveAction gets the bill id, the code 5, and CWChecker and CWCheckDate
                // from the first main row. It is added after every update, so it is the last row
                // in the batch. The abandon methods call the same procedure with 6 and no further
                // arguments.
                StrCommandText = "Exec Kf_Sp_MoveAction {MoveMainID},5,{'CWChecker'},{'CWCheckDate'}";

                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillMainDataTable.Rows[0]);

                // Like the update rows, this row has no ReturnDataTableName.
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // The whole batch goes to one Execute call, and true is returned without
                // inspecting OutDataSet. The single-record queries, by contrast, also reject an
                // empty main table.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    return true;
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 弃审业务方法 函数名：AbandonCheckOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,Sys_SQL] 传出参数：OutDataSet DataSet数据集[BaseSetDataTable]
        /// <summary>
        /// 弃审业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool AbandonCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet->[InOperation]传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                // Only one statement is queued, and ISTransactionOption is not changed here,
                // unlike in the two check methods.
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句（改动部分！！！）
                StrCommandText = "Exec Kf_Sp_MoveAction {MoveMainID},6";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // {MoveMainID} is filled from QueryCondition, not from BillMainDataTable as in the
                // check methods, so the caller only needs to supply the bill id. No
                // ReturnDataTableName is set on this row.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // True only means Execute reported success; no result table is examined.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    return true;
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 查询单条记录（带检查状态）业务方法 函数名：DetailQueryOneOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  查询单条记录（带检查状态）业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool DetailQueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，查询主表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferMain WHERE MoveMainID={MoveMainID}";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // The main query and the empty-bill check match QueryOneOperation. Only the source
                // of the sub lines differs.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增主表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，查询子表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferSub WHERE MoveMainID={MoveMainID} ORDER BY MoveSubID ";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // Sub lines come from the Rp_V_MoveTransferSub view filtered by the same
                // MoveMainID and are ordered by MoveSubID, so BillSubDataTable rows arrive in line
                // order.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增子表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BillMainDataTable,BillSubDataTable数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // The same empty-main-table rule applies: the message is added to the
                        // executed result and false is returned.
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // As elsewhere, an exception leaves the caller with only a new set holding the
                // exception text.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 审核（带检查状态）业务方法 函数名：DetailCheckOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  审核（带检查状态）业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool DetailCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            // The batch has the same order as in CheckOperation: main update, one update per sub
            // row, then Kf_Sp_MoveAction with 5. The Gy_Information precision lookup is not done
            // here.
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet->[InOperation]传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //修改占用常量
                DataAccessParameterObj.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                // ISTransactionOption was set to 1 just above, the same as in CheckOperation.
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，更新主表（改动部分！！！）
                StrCommandText = "UPDATE Kf_MoveMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE MoveMainID={MoveMainID} ";

                System.Data.DataTable TableBillMainDataTable = InDataSet.Tables["BillMainDataTable"];

                // AccountmanCode, Remark and MoveMainID for the main update come from the first
                // BillMainDataTable row; further rows are ignored.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillMainDataTable.Rows[0]);

                //新增主表信息数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                System.Data.DataTable TableBillSubDataTable = InDataSet.Tables["BillSubDataTable"];
                // Each sub row is matched by MoveMainID and MoveSubID, so each update touches only
                // the line it names. FMoney, Price and RemarkSub are written as supplied, with no
                // rounding or recomputation from Quantity.
                for (int RowNumber = 0; RowNumber < TableBillSubDataTable.Rows.Count; RowNumber++)
                {
                    //设置SQL语句，更新子表（改动部分！！！）
                    StrCommandText = "UPDATE Kf_MoveSub SET FMoney={FMoney}, Price={Price}, RemarkSub={'RemarkSub'} WHERE MoveMainID={MoveMainID} AND MoveSubID={MoveSubID} ";

                    // The placeholders are filled from the sub row itself, so each
                    // BillSubDataTable row needs its own MoveMainID and MoveSubID columns, not
                    // just the main row.
                    StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillSubDataTable.Rows[RowNumber]);

                    //新增数据行
                    RowDataAccessSub = TableDataAccessSub.NewRow();
                    RowDataAccessSub["CommandText"] = StrCommandText;
                    TableDataAccessSub.Rows.Add(RowDataAccessSub);
                }


                // This is the same action call as in CheckOperation, filled from the first main
                // row and queued after every line update.
                StrCommandText = "Exec Kf_Sp_MoveAction {MoveMainID},5,{'CWChecker'},{'CWCheckDate'}";

                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(StrCommandText, TableInOperation, TableBillMainDataTable.Rows[0]);

                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // True is returned on a successful Execute without reading any result table.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    return true;
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // On an exception the batch result is replaced by a new set holding only the
                // exception text.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 弃审（带检查状态）业务方法 函数名：DetailAbandonCheckOperation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,Sys_SQL] 传出参数：OutDataSet DataSet数据集[BaseSetDataTable]
        /// <summary>
        /// 弃审（带检查状态）业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool DetailAbandonCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet->[InOperation]传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句（改动部分！！！）
                StrCommandText = "Exec Kf_Sp_MoveAction {MoveMainID},6";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // This matches AbandonCheckOperation: one Kf_Sp_MoveAction call with 6, using the
                // MoveMainID taken from QueryCondition.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                // Success here means only that Execute returned true.
                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    return true;
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 调拨汇总1查询单条记录业务方法 函数名：QueryCollect1Operation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  调拨汇总1查询单条记录业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool QueryCollect1Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，查询主表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferMain WHERE MoveMainID={MoveMainID}";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // The three collect queries share the main query and empty-bill check of
                // QueryOneOperation. They differ only in the table function that fills
                // BillSubDataTable.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增主表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，查询子表（改动部分！！！）
                StrCommandText = "SELECT * FROM  dbo.Kf_Fn_GetMoveCollectMaterial({MoveMainID}) ";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // In this variant the sub lines come from Kf_Fn_GetMoveCollectMaterial, called
                // with the same MoveMainID as the main query.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增子表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BillMainDataTable,BillSubDataTable数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // A missing bill yields false plus the message, while whatever the collect
                        // function returned stays in OutDataSet.
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // The exception path discards both result tables and returns only the exception
                // table.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion
        #region 调拨汇总2查询单条记录业务方法 函数名：QueryCollect2Operation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  调拨汇总2查询单条记录业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool QueryCollect2Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，查询主表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferMain WHERE MoveMainID={MoveMainID}";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增主表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，查询子表（改动部分！！！）
                StrCommandText = "SELECT * FROM dbo.Kf_Fn_GetMoveCollectQuantity({MoveMainID}) ";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // In this variant the sub lines come from Kf_Fn_GetMoveCollectQuantity. The main
                // query, ordering of rows and result names are unchanged.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增子表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BillMainDataTable,BillSubDataTable数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // As in the other collect queries, an empty BillMainDataTable turns a
                        // successful execution into false.
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // Exceptions are reported the same way as in the other methods.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion

        #region 调拨汇总3查询单条记录业务方法 函数名：QueryCollect3Operation() 传入参数：InDataSet DataSet数据集[InOperation,QueryCondition,BillMainDataTable,BillSubDataTable] 传出参数：OutDataSet DataSet数据集[BillMainDataTable,BillSubDataTable]
        /// <summary>
        ///  调拨汇总3查询单条记录业务方法
        /// </summary>
        /// <param name="InDataSet"> </param>
        /// <param name="OutDataSet"> </param>
        /// <returns></returns>
        public bool QueryCollect3Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                //声明变量
                System.Data.DataTable TableInOperation;
                string ConnectionString;
                System.Data.DataTable TableDataAccessSub;
                string StrCommandText;
                System.Data.DataTable TableQueryCondition;
                System.Data.DataRow RowDataAccessSub;

                //获取InDataSet传递进来的数据
                TableInOperation = InDataSet.Tables["InOperation"];
                ConnectionString = TableInOperation.Rows[0]["ConnectionString"].ToString();

                //获取数据连接参数
                VelveDex.BR.Common.DataAccessParameter DataAccessParameterObj = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                TableDataAccessSub = DataAccessParameterObj.Tables["DataAccessSub"];

                //设置SQL语句，查询主表（改动部分！！！）
                StrCommandText = "SELECT * FROM Rp_V_MoveTransferMain WHERE MoveMainID={MoveMainID}";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增主表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillMainDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //设置SQL语句，查询子表（改动部分！！！）
                StrCommandText = "SELECT * FROM dbo.Kf_Fn_GetMoveCollectMoney({MoveMainID}) ";

                //将InDataSet->[QueryCondition]的[RowValue]中值替换StrCommandText参数
                TableQueryCondition = InDataSet.Tables["QueryCondition"];
                // In this variant the sub lines come from Kf_Fn_GetMoveCollectMoney, filled with
                // the same MoveMainID placeholder.
                StrCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(StrCommandText, TableInOperation, TableQueryCondition);

                //新增子表数据行
                RowDataAccessSub = TableDataAccessSub.NewRow();
                RowDataAccessSub["CommandText"] = StrCommandText;
                RowDataAccessSub["ReturnDataTableName"] = "BillSubDataTable";
                TableDataAccessSub.Rows.Add(RowDataAccessSub);

                //执行SQL语句
                VelveDex.DA.AccessSqlCommand SqlcmdObj = new VelveDex.DA.AccessSqlCommand(DataAccessParameterObj);

                if (SqlcmdObj.Execute(out OutDataSet))
                {
                    //返回数据表BillMainDataTable,BillSubDataTable数据
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        // An empty main result gives false and the not-found message, even though
                        // both statements ran.
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                //出错时返回false
                return false;
            }
            catch (System.Exception e)
            {
                // As in every method, the catch guarantees OutDataSet is never left unassigned and
                // always carries the exception text when one occurred.
                OutDataSet = new System.Data.DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        #endregion
    }
}
