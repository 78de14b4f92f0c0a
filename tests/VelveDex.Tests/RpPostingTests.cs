/*
 * Posts checked stock documents through the service, checks what each posting books, and then
 * undoes it. Post builds a checked Kf document in a warehouse and posts it at price 3, with an
 * optional rebate rate and bank split, and returns its id. Unpost abandons the financial check,
 * then the stock check, then deletes the document; the theory test shows the stock check is
 * refused while the document is posted. Value reads one scalar by plain SQL. The report test and
 * the statement test leave their documents posted and move them onto partners RQ1 and RQ2, so the
 * reports count only those documents.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// The financial posting (过帐) of checked stock documents through the service, and the Rp reports on what it books
    /// </summary>
    public class RpPostingTests
    {
        /// <summary>
        /// The financial check date that every posting writes into CWCheckDate.
        /// </summary>
        const string CheckDate = "2026/1/31 10:00:00";

        /// <summary>
        /// INSERT IGNORE skips rows whose key already exists, so partner RQ1 (statement password
        /// pw), bank RQB and warehouse RQW are added once and later runs against the same database
        /// do not fail.
        /// </summary>
        static RpPostingTests()
        {
            Service.Sql("INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType, MDefineItem1) VALUES ('RQ1', '对帐客户', 'C', 'pw');"
              + "INSERT IGNORE INTO Gy_Bank (BankCode, BankName, BankAccount) VALUES ('RQB', '农行', '003');"
              + "INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('RQW', '报表库')");
        }

        /// <summary>
        /// Gives the first column of the first row as a decimal. It gives 0 when there is no row or
        /// the value is NULL, which is what SUM returns over no rows.
        /// </summary>
        static decimal Value(string text)
        {
            DataTable table = Service.Sql(text);
            return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? 0 : Convert.ToDecimal(table.Rows[0][0]);
        }

        /// <summary>
        /// A checked Kf document of 10 (money 20), then its financial check at price 3 (rebate rate given) with the bank split
        /// </summary>
        internal static int Post(string entity, string operationType, string quantityColumn, string wareHouse, string date, string reProfitColumn,
                        decimal? rate, params object[] banks)
        {
            // Stocks 50 into the warehouse first, so that outgoing documents have stock to leave
            // from; the document itself has quantity 10.
            KfBillTests.StockIn(wareHouse, 50);
            int id = KfBillTests.InOutBill(entity, wareHouse, operationType, quantityColumn, 10, date);
            // The stock check comes first, because the transfer condition query below is expected
            // to list the document only once it is checked.
            Service.Run("Kf_" + entity + "_Check", KfBillTests.Key("InOutMainID", id, true));
            Assert.Contains(Service.Run("Rp_" + entity + "Transfer_ConditionQuery", Service.NameValue("QueryCondition")).Tables["BaseSetDataTable"]
                .Rows.Cast<DataRow>(), r => (int) r["InOutMainID"] == id);
            DataSet one = Service.Run("Rp_" + entity + "Transfer_QueryOne", KfBillTests.Key("InOutMainID", id));
            // The tables are copied because a DataTable that belongs to one DataSet cannot be
            // added to the in-DataSet of another call.
            DataTable main = one.Tables["BillMainDataTable"].Copy(), sub = one.Tables["BillSubDataTable"].Copy();
            Assert.Equal(10m, sub.Rows[0][quantityColumn]);
            main.Rows[0]["CWChecker"] = "Admin";
            main.Rows[0]["CWCheckDate"] = CheckDate;
            // Price 3 on quantity 10 makes the posted money 30, against the 20 of the stock
            // document.
            sub.Rows[0]["FactPrice"] = 3;
            // A null rate is written as DBNull, so the line carries no rebate rate; when there is
            // no rebate column, the line is left as queried.
            if (reProfitColumn != null) sub.Rows[0][reProfitColumn] = (object) rate ?? DBNull.Value;
            Service.Run("Rp_" + entity + "Transfer_Check", main, sub, RpBillTests.Banks(banks));
            // Reading the checker back through DetailQueryOne confirms that the financial check
            // was stored.
            Assert.Equal("Admin", Service.Run("Rp_" + entity + "Transfer_DetailQueryOne", KfBillTests.Key("InOutMainID", id))
                .Tables["BillMainDataTable"].Rows[0]["CWChecker"]);
            return id;
        }

        static void Unpost(string entity, int id)
        {
            // The financial check is undone first, because the stock check cannot be abandoned
            // while the document is posted.
            Service.Run("Rp_" + entity + "Transfer_AbandonCheck", KfBillTests.Key("InOutMainID", id));
            Assert.True(Service.Sql("SELECT CWChecker FROM Gy_InOutMain WHERE InOutMainID = " + id).Rows[0][0] is DBNull);
            Service.Run("Kf_" + entity + "_AbandonCheck", KfBillTests.Key("InOutMainID", id));
            Service.Run("Kf_" + entity + "_Delete", KfBillTests.Key("InOutMainID", id));
        }

        /// <summary>
        /// Each row gives the entity, operation type, quantity column, due view, signed money at
        /// price 3 (negative for the two returns), rebate column and signed bank movement: StockIn
        /// lowers the bank by 10, StockExit and SellOut raise it, and SellExit lowers it.
        /// </summary>
        [Theory]
        [InlineData("StockIn", "102001", "InQuantity", "Rp_V_DueTo", 30, "InReProfitRate", -10)]
        [InlineData("StockExit", "102101", "InQuantity", "Rp_V_DueTo", -30, "InReProfitRate", 10)]
        [InlineData("SellOut", "103001", "OutQuantity", "Rp_V_DueFrom", 30, "OutReProfitRate", 10)]
        [InlineData("SellExit", "103101", "OutQuantity", "Rp_V_DueFrom", -30, "OutReProfitRate", -10)]
        public void PostingBooksTheReceivableOrPayableAndItsSettlement(string entity, string operationType, string quantityColumn, string view,
                                                                       int money, string reProfitColumn, int banked)
        {
            decimal bank = RpBillTests.BankBalance("RPB1");
            int id = Post(entity, operationType, quantityColumn, "K1", KfBillTests.BillDate, reProfitColumn, 0.5m, "RPB1", 10);
            DataRow need = Service.Sql("SELECT * FROM " + view + " WHERE InOutMainID = " + id).Rows[0];
            // Rate 0.5 takes 5 off the money in its own direction: 30 gives 25 and -30 gives -25.
            Assert.Equal(money - Math.Sign(money) * 5m, need["NeedMoney"]);
            // The 10 sent through the bank settles part of the due, with the money's sign.
            Assert.Equal(Math.Sign(money) * 10m, need["CloseMoney"]);
            Assert.Equal("Admin", need["Checker"]);
            Assert.Equal(bank + banked, RpBillTests.BankBalance("RPB1"));
            DataTable split = Service.Run("Gy_Bank_QueryBankInfo", Service.NameValue("InParameter", "InOutMainID", id.ToString())).Tables["BankInfo"];
            // The split stores the amount unsigned, 10 for each of the four entities.
            Assert.Equal(10m, split.Select("BankCode = 'RPB1'")[0]["TradeMoney"]);
            // Posting again, even with an empty sub table, is refused because the document is
            // already financially checked.
            RpBillTests.Refused("Rp_" + entity + "Transfer_Check", "已财务审核",
                Service.Run("Rp_" + entity + "Transfer_QueryOne", KfBillTests.Key("InOutMainID", id)).Tables["BillMainDataTable"],
                new DataTable("BillSubDataTable"), RpBillTests.Banks());
            RpBillTests.Refused("Kf_" + entity + "_AbandonCheck", "已财务审核", KfBillTests.Key("InOutMainID", id));

            Unpost(entity, id);
            // The two counts are summed, so both the settlement rows and the due rows must be gone
            // after unposting.
            Assert.Equal(0m, Value("SELECT COUNT(*) FROM Rp_V_CloseBill WHERE InOutMainID = " + id)
                + Value("SELECT COUNT(*) FROM Rp_NeedBill WHERE InOutMainID = " + id));
            Assert.Equal(bank, RpBillTests.BankBalance("RPB1"));
        }

        [Fact]
        public void ADocumentPaidInFullAtPostingIsClosed()
        {
            // Paying 25 equals the due of 30 less the rebate of 5, so the due is closed at once.
            int id = Post("SellOut", "103001", "OutQuantity", "K1", KfBillTests.BillDate, "OutReProfitRate", 0.5m, "RPB1", 25);
            Assert.Equal(1m, Value("SELECT IsClose FROM Rp_NeedBill WHERE InOutMainID = " + id));
            Unpost("SellOut", id);
        }

        [Fact]
        public void ALineWithNoRebateRateIsPostedInFull()
        {
            // With no rate and no bank split, the whole -30 of the return stays due.
            int id = Post("SellExit", "103101", "OutQuantity", "K1", KfBillTests.BillDate, "OutReProfitRate", null);
            Assert.Equal(-30m, Value("SELECT NeedMoney FROM Rp_V_DueFrom WHERE InOutMainID = " + id));
            Unpost("SellExit", id);
        }

        [Theory]
        [InlineData("OtherIn", "104002", "InQuantity")]
        [InlineData("OtherOut", "104102", "OutQuantity")]
        public void PostingOtherBillsKeepsTheirStockAtTheirNewPrice(string entity, string operationType, string quantityColumn)
        {
            Func<decimal> value = () => Value("SELECT NowMoney FROM Kf_NowQuantity WHERE WareHouseCode = 'K2' AND MatInCode = 'KM1'");
            KfBillTests.StockIn("K2", 50);
            // Read after this stock-in. Post stocks in another 50 itself, and that is the 100
            // added in the checks below.
            decimal before = value();
            // With no rebate column and no bank split, other bills book no due.
            int id = Post(entity, operationType, quantityColumn, "K2", KfBillTests.BillDate, null, 0);
            // Price 3 on quantity 10 gives 30, in InMoney for OtherIn and in OutMoney for
            // OtherOut.
            Assert.Equal(30m, Value("SELECT SUM(InMoney + OutMoney) FROM Rp_V_" + entity + "TransferSub WHERE InOutMainID = " + id));
            // Stock value moves by the posted money in, less the cost of what went out, with each
            // out line rounded to four places.
            Assert.Equal(before + 100 + Value("SELECT SUM(InMoney - ROUND(OutQuantity * CostPrice, 4)) FROM Gy_InOutSub WHERE InOutMainID = " + id), value());
            Assert.Equal(0m, Value("SELECT COUNT(*) FROM Rp_NeedBill WHERE InOutMainID = " + id));
            Unpost(entity, id);
            // Unposting and deleting return the stock to its value before the document, keeping
            // Post's own stock-in.
            Assert.Equal(before + 100, value());
        }

        [Fact]
        public void PostingATransferMovesItsCostBetweenWarehouses()
        {
            KfBillTests.StockIn("K1", 30);
            string main = "MoveMainID,MoveCode,BillDate,KjYear,Period,WareHouseOutCode,PersonOutCode,WareHouseInCode,PersonInCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,";
            int id = (int) Service.Run("Kf_Move_Insert",
                KfBillTests.Table("BillMainDataTable", main + KfBillTests.MDefine, "BillDate", KfBillTests.BillDate, "KjYear", "2026", "Period", "1",
                    "WareHouseOutCode", "K1", "WareHouseInCode", "K2", "Maker", "Admin"),
                KfBillTests.Table("BillSubDataTable", "MoveSubID,MatInCode,Quantity,Price,FMoney,RemarkSub", "MoveSubID", "1", "MatInCode", "KM1",
                    "Quantity", "10", "Price", "2", "FMoney", "20")).Tables["BillIdCode"].Rows[0]["BillId"];
            Service.Run("Kf_Move_Check", KfBillTests.Key("MoveMainID", id, true));
            Func<string, decimal> value = w => Value("SELECT NowMoney FROM Kf_NowQuantity WHERE WareHouseCode = '" + w + "' AND MatInCode = 'KM1'");
            // Read after the stock check, so these values already include the move of quantity 10,
            // worth 20, from K1 to K2.
            decimal k1 = value("K1"), k2 = value("K2");
            DataSet one = Service.Run("Rp_MoveTransfer_QueryOne", KfBillTests.Key("MoveMainID", id));
            DataTable bill = one.Tables["BillMainDataTable"].Copy(), sub = one.Tables["BillSubDataTable"].Copy();
            Assert.Equal(20m, sub.Rows[0]["FMoney"]);
            bill.Rows[0]["CWChecker"] = "Admin";
            bill.Rows[0]["CWCheckDate"] = CheckDate;
            // Price 2.5 on quantity 10 makes 25, so a further 5 of cost leaves K1 and reaches K2.
            sub.Rows[0]["Price"] = 2.5;
            Service.Run("Rp_MoveTransfer_Check", bill, sub);
            Assert.Equal(new[] { k1 - 5, k2 + 5 }, new[] { value("K1"), value("K2") });
            Assert.Equal(25m, Value("SELECT FMoney FROM Rp_V_MoveTransfer WHERE CWChecker = 'Admin' AND MoveMainID = " + id));
            // The order is: financial check undone, then stock check undone, then delete.
            foreach (string operation in new[] { "Rp_MoveTransfer_AbandonCheck", "Kf_Move_AbandonCheck", "Kf_Move_Delete" })
                Service.Run(operation, KfBillTests.Key("MoveMainID", id));
            // Undoing both checks returns the whole 25 moved, which is 20 beyond the values read
            // after the stock check.
            Assert.Equal(new[] { k1 + 20, k2 - 20 }, new[] { value("K1"), value("K2") });
        }

        /// <summary>
        /// Condition for period 5 to period 5 for partner RQ1; any further pairs are appended as
        /// extra Name/Value rows.
        /// </summary>
        static DataTable Period(params string[] more)
        {
            return Service.NameValue("QueryCondition", new[] { "KjYearStart", "2026", "PeriodStart", "5", "KjYearEnd", "2026", "PeriodEnd", "5",
                "BaccCode", "RQ1" }.Concat(more).ToArray());
        }

        /// <summary>
        /// A condition on a field of the report, with flags after it
        /// </summary>
        static DataTable Field(string name, string value, params string[] flags)
        {
            DataTable table = KfBillTests.Table("QueryCondition", "Name,Value,FieldName,DataType,QueryConnectionType", "Name", name, "Value", value,
                "FieldName", name, "DataType", "0", "QueryConnectionType", "0");
            // Flags are added as rows with only Name and Value filled; the other columns are left
            // null.
            for (int i = 0; i < flags.Length; i += 2) table.Rows.Add(flags[i], flags[i + 1]);
            return table;
        }

        [Fact]
        public void TheReportsShowWhatThePostedDocumentsBook()
        {
            int sold = Post("SellOut", "103001", "OutQuantity", "RQW", "2026/5/15 0:00:00", "OutReProfitRate", 0.5m, "RQB", 10);
            int bought = Post("StockIn", "102001", "InQuantity", "RQW", "2026/5/16 0:00:00", null, 0);
            // Both documents are moved to RQ1 in the stock main table and in the due table. Only
            // the sale has a settlement row, because the purchase has no bank split.
            Service.Sql("UPDATE Gy_InOutMain SET BaccCode = 'RQ1' WHERE InOutMainID IN (" + sold + "," + bought + ");"
                + "UPDATE Rp_NeedBill SET BaccCode = 'RQ1' WHERE InOutMainID IN (" + sold + "," + bought + ");"
                + "UPDATE Rp_CloseBill SET BaccCode = 'RQ1' WHERE InOutMainID = " + sold);

            DataRow sum = Service.Run("Rp_GPSumInfo_ConditionQuery", Period()).Tables["ReturnTable"].Rows.Cast<DataRow>().Single();
            // The receivable of 25 is the sale after its rebate of 5, 10 of it was settled, and
            // the payable of 30 is the purchase: 0 + 25 - 10 + 30 - 0 = 45.
            Assert.Equal(new[] { 0m, 25m, 10m, 30m, 0m, 45m }, new[] { "StartMoney", "ARNeedMoney", "ARCloseMoney", "APNeedMoney", "APCloseMoney", "EndMoney" }
                .Select(c => (decimal) sum[c]));
            Assert.Equal(45m, Service.Run("Rp_GPCollectInfo_ConditionQuery", Period()).Tables["ReturnTable"].Rows[0]["EndMoney"]);
            DataTable detail = Service.Run("Rp_GPDetailInfo_ConditionQuery", Period()).Tables["ReturnTable"];
            Assert.Equal(new[] { "1341", "1351", "1340" }, detail.Rows.Cast<DataRow>().Select(r => r["BillCode"].ToString()));

            DataSet type = Service.Run("Rp_GPTypeStatInfo_ConditionQuery", Period());
            DataRow partner = type.Tables["ReturnTable"].Rows.Cast<DataRow>().Single();
            // The type report names its columns with a prefix taken from GPTypeTable, trimmed
            // before use.
            string column = type.Tables["GPTypeTable"].Rows[0]["ColumnName"].ToString().Trim();
            Assert.Equal(new[] { 25m, 30m, 45m }, new[] { "ARNeedMoney", "APNeedMoney", "EndMoney" }.Select(c => (decimal) partner[column + c]));
            Assert.Contains(type.Tables["GridList"].Rows.Cast<DataRow>(), r => r["FieldsName"].ToString() == column + "EndMoney");

            DataRow income = Service.Run("Rp_BusinessIncomeStatInfo_ConditionQuery", Period()).Tables["ReturnTable"].Rows[0];
            // The sale of 30, less cost 20 and the rebate of 5, gives a gross profit of 5.
            Assert.Equal(new[] { 30m, 20m, 5m, 5m }, new[] { "SellMoney", "CostMoney", "OutReProfit", "GrossProfit" }.Select(c => (decimal) income[c]));
            // The IsBacc flag row follows the field row; the purchase of 30 shows under RQ1.
            DataRow rebates = Service.Run("Rp_StockReProfitStatInfo_ConditionQuery", Field("BaccCode", "RQ1", "IsBacc", "1"))
                .Tables["ReturnTable"].Rows[0];
            Assert.Equal(new object[] { "RQ1", 30m }, new[] { rebates["BaccCode"], rebates["InMoney"] });
            DataTable journal = Service.Run("Rp_BackrollDetailInfo_ConditionQuery", Field("BankCode", "RQB")).Tables["ReturnTable"];
            // The bank journal shows the 10 that the sale paid into RQB.
            Assert.Equal(new object[] { "1351", 10m }, new[] { journal.Rows[0]["BillCode"], journal.Rows[0]["InFundMoney"] });
            Assert.True(Service.Run("Rp_DayChargeCollectInfo_ConditionQuery", Service.NameValue("QueryCondition", "StatType", "1"))
                .Tables["ReturnTable"].Columns.Contains("PersonName"));

            // The statement password is checked against the MDefineItem1 stored for RQ1: a wrong
            // one is refused and pw passes.
            RpBillTests.Refused("Rp_DueToFromCheckInfo_CheckMima", "对帐密码不正确", Service.NameValue("QueryCondition", "BaccCode", "RQ1", "MDefineItem1", "no"));
            Service.Run("Rp_DueToFromCheckInfo_CheckMima", Service.NameValue("QueryCondition", "BaccCode", "RQ1", "MDefineItem1", "pw"));
            DataTable statement = Service.Run("Rp_DueToFromCheckInfo_ConditionQuery", Period("MDefineItem1", "pw")).Tables["ReturnTable"];
            // The statement shows need 30 with the rebate not taken off, a row with need 0 whose
            // CloseMoney is the 10 settled, and another 30.
            Assert.Equal(new[] { 30m, 0m, 30m }, statement.Rows.Cast<DataRow>().Select(r => (decimal) r["NeedMoney"]));
            Assert.Equal(10m, statement.Rows[1]["CloseMoney"]);

            // ToString("0") writes the decimal id without a fraction.
            DataTable need = Service.NameValue("QueryCondition", "NeedBillID",
                Value("SELECT NeedBillID FROM Rp_NeedBill WHERE InOutMainID = " + sold).ToString("0"), "HandCloseType", "1");
            Service.Run("Rp_DueFrom_Close", need);
            DataRow bad = Service.Run("Rp_DueFromBadDebtsInfo_ConditionQuery", Service.NameValue("QueryCondition", "BaccCode", "RQ1", "RadCheck", "0"))
                .Tables["ReturnTable"].Rows[0];
            // The due of 25 less the 10 settled leaves 15 as bad debt.
            Assert.Equal(new[] { 25m, 10m, 15m }, new[] { "ARNeedMoney", "ARCloseMoney", "BadDebtsMoney" }.Select(c => (decimal) bad[c]));
            // Once settled, the sale can no longer be unposted, so this test's documents stay
            // posted.
            RpBillTests.Refused("Rp_SellOutTransfer_AbandonCheck", "已结算", KfBillTests.Key("InOutMainID", sold));

            Assert.Equal("KM1", Service.Run("Rp_SellPriceQuery_ConditionQuery", Service.NameValue("QueryCondition", "MaterialCode", "KM1"))
                .Tables["ReturnTable"].Rows[0]["MaterialCode"]);
            Assert.Equal(0m, Service.Run("Rp_SellReProfitQuery_ConditionQuery", Service.NameValue("QueryCondition", "MaterialCode", "KM1"))
                .Tables["ReturnTable"].Rows[0]["ReProfitRate"]);
        }

        [Fact]
        public void TheStatementCountsReturnsAgainstTheBalance()
        {
            // Partner RQ2, of type S, with the same password pw, used for the statement.
            Service.Sql("INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType, MDefineItem1) VALUES ('RQ2', '对帐供应商', 'S', 'pw')");
            // The ids are joined into an IN list. The purchase pays 10 through RQB and the return
            // has no bank split.
            string posted = Post("StockIn", "102001", "InQuantity", "RQW", "2026/6/15 0:00:00", null, 0, "RQB", 10) + ","
                + Post("StockExit", "102101", "InQuantity", "RQW", "2026/6/16 0:00:00", null, 0);
            foreach (string table in new[] { "Gy_InOutMain", "Rp_NeedBill", "Rp_CloseBill" })
                Service.Sql("UPDATE " + table + " SET BaccCode = 'RQ2' WHERE InOutMainID IN (" + posted + ")");
            DataTable period = Service.NameValue("QueryCondition", "KjYearStart", "2026", "PeriodStart", "6", "KjYearEnd", "2026", "PeriodEnd", "6",
                "BaccCode", "RQ2", "MDefineItem1", "pw");
            DataRow sum = Service.Run("Rp_GPSumInfo_ConditionQuery", period).Tables["ReturnTable"].Rows.Cast<DataRow>().Single();
            // The purchase of 30, less the 10 paid, less the return of 30, changes the balance by
            // -10.
            Assert.Equal(-10m, (decimal) sum["EndMoney"] - (decimal) sum["StartMoney"]);
            // The table is copied because the first call's in-DataSet already holds it. Need less
            // rebate, settlement and erased money, summed over the statement rows, gives the same
            // -10.
            Assert.Equal(-10m, Service.Run("Rp_DueToFromCheckInfo_ConditionQuery", period.Copy()).Tables["ReturnTable"].Rows.Cast<DataRow>()
                .Sum(r => (decimal) r["NeedMoney"] - (decimal) r["ReProfit"] - (decimal) r["CloseMoney"] - (decimal) r["EraseMoney"]));
        }
    }
}
