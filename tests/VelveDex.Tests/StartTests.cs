/*
 * Starts the program, shows the main window and checks the menu categories and items it builds
 * from the database.
 */
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace VelveDex.Tests
{
    public class StartTests
    {
        [Fact]
        public void MainWindowShowsTheMenuFromTheDatabase()
        {
            VelveDex.Program.Start();
            using (FrmMain main = new FrmMain())
            {
                main.Show();
                Assert.True(main.IsMdiContainer);
                string[] categories = main.MainMenuStrip.Items.Cast<ToolStripMenuItem>().Select(i => i.Text).ToArray();
                Assert.Equal(new[] { "基础资料", "仓库管理", "应收应付", "销售管理" }, categories);
                // Items[1] is the second category; its first submenu, and that submenu's second
                // item, are checked by text.
                ToolStripMenuItem stock = (ToolStripMenuItem)main.MainMenuStrip.Items[1];
                ToolStripMenuItem stockBills = (ToolStripMenuItem)stock.DropDownItems[0];
                Assert.Equal("库存单据", stockBills.Text);
                ToolStripItem moveBill = stockBills.DropDownItems[1];
                Assert.Equal("仓库调拨", moveBill.Text);
                // The item's Tag holds a client form class name.
                Assert.Equal("VelveDex.Client.Kf.Kf_MoveBill", moveBill.Tag);
            }
        }
    }
}
