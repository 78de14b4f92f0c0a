/*
 * Drives the sales-order windows through their menus, toolbars and dialogs, and checks what each
 * step leaves in the grids and in the order list. The static constructor starts the program and
 * adds the colourless material FM1 once, before any test in the class runs. `Open` reaches a
 * window by its menu entry. The helper `Ui.Run` takes an action and then handlers, and the
 * handlers are written in the order in which that action's steps open their windows. `Pick` and
 * `CollectTotal` are two of those handlers, and `XsOrderTests.Insert` and `Line` put orders
 * straight onto the server for the shortage-analysis test.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using VelveDex.Client.Xs;
using VelveDex.Win.Common;
using VelveDex.Win.UserControl;
using Xunit;

namespace VelveDex.Tests
{
    public class XsFormTests
    {
        static XsFormTests()
        {
            // A static constructor runs once for the type, so the program start and the FM1 insert
            // happen once for all tests in this class.
            VelveDex.Program.Start();
            // a stock item without colours, picked by the order through its goods picker
            DataTable material = Service.Row("BaseSetDataTable", "MaterialCode", "FM1", "MaterialName", "货品FM1", "Model", "", "MaterialSortCode", "",
                "UnitCode", "", "UnitWeight", "0", "SafeQuantity", "0", "HighStorage", "0", "LowStorage", "0", "SellPrice", "2.5", "PurPrice", "2",
                "WareHouseCode", "", "StopFlag", "0");
            // `Service.Row` is given only the named columns, so the ten MDefineItem columns are
            // added afterwards and stay empty in the row.
            for (int i = 1; i <= 10; i++) material.Columns.Add("MDefineItem" + i);
            // This colour table has no rows, so FM1 is inserted without colours, and its line code
            // is the bare material code.
            DataTable colors = new DataTable("MaterialColor");
            foreach (string column in new[] { "MaterialCode", "ColorCode", "ColorName", "SafeQuantity", "HighStorage", "LowStorage", "StopFlag" }) colors.Columns.Add(column);
            Service.Run("Gy_Material_Insert", material, colors);
        }

        /// <summary>
        /// Counts data rows only, by taking the fixed header rows off the grid's row count; an
        /// empty grid gives 0.
        /// </summary>
        internal static int Rows(GridQuery grid)
        {
            return grid.Rows.Count - grid.Rows.Fixed;
        }

        /// <summary>
        /// Searches the menu two levels below each top menu item, and `Single` throws if no entry,
        /// or more than one entry, has this name.
        /// </summary>
        internal static T Open<T>(FrmMain main, string entrance) where T : Form
        {
            ToolStripMenuItem item = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(c => c.DropDownItems.OfType<ToolStripMenuItem>())
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(e => e.Name == entrance);
            item.PerformClick();
            // `Last` picks the window this click just opened, even when an earlier window of the
            // same type is still open.
            return main.MdiChildren.OfType<T>().Last();
        }

        [Fact]
        public void OrderIsEnteredCheckedClosedReopenedUncheckedAndDeletedFromTheList()
        {
            // Gathers the text of every message box that `Ui.Message` answers, so the end of the
            // test can check that only the delete confirmation appeared.
            List<string> messages = new List<string>();
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                // Menu entry Xs0101 opens the order list. Its Query button opens the condition
                // dialog, which the handler fills with customer fc1.
                Xs_OrderList list = Open<Xs_OrderList>(main, "Xs0101");
                Ui.Run(() => Ui.Click(list.toolBarBase, "QueryButton"), qc =>
                {
                    ((Xs_OrderQc)qc).FindControl("BaccCode").Text = "fc1";
                    Ui.Click(((Xs_OrderQc)qc).OkButton);
                });
                // Refreshes the list and returns its only row, or null when it has none.
                // `SingleOrDefault` throws if fc1 ever has more than one order line.
                Func<DataRow> listed = () =>
                {
                    Ui.Click(list.toolBarBase, "RefreshButton");
                    return list.QueryReturnTable.Rows.Cast<DataRow>().SingleOrDefault();
                };
                Assert.Null(listed());

                // The handlers after the bill handler follow the order in which the bill opens
                // windows: the goods picker, collect views 1 and 3, the shortage condition dialog,
                // and the delete confirmation, which is answered Yes.
                Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), form =>
                {
                    Xs_OrderBill bill = (Xs_OrderBill)form;
                    bill.FindControl("BaccCode").Text = "fc1";
                    Ui.Click(bill.FindControl("DscButton"));
                    GridInput grid = (GridInput)bill.FindControl("BillGrid");
                    Ui.Type(grid, 1, "Quantity", "4");
                    Ui.Type(grid, 1, "Price", "2.5");
                    // 4 × 2.5 gives a line money of 10, and the summary grid's row 0 shows the
                    // same 10 as the total of the one line.
                    Assert.Equal(10m, grid[1, "FMoney"]);
                    Assert.Equal(10m, grid.Sum_FlexGrid[0, "FMoney"]);
                    Ui.Click(bill.toolBarBase, "SaveButton");
                    Assert.Equal(StaticVariable.OperationState.Browse, bill.OperationState);
                    // Each `listed()` call refreshes the list again. The checker is compared as
                    // text because an unchecked order holds no checker, and `DBNull` turns into an
                    // empty string.
                    Assert.Equal(new object[] { bill.FindControl("OrderCode").Text, "FM1", 10m, "" },
                        new[] { listed()["OrderCode"], listed()["MaterialCode"], listed()["FMoney"], listed()["Checker"].ToString() });

                    Ui.Click(bill.FindControl("Collect1Button"));
                    Ui.Click(bill.FindControl("Collect3Button"));
                    // The shortage condition dialog ticks IncludeNoCheckBill, which this
                    // still-unchecked order needs. The loop keeps handling events for up to 20
                    // seconds until the query result arrives.
                    Xs_OrderAbsenceInfoList absence = Open<Xs_OrderAbsenceInfoList>(main, "Xs0102");
                    for (DateTime end = DateTime.Now.AddSeconds(20); absence.QueryReturnTable == null && DateTime.Now < end; ) Application.DoEvents();
                    Assert.StartsWith("订单开始:", absence.TitleBar.Controls["QueryCondition"].Text);
                    // The shortage for FM1 equals the whole ordered quantity of 4.
                    Assert.Equal(4m, absence.QueryReturnTable.Select("MaterialCode='FM1'").Single()["PurQuantity"]);
                    GridQuery orders = absence.Controls.Find("gridQueryOrder", true).Cast<GridQuery>().Single();
                    // The order grid lists exactly one order, and that order is the bill just
                    // saved.
                    Assert.Equal(new object[] { 1, bill.FindControl("OrderCode").Text }, new[] { Rows(orders), orders[orders.Rows.Fixed, "OrderCode"] });
                    absence.Close();

                    // From here each toolbar step is checked against the refreshed list: checking
                    // sets the checker, closing sets ClosedownFlag to 2, opening sets it back to
                    // 0, and abandoning the check clears the checker.
                    Ui.Click(bill.toolBarBase, "CheckButton");
                    Assert.Equal("Admin", listed()["Checker"]);
                    Ui.Click(bill.toolBarBase, "HeadRowButton");
                    Ui.Click(bill.toolBarBase, "CloseButton");
                    Assert.Equal(2, listed()["ClosedownFlag"]);
                    Ui.Click(bill.toolBarBase, "OpenButton");
                    Assert.Equal(0, listed()["ClosedownFlag"]);
                    Ui.Click(bill.toolBarBase, "AbandonCheckButton");
                    Assert.Equal("", listed()["Checker"].ToString());
                    // The delete confirmation is answered Yes by the last handler, so afterwards
                    // the list is empty again.
                    Ui.Click(bill.toolBarBase, "DelButton");
                    Assert.Null(listed());
                    bill.Close();
                }, Pick, collect => CollectTotal(collect, "Quantity", 4m), collect => CollectTotal(collect, "FactMoney", 10m), qc =>
                {
                    ((InputCheckBox)((Xs_OrderAbsenceInfoQc)qc).FindControl("IncludeNoCheckBill")).Checked = true;
                    Ui.Click(((Xs_OrderAbsenceInfoQc)qc).OkButton);
                }, Ui.Message(messages, DialogResult.Yes));
                // Exactly one message box appeared in the whole run, and it was the delete
                // confirmation.
                Assert.Equal(new[] { "是否删除当前单据？" }, messages);
            }
        }

        [Fact]
        public void TheShortageAnalysisListsTheOrdersOfEachNewCondition()
        {
            // an unchecked order of FM1 for each of two customers, in a month of their own
            XsOrderTests.Insert("fa1", "2025/6/2", XsOrderTests.Line("FM1", "3", "2", "2025/6/20"));
            // Both orders are for FM1 in June 2025, with quantities 3 and 5, and each is for its
            // own customer.
            XsOrderTests.Insert("fa2", "2025/6/3", XsOrderTests.Line("FM1", "5", "2", "2025/6/20"));
            // Builds a condition-dialog handler for one customer code. It covers all of June 2025
            // and includes unchecked bills, because neither order is checked.
            Func<string, Action<Form>> customer = bacc => qc =>
            {
                Xs_OrderAbsenceInfoQc condition = (Xs_OrderAbsenceInfoQc)qc;
                condition.FindControl("BeginBillDate").Text = "2025-06-01";
                condition.FindControl("EndBillDate").Text = "2025-06-30";
                condition.FindControl("BaccCode").Text = bacc;
                ((InputCheckBox)condition.FindControl("IncludeNoCheckBill")).Checked = true;
                Ui.Click(condition.OkButton);
            };
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Xs_OrderAbsenceInfoList absence = null;
                Ui.Run(() =>
                {
                    // Opening the window brings up its condition dialog, which is answered for
                    // fa1. The loop waits up to 20 seconds for the first result table.
                    absence = Open<Xs_OrderAbsenceInfoList>(main, "Xs0102");
                    for (DateTime end = DateTime.Now.AddSeconds(20); absence.QueryReturnTable == null && DateTime.Now < end; ) Application.DoEvents();
                }, customer("fa1"));
                GridQuery orders = absence.Controls.Find("gridQueryOrder", true).Cast<GridQuery>().Single();
                Assert.Equal("fa1", orders[orders.Rows.Fixed, "BaccCode"]);
                // Querying again opens the dialog once more, now answered for fa2. The result
                // table and the order grid must both follow the new condition.
                Ui.Run(() => Ui.Click(absence.toolBarBase, "QueryButton"), customer("fa2"));
                Assert.Equal(new object[] { "FM1", "fa2" }, new[] { absence.QueryReturnTable.Rows[0]["MaterialCode"], orders[orders.Rows.Fixed, "BaccCode"] });
            }
        }

        /// <summary>
        /// Answers the order's goods picker: FM1 ticked
        /// </summary>
        static void Pick(Form dsc)
        {
            Xs_OrderDsc picker = (Xs_OrderDsc)dsc;
            picker.FindControl("MaterialCode").Text = "FM1";
            Ui.Click(picker.QueryButton);
            // The picker names its own result grid, and row 1 is the first found row, here FM1.
            GridInput found = (GridInput)picker.FindControl(picker.GridName);
            found[1, "Select"] = true;
            Ui.Click(picker.OkButton);
        }

        /// <summary>
        /// Checks that a collect view's first line is FM1, checks the summary total of the given
        /// column, and then closes the view.
        /// </summary>
        static void CollectTotal(Form form, string column, decimal total)
        {
            GridInput grid = (GridInput)((Xs_OrderCollectBill)form).FindControl("CollectGrid");
            Assert.Equal("FM1", grid[1, "MaterialCode"]);
            Assert.Equal(total, grid.Sum_FlexGrid[0, column]);
            form.Close();
        }

        [Fact]
        public void AnOrderWithTwoLinesIsChangedAndSavedAgain()
        {
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                bill.OperationState = StaticVariable.OperationState.Add;
                bill.Show();
                bill.FindControl("BaccCode").Text = "fc2";
                GridInput grid = (GridInput)bill.FindControl("BillGrid");
                // Each pass opens the picker again to add a new FM1 line, then types 4 into that
                // pass's row. That gives rows 1 and 2.
                foreach (int row in new[] { 1, 2 })
                {
                    Ui.Run(() => Ui.Click(bill.FindControl("DscButton")), Pick);
                    Ui.Type(grid, row, "Quantity", "4");
                }
                Ui.Click(bill.toolBarBase, "SaveButton");
                // Update lets the saved bill be edited, and row 2 goes from 4 to 6.
                Ui.Click(bill.toolBarBase, "UpdateButton");
                Ui.Type(grid, 2, "Quantity", "6");
                Ui.Run(() => Ui.Click(bill.toolBarBase, "SaveButton"));
                // A sum of 10 (4 + 6) shows that the second save replaced the lines. Lines added
                // on top of the old ones would give 4 + 4 + 4 + 6 = 18.
                Assert.Equal(10m, Service.Sql("SELECT SUM(Quantity) FROM Xs_OrderSub WHERE OrderMainID = " + bill.FindControl("OrderMainID").Text).Rows[0][0]);
                // Deletes the order and answers its confirmation Yes, so customer fc2 keeps no
                // order.
                Ui.Run(() => Ui.Click(bill.toolBarBase, "DelButton"), Ui.Message(new List<string>(), DialogResult.Yes));
            }
        }

        [Fact]
        public void SavingABillWithAnEmptyRequiredInputIsRefusedWithItsMessage()
        {
            List<string> messages = new List<string>();
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                bill.OperationState = StaticVariable.OperationState.Add;
                bill.Show();
                // A bill in Add state is shown with a generated order code beginning "DD" and the
                // current year.
                Assert.StartsWith("DD", bill.FindControl("OrderCode").Text);
                Assert.Equal(DateTime.Today.Year.ToString(), bill.FindControl("KjYear").Text);
                // Saving with no customer shows exactly one message box, and the bill stays in Add
                // state.
                Ui.Run(() => Ui.Click(bill.toolBarBase, "SaveButton"), Ui.Message(messages));
                Assert.Equal(new[] { "“客户”不能为空！" }, messages);
                Assert.Equal(StaticVariable.OperationState.Add, bill.OperationState);
            }
        }

        [Fact]
        public void AFailedServerCallShowsTheServersMessage()
        {
            DataSet expected;
            // The refusal for the unknown ID -1 is first taken straight from the server, to know
            // what the bill should show.
            Assert.False(Service.Call("Xs_Order_QueryOne", out expected, Service.NameValue("QueryCondition", "OrderMainID", "-1")));
            List<string> messages = new List<string>();
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                bill.QueryCondition = Service.NameValue("QueryCondition", "OrderMainID", "-1");
                bill.OperationState = StaticVariable.OperationState.Browse;
                // Showing the bill in Browse state loads ID -1, and the message box must show the
                // server's message, trimmed.
                Ui.Run(() => bill.Show(), Ui.Message(messages));
            }
            Assert.Equal(new[] { Service.Message(expected).Trim() }, messages);
        }

        [Fact]
        public void PagingStopsAtTheFirstAndLastBill()
        {
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                DataTable list = new DataTable();
                list.Columns.Add("OrderMainID");
                // ID 7 appears twice, yet `DownPage` from 7 still lands on 8, so the repeat does
                // not keep a step on the same bill.
                foreach (string id in new[] { "7", "7", "8", "9" }) list.Rows.Add(id);
                bill.QueryData = list;
                bill.QueryCondition = Service.NameValue("QueryCondition", "OrderMainID", "7");
                // The current bill is read from the Value of the condition's first row, which each
                // page call rewrites.
                Func<string> current = () => bill.QueryCondition.Rows[0]["Value"].ToString();
                // On the first bill `TopPage` returns false, while `HeadPage` returns true and
                // stays on 7.
                Assert.False(bill.TopPage());
                Assert.True(bill.HeadPage());
                Assert.Equal("7", current());
                Assert.True(bill.DownPage());
                Assert.Equal("8", current());
                Assert.True(bill.EndPage());
                Assert.Equal("9", current());
                // On the last bill `DownPage` returns false, while `EndPage` still returns true
                // and stays on 9.
                Assert.False(bill.DownPage());
                Assert.True(bill.EndPage());
                Assert.Equal("9", current());
            }
        }
    }
}
