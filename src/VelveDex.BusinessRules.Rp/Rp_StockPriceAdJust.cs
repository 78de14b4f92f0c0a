/*
 * Runs the operations on a stock price adjustment bill, identified in its commands by the code
 * '1370': list query, single-bill query, insert, update, delete, check and abandon check. Each
 * public method reads the connection string from the first row of the input "InOperation" table
 * and builds a DataAccessParameter from it. It then appends SQL texts as rows of that parameter's
 * "DataAccessSub" table and runs the whole queue with one AccessSqlCommand.Execute call.
 * Placeholders in braces are filled by ReplaceSqlCommandText from InOperation and from a bill row
 * or the QueryCondition table. When an exception is thrown, every method returns false with a new
 * OutDataSet holding only the table built by AddExceptionTable.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Has no fields, so each call builds its own parameter objects and queues, and calls share no
	/// state.
	/// </summary>
	public class Rp_StockPriceAdJust
	{
		public Rp_StockPriceAdJust()
		{
		}
		#region 单据列表查询

		/// <summary>
		/// Builds one SELECT over the view Rp_V_StockPriceAdJust, filtered by the QueryCondition
		/// table, and returns its rows as "BaseSetDataTable" in OutDataSet.
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "查询主表"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				// Only row 0 of InOperation is read; an empty InOperation table throws here, and
				// the catch below turns that into a false result.
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				// CreateQueryConditionString turns the QueryCondition rows into the text placed
				// after WHERE.
				string ConditionString=CreateQueryConditionString.Create(QueryCondition);

				string CommandText="SELECT * FROM Rp_V_StockPriceAdJust  ";
				// An empty condition string leaves out the WHERE clause, so every row of the view
				// is returned.
				if (ConditionString!="")
				{
					CommandText=CommandText + " WHERE " + ConditionString;
				}
				// Sorting by main ID and then sub ID keeps each bill's lines together and in line
				// order.
				CommandText= CommandText+" ORDER BY AdjustMainID,AdjustSubID ";

                // The third argument is null, so only InOperation values can fill placeholders in
                // this query.
                CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,null);
				DataRow addRow=DASub.NewRow();
				addRow["CommandText"]=CommandText;
				// The ReturnDataTableName names the table in OutDataSet that receives this
				// command's result.
				addRow["ReturnDataTableName"]="BaseSetDataTable";
				DASub.Rows.Add(addRow);

				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				// On failure, OutDataSet is whatever Execute produced, and it is returned to the
				// caller unchanged.
				if (accessSqlCommand.Execute(out OutDataSet) != true ) 
				{
					return false;
				}

				#endregion

				return true;
			}
			catch(Exception e)
			{
				// The out parameter must be assigned on every path, so a fresh DataSet is created
				// just to carry the exception text.
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		#endregion

		#region 单据查询

		/// <summary>
		/// 单据查询
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true，失败返回false</returns>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "查询单据表"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				// RowReplace takes {AdjustMainID} from the QueryCondition table, so the caller
				// must supply the bill's ID there.
				string CommandText="SELECT * FROM Rp_V_StockPriceAdJustMain WHERE AdjustMainID={AdjustMainID}";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);

				DataRow addRow=DASub.NewRow();
				addRow["CommandText"]=CommandText;
				addRow["ReturnDataTableName"]="BillMainDataTable";
				DASub.Rows.Add(addRow);

				// The line query is queued in the same parameter, so the header and its lines come
				// back from the single Execute call below.
				CommandText="SELECT * FROM Rp_V_StockPriceAdJustSub WHERE AdjustMainID={AdjustMainID} ORDER BY AdjustSubID ";
				QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);

				addRow=DASub.NewRow();
				addRow["CommandText"]=CommandText;
				addRow["ReturnDataTableName"]="BillSubDataTable";
				DASub.Rows.Add(addRow);

				AccessSqlCommand accessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				if (accessSqlCommand.Execute(out OutDataSet) != true ) 
				{
					return false;
				}

				// Execute can succeed and still return no header row when the ID matches nothing.
				// The message is then added to the same OutDataSet, and false is returned.
				if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
				{
					AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
					return false;
				}
				
				#endregion

				return true;
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		#endregion

		#region 单据新增

		/// <summary>
		/// 单据新增
		/// </summary>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "数据组织"     
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// The flag is set before any command is queued, so it covers the header insert,
				// the line inserts and both stored procedure calls.
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;  //设置事务执行方式
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				//单据主表数据命令组织
				string CommandText;
				// The BillCode column always receives the literal '1370', the same code passed to
				// GetBillIdCode and Gy_Sp_GetIdCode below.
				CommandText= "INSERT INTO Rp_AdjustMain " +
							 "(AdjustMainID,AdjustCode,BillCode,BillDate,KjYear,Period,CountermanCode,Remark,Maker,MakeDate) " +
							 "VALUES " +
							 "({AdjustMainID},{'AdjustCode'},'1370',{'BillDate'},{KjYear},{Period},{'CountermanCode'},{'Remark'},{'Maker'},{'MakeDate'}) ";

				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];
				string BillDateStr=BillMainDataTable.Rows[0]["BillDate"].ToString();
				string AdjustMainID=null;
				string BillCode=null;
				GetBillIdCode GetBillIdCode=new GetBillIdCode();
				// The new bill's ID and code are fetched before anything is queued. If that call
				// fails, its OutDataSet is returned and no command runs.
				if (GetBillIdCode.ServerExecute(InOperation,"1370",BillDateStr,"",false,out AdjustMainID,out BillCode,out OutDataSet)==false)
				{
					return false;
				}
				// The generated ID and code are written in first, so ColReplace no longer finds
				// those placeholders and fills the rest from the header row. Any AdjustMainID in
				// the header row is therefore ignored.
				CommandText=CommandText.Replace("{AdjustMainID}",AdjustMainID);
				CommandText=CommandText.Replace("{'AdjustCode'}","'"+BillCode+"'");
				// Only row 0 of BillMainDataTable is used; any further header rows are ignored.
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);

				DataRow DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//单据子表数据命令组织
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				// Queues one INSERT per line row. With zero rows, only the header is saved.
				for(int i=0;i<BillSubDataTable.Rows.Count;i++)
				{
					#region
					CommandText="INSERT INTO Rp_AdjustSub "+
								"(AdjustMainID,AdjustSubID,MatInCode,AdjustPrice,CostPrice,RemarkSub) "+
								"VALUES "+
								"({AdjustMainID},{AdjustSubID},{'MatInCode'},{AdjustPrice},{CostPrice},{'RemarkSub'}) ";

					// Every line gets the generated header ID. AdjustSubID and the other values
					// come from the line row itself.
					CommandText=CommandText.Replace("{AdjustMainID}",AdjustMainID);
					CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillSubDataTable.Rows[i]);

					DataRow=DASub.NewRow();
					DataRow["CommandText"]=CommandText;
					DASub.Rows.Add(DataRow);
					#endregion
				}

				//修改金额
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},1";
				// Action 1 of the stored procedure is queued after the header and line inserts.
				CommandText=CommandText.Replace("{AdjustMainID}",AdjustMainID);
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);

				DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);		
																	
				//自动获取编码
				CommandText="Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
				CommandText=CommandText.Replace("{'BillCode'}","'"+"1370"+"'");
				// Quotes inside the date are doubled, so a value such as O'x becomes the literal
				// 'O''x'.
				CommandText=CommandText.Replace("{'BillDate'}","'"+BillDateStr.Replace("'","''")+"'");
				CommandText=CommandText.Replace("{'ItemCode'}","''");
				CommandText=CommandText.Replace("{Option}","1");
				// A null row means only InOperation values can fill any remaining placeholders.
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,null);

				DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				#endregion

				#region "执行数据对象"
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				if (AccessSqlCommand.Execute(out OutDataSet)!=true)
				{
					return false;
				}
				// Returns the generated ID and code to the caller as a one-row "BillIdCode" table
				// added to OutDataSet.
				try
				{
					DataTable BillIdCodeDataTable=new DataTable("BillIdCode");
					BillIdCodeDataTable.Columns.Add("BillId",Type.GetType("System.Int32"));
					BillIdCodeDataTable.Columns.Add("BillCode",Type.GetType("System.String"));
					DataRow BillIdCodeDataRow=BillIdCodeDataTable.NewRow();
					// int.Parse throws if the generated ID is not an integer. The empty catch
					// below swallows that, along with any other failure here, and the method still
					// returns true.
					BillIdCodeDataRow["BillId"]=int.Parse(AdjustMainID);
					BillIdCodeDataRow["BillCode"]=BillCode;
					BillIdCodeDataTable.Rows.Add(BillIdCodeDataRow);
					OutDataSet.Tables.Add(BillIdCodeDataTable);
				}
				catch
				{}
				#endregion

				return true;
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		#endregion

		#region 修改单据
		/// <summary>
		/// 修改单据
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "数据组织"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// The flag covers the whole queue: action 2, the re-inserted header and lines, and
				// action 1.
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;  //设置事务执行方式
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				string CommandText;
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];

				//单据回退
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},2,null,null";
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRow DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//单据表数据命令组织
				CommandText="INSERT INTO Rp_AdjustMain " +
							"(AdjustMainID,AdjustCode,BillCode,BillDate,KjYear,Period,CountermanCode,Remark,Maker,MakeDate) " +
							"VALUES " +
							"({AdjustMainID},{'AdjustCode'},'1370',{'BillDate'},{KjYear},{Period},{'CountermanCode'},{'Remark'},{'Maker'},{'MakeDate'}) ";

				// No new ID or code is generated here. AdjustMainID and AdjustCode must both be
				// present in the header row for the placeholders to be filled.
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);
				DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//单据子表数据命令组织
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				for(int i=0;i<BillSubDataTable.Rows.Count;i++)
				{
					#region
					CommandText="INSERT INTO Rp_AdjustSub "+
								"(AdjustMainID,AdjustSubID,MatInCode,AdjustPrice,CostPrice,RemarkSub) "+
								"VALUES "+
								"({AdjustMainID},{AdjustSubID},{'MatInCode'},{AdjustPrice},{CostPrice},{'RemarkSub'}) ";

					// AdjustMainID is not replaced separately, so each line row must carry the
					// header's AdjustMainID itself.
					CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillSubDataTable.Rows[i]);

					DataRow=DASub.NewRow();
					DataRow["CommandText"]=CommandText;
					DASub.Rows.Add(DataRow);
					#endregion
				}

				//修改金额
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},1";
				// As in InsertOperation, action 1 is queued after the header and line inserts.
				CommandText=ReplaceSqlCommandText.ColReplace(CommandText,InOperation,BillMainDataTable.Rows[0]);

				DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);		
				#endregion

				#region "执行数据对象"

				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				if (AccessSqlCommand.Execute(out OutDataSet)!=true)
				{
					return false;
				}
				#endregion

				return true;
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		#endregion

		#region 删除单据
		/// <summary>
		/// 删除单据
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "数据组织"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// The transaction flag is set here even though only one command is queued.
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;  //设置事务执行方式
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				string CommandText;
				//单据回退
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},2";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//执行数据集
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				// The result of Execute is passed straight back; OutDataSet holds whatever Execute
				// produced.
				if (AccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}				

				#endregion
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		#endregion

		#region 审核单据
		/// <summary>
		/// 审核单据
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "数据组织"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Unlike insert, update and delete, the transaction flag is not set, so
				// DataAccessMain keeps whatever value its constructor gave it.
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				string CommandText;
				//单据审核
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},3,{'Checker'},{'CheckDate'}";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//执行数据集
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				// Success or failure is simply the result of Execute, with no extra check on the
				// returned tables.
				if (AccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}				

				#endregion

			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		#endregion

		#region 弃审单据
		/// <summary>
		/// 弃审单据
		/// </summary>
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true,失败返回false</returns>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				#region "数据组织"

				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// As in CheckOperation, the transaction flag is left unset.
				DataTable DASub=DataAccessParameter.Tables["DataAccessSub"];

				string CommandText;
				//单据弃审
				CommandText="Exec Rp_Sp_StockPriceAdjustAction {AdjustMainID},4";
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperation,QueryCondition);
				DataRow DataRow=DASub.NewRow();
				DataRow["CommandText"]=CommandText;
				DASub.Rows.Add(DataRow);

				//执行数据集
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				// OutDataSet is returned as Execute filled it, whether the call succeeded or not.
				if (AccessSqlCommand.Execute(out OutDataSet)==true)
				{
					return true;
				}
				else
				{
					return false;
				}				

				#endregion
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable AddExceptionTable=new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		#endregion
	}
}
