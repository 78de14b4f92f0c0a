/*
 * Business rules for stock price bills, which have one main row in Rp_PriceMain and many line rows
 * in Rp_PriceSub. Each public method follows the same steps: read the connection string from the
 * first InOperation row and build a DataAccessParameter. It then adds one DataAccessSub row per
 * SQL statement, runs the whole batch through AccessSqlCommand.Execute, and returns its result in
 * OutDataSet. The write methods (insert, update, delete) set ISTransactionOption on DataAccessMain
 * so their statements run as one batch. Any exception is caught, and the method returns false with
 * a fresh DataSet that holds an exception table built from the exception text.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Has no fields, so every method is self-contained and depends only on the tables in the
	/// InDataSet passed to it.
	/// </summary>
	public class Rp_StockPrice
	{
		public Rp_StockPrice()
		{
		}
		//查询
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
        {
            
			// Lists stock price lines that match the caller's filter, returned in a table named
			// ReturnTable.
			try
			{
				DataTable InOperation;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				// Needs at least one InOperation row with a ConnectionString column; if either is
				// missing, the exception goes to the catch below and the method returns false.
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];

                //读取QueryCondition内容
                //======================================
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                string QueryConditionString;
                // The QueryCondition table is turned into a SQL condition string; an empty string
                // means no filter, so every row of the view is selected.
                QueryConditionString = CreateQueryConditionString.Create(QueryCondition);

                //设置参数
                string CommandText = @"SELECT * FROM Rp_V_StockPrice ";
                if (QueryConditionString != "")
                {
                    CommandText += " WHERE " + QueryConditionString;
                }


                // The ORDER BY is added after the optional WHERE so the clauses stay in valid SQL
                // order; results are sorted by main ID, then line ID.
                CommandText += " ORDER BY PriceMainID,PriceSubID ";

                //替换列数据
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, InOperation, null);
                
                
                //增加新行
                DataRow DataAccessRow;
                DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				// Execute names the result table from this column, so callers read
				// OutDataSet.Tables["ReturnTable"].
				DataAccessRow["ReturnDataTableName"] = "ReturnTable";	
				DataAccessSub.Rows.Add(DataAccessRow);
				
				//存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				// OutDataSet is whatever Execute produces, on success or failure; this method adds
				// nothing to it.
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回               
					
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				// The out DataSet is replaced before the exception table is added, so the caller
				// never gets a partial result from Execute.
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}

		}

		//查询单笔
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Loads one bill as two result tables: BillMainDataTable (the header row) and
			// BillSubDataTable (its lines sorted by PriceSubID).
			try
			{
				DataTable InOperation;
				DataTable QueryCondition;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				//增加单据主表
				string CommandText = "SELECT * FROM Rp_V_StockPriceMain WHERE PriceMainID={PriceMainID}";

				//读取QueryCondition内容
				//======================================
				QueryCondition = InDataSet.Tables["QueryCondition"];
				
				// RowReplace gets the QueryCondition table, which is where {PriceMainID} is
				// expected to come from; the same table is used again for the line query.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				// The header and line queries go into one batch, and each result table is named by
				// its ReturnDataTableName.
				DataAccessRow["ReturnDataTableName"] = "BillMainDataTable";	
				DataAccessSub.Rows.Add(DataAccessRow);
				
				//增加单据身表
				CommandText = "SELECT * FROM Rp_V_StockPriceSub WHERE PriceMainID={PriceMainID} ORDER BY PriceSubID ";
				
				//读取QueryCondition内容
				//======================================
				QueryCondition = InDataSet.Tables["QueryCondition"];
				
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				
				//增加新行
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				// This table name matches the one InsertOperation and UpdateOperation read from
				// their input, so a loaded bill can be edited and sent back in the same shape.
				DataAccessRow["ReturnDataTableName"] = "BillSubDataTable";	
				DataAccessSub.Rows.Add(DataAccessRow);
			

				
				//存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				// Even a successful Execute is treated as a failure when the header query returns
				// no rows.
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						// An exception table is added to the existing OutDataSet, so the empty
						// result tables stay in it alongside the message about the missing bill.
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}

		}
		
		
		//新增插入
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
            // Declared outside the try so they keep their values up to the BillIdCode table built
            // after a successful Execute.
            string Billid="";
            string BillCode = "";    
            try
			{
				DataTable InOperation;
				DataTable InDataTable;
				DataTable DataAccessMain;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				//事务控制
				DataAccessMain=DataAccessParameter.Tables["DataAccessMain"];
				// Turns on transaction mode for the batch, which holds the header insert, every
				// line insert and both stored procedure calls.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];
				
				//插入单据主表[Rp_PriceMain]
				//拆分DataTable语句开始
				string CommandText="INSERT INTO Rp_PriceMain (PriceMainID,PriceCode,BillCode,BillDate,EffictDate,Remark,Maker,MakeDate) VALUES ({PriceMainID},{'PriceCode'},'1320',{'BillDate'},{'EffictDate'},{'Remark'},{'Maker'},{'MakeDate'}) ";
				
				InDataTable=InDataSet.Tables["BillMainDataTable"];
                // The bill date is read from the first header row before the ID is requested,
                // because GetBillIdCode is given the date along with the bill type code.
                string BillDate = InDataTable.Rows[0]["BillDate"].ToString();
                //取单据ID
                //===============
                                
                if (new GetBillIdCode().ServerExecute(InOperation,"1320",BillDate,"",false,out Billid, out BillCode, out OutDataSet))
				{
				}
				else 
				{
					// If no ID can be obtained, the method returns false with the OutDataSet that
					// GetBillIdCode produced, and no SQL is run.
					return false;
				}

                // The new ID and code are put in directly, not taken from the input row. The code
                // is quoted with each single quote doubled; for example, A'1 becomes 'A''1'.
                CommandText = CommandText.Replace("{PriceMainID}", Billid);
                CommandText = CommandText.Replace("{'PriceCode'}", "'"+BillCode.Replace("'", "''")+"'");
				
				// ColReplace fills the remaining placeholders, such as BillDate and Remark, from
				// the first BillMainDataTable row.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,InDataTable.Rows[0]);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);

                //插入单据身表[Rp_PriceSub]
                //拆分DataTable语句开始
                
                DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				// One INSERT per line row, all sharing the new Billid. With an empty
				// BillSubDataTable, only the header is inserted before the procedure calls.
				for (int i=0;i< BillSubDataTable.Rows.Count;i++)
				{
					CommandText="INSERT INTO Rp_PriceSub (PriceMainID,PriceSubID,MaterialCode,FixPrice,RemarkSub) VALUES ({PriceMainID},{PriceSubID},{'MaterialCode'},{FixPrice},{'RemarkSub'}) ";
					
					// PriceMainID is replaced before ColReplace so every line uses the generated
					// ID and never a PriceMainID value from the input row.
					CommandText = CommandText.Replace("{PriceMainID}",Billid);
				
					CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillSubDataTable.Rows[i]);
						
					DataAccessRow = DataAccessSub.NewRow();

					DataAccessRow["CommandText"] = CommandText;
					
					DataAccessSub.Rows.Add(DataAccessRow);
				}
				
				
                //调用单据身存储过程
				CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},1";
		
				// Runs after all inserts in the same batch, with action code 1 and the new ID;
				// UpdateOperation ends with the same call.
				CommandText = CommandText.Replace("{PriceMainID}",Billid);
               
				InDataTable=InDataSet.Tables["BillMainDataTable"];

				// The ID is already in place at this point, so ColReplace only has the first
				// header row left to work with.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,InDataTable.Rows[0]);

				DataAccessRow = DataAccessSub.NewRow();

				DataAccessRow["CommandText"] = CommandText;
				
				DataAccessSub.Rows.Add(DataAccessRow);

                //调用业务流水号方式1
                //================================================================
                CommandText = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
				// Gy_Sp_GetIdCode gets the same bill type code and bill date that were given to
				// GetBillIdCode, with the date quoted the same way as the price code.
				CommandText = CommandText.Replace("{'BillCode'}", "'" + "1320" + "'");
				CommandText = CommandText.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
				CommandText = CommandText.Replace("{'ItemCode'}", "''");
				CommandText = CommandText.Replace("{Option}", "1");
				
				// Passed a null row, so only InOperation values are available to ColReplace for
				// this statement.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,null);
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);
                
                //存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				// The statements run in the order they were added: header, lines, action 1, then
				// the ID code procedure.
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 
                    try
                    {
                        //将单据ID返回
                        DataTable BillIdCode = new DataTable("BillIdCode");
                        BillIdCode.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        BillIdCode.Columns.Add("BillCode", System.Type.GetType("System.String"));
                        DataRow newRow = BillIdCode.NewRow();
                        // If Billid does not parse as an integer, the empty catch below drops the
                        // BillIdCode table and the method still returns true.
                        newRow["BillId"] = int.Parse(Billid);
                        newRow["BillCode"] = BillCode;

                        BillIdCode.Rows.Add(newRow);
                        // Gives the caller the new ID and code in a table named BillIdCode, next
                        // to whatever Execute returned.
                        OutDataSet.Tables.Add(BillIdCode);
                    }
                    catch
                    {
                    }

                    return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//更新数据
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Rebuilds a bill in one transactional batch: action 2 first, then the header and
			// lines are inserted again from the input, then action 1 runs.
			try
			{
				DataTable InOperation;
				DataTable InDataTable;
                DataTable DataAccessMain;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				//事务控制
				DataAccessMain=DataAccessParameter.Tables["DataAccessMain"];
				// Transaction mode covers the whole sequence, so the action 2 call and the
				// re-inserts run as one batch.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				
				//调用单据身存储过程
				string CommandText;
				//拆分DataTable语句开始

				InDataTable=InDataSet.Tables["BillMainDataTable"];
				// This uses the same action code 2 as DeleteOperation, but also passes two
				// explicit nulls. PriceMainID comes from the first BillMainDataTable row.
				CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},2,null,null";
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,InDataTable.Rows[0]);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);
				//插入单据主表[Rp_PriceMain]
				//拆分DataTable语句开始
				CommandText="INSERT INTO Rp_PriceMain (PriceMainID,PriceCode,BillCode,BillDate,EffictDate,Remark,Maker,MakeDate) VALUES ({PriceMainID},{'PriceCode'},'1320',{'BillDate'},{'EffictDate'},{'Remark'},{'Maker'},{'MakeDate'}) ";
				
				
				// Unlike InsertOperation, this path gets no new ID: PriceMainID and PriceCode come
				// from the input header row through ColReplace.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,InDataTable.Rows[0]);
				
				//增加新行
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);

				//插入单据身表[Rp_PriceSub]
                DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];

                // Each line row must have its own PriceMainID column, because nothing here puts
                // the header's ID into the line inserts.
                for (int i = 0; i < BillSubDataTable.Rows.Count; i++)
				{
					CommandText="INSERT INTO Rp_PriceSub (PriceMainID,PriceSubID,MaterialCode,FixPrice,RemarkSub) VALUES ({PriceMainID},{PriceSubID},{'MaterialCode'},{FixPrice},{'RemarkSub'}) ";
					
					CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText, InOperation, BillSubDataTable.Rows[i]);
						
					//增加新行
					DataAccessRow=DataAccessSub.NewRow();
					DataAccessRow["CommandText"] = CommandText;
					DataAccessSub.Rows.Add(DataAccessRow);


				}
				//调用单据身存储过程
				CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},1";

				InDataTable=InDataSet.Tables["BillMainDataTable"];
				
				// This is the same final action 1 call as in InsertOperation, filled from the
				// header row.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText,InOperation,InDataTable.Rows[0]);
				
				//增加新行
				DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);
				//存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				// Returns only what Execute returns; no BillIdCode table is added, since the ID
				// did not change.
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 				
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//删除数据
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Sends one action 2 procedure call for the bill named in QueryCondition, in
			// transactional mode.
			try
			{
				DataTable InOperation;
				DataTable QueryCondition;
				DataTable DataAccessMain;
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
				
				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				DataAccessMain=DataAccessParameter.Tables["DataAccessMain"];
				// Turns on transaction mode even though the batch holds a single statement.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;

				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				//调用单据身存储过程
				string CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},2";
				
				//读取QueryCondition内容
				//======================================
				QueryCondition = InDataSet.Tables["QueryCondition"];
				
				// {PriceMainID} is filled from QueryCondition, the same source QueryOneOperation
				// uses, not from a bill table.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow = DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);

				//存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//审核
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Calls the stock price procedure with action code 3 and the Checker and CheckDate
			// values. Unlike the write methods, it does not set ISTransactionOption.
			try
			{
				DataTable InOperation;
				DataTable QueryCondition;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
				
				VelveDex.BR.Common.DataAccessParameter DataAccessParameter = new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				//调用单据身存储过程
				string CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},3,{'Checker'},{'CheckDate'}";
				
				//读取QueryCondition内容
				//======================================
				QueryCondition = InDataSet.Tables["QueryCondition"];
				
				// Checker and CheckDate must be available to RowReplace from InOperation or
				// QueryCondition, just like PriceMainID.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow = DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);
				
				//存取数据
				AccessSqlCommand AccessSqlCommandO = new AccessSqlCommand(DataAccessParameter);
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch (Exception e)
			{
				//系统级错误处理
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}	
		//取消审核
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Same shape as CheckOperation, but with action code 4 and no checker arguments.
			try
			{
				DataTable InOperation;
				DataTable QueryCondition;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
				
				VelveDex.BR.Common.DataAccessParameter DataAccessParameter = new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				//调用单据身存储过程
				string CommandText = "Exec Rp_Sp_StockPriceAction {PriceMainID},4";
				
				//读取QueryCondition内容
				//======================================
				QueryCondition = InDataSet.Tables["QueryCondition"];
				
				// Only PriceMainID is filled here, from QueryCondition, as in DeleteOperation.
				CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, InOperation, QueryCondition);
				
				//增加新行
				DataRow DataAccessRow;
				DataAccessRow = DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessSub.Rows.Add(DataAccessRow);
				
				//存取数据
				AccessSqlCommand AccessSqlCommandO = new AccessSqlCommand(DataAccessParameter);
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回 
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch (Exception e)
			{
				//系统级错误处理
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
		}	
		//物料检索
		public bool QuoteMaterialQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
        {
            
			// Material lookup. It builds the query the same way as ConditionQueryOperation but on
			// the material reference view, and also returns a table named ReturnTable.
			try
			{
				DataTable InOperation;
				
				//读取InOperation内容
				InOperation = InDataSet.Tables["InOperation"];
				string SysConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter DataAccessParameter=new DataAccessParameter(SysConnectionString, InDataSet.Tables["InOperation"]);
				
				//设置 DataAccessSub表的结构
				//======================================
				DataTable DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];

                //读取QueryCondition内容
                //======================================
                DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
                string QueryConditionString;
                // An empty condition string leaves the view unfiltered.
                QueryConditionString = CreateQueryConditionString.Create(QueryCondition);

                //设置参数
                string CommandText = @"SELECT * FROM Rp_V_MatertialRefer ";
                if (QueryConditionString != "")
                {
                    CommandText += " WHERE " + QueryConditionString;
                }

                // The ORDER BY is added after the optional WHERE, sorting materials by sort code,
                // then material code.
                CommandText += " ORDER BY MaterialSortCode, MaterialCode ";

                //替换列数据
                CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, InOperation, null);
                
                
                //增加新行
                DataRow DataAccessRow;
                DataAccessRow=DataAccessSub.NewRow();
				DataAccessRow["CommandText"] = CommandText;
				DataAccessRow["ReturnDataTableName"] = "ReturnTable";	
				DataAccessSub.Rows.Add(DataAccessRow);
				
				//存取数据
				AccessSqlCommand AccessSqlCommandO=new AccessSqlCommand(DataAccessParameter);
				// The result table is named ReturnTable here as well, so the caller must tell the
				// two lookups apart by which method it called.
				if (AccessSqlCommandO.Execute(out OutDataSet))
				{	
					//成功返回               
					
					return true;
				}
				else 
				{	
					//失败返回
					return false;
				}
				
			}
			catch(Exception e)
			{
				//系统级错误处理
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}

		}

	}
}
