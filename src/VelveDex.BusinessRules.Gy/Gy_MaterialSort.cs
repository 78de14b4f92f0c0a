/*
 * Manages a tree of material sort codes in the Gy_MaterialSort table, where each row has a parent
 * code, a level and an EndFlag marking a leaf. Every public method takes an InDataSet whose
 * InOperation table gives the connection string. Each one fills a DataAccessParameter request with
 * SQL templates holding {'Column'} placeholders, has ReplaceSqlCommandText fill them, and hands
 * the request to AccessSqlCommand. Insert calls QueryOne to confirm the parent exists, and Delete
 * calls CountChild to refuse nodes that have children. Both also keep the parent's EndFlag in step
 * with its child count.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// MaterialSort 的摘要说明。
	/// </summary>
	public class Gy_MaterialSort
	{
	
		
		
		
		//***************************************************************************
		//	方　　法：QueryOne
		//	输\u3000\u3000入：QueryCondition
		//	输\u3000\u3000出：BaseSetDataTable
		//***************************************************************************
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{			
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				// Only the first InOperation row is read; an empty InOperation table throws and
				// ends in the catch block.
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// Each row added to DataAccessSub is one SQL command for AccessSqlCommand to run.
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];				
				string strSql;
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
				// Names are indented by level: CodeLevel 3 gives SPACE(4), so four spaces go
				// before MaterialSortName, and level 1 gets none.
				strSql="SELECT MaterialSortCode,SPACE((CodeLevel -1 )*2) + MaterialSortName AS MaterialSortName, ParentCode, CodeLevel, EndFlag FROM Gy_MaterialSort  WHERE MaterialSortCode={'MaterialSortCode'}";
				// RowReplace fills the placeholder from the QueryCondition table, a Name/Value
				// table of the kind Insert builds.
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				// Insert reads the result under this table name to test whether a parent exists.
				NewRow["ReturnDataTableName"]="BaseSetDataTable";
				DataAccessSub.Rows.Add(NewRow);
				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				// On failure OutDataSet is whatever Execute produced, so its error content passes
				// straight to the caller.
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
			}
			catch(Exception e)
			{
				// Any exception becomes a fresh DataSet carrying an exception table with the full
				// exception text, and the method returns false.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//***************************************************************************
		//	方　　法：QueryAll
		//	输\u3000\u3000出：BaseSetDataTable
		//***************************************************************************
		public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{			
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];				
				string strSql;

				strSql="SELECT MaterialSortCode, SPACE((CodeLevel -1 )*2) + MaterialSortName AS MaterialSortName, ParentCode, CodeLevel, EndFlag FROM Gy_MaterialSort ORDER BY MaterialSortCode";
				// Null is passed as the condition table because this query has no placeholders.
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,null);			
			
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				NewRow["ReturnDataTableName"]="BaseSetDataTable";
				DataAccessSub.Rows.Add(NewRow);
				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}	
		//***************************************************************************
		//	方　　法：Insert
		//  输\u3000\u3000入：BaseSetDataTable
		//***************************************************************************
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				// The write methods (Insert, Update and Delete) set ISTransactionOption on the
				// main request row; the read methods leave it alone.
				DataAccesssetpara.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];
				string strSql;
				DataTable BaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];

				//检查上级编码是否存在
				if (InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"].ToString().Trim()!="")
				{
					DataTable ParentQueryCondition=new DataTable("QueryCondition");
					ParentQueryCondition.Columns.Add("Name");
					ParentQueryCondition.Columns.Add("Value");
					DataRow dr1=ParentQueryCondition.NewRow();
					dr1["Name"]="MaterialSortCode";
					dr1["Value"]=InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"];
					ParentQueryCondition.Rows.Add(dr1);
					// The table is added to the caller's InDataSet under the name QueryCondition,
					// because that is where QueryOne looks, with the parent code as the value of
					// MaterialSortCode.
					InDataSet.Tables.Add(ParentQueryCondition);
					DataSet ParentSet;
					if (!QueryOne(InDataSet,out ParentSet))
					{
						OutDataSet=ParentSet;
						return false;
					}
					// QueryOne succeeding with zero rows means no such parent code, so the insert
					// stops before any command is queued.
					if (ParentSet.Tables["BaseSetDataTable"].Rows.Count==0)
					{
						OutDataSet=new DataSet();
						new AddExceptionTable(OutDataSet,"","上级编码不存在,请先添加其上级编码！");
						return false;
					}
				}

				// ColReplace fills placeholders from the columns of BaseSetDataTable row 0. A new
				// code always starts as a leaf (EndFlag 1), and the caller supplies CodeLevel.
				strSql="INSERT INTO Gy_MaterialSort(MaterialSortCode, MaterialSortName, ParentCode, CodeLevel, EndFlag) VALUES ({'MaterialSortCode'},{'MaterialSortName'}, {'ParentCode'}, {CodeLevel},1)";
				strSql=ReplaceSqlCommandText.ColReplace(strSql,InOperation,BaseSetDataTable.Rows[0]);				
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);

				if (BaseSetDataTable.Rows[0]["ParentCode"].ToString().Trim()!="")
				{
					// The parent now has a child, so its EndFlag is cleared to 0. This command is
					// queued after the INSERT.
					strSql="UPDATE Gy_MaterialSort SET EndFlag=0 WHERE MaterialSortCode={'ParentCode'}";
					strSql=ReplaceSqlCommandText.ColReplace(strSql,InOperation,BaseSetDataTable.Rows[0]);
					NewRow=DataAccessSub.NewRow();
					NewRow["CommandText"]=strSql;
					DataAccessSub.Rows.Add(NewRow);
				}

				// A link row for user Admin is added only when none exists, so running the insert
				// again for the same code adds no duplicate link.
				strSql="if not exists(SELECT 1 FROM Gy_UserMaterialSort WHERE (UserCode = 'Admin') AND (MaterialSortCode = {'MaterialSortCode'})) INSERT INTO Gy_UserMaterialSort (UserCode, MaterialSortCode) VALUES ('Admin',{'MaterialSortCode'}) ";
				strSql=ReplaceSqlCommandText.ColReplace(strSql,InOperation,BaseSetDataTable.Rows[0]);
				NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);



				// The commands go in the order they were added: insert the node, update the
				// parent, then add the Admin link.
				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;				
			}
			catch(Exception e)
			{		
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//***************************************************************************
		//	方　　法：Update
		//  输\u3000\u3000入：BaseSetDataTable
		//***************************************************************************
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccesssetpara.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];
				string strSql;
				DataTable BaseSetDataTable=InDataSet.Tables["BaseSetDataTable"];
				// Only the name changes. The code, parent, level and EndFlag stay as they are, so
				// the tree shape cannot be altered here.
				strSql="UPDATE Gy_MaterialSort SET MaterialSortName = {'MaterialSortName'}  WHERE MaterialSortCode = {'MaterialSortCode'}";
				strSql=ReplaceSqlCommandText.ColReplace(strSql,InOperation,BaseSetDataTable.Rows[0]);
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);
				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;				
			}
			catch(Exception e)
			{		
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}
		//***************************************************************************
		//	方　　法：Delete
		//  输\u3000\u3000入：QueryCondition
		//***************************************************************************
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataAccesssetpara.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];


				//检查编码是否有下一级,有则不能删除
				DataTable ChildQueryCondition=new DataTable("ChildQueryCondition");
				ChildQueryCondition.Columns.Add("Name");
				ChildQueryCondition.Columns.Add("Value");
				DataRow dr1=ChildQueryCondition.NewRow();
				dr1["Name"]="ParentCode";
				// The Value of the first QueryCondition row is taken as the code being deleted,
				// and it becomes the ParentCode to count children under.
				dr1["Value"]=InDataSet.Tables["QueryCondition"].Rows[0]["Value"];
				ChildQueryCondition.Rows.Add(dr1);				
				InDataSet.Tables.Add(ChildQueryCondition);
				DataSet ChildSet;
				if (!CountChild(InDataSet,out ChildSet))
				{
					OutDataSet=ChildSet;
					return false;
				}
				// A child count other than zero blocks the delete. The count is parsed as a short.
				if(short.Parse(ChildSet.Tables["ReturnTable"].Rows[0]["CountChild"].ToString())!=0)
				{
					OutDataSet=new DataSet();
					new AddExceptionTable(OutDataSet,"","该项有下级编码,不能删除！");
					return false;
				}

				
				DataTable QueryCondition=InDataSet.Tables["QueryCondition"];				
				string strSql;
				// If the parent has exactly one child, the one being deleted, its EndFlag goes
				// back to 1. For example, if parent 01 has only 0101, deleting 0101 makes 01 a
				// leaf. This must be queued before the DELETE below, because afterwards the count
				// would already be 0 and the parent would be missed.
				strSql="UPDATE Gy_MaterialSort SET EndFlag = 1  FROM (SELECT ParentCode FROM Gy_MaterialSort WHERE MaterialSortCode = {'MaterialSortCode'}) a WHERE (SELECT COUNT(*) FROM Gy_MaterialSort WHERE ParentCode = a.ParentCode) = 1 AND MaterialSortCode = a.ParentCode ";
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);
			
				// The user links to this code are removed before the sort row itself.
				strSql="DELETE FROM Gy_UserMaterialSort WHERE (MaterialSortCode = {'MaterialSortCode'})";
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);
				
				// The role links are removed the same way before the node is deleted.
				strSql="DELETE FROM Gy_RoleMaterialSort WHERE (MaterialSortCode = {'MaterialSortCode'})";
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);				
				
				
				// This runs last, after the parent flag fix and the link cleanup.
				strSql="DELETE FROM Gy_MaterialSort WHERE (MaterialSortCode = {'MaterialSortCode'})";
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				DataAccessSub.Rows.Add(NewRow);


				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
			}
			catch(Exception e)
			{		
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

		/// <summary>
		/// Called by Delete. It reads its condition from ChildQueryCondition, not from
		/// QueryCondition, so the caller's own QueryCondition table is left unused here.
		/// </summary>
		private bool CountChild(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperation=InDataSet.Tables["InOperation"];
				string ConnectionString=InOperation.Rows[0]["ConnectionString"].ToString();
				DataSet DataAccesssetpara=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable DataAccessSub=DataAccesssetpara.Tables["DataAccessSub"];				
				string strSql;
				DataTable QueryCondition=InDataSet.Tables["ChildQueryCondition"];
				// The result is a single row whose CountChild column holds the number of direct
				// children only; grandchildren are not counted.
				strSql="SELECT Count(*) AS CountChild FROM Gy_MaterialSort WHERE ParentCode={'ParentCode'}";
				strSql=ReplaceSqlCommandText.RowReplace(strSql,InOperation,QueryCondition);
				DataRow NewRow=DataAccessSub.NewRow();
				NewRow["CommandText"]=strSql;
				// Delete reads the count from the first row of this ReturnTable.
				NewRow["ReturnDataTableName"]="ReturnTable";
				DataAccessSub.Rows.Add(NewRow);
				AccessSqlCommand Access=new AccessSqlCommand(DataAccesssetpara);
				if (Access.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
			}
			catch(Exception e)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",e.ToString());
				return false;
			}
		}

	}
}
