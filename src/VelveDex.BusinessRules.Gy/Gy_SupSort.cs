/*
 * Maintains the supplier category tree in Gy_BaccSort, the rows with BaccType 'S', where
 * ParentCode links a node to its parent and EndFlag marks a leaf. Insert and Delete first run a
 * separate check query. They then send the change together with an EndFlag repair statement as one
 * request with the transaction option on. The private Execute copies (SQL, result table name)
 * pairs into a DataAccessParameter and runs them.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 供应商类别 (Gy_BaccSort, BaccType = 'S')
	/// </summary>
	public class Gy_SupSort
	{
		public Gy_SupSort()
		{
		}

		/// <summary>
		/// 查询单个表项的方法
		/// </summary>
		/// <param name="InDataSet">入参(InOperation, QueryCondition: BaccSortCode)</param>
		/// <param name="OutDataSet">出参(BaseSetDataTable)</param>
		/// <returns></returns>
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable InOperation=InDataSet.Tables["InOperation"];
			string SqlString="SELECT BaccSortCode, BaccSortName, ParentCode, CodeLevel, EndFlag FROM Gy_BaccSort WHERE (BaccType = 'S') AND BaccSortCode={'BaccSortCode'}";
			SqlString=ReplaceSqlCommandText.RowReplace(SqlString,InOperation,InDataSet.Tables["QueryCondition"]);
			// Read-only queries pass false for the transaction option.
			return Execute(InOperation,false,out OutDataSet,SqlString,"BaseSetDataTable");
		}

		/// <summary>
		/// 查询全部表项的方法(名称按级次缩进)
		/// </summary>
		public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Names are indented two spaces per level below the first: a level-3 category gets 4
			// leading spaces and a level-1 category none.
			string SqlString="SELECT BaccSortCode, SPACE((CodeLevel -1 )*2) + BaccSortName AS BaccSortName, ParentCode, CodeLevel, EndFlag FROM Gy_BaccSort WHERE (BaccType = 'S') ORDER BY BaccSortCode";
			return Execute(InDataSet.Tables["InOperation"],false,out OutDataSet,SqlString,"BaseSetDataTable");
		}

		/// <summary>
		/// 添加方法: 上级编码须已存在, 上级不再是末级
		/// </summary>
		/// <param name="InDataSet">入参(InOperation, BaseSetDataTable: BaccSortCode, BaccSortName, ParentCode, CodeLevel)</param>
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable InOperation=InDataSet.Tables["InOperation"];
			DataRow BaseSetRow=InDataSet.Tables["BaseSetDataTable"].Rows[0];
			// A blank ParentCode means a top-level category, so the existence check is skipped.
			if(BaseSetRow["ParentCode"].ToString().Trim()!="")
			{
				string QueryString=ReplaceSqlCommandText.ColReplace("SELECT BaccSortCode FROM Gy_BaccSort WHERE (BaccType = 'S') AND BaccSortCode={'ParentCode'}",InOperation,BaseSetRow);
				DataSet NewOutDataSet;
				// The check runs as its own request, outside the transaction used for the insert
				// below; a failing check returns its own OutDataSet unchanged.
				if(Execute(InOperation,false,out NewOutDataSet,QueryString,"ReturnTable")==false)
				{
					OutDataSet=NewOutDataSet;
					return false;
				}
				if(NewOutDataSet.Tables["ReturnTable"].Rows.Count==0)
				{
					OutDataSet=new DataSet();
					new AddExceptionTable(OutDataSet,"","上级编码不存在,请先添加其上级编码！");
					return false;
				}
			}
			// New categories start as leaves (EndFlag 1), and CodeLevel is taken unquoted from the
			// caller's row, not derived from the parent. For a blank ParentCode the quoted token
			// yields a bare null, so IFNULL stores an empty string, and the parent UPDATE compares
			// BaccSortCode with null, which updates no row.
			string SqlString="INSERT INTO Gy_BaccSort(BaccSortCode, BaccSortName,BaccType, ParentCode, CodeLevel, EndFlag) VALUES ({'BaccSortCode'},{'BaccSortName'},'S', IFNULL({'ParentCode'},''), {CodeLevel},1)";
			//更新父项的末级标志
			string ParentString="UPDATE Gy_BaccSort SET EndFlag=0 WHERE (BaccType = 'S') AND BaccSortCode={'ParentCode'}";
			// Insert and parent update go in one request with the option set to 1, insert first,
			// so the parent's EndFlag drops to 0 together with the new child.
			return Execute(InOperation,true,out OutDataSet,ReplaceSqlCommandText.ColReplace(SqlString,InOperation,BaseSetRow),"",
				ReplaceSqlCommandText.ColReplace(ParentString,InOperation,BaseSetRow),"");
		}

		/// <summary>
		/// 更新方法(只改名称)
		/// </summary>
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable InOperation=InDataSet.Tables["InOperation"];
			string SqlString="UPDATE Gy_BaccSort SET BaccSortName = {'BaccSortName'} WHERE (BaccType = 'S') AND BaccSortCode = {'BaccSortCode'}";
			SqlString=ReplaceSqlCommandText.ColReplace(SqlString,InOperation,InDataSet.Tables["BaseSetDataTable"].Rows[0]);
			// Only BaccSortName changes; code, parent and level stay as they were.
			return Execute(InOperation,true,out OutDataSet,SqlString,"");
		}

		/// <summary>
		/// 删除方法: 有下级编码的不能删除, 删除后没有下级的上级成为末级
		/// </summary>
		/// <param name="InDataSet">入参(InOperation, QueryCondition: BaccSortCode)</param>
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable InOperation=InDataSet.Tables["InOperation"];
			DataTable QueryCondition=InDataSet.Tables["QueryCondition"];
			// The category's own code is compared with ParentCode to count its direct children.
			string CountString=ReplaceSqlCommandText.RowReplace("SELECT Count(*) AS CountChild FROM Gy_BaccSort WHERE (BaccType = 'S') AND ParentCode={'BaccSortCode'}",InOperation,QueryCondition);
			DataSet NewOutDataSet;
			if(Execute(InOperation,false,out NewOutDataSet,CountString,"ReturnTable")==false)
			{
				OutDataSet=NewOutDataSet;
				return false;
			}
			// Example: deleting 01 while 0101 has ParentCode 01 gives CountChild 1 and stops here
			// with an Exception table.
			if(Convert.ToInt32(NewOutDataSet.Tables["ReturnTable"].Rows[0]["CountChild"])!=0)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"","该项有下级编码,不能删除！");
				return false;
			}
			string SqlString=ReplaceSqlCommandText.RowReplace("DELETE FROM Gy_BaccSort WHERE (BaccType = 'S') AND (BaccSortCode = {'BaccSortCode'})",InOperation,QueryCondition);
			// Instead of touching only the old parent, this sets EndFlag to 1 on every 'S'
			// category with no child left. It must run after the DELETE in the same request so the
			// removed row no longer counts. Example: if 0101 was the only child of 01, 01 becomes
			// a leaf again.
			string ParentString="UPDATE Gy_BaccSort P LEFT JOIN Gy_BaccSort C ON C.BaccType = 'S' AND C.ParentCode = P.BaccSortCode SET P.EndFlag = 1 WHERE P.BaccType = 'S' AND C.BaccSortCode IS NULL";
			return Execute(InOperation,true,out OutDataSet,SqlString,"",ParentString,"");
		}

		/// <summary>
		/// 依次执行SQL命令(命令, 返回表名, …; 表名为空的不返回表), Transaction 为 true 时在一个事务里执行
		/// </summary>
		private static bool Execute(DataTable InOperation,bool Transaction,out DataSet OutDataSet,params string[] CommandTexts)
		{
			DataAccessParameter DataAccessParameter=new DataAccessParameter(InOperation.Rows[0]["ConnectionString"].ToString(),InOperation);
			// Overwrites the 0 set by the DataAccessParameter constructor.
			DataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=Transaction?1:0;
			// An odd number of strings makes CommandTexts[i+1] throw, and there is no catch here.
			for(int i=0;i<CommandTexts.Length;i+=2) DataAccessParameter.Tables["DataAccessSub"].Rows.Add(CommandTexts[i],CommandTexts[i+1]);
			return new AccessSqlCommand(DataAccessParameter).Execute(out OutDataSet);
		}
	}
}
