/*
 * Implements the server-side operations for one kind of stock-out bill kept in Gy_InOutMain and
 * Gy_InOutSub: search, single load, insert, update, delete, check, uncheck, two summary loads and
 * a current-stock lookup. Each method follows the same path: it reads the connection string from
 * the first InOperation row, builds a DataAccessParameter, appends one DataAccessSub row per SQL
 * command, and hands the batch to AccessSqlCommand.Execute. The class keeps no state between
 * calls, and each call builds its own batch. Results and errors both come back in OutDataSet, and
 * false marks failure, either from Execute or from an exception that is turned into an exception
 * table.
 */
using System;
using System.Data;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Kf
{
	/// <summary>
	/// 其他出库单
	/// </summary>

	public class Kf_OtherOut
	{
		/// <summary>
		/// There is nothing to set up, because the class has no fields and every method builds its
		/// own data-access batch.
		/// </summary>
		public Kf_OtherOut()
		{
		}

		/// <summary>
		/// 单据综合查询
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
       		
			// Any failure from here on ends in the catch below and becomes an exception table
			// rather than a thrown exception. That includes a null InDataSet, a missing
			// InOperation table, or an empty one, where Rows[0] throws.
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				// Each row added to this table is one command in the batch, and its
				// ReturnDataTableName is the name its result set gets in OutDataSet.
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				// Turns the QueryCondition rows into a SQL predicate. An empty string means no
				// extra filter is added.
				string s查询条件 = BR.Common.CreateQueryConditionString.Create(tabQueryCondition);
				// Results are limited to the warehouses that the function returns for @UserCode.
				// This method never fills that parameter itself.
				string sSQL语句 = "SELECT * FROM Kf_V_OtherOut WHERE WareHouseCode IN " 
					          + "(SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				if (s查询条件 != "")
				{
					sSQL语句 = sSQL语句 + " AND " + s查询条件;
				}
				// Sorting by main id and then sub id keeps each bill's detail rows together. For
				// example, main 7 with subs 1 and 2 comes before main 8.
				sSQL语句 += " ORDER BY InOutMainID,InOutSubID ";
				//文本替换
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,null);
				//执行操作
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				// The single result set comes back as BaseSetDataTable.
				objDataRow["ReturnDataTableName"] = "BaseSetDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				// Execute runs the queued commands and creates OutDataSet. When it returns false,
				// OutDataSet holds whatever Execute put there, so the caller reads the error from
				// it.
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception Error)
			{
				// The out parameter must be assigned on every path. A fresh DataSet therefore
				// carries the text of Error.ToString(), which includes the stack trace.
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}

			#endregion
		}
		/// <summary>
		/// 单据查询
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
		
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				//命令1
				string sSQL语句 = "SELECT * FROM Kf_V_OtherOutMain WHERE InOutMainID={InOutMainID}";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				// RowReplace fills {InOutMainID} from QueryCondition, with InOperation also passed
				// in, so the caller must supply the bill id in that table.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillMainDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);

				//命令2
				sSQL语句 = "SELECT * FROM Kf_V_OtherOutSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
				// This reads the same QueryCondition table again, so both commands target the same
				// bill id.
				tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillSubDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					// Execute can succeed with zero header rows when the id no longer exists. That
					// case is turned into a failure with a not-found message, while OutDataSet
					// still holds whatever detail rows came back.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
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
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 单据新增
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				// Only the three write methods set ISTransactionOption to 1 on the DataAccessMain
				// row. The reads, check and uncheck leave it as DataAccessParameter created it.
				objDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				string sId;
				string sCode;
				//获取Id和编码
				DataTable tabBillMainDataTable = InDataSet.Tables["BillMainDataTable"];
				// Only the first BillMainDataTable row is used. Extra rows are ignored, and an
				// empty table throws into the catch.
				DataRow row = tabBillMainDataTable.Rows[0];

				// The id and code are fetched before any command is built, because both are
				// written literally into the commands below. On failure OutDataSet is the one
				// GetBillIdCode filled, and nothing is executed.
				if (new VelveDex.BR.BusinessRules.GetBillIdCode().ServerExecute(tabInOperation,"1041",row["BillDate"].ToString(),"",false,out sId,out sCode,out OutDataSet) == false)
				{					
					return false;
				}

				//命令1
				string sSQL语句 = "INSERT INTO Gy_InOutMain " + 
                    "(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
                    "({InOutMainID},{'InOutCode'},'1041',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'PersonCode'},0,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				// The new id and code are set by plain Replace before ColReplace runs, so any row
				// values for these two columns are never used. The code is quoted with apostrophes
				// doubled, so AB'1 becomes 'AB''1', and a null code becomes ''.
				sSQL语句 = sSQL语句.Replace("{InOutMainID}",sId);
				sSQL语句 = sSQL语句.Replace("{'InOutCode'}","'" + (sCode ?? "").Replace("'","''") + "'");
				// ColReplace fills the remaining placeholders from the header row. BillCode '1041'
				// and the InOutFlag, RedBlueFlag and StartFlag zeros are literals in the template,
				// so no row value can change them.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,row);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);

				//命令2		
				DataTable tabBillSubDataTable = InDataSet.Tables["BillSubDataTable"];
				// Queues one insert per detail row. Every row gets the same new main id, while
				// InOutSubID is taken from each row as given. An empty detail table still inserts
				// the header.
				for (int i = 0; i < tabBillSubDataTable.Rows.Count; i++)
				{
					sSQL语句 =  "INSERT INTO Gy_InOutSub " + 
                        "(InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES " +
                        "({InOutMainID},{InOutSubID},{'MatInCode'},{OutQuantity},{OutMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					sSQL语句 = sSQL语句.Replace("{InOutMainID}",sId);
					sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,tabBillSubDataTable.Rows[i]);
					objDataRow = tabDataAccessSub.NewRow();
					objDataRow["CommandText"] = sSQL语句;
					tabDataAccessSub.Rows.Add(objDataRow);
				}

				//命令3
				sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},1";
				// Action 1 is queued after all inserts and runs on the new id. UpdateOperation
				// ends with the same call.
				sSQL语句 = sSQL语句.Replace("{InOutMainID}",sId);
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,row);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);
				//命令4
				sSQL语句 = 
					"Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                // Repeats the bill type and the bill date given to GetBillIdCode, with an empty
                // item code and option 1. The date's apostrophes are doubled before it is quoted.
                sSQL语句 = sSQL语句.Replace("{'BillCode'}","'" + 1041 + "'");
				sSQL语句 = sSQL语句.Replace("{'BillDate'}","'" + row["BillDate"].ToString().Replace("'","''") + "'");
				sSQL语句 = sSQL语句.Replace("{'ItemCode'}","''");
				sSQL语句 = sSQL语句.Replace("{Option}","1");
				// A null row means only InOperation values are available for any placeholder that
				// is still left.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,null);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);
				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				// The batch order is header insert, detail inserts, action 1, then the id/code
				// procedure. The BillIdCode table is added only after Execute reports success.
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					//返回Id和编码
					try
					{
						// Returns the new id and code to the caller. For example, sId "125" and
						// sCode "QT-0003" give one row with BillId 125 and BillCode QT-0003.
						DataTable tabBillIdCode = new DataTable("BillIdCode");
						tabBillIdCode.Columns.Add("BillId",Type.GetType("System.Int32"));
						tabBillIdCode.Columns.Add("BillCode",Type.GetType("System.String"));
						DataRow r = tabBillIdCode.NewRow();
						// int.Parse throws if sId is not an integer, and Tables.Add throws if
						// OutDataSet already has a BillIdCode table. The empty catch stops either
						// case from turning a completed save into false, so the caller may then
						// find no BillIdCode table.
						r["BillId"] = int.Parse(sId);
						r["BillCode"] = sCode;
						tabBillIdCode.Rows.Add(r);
						OutDataSet.Tables.Add(tabBillIdCode);						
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
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 单据修改
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
			
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				objDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				//命令0，后退帐
				DataTable tabBillMainDataTable = InDataSet.Tables["BillMainDataTable"];

				// Queues action 2 on the existing id ahead of the inserts that reuse that id.
				// DeleteOperation sends the same action on its own, without the two trailing
				// nulls.
				string sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},2,null,null";
				// The bill id comes from the first BillMainDataTable row, not from QueryCondition
				// as in delete, check and uncheck.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,tabBillMainDataTable.Rows[0]);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);

				//命令1
				tabBillMainDataTable = InDataSet.Tables["BillMainDataTable"];

				// Unlike InsertOperation, neither the id nor InOutCode is generated here.
				// ColReplace takes them from the existing header row like every other column, so
				// the caller must send both.
				sSQL语句 = "INSERT INTO Gy_InOutMain " + 
                    "(InOutMainID,InOutCode,BillCode,BillDate,KjYear,Period,WareHouseCode, OperationTypeCode,PersonCode,InOutFlag,RedBlueFlag,StartFlag,Remark,Maker,MakeDate, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES " +
                    "({InOutMainID},{'InOutCode'},'1041',{'BillDate'},{KjYear},{Period},{'WareHouseCode'}, {'OperationTypeCode'},{'PersonCode'},0,0,0,{'Remark'},{'Maker'},{'MakeDate'}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,tabBillMainDataTable.Rows[0]);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);
				//命令2		
				DataTable tabBillSubDataTable = InDataSet.Tables["BillSubDataTable"];
				// The detail template gets no separate Replace, so ColReplace fills InOutMainID
				// from each detail row. Every row must therefore carry the bill's id.
				for (int i = 0; i < tabBillSubDataTable.Rows.Count; i++)
				{
					sSQL语句 = "INSERT INTO Gy_InOutSub "+
                        "(InOutMainID,InOutSubID,MatInCode,OutQuantity,OutMoney,FactPrice,BoxQuantity,UnitWeight,RemarkSub, SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES "+
                        "({InOutMainID},{InOutSubID},{'MatInCode'},{OutQuantity},{OutMoney},{FactPrice},{BoxQuantity},{UnitWeight},{'RemarkSub'}, {'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,tabBillSubDataTable.Rows[i]);
					objDataRow = tabDataAccessSub.NewRow();
					objDataRow["CommandText"] = sSQL语句;
					tabDataAccessSub.Rows.Add(objDataRow);
				}

				//命令3
				sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},1";
				// Ends with action 1 like InsertOperation, but no id/code procedure runs and no
				// BillIdCode table is returned.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.ColReplace(sSQL语句,tabInOperation,tabBillMainDataTable.Rows[0]);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);
				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 单据删除
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
			
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				objDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				//命令0，后退帐
				string sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},2";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);

				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}

		/// <summary>
		/// 单据审核
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				// Action 3 takes the checker and the check date as quoted values from
				// QueryCondition, along with the id. The transaction flag is not set for this
				// single command.
				string sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},3,{'Checker'},{'CheckDate'}";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);

				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 撤销审核
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				// Action 4 needs only the bill id from QueryCondition. No checker values are
				// passed, unlike CheckOperation.
				string sSQL语句 = "Exec Kf_Sp_OtherOutAction {InOutMainID},4";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				tabDataAccessSub.Rows.Add(objDataRow);

				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 单据查询一
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool QueryCollect1Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
		
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];
				
				//命令1
				string sSQL语句 = "SELECT * FROM Kf_V_OtherOutMain WHERE InOutMainID={InOutMainID}";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillMainDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				
				//命令2
				sSQL语句 = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
				tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillSubDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					// Uses the same not-found rule as QueryOneOperation. A missing header fails
					// the call even though Execute succeeded.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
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
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		/// <summary>
		/// 单据查询二
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool QueryCollect2Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
		
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

				//命令1
				string sSQL语句 = "SELECT * FROM Kf_V_OtherOutMain WHERE InOutMainID={InOutMainID}";
				DataTable tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillMainDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				
				//命令2
				sSQL语句 = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
				tabQueryCondition = InDataSet.Tables["QueryCondition"];
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabQueryCondition);
				objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "BillSubDataTable";
				tabDataAccessSub.Rows.Add(objDataRow);
				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count == 0)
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
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}

		#region 库存判断
		/// <summary>
		/// 数据提交实时库存
		/// </summary>
		/// <param name="InDataSet">传入数据集</param>
		/// <param name="OutDataSet">传出数据集</param>
		/// <returns></returns>
		public bool QueryNowQuantityOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			#region 执行方法
		
			try
			{
				DataTable tabInOperation = InDataSet.Tables["InOperation"];
				string s连接字符串 = tabInOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter objDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(s连接字符串,InDataSet.Tables["InOperation"]);
				DataTable tabDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];
				
				//本命令
				string sSQL语句 = "SELECT MatInCode, NowQuantity FROM Kf_NowQuantity WHERE WareHouseCode = {'WareHouseCode'} and MatInCode in ";
				DataTable tabInParameter = InDataSet.Tables["InParameter"];
				// The material list is built separately. RowReplace fills ({MatInCode}) from
				// InParameter, and Kf_Move.BuildQuotedInList turns that text into the list
				// appended after "in", while the warehouse code is filled in the main text.
				sSQL语句 = BR.Common.ReplaceSqlCommandText.RowReplace(sSQL语句,tabInOperation,tabInParameter) + Kf_Move.BuildQuotedInList(BR.Common.ReplaceSqlCommandText.RowReplace("({MatInCode})",tabInOperation,tabInParameter));
				DataRow objDataRow = tabDataAccessSub.NewRow();
				objDataRow["CommandText"] = sSQL语句;
				objDataRow["ReturnDataTableName"] = "ReturnTable";
				tabDataAccessSub.Rows.Add(objDataRow);

				//执行
				VelveDex.DA.AccessSqlCommand objAccessSqlCommand = new VelveDex.DA.AccessSqlCommand(objDataAccessParameter);
				// There is no not-found check here. Codes without a stock row are simply absent
				// from ReturnTable, and true is returned whenever Execute succeeds, even with no
				// rows.
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception Error)
			{
				OutDataSet = new DataSet();
				new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",Error.ToString());
				return false;
			}
			#endregion
		}
		#endregion

	}
}
