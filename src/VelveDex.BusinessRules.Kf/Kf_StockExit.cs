/*
 * Builds and runs the SQL for stock-exit bills: filtered list queries, loading one bill with its
 * detail rows or collected totals, creating, rewriting, removing, checking and unchecking a bill,
 * and a stock-on-hand lookup. Every public method follows the same path. It reads the connection
 * string from row 0 of the InOperation table and creates a DataAccessParameter. It appends one
 * DataAccessSub row per statement, with CommandText and optionally ReturnDataTableName, then
 * passes everything to AccessSqlCommand.Execute. The methods share no instance state, so they can
 * be called in any order. Insert, update and delete set ISTransactionOption to 1. Every failure
 * path returns false, and the catch blocks put the exception text into a new OutDataSet.
 */
using System;
using System.Data;

using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Kf 
{
	/// <summary>
	/// Kf_StockExit 仓库出库
	/// </summary>
	public class Kf_StockExit
	{
		#region 构造函数
		/// <summary>
		/// Holds no fields; each method builds its own DataAccessParameter and AccessSqlCommand
		/// from the DataSet it is given.
		/// </summary>
		public Kf_StockExit()
		{
		}
		#endregion

		#region 条件查询
		/// <summary>
		/// 条件查询
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true   失败false</returns>
		public bool ConditionQueryOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Any exception raised while building or running the query is turned into a false
			// return by the catch block below. Examples are a missing InOperation table or an
			// InOperation table with no row 0.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
				
				//获取查询条件
				System.Data.DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// CreateQueryConditionString turns the QueryCondition rows into a WHERE fragment;
				// its result is checked against the empty string below, so an empty fragment
				// leaves only the warehouse filter.
				string strConditionString = CreateQueryConditionString.Create(dtQueryCondition);

				//替换SQL语句,并获取BaseSetSQL语句		
				string strSql = "SELECT * FROM Kf_V_StockExit WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				// The fragment is joined with AND only when it is non-empty, and it must be added
				// before ORDER BY. For example, a fragment InOutCode = 'X1' gives "...
				// (@UserCode)) AND InOutCode = 'X1' ORDER BY InOutMainID,InOutSubID".
				if(strConditionString != "")
				{
					strSql = strSql + " AND " + strConditionString;
				}
				strSql = strSql + " ORDER BY InOutMainID,InOutSubID ";
				// RowReplace receives InOperation and a null row table. The base filter keeps only
				// rows whose WareHouseCode appears in the set returned by
				// dbo.Gy_Fn_GetUserWareHouse for @UserCode.
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,null);

				//将语句添加到SQL表中
				System.Data.DataRow myDataRow;
				// Each DataAccessSub row is one statement. ReturnDataTableName is the name the
				// caller uses to find the result in OutDataSet, here BaseSetDataTable.
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BaseSetDataTable";
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// The boolean from Execute is passed straight through, and OutDataSet is whatever
				// Execute produced in both branches, so failure details come from Execute, not
				// from this method.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}				
			}
			catch(Exception Err)
			{
				// The out parameter is replaced with a new DataSet before AddExceptionTable writes
				// Err.ToString() into it, so any partly filled result from Execute is dropped on
				// this path.
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}

		#endregion

		#region 查询单条操作
		/// <summary>
		/// 查询单条操作
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true  失败 false</returns>
		public bool QueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Queues two SELECTs in one batch, the main row and the detail rows ordered by
			// InOutSubID. Both are keyed by {InOutMainID}, which RowReplace fills from
			// QueryCondition. They come back as BillMainDataTable and BillSubDataTable.
			try
			{
				#region 替换SQL语句参数 
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];

                            
                            
				System.Data.DataRow myDataRow;

				//替换SQL语句,并获取BaseSetSQL语句
				string strSql;
                //------------BillMainDataTable-----------------
				strSql = "SELECT * FROM Kf_V_StockExitMain WHERE InOutMainID={InOutMainID}";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// The main statement is passed to RowReplace with both InOperation and
				// QueryCondition, unlike ConditionQueryOperation, which passes null for the second
				// table.
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillMainDataTable";
				dtAccessSub.Rows.Add(myDataRow);

				//--------BillSubDataTable--------- 				
				strSql = "SELECT * FROM Kf_V_StockExitSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                    
				// QueryCondition is looked up again for the detail statement; it is the same table
				// as before, so both SELECTs get the same InOutMainID.
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillSubDataTable";
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					// A successful Execute with no main row is still reported as false. A message
					// that the bill does not exist and may have been deleted by another user is
					// added to the same OutDataSet, which keeps the empty result tables.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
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
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}

		#endregion

		#region 新增操作
		/// <summary>
		/// 新增操作
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// BillMainDataTable,BillSubDataTable)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// BillMainDataTable--单据主表的Table,其中列名与数据库名相同
		/// BillSubDataTable--单据从表的Table,其中列名与数据库名相同</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true   失败false</returns>
		public bool InsertOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Filled by GetBillIdCode before any SQL is queued, then reused in the main insert,
			// every detail insert, the stock action call and the BillIdCode table returned on
			// success.
			string strBillId = "";
			string strBillCode = "";

			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//该操作要使用事务对象
				myDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
                            
				//替换SQL语句,并获取BaseSetSQL语句                            
				string strSql;
				System.Data.DataRow myDataRow;
				#region 主表
				// BillCode is fixed at '1021', and InOutFlag, RedBlueFlag and StartFlag are fixed
				// at 1, 1 and 0. Quoted placeholders such as {'Remark'} and bare ones such as
				// {MDefineItem7} are left for ColReplace. InOutMainID and InOutCode are filled
				// from the generated id and code further down.
				strSql = "INSERT INTO Gy_InOutMain " +
					"(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
					"({InOutMainID},{'InOutCode'},'1021',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},1,1,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";

				#region 获取单据ID
				System.Data.DataTable dtBillMain = InDataSet.Tables["BillMainDataTable"];
				// Only row 0 of BillMainDataTable is read, here and in ColReplace, so extra main
				// rows are ignored. Its BillDate text is needed before the id request and is
				// reused in the Gy_Sp_GetIdCode call.
				string strBillDate = dtBillMain.Rows[0]["BillDate"].ToString();

				//获取单据ID
				GetBillIdCode myGetBillIdCode = new GetBillIdCode();
				// If ServerExecute fails, the method returns false at once with the OutDataSet
				// that ServerExecute produced. Nothing has been queued or run at that point.
				if(!myGetBillIdCode.ServerExecute(dtInOperation,
					"1021",
					strBillDate,
					"",false,
					out strBillId,
					out strBillCode,
					out OutDataSet))
				{
					return false;
				}
                
				#endregion
                
				//替换SQL语句中ID参数，忽略自动编号列
				strSql = strSql.Replace("{InOutMainID}",strBillId);
				// These two Replace calls run before ColReplace, so the generated id and code
				// reach the statement rather than any values in the main row. Example: id 1234 and
				// code CK0007 turn "({InOutMainID},{'InOutCode'}," into "(1234,'CK0007',".
				strSql = strSql.Replace("{'InOutCode'}","'" + strBillCode + "'");
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMain.Rows[0]);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				#region 从表
				System.Data.DataTable dtBillSub = InDataSet.Tables["BillSubDataTable"];
				// One INSERT is queued per detail row, in row order. An empty BillSubDataTable
				// queues none, and the bill is then saved with a main row only. Each detail row
				// gets the same generated InOutMainID, but its InOutSubID comes from the row
				// through ColReplace.
				for(int i=0;i<dtBillSub.Rows.Count;i++)
				{
					// InQuantity, InMoney and BoxQuantity are multiplied by -1 in the SQL, while
					// FactPrice and UnitWeight are stored as given. So a row with InQuantity 5,
					// InMoney 40 and BoxQuantity 2 is written as -5, -40 and -2.
					strSql = "INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES " +
						"({InOutMainID},{InOutSubID},{'MatInCode'},(-1) * {InQuantity},(-1) * {InMoney},{FactPrice},(-1) * {BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";

					//主表无自动编号
					strSql = strSql.Replace("{InOutMainID}",strBillId);
                                
					//替换SQL语句中参数
					strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillSub.Rows[i]);

					//将语句添加到SQL表中
					myDataRow = dtAccessSub.NewRow();
					myDataRow["CommandText"] = strSql;
					dtAccessSub.Rows.Add(myDataRow);
				}
				#endregion

				#region 其它操作				
				// Queued after the main insert and every detail insert, with mode argument 1 and
				// the generated id. It is then passed through ColReplace with the main row for
				// anything left in the text.
				strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},1";
				strSql = strSql.Replace("{InOutMainID}",strBillId);
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMain.Rows[0]);
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
                    
				// Queued last, with bill code 1021, the BillDate text with each single quote
				// doubled, an empty item code and option 1. For example, a date text a'b becomes
				// 'a''b'. ColReplace is then given a null row.
				strSql = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
				strSql = strSql.Replace("{'BillCode'}","'" + 1021 + "'");
				strSql = strSql.Replace("{'BillDate'}","'" + strBillDate.Replace("'","''") + "'");
				strSql = strSql.Replace("{'ItemCode'}","''");
				strSql = strSql.Replace("{Option}","1");
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,null);
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);	
				#endregion
				#endregion

				#region 执行SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// After a successful Execute, a one-row BillIdCode table is added to the result.
				// It holds BillId as an Int32 parsed from strBillId and BillCode as text, which
				// tells the caller the id and code that were assigned.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					// Any error while building that table is swallowed, and true is still
					// returned, so the caller may get no BillIdCode table. int.Parse throws on a
					// non-integer id, and Tables.Add throws if OutDataSet already has a table with
					// that name.
					try
					{
						System.Data.DataTable dtBillIdCode = new DataTable("BillIdCode");
						dtBillIdCode.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						dtBillIdCode.Columns.Add("BillCode",System.Type.GetType("System.String"));
						System.Data.DataRow myDataRowBillIdCode = dtBillIdCode.NewRow();
						myDataRowBillIdCode["BillId"] = int.Parse(strBillId);
						myDataRowBillIdCode["BillCode"] = strBillCode;
						dtBillIdCode.Rows.Add(myDataRowBillIdCode);
						OutDataSet.Tables.Add(dtBillIdCode);
					}
					catch{}
					
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}

		#endregion

		#region 更新操作
		/// <summary>
		/// 更新操作
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// BillMainDataTable,BillSubDataTable)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// BillMainDataTable--单据主表的Table,其中列名与数据库名相同
		/// BillSubDataTable--单据从表的Table,其中列名与数据库名相同,要添加索引亲</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true   失败false</returns>
		public bool UpdateOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Rewrites a bill in one batch under the transaction flag. The batch holds the stock
			// action with mode 2 and two nulls, an INSERT of the main row, one INSERT per detail
			// row, and then the stock action with mode 1. Unlike InsertOperation, no id or code is
			// generated, and no Replace of {InOutMainID} or {'InOutCode'} runs first. Those
			// placeholders reach ColReplace together with the main row, and each detail INSERT
			// gets only its own detail row.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//该操作要使用事务对象
				myDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
                            
				//替换SQL语句,并获取BaseSetSQL语句                            
				string strSql;
				System.Data.DataRow myDataRow;
				#region 主表
                            
				System.Data.DataTable dtBillMain = InDataSet.Tables["BillMainDataTable"];
                            
				//删除物料信息
				strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},2,null,null";
				// The mode 2 call is added first, so it comes before the main-row INSERT in
				// DataAccessSub; the statements sit in that table in the order they are added.
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMain.Rows[0]);
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);

				// Same column list and fixed values as in InsertOperation: BillCode '1021' and
				// flags 1, 1 and 0. A change to one statement has to be made in both methods.
				strSql = "INSERT INTO Gy_InOutMain " +
					"(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
					"({InOutMainID},{'InOutCode'},'1021',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},1,1,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMain.Rows[0]);
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
				#endregion
                
				#region 从表
				System.Data.DataTable dtBillSub = InDataSet.Tables["BillSubDataTable"];
				// Same sign handling as on insert: an incoming InQuantity of 3 is written as -3,
				// while FactPrice is kept as given. An empty BillSubDataTable leaves the rewritten
				// bill without detail rows.
				for(int i=0;i<dtBillSub.Rows.Count;i++)
				{
					strSql = "INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES " +
						"({InOutMainID},{InOutSubID},{'MatInCode'},(-1) * {InQuantity},(-1) * {InMoney},{FactPrice},(-1) * {BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";

					//替换SQL语句中ID参数，忽略自动编号列
					strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillSub.Rows[i]);
                                
					//将语句添加到SQL表中
					myDataRow = dtAccessSub.NewRow();
					myDataRow["CommandText"] = strSql;
					dtAccessSub.Rows.Add(myDataRow);
				}
				#endregion

				#region 添加其它语句
				// The mode 1 call is queued after every detail INSERT, mirroring the end of
				// InsertOperation, and again takes its values from row 0 of the main table.
				strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},1";
				strSql = ReplaceSqlCommandText.ColReplace(strSql,dtInOperation,dtBillMain.Rows[0]);
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);

				#endregion
				#endregion
                            
				#region 执行SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// Unlike InsertOperation, no BillIdCode table is added on success; the caller
				// already supplied the bill's id.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
				#endregion
 
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}
		#endregion

		#region 删除操作
		/// <summary>
		/// 删除操作
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true   失败false</returns>
		public bool DeleteOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Queues a single Kf_Sp_StockExitAction call with mode 2 under the transaction flag,
			// and issues no DELETE statement itself. InOutMainID is taken from QueryCondition
			// through RowReplace.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//该操作要使用事务对象
				myDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
                                        
				System.Data.DataRow myDataRow;
				#region 物料及调货单
				//替换SQL语句,并获取BaseSetSQL语句
				string strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},2";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
				#endregion
				#endregion

				#region 执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// Returns the result of Execute without checking whether any bill matched the
				// given InOutMainID.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				return false;				
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}

		#endregion

		#region 审核单据
		/// <summary>
		/// 审核单据
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true  失败 false</returns>
		public bool CheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Queues Kf_Sp_StockExitAction with mode 3, plus Checker and CheckDate as quoted
			// placeholders. RowReplace fills them, along with InOutMainID, from QueryCondition.
			// ISTransactionOption is not set here.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
                                        
				System.Data.DataRow myDataRow;

				//替换SQL语句,并获取BaseSetSQL语句
				string strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},3,{'Checker'},{'CheckDate'}";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				#region 执行SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// The result of Execute is returned as is; there is no missing-bill check like the
				// one in QueryOneOperation.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}
		#endregion
		#region 反审核单据
		/// <summary>
		/// 反审核单据
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true  失败 false</returns>
		public bool AbandonCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Queues Kf_Sp_StockExitAction with mode 4 and only InOutMainID from QueryCondition,
			// with no checker fields and no transaction flag.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];
                                        
				System.Data.DataRow myDataRow;

				//替换SQL语句,并获取BaseSetSQL语句
				string strSql = "Exec Kf_Sp_StockExitAction {InOutMainID},4";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				#region 执行SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}
		#endregion

		#region 汇总操作1 物料汇总
		/// <summary>
		/// 汇总操作1 查询单据及物料汇总
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true  失败 false</returns>
		public bool QueryCollect1Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Loads the same main row as QueryOneOperation. The detail SELECT is replaced by the
			// table function dbo.Kf_Fn_GetInOutCollectMaterial for the same InOutMainID, but its
			// result keeps the name BillSubDataTable, so callers read it under the usual table
			// name.
			try
			{
				#region 替换SQL语句参数 
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];

				System.Data.DataRow myDataRow;

				//------------BillMainDataTable-----------------
				//替换SQL语句,并获取BaseSetSQL语句
				string strSql = "SELECT * FROM Kf_V_StockExitMain WHERE InOutMainID={InOutMainID}";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillMainDataTable";
				dtAccessSub.Rows.Add(myDataRow);

				//--------BillSubDataTable--------- 				
				//替换SQL语句,并获取BaseSetSQL语句
				strSql = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillSubDataTable";
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				#region SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					// Same missing-bill rule as QueryOneOperation: no main row means false plus
					// the bill-not-found message, even though Execute succeeded.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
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
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}

		#endregion

		#region 汇总操作2 单据汇总
		/// <summary>
		/// 汇总操作2 查询单据及数量汇总
		/// </summary>
		/// <param name="InDataSet">包含下列表Table(InOperation在引成程序调用时自动加入分布层参数,
		/// QueryCondition可无)
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// QueryCondition--查询条件表 
		///		QueryOptCode--条件查询列名		QueryOptName--条件查询列显示名 		QueryOptValue--条件查询参数值 		QueryOptValueName--条件查询参数显示值
		/// 	QueryOptMark--分组标志   0无关系,1 and,2 or		QueryOptSymbol-- 关系符   0无逻辑关系,1=,2&lt,3&gt,4&lt=,5&gt=,6 like,7 Not like</param>
		/// <param name="OutDataSet">返回DataSet</param>
		/// <returns>成功 true  失败 false</returns>
		public bool QueryCollect2Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Identical to QueryCollect1Operation except that the detail rows come from
			// dbo.Kf_Fn_GetInOutCollectQuantity, again returned as BillSubDataTable.
			try
			{
				#region 替换SQL语句参数 
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];

				System.Data.DataRow myDataRow;

				//------------BillMainDataTable-----------------
				//替换SQL语句,并获取BaseSetSQL语句
				string strSql = "SELECT * FROM Kf_V_StockExitMain WHERE InOutMainID={InOutMainID}";
				System.Data.DataTable dtQueryCondition;
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillMainDataTable";
				dtAccessSub.Rows.Add(myDataRow);

				//--------BillSubDataTable--------- 				
				//替换SQL语句,并获取BaseSetSQL语句
				strSql = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
				dtQueryCondition = InDataSet.Tables["QueryCondition"];
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtQueryCondition);

				//将语句添加到SQL表中
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "BillSubDataTable";
				dtAccessSub.Rows.Add(myDataRow);
				#endregion

				#region SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					// An empty BillMainDataTable turns a successful Execute into false and adds
					// the bill-not-found message to OutDataSet.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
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
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());

				return false;
			}
		}

		#endregion

		#region 查询当前物料的库存
		/// <summary>
		/// 查询当前物料的库存
		/// </summary>
		/// <param name="InDataSet">包含下列表Table
		/// InOperation--操作类型，此操作为分布层有关参数 
		/// InParameter--In参数表 
		///		WareHouseCode--仓库编码		MatInCode--物料编码列表</param>
		/// <param name="OutDataSet">返回DataSet,其中ReturnTable为返回的数据表</param>
		/// <returns>成功 true  失败false</returns>
		public bool QueryNowQuantityOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			// Returns MatInCode and NowQuantity from Kf_NowQuantity for one warehouse in a table
			// named ReturnTable. Both WareHouseCode and MatInCode are read from the InParameter
			// table, not QueryCondition.
			try
			{
				#region 替换SQL语句参数
				//获取操作类型
				System.Data.DataTable dtInOperation = InDataSet.Tables["InOperation"];
				//获取数据连接字符串
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();

				//实例化DataSet
				DataAccessParameter myDataAccessParameter = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);

				//读取SQL表信息
				System.Data.DataTable dtAccessSub = myDataAccessParameter.Tables["DataAccessSub"];


				//替换SQL语句,并获取BaseSetSQL语句		
				string strSql = "SELECT MatInCode, NowQuantity FROM Kf_NowQuantity WHERE WareHouseCode = {'WareHouseCode'} and MatInCode in ";
				System.Data.DataTable dtInParameter;
				dtInParameter = InDataSet.Tables["InParameter"];
				// Built in two parts. First the base text, ending in "in ", gets {'WareHouseCode'}
				// from InParameter through RowReplace. Then "({MatInCode})" is run through
				// RowReplace on the same table, and that text goes to Kf_Move.BuildQuotedInList.
				// The list is appended directly after "in ".
				strSql = ReplaceSqlCommandText.RowReplace(strSql,dtInOperation,dtInParameter) + Kf_Move.BuildQuotedInList(ReplaceSqlCommandText.RowReplace("({MatInCode})",dtInOperation,dtInParameter));

				//将语句添加到SQL表中
				System.Data.DataRow myDataRow;
				myDataRow = dtAccessSub.NewRow();
				myDataRow["CommandText"] = strSql;
				myDataRow["ReturnDataTableName"] = "ReturnTable";
				dtAccessSub.Rows.Add(myDataRow);
				#endregion
				#region 执行SQL语句
				//执行SQL语句
				AccessSqlCommand myAccessSqlCommand = new AccessSqlCommand(myDataAccessParameter);
				// Success depends only on Execute; a material with no stock row is simply absent
				// from ReturnTable.
				if(myAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}				
				#endregion
			}
			catch(Exception Err)
			{
				OutDataSet = new DataSet();
				//将异常添加到返回EXCEPTION表中
				AddExceptionTable myAddExceptionTable = new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}
		#endregion
	}
}
