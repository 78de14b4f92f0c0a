/*
 * Reads and maintains customer records, the Gy_Bacc rows with BaccType 'C'. Each public method
 * builds one SQL statement and hands it to the private Execute, which runs it as a single command
 * with InOperation's connection. Placeholders are filled through ReplaceSqlCommandText: from the
 * QueryCondition Name/Value table for QueryOne and Delete, and from the first BaseSetDataTable row
 * for Insert and Update. QueryAll builds its filter with CreateQueryConditionString instead. Reads
 * return BaseSetDataTable; writes pass an empty table name.
 */
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 客户资料 (Gy_Bacc, BaccType = 'C'; 类别为 Gy_CusSort 的客户类别)
	/// </summary>
	public class Gy_Customer
	{
		public Gy_Customer()
		{
		}

		/// <summary>
		/// 根据查询条件检索一条记录
		/// </summary>
		/// <param name="InDataSet">输入数据集（"InOperation"、"QueryCondition"（BaccCode）表）</param>
		/// <param name="OutDataSet">输出数据集（返回"BaseSetDataTable"表）</param>
		public bool QueryOne(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable tdtInOperation=InDataSet.Tables["InOperation"];
			// Reads come from Gy_V_Bacc while writes go to Gy_Bacc. Without a BaccCode row in
			// QueryCondition the braces stay in the SQL; a blank value becomes BaccCode=null,
			// which matches no row under standard SQL comparison.
			string strSqlText="SELECT * FROM Gy_V_Bacc WHERE BaccType = 'C' AND BaccCode={'BaccCode'}";
			strSqlText=ReplaceSqlCommandText.RowReplace(strSqlText,tdtInOperation,InDataSet.Tables["QueryCondition"]);
			return Execute(tdtInOperation,strSqlText,"BaseSetDataTable",out OutDataSet);
		}

		/// <summary>
		/// 根据查询条件(QueryCondition: Name, Value, FieldName, DataType, QueryConnectionType, 可无)检索客户
		/// </summary>
		public bool QueryAll(DataSet InDataSet,out DataSet OutDataSet)
		{
			string strCondition=CreateQueryConditionString.Create(InDataSet.Tables["QueryCondition"]);
			// Example: a condition (BaccName LIKE '%a%') yields WHERE BaccType = 'C' AND (BaccName
			// LIKE '%a%') ORDER BY BaccCode; with no usable rows only the type filter remains.
			string strSqlText="SELECT * FROM Gy_V_Bacc WHERE BaccType = 'C'"+(strCondition!=""?" AND "+strCondition:"")+" ORDER BY BaccCode";
			return Execute(InDataSet.Tables["InOperation"],strSqlText,"BaseSetDataTable",out OutDataSet);
		}

		/// <summary>
		/// 新增一条记录 (MDefineItem1 为对账密码)
		/// </summary>
		/// <param name="InDataSet">输入数据集（"InOperation"、"BaseSetDataTable"表）</param>
		public bool Insert(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable tdtInOperation=InDataSet.Tables["InOperation"];
			// BaccType is fixed to 'C' in the text. StopFlag is unquoted, so a blank value becomes
			// null and IFNULL stores 0, while a boolean true becomes 1.
			string strSqlText="INSERT INTO Gy_Bacc (BaccCode,BaccName,BaccType,BaccSortCode,LinkMan,Telephone,Address,Bank,BankAccount,Remark,StopFlag,MDefineItem1) VALUES ({'BaccCode'},{'BaccName'},'C',{'BaccSortCode'},{'LinkMan'},{'Telephone'},{'Address'},{'Bank'},{'BankAccount'},{'Remark'},IFNULL({StopFlag},0),{'MDefineItem1'}) ";
			// Only the first BaseSetDataTable row is used; columns the row lacks leave their
			// tokens in the SQL.
			strSqlText=ReplaceSqlCommandText.ColReplace(strSqlText,tdtInOperation,InDataSet.Tables["BaseSetDataTable"].Rows[0]);
			return Execute(tdtInOperation,strSqlText,"",out OutDataSet);
		}

		/// <summary>
		/// 更新一条记录
		/// </summary>
		public bool Update(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable tdtInOperation=InDataSet.Tables["InOperation"];
			// The WHERE repeats BaccType = 'C' so a non-customer record sharing the code is not
			// changed; BaccCode appears only in the WHERE and cannot be changed here.
			string strSqlText="UPDATE Gy_Bacc SET BaccName={'BaccName'}, BaccSortCode={'BaccSortCode'}, LinkMan={'LinkMan'}, Telephone={'Telephone'}, Address={'Address'}, Bank={'Bank'}, BankAccount={'BankAccount'}, Remark={'Remark'}, StopFlag=IFNULL({StopFlag},0), MDefineItem1={'MDefineItem1'} WHERE BaccType = 'C' AND BaccCode = {'BaccCode'}";
			strSqlText=ReplaceSqlCommandText.ColReplace(strSqlText,tdtInOperation,InDataSet.Tables["BaseSetDataTable"].Rows[0]);
			return Execute(tdtInOperation,strSqlText,"",out OutDataSet);
		}

		/// <summary>
		/// 根据查询条件删除一条记录; 已有单据的客户不能删除
		/// </summary>
		public bool Delete(DataSet InDataSet,out DataSet OutDataSet)
		{
			DataTable tdtInOperation=InDataSet.Tables["InOperation"];
			// The check against Gy_InOutMain and the delete form one statement: a code already
			// used on a bill raises a severity-16 error instead of deleting.
			string strSqlText="IF EXISTS(SELECT TOP 1 BaccCode FROM Gy_InOutMain WHERE BaccCode={'BaccCode'}) BEGIN RAISERROR('该客户已使用，不能删除！',16,1) END ELSE DELETE FROM Gy_Bacc WHERE BaccType = 'C' AND BaccCode={'BaccCode'}";
			strSqlText=ReplaceSqlCommandText.RowReplace(strSqlText,tdtInOperation,InDataSet.Tables["QueryCondition"]);
			return Execute(tdtInOperation,strSqlText,"",out OutDataSet);
		}

		/// <summary>
		/// 执行一条SQL命令, 表名不为空时以该名称返回结果
		/// </summary>
		private static bool Execute(DataTable InOperation,string CommandText,string ReturnDataTableName,out DataSet OutDataSet)
		{
			DataAccessParameter tdsDataAccessParameter=new DataAccessParameter(InOperation.Rows[0]["ConnectionString"].ToString(),InOperation);
			// Rows.Add with values fills columns in order, CommandText then ReturnDataTableName,
			// matching the DataAccessSub layout; there is no catch, so exceptions such as a
			// missing InOperation table reach the caller.
			tdsDataAccessParameter.Tables["DataAccessSub"].Rows.Add(CommandText,ReturnDataTableName);
			return new AccessSqlCommand(tdsDataAccessParameter).Execute(out OutDataSet);
		}
	}
}
