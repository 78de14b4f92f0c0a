/*
 * Drives the stock module's forms through the main window as a user would. Each test opens a form
 * from its menu entry, types into grid cells and input boxes, presses toolbar buttons and checks
 * either the database or what the forms show. xUnit creates a fresh instance for each test, so
 * each test gets its own main window, shown in the constructor and disposed afterwards. A static
 * constructor starts the program once, seeds the form warehouses and books the report data in FR:
 * a checked other-in of 10 and a checked sale of 4. Helpers find menu items, controls and grid
 * rows by name, pump window messages until a report fills, and read cells as numbers or formatted
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTab;
using VelveDex.Client.Kf;
using VelveDex.Win.Common;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// The Kf forms driven from the main window's menu, on warehouses F1-F4, FB, FS, FC and stock item KM1 of KfBillTests;
    /// the reports on warehouse FR: KM1 10 in (other receipt, 20) on 2026-02-03, 4 sold (cost 8) on 2026-02-05
    /// </summary>
    public class KfFormTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, so no form state carries from one test to the next.
        /// </summary>
        readonly FrmMain main = new FrmMain();

        static KfFormTests()
        {
            // Runs before the first instance, so the program is started and FR's bills exist
            // before any main window is shown.
            VelveDex.Program.Start();
            StaticVariable.OperationUserCode = "Admin";
            Service.Sql("INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('F1','表一库'),('F2','表二库'),('F3','表三库'),"
                          + "('F4','表四库'),('FB','表期初库'),('FS','表建账库'),('FC','表结账库'),('FR','表报表库'),('FE','表修改库')");
            // The id is kept so the ledger test can look up the bill's code; the sale of 4 below
            // leaves FR with 6 worth 12, which the report figures expect.
            OtherIn = KfBillTests.InOutBill("OtherIn", "FR", "104002", "InQuantity", 10, "2026/2/3 0:00:00");
            Service.Run("Kf_OtherIn_Check", KfBillTests.Key("InOutMainID", OtherIn, true));
            Service.Run("Kf_SellOut_Check", KfBillTests.Key("InOutMainID", KfBillTests.InOutBill("SellOut", "FR", "103001", "OutQuantity", 4, "2026/2/5 0:00:00"), true));
        }

        static readonly int OtherIn;
        /// <summary>
        /// Conditions in the Name=Value,... form that Report parses.
        /// </summary>
        const string Periods = "KjYearBegin=2026,PeriodBegin=2,KjYearEnd=2026,PeriodEnd=2", Days = "StartDate=2026-02-01,EndDate=2026-02-28";

        public KfFormTests()
        {
            // The user is a static value shared by all tests, so it is set again for each one.
            StaticVariable.OperationUserCode = "Admin";
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
        }

        T Open<T>(string entrance) where T : Form
        {
            // Searches three levels down (menu bar, submenu, item) for the entrance name and
            // clicks it; Single fails the test if the name is missing or repeated. The last MDI
            // child of the requested type is taken as the opened form.
            main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(c => c.DropDownItems.OfType<ToolStripMenuItem>())
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(e => e.Name == entrance).PerformClick();
            return main.MdiChildren.OfType<T>().Last();
        }

        static GridInput Grid(FrmBase form, string name)
        {
            return (GridInput)form.FindControl(name);
        }


        static decimal Number(GridInput grid, int row, string column)
        {
            // Convert.ToDecimal reads a null cell as 0 and throws on text that is not a number.
            return Convert.ToDecimal(grid[row, column]);
        }

        /// <summary>
        /// Types the text into an input box and leaves it
        /// </summary>
        static void Enter(FrmBase form, string name, string text)
        {
            // The named control must hold exactly one TextBox.
            TextBox box = form.FindControl(name).Controls.OfType<TextBox>().Single();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            // OnEnter and OnLeave are protected, so reflection calls them around setting the text;
            // the box's enter and leave handlers then run as if the user had focused, typed and
            // left, with no real focus needed.
            typeof(TextBox).GetMethod("OnEnter", flags).Invoke(box, new object[] { EventArgs.Empty });
            box.Text = text;
            typeof(TextBox).GetMethod("OnLeave", flags).Invoke(box, new object[] { EventArgs.Empty });
        }

        static decimal Stock(string wareHouse)
        {
            return Convert.ToDecimal(Service.Sql("SELECT IFNULL(SUM(NowQuantity),0) FROM Kf_NowQuantity WHERE WareHouseCode='" + wareHouse + "' AND MatInCode='KM1'").Rows[0][0]);
        }

        /// <summary>
        /// The current quantity of KM1 that the transfer's pick view shows for the warehouse
        /// </summary>
        static decimal Seen(string wareHouse)
        {
            // Opens its own pick dialog for the warehouse, queries it and reads KM1's NowQuantity;
            // using disposes the dialog afterwards.
            using (Kf_MoveBillDsc dsc = new Kf_MoveBillDsc())
            {
                dsc.WareHouseCode = wareHouse;
                dsc.Show();
                Ui.Click(dsc.QueryButton);
                GridInput grid = Grid(dsc, "DscGrid");
                return Number(grid, Row(grid, "MatInCode", "KM1"), "NowQuantity");
            }
        }

        /// <summary>
        /// Ticks the warehouse in the grid of a close form, presses the button and returns the message it shows
        /// </summary>
        static string Close(FrmQueryConditionInput form, string gridName, string wareHouse, XPButton button)
        {
            GridInput grid = Grid(form, gridName);
            // Ticks the warehouse's row in the named grid.
            grid[Row(grid, "WareHouseCode", wareHouse), "Select"] = true;
            List<string> messages = new List<string>();
            Ui.Run(() => Ui.Click(button), Ui.Message(messages));
            // The press must have produced exactly one message, or Single fails the test.
            return messages.Single();
        }

        static bool Lists(FrmQueryConditionInput form, string gridName, string wareHouse)
        {
            GridInput grid = Grid(form, gridName);
            // Scans only the data rows below the fixed header rows; a null cell reads as empty
            // text and never matches.
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Any(r => (grid[r, "WareHouseCode"] ?? "").ToString() == wareHouse);
        }

        static void Pump(Func<bool> done)
        {
            // Processes window messages every 10 ms until done returns true or 20 seconds pass. It
            // returns either way, so an unfilled report shows up in the caller's assertions.
            for (DateTime end = DateTime.Now.AddSeconds(20); !done() && DateTime.Now < end; Thread.Sleep(10)) Application.DoEvents();
        }

        /// <summary>
        /// Opens a report from its entrance: its condition dialog comes up by itself, gets the conditions ("Name=Value,…")
        /// and warehouse FR ticked, and the report fills
        /// </summary>
        FrmList Report(string entrance, string conditions)
        {
            FrmList list = null;
            // Opening and pumping until the report grid has a data row happen in the first lambda;
            // the second fills the condition dialog.
            Ui.Run(() => { list = Open<FrmList>(entrance); Pump(() => list.gridQuery1.Rows.Count > list.gridQuery1.Rows.Fixed); }, f =>
            {
                FrmQueryConditionInput qc = (FrmQueryConditionInput)f;
                // A pair such as IsBacc=1 ticks a check box (any value other than "1" unticks it),
                // while other controls get the value as Text. A value may contain neither ',' nor
                // '='.
                foreach (string[] pair in conditions.Split(',').Select(c => c.Split('=')))
                    if (qc.FindControl(pair[0]) is InputCheckBox) ((InputCheckBox)qc.FindControl(pair[0])).Checked = pair[1] == "1";
                    else qc.FindControl(pair[0]).Text = pair[1];
                GridInput wareHouses = qc.FindControl("Grid") as GridInput;
                // Dialogs without a Grid control skip the warehouse tick.
                if (wareHouses != null) wareHouses[Row(wareHouses, "WareHouseCode", "FR"), "Select"] = true;
                Ui.Click(qc.OkButton);
            });
            return list;
        }

        static string[] Figures(C1.Win.C1FlexGrid.C1FlexGrid grid, string columns)
        {
            // Each data row becomes the named cells joined by spaces. Decimals use "0.##", so
            // 12.0000 reads "12" and 2.5 reads "2.5", and nulls become empty text, so an empty
            // cell leaves a double space, as in the expected total row with no price.
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Select(r => string.Join(" ", columns.Split(',').Select(c =>
                grid[r, c] is decimal ? ((decimal)grid[r, c]).ToString("0.##") : (grid[r, c] ?? "").ToString()))).ToArray();
        }

        /// <summary>
        /// Moves to the report's row of the bill and opens it as the given action does; returns its number and lines
        /// </summary>
        static string OpenBill(FrmList list, Action open)
        {
            // 1040 is the bill code of the other-in type in KfBillTests' seed, so this selects
            // FR's other-in bill.
            list.gridQuery1.Row = Row(list.gridQuery1, "BillCode", "1040");
            string bill = null;
            Ui.Run(open, f =>
            {
                Kf_TempBill temp = (Kf_TempBill)f;
                // Reads the bill code and its lines as "item quantity price money", joined with
                // '|', then closes the form.
                bill = temp.FindControl("InOutCode").Text + " " + string.Join("|", Figures(Grid(temp, "BillGrid"), "MaterialCode,InQuantity,FactPrice,InMoney"));
                temp.Close();
            });
            return bill;
        }

        static int Row(C1.Win.C1FlexGrid.C1FlexGrid grid, string column, string value)
        {
            // First throws when no row holds the value, failing the test.
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).First(r => (grid[r, column] ?? "").ToString() == value);
        }

        [Fact]
        public void OpeningStockEnteredSavedCheckedAndSummarisedAndThenNotChanged()
        {
            Kf_BeginBill bill = SavedOpeningBill("FB", "7");
            // 7 at price 2 gives money 14.
            Assert.Equal(14m, Number(Grid(bill, "BillGrid"), Grid(bill, "BillGrid").Rows.Fixed, "InMoney"));
            Assert.StartsWith("QC", bill.FindControl("InOutCode").Text);
            Ui.Click(bill.toolBarBase, "CheckButton");
            Assert.Equal("Admin", bill.FindControl("Checker").Text);
            Assert.Equal(7m, Stock("FB"));

            List<string> figures = new List<string>();
            // Each collect button opens a summary form whose first data row gives the item and
            // quantity, with money only where the grid has an InMoney column; only the third view
            // has one.
            foreach (string button in new[] { "Collect1Button", "Collect2Button", "Collect3Button" })
                Ui.Run(() => Ui.Click(bill.FindControl(button)), f =>
                {
                    GridInput collect = Grid((FrmBase)f, "CollectGrid");
                    figures.Add(collect[collect.Rows.Fixed, "MaterialCode"] + " " + Number(collect, collect.Rows.Fixed, "InQuantity")
                              + (collect.Cols.Contains("InMoney") ? " " + Number(collect, collect.Rows.Fixed, "InMoney") : ""));
                    f.Close();
                });
            // Decimal text keeps its scale, so 7.0000 is trimmed before comparing.
            Assert.Equal(new[] { "KM1 7", "KM1 7", "KM1 7 14" }, figures.Select(f => f.Replace(".0000", "")));

            List<string> messages = new List<string>();
            // Update on a checked bill must show exactly the expected message and leave the form
            // browsing.
            Ui.Run(() => Ui.Click(bill.toolBarBase, "UpdateButton"), Ui.Message(messages));
            Assert.Equal(new[] { "当前单据已审核,不能修改！" }, messages);
            Assert.Equal(StaticVariable.OperationState.Browse, bill.OperationState);
        }

        /// <summary>
        /// An opening bill of the warehouse entered from the menu, a line of KM1 at price 2 per quantity, and saved
        /// </summary>
        Kf_BeginBill SavedOpeningBill(string wareHouse, params string[] quantities)
        {
            Kf_BeginBill bill = Open<Kf_BeginBill>("Kf0101");
            bill.FindControl("WareHouseCode").Text = wareHouse;
            GridInput grid = Grid(bill, "BillGrid");
            // One grid row per quantity, starting at the first data row, each KM1 at price 2.
            for (int row = grid.Rows.Fixed; row < grid.Rows.Fixed + quantities.Length; row++)
            {
                Ui.Type(grid, row, "MatInCode", "KM1");
                Ui.Type(grid, row, "MaterialCode", "KM1");
                Ui.Type(grid, row, "InQuantity", quantities[row - grid.Rows.Fixed]);
                Ui.Type(grid, row, "FactPrice", "2");
            }
            Ui.Click(bill.toolBarBase, "SaveButton");
            return bill;
        }

        [Fact]
        public void AnOpeningBillWithTwoLinesIsChangedAndSavedAgain()
        {
            Kf_BeginBill bill = SavedOpeningBill("FE", "7", "7");
            Ui.Click(bill.toolBarBase, "UpdateButton");
            // Two saved lines of 7; the second becomes 3, so the saved lines sum to 10.
            Ui.Type(Grid(bill, "BillGrid"), Grid(bill, "BillGrid").Rows.Fixed + 1, "InQuantity", "3");
            Ui.Run(() => Ui.Click(bill.toolBarBase, "SaveButton"));
            Assert.Equal(10m, Service.Sql("SELECT SUM(InQuantity) FROM Gy_InOutSub WHERE InOutMainID = " + bill.FindControl("InOutMainID").Text).Rows[0][0]);
        }

        [Fact]
        public void AnOpeningBillOpenedFromTheMenuPagesToABillSavedInAnotherWindow()
        {
            string saved = SavedOpeningBill("FE", "5").FindControl("InOutCode").Text;
            Kf_BeginBill bill = Open<Kf_BeginBill>("Kf0101");
            // After these two buttons the newly opened form must show the bill just saved in the
            // other window, with its quantity of 5.
            Ui.Click(bill.toolBarBase, "QuitButton");
            Ui.Click(bill.toolBarBase, "EndRowButton");
            Assert.Equal(saved, bill.FindControl("InOutCode").Text);
            Assert.Equal(5m, Number(Grid(bill, "BillGrid"), Grid(bill, "BillGrid").Rows.Fixed, "InQuantity"));
        }

        [Fact]
        public void TransferWithGoodsPickedFromTheIssuingWarehouse()
        {
            KfBillTests.StockIn("F1", 30);
            Kf_MoveBill bill = Open<Kf_MoveBill>("Kf0102");
            bill.FindControl("WareHouseOutCode").Text = "F1";
            bill.FindControl("WareHouseInCode").Text = "F2";
            Ui.Run(() => Ui.Click(bill.FindControl("FindMatButton")), f =>
            {
                Kf_MoveBillDsc dsc = (Kf_MoveBillDsc)f;
                // The pick dialog comes up with the issuing warehouse already taken from the bill.
                Assert.Equal("F1", dsc.FindControl("WareHouseCode").Text);
                Ui.Click(dsc.QueryButton);
                GridInput picks = Grid(dsc, "DscGrid");
                picks[Row(picks, "MatInCode", "KM1"), "Select"] = true;
                Ui.Click(dsc.OkButton);
            });
            GridInput grid = Grid(bill, "BillGrid");
            int row = Row(grid, "MatInCode", "KM1");
            // The picked line shows F1's stock on hand before the 25 is moved.
            Assert.Equal(30m, Number(grid, row, "NowQuantity"));
            Ui.Type(grid, row, "Quantity", "25");
            Ui.Click(bill.toolBarBase, "SaveButton");
            Ui.Click(bill.toolBarBase, "CheckButton");
            Assert.Equal("Admin", bill.FindControl("Checker").Text);
            // After the check the pick view shows 5 left in F1 and 25 in F2.
            Assert.Equal(5m, Seen("F1"));
            Assert.Equal(25m, Seen("F2"));
        }

        [Fact]
        public void StocktakingFromTheListRefreshesTheBookQuantityAndBooksTheDifferenceOnCheck()
        {
            KfBillTests.StockIn("F3", 20);
            KfBillTests.StockIn("F4", 8);
            Kf_InventoryList list = Open<Kf_InventoryList>("Kf0103");
            List<string> messages = new List<string>();
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), f =>
            {
                Kf_InventoryBill bill = (Kf_InventoryBill)f;
                // Enter runs the box's handlers, which a plain Text assignment would skip.
                Enter(bill, "WareHouseCode", "F3");
                GridInput grid = Grid(bill, "BillGrid");
                Ui.Run(() => Ui.Click(bill.FindControl("FindMatButton")), d =>
                {
                    Kf_InventoryBillDsc dsc = (Kf_InventoryBillDsc)d;
                    Ui.Click(dsc.QueryButton);
                    GridInput picks = Grid(dsc, "DscGrid");
                    picks[Row(picks, "MatInCode", "KM1"), "Select"] = true;
                    Ui.Click(dsc.OkButton);
                });
                int row = Row(grid, "MatInCode", "KM1");
                Assert.Equal(20m, Number(grid, row, "AccQuantity"));
                // 改盘点仓库: 确认后刷新账面数量
                Ui.Run(() => Enter(bill, "WareHouseCode", "F4"), Ui.Message(messages));
                Assert.Equal(8m, Number(grid, row, "AccQuantity"));
                Ui.Type(grid, row, "InveQuantity", "6");
                // A count of 6 against a book quantity of 8 gives -2.
                Assert.Equal(-2m, Number(grid, row, "DiffQuantity"));
                Ui.Click(bill.toolBarBase, "SaveButton");
                Ui.Click(bill.toolBarBase, "CheckButton");
                // Only F4 moves on the check; F3 keeps its 20, and unchecking puts F4 back to 8.
                Assert.Equal(6m, Stock("F4"));
                Assert.Equal(20m, Stock("F3"));
                Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                Assert.Equal(8m, Stock("F4"));
                bill.Close();
            });
            Assert.Equal(new[] { "是否需要保存现有数据并刷新数量？" }, messages);

            // The list query with the dialog's default conditions must return F4's line with its
            // difference of -2.
            Ui.Run(() => Ui.Click(list.toolBarBase, "QueryButton"), f => Ui.Click(((Kf_InventoryQc)f).OkButton));
            Assert.Contains(list.QueryReturnTable.Rows.Cast<DataRow>(), r => r["WareHouseCode"].ToString() == "F4" && (decimal)r["DiffQuantity"] == -2);
        }

        [Fact]
        public void OpeningBalancesClosedAndReopened()
        {
            Kf_StartCheck form = Open<Kf_StartCheck>("Kf0201");
            Assert.Equal("结帐完毕！", Close(form, "DisposeWareHouseNo", "FS", form.OkButton));
            Assert.True(Lists(form, "DisposeWareHouseYes", "FS"));
            ((XtraTabControl)form.FindControl("Dispose_Tab")).SelectedIndex = 1;
            Assert.True(form.DefaultButton.Visible);
            Assert.Equal("恢复结帐完毕！", Close(form, "DisposeWareHouseYes", "FS", form.DefaultButton));
            Assert.True(Lists(form, "DisposeWareHouseNo", "FS"));
        }

        [Fact]
        public void MonthClosedForOneWarehouseWithTheProgressWindowThenReopened()
        {
            KfBillTests.StockIn("FC", 9);
            Kf_EndCheck form = Open<Kf_EndCheck>("Kf0202");
            Assert.Equal("2026.01", form.FindControl("KjYearPeriod").Text);
            // Closing FC must write a month balance equal to the 9 booked, and FC moves to the
            // closed list.
            Assert.Equal("结帐完毕！", Close(form, "DisposeWareHouseNo", "FC", form.OkButton));
            Assert.Equal(9m, Service.Sql("SELECT SUM(EndQuantity) FROM Kf_MonthBalance WHERE KjYear=2026 AND Period=1 AND WareHouseCode='FC'").Rows[0][0]);
            Assert.True(Lists(form, "DisposeWareHouseYes", "FC"));
            ((XtraTabControl)form.FindControl("Dispose_Tab")).SelectedIndex = 1;
            // Reopening from the second tab removes every month balance of FC.
            Assert.Equal("恢复结帐完毕！", Close(form, "DisposeWareHouseYes", "FC", form.DefaultButton));
            Assert.Equal(0L, Service.Sql("SELECT COUNT(*) FROM Kf_MonthBalance WHERE WareHouseCode='FC'").Rows[0][0]);
        }

        /// <summary>
        /// Figures follow from FR's two bills: 10 in at 2 is 20, 4 out at cost 2 is 8, leaving 6
        /// worth 12. Expected rows are separated by '|'.
        /// </summary>
        [Theory]
        [InlineData("Kf0301", "QueryDate=2026-02-28,WareHouseCode=FR", "MaterialCode,NowQuantity,NowMoney", "KM1 6 12|合计 6 12")]
        [InlineData("Kf0302", Periods, "Period,MaterialCode,StartQuantity,InQuantity,OutQuantity,EndQuantity", "2 KM1 0 10 4 6")]
        [InlineData("Kf0303", Periods, "Period,MaterialCode,InMoney,OutMoney,EndPrice,EndMoney,EndReProfit", "2 KM1 20 8 2 12 0")]
        [InlineData("Kf0304", Periods, "BillCode,InQuantity,OutQuantity,EndQuantity,EndMoney", "1040 10 0 10 20|1030 0 4 6 12")]
        [InlineData("Kf0305", Days, "T104002Quantity,T103001Quantity,EndQuantity", "10 4 6")]
        [InlineData("Kf0306", Days, "T104002Money,T103001Money,EndMoney", "20 8 12")]
        [InlineData("Kf0307", Days + ",IsBacc=1", "BaccCode,OutQuantity,FactPrice,OutMoney", "KS 4 2 8|合计 4  8")]
        [InlineData("Kf0308", "KjYearBegin=2026,PeriodBegin=2", "BillCode,InQuantity,OutQuantity,EndQuantity", "   0|1040 10 0 10|1030 0 4 6")]
        public void ReportWithItsConditionShowsTheFiguresOfTheBills(string entrance, string conditions, string columns, string figures)
        {
            Assert.Equal(figures.Split('|'), Figures(Report(entrance, conditions).gridQuery1, columns));
        }

        [Fact]
        public void DetailLedgerAndStockCardOpenTheSourceBill()
        {
            // The expected text is the other-in bill's code followed by its line as OpenBill
            // formats it.
            string code = Service.Sql("SELECT InOutCode FROM Gy_InOutMain WHERE InOutMainID=" + OtherIn).Rows[0][0] + " KM1 10 2 20";
            FrmList ledger = Report("Kf0304", Periods);
            Assert.Equal(code, OpenBill(ledger, () => Ui.Click(ledger.toolBarBase, "BrowseButton")));
            FrmList card = Report("Kf0308", "KjYearBegin=2026,PeriodBegin=2");
            // Invokes the grid's protected OnDoubleClick, so the bill opens as it would on a
            // double click.
            Assert.Equal(code, OpenBill(card, () => typeof(Control).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(card.gridQuery1, new object[] { EventArgs.Empty })));
        }

        [Fact]
        public void PriceAndRebateColumnsHideWhenTheAccountParametersSaySo()
        {
            // The private static accInformation field is set to null after the parameters change
            // and again after they are restored, so that what it holds does not stand in for the
            // table's values.
            FieldInfo cache = typeof(StaticVariable).GetField("accInformation", BindingFlags.NonPublic | BindingFlags.Static);
            string parameters = "ItemCode IN ('Gy_PriceView','Gy_InReProfit','Gy_OutReProfit')";
            DataTable saved = Service.Sql("SELECT ItemCode, ItemValue FROM Gy_AccInformation WHERE " + parameters);
            // Sets the three parameters to '0'; the finally block writes each saved value back
            // even when an assertion fails.
            Service.Sql("UPDATE Gy_AccInformation SET ItemValue='0' WHERE " + parameters);
            cache.SetValue(null, null);
            try
            {
                FrmList quantities = Report("Kf0302", Periods), funds = Report("Kf0303", Periods);
                // With the parameters at '0', the price and money columns hide in the quantity
                // report and the rebate columns hide in the money report, while EndQuantity and
                // InMoney stay visible.
                Assert.Equal(new[] { false, false, true }, new[] { "InPrice", "EndMoney", "EndQuantity" }.Select(c => quantities.gridQuery1.Cols[c].Visible));
                Assert.Equal(new[] { false, false, true }, new[] { "InReProfit", "OutReProfit", "InMoney" }.Select(c => funds.gridQuery1.Cols[c].Visible));
            }
            finally
            {
                foreach (DataRow row in saved.Rows) Service.Sql("UPDATE Gy_AccInformation SET ItemValue='" + row[1] + "' WHERE ItemCode='" + row[0] + "'");
                cache.SetValue(null, null);
            }
        }
    }
}
