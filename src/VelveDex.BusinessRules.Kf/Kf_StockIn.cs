/*
 * Builds and runs the SQL for stock-in bills. Each operation reads the connection string from the
 * first row of the caller's InOperation table and wraps it in a DataAccessParameter. It then
 * appends one DataAccessSub row per SQL statement and hands the whole batch to AccessSqlCommand in
 * a single Execute call. Brace placeholders are filled by ReplaceSqlCommandText before each
 * statement is queued, from either the QueryCondition table or a bill row. Insert, update and
 * delete set the ISTransactionOption flag first, while the query and check paths leave it alone.
 * Every operation returns true or false and reports errors through an OutDataSet that carries an
 * AddExceptionTable entry.
 */
using System; 
using System.Data; 
using VelveDex.BR.Common; 
using VelveDex.BR.BusinessRules; 
using VelveDex.DA; 

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// Has no fields, so calls share no state; each call builds its own DataAccessParameter and its
    /// own command list.
    /// </summary>
    public class Kf_StockIn
    {
        public Kf_StockIn()
        {
        }
        
        /// <summary>
        /// Kf_StockIn 数据条件查询操作
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,QueryCondition
        /// </param>
        /// <param name="OutDataSet">OutDataSet返回[BaseSetDataTable]</param>
        public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
        {
            // Any exception from here on falls to the catch below, such as a missing table or an
            // empty InOperation table, and that catch swaps in a fresh DataSet holding the
            // exception text.
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                // Rows[0] on an empty InOperation table throws IndexOutOfRangeException, so every
                // operation needs at least one row with a ConnectionString column.
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                //读取QueryCondition数据表的信息
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                // CreateQueryConditionString turns the QueryCondition table into extra WHERE text,
                // which is appended as raw text rather than through brace placeholders.
                string QueryConditionString=CreateQueryConditionString.Create(QueryConditionDT);
                // The base filter keeps only warehouses that Gy_Fn_GetUserWareHouse returns for
                // @UserCode; @UserCode is written as a SQL variable, not in the brace form used
                // elsewhere in this class.
                string CommandText="SELECT * FROM Kf_V_StockIn WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
                // An empty condition leaves only the warehouse filter. Otherwise it is joined with
                // AND, so a condition X = 1 gives "... WHERE WareHouseCode IN (...)  AND X = 1
                // ORDER BY InOutMainID,InOutSubID".
                if(QueryConditionString!="")
                {
                    CommandText+=" AND "+QueryConditionString;
                }
                // Sorting by main id, then sub id, keeps each bill's lines together and in line
                // order in the result.
                CommandText+=" ORDER BY InOutMainID,InOutSubID ";
                //替换SQL语句里的变量符{?}
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,null);

                //增加一条SQL命令
                DataRow DataAccessSubDR=DataAccessSubDT.NewRow();
                // RowReplace was given null in place of a condition table, unlike in the
                // single-bill queries, because the condition text is already inlined above.
                DataAccessSubDR["CommandText"]=CommandText;
                // This is the table name the caller looks for in OutDataSet; QueryOneOperation
                // relies on the same naming when it checks BillMainDataTable after Execute.
                DataAccessSubDR["ReturnDataTableName"]="BaseSetDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                // Execute must assign OutDataSet on both outcomes, so a false result is passed
                // straight through with whatever Execute put there.
                if(ASC.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                // The out parameter must be set on every path, so a new DataSet replaces anything
                // Execute may have produced, and the exception text goes into it with an empty
                // first argument.
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 打开一个要编辑的单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,QueryCondition
        /// </param>
        /// <param name="OutDataSet">OutDataSet返回[BillMainDataTable],[BillSubDataTable]</param>
        public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                // RowReplace fills {InOutMainID} with QueryConditionDT passed, so the caller's
                // QueryCondition table is expected to carry the bill id; the same id keys both the
                // main query and the line query.
                CommandText="SELECT * FROM Kf_V_StockInMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillMainDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                // The second command returns the bill's lines, sorted by InOutSubID, under
                // BillSubDataTable; both commands go out in one Execute call.
                CommandText="SELECT * FROM Kf_V_StockInSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillSubDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    // If Execute succeeds but finds no main row, the id matched nothing. The
                    // method then adds an exception table with a bill-not-found message and
                    // returns false even though the queries ran. If the table is missing, the null
                    // dereference is caught below and OutDataSet is replaced.
                    if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
                    {
                        new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 增加一个单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含8个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,
        /// BillMainDataTable(BillCode=1020),BillSubDataTable,
        /// ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet返回单据 Id 和单据 Code</param>
        public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                // Only the first DataAccessMain row gets the flag. Insert, update and delete each
                // set it to 1 before queuing statements; the query, check and abandon-check paths
                // do not.
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                //要提交到数据库访问的变量
                string CommandText;
                DataRow DataAccessSubDR;

                //得到为发生业务的时间
                DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
                // BillDate is read as text from the first bill row. It is used twice: for id and
                // code generation, and, quote-doubled, in the closing Gy_Sp_GetIdCode call.
                string BillDate=BillMainDataTable.Rows[0]["BillDate"].ToString();

                //执行单据Id号和Code生成的业务规则
                string BillCode="1020";
                // GetBillIdCode is the only source of the new bill id and code that the statements
                // below use.
                GetBillIdCode GBC=new GetBillIdCode();
                string BillIdString,BillCodeString;
                //如果需要事务推动成功,否则返回false.
                if(!GBC.ServerExecute(InOperationDT,BillCode,BillDate,"",false,out BillIdString,out BillCodeString,out OutDataSet))
                {
                    return false;
                }

                // The INSERT hard-codes InOutFlag 1, RedBlueFlag 0 and StartFlag 0. Braces written
                // with inner quotes, such as {'Remark'}, sit in text columns, and bare ones such
                // as {KjYear} sit in numeric columns, all filled from the main bill row.
                CommandText="INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES ({InOutMainID},{'InOutCode'},'"+BillCode+"',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},1,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                // The generated id and code are substituted before ColReplace runs, so they
                // override any InOutMainID or InOutCode in the bill row; for example, id 57 and
                // code X make the first two values 57,'X'.
                CommandText=CommandText.Replace("{InOutMainID}",BillIdString);
				CommandText=CommandText.Replace("{'InOutCode'}","'"+BillCodeString+"'");
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillMainDataTable.Rows[0]);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //取单据子表数据表,做成SQL命令
                DataTable BillSubDT=InDataSet.Tables["BillSubDataTable"];
                // Each line row gets its own INSERT; with zero line rows the batch still holds the
                // main INSERT, the action call and the id-code call.
                for(int i=0;i<BillSubDT.Rows.Count;i++)
                {
                    CommandText="INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    // Each line gets the generated main id in the same way, while InOutSubID and
                    // every other value is left for ColReplace to take from that line's row.
                    CommandText=CommandText.Replace("{InOutMainID}",BillIdString);
                    CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillSubDT.Rows[i]);
                    DataAccessSubDR=DataAccessSubDT.NewRow();
                    DataAccessSubDR["CommandText"]=CommandText;
                    DataAccessSubDT.Rows.Add(DataAccessSubDR);
                }

                // Action code 1 is queued after the main and line inserts in the same batch;
                // UpdateOperation ends with the same call.
                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},1";
                CommandText=CommandText.Replace("{InOutMainID}",BillIdString);
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillMainDataTable.Rows[0]);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //策划 Id Code SQL语句
                CommandText="Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                CommandText=CommandText.Replace("{'BillCode'}","'"+BillCode+"'");
                // Doubling single quotes keeps the date inside its SQL literal, so a date text of
                // a'b becomes 'a''b'.
                CommandText=CommandText.Replace("{'BillDate'}","'"+BillDate.Replace("'","''")+"'");
                CommandText=CommandText.Replace("{'ItemCode'}","''");
                CommandText=CommandText.Replace("{Option}","1");
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,null);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    try
                    {
                        // BillIdCode is added only after Execute succeeds; int.Parse turns the id
                        // string, for example 57, into the Int32 BillId column.
                        DataTable BillIdCodeDT=new DataTable("BillIdCode");
                        BillIdCodeDT.Columns.Add("BillId",Type.GetType("System.Int32"));
                        BillIdCodeDT.Columns.Add("BillCode",Type.GetType("System.String"));
                        DataRow BillIdCodeDR=BillIdCodeDT.NewRow();
                        BillIdCodeDR["BillId"]=int.Parse(BillIdString);
                        BillIdCodeDR["BillCode"]=BillCodeString;
                        BillIdCodeDT.Rows.Add(BillIdCodeDR);
                        OutDataSet.Tables.Add(BillIdCodeDT);
                    }
                    catch
                    {
                    }
                    // Any failure while building or adding BillIdCode is swallowed, so the method
                    // can return true without that table in OutDataSet.
                    return true;
                }else{
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 更新一个单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,
        /// BillMainDataTable,BillSubDataTable,
        /// ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet未返回任何表格</param>
        public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                // The main row supplies the existing InOutMainID and InOutCode through ColReplace,
                // so the bill keeps its id and code instead of drawing new ones as InsertOperation
                // does.
                DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
                // The batch first runs action 2, with two extra null arguments that
                // DeleteOperation's call omits. It then re-inserts the main and line rows under
                // the same InOutMainID and ends with action 1, as InsertOperation does.
                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},2,null,null";
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillMainDataTable.Rows[0]);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                // The column list and hard-coded flags match InsertOperation's, but the bill code
                // is the literal '1020' and every placeholder, including {InOutMainID} and
                // {'InOutCode'}, is left to ColReplace.
                CommandText="INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES ({InOutMainID},{'InOutCode'},'1020',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},1,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillMainDataTable.Rows[0]);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //取单据子表数据表,做成SQL命令
                DataTable BillSubDT=InDataSet.Tables["BillSubDataTable"];
                for(int i=0;i<BillSubDT.Rows.Count;i++)
                {
                    // {InOutMainID} is not replaced beforehand here, so ColReplace also takes that
                    // value from the line row, unlike in InsertOperation.
                    CommandText="INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillSubDT.Rows[i]);
                    DataAccessSubDR=DataAccessSubDT.NewRow();
                    DataAccessSubDR["CommandText"]=CommandText;
                    DataAccessSubDT.Rows.Add(DataAccessSubDR);
                }

                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},1";
                CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperationDT,BillMainDataTable.Rows[0]);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    return true;
                }else{
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 彻底删除一个单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,QueryCondition,
        /// ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet未返回任何表格</param>
        public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                // A single action-2 call keyed by the id in QueryCondition; the
                // ISTransactionOption flag is still set, even though only one statement is queued.
                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},2";
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    return true;
                }else{
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 审核单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,QueryCondition,
        /// ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet未返回任何表格</param>
        public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                // Action 3 also takes Checker and CheckDate from the QueryCondition table.
                // @HardwareValue is written as a SQL variable, not in brace form, and this path
                // leaves ISTransactionOption unset.
                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},3,{'Checker'},{'CheckDate'},@HardwareValue ";
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                // The check result is returned as Execute reports it; unlike the query methods,
                // there is no check that the bill exists.
                if(ASC.Execute(out OutDataSet))
                {
                    return true;
                }else{
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 弃审单据
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,QueryCondition,
        /// ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet未返回任何表格</param>
        public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                // Action 4 needs only the bill id from QueryCondition; unlike the check path, it
                // passes no checker, date or SQL variable.
                CommandText="Exec Kf_Sp_StockInAction {InOutMainID},4";
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    return true;
                }else{
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 按物料汇总
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,
        /// QueryCondition,ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet返回[BillMainDataTable],[BillSubDataTable]</param>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;
                //单据主表
                CommandText="SELECT * FROM Kf_V_StockInMain WHERE InOutMainID={InOutMainID}";
                // The main query is the same as QueryOneOperation's; only the source of the line
                // table differs.
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillMainDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //按条码单据子表物料汇总
                CommandText="SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
                // Kf_Fn_GetInOutCollectMaterial is called with the bill id inlined as its
                // argument, and its rows come back under BillSubDataTable in place of the raw
                // lines.
                QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillSubDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    // This is the same missing-bill check as in QueryOneOperation: an empty main
                    // result turns a successful Execute into false with a bill-not-found message.
                    if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
                    {
                        new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }

        /// <summary>
        /// 按数量汇总
        /// </summary>
        /// <param name="InDataSet">
        /// 包含以下几个内容的DataSet:
        /// InOperation,DataAccessMain,DataAccessSub,
        /// QueryCondition,ModuleOption,UserInformation,UserModulePower
        /// </param>
        /// <param name="OutDataSet">OutDataSet返回[BillMainDataTable],[BillSubDataTable]</param>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //读取InOperation数据表的信息
                DataTable InOperationDT=InDataSet.Tables["InOperation"];
                string ConnectionString=InOperationDT.Rows[0]["ConnectionString"].ToString();

                //建立数据库访问条形,并生成SQL命令集合
                DataAccessParameter DAP=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                //建立数据库访问的DA
                DataTable DataAccessSubDT=DAP.Tables["DataAccessSub"];

                string CommandText;
                DataRow DataAccessSubDR;

                //单据主表
                CommandText="SELECT * FROM Kf_V_StockInMain WHERE InOutMainID={InOutMainID}";
                // Works like QueryCollect1Operation, except that the lines come from
                // Kf_Fn_GetInOutCollectQuantity instead of the material summary function.
                DataTable QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillMainDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //按条码单据子表数量汇总
                CommandText="SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
                // The id placeholder is filled again from QueryCondition, so both commands refer
                // to the same bill.
                QueryConditionDT=InDataSet.Tables["QueryCondition"];
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationDT,QueryConditionDT);
                DataAccessSubDR=DataAccessSubDT.NewRow();
                DataAccessSubDR["CommandText"]=CommandText;
                DataAccessSubDR["ReturnDataTableName"]="BillSubDataTable";
                DataAccessSubDT.Rows.Add(DataAccessSubDR);

                //提交SQL命令.
                AccessSqlCommand ASC=new AccessSqlCommand(DAP);
                if(ASC.Execute(out OutDataSet))
                {
                    // An empty main result turns a successful run into false with the
                    // bill-not-found message, as in the other single-bill queries.
                    if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
                    {
                        new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch(System.Exception e)
            {
                OutDataSet=new DataSet();
                new AddExceptionTable(OutDataSet,"",e.ToString());
                return false;
            }
        }
    }
}
