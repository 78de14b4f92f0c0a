/*
 * Turns bill requests into ordered batches of SQL text and runs them through AccessSqlCommand. The
 * bills are a head row in Rp_StartMain with detail rows in Rp_StartSub. Each public method reads
 * the connection string from the first InOperation row and wraps it in a DataAccessParameter. It
 * then appends one DataAccessSub row per statement, in execution order, and makes a single Execute
 * call. Brace placeholders are filled by ReplaceSqlCommandText: RowReplace draws on the
 * QueryCondition table, and ColReplace draws on one DataRow. Insert, update and delete set
 * ISTransactionOption to 1 before executing; check and uncheck do not. Any exception becomes a
 * fresh OutDataSet holding the exception text, and the method returns false.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Rp
{

	/// <summary>
	/// Holds no fields, so every call depends only on the DataSet passed in.
	/// </summary>
	public class Rp_BaccBanlance
	{
	
	
		public Rp_BaccBanlance()
		{
	
		}

		/// <summary>
		/// Lists bills from the view Rp_V_BaccBanlance, optionally filtered, and returns them in a
		/// table named ReturnTable.
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				// InOperation must have at least one row; otherwise Rows[0] throws and the catch
				// below returns false with the exception text.
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                // The InOperation table goes to DataAccessParameter as well as the connection
                // string, which then provides the DataAccessSub table that statements are added
                // to.
                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString ,InDataSet.Tables["InOperation"]);
				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];				

				//创建查询SQL命令文本
				DataTable queryCondition=InDataSet.Tables["QueryCondition"];
				// An empty string from CreateQueryConditionString means no filter, and the AND
				// clause below is skipped.
				String queryConditionString = CreateQueryConditionString.Create(queryCondition);
				
                // WHERE (1=1) lets the optional condition be appended with AND without checking
                // whether a WHERE clause already exists; with condition X=1 the text becomes WHERE
                // (1=1) AND X=1 ORDER BY StartMainID,StartSubID.
                String commandText = "SELECT * FROM Rp_V_BaccBanlance WHERE (1=1) ";
				//加上查询条件						
				if(queryConditionString != "")
				{
					commandText += " AND " + queryConditionString;
				}
				//排序
                 commandText += " ORDER BY StartMainID,StartSubID ";
				//替换SQL命令的字符		
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , null);

				//dataAccessSub增加行，保存SQL命令,只返回数据，不修改数据库
				DataRow dataAccessRow1=dataAccessSub.NewRow();
				// ReturnDataTableName names the table in OutDataSet that receives this statement's
				// rows.
				dataAccessRow1["CommandText"]=commandText;
				dataAccessRow1["ReturnDataTableName"]="ReturnTable";
				dataAccessSub.Rows.Add(dataAccessRow1);

				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

				//返回数据库操作结果
				if(accessSqlCommand.Execute(out OutDataSet))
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
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				// The exception text goes into a new DataSet, so callers read errors from
				// OutDataSet the same way as other failures.
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}

        //原单表
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Loads one bill: the head and its detail rows, both selected by the StartMainID
			// placeholder, which RowReplace fills from InOperation and QueryCondition.
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString , InDataSet.Tables["InOperation"]);
				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];				
                DataRow dataAccessRow;
				//创建查询SQL命令文本
                string commandText;
				
				//为界面准备的只OutPara的查询单头
				commandText = "SELECT * FROM Rp_V_BaccBanlanceMain WHERE StartMainID={StartMainID}";
				//替换SQL命令的字符		
				DataTable queryCondition=InDataSet.Tables["QueryCondition"];
				// The same QueryCondition table feeds both statements, so head and details are
				// fetched for the same StartMainID.
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , queryCondition);
				//dataAccessSub增加行，保存SQL命令,只返回数据，不修改数据库
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]= commandText;
				// The head rows arrive in BillMainDataTable and the details, ordered by
				// StartSubID, in BillSubDataTable; both statements run in the one Execute call
				// below.
				dataAccessRow["ReturnDataTableName"]="BillMainDataTable";
				dataAccessSub.Rows.Add(dataAccessRow);

				//为单据准备的只OutPara的查询单身

                commandText = "SELECT * FROM Rp_V_BaccBanlanceSub WHERE StartMainID={StartMainID} ORDER BY StartSubID ";
                //替换SQL命令的字符		
				queryCondition=InDataSet.Tables["QueryCondition"];
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , queryCondition);
				//dataAccessSub增加行，保存SQL命令,只返回数据，不修改数据库
				dataAccessRow=dataAccessSub.NewRow();
                dataAccessRow["CommandText"]=commandText;
				dataAccessRow["ReturnDataTableName"]="BillSubDataTable";
				dataAccessSub.Rows.Add(dataAccessRow);


				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);
				//返回数据库操作结果
				if(accessSqlCommand.Execute(out OutDataSet))
				{
					//如果没有数据，提供信息
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{										
						// No head row means no bill with that StartMainID. The method then returns
						// false even though the query itself succeeded, adding a message that the
						// bill does not exist and may have been deleted by another user.
						AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					return true;
				}
				else//返回数据库操作结果
				{				
					return false;
				}
			}
			catch (Exception ex)
			{
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}
		/// <summary>
		/// Creates a bill. GetBillIdCode supplies a new id and code for bill type 1310 and the bill
		/// date. The batch then inserts the head and every detail row and runs
		/// Rp_Sp_BaccBanlanceAction with option 1, then Gy_Sp_GetIdCode with option 1. On success
		/// the new id and code are returned in a BillIdCode table.
		/// </summary>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			string BillId,BillCode;
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();


                // All statements added below go into this one parameter's DataAccessSub, which is
                // executed once with the transaction flag set on DataAccessMain.
                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
				//支持事务
				dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];	
				DataRow dataAccessRow;

                //-------------------生成主表
				//SQL命令
				string commandText;
				// PersonCode is always written as null here, whatever the head row holds.
				commandText = "INSERT INTO Rp_StartMain  (StartMainID, StartCode, BillDate, PersonCode, " + 
					"Remark, Maker, MakeDate, Checker, CheckDate) VALUES " + 
					"({StartMainID}, {'StartCode'}, {'BillDate'}, null, " + 
					"{'Remark'}, {'Maker'}, {'MakeDate'}, {'Checker'}, {'CheckDate'})";
				//用主表替换字符
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				//得到取引用指针的对应的单头名称										
                String AutoIncrementColName = "StartMainID";
                //得到单据日期
                string BillDate = BillMainDataTable.Rows[0]["BillDate"].ToString();
                //得到单据ID与Code
				if(new GetBillIdCode().ServerExecute(inOperation ,"1310", BillDate , "" , false , out BillId , out BillCode , out OutDataSet)==false)
				{
					// If id generation fails, nothing has been sent to the database yet, and
					// OutDataSet is whatever ServerExecute produced.
					return false;
				}
				//替换每个表的ID，Code，BillDate
                commandText = commandText.Replace("{" + AutoIncrementColName + "}", BillId);
				// StartMainID and StartCode are replaced with the generated values before
				// ColReplace runs, so those values win over any in the head row; the id goes in
				// bare as a number and the code between quotes.
				commandText = commandText.Replace("{'StartCode'}", "'" + BillCode + "'");
				// ColReplace fills the remaining head placeholders, such as BillDate, Remark,
				// Maker and CheckDate, from the first head row.
				commandText = ReplaceSqlCommandText.ColReplace(commandText , inOperation ,BillMainDataTable.Rows[0]);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//--------------生成单身
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				
				// Adds one INSERT per detail row; with zero rows only the head is written. Each
				// detail's StartMainID is forced to the new BillId so it links to the new head,
				// while StartSubID and the other fields come from the row.
				for(int i=0;i<BillSubDataTable.Rows.Count;i++)
				{
					
					//从数据表单身字段读取
                    commandText = " INSERT INTO Rp_StartSub (RemarkSub, BillMoney, GPSortCode, BaccCode, StartSubID, " + 
						" StartMainID)  VALUES " + 
						" ({'RemarkSub'}, {BillMoney}, {'GPSortCode'}, {'BaccCode'}, {StartSubID}, " + 
						" {StartMainID})";
					//为单头保留
					commandText = commandText.Replace("{" + AutoIncrementColName + "}", BillId);
                    //替换单身的字段
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, inOperation, BillSubDataTable.Rows[i]);
					//增加行，保存SQL命令
					dataAccessRow=dataAccessSub.NewRow();
					dataAccessRow["CommandText"]=commandText;
					dataAccessSub.Rows.Add(dataAccessRow);
				}
				//-------------增加用于调整的储存过程

				//主表参数替换,主表Option=1
                commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},1";
				// Queued after all inserts, so within the batch the procedure runs once the head
				// and detail rows are in place.
				commandText = commandText.Replace("{" + AutoIncrementColName + "}", BillId);
				commandText = ReplaceSqlCommandText.ColReplace(commandText , inOperation , BillMainDataTable.Rows[0]);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//更新单号
				commandText = "Exec Gy_Sp_GetIdCode {'StartCode'},{'BillDate'},{'ItemCode'},{Option}";
                // Bill type 1310 matches the value given to GetBillIdCode above. Single quotes in
                // BillDate are doubled so the text stays one SQL literal: a value containing O'X
                // becomes 'O''X'.
                commandText = commandText.Replace("{'StartCode'}", "'" + 1310 + "'");
                commandText = commandText.Replace("{'BillDate'}", "'" + BillDate.Replace("'", "''") + "'");
				commandText = commandText.Replace("{'ItemCode'}", "''");
				commandText = commandText.Replace("{Option}", "1");
				// Passing a null row means ColReplace has only inOperation to draw on for anything
				// left in the text.
				commandText = ReplaceSqlCommandText.ColReplace(commandText , inOperation , null);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

				//返回数据库操作结果
				if(accessSqlCommand.Execute(out OutDataSet))
				{
                    // The database work is already done at this point. If building this table
                    // throws, for example when int.Parse meets a BillId that is not an integer,
                    // the empty catch hides it and the method still returns true without
                    // BillIdCode.
                    try
                    {
                        //将单据编号返回，填写到界面
                        //要求在OutParameter增加OutPara表，包含"BillId，"BillCode"两个列											
                        DataTable TableOut = new DataTable("BillIdCode");
                        TableOut.Columns.Add("BillId", System.Type.GetType("System.Int32"));
                        TableOut.Columns.Add("BillCode", System.Type.GetType("System.String"));

                        DataRow newRow1 = TableOut.NewRow();
                        newRow1["BillId"] = int.Parse(BillId);
                        newRow1["BillCode"] = BillCode;
                        TableOut.Rows.Add(newRow1);

                        OutDataSet.Tables.Add(TableOut);
                    }
                    catch
                    { 
                    }
					return true;
				}
				else//返回数据库操作结果
				{
					return false;
				}



			}
			catch (Exception ex)
			{
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Rewrites a bill in one transactional batch of statements. First Rp_Sp_BaccBanlanceAction
		/// with option 2 and two nulls runs for the bill's StartMainID. Then the head and every
		/// detail row are inserted from the supplied rows, and finally the procedure runs again
		/// with option 1.
		/// </summary>
		public bool UpdateOperation(DataSet InDataSet ,out DataSet OutDataSet)
		{
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
				//支持事务
				dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];		
				DataRow dataAccessRow;

				string commandText;

				//更新主表之前，运行调整，主表Option=2
                DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
                commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},2,null,null";
                // The StartMainID comes from the first head row, and the same row feeds each
                // head-based statement below.
                commandText = ReplaceSqlCommandText.ColReplace(commandText, inOperation, BillMainDataTable.Rows[0]);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);
								
				//---------更新主表,替换多次
								
				//SQL命令文本
                commandText = "INSERT INTO Rp_StartMain  (StartMainID, StartCode, BillDate, PersonCode, " +
					"Remark, Maker, MakeDate, Checker, CheckDate) VALUES " + 
					"({StartMainID}, {'StartCode'}, {'BillDate'}, null, " + 
					"{'Remark'}, {'Maker'}, {'MakeDate'}, {'Checker'}, {'CheckDate'})";
                // Unlike insert, StartMainID and StartCode are taken from the head row as supplied
                // rather than generated.
                commandText = ReplaceSqlCommandText.ColReplace(commandText, inOperation, BillMainDataTable.Rows[0]);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//---------------------更新单身
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				
				// Each detail's StartMainID comes from the detail row itself, so detail rows must
				// already carry the bill's id to link to the head.
				for(int i=0;i<BillSubDataTable.Rows.Count;i++)
				{
												
					//从数据表单身字段读取，
                    commandText = "INSERT INTO Rp_StartSub (RemarkSub, BillMoney, GPSortCode, BaccCode, StartSubID, " + 
						" StartMainID)  VALUES " + 
						" ({'RemarkSub'}, {BillMoney}, {'GPSortCode'}, {'BaccCode'}, {StartSubID}, " + 
						" {StartMainID})";
                    commandText = ReplaceSqlCommandText.ColReplace(commandText, inOperation, BillSubDataTable.Rows[i]);
					//dataAccessSub增加行，保存SQL命令
					dataAccessRow=dataAccessSub.NewRow();
					dataAccessRow["CommandText"]=commandText;
					dataAccessSub.Rows.Add(dataAccessRow);
				}

				//更新主表之后，做新的调整	,增加，主表Option=1

                commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},1";
                // Queued last, after the head and detail inserts, mirroring the order used by
                // InsertOperation.
                commandText = ReplaceSqlCommandText.ColReplace(commandText, inOperation, BillMainDataTable.Rows[0]);
				//dataAccessSub增加行，保存SQL命令
				dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);


				//调整end!

				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

				//返回数据库操作结果
				if(accessSqlCommand.Execute(out OutDataSet))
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
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}


		/// <summary>
		/// Deletes through a single Rp_Sp_BaccBanlanceAction call with option 2, with StartMainID
		/// filled from QueryCondition; the transaction flag is set even though only one statement
		/// is queued.
		/// </summary>
		public bool DeleteOperation(DataSet InDataSet ,out DataSet OutDataSet)
		{
			//删除单头单身 ，调用储存过程
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
				//支持事务
				dataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];	
				//SQL命令				
                string commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},2";
				DataTable queryCondition=InDataSet.Tables["QueryCondition"];
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , queryCondition);
				//dataAccessSub增加行，保存SQL命令
				DataRow dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);


				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

				//返回数据库操作结果
				if(accessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else//返回数据库操作结果
				{
					return false;
				}
			}
			catch (Exception ex)
			{
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}

		/// <summary>
		/// Checks a bill by calling Rp_Sp_BaccBanlanceAction with option 3. StartMainID, Checker
		/// and CheckDate are filled by RowReplace from QueryCondition. No transaction flag is set.
		/// </summary>
		public bool CheckOperation(DataSet InDataSet ,out DataSet OutDataSet)
		{
			//审核单据
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];	
                //SQL命令文本
                String commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},3,{'Checker'},{'CheckDate'}";
				DataTable queryCondition=InDataSet.Tables["QueryCondition"];
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , queryCondition);
				//dataAccessSub增加行，保存SQL命令
				DataRow dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

                //返回数据库操作结果
                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else//返回数据库操作结果
                {
                    return false;
                }
			}
			catch (Exception ex)
			{
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}

		/// <summary>
		/// Reverses a check by calling Rp_Sp_BaccBanlanceAction with option 4 for the StartMainID
		/// from QueryCondition; no transaction flag is set.
		/// </summary>
		public bool AbandonCheckOperation(DataSet InDataSet ,out DataSet OutDataSet)
		{
			//撤消审核单据
			try
			{
				//取连接字符串
				DataTable inOperation=InDataSet.Tables["InOperation"];
				string connectionString=inOperation.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter dataAccessParameter = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
				DataTable dataAccessSub=dataAccessParameter.Tables["DataAccessSub"];	
				//SQL命令文本
                string commandText = "Exec Rp_Sp_BaccBanlanceAction {StartMainID},4";
                DataTable queryCondition = InDataSet.Tables["QueryCondition"];
				commandText = ReplaceSqlCommandText.RowReplace(commandText , inOperation , queryCondition);
				//dataAccessSub增加行，保存SQL命令
				DataRow dataAccessRow=dataAccessSub.NewRow();
				dataAccessRow["CommandText"]=commandText;
				dataAccessSub.Rows.Add(dataAccessRow);

				//得到访问数据库访问通道
				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(dataAccessParameter);

                // A false result returns whatever OutDataSet Execute produced, without adding any
                // message of its own.
                if (accessSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else//返回数据库操作结果
                {
                    return false;
                }
			}
			catch (Exception ex)
			{
				//发生意外，返回结果
				OutDataSet = new DataSet();	
				// Same error path as the other operations: a new DataSet carrying the exception
				// text, and false.
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}

		}

	}

}
