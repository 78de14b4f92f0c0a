/*
 * Handles payment settlement bills: it lists and loads rows from the Rp_V_Payment view, and
 * inserts, updates, deletes, checks and un-checks bills through the Rp_Sp_PaymentAction procedure.
 * Every method follows the same pattern. It reads the connection string from the first InOperation
 * row and builds a DataAccessParameter set. It appends one DataAccessSub row per SQL statement, in
 * the order they are meant to run, then hands the set to AccessSqlCommand, whose Execute result is
 * returned. Placeholders such as {CloseBillID} or {'Remark'} are filled by ReplaceSqlCommandText
 * from InOperation and a condition or bill row. No state is kept between calls.
 */
using System;
using System.IO;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 应付结算单.Rp_Payment 的摘要说明。
	/// </summary>
	public class Rp_Payment
	{
		/// <summary>
		/// Holds no fields, so one instance can serve any number of calls; each method builds its
		/// own data-access set.
		/// </summary>
		public Rp_Payment()
		{
		}

        /// <summary>
        /// 条件查询 Rp_V_Payment 业务逻辑函数( 成功返回 true )
        /// </summary>
        /// <param name="InDataSet">数据集（包含前台发送查询条件）</param>
        /// <param name="OutDataSet">查询结果</param>
        public bool ConditionQueryOperation( DataSet InDataSet , out DataSet OutDataSet )
        {
	        // The catch below also assigns OutDataSet, because an out parameter must be set on
	        // every path, including failures.
	        try
	        {
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                // Requires InOperation to hold at least one row. An empty table throws here and
                // comes back as false with an exception table.
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();


                // The same InOperation table is passed on so that the data layer and later
                // placeholder replacement see the caller's context values.
                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);
                DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];

                DataTable myBRQConditionTable = InDataSet.Tables["QueryCondition"];

                // An empty string means the caller gave no usable conditions, and the query then
                // returns the whole view.
                string strCondition = CreateQueryConditionString.Create(myBRQConditionTable);


                string myBRSqlString = "SELECT * FROM Rp_V_Payment ";
                if (strCondition != "")
                {
                    // With a condition X, the text becomes "SELECT * FROM Rp_V_Payment  WHERE X
                    // ORDER BY CloseBillID ", so results always come back sorted by bill ID.
                    myBRSqlString = myBRSqlString + " WHERE " + strCondition; 

                }
                myBRSqlString = myBRSqlString + " ORDER BY CloseBillID ";
                OutDataSet = new DataSet();
                // Only InOperation is offered here, so any {…} placeholders the condition builder
                // left in the text are filled from the caller's context row.
                myBRSqlString = ReplaceSqlCommandText.RowReplace(myBRSqlString,myBRTable_In);
                //------------------------------------------------------------
                DataRow myBRTableRow =  myBRTable.NewRow();

                // Each DataAccessSub row is one statement. Here there is a single SELECT, so
                // OutDataSet ends up with one result table.
                myBRTableRow["CommandText"]= myBRSqlString;
                // The result table in OutDataSet is named after this value, so callers look for
                // "ReturnTable".
                myBRTableRow["ReturnDataTableName"]="ReturnTable";

         
                myBRTable.Rows.Add(myBRTableRow);
						
                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                // The true/false result of Execute is passed straight through; on false,
                // OutDataSet holds whatever Execute produced.
                if (myAccess.Execute(out OutDataSet))
                {
                    return(true);
                }
                else
                {
                    return(false);
                }

			}
			catch(Exception ex)
			{
                // Replaces any partial result with a new set that holds only the exception text,
                // so a false return always carries a readable error.
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
        }


        /// <summary>
        /// 单一查询 单据 业务逻辑函数( 成功返回 true )
        /// </summary>
        /// <param name="InDataSet">数据集（包含前台发送查询条件）</param>
        /// <param name="OutDataSet">查询结果</param>
        /// <returns>true / false</returns>
        public bool QueryOneOperation( DataSet InDataSet , out DataSet OutDataSet )
        {
	        try
	        {
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);
                DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];

                // {CloseBillID} is filled from the QueryCondition table by RowReplace below, so
                // the caller must supply a CloseBillID value there.
                string myBRSqlString = "SELECT * FROM Rp_V_Payment WHERE CloseBillID={CloseBillID}";
                DataTable myBRQConditionTable = InDataSet.Tables["QueryCondition"];
                myBRSqlString = ReplaceSqlCommandText.RowReplace(myBRSqlString, myBRTable_In, myBRQConditionTable);
			    //-------------------------------------------
			    DataRow myBRTableRow =  myBRTable.NewRow();

                myBRTableRow["CommandText"]= myBRSqlString;
                // This name must match the lookup in the emptiness check below; both use
                // "BillMainDataTable".
                myBRTableRow["ReturnDataTableName"]="BillMainDataTable";
                OutDataSet = new DataSet();

			    myBRTable.Rows.Add(myBRTableRow);

                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                if (myAccess.Execute(out OutDataSet) == true)
                {
                    // A successful query that finds no rows is still reported as false, with a
                    // message telling the user the bill does not exist and may have been deleted
                    // by another user.
                    if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
                    {
                        new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！"); ;
                        return(false);
                    }
                    return(true);
                }
                // Reached only when Execute itself fails; its own OutDataSet is returned
                // unchanged.
                return(false);
			}
			catch(Exception ex)
			{
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
        }


        /// <summary>
        /// 新增单据 业务逻辑函数( 成功返回 true )
        /// </summary>
        /// <param name="InDataSet">数据集（包含前台发送查询条件）</param>
        /// <param name="OutDataSet">查询结果（不用）</param>
        /// <returns>true / false</returns>
        public bool InsertOperation( DataSet InDataSet , out DataSet OutDataSet )
        {
            // Builds one transactional batch: a bank-info temp table and its rows, the
            // Rp_CloseBill header, action 1 on the new bill, and a numbering call. It then returns
            // the new ID and code.
            try
            {
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);

                //------ 设置 DataAccessMain Table 的事务控制选项 ，设为需要做事务控制【必须】 -
                 myBRDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
                 //------------ 取 DataAccessSub Table 用于做批量 Sql 构造 --------- 
                 DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];

                 //-------------------- 取 单据数据 --------
                 DataTable myBillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                
                 //-------------------- 取收款信息 --------
                 DataTable myBankInfoTable = InDataSet.Tables["BankInfo"];

                 // 创建 临时表
                 string myBRSqlString;
                 // The temp table is created first in the batch, so the bank rows queued next and
                 // the later Rp_Sp_PaymentAction call find it already filled.
                 myBRSqlString = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
                 DataRow myBRTableRow;
                 myBRTableRow = myBRTable.NewRow();
                 myBRTableRow["CommandText"] = myBRSqlString;
                 myBRTable.Rows.Add(myBRTableRow);

                 // One INSERT per BankInfo row. An empty BankInfo table leaves the temp table
                 // empty, but it is still created.
                 for( int i=0; i<myBankInfoTable.Rows.Count; i++ ) 
                 {
                     // The quoted form {'BankCode'} yields a quoted literal and {TradeMoney} a
                     // bare number, matching the Char and decimal columns.
                     myBRSqlString = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                     myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In, myBankInfoTable.Rows[i] );
                     myBRTableRow = myBRTable.NewRow();
                     myBRTableRow["CommandText"] = myBRSqlString;
                     myBRTable.Rows.Add(myBRTableRow);
                 }

                //------------------ 插入主表记录
                myBRSqlString = "INSERT INTO Rp_CloseBill (CloseBillID,CloseBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,Remark,InOutMainID, NeedBillID, Maker,MakeDate) VALUES ({CloseBillID},{'CloseBillCode'},'1350',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'Remark'},{InOutMainID},{NeedBillID},{'Maker'},{'MakeDate'}) ";
                                
                // 取得 单据头 ID、单据头 Code 。
                string strBillMainID;
                string strBillMainCode;
                // The bill date from the first header row drives both ID allocation and the
                // numbering call below, so BillMainDataTable must have at least one row.
                string tmpBillDate =  myBillMainDataTable.Rows[0]["BillDate"].ToString();
                // Allocates the bill ID and code for bill type "1350" before any SQL runs. On
                // failure it returns false with the OutDataSet produced by ServerExecute, and
                // nothing is executed.
                if (!new GetBillIdCode().ServerExecute(myBRTable_In,"1350",tmpBillDate,"",false,out strBillMainID,out strBillMainCode,out OutDataSet))
                    return false;
                else
                {
                    // ID and code are replaced by hand before ColReplace, so the allocated values
                    // win over any CloseBillID or CloseBillCode already present in the header row.
                    myBRSqlString = myBRSqlString.Replace("{CloseBillID}",strBillMainID);
                    myBRSqlString = myBRSqlString.Replace("{'CloseBillCode'}","'" + strBillMainCode + "'");
                    
                    myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In,myBillMainDataTable.Rows[0] );
                    myBRTableRow = myBRTable.NewRow();
                    myBRTableRow["CommandText"]= myBRSqlString;
                    myBRTable.Rows.Add(myBRTableRow);
                }

                // Queued after the header INSERT, so the procedure runs on a row that already
                // exists within the same batch.
                myBRSqlString = "Exec Rp_Sp_PaymentAction {CloseBillID},1";
                myBRSqlString = myBRSqlString.Replace("{CloseBillID}",strBillMainID);
                myBRSqlString = ReplaceSqlCommandText.ColReplace( myBRSqlString , myBRTable_In , myBillMainDataTable.Rows[0] );
                     
                myBRTableRow =  myBRTable.NewRow();
                myBRTableRow["CommandText"]= myBRSqlString;
                myBRTable.Rows.Add(myBRTableRow);
                //--------------------- 取号 -----------

                myBRSqlString = "Exec Gy_Sp_GetIdCode {'CloseBillCode'},{'BillDate'},{'ItemCode'},{Option}";
                // The {'CloseBillCode'} slot is reused here to pass the bill type "1350", not the
                // allocated code.
                myBRSqlString = myBRSqlString.Replace("{'CloseBillCode'}","'" + "1350"+"'");
                // Single quotes in the date are doubled so the literal stays well formed; for
                // example, a value containing O'X becomes 'O''X'.
                myBRSqlString = myBRSqlString.Replace("{'BillDate'}","'" + tmpBillDate.Replace("'","''")+"'");
                myBRSqlString = myBRSqlString.Replace("{'ItemCode'}","''");
                myBRSqlString = myBRSqlString.Replace("{Option}","1");

                // Null is passed for the row because every row-bound placeholder in this statement
                // was already replaced above.
                myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In,null);

                myBRTableRow = myBRTable.NewRow();
                myBRTableRow["CommandText"]=myBRSqlString;
                myBRTable.Rows.Add(myBRTableRow);

                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                if (myAccess.Execute(out OutDataSet))
                {
                    #region
                    // This inner try keeps a failure while building the ID/code table from turning
                    // a committed insert into a false result.
                    try
                    {
                        /******************** 返回单据Code 与 Id的表 *****************/
                        DataTable myBRTable_out = new DataTable("BillIdCode");
                        // BillIdCode carries the new bill's integer ID and text code back to the
                        // caller alongside the Execute results.
                        myBRTable_out.Columns.Add("BillId",System.Type.GetType("System.Int32"));
                        myBRTable_out.Columns.Add("BillCode",System.Type.GetType("System.String"));

                        //----- 新增一行记录 ------
                        DataRow myBRTableRow_Out = myBRTable_out.NewRow();
                        // If the allocated ID is not a valid Int32, Parse throws. The empty catch
                        // then swallows it, and the method still returns true without a BillIdCode
                        // table.
                        myBRTableRow_Out["BillId"] = Int32.Parse(strBillMainID);
                        myBRTableRow_Out["BillCode"] = strBillMainCode;
                        //----- 记录添加到 表 中 ------
                        myBRTable_out.Rows.Add(myBRTableRow_Out);
                                                
                        // Tables.Add throws if OutDataSet already holds a table named BillIdCode;
                        // that too is swallowed by the empty catch.
                        OutDataSet.Tables.Add( myBRTable_out );
                    }
                    catch
                    {
                    }
                    #endregion

                    return(true);

                }
                else
                    return(false);
                
            }
			catch(Exception ex)
            {
                // Reached for exceptions outside the inner try, including a missing InOperation,
                // BillMainDataTable or BankInfo table.
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
        
        }

        /// <summary>
        /// 修改单据 业务逻辑函数( 成功返回 true )
        /// </summary>
        /// <param name="InDataSet">数据集（包含前台发送查询条件）</param>
        /// <param name="OutDataSet">查询结果（不用）</param>
        /// <returns>true / false</returns>
        public bool UpdateOperation( DataSet InDataSet , out DataSet OutDataSet )
        {
	        // Rewrites the bill inside one transactional batch: action 2 clears the existing bill,
	        // then the temp bank table, the header row and action 1 are queued exactly as in
	        // InsertOperation.
	        try
	        {
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);

                //----------- 设置 DataAccessMain Table 的事务控制选项 ，设为需要做事务控制【必须】 ------
                 myBRDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				//-------------------------------------
				//------------ 取 DataAccessSub Table 用于做批量 Sql 构造 --------- 
				DataTable myBRTable =myBRDataSet.Tables["DataAccessSub"];

				// 单据数据
				DataTable myBillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                // 收款信息
                DataTable myBankInfoTable = InDataSet.Tables["BankInfo"];
		
				//---------- 先删除随表 ---------
				string myBRSqlString="Exec Rp_Sp_PaymentAction {CloseBillID},2,null,null";
				// Unlike DeleteOperation, the ID here comes from the header row, not
				// QueryCondition, and two extra null arguments are passed to the procedure.
				myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In,myBillMainDataTable.Rows[0] );

				DataRow myBRTableRow =  myBRTable.NewRow();
				// Queuing the action-2 call first lets the same CloseBillID be inserted again
				// below without clashing with the old header.
				myBRTableRow["CommandText"]=myBRSqlString;	myBRTable.Rows.Add(myBRTableRow);
                 // 创建 临时表
                 myBRSqlString = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
                 myBRTableRow = myBRTable.NewRow();
                 myBRTableRow["CommandText"] = myBRSqlString;
                 myBRTable.Rows.Add(myBRTableRow);

                 for( int i=0; i<myBankInfoTable.Rows.Count; i++ ) 
                 {
                     // The temp table is rebuilt from the BankInfo rows in this request, so the
                     // bank lines after the update are exactly those sent.
                     myBRSqlString = "Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})";
                     myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In, myBankInfoTable.Rows[i] );
                     myBRTableRow = myBRTable.NewRow();
                     myBRTableRow["CommandText"] = myBRSqlString;
                     myBRTable.Rows.Add(myBRTableRow);
                 }

				//------------------ 写主表记录。 先用固定字符串写 Sql Text ，然后用“字段替换 函数” 用字段替换之 ---
				myBRSqlString = "INSERT INTO Rp_CloseBill (CloseBillID,CloseBillCode,BillCode,BillDate,KjYear,Period,BaccCode,GPSortCode,PersonCode,Remark,InOutMainID, NeedBillID, Maker,MakeDate) VALUES ({CloseBillID},{'CloseBillCode'},'1350',{'BillDate'},{KjYear},{Period},{'BaccCode'},{'GPSortCode'},{'PersonCode'},{'Remark'},{InOutMainID},{NeedBillID},{'Maker'},{'MakeDate'}) ";
				// No new ID is allocated: {CloseBillID} and {'CloseBillCode'} come from the header
				// row, so the bill keeps its identity across the update.
				myBRSqlString = ReplaceSqlCommandText.ColReplace(myBRSqlString,myBRTable_In,myBillMainDataTable.Rows[0] );
				myBRTableRow =  myBRTable.NewRow();
				myBRTableRow["CommandText"]=myBRSqlString;	myBRTable.Rows.Add(myBRTableRow);

				//-------------------------------------  
				DataTable myBillSubDataTable = InDataSet.Tables["BillSubDataTable"];
				OutDataSet = new DataSet();


				// Runs after the header INSERT so the procedure sees the rewritten row, mirroring
				// the insert sequence.
				myBRSqlString = "Exec Rp_Sp_PaymentAction {CloseBillID},1";
				myBRSqlString = ReplaceSqlCommandText.ColReplace( myBRSqlString , myBRTable_In , myBillMainDataTable.Rows[0] );

				myBRTableRow =  myBRTable.NewRow();
				myBRTableRow["CommandText"]= myBRSqlString;
				myBRTable.Rows.Add(myBRTableRow);


				AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                // OutDataSet is whatever Execute returns; no BillIdCode table is added on update.
                if (myAccess.Execute(out OutDataSet))
                     return(true);
                else
					 return(false);
			}
			catch(Exception ex)
			{
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
        }


        /// <summary>
        /// 删除单据 业务逻辑函数( 成功返回 true )
        /// </summary>
        /// <param name="InDataSet">数据集（包含前台发送查询条件）</param>
        /// <param name="OutDataSet">查询结果（不用）</param>
        /// <returns>true / false</returns>
        public bool DeleteOperation( DataSet InDataSet , out DataSet OutDataSet )
        {
	        try
	        {
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);

                 //----------- 设置 DataAccessMain Table 的事务控制选项 ，设为需要做事务控制【必须】 ------
                 myBRDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
                 //------------ 取 DataAccessSub Table 用于做批量 Sql 构造 --------- 
                 DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];			

                 // The bill ID is read from QueryCondition, as in QueryOneOperation, not from a
                 // bill row.
                 string myBRSqlString = "Exec Rp_Sp_PaymentAction {CloseBillID},2";
                 OutDataSet = new DataSet();
                 DataTable myBRQConditionTable = InDataSet.Tables["QueryCondition"];
                 // RowReplace fills {CloseBillID} from the condition table, using InOperation for
                 // context placeholders.
                 myBRSqlString = ReplaceSqlCommandText.RowReplace(myBRSqlString,myBRTable_In,myBRQConditionTable);
			    //-------------------------------------------
			   
                 DataRow myBRTableRow=myBRTable.NewRow();
                 myBRTableRow["CommandText"]=myBRSqlString;
                 myBRTable.Rows.Add(myBRTableRow);

                //--------------------------

                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                // Success only means the batch ran; the shown code does not check whether a bill
                // with that ID existed.
                if (myAccess.Execute(out OutDataSet))
                     return(true);
                else
                    return(false);

			}
			catch(Exception ex)
			{
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
        }

		///<summary>
		///检销付款单据
		///</summary>
		public bool	CheckOperation(DataSet InDataSet , out DataSet OutDataSet)
		{
			// Marks a bill as checked by sending action 3 with the checker and check date. Unlike
			// the write methods, ISTransactionOption is left as DataAccessParameter set it.
			try
			{
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);
				//------------ 取 DataAccessSub Table 用于做批量 Sql 构造 --------- 
				DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];			

				// CloseBillID, Checker and CheckDate are all taken from QueryCondition; the quoted
				// forms produce string literals for name and date.
				string myBRSqlString = "Exec Rp_Sp_PaymentAction {CloseBillID},3,{'Checker'},{'CheckDate'}";
				OutDataSet = new DataSet();
				DataTable myBRQConditionTable = InDataSet.Tables["QueryCondition"];
				myBRSqlString = ReplaceSqlCommandText.RowReplace(myBRSqlString,myBRTable_In,myBRQConditionTable);
				//-------------------------------------------
			   
				DataRow myBRTableRow=myBRTable.NewRow();
				myBRTableRow["CommandText"]=myBRSqlString;
				myBRTable.Rows.Add(myBRTableRow);

				//--------------------------

                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                // The batch holds this single statement, so the result reflects only the action-3
                // call.
                if (myAccess.Execute(out OutDataSet))
                     return(true);
                else
                    return(false);

			}
			catch(Exception ex)
			{
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
		}
		///<summary>
		///放弃检销付款单据
		///</summary>
		public bool	AbandonCheckOperation(DataSet InDataSet , out DataSet OutDataSet)
		{
			// Reverses a check by sending action 4 for the bill ID taken from QueryCondition. No
			// checker or date is passed.
			try
			{
                DataTable myBRTable_In = InDataSet.Tables["InOperation"];
                string BRDataBaseConnectionString = myBRTable_In.Rows[0]["ConnectionString"].ToString();

                DataSet myBRDataSet = new DataAccessParameter(BRDataBaseConnectionString,InDataSet.Tables["InOperation"]);
				//------------ 取 DataAccessSub Table 用于做批量 Sql 构造 --------- 
				DataTable myBRTable = myBRDataSet.Tables["DataAccessSub"];			

				// Action 4 takes only the bill ID, unlike action 3, which also takes the checker
				// and check date.
				string myBRSqlString = "Exec Rp_Sp_PaymentAction {CloseBillID},4";
				OutDataSet = new DataSet();
				DataTable myBRQConditionTable = InDataSet.Tables["QueryCondition"];
				myBRSqlString = ReplaceSqlCommandText.RowReplace(myBRSqlString,myBRTable_In,myBRQConditionTable);
				//-------------------------------------------
			   
				DataRow myBRTableRow=myBRTable.NewRow();
				myBRTableRow["CommandText"]=myBRSqlString;
				myBRTable.Rows.Add(myBRTableRow);

				//--------------------------

                AccessSqlCommand myAccess =  new AccessSqlCommand(myBRDataSet);

                // As with the other single-statement operations, the Execute result is returned
                // directly, and OutDataSet carries its output.
                if (myAccess.Execute(out OutDataSet))
                     return(true);
                else
                    return(false);

			}
			catch(Exception ex)
			{
                OutDataSet =  new DataSet();
                new AddExceptionTable(OutDataSet,"",ex.ToString());
				return(false);
			}
		}
	}
}
