/*
 * Builds SQL command batches for other-inbound bills and runs them through AccessSqlCommand. Bill
 * headers go to Gy_InOutMain and lines to Gy_InOutSub, and reads use the Kf_V_OtherIn views and
 * collect functions. Every public method takes the same path: it reads the connection string from
 * row 0 of InOperation, wraps InOperation in a DataAccessParameter, adds one DataAccessSub row per
 * SQL text, then executes and returns the result set through the out parameter. Insert, update and
 * delete set ISTransactionOption on the DataAccessMain row before executing; query, check and
 * abandon-check do not. Any exception is caught and turned into a fresh DataSet holding an
 * exception table, and false is returned.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Kf
{
	/// <summary>
	/// Has no fields: each call builds its own DataAccessParameter, so one instance can serve many
	/// calls without carrying anything between them.
	/// </summary>
	public class Kf_OtherIn
	{
		public Kf_OtherIn()
		{
		}
		/// <summary>
		/// 条件查询操作
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Returns lines rather than whole bills, in a single command over Kf_V_OtherIn. The
			// WHERE clause always limits rows to the warehouse codes that Gy_Fn_GetUserWareHouse
			// yields for @UserCode.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				// Only row 0 of InOperation is read; an empty table throws here and ends in the
				// catch block with false.
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 

				//解析查询条件表
				DataTable TableQueryCondition=InDataSet.Tables["QueryCondition"];
				// The condition text comes whole from CreateQueryConditionString. If it is empty,
				// only the warehouse filter remains. Otherwise it is joined with AND, e.g. a
				// returned "Maker='x'" gives "...(@UserCode)) AND Maker='x' ORDER BY
				// InOutMainID,InOutSubID".
				String StrQueryCondition=CreateQueryConditionString.Create(TableQueryCondition);
				string StrSql="SELECT * FROM Kf_V_OtherIn WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				if (StrQueryCondition != "")
				{
					StrSql=StrSql + " AND " + StrQueryCondition;
				}
				// ORDER BY has to be appended after the optional AND clause, because SQL accepts
				// no further WHERE term once ORDER BY has been written.
				StrSql=StrSql + " ORDER BY InOutMainID,InOutSubID ";
                // Unlike the single-bill readers, RowReplace gets null instead of the
                // QueryCondition table here, so only TableOperation is offered to it.
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, null);

				//给数据访问参数集子表添加记录
				DataRow NewRecordRow=DataAccessSubSet.NewRow();
				NewRecordRow["CommandText"]=StrSql;
				// The result rows are expected under BaseSetDataTable in OutDataSet; renaming it
				// changes what callers must look up.
				NewRecordRow["ReturnDataTableName"]="BaseSetDataTable";
				DataAccessSubSet.Rows.Add(NewRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				// On failure OutDataSet is whatever Execute produced, so any error detail it
				// carries is passed on untouched by this method.
				if(SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				// OutDataSet may not have been assigned when the exception was thrown, so a new
				// set is made here to satisfy the out parameter, holding only the exception text.
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		/// 查询操作
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Loads one bill as two result tables, both keyed by the {InOutMainID} token resolved
			// against the QueryCondition table. The header comes from Kf_V_OtherInMain into
			// BillMainDataTable, and the lines come from Kf_V_OtherInSub, ordered by InOutSubID,
			// into BillSubDataTable.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubSet = DataAccessParameterSet.Tables["DataAccessSub"];

				string StrSql="SELECT * FROM Kf_V_OtherInMain WHERE InOutMainID={InOutMainID}";
				DataTable QueryConditionSet=InDataSet.Tables["QueryCondition"];
				StrSql=ReplaceSqlCommandText.RowReplace(StrSql,TableOperation,QueryConditionSet);
				//给数据访问参数集子表添加记录
				DataRow ClassRecordRow=DataAccessSubSet.NewRow();
				ClassRecordRow["CommandText"]=StrSql;
				ClassRecordRow["ReturnDataTableName"]="BillMainDataTable";
				DataAccessSubSet.Rows.Add(ClassRecordRow);

                StrSql = "SELECT * FROM Kf_V_OtherInSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
                // Re-reads the same QueryCondition table, so both commands are resolved from the
                // same source and target the same bill.
                QueryConditionSet = InDataSet.Tables["QueryCondition"];
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, QueryConditionSet);
				//给数据访问参数集子表添加记录
				DataRow SubLineRecordRow=DataAccessSubSet.NewRow();
				SubLineRecordRow["CommandText"]=StrSql;
				SubLineRecordRow["ReturnDataTableName"]="BillSubDataTable";
				DataAccessSubSet.Rows.Add(SubLineRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					// A successful run with no header row still counts as failure: an exception
					// table with a not-found message is added and false is returned, while the
					// line table stays in the set.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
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
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		/// 插入操作
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Creates a new bill as one batch: the header insert, one line insert per
			// BillSubDataTable row, Kf_Sp_OtherInAction with option 1, then Gy_Sp_GetIdCode with
			// option 1. The id and code are fetched before any text is finished, because the
			// header and every line need the same InOutMainID.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//开启事务
				DataAccessParameterSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 
		
				// The header insert writes BillCode '1040', InOutFlag 1, RedBlueFlag 0 and
				// StartFlag 0 as literals. Quoted tokens such as {'Remark'} and bare ones such as
				// {KjYear} are left for ColReplace.
				string StrSql;
				//处理单据头
				StrSql="INSERT INTO Gy_InOutMain " +
					"(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
					"({InOutMainID},{'InOutCode'},'1040',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'PersonCode'},1,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";

				DataTable BillMainTable=InDataSet.Tables["BillMainDataTable"];
				// Only row 0 of BillMainDataTable is used. Its BillDate is taken as text and fed
				// both to GetBillIdCode and later to the Gy_Sp_GetIdCode call.
				string StrBillDate=BillMainTable.Rows[0]["BillDate"].ToString();
				string StrMainID;
				string StrBillCode;
				GetBillIdCode TestGetBillIdCode=new GetBillIdCode();
				// ServerExecute returns the new header id and bill code for type "1040" and the
				// bill date. If it reports failure, its OutDataSet is returned as is, and no
				// command has been queued or run.
				if(!TestGetBillIdCode.ServerExecute(TableOperation,"1040",StrBillDate,"",false,out StrMainID,out StrBillCode,out OutDataSet))
				{
					return false;
				}

				// The id and code are put in by plain string Replace before ColReplace runs, so
				// any InOutMainID or InOutCode value in the header row cannot reach this
				// statement.
				StrSql=StrSql.Replace("{InOutMainID}",StrMainID);
				StrSql=StrSql.Replace("{'InOutCode'}","'" + StrBillCode +"'");

                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillMainTable.Rows[0]);

				//给数据访问参数集子表添加记录
				DataRow MainRecordRow=DataAccessSubSet.NewRow();
				MainRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(MainRecordRow);

				//处理单据体
				DataTable BillSubTable=InDataSet.Tables["BillSubDataTable"];
				// With no line rows the loop does nothing, and only the header insert and the two
				// procedure calls are queued.
				for(int i=0;i<BillSubTable.Rows.Count;i++)
				{
					StrSql="INSERT INTO Gy_InOutSub " +
						"(InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES " +
						"({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";

					// Every line is tied to the header through StrMainID; InOutSubID and all other
					// values come from the line row itself.
					StrSql=StrSql.Replace("{InOutMainID}",StrMainID);
                    StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillSubTable.Rows[i]);

					//给数据访问参数集子表添加记录
					DataRow LineRecordRow=DataAccessSubSet.NewRow();
					LineRecordRow["CommandText"]=StrSql;
					DataAccessSubSet.Rows.Add(LineRecordRow);
				}
				// Added after the last line insert, so the batch holds the header and all lines
				// ahead of this call.
				StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},1";
				StrSql=StrSql.Replace("{InOutMainID}",StrMainID);
                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillMainTable.Rows[0]); 

				//给数据访问参数集子表添加记录
				DataRow PCheckBillRecordRow=DataAccessSubSet.NewRow();
				PCheckBillRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(PCheckBillRecordRow);

                // The type literal and date are filled by hand. "'" + 1040 + "'" yields '1040'
                // because C# turns the int into text during concatenation, and a date text such as
                // a'b becomes 'a''b' so the quote cannot end the literal early.
                StrSql = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                StrSql = StrSql.Replace("{'BillCode'}", "'"+1040+"'");
                StrSql = StrSql.Replace("{'BillDate'}", "'" + StrBillDate.Replace("'", "''") + "'");
                StrSql = StrSql.Replace("{'ItemCode'}", "''");
                StrSql = StrSql.Replace("{Option}", "1");
                // ColReplace gets no data row here, since every token in this text has already
                // been replaced above.
                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, null);
                DataRow GetBillIdCodeRecordRow = DataAccessSubSet.NewRow();
                GetBillIdCodeRecordRow["CommandText"] = StrSql;
                DataAccessSubSet.Rows.Add(GetBillIdCodeRecordRow);

				// One Execute runs the whole batch; its out value replaces the set that
				// ServerExecute returned earlier.
				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					// The BillIdCode table is an extra for the caller. Any error in building or
					// adding it is swallowed and the insert still returns true, e.g. a StrMainID
					// that int.Parse cannot read or that overflows Int32, or an OutDataSet that
					// already holds a BillIdCode table.
					try
					{
						DataTable ReturnTable=new DataTable("BillIdCode");
						ReturnTable.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						ReturnTable.Columns.Add("BillCode",System.Type.GetType("System.String"));
						DataRow ReturnRow=ReturnTable.NewRow();
						ReturnRow["BillId"]=int.Parse(StrMainID);
						ReturnRow["BillCode"]=StrBillCode;
						ReturnTable.Rows.Add(ReturnRow);
						OutDataSet.Tables.Add(ReturnTable);
					}
					catch
					{
					}
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		/// 更新操作
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Rewrites an existing bill under its own id. It queues Kf_Sp_OtherInAction with
			// option 2 (the option DeleteOperation uses), inserts the header and lines again from
			// the input tables, then queues option 1 as InsertOperation does. No new id or code is
			// requested, so InOutMainID and InOutCode in BillMainDataTable row 0 must hold the
			// existing values.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//开启事务
				DataAccessParameterSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 

				string StrSql;
				//处理单据
				DataTable BillMainTable=InDataSet.Tables["BillMainDataTable"];
				// Queued first, ahead of the inserts that reuse the same InOutMainID. It passes
				// null for the two trailing arguments that CheckOperation fills with checker and
				// check date.
				StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},2,null,null";
                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillMainTable.Rows[0]); 
                DataRow CloseBillRecordRow = DataAccessSubSet.NewRow();
                CloseBillRecordRow["CommandText"] = StrSql;
                DataAccessSubSet.Rows.Add(CloseBillRecordRow);

				//处理单据头
				StrSql="INSERT INTO Gy_InOutMain " +
					"(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
					"({InOutMainID},{'InOutCode'},'1040',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'PersonCode'},1,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
                // Unlike InsertOperation, every token here, including {InOutMainID} and
                // {'InOutCode'}, is filled by ColReplace from BillMainTable row 0.
                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillMainTable.Rows[0]);

				//给数据访问参数集子表添加记录
				DataRow MainRecordRow=DataAccessSubSet.NewRow();
				MainRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(MainRecordRow);

				//处理单据体
				DataTable BillSubTable=InDataSet.Tables["BillSubDataTable"];
				for(int i=0;i<BillSubTable.Rows.Count;i++)
				{
					StrSql="INSERT INTO Gy_InOutSub " +
						"(InOutMainID,InOutSubID,MatInCode,InQuantity,InMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES " +
						"({InOutMainID},{InOutSubID},{'MatInCode'},{InQuantity},{InMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
                    // Each line row must carry InOutMainID itself, because this text is not
                    // pre-filled with an id as it is in InsertOperation.
                    StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillSubTable.Rows[i]);

					//给数据访问参数集子表添加记录
					DataRow LineRecordRow=DataAccessSubSet.NewRow();
					LineRecordRow["CommandText"]=StrSql;
					DataAccessSubSet.Rows.Add(LineRecordRow);
				}
				// Filled from the same header row, so it targets the same id as the opening
				// option-2 call.
				StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},1";
                StrSql = ReplaceSqlCommandText.ColReplace(StrSql, TableOperation, BillMainTable.Rows[0]); 
                
				//给数据访问参数集子表添加记录
				DataRow PCheckBillRecordRow=DataAccessSubSet.NewRow();
				PCheckBillRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(PCheckBillRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary>
		/// 删除操作
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Queues a single Kf_Sp_OtherInAction call with option 2 for the id resolved from
			// QueryCondition, with the transaction flag set even though only one command is sent.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//开启事务
				DataAccessParameterSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 

				string StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},2";
				DataTable QueryConditionSet=InDataSet.Tables["QueryCondition"];
				StrSql=ReplaceSqlCommandText.RowReplace(StrSql,TableOperation,QueryConditionSet);

				//给数据访问参数集子表添加记录
				DataRow OutMainRecordRow=DataAccessSubSet.NewRow();
				OutMainRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(OutMainRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary> 
		/// 审核单据
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Sends Kf_Sp_OtherInAction with option 3 plus {'Checker'} and {'CheckDate'}, all
			// resolved from the QueryCondition table. No transaction flag is set and no result
			// table name is given.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 

				string StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},3,{'Checker'},{'CheckDate'}";
				DataTable QueryConditionSet=InDataSet.Tables["QueryCondition"];
				StrSql=ReplaceSqlCommandText.RowReplace(StrSql,TableOperation,QueryConditionSet);

				//给数据访问参数集子表添加记录
				DataRow ClassRecordRow=DataAccessSubSet.NewRow();
				ClassRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(ClassRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		/// <summary> 
		/// 弃审单据
		/// </summary> 
		/// <param name="InDataSet">输入数据集</param>
		/// <param name="OutDataSet">输出数据集</param>>
		/// <returns>成功返回true;失败返回false.</returns>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Mirrors CheckOperation but with option 4 and no checker or date arguments; the
			// outcome is known only from Execute's result.
			try
			{
				//解析输入操作数据集
				DataTable TableOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=TableOperation.Rows[0]["ConnectionString"].ToString();

				//解析出数据访问参数集的子表
				DataAccessParameter DataAccessParameterSet=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSubSet=DataAccessParameterSet.Tables["DataAccessSub"]; 

				string StrSql="Exec Kf_Sp_OtherInAction {InOutMainID},4";
				DataTable QueryConditionSet=InDataSet.Tables["QueryCondition"];
				StrSql=ReplaceSqlCommandText.RowReplace(StrSql,TableOperation,QueryConditionSet);

				//给数据访问参数集子表添加记录
				DataRow ClassRecordRow=DataAccessSubSet.NewRow();
				ClassRecordRow["CommandText"]=StrSql;
				DataAccessSubSet.Rows.Add(ClassRecordRow);

				AccessSqlCommand SqlCommand=new AccessSqlCommand(DataAccessParameterSet);
				if(SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
        /// <summary>
        /// 查询并归集1操作
        /// </summary> 
        /// <param name="InDataSet">输入数据集</param>
        /// <param name="OutDataSet">输出数据集</param>
        /// <returns>成功返回true;失败返回false.</returns>
        public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads the header as QueryOneOperation does, but fills BillSubDataTable from
            // Kf_Fn_GetInOutCollectMaterial for the bill instead of from the line view. Callers
            // therefore get the same table names with different line contents.
            try
            {
                //解析输入操作数据集
                DataTable TableOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = TableOperation.Rows[0]["ConnectionString"].ToString();

                //解析出数据访问参数集的子表
                DataAccessParameter DataAccessParameterSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubSet = DataAccessParameterSet.Tables["DataAccessSub"];

                string StrSql = "SELECT * FROM Kf_V_OtherInMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionSet = InDataSet.Tables["QueryCondition"];
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, QueryConditionSet);
                //给数据访问参数集子表添加记录
                DataRow ClassRecordRow = DataAccessSubSet.NewRow();
                ClassRecordRow["CommandText"] = StrSql;
                ClassRecordRow["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubSet.Rows.Add(ClassRecordRow);

                // The id is passed inline to the function, and this query adds no ORDER BY, so row
                // order is whatever the function returns.
                StrSql = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
                QueryConditionSet = InDataSet.Tables["QueryCondition"];
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, QueryConditionSet);
                //给数据访问参数集子表添加记录
                DataRow SubLineRecordRow = DataAccessSubSet.NewRow();
                SubLineRecordRow["CommandText"] = StrSql;
                SubLineRecordRow["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubSet.Rows.Add(SubLineRecordRow);

                AccessSqlCommand SqlCommand = new AccessSqlCommand(DataAccessParameterSet);
                if (SqlCommand.Execute(out OutDataSet))
                {
                    // As in QueryOneOperation, a missing header turns a successful run into false,
                    // with a not-found exception table added.
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
        /// <summary>
        /// 查询并归集2操作
        /// </summary> 
        /// <param name="InDataSet">输入数据集</param>
        /// <param name="OutDataSet">输出数据集</param>
        /// <returns>成功返回true;失败返回false.</returns>
        public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Identical to QueryCollect1Operation except that the line table comes from
            // Kf_Fn_GetInOutCollectQuantity. A change to the header query or the not-found check
            // needs making in all three single-bill readers.
            try
            {
                //解析输入操作数据集
                DataTable TableOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = TableOperation.Rows[0]["ConnectionString"].ToString();

                //解析出数据访问参数集的子表
                DataAccessParameter DataAccessParameterSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSubSet = DataAccessParameterSet.Tables["DataAccessSub"];

                string StrSql = "SELECT * FROM Kf_V_OtherInMain WHERE InOutMainID={InOutMainID}";
                DataTable QueryConditionSet = InDataSet.Tables["QueryCondition"];
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, QueryConditionSet);
                //给数据访问参数集子表添加记录
                DataRow ClassRecordRow = DataAccessSubSet.NewRow();
                ClassRecordRow["CommandText"] = StrSql;
                ClassRecordRow["ReturnDataTableName"] = "BillMainDataTable";
                DataAccessSubSet.Rows.Add(ClassRecordRow);

                StrSql = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
                QueryConditionSet = InDataSet.Tables["QueryCondition"];
                StrSql = ReplaceSqlCommandText.RowReplace(StrSql, TableOperation, QueryConditionSet);
                //给数据访问参数集子表添加记录
                DataRow SubLineRecordRow = DataAccessSubSet.NewRow();
                SubLineRecordRow["CommandText"] = StrSql;
                SubLineRecordRow["ReturnDataTableName"] = "BillSubDataTable";
                DataAccessSubSet.Rows.Add(SubLineRecordRow);

                AccessSqlCommand SqlCommand = new AccessSqlCommand(DataAccessParameterSet);
                if (SqlCommand.Execute(out OutDataSet))
                {
                    if (OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
                    {
                        new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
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
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }
	}
}
