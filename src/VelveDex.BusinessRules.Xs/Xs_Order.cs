/*
 * Builds SQL text for sales order headers and lines and passes it to the data access layer. Each
 * operation method reads the connection string from the first row of the InOperation table, wraps
 * it in a DataAccessParameter, appends one or more command rows to its DataAccessSub table, and
 * runs them with a single AccessSqlCommand.Execute call. Queries name each result through
 * ReturnDataTableName, and the single-order reads fail when the BillMainDataTable result has no
 * rows. Insert, Update and Delete set ISTransactionOption to 1 and queue commands in a fixed
 * order, while the state-change methods each queue one Xs_Sp_OrderAction call with their own
 * action code. On any exception every method replaces OutDataSet with a new DataSet holding the
 * exception text and returns false.
 */
using System;
using System.Data;
using System.IO;
using VelveDex.BR.BusinessRules;
using VelveDex.BR.Common;
using VelveDex.DA;
namespace VelveDex.BusinessRules.Xs
{
	/// <summary>
	/// 类：框架销  售 订 单  处  理 类
	/// </summary>
	public class Xs_Order
	{
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		public Xs_Order()
		{
		}
		#endregion 构造函数

		#region 查  询
		/// <summary>
		/// 查询(操作代码:1200)
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：ConditionQueryOperation类方法：查询录入或待审核的记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				// InOperation must have at least one row; with none, Rows[0] throws and the catch
				// turns that into a false result with an exception table. The same InOperation
				// table goes to DataAccessParameter here and to every later RowReplace or
				// ColReplace call.
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表

				#region SQL命令一
				//查询条件字符串 
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
				// CreateQueryConditionString builds the filter from the caller's QueryCondition
				// table, and the returned string is appended to the SQL with only the adjustment
				// made below.
				string QueryConditionString=CreateQueryConditionString.Create(QueryCondition);

				string SqlCommandText = "SELECT * FROM Xs_V_Order ";
				// An empty condition string adds no WHERE clause, so every row of Xs_V_Order is
				// returned, still ordered by OrderMainID and then OrderSubID.
				if(QueryConditionString!="")
				{
					// The whole condition is uppercased before it is appended, which also
					// uppercases any quoted values in it. The Replace then unwraps one quoted
					// list: a='in (1,2)' becomes A='IN (1,2)' and then A IN (1,2). Only that exact
					// text is rewritten, so a form with spaces around the equals sign stays
					// quoted.
					SqlCommandText+=" WHERE "+QueryConditionString.ToUpper().Replace("='IN (1,2)'"," IN (1,2)");
				}

				// '排序要求
				SqlCommandText+=" ORDER BY OrderMainID,OrderSubID ";

				// '实行内容替换
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,null);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				// One row in DataAccessSub is one command. This select is complete here, ORDER BY
				// included, and RowReplace was given InOperation with no condition table.
				DataRowNew["CommandText"]=SqlCommandText;
				// Results are named by this column. QueryOneOperation reads
				// OutDataSet.Tables["BillMainDataTable"], which it names the same way, so this
				// method's rows are found under "ReturnTable".
				DataRowNew["ReturnDataTableName"]="ReturnTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				// Execute assigns OutDataSet in both branches, and its bool is returned unchanged
				// with no check on the number of rows.
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					//返回值
					return true; 
				}
				else
				{
					//返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类

			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				// Any exception, including a missing table or column in InDataSet, discards
				// whatever OutDataSet held. It is replaced by a fresh DataSet that only
				// AddExceptionTable fills, using Error.ToString() as the text.
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 查询(操作代码:1200)
		/// </summary>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：QueryOneOperation类方法：查询一条记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				// This placeholder has no quotes, unlike the {'name'} form used elsewhere, so
				// whatever value replaces it goes into the WHERE clause as a bare token.
				string SqlCommandText = "SELECT * FROM Xs_V_OrderMain WHERE OrderMainID={OrderMainID}";

				// '实行内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				// The two results are named BillMainDataTable and BillSubDataTable. These are the
				// same table names InsertOperation and UpdateOperation read from InDataSet.
				DataRowNew["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令
				
				#region SQL命令二
				// The lines query is built from the same InOperation and QueryCondition inputs as
				// the header query, and its rows come back ordered by OrderSubID.
				SqlCommandText = "SELECT * FROM Xs_V_OrderSub WHERE OrderMainID={OrderMainID} ORDER BY OrderSubID ";

				// '实行内容替换
				QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillSubDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令	

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// A successful run with no header row counts as failure: the lines result
					// stays in OutDataSet, an error message table is added, and false is returned.
					// If no table of that name exists, the access throws and the catch replaces
					// OutDataSet.
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						//添加错误信息到输出数据集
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
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
 
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}
		#endregion 查询

		#region 插入 驳 修改 删除 审核 反审
		/// <summary>
		/// 插入操作(操作代码:2) 
		/// </summary>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：表插入操作
			作用：InsertOperation类方法：可以处理单表或多表的插入操作 
			日期：2005.07.30 
			*/ 
			#endregion 作用

			try
			{
				#region Talbe
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集主表(事务控制表)
				DataTable DataAccessMain = ParaDataSet.Tables["DataAccessMain"];
				// Insert, Update and Delete set this flag on the first DataAccessMain row. The
				// query methods and the single-call state methods leave it as DataAccessParameter
				// created it. Every command queued below runs in the one Execute call at the end.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion Talbe

				#region 业务处理
				string SqlCommandText = "";

				//获取内码与单据码
				//执行自动生成单据内码与单据码 (如果获取自己单据则取消自己号码)
				string OrderMainID;
				string OrderCode = "";
				DataTable BillMainDataTable1 = InDataSet.Tables["BillMainDataTable"];
				// BillDate is read from the first header row only, and each call inserts one
				// order. An empty BillMainDataTable throws here and ends in the catch.
				string BillDate = BillMainDataTable1.Rows[0]["BillDate"].ToString();
				GetBillIdCode myGetBillIdCode = new GetBillIdCode();
				// The ID and code are obtained before any SQL is built because both are written
				// into the header and every line. On failure the method returns false with the
				// OutDataSet that ServerExecute produced, and no command in DataAccessSub has been
				// run.
				if(!myGetBillIdCode.ServerExecute(InOperation, "1210", BillDate, "", false, out OrderMainID, out OrderCode,out OutDataSet))return false;

				#region 
				// 主表
				SqlCommandText = "INSERT INTO Xs_OrderMain ";
				SqlCommandText+= "(OrderMainID,OrderCode,BillDate,KjYear,Period,PersonCode,BaccCode,Maker,MakeDate,Remark, ";
				SqlCommandText+= " MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) ";
				SqlCommandText+= "VALUES ( ";
				SqlCommandText+= "{OrderMainID},{'OrderCode'},{'BillDate'},{KjYear},{Period},{'PersonCode'},{'BaccCode'},{'Maker'},{'MakeDate'},{'Remark'}, ";
				SqlCommandText+= "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				// These two placeholders are replaced before ColReplace sees the text, so the
				// generated ID and code take priority over any OrderMainID or OrderCode values in
				// the header row.
				SqlCommandText = SqlCommandText.Replace("{OrderMainID}",OrderMainID);
				SqlCommandText = SqlCommandText.Replace("{'OrderCode'}","'"+OrderCode+"'");
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillMainDataTable1.Rows[0]);
				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				// Insert command rows set no ReturnDataTableName.
				DataAccessSub.Rows.Add(DataRowNew);

				// 子表
				DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
				// Each line row adds one INSERT. With zero lines, only the header insert, the
				// action call and the release call are queued.
				for (int iSub = 0; iSub < BillSubDataTable.Rows.Count; iSub++)
				{
					SqlCommandText = "INSERT INTO Xs_OrderSub ";
					SqlCommandText+= "(OrderMainID,OrderSubID,MatInCode,Quantity,Price,FMoney,ConDate,BoxQuantity,UnitWeight,RemarkSub, ";
					SqlCommandText+= " SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) ";
					SqlCommandText+= "VALUES ( ";
					SqlCommandText+= "{OrderMainID},{OrderSubID},{'MatInCode'},{Quantity},{Price},{FMoney},{'ConDate'},{BoxQuantity},{UnitWeight},{'RemarkSub'}, ";
					SqlCommandText+= "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					// Each line gets the generated header ID rather than any OrderMainID in its
					// own row. OrderSubID and the other values stay as placeholders for ColReplace
					// with that line's row.
					SqlCommandText = SqlCommandText.Replace("{OrderMainID}",OrderMainID);
					SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillSubDataTable.Rows[iSub]);
					//数据访问层参数数据集添加命令表
					DataRowNew=DataAccessSub.NewRow();
					DataRowNew["CommandText"]=SqlCommandText;
					DataAccessSub.Rows.Add(DataRowNew);
				}
				#endregion

				#region 审核
				// 内容替换
				SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},1"; 
				// Action code 1 is queued after the header and all line inserts, so in the command
				// list this procedure call follows every insert. The ColReplace pass after it is
				// given the header row.
				SqlCommandText = SqlCommandText.Replace("{OrderMainID}",OrderMainID);
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillMainDataTable1.Rows[0]);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion

				#region 取消内码与单据码占用 (如果获取自己单据则取消自己号码)
				// 内容替换
				SqlCommandText = "Exec Gy_Sp_GetIdCode {'OrderCode'},{'BillDate'},{'ItemCode'},{Option}"; 
				// Despite the placeholder's name, this first argument gets the same "1210" literal
				// that was passed to ServerExecute, not the generated OrderCode.
				SqlCommandText = SqlCommandText.Replace("{'OrderCode'}","'"+"1210"+"'");
				// Single quotes in the date are doubled before the value is quoted, so a value a'b
				// is written as 'a''b'.
				SqlCommandText = SqlCommandText.Replace("{'BillDate'}","'"+BillDate.Replace("'","''")+"'");
				SqlCommandText = SqlCommandText.Replace("{'ItemCode'}","''");
				// ItemCode is sent as an empty string and Option as 1. This call is queued last,
				// after the action call.
				SqlCommandText = SqlCommandText.Replace("{Option}","1"); 
				// ColReplace gets a null row here, so only InOperation is offered for any
				// remaining placeholders.
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,null);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion
				
				#endregion

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				// On success, the generated identifiers are added to the output so the caller
				// receives the ID and code that were assigned.
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					//ADD INSERT返回内码与码
					try
					{
						DataTable BillIdCode = new DataTable("BillIdCode");
						BillIdCode.Columns.Add("BillId" ,System.Type.GetType("System.Int32"));	
						BillIdCode.Columns.Add("BillCode" ,System.Type.GetType("System.String"));	
						DataRow myNewRow = BillIdCode.NewRow();
						// int.Parse throws if OrderMainID is not an integer string, and Tables.Add
						// throws if OutDataSet already has a BillIdCode table. In either case the
						// empty catch drops the table and the method still returns true.
						myNewRow["BillId"] = int.Parse(OrderMainID);
						myNewRow["BillCode"] = OrderCode;
						BillIdCode.Rows.Add(myNewRow);
						OutDataSet.Tables.Add(BillIdCode);
					}
					catch
					{}

					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类

			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 修改操作(操作代码:4) 
		/// </summary>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据修改操作
			作用：UpdateOperation类方法：可以处理单表或多表的修改操作 
			日期：2005.06.09 
			*/ 
			#endregion 作用

			try
			{
				#region Table
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集主表(事务控制表)
				DataTable DataAccessMain = ParaDataSet.Tables["DataAccessMain"];
				// As in InsertOperation, the commands are flagged with ISTransactionOption 1 and
				// run together by one Execute call.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion Talbe

				#region 业务处理
				// Only the first header row is used, so BillMainDataTable must hold at least one
				// row.
				DataTable BillMainDataTable = InDataSet.Tables["BillMainDataTable"];
				string SqlCommandText = "";

				// 恢复库存帐  
				SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},2,null,null"; 
				// The first command sends action code 2, the code DeleteOperation sends on its
				// own, here with two extra null arguments. It is queued before the inserts below.
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
			
				// 主表
				SqlCommandText = "INSERT INTO Xs_OrderMain ";
				SqlCommandText+= "(OrderMainID,OrderCode,BillDate,KjYear,Period,PersonCode,BaccCode,Maker,MakeDate,Remark, ";
				SqlCommandText+= " MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) ";
				SqlCommandText+= "VALUES ( ";
				SqlCommandText+= "{OrderMainID},{'OrderCode'},{'BillDate'},{KjYear},{Period},{'PersonCode'},{'BaccCode'},{'Maker'},{'MakeDate'},{'Remark'}, ";
				SqlCommandText+= "{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				// Unlike the insert path, no ID or code is generated or substituted here. Every
				// placeholder, {OrderMainID} and {'OrderCode'} included, is left to ColReplace
				// with the header row and InOperation.
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);

				// 子表
				DataTable BillSubDataTable = InDataSet.Tables["BillSubDataTable"];
				// Lines are inserted from BillSubDataTable in row order, and each row supplies its
				// own OrderMainID and OrderSubID through ColReplace.
				for (int iSub = 0; iSub < BillSubDataTable.Rows.Count; iSub++)
				{
					SqlCommandText = "INSERT INTO Xs_OrderSub ";
					SqlCommandText+= "(OrderMainID,OrderSubID,MatInCode,Quantity,Price,FMoney,ConDate,BoxQuantity,UnitWeight,RemarkSub, ";
					SqlCommandText+= " SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) ";
					SqlCommandText+= "VALUES ( ";
					SqlCommandText+= "{OrderMainID},{OrderSubID},{'MatInCode'},{Quantity},{Price},{FMoney},{'ConDate'},{BoxQuantity},{UnitWeight},{'RemarkSub'}, ";
					SqlCommandText+= "{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillSubDataTable.Rows[iSub]);
					DataRowNew=DataAccessSub.NewRow();
					DataRowNew["CommandText"]=SqlCommandText;
					DataAccessSub.Rows.Add(DataRowNew);
				}
				
				// 重新记账
				SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},1"; 
				// Action code 1, the same code InsertOperation sends after its inserts, is the
				// last command, so it follows every header and line insert.
				SqlCommandText = ReplaceSqlCommandText.ColReplace(SqlCommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				// No BillIdCode table is added here; the output is exactly what Execute returned.
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类

			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 删除操作（操作代码:3） 
		/// </summary>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据删除操作
			作用：DeleteOperation类方法：可以处理单表或多表的删除操作 
			日期：2005.06.10 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集主表(事务控制表)
				DataTable DataAccessMain = ParaDataSet.Tables["DataAccessMain"];
				// Delete sets the same flag even though it queues only one command.
				DataAccessMain.Rows[0]["ISTransactionOption"]=1;

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				// Delete sends action code 2 with no extra arguments. The order ID is filled
				// through RowReplace from QueryCondition, not from a header row.
				string SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},2"; 

				// 内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);
				
				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 审核操作(操作代码:3) 
		/// </summary>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据审核操作
			作用：CheckOperation类方法：可以处理单表或多表的审核操作 
			日期：2005.06.10 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				// '内容替换
				string SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},3,{'Checker'},{'CheckDate'}"; 
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				// Check sends action code 3 plus {'Checker'} and {'CheckDate'}. All three
				// placeholders go to RowReplace with InOperation and QueryCondition, and this
				// single command is queued without setting ISTransactionOption.
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);
				
				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 反审操作
		/// </summary>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据反审操作
			作用：AbandonCheckOperation类方法：可以处理单表或多表的反审操作 
			日期：2005.06.10 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				// '内容替换
				string SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},4"; 
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				// AbandonCheck sends action code 4 with only the order ID, filled the same way as
				// in CheckOperation.
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 关闭操作
		/// </summary>
		public bool CloseOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据关闭操作
			作用：CloseOperation类方法：可以处理单表或多表的关闭操作 
			日期：2005.06.10 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				string SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},6";

				// 内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				// Close sends action code 6, and OpenOperation below sends 5. Both queue one
				// command without ISTransactionOption.
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 反关闭操作
		/// </summary>
		public bool OpenOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：单据反关闭操作
			作用：OpenOperation类方法：可以处理单表或多表的反关闭操作 
			日期：2005.06.10 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				string SqlCommandText = "Exec Xs_Sp_OrderAction {OrderMainID},5"; 

				// 内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				// Open sends action code 5, and its order ID comes from QueryCondition through
				// RowReplace.
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// 返回值
					return true; 
				}
				else
				{
					// 返回值
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}
		#endregion 插入 驳 修改 删除 审核 反审

		#region 采  购  销  售  生  产  自定义
		/// <summary>
		/// 订单采购计划(操作代码:1200)
		/// </summary>
		public bool QueryCollect1Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：QueryCollect1Operation类方法：查询一条记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				// The header read is the same as in QueryOneOperation. Among the three collect
				// queries, only the second command differs.
				string SqlCommandText = "SELECT * FROM Xs_V_OrderMain WHERE OrderMainID={OrderMainID}";

				// '实行内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令
				
				#region SQL命令二
				// The second result comes from the table-valued function
				// Kf_Fn_GetOrderCollectMaterial, called with the order ID and returned as
				// BillSubDataTable. No ORDER BY is added, so the rows keep the order the function
				// returns.
				SqlCommandText = "SELECT * FROM  dbo.Kf_Fn_GetOrderCollectMaterial({OrderMainID}) ";

				// '实行内容替换
				QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				// Re-reading Tables["QueryCondition"] returns the same table, so both commands are
				// built from the same inputs.
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillSubDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令	

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					// As in QueryOneOperation, an empty header result turns a successful run into
					// false with an error table added.
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						//添加错误信息到输出数据集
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
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
 
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
	
		}

		/// <summary>
		/// 订单成品应交货数量(操作代码:1200)
		/// </summary>
		public bool QueryCollect2Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：QueryCollect2Operation类方法：查询一条记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				string SqlCommandText = "SELECT * FROM Xs_V_OrderMain WHERE OrderMainID={OrderMainID}";

				// '实行内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令
				
				#region SQL命令二
				// Only the function differs from QueryCollect1Operation:
				// Kf_Fn_GetOrderCollectQuantity, again returned as BillSubDataTable.
				SqlCommandText = "SELECT * FROM dbo.Kf_Fn_GetOrderCollectQuantity({OrderMainID}) ";

				// '实行内容替换
				QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillSubDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令	

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						//添加错误信息到输出数据集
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
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
 
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 订单成品应交货金额(操作代码:1200)
		/// </summary>
		public bool QueryCollect3Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：QueryCollect3Operation类方法：查询一条记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表
				
				#region SQL命令一
				string SqlCommandText = "SELECT * FROM Xs_V_OrderMain WHERE OrderMainID={OrderMainID}";

				// '实行内容替换
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令
				
				#region SQL命令二
				// Kf_Fn_GetOrderCollectMoney supplies the lines. The header check after Execute is
				// the same as in the other collect queries.
				SqlCommandText = "SELECT * FROM dbo.Kf_Fn_GetOrderCollectMoney({OrderMainID}) ";

				// '实行内容替换
				QueryCondition = InDataSet.Tables["QueryCondition"];	//查询条件字符串  
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,QueryCondition);

				//数据访问层参数数据集添加命令表
				DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				DataRowNew["ReturnDataTableName"]="BillSubDataTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令	

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						//添加错误信息到输出数据集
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
				#endregion 执行数据访问类:框架数据库SQLCommand访问类
 
			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				//返回值 
				return false; 
			}
		}

		/// <summary>
		/// 引用查询(操作代码:引用查询)
		/// </summary>
		public bool QuoteQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 作用
			/*
			说明：获取符合条件的记录集
			作用：QuoteQueryOperation类方法：查询可引用的物料记录 
			日期：2005.05.16 
			*/ 
			#endregion 作用

			try
			{
				#region 指定数据表
				//指定接口参数数据集的运行操作表
				DataTable InOperation = InDataSet.Tables["InOperation"];
				
				//指定数据访问层参数数据集
				string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();	// 连接字符串
				DataAccessParameter ParaDataSet = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				//指定数据访问层参数数据集子表(SQL命令表)
				DataTable DataAccessSub = ParaDataSet.Tables["DataAccessSub"];
				#endregion 指定数据表

				#region SQL命令一
				//查询条件字符串 
				DataTable QueryCondition = InDataSet.Tables["QueryCondition"];
				string QueryConditionString=CreateQueryConditionString.Create(QueryCondition);

				// Reads Xs_V_MaterialDsc instead of order data. An empty condition returns every
				// row, ordered by MaterialCode and then ColorCode.
				string SqlCommandText = "SELECT * FROM Xs_V_MaterialDsc ";
				if(QueryConditionString!="")
				{
					// Unlike ConditionQueryOperation, the condition is appended unchanged, with no
					// uppercasing and no IN (1,2) rewrite.
					SqlCommandText+=" WHERE "+QueryConditionString;
				}

				// '排序要求
				SqlCommandText+=" Order By MaterialCode,ColorCode ";

				// '实行内容替换
				SqlCommandText = ReplaceSqlCommandText.RowReplace(SqlCommandText,InOperation,null);

				//数据访问层参数数据集添加命令表
				DataRow DataRowNew=DataAccessSub.NewRow();
				DataRowNew["CommandText"]=SqlCommandText;
				// There is a single result named ReturnTable, as in ConditionQueryOperation, and
				// an empty result still returns true.
				DataRowNew["ReturnDataTableName"]="ReturnTable";
				DataAccessSub.Rows.Add(DataRowNew);
				#endregion 数据库命令

				#region 执行数据访问类:框架数据库SQLCommand访问类
				AccessSqlCommand AccessSqlCommandObject = new AccessSqlCommand(ParaDataSet);
				if (AccessSqlCommandObject.Execute(out OutDataSet))
				{
					return true; 
				}
				else
				{
					return false; 
				}
				#endregion 执行数据访问类:框架数据库SQLCommand访问类

			}
			catch(Exception Error)
			{
				//添加错误信息到输出数据集
				OutDataSet=new DataSet();
				// As in every other method, the exception text replaces any partial OutDataSet.
				new AddExceptionTable(OutDataSet,"",Error.ToString());

				return false; 
			}
		}
		#endregion 采  购  销  售  生  产  自定义
	}
}
