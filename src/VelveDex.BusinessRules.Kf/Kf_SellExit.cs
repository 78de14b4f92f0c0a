/*
 * Builds SQL command lists for bills stored as one main row in Gy_InOutMain plus line rows in
 * Gy_InOutSub, and runs them through AccessSqlCommand. Each public method reads the connection
 * string from the first row of the InDataSet's InOperation table and builds a DataAccessParameter.
 * It queues one DataAccessSub row per command, with its text filled by RowReplace or ColReplace,
 * and calls Execute once. Execute's DataSet is returned as OutDataSet. An exception yields false
 * and a new DataSet holding only an exception table. Nothing is shared between calls.
 */
using System;
using System.Data;

namespace VelveDex.BusinessRules.Kf
{
	/// <summary>
	/// Holds no fields; every method builds its own access parameters from its input, so one
	/// instance can serve any number of calls in any order.
	/// </summary>
	public class Kf_SellExit
	{
		/// <summary>
		/// Parameterless and empty; no setup is needed before calling any operation.
		/// </summary>
		public Kf_SellExit()
		{
		}

		/// <summary>
		/// 按查询条件查询单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，查询条件表)</param>
		/// <param name="OutDataSet">输出数据集(单据数据表)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Any exception from here on lands in the catch below and is reported as a false
			// result. This includes a missing InOperation table or one with no rows.
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				// Only the first InOperation row is read for the connection string; the whole
				// table is still passed to the access parameters and to every placeholder
				// replacement.
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				// The access parameters carry the connection string and InOperation. Their
				// DataAccessSub table is the command list filled below, and DataAccessMain holds
				// the ISTransactionOption flag that the write methods set.
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);

				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//查询条件
				DataTable DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				string strAddCondition = VelveDex.BR.Common.CreateQueryConditionString.Create(DT_QueryCondition);

				// The base filter keeps only rows whose WareHouseCode is returned by
				// Gy_Fn_GetUserWareHouse for @UserCode, so any added condition can only narrow
				// that set.
				string SQLString ="SELECT * FROM Kf_V_SellExit WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				// Only a non-empty condition string is appended with AND; an empty one leaves the
				// warehouse filter alone.
				if(strAddCondition!="")
				{
					SQLString += " AND "+strAddCondition;
				}

				// ORDER BY must follow any appended condition; sorting by InOutMainID then
				// InOutSubID keeps each bill's lines together and in line order.
				SQLString += " ORDER BY InOutMainID,InOutSubID ";

				//将行参数替换为数据
				SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(SQLString,DT_InOperation,null);

				// Each row added to DataAccessSub is one command for AccessSqlCommand.
				// ReturnDataTableName is the name the result table gets in OutDataSet.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = SQLString;
				// The list comes back as BaseSetDataTable; the single-bill queries use
				// BillMainDataTable and BillSubDataTable instead.
				DR["ReturnDataTableName"] = "BaseSetDataTable";
				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				// On failure OutDataSet is whatever Execute produced; this method adds nothing to
				// it.
				if(accessCB.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				// The out parameter must be assigned on every path, so a fresh DataSet carries the
				// exception text back.
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 按编号(ID)查询单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(单据数据表)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//查询主表Main
				string Main_SQLString ="SELECT * FROM Kf_V_SellExitMain WHERE InOutMainID={InOutMainID}";

				//主键
				DataTable DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Main_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Main_SQLString,DT_InOperation,DT_QueryCondition);

				// The main-row command is queued before the line command, and both run in the
				// single Execute call below.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Main_SQLString;
				DR["ReturnDataTableName"] = "BillMainDataTable";
				DT_DataAccessSub.Rows.Add(DR);

				//查询从表Sub
				string Sub_SQLString ="SELECT * FROM Kf_V_SellExitSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
				//主键
				DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Sub_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Sub_SQLString,DT_InOperation,DT_QueryCondition);

				// The line query is filled from the same QueryCondition table, so both commands
				// target the same InOutMainID.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Sub_SQLString;
				DR["ReturnDataTableName"] = "BillSubDataTable";

				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					// Execute can succeed with no main row when the id no longer exists. That case
					// becomes a failure: an exception table saying the bill does not exist and may
					// have been deleted by another user is added to Execute's DataSet.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 新增单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，单据数据集)</param>
		/// <param name="OutDataSet">输出数据集(单据Id)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// BillID and BillCode are filled by GetBillIdCode below. They are reused for the main
			// row, every line row, the action call and the returned BillIdCode table.
			string BillID="",BillCode="";

			//入库单编号
			string strBillCode = "1031";
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);

				// Insert, update and delete set ISTransactionOption to 1 before queuing their
				// writes; the query, check and uncheck methods leave it as constructed.
				daP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//Main
				string strSQLString ="INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, ";
				strSQLString +=" OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, ";
				strSQLString +=" MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) ";
				// BillCode is written from strBillCode, not from a placeholder, so it is the same
				// code passed to GetBillIdCode and to Gy_Sp_GetIdCode further down.
				strSQLString +=" VALUES ({InOutMainID},{'InOutCode'},'" + strBillCode + "',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, ";
				// InOutFlag, RedBlueFlag and StartFlag are fixed literals 0, 1 and 0 for every
				// bill written here, not taken from the input row.
				strSQLString +=" {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},0,1,0,{'Remark'},{'Maker'},{'MakeDate'}, ";
				// Quoted placeholders such as {'MDefineItem1'} stand for values written as SQL
				// string literals, as the hand replacements below show. MDefineItem7 to
				// MDefineItem10 are unquoted.
				strSQLString +=" {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";

				//取得一行主表数据
				DataTable dtMain = InDataSet.Tables["BillMainDataTable"];
				// Only the first row of BillMainDataTable is used. Its BillDate string goes to
				// GetBillIdCode and, quoted, to Gy_Sp_GetIdCode.
				string BillDate = dtMain.Rows[0]["BillDate"].ToString();

				//取得一个业务流水号
				if(!new VelveDex.BR.BusinessRules.GetBillIdCode().ServerExecute(DT_InOperation,strBillCode,BillDate,"",false,out BillID,out BillCode,out OutDataSet))
				{
					// If no serial number is obtained, nothing has been executed yet, and
					// OutDataSet is the one GetBillIdCode filled.
					return false;
				}

				// The id and code are substituted by hand before ColReplace, so the generated
				// values replace these placeholders whatever the input row holds. InOutCode is
				// wrapped in quotes because its placeholder is the quoted form.
				strSQLString=strSQLString.Replace("{InOutMainID}",BillID);
				strSQLString=strSQLString.Replace("{'InOutCode'}","'" + BillCode + "'");
				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtMain.Rows[0]);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				// Write commands leave ReturnDataTableName unset; the caller learns the new bill's
				// id only from the BillIdCode table added after Execute.
				DT_DataAccessSub.Rows.Add(DR);


				//单据明细表
				DataTable dtSub = InDataSet.Tables["BillSubDataTable"];
				// One INSERT is queued per line row. An empty BillSubDataTable still queues the
				// main row, the action call and the serial-number call.
				for(int i=0;i<dtSub.Rows.Count;i++)
				{
					strSQLString ="INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, ";
					strSQLString +=" SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) ";
					// OutQuantity, OutMoney and BoxQuantity are stored negated, while FactPrice
					// and UnitWeight keep their sign. For example, a line with OutQuantity 5 and
					// OutMoney 100 is written as -5 and -100.
					strSQLString +=" VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},(-1)*{OutQuantity},(-1)*{OutMoney},{FactPrice},(-1)*{BoxQuantity},{UnitWeight},{'RemarkSub'}, ";
					strSQLString +=" {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";

					// Every line gets the new BillID whatever InOutMainID the incoming row
					// carries; InOutSubID still comes from the row.
					strSQLString=strSQLString.Replace("{InOutMainID}",BillID);
					//将列参数替换为数据
					strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtSub.Rows[i]);

					DR = DT_DataAccessSub.NewRow();
					DR["CommandText"] = strSQLString;
					DT_DataAccessSub.Rows.Add(DR);
				}

				// Action code 1 is queued after all main and line rows of the bill;
				// UpdateOperation ends with the same call.
				strSQLString = "Exec Kf_Sp_SellExitAction {InOutMainID},1";
				strSQLString=strSQLString.Replace("{InOutMainID}",BillID);
				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtMain.Rows[0]);
				
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);


				//更新业务流水号
				strSQLString = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
				// The serial-number procedure is queued last, after every bill write, with the
				// same bill code and date used to obtain BillID.
				strSQLString=strSQLString.Replace("{'BillCode'}","'" + strBillCode + "'");
				// Any single quote in BillDate is doubled so the literal stays closed; for
				// example, a'b becomes 'a''b'.
				strSQLString=strSQLString.Replace("{'BillDate'}","'" + BillDate.Replace("'","''") + "'");
				strSQLString=strSQLString.Replace("{'ItemCode'}","''");	//ItemCode必须设置空,自动增
				strSQLString=strSQLString.Replace("{Option}","1");
				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,null);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);
				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				// The BillIdCode table is added only after Execute succeeds, giving the caller the
				// generated id and code.
				if(accessCB.Execute(out OutDataSet))
				{
					//增加客户端需要的返回表
					try
					{
						DataTable dt = new DataTable("BillIdCode");
						// BillId is typed Int32, so BillID is parsed as an integer. Any failure in
						// this block is swallowed by the empty catch, and the method still returns
						// true.
						dt.Columns.Add("BillId",System.Type.GetType("System.Int32"));
						dt.Columns.Add("BillCode",System.Type.GetType("System.String"));
						DataRow DR2;
						DR2= dt.NewRow();
						DR2["BillId"] = int.Parse(BillID);
						DR2["BillCode"] =  BillCode;
						dt.Rows.Add(DR2);
						OutDataSet.Tables.Add(dt);
					}
					catch
					{}

					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 修改单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，单据数据集)</param>
		/// <param name="OutDataSet">输出数据集(无)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);

				// As in insert, the writes below are queued with ISTransactionOption set to 1.
				daP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				string strSQLString ="";

				//取得一行主表数据
				DataTable dtMain = InDataSet.Tables["BillMainDataTable"];

				// The update queues action code 2, with two explicit nulls, for the id in the main
				// row. It then re-inserts the main and line rows and finally queues action code 1.
				strSQLString="Exec Kf_Sp_SellExitAction {InOutMainID},2,null,null";
				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtMain.Rows[0]);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);

				//Main
				strSQLString ="INSERT INTO Gy_InOutMain (InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, ";
				strSQLString +=" OperationTypeCode,BaccCode,PersonCode,CountermanCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, ";
				strSQLString +=" MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) ";
				// BillCode is the literal '1031', the same value InsertOperation writes through
				// strBillCode.
				strSQLString +=" VALUES ({InOutMainID},{'InOutCode'},'1031',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, ";
				strSQLString +=" {'OperationTypeCode'},{'BaccCode'},{'PersonCode'},{'CountermanCode'},0,1,0,{'Remark'},{'Maker'},{'MakeDate'}, ";
				strSQLString +=" {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";

				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtMain.Rows[0]);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);


				//单据明细表
				DataTable dtSub = InDataSet.Tables["BillSubDataTable"];

				// Here each line's {InOutMainID} is left for ColReplace with that line row,
				// instead of being replaced with a known id as in insert.
				for(int i=0;i<dtSub.Rows.Count;i++)
				{
					strSQLString ="INSERT INTO Gy_InOutSub (InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, ";
					strSQLString +=" SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) ";
					// Same negation as insert: quantity, money and box count are written with
					// their sign flipped, for example 5 becomes -5.
					strSQLString +=" VALUES ({InOutMainID},{InOutSubID},{'MatInCode'},(-1)*{OutQuantity},(-1)*{OutMoney},{FactPrice},(-1)*{BoxQuantity},{UnitWeight},{'RemarkSub'}, ";
					strSQLString +=" {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
			
					//将列参数替换为数据
					strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtSub.Rows[i]);

					DR = DT_DataAccessSub.NewRow();
					DR["CommandText"] = strSQLString;
					DT_DataAccessSub.Rows.Add(DR);
				}

				// Action code 1 is queued last, after the rewritten main and line rows.
				strSQLString = "Exec Kf_Sp_SellExitAction {InOutMainID},1";
				//将列参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(strSQLString,DT_InOperation,dtMain.Rows[0]);
				
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 删除单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(无)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				daP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//主键
				DataTable DT_BillPrimaryKey = InDataSet.Tables["QueryCondition"];
				//主表Main
				string strSQLString ="Exec Kf_Sp_SellExitAction {InOutMainID},2";
				//将行参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strSQLString,DT_InOperation,DT_BillPrimaryKey);

				// The only command queued is Kf_Sp_SellExitAction with code 2 and the id from
				// QueryCondition; this class issues no DELETE statement of its own.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 审核单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(无)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//主键
				DataTable DT_BillPrimaryKey = InDataSet.Tables["QueryCondition"];
				//主表Main
				string strSQLString ="Exec Kf_Sp_SellExitAction {InOutMainID},3,{'Checker'},{'CheckDate'}";
				//将行参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strSQLString,DT_InOperation,DT_BillPrimaryKey);

				// Code 3 also passes {'Checker'} and {'CheckDate'}, filled by RowReplace from
				// InOperation and QueryCondition; only this one command is queued.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 反审核单据数据。
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(无)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//主键
				DataTable DT_BillPrimaryKey = InDataSet.Tables["QueryCondition"];
				//主表Main
				string strSQLString ="Exec Kf_Sp_SellExitAction {InOutMainID},4";
				//将行参数替换为数据
				strSQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(strSQLString,DT_InOperation,DT_BillPrimaryKey);

				// Code 4 takes only the bill id; no checker or date is passed, unlike code 3.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = strSQLString;
				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 按编号(ID)查询汇总1单据数据。(生成装箱单)
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(单据数据表)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//查询主表Main
				string Main_SQLString ="SELECT * FROM Kf_V_SellExitMain WHERE InOutMainID={InOutMainID}";

				//主键
				DataTable DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Main_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Main_SQLString,DT_InOperation,DT_QueryCondition);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Main_SQLString;
				DR["ReturnDataTableName"] = "BillMainDataTable";
				DT_DataAccessSub.Rows.Add(DR);

				//查询从表Sub
				//调用汇总函数
				string Sub_SQLString="SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
				//主键
				DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Sub_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Sub_SQLString,DT_InOperation,DT_QueryCondition);

				// The line table comes from the table-valued function
				// Kf_Fn_GetInOutCollectMaterial, not Kf_V_SellExitSub. It is still returned as
				// BillSubDataTable, so callers read it the same way as QueryOneOperation's result.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Sub_SQLString;
				DR["ReturnDataTableName"] = "BillSubDataTable";

				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					// As in QueryOneOperation, a missing main row becomes a failure with the same
					// not-found message added to Execute's DataSet.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// 按编号(ID)查询汇总2单据数据。(生成配货单)
		/// </summary>
		/// <param name="InDataSet">输入数据集(操作参数表，主键表)</param>
		/// <param name="OutDataSet">输出数据集(单据数据表)</param>
		/// <returns>成功返回true;失败返回false</returns>
		public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable DT_InOperation = InDataSet.Tables["InOperation"];
				string mstrConnectionString = DT_InOperation.Rows[0]["ConnectionString"].ToString();

				DataTable DT_DataAccessSub;
				DataRow DR;
				VelveDex.BR.Common.DataAccessParameter daP 
					= new VelveDex.BR.Common.DataAccessParameter(mstrConnectionString,InDataSet.Tables["InOperation"]);
				
				//**************************************C` 单据SQL语句********************************************//
				DT_DataAccessSub = daP.Tables["DataAccessSub"];

				//查询主表Main
				string Main_SQLString ="SELECT * FROM Kf_V_SellExitMain WHERE InOutMainID={InOutMainID}";

				//主键
				DataTable DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Main_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Main_SQLString,DT_InOperation,DT_QueryCondition);

				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Main_SQLString;
				DR["ReturnDataTableName"] = "BillMainDataTable";
				DT_DataAccessSub.Rows.Add(DR);

				//查询从表Sub
				//调用汇总函数
				string Sub_SQLString="SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
				//主键
				DT_QueryCondition = InDataSet.Tables["QueryCondition"];
				//将行参数替换为数据
				Sub_SQLString = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(Sub_SQLString,DT_InOperation,DT_QueryCondition);

				// This differs from QueryCollect1Operation only in calling
				// Kf_Fn_GetInOutCollectQuantity for the line table.
				DR = DT_DataAccessSub.NewRow();
				DR["CommandText"] = Sub_SQLString;
				DR["ReturnDataTableName"] = "BillSubDataTable";

				DT_DataAccessSub.Rows.Add(DR);

				//**************************************E` 单据SQL语句********************************************//
				VelveDex.DA.AccessSqlCommand accessCB 
					= new VelveDex.DA.AccessSqlCommand(daP);

				if(accessCB.Execute(out OutDataSet))
				{
					// A missing main row is reported the same way as in the other single-bill
					// queries.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Ex)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", Ex.ToString());
				return false;
			}
		}
	}
}
