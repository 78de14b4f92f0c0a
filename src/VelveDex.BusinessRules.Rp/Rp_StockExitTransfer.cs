/*
 * Serves the purchase-return posting screen: it lists return bills in the user's warehouses, reads
 * one bill as a main row plus one of several sub-row views, and handles the financial check and
 * uncheck. Reads go through QueryBill, which always requests both BillMainDataTable and
 * BillSubDataTable, so Rp_Command.Execute can report a deleted bill. Check queues the header,
 * sub-row and bank statements and the Kf_Sp_StockExitAction call as one transaction, while uncheck
 * is a single call of that procedure. ReplaceSqlCommandText fills the brace placeholders from
 * InOperation and from either the condition table or a data row.
 */
using System;
using System.Data;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Rp_StockExitTransfer 类的执行方法(采购退货过帐)
	/// </summary>
	public class Rp_StockExitTransfer
	{
		//条件查询
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			DataTable dtOperateInfo = InDataSet.Tables["InOperation"];
			string strConditionOnWhere = CreateQueryConditionString.Create(InDataSet.Tables["QueryCondition"]);

			// Rows are limited to the warehouses Gy_Fn_GetUserWareHouse returns for @UserCode, so
			// any extra condition is joined with AND.
			string strText = "SELECT * FROM Rp_V_StockExitTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
			if(strConditionOnWhere != "")
			{
				strText = strText + " AND " + strConditionOnWhere;
			}
			strText = strText + " ORDER BY InOutMainID,InOutSubID ";
			strText = ReplaceSqlCommandText.RowReplace(strText, dtOperateInfo, null);

			// The list comes back as BaseSetDataTable, not ReturnTable.
			return Rp_Command.Execute(InDataSet, out OutDataSet, false, strText, "BaseSetDataTable");
		}

		//主表与细表的查询
		private bool QueryBill(DataSet InDataSet, out DataSet OutDataSet, string MainText, string SubText)
		{
			DataTable dtOperateInfo = InDataSet.Tables["InOperation"];
			DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
			// Both statements take {InOutMainID} from QueryCondition; a main query with no row
			// fails with the deleted-bill message.
			return Rp_Command.Execute(InDataSet, out OutDataSet, false,
				ReplaceSqlCommandText.RowReplace(MainText, dtOperateInfo, dtQueryCondition), "BillMainDataTable",
				ReplaceSqlCommandText.RowReplace(SubText, dtOperateInfo, dtQueryCondition), "BillSubDataTable");
		}

		//快速查询单个单据不包括子表信息
		public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) ");
		}

		//财务审核:主表,细表(按物料或按行),银行项目,审核存储过程
		private bool Check(DataSet InDataSet, out DataSet OutDataSet, string SubText)
		{
			DataTable dtOperateInfo = InDataSet.Tables["InOperation"];
			// Requires BillMainDataTable with at least one row, plus BillSubDataTable and
			// BankInfo; only the first main row is used.
			DataRow drBillMain = InDataSet.Tables["BillMainDataTable"].Rows[0];
			DataTable dtBillSub = InDataSet.Tables["BillSubDataTable"];
			DataTable dtBankInfo = InDataSet.Tables["BankInfo"];
			// Each statement takes two slots, text then name, and the name slots stay null so
			// nothing is returned. With 3 sub rows and 1 bank row the array has 2*(3+1+3)=14
			// slots: the creation lands at index 8, the insert at 10 and the procedure call at 12.
			string[] strTexts = new string[2 * (dtBillSub.Rows.Count + dtBankInfo.Rows.Count + 3)];
			int n = 0;

			//主表
			strTexts[n] = ReplaceSqlCommandText.ColReplace("UPDATE Gy_InOutMain SET PurMode={'PurMode'}, AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ", dtOperateInfo, drBillMain);
			n += 2;
			//细表
			foreach(DataRow drBillSub in dtBillSub.Rows)
			{
				strTexts[n] = ReplaceSqlCommandText.ColReplace(SubText, dtOperateInfo, drBillSub);
				n += 2;
			}
			//银行项目
			strTexts[n] = "CREATE TABLE dbo.#Rp_BankInfo (BankCode Char(10) not null,TradeMoney decimal(20,6) not null default(0))  ";
			n += 2;
			foreach(DataRow drBankInfo in dtBankInfo.Rows)
			{
				strTexts[n] = ReplaceSqlCommandText.ColReplace("Insert into dbo.#Rp_BankInfo (BankCode,TradeMoney) Values({'BankCode'},{TradeMoney})", dtOperateInfo, drBankInfo);
				n += 2;
			}
			//审核存储过程
			strTexts[n] = ReplaceSqlCommandText.ColReplace("Exec Kf_Sp_StockExitAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}", dtOperateInfo, drBillMain);

			// ISTransaction is true, so the updates, inserts and procedure call share one
			// transaction.
			return Rp_Command.Execute(InDataSet, out OutDataSet, true, strTexts);
		}

		//财务审核菜单
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			string strValue = Rp_Command.MoneyDecimalDigits(InDataSet);
			// Works per material: the statement updates every line of the bill whose material
			// matches MaterialCode. With 2 digits, FactPrice 1.2345 and InQuantity 3 give InMoney
			// Round(3.7035,2)=3.70, and InReProfit is rounded the same way.
			return Check(InDataSet, out OutDataSet, "UPDATE Gy_InOutSub SET InMoney=Round({FactPrice} * A.InQuantity,"+strValue+") , FactPrice={FactPrice}, InReProfitRate={InReProfitRate}, InReProfit=Round({InReProfitRate} * A.InQuantity,"+strValue+") FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ");
		}

		//反财务审核菜单
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Passes 6 to the procedure that Check calls with 5; no result table is requested and
			// no transaction is used.
			string strText = ReplaceSqlCommandText.RowReplace("Exec Kf_Sp_StockExitAction {InOutMainID},6", InDataSet.Tables["InOperation"], InDataSet.Tables["QueryCondition"]);
			return Rp_Command.Execute(InDataSet, out OutDataSet, false, strText, null);
		}

		//A档快速查询(取得单个单据包括子表信息)
		public bool DetailQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM Rp_V_StockExitTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ");
		}

		//A档财务审核菜单(退货的金额与返利以负数存放)
		public bool DetailCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Matches one line by InOutSubID and stores the grid's InMoney and InReProfit negated,
			// so 100 is saved as -100; nothing is recomputed from the price.
			return Check(InDataSet, out OutDataSet, "UPDATE Gy_InOutSub SET InMoney=(-1)*{InMoney}, FactPrice={FactPrice}, InReProfitRate={InReProfitRate}, InReProfit=(-1)*{InReProfit}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ");
		}

		//A档反财务审核菜单
		public bool DetailAbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Uses the same uncheck call as the summary screen.
			return AbandonCheckOperation(InDataSet, out OutDataSet);
		}

		//查询A档合计1单据不包括子表信息
		public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ");
		}

		//查询A档合计2单据不包括子表信息
		public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ");
		}

		//查询A档合计3单据不包括子表信息
		public bool QueryCollect3Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ");
		}

		//报表预览
		public bool ReportQueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// The header comes from Rp_V_StockExitTransferQueryMain; the lines come from the same
			// view DetailQueryOneOperation uses.
			return QueryBill(InDataSet, out OutDataSet, "SELECT * FROM Rp_V_StockExitTransferQueryMain WHERE InOutMainID={InOutMainID}",
				"SELECT * FROM Rp_V_StockExitTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ");
		}
	}
}
