/*
 * Drives the Rp forms as a user would and checks both what the screens show and what lands in the
 * database. Data is seeded through Service.Sql and the Service.Run procedures, and forms are
 * opened from FrmMain entrances or directly. Ui.Run performs an action and hands each dialog it
 * raises to the next answer delegate in order. Open, Condition, Drill, Detail and Lines wrap the
 * common steps: waiting for a report's condition, filling and confirming it, double-clicking a
 * bill's row, opening the detail report, and flattening grid rows to text for assertions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using VelveDex.Client.Rp;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// The Rp forms driven as a user would: price bills, posting of stock documents, receivable bills, and the reports
    /// </summary>
    public class RpFormTests
    {
        /// <summary>
        /// Runs once before the first test of the class; INSERT IGNORE leaves an existing RFM1 row
        /// as it is, so reruns on the same database do not fail. The RPB1 balance is read and
        /// discarded.
        /// </summary>
        static RpFormTests()
        {
            Service.Sql("INSERT IGNORE INTO Gy_MaterialInfo (MaterialCode, MaterialName) VALUES ('RFM1', '报价物料')");
            RpBillTests.BankBalance("RPB1");
        }

        /// <summary>
        /// The cast throws InvalidCastException if the named control is not a GridInput, so a test
        /// fails at once on a wrong name or type.
        /// </summary>
        static GridInput Grid(Form form, string name = "BillGrid")
        {
            return (GridInput)CommonFunction.FindControl(form, name);
        }

        /// <summary>
        /// Row counts from the first data row, so row 0 maps to Rows.Fixed; a null cell converts to
        /// 0, while DBNull throws.
        /// </summary>
        static decimal Cell(C1.Win.C1FlexGrid.C1FlexGrid grid, string column, int row = 0)
        {
            return Convert.ToDecimal(grid[grid.Rows.Fixed + row, column]);
        }

        /// <summary>
        /// Trim lets assertions compare against padded text boxes without caring about surrounding
        /// spaces.
        /// </summary>
        static string Text(Form form, string name)
        {
            return CommonFunction.FindControl(form, name).Text.Trim();
        }

        /// <summary>
        /// The bank split as the user enters it into a bank amount control
        /// </summary>
        static void Split(Form form, string control, params object[] codeMoney)
        {
            ((XtraBankInfoControl)CommonFunction.FindControl(form, control)).DtBankInfo = RpBillTests.Banks(codeMoney);
        }

        /// <summary>
        /// Opens a report or list from its entrance; it asks for its condition at once, and the answer gives it
        /// </summary>
        static T Open<T>(FrmMain main, string entrance, Action<Form> condition) where T : FrmList
        {
            // The entrance opens the list and at once raises its condition form, which the
            // condition answer fills; the loop pumps messages until the answer has set
            // QueryCondition.
            T list = null;
            // A 20 second limit keeps the loop from spinning forever; if it passes, the list is
            // returned with QueryCondition still null and the test's later assertions fail
            // instead.
            DateTime until = DateTime.Now.AddSeconds(20);
            Ui.Run(() => { list = XsFormTests.Open<T>(main, entrance); while (list.QueryCondition == null && DateTime.Now < until) Application.DoEvents(); }, condition);
            return list;
        }

        /// <summary>
        /// An answer to a condition form: the given inputs, then OK
        /// </summary>
        static Action<Form> Condition(params string[] nameValues)
        {
            // The values come in name/value pairs, so an odd count indexes past the end; for
            // example ("BeginBillDate", "2026-01-01") sets that box's text.
            return f =>
            {
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    Control input = CommonFunction.FindControl(f, nameValues[i]);
                    // Combo boxes take the code through Value rather than Text, and a check box is
                    // ticked only by the value "1", any other value clears it.
                    if (input is InputComboBox) ((InputComboBox)input).Value = nameValues[i + 1];
                    else if (input is CheckBox) ((CheckBox)input).Checked = nameValues[i + 1] == "1";
                    else input.Text = nameValues[i + 1];
                }
                // The cast fails if the dialog is not a condition form, so this answer suits only
                // query conditions.
                Ui.Click(((FrmQueryConditionInput)f).OkButton);
            };
        }

        /// <summary>
        /// Builds the one-row QueryCondition parameter that bills and procedures read their key
        /// from, with the id passed as text.
        /// </summary>
        static DataTable Key(string name, int id)
        {
            QueryParameter key = new QueryParameter("QueryCondition");
            key.Rows.Add(name, id.ToString());
            return key;
        }

        /// <summary>
        /// A checked receivable of the partner in June, GP sort RPG1
        /// </summary>
        static int Receivable(string baccCode, decimal money)
        {
            // Adds the partner as type 'C' if it is missing, so several tests can share one code.
            Service.Sql("INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType) VALUES ('" + baccCode + "', '报表客户', 'C')");
            // The bill is dated 5 June 2026 in period 6 so the June report conditions pick it up;
            // the new id is read from the BillIdCode table and must be a boxed int for the cast.
            int id = (int)Service.Run("Rp_DueFrom_Insert", Service.Row("BillMainDataTable", "BillDate", "2026/6/5 0:00:00", "KjYear", "2026", "Period", "6",
                "BaccCode", baccCode, "GPSortCode", "RPG1", "PersonCode", "", "APMoney", money.ToString(), "Remark", "", "Maker", "Admin", "MakeDate", "2026/6/5 0:00:00")).Tables["BillIdCode"].Rows[0]["BillId"];
            // Checking is done through the procedure rather than the form, so the reports see a
            // checked receivable without any UI.
            Service.Run("Rp_DueFrom_Check", Service.NameValue("QueryCondition", "NeedBillID", id.ToString(), "Checker", "Admin", "CheckDate", "2026/6/5 0:00:00"));
            return id;
        }

        /// <summary>
        /// Double-clicks the report's row of the bill, as the user opens it; the bill opens as a dialog for the answer
        /// </summary>
        static void Drill(GridQuery grid, object id, Action<Form> answer)
        {
            // Cells are compared as strings with null read as "", and First throws if the report
            // has no row for the bill.
            grid.Row = Enumerable.Range(grid.Rows.Fixed, XsFormTests.Rows(grid)).First(r => (grid[r, "BillID"] ?? "").ToString() == id.ToString());
            // OnDoubleClick is protected, so reflection raises the grid's DoubleClick as a real
            // double-click would; the bill it opens is handed to the answer.
            Ui.Run(() => typeof(Control).GetMethod("OnDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(grid, new object[] { EventArgs.Empty }), answer);
        }

        /// <summary>
        /// The detail report that the report's Detail button opens on its current row
        /// </summary>
        static Rp_GPDetailInfoList Detail(FrmMain main, FrmList report)
        {
            // Selecting the first data row makes the Detail button act on that row.
            report.gridQuery1.Row = report.gridQuery1.Rows.Fixed;
            Ui.Click(report.toolBarBase, "DetailButton");
            // The newest Rp_GPDetailInfoList among the MDI children is the one the click just
            // opened.
            return main.MdiChildren.OfType<Rp_GPDetailInfoList>().Last();
        }

        /// <summary>
        /// The grid's rows as text: the cells of the columns, numbers plainly, "-" for a hidden column
        /// </summary>
        static string[] Lines(GridQuery grid, params string[] columns)
        {
            // Decimals use "0.##", so 30.00 becomes "30" and 12.5 stays "12.5"; a null cell
            // becomes "", which leaves two spaces between neighbours.
            return Enumerable.Range(grid.Rows.Fixed, XsFormTests.Rows(grid)).Select(r => string.Join(" ", columns.Select(c => !grid.Cols[c].Visible ? "-"
                : grid[r, c] is decimal ? ((decimal)grid[r, c]).ToString("0.##") : Convert.ToString(grid[r, c])))).ToArray();
        }

        static Action<Form> Shows(string name, object value)
        {
            // Closing the form after the check lets the dialog return, so Ui.Run can go on.
            return t => { Assert.Equal(value.ToString(), Text(t, name)); t.Close(); };
        }

        [Fact]
        public void ASellPriceBillIsMadeFromPickedMaterialsCheckedAndUnchecked()
        {
            // Reads the quoted sell price of RFM1, which the asserts use to tell a checked price
            // bill from an unchecked one.
            Func<decimal> quoted = () => Convert.ToDecimal(Service.Run("Rp_SellPrice_QuoteMaterialQuery", Service.NameValue("QueryCondition", "MaterialCode", "RFM1"))
                .Tables["ReturnTable"].Select("MaterialCode = 'RFM1'")[0]["SellPrice"]);
            using (Rp_SellPriceBill bill = new Rp_SellPriceBill())
            {
                // Add state gives a new empty bill, ready for materials to be picked.
                bill.OperationState = StaticVariable.OperationState.Add;
                bill.Show();
                // The consult dialog is filtered to RFM1, queried, its first row ticked, and
                // confirmed, which copies the material into the bill grid.
                Ui.Run(() => Ui.Click(bill.FindControl("DscButton")), d =>
                {
                    CommonFunction.FindControl(d, "MaterialCode").Text = "RFM1";
                    Ui.Click(((FrmBillDataSourceConsult)d).QueryButton);
                    Grid(d, "DscGrid")[Grid(d, "DscGrid").Rows.Fixed, "Select"] = true;
                    Ui.Click(((FrmBillDataSourceConsult)d).OkButton);
                });
                // Typing into the first grid row sets the fixed price that the quote should return
                // once the bill is checked.
                Ui.Type(Grid(bill), Grid(bill).Rows.Fixed, "FixPrice", "12.5");
                Ui.Click(bill.toolBarBase, "SaveButton");
                Ui.Click(bill.toolBarBase, "CheckButton");
                // Checking publishes 12.5 as the quote.
                Assert.Equal(12.5m, quoted());
                Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                // Abandoning the check clears the checker but keeps the bill's material, and the
                // quote falls back to 0.
                Assert.Equal(new[] { "", "RFM1" }, new[] { Text(bill, "Checker"), Grid(bill)[Grid(bill).Rows.Fixed, "MaterialCode"].ToString() });
                Assert.Equal(0m, quoted());
                using (FrmMain main = new FrmMain())
                {
                    main.Show();
                    Rp_SellPriceList list = XsFormTests.Open<Rp_SellPriceList>(main, "Rp0101");
                    // The list is matched on the bill's own PriceCode, so earlier bills on the
                    // same database do not disturb the check.
                    Ui.Run(() => Ui.Click(list.toolBarBase, "QueryButton"), Condition("BeginBillDate", "2026-01-01"));
                    Assert.Contains(list.QueryReturnTable.Rows.Cast<DataRow>(), r => r["PriceCode"].ToString() == Text(bill, "PriceCode") && r["MaterialCode"].ToString() == "RFM1");
                }
            }
        }

        [Fact]
        public void ACheckedOtherInDocumentIsPostedWithItsSummariesAndUnposted()
        {
            // A stock document of 10 units is made and checked in the Kf module first, so that it
            // can be posted here.
            int id = KfBillTests.InOutBill("OtherIn", "K2", "104002", "InQuantity", 10);
            Service.Run("Kf_OtherIn_Check", KfBillTests.Key("InOutMainID", id, true));
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Rp_OtherInTransferList list = Open<Rp_OtherInTransferList>(main, "Rp0102", Condition("BeginBillDate", "2026-01-01"));
                // Selects the new document's row so Browse opens that document.
                list.gridQuery1.Row = Enumerable.Range(list.gridQuery1.Rows.Fixed, XsFormTests.Rows(list.gridQuery1)).First(r => list.gridQuery1[r, "InOutMainID"].ToString() == id.ToString());
                decimal collected = 0;
                // The three answers take the posting bill, then the collect dialog from
                // Collect3Button, then the detail dialog from DetailButton, in the order they
                // open.
                Ui.Run(() => Ui.Click(list.toolBarBase, "BrowseButton"), f =>
                {
                    FrmBill bill = (FrmBill)f;
                    Ui.Type(Grid(bill), Grid(bill).Rows.Fixed, "FactPrice", "3");
                    // 10 units at a price of 3 give an amount of 30.
                    Assert.Equal(30m, Cell(Grid(bill), "InMoney"));
                    Ui.Click(bill.toolBarBase, "CheckButton");
                    // Posting shows the poster in CWChecker; abandoning it empties the field
                    // again.
                    Assert.Equal("Admin", Text(bill, "CWChecker"));
                    Ui.Click(bill.FindControl("Collect3Button"));
                    Ui.Click(bill.FindControl("DetailButton"));
                    Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                    Assert.Equal("", Text(bill, "CWChecker"));
                    bill.Close();
                }, c => { collected = Cell(Grid(c, "CollectGrid"), "InMoney"); c.Close(); },
                   d => { Assert.Equal(new[] { 10m, 3m, 30m }, new[] { "InQuantity", "FactPrice", "InMoney" }.Select(n => Cell(Grid(d), n))); d.Close(); });
                // The collect dialog's amount matches the posted 10 × 3.
                Assert.Equal(30m, collected);
            }
            // After the posting is abandoned the stored poster is NULL, not an empty string.
            Assert.True(Service.Sql("SELECT CWChecker FROM Gy_InOutMain WHERE InOutMainID = " + id).Rows[0][0] is DBNull);
        }

        [Fact]
        public void ASellExitDocumentIsPostedWithItsAmountSplitOverTwoBanks()
        {
            int id = KfBillTests.InOutBill("SellExit", "K1", "103101", "OutQuantity", 10);
            Service.Run("Kf_SellExit_Check", KfBillTests.Key("InOutMainID", id, true));
            // Balances are taken before posting so the asserts compare differences, not absolute
            // amounts.
            decimal b1 = RpBillTests.BankBalance("RPB1"), b2 = RpBillTests.BankBalance("RPB2");
            using (Rp_SellExitTransferBill bill = new Rp_SellExitTransferBill())
            {
                // The bill loads the document through its QueryCondition key, in browse state,
                // without going through a list.
                bill.QueryCondition = Key("InOutMainID", id);
                bill.OperationState = FrmBase.OperationStates.OperationBrowse;
                bill.Show();
                Ui.Type(Grid(bill), Grid(bill).Rows.Fixed, "FactPrice", "3");
                // The 30 of 10 × 3 is split as 10 from RPB1 and 20 from RPB2.
                Split(bill, "APMoney", "RPB1", 10, "RPB2", 20);
                Ui.Click(bill.toolBarBase, "CheckButton");
                // Posting a sell exit takes each bank's share out of that bank.
                Assert.Equal(new[] { b1 - 10, b2 - 20 }, new[] { RpBillTests.BankBalance("RPB1"), RpBillTests.BankBalance("RPB2") });
                // The split is stored per bank against the document and read back by InOutMainID.
                DataTable split = Service.Run("Gy_Bank_QueryBankInfo", Service.NameValue("InParameter", "InOutMainID", id.ToString())).Tables["BankInfo"];
                Assert.Equal(new[] { 10m, 20m }, new[] { "RPB1", "RPB2" }.Select(b => (decimal)split.Select("BankCode = '" + b + "'")[0]["TradeMoney"]));
                Ui.Run(() => Ui.Click(bill.FindControl("Collect3Button")), c => { Assert.Equal(30m, Cell(Grid(c, "CollectGrid"), "OutMoney")); c.Close(); });
                Ui.Run(() => Ui.Click(bill.FindControl("DetailButton")), d => { Assert.Equal("Admin", Text(d, "CWChecker")); d.Close(); });
                Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                // Abandoning the posting puts both balances back as they were.
                Assert.Equal(new[] { b1, b2 }, new[] { RpBillTests.BankBalance("RPB1"), RpBillTests.BankBalance("RPB2") });
            }
        }

        [Fact]
        public void ASellExitOpenedFromTheMenuIsPostedWithTheRefundTypedIn()
        {
            int id = KfBillTests.InOutBill("SellExit", "K1", "103101", "OutQuantity", 10);
            Service.Run("Kf_SellExit_Check", KfBillTests.Key("InOutMainID", id, true));
            // Sums every bank, because the refund is typed in without choosing a bank.
            Func<decimal> banked = () => (decimal)Service.Sql("SELECT SUM(MoneyBalance) FROM Gy_Bank").Rows[0][0];
            decimal before = banked();
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                FrmBill bill = XsFormTests.Open<Rp_SellExitTransferBill>(main, "Rp0103");
                // The last record is expected to be the document just checked, which proves the
                // menu-opened bill can reach it.
                Ui.Click(bill.toolBarBase, "EndRowButton");
                Assert.Equal(id.ToString(), Text(bill, "InOutMainID"));
                Control refund = bill.FindControl("APMoney");
                // The amount control must be the child found at its own centre, meaning no other
                // control covers it where a user would click.
                Assert.Same(refund, bill.panelControl1.GetChildAtPoint(new System.Drawing.Point(refund.Left + refund.Width / 2, refund.Top + refund.Height / 2)));
                // The first child of the bank amount control is the text box a user types into.
                refund.Controls[0].Text = "12";
                Ui.Click(bill.toolBarBase, "CheckButton");
            }
            // Posting the refund lowers the bank total by the 12 typed.
            Assert.Equal(before - 12, banked());
        }

        [Fact]
        public void AReceivableIsCheckedHungSettledInPartAndClosedAndAPostedOneOpensItsDocument()
        {
            decimal b1 = RpBillTests.BankBalance("RPB1");
            List<string> messages = new List<string>();
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                FrmBill bill = XsFormTests.Open<Rp_DueFromBill>(main, "Rp0201");
                foreach (string[] input in new[] { new[] { "BaccCode", "RPC1" }, new[] { "GPSortCode", "RPG1" }, new[] { "APMoney", "100" } })
                    bill.FindControl(input[0]).Text = input[1];
                Ui.Click(bill.toolBarBase, "SaveButton");
                Ui.Click(bill.toolBarBase, "CheckButton");
                // Hanging a checked receivable ticks IsHang.
                Ui.Click(bill.FindControl("HangButton"));
                Assert.True(((InputCheckBox)bill.FindControl("IsHang")).Checked);
                // Settling 30 through RPB1 and 20 through RPB2 settles 50 of the 100.
                Ui.Run(() => Ui.Click(bill.FindControl("DueButton")), m => { Split(m, "CloseMoney", "RPB1", 30, "RPB2", 20); Ui.Click(((FrmQueryConditionInput)m).OkButton); });
                // 100 − 50 leaves 50 unsettled, rounded to whole units for the compare.
                Assert.Equal("50", decimal.Parse(Text(bill, "NoCloseMoney")).ToString("0"));
                // A settlement brings money in, so RPB1 grows by its 30 share.
                Assert.Equal(b1 + 30, RpBillTests.BankBalance("RPB1"));
                // a typed amount goes to the first account
                Ui.Run(() => Ui.Click(bill.FindControl("DueButton")), m => { CommonFunction.FindControl(m, "CloseMoney").Controls[0].Text = "60"; Ui.Click(((FrmQueryConditionInput)m).OkButton); },
                       Ui.Message(messages));
                // Closing also asks a question, which is answered No; the bill is still closed, as
                // IsClose shows.
                Ui.Run(() => Ui.Click(bill.FindControl("CloseButton")), Ui.Message(messages, DialogResult.No));
                // The first collected message is the one raised by the 60 settlement.
                Assert.Contains("结算金额不能大于未结算金额", messages[0]);
                Assert.True(((InputCheckBox)bill.FindControl("IsClose")).Checked);
            }
            // Posting a sell-out document makes a receivable linked by InOutMainID, which is
            // looked up next.
            int sold = RpPostingTests.Post("SellOut", "103001", "OutQuantity", "K1", KfBillTests.BillDate, "OutReProfitRate", 0.5m, "RPB1", 10);
            using (Rp_DueFromBill bill = new Rp_DueFromBill())
            {
                bill.QueryCondition = Key("NeedBillID", (int)Service.Sql("SELECT NeedBillID FROM Rp_NeedBill WHERE InOutMainID = " + sold).Rows[0][0]);
                bill.OperationState = FrmBase.OperationStateType.Browse;
                bill.Show();
                // From a posted receivable, DscButton opens its source document, whose code and
                // quantity of 10 are checked.
                Ui.Run(() => Ui.Click(bill.FindControl("DscButton")), t =>
                {
                    Assert.Equal(Service.Sql("SELECT InOutCode FROM Gy_InOutMain WHERE InOutMainID = " + sold).Rows[0][0], Text(t, "InOutCode"));
                    Assert.Equal(10m, Cell(Grid(t), "OutQuantity"));
                    t.Close();
                });
            }
        }

        [Fact]
        public void TheReceivableReportsShowTheBillGroupedAsAskedAndDrillIntoIt()
        {
            int id = Receivable("RFC", 80);
            // Period 6 to 6 with partner RFC limits the reports to the receivable just made.
            string[] june = { "PeriodStart", "6", "PeriodEnd", "6", "BaccCode", "RFC" };
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Rp_GPSumInfoList sum = Open<Rp_GPSumInfoList>(main, "Rp0301", Condition(june));
                Assert.Equal(80m, Cell(sum.gridQuery1, "EndMoney"));
                // RadCheck 1 groups by category, so the partner name column is hidden and the
                // category column shown.
                Rp_GPCollectInfoList collect = Open<Rp_GPCollectInfoList>(main, "Rp0302", Condition(june.Concat(new[] { "RadCheck", "1" }).ToArray()));
                Assert.Equal(new object[] { false, true, 80m }, new object[] { collect.gridQuery1.Cols["BaccName"].Visible, collect.gridQuery1.Cols["GPSortName"].Visible, Cell(collect.gridQuery1, "EndMoney") });
                // Querying again with the June inputs alone groups by partner, which swaps the two
                // columns' visibility.
                Ui.Run(() => Ui.Click(collect.toolBarBase, "QueryButton"), Condition(june));
                Assert.Equal(new object[] { true, false, "RFC" }, new object[] { collect.gridQuery1.Cols["BaccName"].Visible, collect.gridQuery1.Cols["GPSortName"].Visible, collect.gridQuery1[collect.gridQuery1.Rows.Fixed, "BaccCode"] });
                // The bill code is read from the database, so the drill can be checked against the
                // form's own field.
                string code = Service.Run("Rp_DueFrom_QueryOne", Key("NeedBillID", id)).Tables["BillMainDataTable"].Rows[0]["NeedBillCode"].ToString();
                Drill(Detail(main, collect).gridQuery1, id, Shows("NeedBillCode", code));
            }
        }

        [Fact]
        public void TheCategoryStatisticsShowAPartnersBillsPerCategoryAndDrillIntoThem()
        {
            int id = Receivable("RFT", 60);
            // Two receivables of one partner and category, 60 + 15, sum to 75.
            Receivable("RFT", 15);
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Rp_GPTypeStatInfoList type = Open<Rp_GPTypeStatInfoList>(main, "Rp0303", Condition("PeriodStart", "6", "PeriodEnd", "6", "BaccCode", "RFT"));
                // Category columns are named after the category code, here RPG1 inside GRPG1…, so
                // one row holds each category's amounts.
                Assert.Equal(new object[] { "RFT", 75m, 75m }, new object[] { type.gridQuery1[type.gridQuery1.Rows.Fixed, "BaccCode"],
                    Cell(type.gridQuery1, "GRPG1ARNeedMoney"), Cell(type.gridQuery1, "GRPG1EndMoney") });
                Rp_GPDetailInfoList detail = Detail(main, type);
                // The detail lists each bill of the partner on its own line.
                Assert.Equal(new[] { "RFT 60", "RFT 15" }, Lines(detail.gridQuery1, "BaccCode", "ARNeedMoney"));
                string code = Service.Run("Rp_DueFrom_QueryOne", Key("NeedBillID", id)).Tables["BillMainDataTable"].Rows[0]["NeedBillCode"].ToString();
                Drill(detail.gridQuery1, id, Shows("NeedBillCode", code));
            }
        }

        [Fact]
        public void TheFundJournalShowsABanksMoneyBillsAndOpensThem()
        {
            Service.Sql("INSERT IGNORE INTO Gy_Bank (BankCode, BankName, BankAccount) VALUES ('RFB', '流水银行', '009')");
            // Joined with a partner code and split on commas, this gives name/value pairs with
            // empty person and link codes and BaccCode last.
            string partner = "GPSortCode,RPG1,PersonCode,,InOutMainID,,NeedBillID,,BaccCode,";
            // the bills and the code field of each: a gathering and a payment, a day charge, and a transfer out of the bank
            DataSet[] bills = { Service.Run("Rp_Gathering_Insert", RpBillTests.Main((partner + "RPC1").Split(',')), RpBillTests.Banks("RFB", 30)),
                Service.Run("Rp_DayCharge_Insert", RpBillTests.Main("ChargeSortCode", "RPF1", "PersonCode", "RPP1"), RpBillTests.Banks("RFB", 25)),
                Service.Run("Rp_Payment_Insert", RpBillTests.Main((partner + "RPS1").Split(',')), RpBillTests.Banks("RFB", 8)),
                Service.Run("Rp_BackTrade_Insert", RpBillTests.Main("PersonCode", "RPP1", "InBankCode", "RPB2", "OutBankCode", "RFB", "TradeMoney", "5")) };
            // Each entry names the field on the matching bill's form that shows its code, in the
            // same order as bills.
            string[] codes = { "CloseBillCode", "DayChargeBillCode", "CloseBillCode", "BackTradeCode" };
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                GridQuery journal = Open<Rp_BackrollDetailInfoList>(main, "Rp0304",
                    Condition("BeginBillDate", "2026-01-01", "EndBillDate", "2026-12-31", "BankCode", "RFB")).gridQuery1;
                // The gathering brings 30 into RFB, and the day charge 25, payment 8 and transfer
                // 5 take money out of it.
                Assert.Equal(new[] { "RFB 30 0", "RFB 0 25", "RFB 0 8", "RFB 0 5" }, Lines(journal, "BankCode", "InFundMoney", "OutFundMoney"));
                // Each journal row is drilled by its bill id, and the opened form must show that
                // bill's code.
                for (int i = 0; i < bills.Length; i++)
                    Drill(journal, bills[i].Tables["BillIdCode"].Rows[0]["BillId"], Shows(codes[i], bills[i].Tables["BillIdCode"].Rows[0]["BillCode"]));
            }
        }

        [Fact]
        public void TheDayChargeReportSumsPerCategoryOrPerPersonAndCategory()
        {
            // Two categories and two persons give distinct groups for the two ways of summing.
            Service.Sql("INSERT IGNORE INTO Gy_ChargeSort (ChargeSortCode, ChargeSortName) VALUES ('RFF1', '房租'), ('RFF2', '水电');"
                + "INSERT IGNORE INTO Gy_Person (PersonCode, PersonName) VALUES ('RFP1', '李四'), ('RFP2', '王五')");
            // Charges RFF1 10 and 20 and RFF2 40, all in August, so the month's conditions catch
            // only these.
            foreach (string[] charge in new[] { new[] { "RFF1", "RFP1", "10" }, new[] { "RFF1", "RFP2", "20" }, new[] { "RFF2", "RFP1", "40" } })
                Service.Run("Rp_DayCharge_Insert", RpBillTests.Main("BillDate", "2026/8/5 0:00:00", "Period", "8", "ChargeSortCode", charge[0], "PersonCode", charge[1]),
                    RpBillTests.Banks("RPB1", charge[2]));
            string[] august = { "BeginBillDate", "2026-08-01", "EndBillDate", "2026-08-31" };
            string[] columns = { "PersonCode", "ChargeSortCode", "ChargeMoney" };
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Rp_DayChargeCollectInfoList report = Open<Rp_DayChargeCollectInfoList>(main, "Rp0305", Condition(august));
                // By category the person column is hidden: RFF1 is 10 + 20 = 30, RFF2 is 40, and
                // the total is 70.
                Assert.Equal(new[] { "- RFF1 30", "- RFF2 40", "- 合计 70" }, Lines(report.gridQuery1, columns));
                Ui.Run(() => Ui.Click(report.toolBarBase, "QueryButton"), Condition(august.Concat(new[] { "StatType", "1" }).ToArray()));
                // StatType 1 groups by person and then category; the total row has no category,
                // hence the two spaces.
                Assert.Equal(new[] { "RFP1 RFF1 10", "RFP1 RFF2 40", "RFP2 RFF1 20", "合计  70" }, Lines(report.gridQuery1, columns));
            }
        }

        [Fact]
        public void ThePurchaseRebateReportSumsThePostedPurchasesLessReturns()
        {
            // Two purchases and one return are posted in September with rebate rate 0.5.
            foreach (string entity in new[] { "StockIn", "StockIn", "StockExit" })
                RpPostingTests.Post(entity, entity == "StockIn" ? "102001" : "102101", "InQuantity", "K1", "2026/9/15 0:00:00", "InReProfitRate", 0.5m);
            string[] september = { "BeginBillDate", "2026-09-01", "EndBillDate", "2026-09-30" };
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Rp_StockReProfitStatInfoList report = Open<Rp_StockReProfitStatInfoList>(main, "Rp0306", Condition(september));
                // The purchases less the return come to one material line and its total of 10
                // units, 30 and a rebate of 5; empty model and colour cells leave runs of spaces.
                Assert.Equal(new[] { "KS KM1 毛线   10 30 5", "合计     10 30 5" },
                    Lines(report.gridQuery1, "BaccCode", "MaterialCode", "MaterialName", "ModelName", "ColorName", "InQuantity", "InMoney", "InReProfit"));
                // IsBacc 0 hides the partner, and IsMaterialSort 1 sums by material sort, hiding
                // the material column.
                Ui.Run(() => Ui.Click(report.toolBarBase, "QueryButton"), Condition(september.Concat(new[] { "IsBacc", "0", "IsMaterialSort", "1" }).ToArray()));
                Assert.Equal(new[] { "- -  30", "- - 合计 30" }, Lines(report.gridQuery1, "BaccCode", "MaterialCode", "MaterialSortCode", "InMoney"));
            }
        }
    }
}
