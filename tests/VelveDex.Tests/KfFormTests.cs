using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
    /// The Kf forms driven from the main window's menu, on warehouses F1-F4, FB, FS, FC and stock item KM1 of KfBillTests
    /// </summary>
    public class KfFormTests : IDisposable
    {
        readonly FrmMain main = new FrmMain();

        static KfFormTests()
        {
            VelveDex.Program.Start();
            KfBillTests.Sql("INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('F1','表一库'),('F2','表二库'),('F3','表三库'),"
                          + "('F4','表四库'),('FB','表期初库'),('FS','表建账库'),('FC','表结账库')");
        }

        public KfFormTests()
        {
            StaticVariable.OperationUserCode = "Admin";
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
        }

        T Open<T>(string entrance) where T : Form
        {
            main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(c => c.DropDownItems.Cast<ToolStripMenuItem>())
                .SelectMany(m => m.DropDownItems.Cast<ToolStripMenuItem>()).Single(e => e.Name == entrance).PerformClick();
            return main.MdiChildren.OfType<T>().Last();
        }

        static GridInput Grid(FrmBase form, string name)
        {
            return (GridInput)form.FindControl(name);
        }

        static int Row(GridInput grid, string column, string value)
        {
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).First(r => (grid[r, column] ?? "").ToString() == value);
        }

        static decimal Number(GridInput grid, int row, string column)
        {
            return Convert.ToDecimal(grid[row, column]);
        }

        /// <summary>
        /// Types the text into an input box and leaves it
        /// </summary>
        static void Enter(FrmBase form, string name, string text)
        {
            TextBox box = form.FindControl(name).Controls.OfType<TextBox>().Single();
            BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
            typeof(TextBox).GetMethod("OnEnter", flags).Invoke(box, new object[] { EventArgs.Empty });
            box.Text = text;
            typeof(TextBox).GetMethod("OnLeave", flags).Invoke(box, new object[] { EventArgs.Empty });
        }

        static decimal Stock(string wareHouse)
        {
            return Convert.ToDecimal(KfBillTests.Sql("SELECT IFNULL(SUM(NowQuantity),0) FROM Kf_NowQuantity WHERE WareHouseCode='" + wareHouse + "' AND MatInCode='KM1'").Rows[0][0]);
        }

        /// <summary>
        /// The current quantity of KM1 that the transfer's pick view shows for the warehouse
        /// </summary>
        static decimal Seen(string wareHouse)
        {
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
            grid[Row(grid, "WareHouseCode", wareHouse), "Select"] = true;
            List<string> messages = new List<string>();
            Ui.Run(() => Ui.Click(button), Ui.Message(messages));
            return messages.Single();
        }

        static bool Lists(FrmQueryConditionInput form, string gridName, string wareHouse)
        {
            GridInput grid = Grid(form, gridName);
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Any(r => (grid[r, "WareHouseCode"] ?? "").ToString() == wareHouse);
        }

        [Fact]
        public void OpeningStockEnteredSavedCheckedAndSummarisedAndThenNotChanged()
        {
            Kf_BeginBill bill = Open<Kf_BeginBill>("Kf0101");
            bill.FindControl("WareHouseCode").Text = "FB";
            GridInput grid = Grid(bill, "BillGrid");
            int row = grid.Rows.Fixed;
            Ui.Type(grid, row, "MatInCode", "KM1");
            Ui.Type(grid, row, "MaterialCode", "KM1");
            Ui.Type(grid, row, "InQuantity", "7");
            Ui.Type(grid, row, "FactPrice", "2");
            Assert.Equal(14m, Number(grid, row, "InMoney"));
            Ui.Click(bill.toolBarBase, "SaveButton");
            Assert.StartsWith("QC", bill.FindControl("InOutCode").Text);
            Ui.Click(bill.toolBarBase, "CheckButton");
            Assert.Equal("Admin", bill.FindControl("Checker").Text);
            Assert.Equal(7m, Stock("FB"));

            List<string> figures = new List<string>();
            foreach (string button in new[] { "Collect1Button", "Collect2Button", "Collect3Button" })
                Ui.Run(() => Ui.Click(bill.FindControl(button)), f =>
                {
                    GridInput collect = Grid((FrmBase)f, "CollectGrid");
                    figures.Add(collect[collect.Rows.Fixed, "MaterialCode"] + " " + Number(collect, collect.Rows.Fixed, "InQuantity")
                              + (collect.Cols.Contains("InMoney") ? " " + Number(collect, collect.Rows.Fixed, "InMoney") : ""));
                    f.Close();
                });
            Assert.Equal(new[] { "KM1 7", "KM1 7", "KM1 7 14" }, figures.Select(f => f.Replace(".0000", "")));

            List<string> messages = new List<string>();
            Ui.Run(() => Ui.Click(bill.toolBarBase, "UpdateButton"), Ui.Message(messages));
            Assert.Equal(new[] { "当前单据已审核,不能修改！" }, messages);
            Assert.Equal(StaticVariable.OperationState.Browse, bill.OperationState);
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
                Assert.Equal("F1", dsc.FindControl("WareHouseCode").Text);
                Ui.Click(dsc.QueryButton);
                GridInput picks = Grid(dsc, "DscGrid");
                picks[Row(picks, "MatInCode", "KM1"), "Select"] = true;
                Ui.Click(dsc.OkButton);
            });
            GridInput grid = Grid(bill, "BillGrid");
            int row = Row(grid, "MatInCode", "KM1");
            Assert.Equal(30m, Number(grid, row, "NowQuantity"));
            Ui.Type(grid, row, "Quantity", "25");
            Ui.Click(bill.toolBarBase, "SaveButton");
            Ui.Click(bill.toolBarBase, "CheckButton");
            Assert.Equal("Admin", bill.FindControl("Checker").Text);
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
                Assert.Equal(-2m, Number(grid, row, "DiffQuantity"));
                Ui.Click(bill.toolBarBase, "SaveButton");
                Ui.Click(bill.toolBarBase, "CheckButton");
                Assert.Equal(6m, Stock("F4"));
                Assert.Equal(20m, Stock("F3"));
                Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                Assert.Equal(8m, Stock("F4"));
                bill.Close();
            });
            Assert.Equal(new[] { "是否需要保存现有数据并刷新数量？" }, messages);

            Ui.Run(() => Ui.Click(list.toolBarBase, "QueryButton"), f => Ui.Click(((Kf_InventoryQc)f).OkButton));
            Assert.Contains(list.QueryReturnTable.Rows.Cast<System.Data.DataRow>(), r => r["WareHouseCode"].ToString() == "F4" && (decimal)r["DiffQuantity"] == -2);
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
            Assert.Equal("结帐完毕！", Close(form, "DisposeWareHouseNo", "FC", form.OkButton));
            Assert.Equal(9m, KfBillTests.Sql("SELECT SUM(EndQuantity) FROM Kf_MonthBalance WHERE KjYear=2026 AND Period=1 AND WareHouseCode='FC'").Rows[0][0]);
            Assert.True(Lists(form, "DisposeWareHouseYes", "FC"));
            ((XtraTabControl)form.FindControl("Dispose_Tab")).SelectedIndex = 1;
            Assert.Equal("恢复结帐完毕！", Close(form, "DisposeWareHouseYes", "FC", form.DefaultButton));
            Assert.Equal(0L, KfBillTests.Sql("SELECT COUNT(*) FROM Kf_MonthBalance WHERE WareHouseCode='FC'").Rows[0][0]);
        }
    }
}
