/*
 * Drives receivable, payable, money, price and adjustment bills through the service and checks
 * their effect on balances read straight from the database. Lifecycle takes one bill through
 * insert, query, update, check, refused change, uncheck and delete. It compares a caller-given
 * balance before and after, so each figure is a difference rather than an absolute value. The
 * later tests follow a single receivable, payable or sell price through hanging, part settlement,
 * manual close and quoting. Main and Sub build one-row bill tables, Banks builds the per-bank
 * money split, Run sends copies of its tables, and Refused asserts a failed call and its message.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// The Rp bills through the service: receivables and payables, settlements, bank and partner opening balances,
    /// day charges, bank transfers, write-offs, prices, rebates and cost adjustments.
    /// </summary>
    public class RpBillTests
    {
        /// <summary>
        /// Every Main carries this date, so period 3 of 2026 matches it.
        /// </summary>
        const string Date = "2026/3/5 0:00:00";

        static RpBillTests()
        {
            Service.Sql("INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType) VALUES ('RPC1', '客户一', 'C'), ('RPS1', '供应商一', 'S')");
            Service.Sql("INSERT IGNORE INTO Gy_Bank (BankCode, BankName, BankAccount) VALUES ('RPB1', '工行', '001'), ('RPB2', '建行', '002')");
            Service.Sql("INSERT IGNORE INTO Gy_GPSort (GPSortCode, GPSortName) VALUES ('RPG1', '货款')");
            Service.Sql("INSERT IGNORE INTO Gy_Person (PersonCode, PersonName) VALUES ('RPP1', '张三')");
            Service.Sql("INSERT IGNORE INTO Gy_ChargeSort (ChargeSortCode, ChargeSortName) VALUES ('RPF1', '差旅费')");
            // SellPrice 10 is the baseline the quote test returns to.
            Service.Sql("INSERT IGNORE INTO Gy_MaterialInfo (MaterialCode, MaterialName, SellPrice, PurPrice) VALUES ('RPM1', '绒布', 10, 6)");
            Service.Sql("INSERT IGNORE INTO Gy_Material (MatInCode, MaterialCode, CostPrice) VALUES ('RPM1', 'RPM1', 7)");
        }

        /// <summary>
        /// Returns the first column of the first row, or 0 when there is no row or the value is
        /// NULL; a SUM over no rows therefore reads as 0.
        /// </summary>
        static decimal Value(string commandText)
        {
            DataTable table = Service.Sql(commandText);
            return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? 0 : Convert.ToDecimal(table.Rows[0][0]);
        }

        internal static decimal BankBalance(string bankCode)
        {
            // The code is spliced into the SQL text, so the bank code must not contain a quote.
            return Value("SELECT MoneyBalance FROM Gy_Bank WHERE BankCode = '" + bankCode + "'");
        }

        static decimal Owe(string baccCode)
        {
            // Total still owed by one partner, summed over the view.
            return Value("SELECT SUM(OweMoney) FROM Rp_V_BaccOwe WHERE BaccCode = '" + baccCode + "'");
        }

        internal static DataTable Main(params string[] columnValues)
        {
            // Fixed header values come first and the caller's pairs after them; Checker and
            // CheckDate go in empty.
            return Service.Row("BillMainDataTable", new[] { "BillDate", Date, "KjYear", "2026", "Period", "3", "Remark", "新单",
                "Maker", "Admin", "MakeDate", Date, "Checker", "", "CheckDate", "" }.Concat(columnValues).ToArray());
        }

        static DataTable Sub(params string[] columnValues)
        {
            return Service.Row("BillSubDataTable", columnValues);
        }

        /// <summary>
        /// The bank split as the client makes it: the empty bank list with the money filled in per bank
        /// </summary>
        internal static DataTable Banks(params object[] codeMoney)
        {
            // The client's empty bank list is copied so its rows can be filled in. A code missing
            // from the list makes the [0] index throw.
            DataTable banks = Run("Gy_Bank_QueryEmptyBankInfo").Tables["BankInfo"].Copy();
            for (int i = 0; i < codeMoney.Length; i += 2)
                banks.Select("BankCode = '" + codeMoney[i] + "'")[0]["TradeMoney"] = Convert.ToDecimal(codeMoney[i + 1]);
            return banks;
        }

        /// <summary>
        /// The bank split a Gy_Bank_*QueryBankInfo operation reads back for a bill
        /// </summary>
        static void Split(string operationCode, DataTable query, params object[] codeMoney)
        {
            // Only the banks named are compared, so naming a bank with 0 asserts it took nothing.
            DataTable banks = Run(operationCode, query).Tables["BankInfo"];
            for (int i = 0; i < codeMoney.Length; i += 2)
                Assert.Equal(Convert.ToDecimal(codeMoney[i + 1]), banks.Select("BankCode = '" + codeMoney[i] + "'")[0]["TradeMoney"]);
        }

        static DataSet Check(string entity, string idName, int id)
        {
            // The check sends the id with Checker Admin and the fixed date.
            return Run(entity + "_Check", Service.NameValue("QueryCondition", idName, id.ToString(), "Checker", "Admin", "CheckDate", Date));
        }

        /// <summary>
        /// Service.Run on copies, so one table can go out more than once
        /// </summary>
        static DataSet Run(string operationCode, params DataTable[] tables)
        {
            // A DataTable can belong to only one DataSet, so each call gets fresh copies.
            return Service.Run(operationCode, tables.Select(t => t.Copy()).ToArray());
        }

        internal static void Refused(string operationCode, string message, params DataTable[] tables)
        {
            DataSet outDataSet;
            // The call must report failure, and its message must contain the given text.
            Assert.False(Service.Call(operationCode, out outDataSet, tables.Select(t => t.Copy()).ToArray()));
            Assert.Contains(message, Service.Message(outDataSet));
        }

        /// <summary>
        /// Insert, query one, update, check (a checked bill cannot be changed), uncheck and delete one bill; the balance
        /// moves by moved while the bill stands and comes back when it is deleted. Gives back the bill's row after the check.
        /// </summary>
        static void Lifecycle(string entity, string idName, string codeName, DataTable main, DataTable sub, Func<DataTable> banks,
                              Func<decimal> balance, decimal moved, Action<DataTable> posted = null)
        {
            decimal before = balance();
            // Null tables are dropped, and the bank split is rebuilt for each call.
            DataTable[] tables = new[] { main, sub, banks == null ? null : banks() }.Where(t => t != null).ToArray();
            DataSet inserted = Run(entity + "_Insert", tables);
            int id = (int) inserted.Tables["BillIdCode"].Rows[0]["BillId"];
            string code = inserted.Tables["BillIdCode"].Rows[0]["BillCode"].ToString();
            DataTable query = Service.NameValue("QueryCondition", idName, id.ToString());
            DataTable one = Run(entity + "_QueryOne", query).Tables["BillMainDataTable"];
            Assert.Equal(code, one.Rows[0][codeName]);
            // The balance already moves on insert, before any check.
            Assert.Equal(before + moved, balance());
            // Lets the caller check the bank split while the bill stands.
            if (posted != null) posted(query);
            // The list query has no conditions; the first returned table with the id column is
            // searched for the new bill.
            DataTable list = Run(entity + "_ConditionQuery", Service.NameValue("QueryCondition")).Tables.Cast<DataTable>()
                .First(t => t.Columns.Contains(idName));
            Assert.Contains(list.Rows.Cast<DataRow>(), r => r[idName].ToString() == id.ToString());

            // The update needs the id on the main row and every sub row. The caller's tables are
            // changed in place.
            foreach (DataTable table in new[] { main, sub }.Where(t => t != null))
            {
                if (!table.Columns.Contains(idName)) table.Columns.Add(idName);
                foreach (DataRow row in table.Rows) row[idName] = id;
            }
            if (!main.Columns.Contains(codeName)) main.Columns.Add(codeName);
            main.Rows[0][codeName] = code;
            // The changed remark shows whether the update reached the stored bill.
            main.Rows[0]["Remark"] = "改过";
            tables = new[] { main, sub, banks == null ? null : banks() }.Where(t => t != null).ToArray();
            Run(entity + "_Update", tables);
            one = Run(entity + "_QueryOne", query).Tables["BillMainDataTable"];
            Assert.Equal("改过", one.Rows[0]["Remark"]);
            // The amounts are the same, so the update leaves the balance as it was.
            Assert.Equal(before + moved, balance());

            Check(entity, idName, id);
            Assert.Equal("Admin", Run(entity + "_QueryOne", query).Tables["BillMainDataTable"].Rows[0]["Checker"]);
            // Once checked, both update and delete are refused with the same message.
            Refused(entity + "_Update", "已审核", tables);
            Refused(entity + "_Delete", "已审核", query);
            Run(entity + "_AbandonCheck", query);
            // After the uncheck, Checker reads back as DBNull.
            Assert.Equal(DBNull.Value, Run(entity + "_QueryOne", query).Tables["BillMainDataTable"].Rows[0]["Checker"]);

            Run(entity + "_Delete", query);
            Refused(entity + "_QueryOne", "该单据不存在", query);
            // Deleting the bill undoes its effect on the balance.
            Assert.Equal(before, balance());
        }

        [Fact]
        public void ReceivablesPayablesAndWriteOffsMoveWhatIsOwed()
        {
            // A receivable of 100 raises what RPC1 owes by 100; the payable below raises RPS1's by
            // 80.
            Lifecycle("Rp_DueFrom", "NeedBillID", "NeedBillCode",
                Main("BaccCode", "RPC1", "GPSortCode", "RPG1", "PersonCode", "RPP1", "APMoney", "100"), null, null, () => Owe("RPC1"), 100);
            Lifecycle("Rp_DueTo", "NeedBillID", "NeedBillCode",
                Main("BaccCode", "RPS1", "GPSortCode", "RPG1", "PersonCode", "RPP1", "ARMoney", "80"), null, null, () => Owe("RPS1"), 80);
            // A write-off of 30 lowers RPC1's debt by 30.
            Lifecycle("Rp_Erase", "NeedBillID", "NeedBillCode",
                Main("BaccCode", "RPC1", "GPSortCode", "RPG1", "PersonCode", "RPP1", "EraseType", "1", "EraseMoney", "30"), null, null,
                () => Owe("RPC1"), -30);
            // The partner opening balance is entered as a sub line of 200.
            Lifecycle("Rp_BaccBanlance", "StartMainID", "StartCode", Main(),
                Sub("StartSubID", "1", "BaccCode", "RPC1", "GPSortCode", "RPG1", "BillMoney", "200", "RemarkSub", ""), null,
                () => Owe("RPC1"), 200);
        }

        [Fact]
        public void MoneyBillsAreBookedPerBank()
        {
            // The empty pairs send InOutMainID and NeedBillID as empty values; the trailing comma
            // yields NeedBillID's empty value.
            string partner = "BaccCode,RPC1,GPSortCode,RPG1,PersonCode,RPP1,InOutMainID,,NeedBillID,";
            // Bank RPB1 is weighted by 10 so one number separates the banks: +30 → +300, +20 into
            // RPB2, and owed down 50 adds 50, giving 370.
            Lifecycle("Rp_Gathering", "CloseBillID", "CloseBillCode", Main(partner.Split(',')), null, () => Banks("RPB1", 30, "RPB2", 20),
                () => BankBalance("RPB1") * 10 + BankBalance("RPB2") - Owe("RPC1"), 30 * 10 + 20 + 50,
                q => Split("Gy_Bank_GatheringQueryBankInfo", q, "RPB1", 30, "RPB2", 20));
            // Paying 40 from RPB1 lowers the bank by 40 and RPS1's owed by 40, so bank − owed is
            // unchanged.
            Lifecycle("Rp_Payment", "CloseBillID", "CloseBillCode", Main(partner.Replace("RPC1", "RPS1").Split(',')), null,
                () => Banks("RPB1", 40), () => BankBalance("RPB1") - Owe("RPS1"), -40 + 40,
                q => Split("Gy_Bank_PaymentQueryBankInfo", q, "RPB1", 40, "RPB2", 0));
            // A charge of 25 from RPB1 and 5 from RPB2 gives −250 − 5 = −255.
            Lifecycle("Rp_DayCharge", "DayChargeBillID", "DayChargeBillCode", Main("ChargeSortCode", "RPF1", "PersonCode", "RPP1"), null,
                () => Banks("RPB1", 25, "RPB2", 5), () => BankBalance("RPB1") * 10 + BankBalance("RPB2"), -255,
                q => Split("Gy_Bank_DayChargeQueryBankInfo", q, "RPB1", 25, "RPB2", 5));
            // A transfer of 60 out of RPB1 into RPB2 gives −600 + 60.
            Lifecycle("Rp_BackTrade", "BackTradeID", "BackTradeCode",
                Main("PersonCode", "RPP1", "InBankCode", "RPB2", "OutBankCode", "RPB1", "TradeMoney", "60"), null, null,
                () => BankBalance("RPB1") * 10 + BankBalance("RPB2"), -600 + 60);
            // The bank opening balance puts 1000 into RPB1.
            Lifecycle("Rp_BankBanlance", "BackrollID", "BackrollCode", Main(),
                Sub("BankCode", "RPB1", "InFundMoney", "1000"), null, () => BankBalance("RPB1"), 1000);
        }

        [Fact]
        public void PricesRebatesAndCostAdjustments()
        {
            string[] material = { "MaterialCode", "RPM1", "RemarkSub", "" };
            // Price and rebate bills move no tracked balance, so the balance is a constant 0.
            Lifecycle("Rp_SellPrice", "PriceMainID", "PriceCode", Main("EffictDate", "2026/1/1 0:00:00"),
                Sub(material.Concat(new[] { "PriceSubID", "1", "FixPrice", "12.5" }).ToArray()), null, () => 0, 0);
            Lifecycle("Rp_StockPrice", "PriceMainID", "PriceCode", Main("EffictDate", "2026/1/1 0:00:00"),
                Sub(material.Concat(new[] { "PriceSubID", "1", "FixPrice", "5.5" }).ToArray()), null, () => 0, 0);
            Lifecycle("Rp_SellReProfit", "ReProfitMainID", "ReProfitCode", Main("EffictDate", "2026/1/1 0:00:00"),
                Sub(material.Concat(new[] { "ReProfitSubID", "1", "ReProfitRate", "0.5" }).ToArray()), null, () => 0, 0);
            Lifecycle("Rp_StockReProfit", "ReProfitMainID", "ReProfitCode", Main("EffictDate", "2026/1/1 0:00:00"),
                Sub(material.Concat(new[] { "ReProfitSubID", "1", "ReProfitRate", "0.3" }).ToArray()), null, () => 0, 0);
            // CostPrice is set back to 7 so the adjustment starts from a known value.
            Service.Sql("UPDATE Gy_Material SET CostPrice = 7 WHERE MatInCode = 'RPM1'");
            // Adjusting to 9 from 7 raises CostPrice by 2 while the bill stands; deleting it
            // restores 7.
            Lifecycle("Rp_StockPriceAdJust", "AdjustMainID", "AdjustCode", Main("CountermanCode", "RPP1"),
                Sub("AdjustSubID", "1", "MatInCode", "RPM1", "AdjustPrice", "9", "CostPrice", "7", "RemarkSub", ""), null,
                () => Value("SELECT CostPrice FROM Gy_Material WHERE MatInCode = 'RPM1'"), 2);
        }

        [Fact]
        public void ACheckedSellPriceIsQuotedIntoTheMaterials()
        {
            // Reads the SellPrice that the quote query gives for RPM1.
            Func<decimal> quoted = () => Convert.ToDecimal(Run("Rp_SellPrice_QuoteMaterialQuery",
                Service.NameValue("QueryCondition", "MaterialCode", "RPM1")).Tables["ReturnTable"].Select("MaterialCode = 'RPM1'")[0]["SellPrice"]);
            Assert.Equal(10m, quoted());
            int id = (int) Run("Rp_SellPrice_Insert", Main("EffictDate", "2026/2/1 0:00:00"),
                Sub("PriceSubID", "1", "MaterialCode", "RPM1", "FixPrice", "12.5", "RemarkSub", "")).Tables["BillIdCode"].Rows[0]["BillId"];
            // An unchecked price bill changes nothing quoted; only the check does.
            Assert.Equal(10m, quoted());
            Check("Rp_SellPrice", "PriceMainID", id);
            Assert.Equal(12.5m, quoted());
            DataTable query = Service.NameValue("QueryCondition", "PriceMainID", id.ToString());
            // A checked bill refuses delete, so it is unchecked first.
            Run("Rp_SellPrice_AbandonCheck", query);
            Run("Rp_SellPrice_Delete", query);
            // Once the bill is deleted, the quote falls back to the seeded 10.
            Assert.Equal(10m, quoted());
        }

        [Fact]
        public void AReceivableIsHungSettledInPartAndClosedByHand()
        {
            decimal b1 = BankBalance("RPB1"), b2 = BankBalance("RPB2"), owed = Owe("RPC1");
            int id = (int) Run("Rp_DueFrom_Insert", Main("BaccCode", "RPC1", "GPSortCode", "RPG1", "PersonCode", "RPP1",
                "APMoney", "100")).Tables["BillIdCode"].Rows[0]["BillId"];
            DataTable query = Service.NameValue("QueryCondition", "NeedBillID", id.ToString());
            // ResultType reads 3 before the check, 1 once checked, 2 after part settlement and 3
            // again after the manual close.
            Func<DataRow> judge = () => Run("Rp_DueFrom_HandCloseJudge", query).Tables["ReturnTable"].Rows[0];
            Assert.Equal("3", judge()["ResultType"].ToString());
            // A bill cannot be hung before it is checked.
            Refused("Rp_DueFrom_Hang", "未审核", query);
            Check("Rp_DueFrom", "NeedBillID", id);
            Assert.Equal("1", judge()["ResultType"].ToString());

            Run("Rp_DueFrom_Hang", query);
            Assert.Equal(true, Run("Rp_DueFrom_QueryOne", query).Tables["BillMainDataTable"].Rows[0]["IsHang"]);
            DataTable due = Service.NameValue("QueryCondition", "NeedBillID", id.ToString(), "BillDate", "2026/3/10 0:00:00",
                "AccountmanCode", "RPP1");
            // Settles 50 of 100 across two banks; the bill stays open and settling clears the
            // hang.
            DataRow settled = Run("Rp_DueFrom_Due", due, Banks("RPB1", 30, "RPB2", 20)).Tables["ReturnTable"].Rows[0];
            Assert.False(bool.Parse(settled["IsClose"].ToString()));
            Assert.Equal(false, settled["IsHang"]);
            Assert.Equal(50m, settled["NoCloseMoney"]);
            // The receivable added 100 and the settlement took off 50, so owed is the baseline
            // plus 50.
            Assert.Equal(new[] { b1 + 30, b2 + 20, owed + 50 }, new[] { BankBalance("RPB1"), BankBalance("RPB2"), Owe("RPC1") });
            Split("Gy_Bank_DueFromQueryBankInfo", query, "RPB1", 30, "RPB2", 20);
            // The settlement is booked as one gathering of 50 against this receivable.
            Assert.Equal(1, Service.Sql("SELECT * FROM Rp_V_Gathering WHERE NeedBillID = " + id + " AND CloseMoney = 50").Rows.Count);

            // 60 is more than the 50 still unsettled and is refused.
            Refused("Rp_DueFrom_Due", "结算金额不能大于未结算金额", due, Banks("RPB2", 60));
            // A part-settled bill can no longer be unchecked.
            Refused("Rp_DueFrom_AbandonCheck", "已结算", query);
            Assert.Equal("2", judge()["ResultType"].ToString());
            // Adds the HandCloseType pair to the same condition table.
            query.Rows.Add("HandCloseType", "1");
            DataRow closed = Run("Rp_DueFrom_Close", query).Tables["ReturnTable"].Rows[0];
            Assert.True(bool.Parse(closed["IsClose"].ToString()));
            Assert.Equal(50m, closed["CloseMoney"]);
            // Closing by hand drops the remaining 50, so owed returns to the baseline.
            Assert.Equal(owed, Owe("RPC1"));
            Assert.Equal("3", judge()["ResultType"].ToString());
            // A closed bill takes no further settlement.
            Refused("Rp_DueFrom_Due", "已关闭", due, Banks("RPB1", 1));
        }

        [Fact]
        public void AGatheringSettlesTheReceivableItNames()
        {
            int id = (int) Run("Rp_DueFrom_Insert", Main("BaccCode", "RPC1", "GPSortCode", "RPG1", "PersonCode", "RPP1",
                "APMoney", "500")).Tables["BillIdCode"].Rows[0]["BillId"];
            Check("Rp_DueFrom", "NeedBillID", id);
            DataTable gathering = Main("BaccCode", "RPC1", "GPSortCode", "RPG1", "PersonCode", "RPP1", "InOutMainID", "", "NeedBillID", id.ToString());
            // A gathering that names the receivable settles it: 200 of 500 leaves 300.
            Run("Rp_Gathering_Insert", gathering, Banks("RPB1", 200));
            DataRow need = Run("Rp_DueFrom_QueryOne", Service.NameValue("QueryCondition", "NeedBillID", id.ToString())).Tables["BillMainDataTable"].Rows[0];
            Assert.Equal(new object[] { 200m, 300m }, new[] { need["CloseMoney"], need["NoCloseMoney"] });
            // 600 is more than the 300 remaining and is refused.
            Refused("Rp_Gathering_Insert", "结算金额不能大于未结算金额", gathering, Banks("RPB1", 600));
        }

        [Fact]
        public void APayableSettledInFullIsClosed()
        {
            int id = (int) Run("Rp_DueTo_Insert", Main("BaccCode", "RPS1", "GPSortCode", "RPG1", "PersonCode", "RPP1",
                "ARMoney", "70")).Tables["BillIdCode"].Rows[0]["BillId"];
            Check("Rp_DueTo", "NeedBillID", id);
            decimal b1 = BankBalance("RPB1");
            // Settling the full 70 closes the payable, leaves nothing open and takes 70 out of
            // RPB1.
            DataRow settled = Run("Rp_DueTo_Due", Service.NameValue("QueryCondition", "NeedBillID", id.ToString(),
                "BillDate", Date, "AccountmanCode", "RPP1"), Banks("RPB1", 70)).Tables["ReturnTable"].Rows[0];
            Assert.True(bool.Parse(settled["IsClose"].ToString()));
            Assert.Equal(0m, settled["NoCloseMoney"]);
            Assert.Equal(b1 - 70, BankBalance("RPB1"));
            Split("Gy_Bank_DueToQueryBankInfo", Service.NameValue("QueryCondition", "NeedBillID", id.ToString()), "RPB1", 70);
        }
    }
}
