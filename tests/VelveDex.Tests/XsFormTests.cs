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
            VelveDex.Program.Start();
        }

        internal static int Rows(GridQuery grid)
        {
            return grid.Rows.Count - grid.Rows.Fixed;
        }

        internal static T Open<T>(FrmMain main, string entrance) where T : Form
        {
            ToolStripMenuItem item = main.MainMenuStrip.Items.OfType<ToolStripMenuItem>().SelectMany(c => c.DropDownItems.OfType<ToolStripMenuItem>())
                .SelectMany(m => m.DropDownItems.OfType<ToolStripMenuItem>()).Single(e => e.Name == entrance);
            item.PerformClick();
            return main.MdiChildren.OfType<T>().Last();
        }

        [Fact]
        public void SavingABillWithAnEmptyRequiredInputIsRefusedWithItsMessage()
        {
            List<string> messages = new List<string>();
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                bill.OperationState = StaticVariable.OperationState.Add;
                bill.Show();
                Assert.StartsWith("DD", bill.FindControl("OrderCode").Text);
                Assert.Equal(DateTime.Today.Year.ToString(), bill.FindControl("KjYear").Text);
                Ui.Run(() => Ui.Click(bill.toolBarBase, "SaveButton"), Ui.Message(messages));
                Assert.Equal(new[] { "“客户”不能为空！" }, messages);
                Assert.Equal(StaticVariable.OperationState.Add, bill.OperationState);
            }
        }

        [Fact]
        public void AFailedServerCallShowsTheServersMessage()
        {
            DataSet expected;
            Assert.False(Service.Call("Xs_Order_QueryOne", out expected, Service.NameValue("QueryCondition", "OrderMainID", "-1")));
            List<string> messages = new List<string>();
            using (Xs_OrderBill bill = new Xs_OrderBill())
            {
                bill.QueryCondition = Service.NameValue("QueryCondition", "OrderMainID", "-1");
                bill.OperationState = StaticVariable.OperationState.Browse;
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
                foreach (string id in new[] { "7", "7", "8", "9" }) list.Rows.Add(id);
                bill.QueryData = list;
                bill.QueryCondition = Service.NameValue("QueryCondition", "OrderMainID", "7");
                Func<string> current = () => bill.QueryCondition.Rows[0]["Value"].ToString();
                Assert.False(bill.TopPage());
                Assert.False(bill.HeadPage());
                Assert.True(bill.DownPage());
                Assert.Equal("8", current());
                Assert.True(bill.EndPage());
                Assert.Equal("9", current());
                Assert.False(bill.DownPage());
                Assert.False(bill.EndPage());
                Assert.True(bill.HeadPage());
                Assert.Equal("7", current());
            }
        }
    }
}
