/*
 * Runs the bank and cash account queries and writes for the Gy_Bank table, taking a DataSet in and
 * giving a DataSet back. Each public method reads the connection string from the first row of the
 * InOperation table and builds one SQL command as text. It adds that text as a row to the
 * DataAccessSub table of a new DataAccessParameter and hands that to AccessSqlCommand.Execute,
 * whose bool and output DataSet are passed straight back. Reads name their result table through
 * ReturnDataTableName, while writes leave it unset. Any exception yields a fresh output DataSet
 * built with AddExceptionTable and a false result.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// Holds no fields. Every method builds its own DataAccessParameter and AccessSqlCommand, so no
	/// call depends on an earlier one and the methods can be called in any order.
	/// </summary>
	public class Gy_Bank
	{
		public Gy_Bank()
		{}

		/// <summary>
		/// 根据传入单据编号 查询数据
		/// </summary>
		/// <param name="InDataSet">输入DataSet(InOperation:操作选项, QueryCondition:查询条件)</param>
		/// <param name="OutDataSet">输出DataSet(BaseSetDataTable[基础资料表数据])</param>
		/// <returns>布林值，True查询成功，False查询失败</returns>
		public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Failures inside are handled by the catch below instead of propagating. These include
			// a missing InOperation or QueryCondition table, where the by-name table indexer
			// yields null, and an InOperation table with no rows.
			try
			{
				DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

				// Only the first InOperation row supplies the connection string. The whole
				// InOperation table is still passed to DataAccessParameter alongside it.
				string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable dtSql;
				// The command is queued by adding a row to this table, which AccessSqlCommand then
				// reaches through da. One row is added here, so one statement is queued.
				dtSql = da.Tables["DataAccessSub"];
				string CommandText;
				DataRow drSql;
                
				DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];

				// The braced {'BankCode'} token is template syntax, not SQL. The text only becomes
				// runnable after RowReplace rewrites it using InOperation and the QueryCondition
				// rows.
				CommandText = @"SELECT BankCode, BankName, BankAccount, Remark, MoneyBalance, IsCash, StopFlag FROM Gy_Bank WHERE BankCode={'BankCode'}";
				CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationDataTable, QueryConditionDataTable);
				drSql = dtSql.NewRow();
				drSql["CommandText"] = CommandText;
				// Naming the result table lets callers find the returned row under
				// BaseSetDataTable, the same table name that Insert and Update read their input
				// from.
				drSql["ReturnDataTableName"] = "BaseSetDataTable";
				dtSql.Rows.Add(drSql);

				AccessSqlCommand db = new AccessSqlCommand(da);
                // Execute's bool is returned unchanged, and OutDataSet is whatever Execute
                // produced, on false as well as on true.
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
			}
            catch (Exception e)
            {
                // An out parameter must be assigned on every path, so a new DataSet is created
                // here. The full exception text, stack trace included, goes to AddExceptionTable
                // together with it.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			
		}

        /// <summary>
        /// 查询所有的数据
        /// </summary>
        /// <param name="InDataSet">输入DataSet(InOperation:操作选项)</param>
        /// <param name="OutDataSet">输出DataSet(BaseSetDataTable[基础资料表数据])</param>
        /// <returns>布林值，True查询成功，False查询失败</returns>
        public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;
                
                // No StopFlag filter is applied, so stopped accounts are listed too, ordered by
                // BankCode.
                CommandText = @"SELECT BankCode, BankName, BankAccount, Remark, MoneyBalance, IsCash, StopFlag FROM Gy_Bank ORDER BY BankCode";
                // No condition table is passed because this query has no braced tokens to fill
                // from one.
                CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationDataTable, null);
				drSql = dtSql.NewRow();
				drSql["CommandText"] = CommandText;
				drSql["ReturnDataTableName"] = "BaseSetDataTable";
				dtSql.Rows.Add(drSql);

				AccessSqlCommand db = new AccessSqlCommand(da);
				if (db.Execute(out OutDataSet))
				{
					return true;
				}
				return false;
			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}
        }

		/// <summary>
		/// 添加基础资料数据
		/// </summary>
		/// <param name="InDataSet">输入DataSet(InOperation:操作选项, BaseSetDataTable：基础资料表)</param>
		/// <param name="OutDataSet">输出DataSet</param>
		/// <returns>布林值，True添加成功，False添加失败</returns>
		public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

				string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable dtSql;
				dtSql = da.Tables["DataAccessSub"];
				string CommandText;
				DataRow drSql;
                
				// Only the first row of this table is used by ColReplace below. Any further rows
				// are ignored, and an empty table throws on Rows[0], which the catch turns into
				// false.
				DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];

                // MoneyBalance and IsCash are not in the column list, so this command never sets
                // them. {StopFlag} carries no quote marks inside its braces, unlike the text
                // fields.
                CommandText = @"INSERT INTO Gy_Bank (BankCode,BankName,BankAccount,Remark,StopFlag) VALUES ({'BankCode'},{'BankName'},{'BankAccount'},{'Remark'},{StopFlag}) ";
				CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BaseSetDataTable.Rows[0]);
				drSql = dtSql.NewRow();
				drSql["CommandText"] = CommandText;
				// No ReturnDataTableName is set because an INSERT returns no result rows to name.
				dtSql.Rows.Add(drSql);

				AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
			}
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			
		}

		/// <summary>
		/// 修改基础资料数据
		/// </summary>
		/// <param name="InDataSet">输入DataSet(InOperation:操作选项, BaseSetDataTable：基础资料表)</param>
		/// <param name="OutDataSet">输出DataSet</param>
		/// <returns>布林值，True修改成功，False修改失败</returns>
		public bool Update(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

				string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable dtSql;
				dtSql = da.Tables["DataAccessSub"];
				string CommandText;
				DataRow drSql;
                
				DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];

				// BankCode appears only in the WHERE clause, so this method can change every
				// listed field except the code itself. The IsCash <> 1 condition leaves cash rows
				// alone: for IsCash = 1, and also for IsCash NULL since NULL <> 1 is not true in
				// SQL, the statement matches no row.
				CommandText = @"UPDATE Gy_Bank SET BankName={'BankName'}, BankAccount={'BankAccount'}, Remark={'Remark'}, StopFlag={StopFlag} WHERE BankCode = {'BankCode'} and IsCash <> 1 ";
				CommandText = ReplaceSqlCommandText.ColReplace(CommandText, InOperationDataTable, BaseSetDataTable.Rows[0]);
				drSql = dtSql.NewRow();
				drSql["CommandText"] = CommandText;
				// As with Insert, no result table name is set for this statement.
				dtSql.Rows.Add(drSql);

				AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
			}
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			
		}

		/// <summary>
		/// 删除基础资料数据
		/// </summary>
		/// <param name="InDataSet">输入DataSet(InOperation:操作选项, QueryCondition:查询条件)</param>
		/// <param name="OutDataSet">输出DataSet</param>
		/// <returns>布林值，True删除成功，False删除失败</returns>
		public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

				string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable dtSql;
				dtSql = da.Tables["DataAccessSub"];
				string CommandText;
				DataRow drSql;

                // Delete takes its key from QueryCondition, as QueryOne does, rather than from
                // BaseSetDataTable as Update does.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];                

				// The same IsCash <> 1 guard as Update applies, so a row with IsCash = 1 or NULL
				// is never deleted by this call.
				CommandText = @"DELETE FROM Gy_Bank WHERE (BankCode = {'BankCode'}) and IsCash <> 1";
				CommandText = ReplaceSqlCommandText.RowReplace(CommandText, InOperationDataTable, QueryConditionDataTable);
				drSql = dtSql.NewRow();
				drSql["CommandText"] = CommandText;
				dtSql.Rows.Add(drSql);

				AccessSqlCommand db = new AccessSqlCommand(da);
				if (db.Execute(out OutDataSet))
				{
					return true;
				}
				return false;

			}
			catch(Exception e)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", e.ToString());
				return false;
			}	
		}

        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool QueryEmptyBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                // Needs only InOperation; no condition or parameter table is read.
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Lists active accounts only (StopFlag = 0), with cash accounts first because
                // IsCash 1 sorts before 0 in descending order, then by BankCode. For a non-cash
                // row the display name joins the trimmed name and account: BankName 'Main ' and
                // BankAccount ' 001' give 'Main-001'. A cash row keeps its BankName as is.
                // TradeMoney is a constant zero typed decimal(20,6), giving an empty money column
                // in the same shape as the other BankInfo queries.
                CommandText = @"SELECT BankCode, CASE WHEN IsCash = 0 THEN ltrim(rtrim(BankName)) + '-' + ltrim(rtrim(BankAccount)) ELSE BankName END AS BankName,convert(decimal(20,6),0) as TradeMoney FROM Gy_Bank WHERE StopFlag=0  Order by IsCash desc ,BankCode";

                // The text has no braced tokens, so it is queued without a Replace call.
                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }

        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,InParameter:输入参数)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool QueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Every InParameter row is checked for the name InOutMainID. If several rows
                // match, the last one wins, and if none match InOutMainID stays empty.
                DataTable InParameterDataTable = InDataSet.Tables["InParameter"];
                string InOutMainID = string.Empty;
                if (InParameterDataTable.Rows.Count > 0)
                {
                    foreach (DataRow InParameterRow in InParameterDataTable.Rows)
                    {
                        if (InParameterRow["Name"].ToString().Trim() == "InOutMainID")
                        {
                            // The value is reduced to a plain integer string before being spliced
                            // into the SQL text below. Anything that does not parse as a long
                            // becomes empty.
                            InOutMainID = ToSqlNumber(InParameterRow["Value"].ToString().Trim());
                        }
                    }
                }

                // The left join keeps every Gy_Bank row, and isnull turns a bank with no matching
                // bill rows into TradeMoney 0. Unlike QueryEmptyBankInfoOperation, stopped
                // accounts are not filtered out. Each bill row adds its OutFundMoney when that is
                // above zero, or otherwise its InFundMoney: rows (Out 100, In 0) and (Out 0, In
                // 50) sum to 150. When InOutMainID is empty the text ends the comparison with no
                // value after the equals sign.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(case when OutFundMoney>0 then OutFundMoney else InFundMoney end ) as TradeMoney  FROM Rp_BackrollBill WHERE (CloseBillID IN (SELECT CloseBillID FROM Rp_CloseBill WHERE ( InOutMainID = " + InOutMainID + " ))) group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }

        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,QueryCondition:查询条件)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool DueToQueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Scans QueryCondition for the name NeedBillID. The last match wins, and with no
                // match the id stays empty.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                string NeedBillID = string.Empty;
                if (QueryConditionDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in QueryConditionDataTable.Rows)
                    {
                        if (dr["Name"].ToString().Trim() == "NeedBillID")
                        {
                            NeedBillID = ToSqlNumber(dr["Value"].ToString().Trim());
                        }
                    }
                }

                // TradeMoney per bank is OutFundMoney minus InFundMoney, summed over the bill rows
                // whose CloseBillID belongs to a Rp_CloseBill with this NeedBillID. For example,
                // rows (Out 200, In 50) and (Out 0, In 30) give 120.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(OutFundMoney-InFundMoney) as TradeMoney  FROM Rp_BackrollBill WHERE (CloseBillID IN (SELECT CloseBillID FROM Rp_CloseBill WHERE ( NeedBillID = " + NeedBillID + " ))) group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }

        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,QueryCondition:查询条件)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool DueFromQueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Same lookup as the previous method: the last QueryCondition row named NeedBillID
                // supplies the id.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                string NeedBillID = string.Empty;
                if (QueryConditionDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in QueryConditionDataTable.Rows)
                    {
                        if (dr["Name"].ToString().Trim() == "NeedBillID")
                        {
                            NeedBillID = ToSqlNumber(dr["Value"].ToString().Trim());
                        }
                    }
                }

                // Identical to DueToQueryBankInfoOperation except the sign is reversed,
                // InFundMoney minus OutFundMoney. The same two rows, (Out 200, In 50) and (Out 0,
                // In 30), give -120 here instead of 120.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(InFundMoney - OutFundMoney) as TradeMoney  FROM Rp_BackrollBill WHERE (CloseBillID IN (SELECT CloseBillID FROM Rp_CloseBill WHERE ( NeedBillID = " + NeedBillID + " ))) group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }
        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,QueryCondition:查询条件)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool PaymentQueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Looks for CloseBillID directly, so no Rp_CloseBill subquery is needed in the SQL
                // below.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                string CloseBillID = string.Empty;
                if (QueryConditionDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in QueryConditionDataTable.Rows)
                    {
                        if (dr["Name"].ToString().Trim() == "CloseBillID")
                        {
                            CloseBillID = ToSqlNumber(dr["Value"].ToString().Trim());
                        }
                    }
                }

                // Filters bill rows on a single CloseBillID and sums OutFundMoney minus
                // InFundMoney per bank. Banks with no rows still appear with 0 through the left
                // join and isnull.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(OutFundMoney -InFundMoney) as TradeMoney  FROM Rp_BackrollBill WHERE (CloseBillID =" + CloseBillID + ") group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }
        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,QueryCondition:查询条件)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool GatheringQueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // Same CloseBillID lookup as PaymentQueryBankInfoOperation: the last matching
                // QueryCondition row wins.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                string CloseBillID = string.Empty;
                if (QueryConditionDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in QueryConditionDataTable.Rows)
                    {
                        if (dr["Name"].ToString().Trim() == "CloseBillID")
                        {
                            CloseBillID = ToSqlNumber(dr["Value"].ToString().Trim());
                        }
                    }
                }

                // Mirrors PaymentQueryBankInfoOperation with the opposite sign, InFundMoney minus
                // OutFundMoney. A bank whose rows are (Out 0, In 80) shows 80 here and -80 there.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(InFundMoney - OutFundMoney) as TradeMoney  FROM Rp_BackrollBill WHERE (CloseBillID =" + CloseBillID + ") group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }
        /// <summary>
        /// 查询银行-现金信息
        /// </summary>
        /// <param name="InDataSet">输入数据集(InOperation:输入操作项,QueryCondition:查询条件)</param>
        /// <param name="OutDataSet">查询返回数据集(BankInfo:银行-现金信息)</param>
        /// <returns>布林值(True查询成功，False查询失败)</returns>
        public bool DayChargeQueryBankInfoOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperationDataTable = InDataSet.Tables["InOperation"];

                string ConnectionString = InOperationDataTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter da = new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
                DataTable dtSql;
                dtSql = da.Tables["DataAccessSub"];
                string CommandText;
                DataRow drSql;

                // The key for this query is DayChargeBillID, read from the last QueryCondition row
                // with that name.
                DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];
                string DayChargeBillID = string.Empty;
                if (QueryConditionDataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in QueryConditionDataTable.Rows)
                    {
                        if (dr["Name"].ToString().Trim() == "DayChargeBillID")
                        {
                            DayChargeBillID = ToSqlNumber(dr["Value"].ToString().Trim());
                        }
                    }
                }

                // Groups bill rows with this DayChargeBillID by bank and takes OutFundMoney minus
                // InFundMoney. The result is ordered cash first, then by BankCode, like the other
                // BankInfo queries.
                CommandText = @"SELECT A.BankCode, CASE WHEN A.IsCash = 0 THEN ltrim(rtrim(A.BankName)) + '-' + ltrim(rtrim(A.BankAccount)) ELSE A.BankName END AS BankName,convert(decimal(20,6),isnull(B.TradeMoney,0)) as TradeMoney FROM Gy_Bank A left outer join  (SELECT BankCode, sum(OutFundMoney - InFundMoney) as TradeMoney  FROM Rp_BackrollBill WHERE (DayChargeBillID =" + DayChargeBillID + ") group by BankCode) B on A.BankCode = B.BankCode Order by A.IsCash desc ,A.BankCode";

                drSql = dtSql.NewRow();
                drSql["CommandText"] = CommandText;
                drSql["ReturnDataTableName"] = "BankInfo";
                dtSql.Rows.Add(drSql);

                AccessSqlCommand db = new AccessSqlCommand(da);
                if (db.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }			

        }

        /// <summary>
        /// 只接受整数编号，其余返回空字符串
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            // NumberStyles.Integer accepts surrounding whitespace and a leading sign, and the
            // invariant culture keeps the parse independent of the server's locale.
            long number;
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
            {
                // Re-formatting the parsed number normalises the text: "007" becomes "7" and "-5"
                // stays "-5".
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Decimals, digit-group separators, letters, empty input and values beyond the long
            // range all end up here. For example "1.5", "abc" and "99999999999999999999" each
            // return an empty string.
            return string.Empty;
        }
    }
}
