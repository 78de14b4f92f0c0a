/*
 * Builds SQL command batches for a current-stock adjustment screen and runs them through the
 * data-access layer. Each method reads the connection string from the first "InOperation" row and
 * wraps it in a DataAccessParameter. It then adds rows to that parameter's "DataAccessSub" table,
 * each holding a command text and the name of its result table, and passes the parameter to
 * AccessSqlCommand to execute. The setup call returns the warehouse list and the earliest
 * accounting period whose KfFlag is 0. The adjustment call runs a stored procedure with filters
 * taken from "QueryCondition". Any exception becomes an output DataSet carrying the error text,
 * and the method returns false.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	public class Gy_NowQuanAdJust
	{
		/// <summary>
		/// 构造函数
		/// </summary>
		public Gy_NowQuanAdJust()
		{
		}

		/// <summary>
		/// 当前库存调整初始化
		/// </summary>
		/// <param name="InDataSet">输入对象(数据包)</param>
		/// <param name="OutDataSet">返回对象(数据包)</param>
		/// <returns>成功与否(true/false)</returns>
		public bool WareHouseOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try 
			{
				DataTable InOperationTable = InDataSet.Tables["InOperation"];
				// Rows[0] requires at least one "InOperation" row; an empty table throws here and
				// ends in the catch branch.
				string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();

				//声明一个新的数据存取参数(用于引用存取类)
				DataAccessParameter DataParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //数据库命令对象表
				DataTable DataAccessSubTable=DataParameter.Tables["DataAccessSub"];
				DataRow  DataAccessSubRow; 

				string CommandText;
				CommandText="SELECT * FROM Gy_WareHouse ORDER BY WareHouseCode ";

                //替换表格中数据(行替换)
				CommandText=ReplaceSqlCommandText.RowReplace(CommandText,InOperationTable,null);

				// The warehouse list comes back in the output as "ReturnTable".
				DataAccessSubRow=DataAccessSubTable.NewRow();
				DataAccessSubRow["CommandText"]=CommandText;
				DataAccessSubRow["ReturnDataTableName"]="ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);
                //查询最近的会计月
                CommandText = "SELECT TOP 1 LTRIM(RTRIM(CONVERT(CHAR(4),KjYear)))+'.'+CASE WHEN len(LTRIM(RTRIM(CONVERT(CHAR(2),Period))))=1 THEN '0'+LTRIM(RTRIM(CONVERT(CHAR(2),Period))) ELSE LTRIM(RTRIM(CONVERT(CHAR(2),Period))) END  FROM Gy_Kjrlb WHERE (KfFlag = 0)  ORDER BY KjYear, Period ";
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, null);

                // The period query joins the year and a zero-padded period with a dot, so period 7
                // becomes "07" after the year; its result table is "ReturnTableKjYear".
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTableKjYear";

				DataAccessSubTable.Rows.Add(DataAccessSubRow);

				AccessSqlCommand SqlCommand = new AccessSqlCommand(DataParameter);
                // Execute fills OutDataSet, and its success flag is passed straight back to the
                // caller.
                if (SqlCommand.Execute(out OutDataSet))
                {
					return true;
				}
				else 
				{
					return false;
				}
			} 
			catch (System.Exception Err) 
			{
				// The catch branch builds a fresh DataSet so callers always get an object holding
				// the exception text.
				OutDataSet=new DataSet();
				AddExceptionTable ExceptionTable=new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}
        
		/// <summary>
		/// 当前库存调整
		/// </summary>
		/// <param name="InDataSet">输入对象(数据包)</param>
		/// <param name="OutDataSet">返回对象(数据包)</param>
		/// <returns>成功与否(true/false)</returns>
		public bool NowQuanAdJustOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try {
				DataTable InOperationTable=InDataSet.Tables["InOperation"];
				string ConditionValue,WareHouseCode;
				DataTable QueryConditionTable=InDataSet.Tables["QueryCondition"];
				string WareHouseList = "";
				// Both filters start empty and keep that value when no usable condition row is
				// found.
				string DeleteFlagList="";

				for (int i=0;i<QueryConditionTable.Rows.Count;i++) 
				{
					ConditionValue=QueryConditionTable.Rows[i]["Value"].ToString().Trim();
					// Rows with a blank Value are skipped, so their filter keeps its default.
					if(ConditionValue!="")
					{
						switch(QueryConditionTable.Rows[i]["Name"].ToString().Trim())
                        {
							case "WareHouseCode": 
								// Single quotes are doubled before wrapping, so A'1 becomes
								// 'A''1'; if several WareHouseCode rows exist, the last one wins.
								WareHouseCode=ConditionValue.Replace("'","''");
								WareHouseList="'"+WareHouseCode+"'";
								break;
							case "DeleteFlag": 
								int FlagValue;
								// DeleteFlag is used only when it parses as an integer; text such
								// as "x" leaves it empty.
								if(int.TryParse(ConditionValue,out FlagValue))
								{
									DeleteFlagList=FlagValue.ToString();
								}
								break;
						}
					}
				}//for条数判断

                string ConnectionString = InOperationTable.Rows[0]["ConnectionString"].ToString();
                //声明一个新的数据存取参数(用于引用存取类)
                DataAccessParameter DataParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //数据库命令对象表
                DataTable DataAccessSubTable = DataParameter.Tables["DataAccessSub"];
                DataRow DataAccessSubRow;
                string CommandText;
                // With DeleteFlag 1 and warehouse 01 the text is "EXEC Gy_Sp_NowQuanAdJust 1 ,
                // '01'".
                CommandText = "EXEC Gy_Sp_NowQuanAdJust "+DeleteFlagList+" , "+WareHouseList+"";

                //替换表格中数据(行替换)
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationTable, QueryConditionTable);
                // Unlike the setup call, RowReplace here also receives the QueryCondition table
                // before the command is queued as "ReturnTable".
                DataAccessSubRow = DataAccessSubTable.NewRow();
                DataAccessSubRow["CommandText"] = CommandText;
                DataAccessSubRow["ReturnDataTableName"] = "ReturnTable";
                DataAccessSubTable.Rows.Add(DataAccessSubRow);

                AccessSqlCommand SqlCommand = new AccessSqlCommand(DataParameter);
                if (SqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                else 
                {
                    return false;
                }
			} 
			catch (System.Exception Err)
            {
				OutDataSet=new DataSet();
				AddExceptionTable ExceptionTable=new AddExceptionTable(OutDataSet,"",Err.ToString());
				return false;
			}
		}			
	}
}
