/*
 * Builds and runs the SQL for sales price bills: filtered lists, one bill with its detail lines,
 * insert, update, delete, check and abandon-check, plus a reference-part lookup. Every public
 * method follows the same path: it reads the connection string from the first row of the caller's
 * "InOperation" table, wraps it in a DataAccessParameter, appends command rows to its
 * "DataAccessSub" table, and passes that to AccessSqlCommand.Execute, which fills OutDataSet.
 * Placeholders such as {PriceMainID} or {'Remark'} are filled from "QueryCondition",
 * "BillMainDataTable" or "BillSubDataTable" rows, with "InOperation" values also passed to the
 * replacers. Status changes go through Rp_Sp_SellPriceAction with action code 1 after insert or
 * update, 2 for delete, 3 for check and 4 for abandon check. The class has no fields, so calls
 * share no state and need no order.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// 商品报价管理
	/// </summary>
	public class Rp_SellPrice
	{
		/// <summary>
		/// Holds no state; each call builds its own DataAccessParameter, so one instance can serve
		/// any number of calls.
		/// </summary>
		public Rp_SellPrice()
		{}

		/// <summary>
		/// 条件查询报价单主表
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Any exception, including a missing table or row in InDataSet, is caught below and
			// reported as false with an exception table.
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				// Requires at least one row in "InOperation"; an empty table throws here and
				// reaches the catch block.
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				// Commands are queued as rows of this table, and Execute works from this table of
				// queued rows.
				DataTable dtSub = Para.Tables["DataAccessSub"];
					
				DataTable Table_QueryCondition = InDataSet.Tables["QueryCondition"];
				// An empty condition string leaves the query unfiltered, so every row of the view
				// is returned.
				string strWhereString = VelveDex.BR.Common.CreateQueryConditionString.Create(Table_QueryCondition);

				//条件查询报价单主表
				string strSql = "SELECT * FROM Rp_V_SellPrice ";
				if (strWhereString != "")
				{
					strSql += " WHERE "+strWhereString;
				}
				//插入排序方式SQL语句
				strSql += " ORDER BY PriceMainID,PriceSubID ";
				
				//SQL命令文本替换
				strSql = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strSql,Table_InOperation,null);
				// RowReplace above was given null for the key table, so only placeholders
				// resolvable from "InOperation" can be filled in this statement.
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strSql;
				// The result rows appear in OutDataSet under this table name, which callers must
				// use to read them.
				drSubCommandText["ReturnDataTableName"] = "ReturnTable";
				dtSub.Rows.Add(drSubCommandText);
				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					// On failure, OutDataSet is whatever Execute produced; no exception table is
					// added here.
					return false;
				}
			}
			catch(Exception ex)
			{
				// OutDataSet is an out parameter and must be assigned on every path, so a fresh
				// DataSet carries the error text back.
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 查询一行报价单主表
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				// Two SELECTs are queued so the bill header and its detail lines return together
				// in one OutDataSet.
				DataTable dtSub = Para.Tables["DataAccessSub"];
				//获得报价单表记录
				//SQL命令文本
				string strCmdCommandText = "SELECT * FROM Rp_V_SellPriceMain WHERE PriceMainID={PriceMainID}";
					
				//SQL命令文本替换
				DataTable Table_KeyValue = InDataSet.Tables["QueryCondition"];
				// {PriceMainID} is inserted unquoted, so the key value in "QueryCondition" must be
				// numeric text.
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strCmdCommandText,Table_InOperation,Table_KeyValue);
				DataRow drSubCommandTextMain = dtSub.NewRow();
				drSubCommandTextMain["CommandText"] = strCmdCommandText;
				drSubCommandTextMain["ReturnDataTableName"] = "BillMainDataTable";
				dtSub.Rows.Add(drSubCommandTextMain);

				//获得报价单子表记录
				//SQL命令文本
				strCmdCommandText = "SELECT * FROM Rp_V_SellPriceSub WHERE PriceMainID={PriceMainID} ORDER BY PriceSubID ";
					
				//SQL命令文本替换
				Table_KeyValue = InDataSet.Tables["QueryCondition"];
				// The same key row fills the detail query, so both results describe the same bill.
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strCmdCommandText,Table_InOperation,Table_KeyValue);
				DataRow drSubCommandTextSub = dtSub.NewRow();
				drSubCommandTextSub["CommandText"] = strCmdCommandText;
				drSubCommandTextSub["ReturnDataTableName"] = "BillSubDataTable";
				dtSub.Rows.Add(drSubCommandTextSub);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					// An empty header result means no bill has that ID; the call fails with a
					// message even though the SQL ran. The detail table is not checked, so a bill
					// with no lines still succeeds.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 增加报价单主表的一行记录
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Declared outside the try because they are out arguments of GetBillIdCode and are
			// read again after Execute.
			string id;
			string code;
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//设置该次访问为事务操作
				Para.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				// Later steps append to this table in the order they should run: header, detail
				// lines, action procedure, then ID-code commit.
				DataTable dtSub = Para.Tables["DataAccessSub"];

				//插入报价单主表
				//SQL命令文本
				string strCmdCommandText = "INSERT INTO Rp_PriceMain (PriceMainID,PriceCode,BillCode,BillDate,EffictDate,Remark,Maker,MakeDate) VALUES ({PriceMainID},{'PriceCode'},'1321',{'BillDate'},{'EffictDate'},{'Remark'},{'Maker'},{'MakeDate'}) ";
				//SQL命令文本替换
				DataTable Table_KeyValue = InDataSet.Tables["BillMainDataTable"];

				//获取单据ID和单据编号
				string dt = Table_KeyValue.Rows[0]["BillDate"].ToString();
				// Obtains a new bill ID and bill code for bill type "1321" and the header's
				// BillDate. If this fails, its own OutDataSet is handed back unchanged and nothing
				// is queued or executed.
				if(!new VelveDex.BR.BusinessRules.GetBillIdCode().ServerExecute(Table_InOperation,"1321",dt,"",false,out id,out code,out OutDataSet))
					return false;

				//报价单ID,报价单编号
				strCmdCommandText = strCmdCommandText.Replace("{PriceMainID}",id); 
				// The ID goes in unquoted and the code is wrapped in quotes by hand, because these
				// two placeholders are replaced before ColReplace sees the text.
				strCmdCommandText = strCmdCommandText.Replace("{'PriceCode'}","'"+code+"'");
				
				//Table_KeyValue和Table_InOperation有相同的名为"BillDate"的记录,Table_KeyValue优先级大
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,Table_KeyValue.Rows[0]);
				// The header INSERT gets no ReturnDataTableName, as it returns no rows.
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandText);

				//插入零配件报价单子表
				Table_KeyValue = InDataSet.Tables["BillSubDataTable"];
				// One INSERT per detail row; with zero rows only the header is written, and the
				// action procedure still runs.
				for(int i=0;i<Table_KeyValue.Rows.Count;i++)
				{
					//SQL命令文本
					strCmdCommandText = "INSERT INTO Rp_PriceSub (PriceMainID,PriceSubID,MaterialCode,FixPrice,RemarkSub) VALUES ({PriceMainID},{PriceSubID},{'MaterialCode'},{FixPrice},{'RemarkSub'}) ";
					// Every detail row gets the newly issued ID instead of any PriceMainID the
					// caller supplied, tying the lines to this header. PriceSubID still comes from
					// the row.
					strCmdCommandText = strCmdCommandText.Replace("{PriceMainID}",id); 

					//SQL命令文本替换
					strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,Table_KeyValue.Rows[i]);
					DataRow drSubCommandTextSub = dtSub.NewRow();
					drSubCommandTextSub["CommandText"] = strCmdCommandText;
					dtSub.Rows.Add(drSubCommandTextSub);
				}

				//执行报价单动作存储过程
				strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},1";
				// Action 1 is queued after all inserts so the procedure runs against the rows just
				// written.
				strCmdCommandText = strCmdCommandText.Replace("{PriceMainID}",id); 
				// The ID is already substituted, so ColReplace here only fills any remaining
				// placeholders.
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,InDataSet.Tables["BillMainDataTable"].Rows[0]);
				DataRow drSubCommandTextB = dtSub.NewRow();
				drSubCommandTextB["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandTextB);

				//提交单据编号操作,将单据编号的SQL命令也加在最后
				strCmdCommandText = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
				// String concatenation turns the integer 1321 into the quoted literal '1321',
				// matching the bill type used in GetBillIdCode.
				strCmdCommandText = strCmdCommandText.Replace("{'BillCode'}","'"+1321+"'");
				// Single quotes in the date text are doubled, so a value like 2020'01 becomes
				// '2020''01' inside the literal.
				strCmdCommandText = strCmdCommandText.Replace("{'BillDate'}","'"+dt.Replace("'","''")+"'");
				strCmdCommandText = strCmdCommandText.Replace("{'ItemCode'}","''");
				// Option 1 is queued last, after the bill rows, inside the same batch whose
				// ISTransactionOption was set to 1.
				strCmdCommandText = strCmdCommandText.Replace("{Option}","1");

				//SQL命令文本替换
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,null);
				// ColReplace above received no key row, so only "InOperation" values can still be
				// substituted.
				DataRow drSubCommandTextD = dtSub.NewRow();
				drSubCommandTextD["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandTextD);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回单据ID和编码
				if(cmd.Execute(out OutDataSet))
				{
					//返回单据ID和编码
					try
					{
						// Adds a "BillIdCode" table so the caller learns the ID and code assigned
						// to the new bill.
						DataTable dtIdCode = new DataTable("BillIdCode");
						dtIdCode.Columns.Add("BillId",Type.GetType("System.Int32"));
						dtIdCode.Columns.Add("BillCode",Type.GetType("System.String"));
						DataRow drIdCode = dtIdCode.NewRow();
						// int.Parse throws if the issued ID is not an integer; the empty catch
						// below swallows that, and the method still returns true without this
						// table.
						drIdCode["BillId"] = int.Parse(id);
						drIdCode["BillCode"] = code;
						dtIdCode.Rows.Add(drIdCode);
						OutDataSet.Tables.Add(dtIdCode);
					}
					catch
					{
					}

					// Success means the whole batch ran; the ID table may be absent if building it
					// failed.
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 修改报价单主表的一行记录
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//设置该次访问为事务操作
				Para.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				DataTable dtSub = Para.Tables["DataAccessSub"];
				string strCmdCommandText;
				// Header values, including the existing PriceMainID and PriceCode, come from the
				// first BillMainDataTable row; no new ID or code is issued on update.
				DataTable Table_KeyValue = InDataSet.Tables["BillMainDataTable"];

				//删除原报价单数据
				strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},2,null,null";
				//SQL命令文本替换
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,Table_KeyValue.Rows[0]);
				// Action 2 with two nulls is queued first, so the inserts that follow replace the
				// existing bill rather than adding to it.
				DataRow drSubCommandTextAA = dtSub.NewRow();
				drSubCommandTextAA["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandTextAA);

				//重新插入报价单主表
				//SQL命令文本
				strCmdCommandText = "INSERT INTO Rp_PriceMain (PriceMainID,PriceCode,BillCode,BillDate,EffictDate,Remark,Maker,MakeDate) VALUES ({PriceMainID},{'PriceCode'},'1321',{'BillDate'},{'EffictDate'},{'Remark'},{'Maker'},{'MakeDate'}) ";
				//SQL命令文本替换
				//Table_KeyValue和Table_InOperation有相同的名为"BillDate"的记录,Table_KeyValue优先级大
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,Table_KeyValue.Rows[0]);
				// The header is written again with the caller's PriceMainID and PriceCode, keeping
				// the bill's identity.
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandText);

				//插入报价单子表
				Table_KeyValue = InDataSet.Tables["BillSubDataTable"];
				// Unlike insert, {PriceMainID} is not pre-filled, so every detail row must carry
				// its own PriceMainID column.
				for(int i=0;i<Table_KeyValue.Rows.Count;i++)
				{
					//SQL命令文本
					strCmdCommandText = "INSERT INTO Rp_PriceSub (PriceMainID,PriceSubID,MaterialCode,FixPrice,RemarkSub) VALUES ({PriceMainID},{PriceSubID},{'MaterialCode'},{FixPrice},{'RemarkSub'}) ";

					//SQL命令文本替换
					strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,Table_KeyValue.Rows[i]);
					DataRow drSubCommandTextSub = dtSub.NewRow();
					drSubCommandTextSub["CommandText"] = strCmdCommandText;
					dtSub.Rows.Add(drSubCommandTextSub);
				}

				//执行报价单动作存储过程
				strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},1";
				//SQL命令文本替换
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strCmdCommandText,Table_InOperation,InDataSet.Tables["BillMainDataTable"].Rows[0]);
				// Action 1 runs after the re-inserts, the same finishing step as in
				// InsertOperation.
				DataRow drSubCommandTextB = dtSub.NewRow();
				drSubCommandTextB["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandTextB);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					// No ID table is added, since the bill keeps its existing ID and code.
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 删除报价单主表的一行记录
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//设置该次访问为事务操作
				Para.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

				// Only one command is queued, but the transaction flag above is still set.
				DataTable dtSub = Para.Tables["DataAccessSub"];

				//1.从已报价表中删除
				//SQL命令文本
				string strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},2";
					
				//SQL命令文本替换
				DataTable Table_KeyValue = InDataSet.Tables["QueryCondition"];
				// PriceMainID comes from "QueryCondition"; the stored procedure with action 2
				// removes the bill in one step, so no direct DELETE is issued here.
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strCmdCommandText,Table_InOperation,Table_KeyValue);
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandText);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 核准一行报价单主表
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				// No transaction flag is set here, unlike insert, update and delete.
				DataTable dtSub = Para.Tables["DataAccessSub"];
				//1.执行核准存储过程
				//SQL命令文本
				string strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},3,{'Checker'},{'CheckDate'}";
					
				//SQL命令文本替换
				DataTable Table_KeyValue = InDataSet.Tables["QueryCondition"];
				// Checker and CheckDate are quoted placeholders filled, together with PriceMainID,
				// from "QueryCondition" or "InOperation".
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strCmdCommandText,Table_InOperation,Table_KeyValue);
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandText);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 弃核一行报价单主表
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				DataTable dtSub = Para.Tables["DataAccessSub"];
				//1.执行弃核存储过程
				//SQL命令文本
				string strCmdCommandText = "Exec Rp_Sp_SellPriceAction {PriceMainID},4";
					
				//SQL命令文本替换
				DataTable Table_KeyValue = InDataSet.Tables["QueryCondition"];
				// Action 4 needs only the bill ID; no user or date is passed, unlike the check
				// call.
				strCmdCommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strCmdCommandText,Table_InOperation,Table_KeyValue);
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strCmdCommandText;
				dtSub.Rows.Add(drSubCommandText);

				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 参考零件报价查询
		/// </summary>
		/// <param name="InDataSet">规定格式的数据集</param>
		/// <param name="OutDataSet">输出数据结果集</param>
		public bool QuoteMaterialQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable Table_InOperation = InDataSet.Tables["InOperation"];
				string ConnectionString = Table_InOperation.Rows[0]["ConnectionString"].ToString();

				VelveDex.BR.Common.DataAccessParameter Para = new VelveDex.BR.Common.DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				DataTable dtSub = Para.Tables["DataAccessSub"];
					
				DataTable Table_QueryCondition = InDataSet.Tables["QueryCondition"];
				// Same filter builder as ConditionQueryOperation; an empty string again means no
				// WHERE clause.
				string strWhereString = VelveDex.BR.Common.CreateQueryConditionString.Create(Table_QueryCondition);

				//条件查询参考零件
				string strSql = "SELECT * FROM Rp_V_MatertialRefer ";
				if (strWhereString != "")
				{
					strSql += " WHERE "+strWhereString;
				}
				//插入排序方式SQL语句
				strSql += " ORDER BY MaterialSortCode, MaterialCode ";
				
				//SQL命令文本替换
				strSql = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strSql,Table_InOperation,null);
				// Results are sorted by MaterialSortCode, then MaterialCode, and returned under
				// "ReturnTable", the same name the price list query uses.
				DataRow drSubCommandText = dtSub.NewRow();
				drSubCommandText["CommandText"] = strSql;
				drSubCommandText["ReturnDataTableName"] = "ReturnTable";
				dtSub.Rows.Add(drSubCommandText);
				VelveDex.DA.AccessSqlCommand cmd = new VelveDex.DA.AccessSqlCommand(Para);
				//传入符合调用规则的数据集,返回查询结果
				if(cmd.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception ex)
			{
				// Same error path as the other methods: a new DataSet holding the exception text,
				// and false.
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
	}
}
