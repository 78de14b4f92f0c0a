/*
 * Maintains the customer-type ('C') rows of the Gy_BaccSort code hierarchy: it can fetch one code,
 * list all codes, insert a code, rename a code or delete a code. Each method takes the connection
 * string from the first InOperation row and builds a DataAccessParameter from it. It queues one or
 * more SQL command rows in DataAccessSub and returns the result and output DataSet of
 * AccessSqlCommand.Execute. Placeholders such as {'BaccSortCode'} are passed to RowReplace
 * together with a name/value condition table, or to ColReplace together with the first
 * BaseSetDataTable row. Insert checks that the parent exists through QueryOne, and Delete refuses
 * an item that still has children through CountChild. Both keep the parent's EndFlag consistent.
 * Any exception is returned as false, with its text stored in OutDataSet by AddExceptionTable.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	public class Gy_CusSort
	{
		/// <summary>
		/// The class holds no state; each call builds its own DataAccessParameter, so separate
		/// calls share nothing except the caller's InDataSet.
		/// </summary>
		public Gy_CusSort()
		{

		}

		/// <summary>
		/// 查询单个表项的方法
		/// </summary>
		/// <param name="InDataSet"></param>
		/// <param name="OutDataSet"></param>
		/// <returns></returns>
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//表参数
				DataTable InOperation=InDataSet.Tables["InOperation"];
				// Only the first InOperation row is read; an empty table throws here, and the
				// catch block turns that into a false result.
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				//构建入参数据集
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//构建Sql命令
				DataTable DataAccessSub;
				DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];				
				DataRow Dr;
				string SqlString;

				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				// SPACE((CodeLevel-1)*2) indents the name by depth; for example, CodeLevel 3 puts
				// four spaces before BaccSortName, while a top-level code (level 1) gets none.
				SqlString="SELECT BaccSortCode,SPACE((CodeLevel -1 )*2) + BaccSortName AS BaccSortName, ParentCode, CodeLevel, EndFlag FROM Gy_BaccSort  WHERE (BaccType = 'C') AND BaccSortCode={'BaccSortCode'}";
				// The QueryCondition table in InDataSet must supply the BaccSortCode value; Insert
				// builds exactly such a table before calling this method.
				SqlString=ReplaceSqlCommandText.RowReplace(SqlString,InOperation,QueryCondition);

				Dr=DataAccessSub.NewRow();
				Dr["CommandText"]=SqlString;
				// Rows come back in a table named BaseSetDataTable, and Insert tests its row count
				// to decide whether the parent exists.
				Dr["ReturnDataTableName"]="BaseSetDataTable";
				DataAccessSub.Rows.Add(Dr);

				//执行命令
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				return AccessSqlCommand.Execute(out OutDataSet);
			}
			catch(Exception e)
			{
				// On failure the caller still receives a new DataSet holding the exception text
				// rather than the partial result.
				OutDataSet=new DataSet();
				AddExceptionTable add=new AddExceptionTable(OutDataSet,"",e.ToString());	
				return false;			
			}
		}
			/// <summary>
			/// Returns every 'C' code with the same indentation, ordered by code; null is passed
			/// because this query has no condition values.
			/// </summary>
			public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//表参数
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				//构建入参数据集
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				//构建Sql命令
				DataTable DataAccessSub;
				DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];
				
				DataRow Dr;
				string SqlString;

				SqlString="SELECT BaccSortCode, SPACE((CodeLevel -1 )*2) + BaccSortName AS BaccSortName, ParentCode, CodeLevel, EndFlag FROM Gy_BaccSort WHERE (BaccType = 'C') ORDER BY BaccSortCode";
				SqlString=ReplaceSqlCommandText.RowReplace(SqlString,InOperation,null);

				Dr=DataAccessSub.NewRow();
				Dr["CommandText"]=SqlString;
				Dr["ReturnDataTableName"]="BaseSetDataTable";
				DataAccessSub.Rows.Add(Dr);

				//执行命令
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				return AccessSqlCommand.Execute(out OutDataSet);
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable add=new AddExceptionTable(OutDataSet,"",e.ToString());	
				return false;			
			}
		}

		/// <summary>
		/// 添加方法
		/// </summary>
		/// <param name="InDataSet">入参</param>
		/// <param name="OutDataSet">出参</param>
		/// <returns></returns>
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//表参数
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				//构建入参数据集
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// ISTransactionOption is set to 1 in the three writing methods and left unset by
				// the query methods.
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;				
				//构建Sql命令
				DataTable DataAccessSub;
				DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];				
				string SqlString;

				DataTable BaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				DataRow Dr;
				// A non-blank ParentCode means the new code sits under an existing one, so the
				// parent must be found first; for example, ParentCode "01" produces a condition
				// row Name=BaccSortCode, Value=01.
				if(InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"].ToString().Trim()!="")
				{
					DataTable QueryCondition=new DataTable("QueryCondition");
					QueryCondition.Columns.Add("Name");
					QueryCondition.Columns.Add("Value");
					DataRow NewRow;
					NewRow=QueryCondition.NewRow();
					NewRow["Name"]="BaccSortCode";
					NewRow["Value"]=InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"];
					QueryCondition.Rows.Add(NewRow);
					// The condition table is added to the caller's own InDataSet, so that DataSet
					// must not already contain a table named QueryCondition; otherwise Tables.Add
					// throws and the catch block returns false.
					InDataSet.Tables.Add(QueryCondition);

					DataSet NewOutDataSet;
					if(this.QueryOne(InDataSet,out NewOutDataSet)==false)
					{
						OutDataSet=NewOutDataSet;
						return false;
					}
					// Zero rows means the parent code is not stored as a 'C' code, so the insert
					// is refused with a message asking for the parent to be added first.
					if(NewOutDataSet.Tables["BaseSetDataTable"].Rows.Count==0)
					{
						OutDataSet=new DataSet();
						AddExceptionTable add=new AddExceptionTable(OutDataSet,"","上级编码不存在,请先添加其上级编码！");	
						return false;
					}
				}

                // A new code always starts as a leaf (EndFlag 1) of type 'C'; CodeLevel is taken
                // unquoted from the input row and is not compared with the parent's level.
                SqlString = "INSERT INTO Gy_BaccSort(BaccSortCode, BaccSortName,BaccType, ParentCode, CodeLevel, EndFlag) VALUES ({'BaccSortCode'},{'BaccSortName'},'C', {'ParentCode'}, {CodeLevel},1)";
				// Only the first BaseSetDataTable row supplies the values, so one call inserts one
				// code.
				SqlString=ReplaceSqlCommandText.ColReplace(SqlString,InOperation,BaseSetDataTable.Rows[0]);

				Dr=DataAccessSub.NewRow();
				Dr["CommandText"]=SqlString;				
				DataAccessSub.Rows.Add(Dr);


				//更新父项的ＥｎｄＦｌａｇ
				if(BaseSetDataTable.Rows[0]["ParentCode"].ToString().Trim()!="")
				{
					// The parent stops being a leaf once it has a child; this command is queued
					// after the INSERT in the same DataAccessSub, so one Execute call sends both.
					SqlString="UPDATE Gy_BaccSort SET EndFlag=0 WHERE (BaccType = 'C') AND BaccSortCode={'ParentCode'}";
					SqlString=ReplaceSqlCommandText.ColReplace(SqlString,InOperation,BaseSetDataTable.Rows[0]);

					Dr=DataAccessSub.NewRow();
					Dr["CommandText"]=SqlString;				
					DataAccessSub.Rows.Add(Dr);
				}
			

				//执行命令
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				return AccessSqlCommand.Execute(out OutDataSet);
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable add=new AddExceptionTable(OutDataSet,"",e.ToString());	
				return false;			
			}
		}

		/// <summary>
		/// 更新方法
		/// </summary>
		/// <param name="InDataSet">入参</param>
		/// <param name="OutDataSet">出参</param>
		/// <returns></returns>
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//表参数
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				//构建入参数据集
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;				
				//构建Sql命令
				DataTable DataAccessSub;
				DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];				
				DataRow Dr;
				string SqlString;

				DataTable BaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
                // Only the name changes; the code, parent, level and EndFlag stay as stored.
                SqlString = "UPDATE Gy_BaccSort SET BaccSortName = {'BaccSortName'}  WHERE (BaccType = 'C') AND BaccSortCode = {'BaccSortCode'}";
				SqlString=ReplaceSqlCommandText.ColReplace(SqlString,InOperation,BaseSetDataTable.Rows[0]);

				Dr=DataAccessSub.NewRow();
				Dr["CommandText"]=SqlString;				
				DataAccessSub.Rows.Add(Dr);

			

				//执行命令
				AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
				return AccessSqlCommand.Execute(out OutDataSet);
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable add=new AddExceptionTable(OutDataSet,"",e.ToString());	
				return false;			
			}
		}

		/// <summary>
		/// 删除方法
		/// </summary>
		/// <param name="InDataSet">入参</param>
		/// <param name="OutDataSet">出参</param>
		/// <returns></returns>
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				//表参数
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				//构建入参数据集
				DataAccessParameter DataAccessParameter=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;				
				//构建Sql命令
				DataTable DataAccessSub;
				DataAccessSub=DataAccessParameter.Tables["DataAccessSub"];				
				string SqlString;

				//统计下级数量
				DataTable ChildQueryCondition=new DataTable("ChildQueryCondition");
				ChildQueryCondition.Columns.Add("Name");
				ChildQueryCondition.Columns.Add("Value");
				DataRow NewRow;
				NewRow=ChildQueryCondition.NewRow();
				NewRow["Name"]="ParentCode";
				// The value is taken from the first QueryCondition row whatever its Name is; the
				// code being deleted becomes the ParentCode used to count its children.
				NewRow["Value"]=InDataSet.Tables["QueryCondition"].Rows[0]["Value"];
				ChildQueryCondition.Rows.Add(NewRow);
				// Like Insert, this adds a table to the caller's InDataSet, so no table named
				// ChildQueryCondition may already be there.
				InDataSet.Tables.Add(ChildQueryCondition);

				DataSet NewOutDataSet;
				if(CountChild(InDataSet,out NewOutDataSet)==false)
				{
					OutDataSet=NewOutDataSet;
					return false;
				}
				// Any child blocks the delete. The count is parsed as a short, so a count above
				// 32767 would throw and end in the catch block.
				if(short.Parse(NewOutDataSet.Tables["ReturnTable"].Rows[0]["CountChild"].ToString())!=0)
				{
					OutDataSet=new DataSet();
					AddExceptionTable add=new AddExceptionTable(OutDataSet,"","该项有下级编码,不能删除！");	
					return false;
				}
				else
				{
					DataTable QueryCondition;
					DataRow Dr;
					QueryCondition=InDataSet.Tables["QueryCondition"];


					//更新父项的末级标志
                    SqlString = "UPDATE Gy_BaccSort SET EndFlag = 1  FROM (SELECT ParentCode FROM Gy_BaccSort WHERE (BaccType = 'C') AND BaccSortCode = {'BaccSortCode'}) a WHERE (SELECT COUNT(*) FROM Gy_BaccSort WHERE (BaccType = 'C') AND ParentCode = a.ParentCode) = 1 AND BaccSortCode = a.ParentCode ";
					SqlString=ReplaceSqlCommandText.RowReplace(SqlString,InOperation,QueryCondition);
					Dr=DataAccessSub.NewRow();
					Dr["CommandText"]=SqlString;
					DataAccessSub.Rows.Add(Dr);

					//删除本项
                    SqlString = "DELETE FROM Gy_BaccSort WHERE (BaccType = 'C') AND (BaccSortCode = {'BaccSortCode'})";
					SqlString=ReplaceSqlCommandText.RowReplace(SqlString,InOperation,QueryCondition);
					Dr=DataAccessSub.NewRow();
					Dr["CommandText"]=SqlString;
					DataAccessSub.Rows.Add(Dr);

				
					//执行命令
					AccessSqlCommand AccessSqlCommand=new AccessSqlCommand(DataAccessParameter);
					return AccessSqlCommand.Execute(out OutDataSet);
				}
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				AddExceptionTable add=new AddExceptionTable(OutDataSet,"",e.ToString());	
				return false;			
			}
		}
        /// <summary>
        /// 统计下级数量
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        private bool CountChild(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //表参数
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                //构建入参数据集
                DataAccessParameter DataAccessParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                //构建Sql命令
                DataTable DataAccessSub;
                DataAccessSub = DataAccessParameter.Tables["DataAccessSub"];

                DataRow Dr;
                string SqlString;

                DataTable ChildQueryCondition = InDataSet.Tables["ChildQueryCondition"];
                // Counts the direct children of one code; the result comes back in ReturnTable,
                // column CountChild, which Delete reads from the first row.
                SqlString = "SELECT Count(*) AS CountChild FROM Gy_BaccSort WHERE (BaccType = 'C') AND ParentCode={'ParentCode'}";
                SqlString = ReplaceSqlCommandText.RowReplace(SqlString, InOperation, ChildQueryCondition);

                Dr = DataAccessSub.NewRow();
                Dr["CommandText"] = SqlString;
                Dr["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(Dr);

                //执行命令
                AccessSqlCommand AccessSqlCommand = new AccessSqlCommand(DataAccessParameter);
                return AccessSqlCommand.Execute(out OutDataSet);
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

	}
}
