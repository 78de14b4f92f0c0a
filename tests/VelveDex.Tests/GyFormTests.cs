/*
 * Drives the real main window through its menu. Each test clicks a menu entrance, works the
 * toolbar of the list form that opens and the edit forms behind it, then checks the grid, the tree
 * and the messages that were shown. xUnit builds a new instance for each test, so each test starts
 * the program and gets its own FrmMain, which Dispose closes. Form answers come from Save, Message
 * and inline lambdas. Message passes the shared messages list to Ui.Message, and some tests
 * compare that list in order at the end. Rows and Click find a grid row by a column value, and
 * Pump keeps the message loop running while a test waits.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using VelveDex.Client.Gy;
using VelveDex.Win.Frm;
using VelveDex.Win.UserControl;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// The Gy jobs from their menu entrances: each record is added through its edit form, found in the list, changed,
    /// copied and deleted
    /// </summary>
    public class GyFormTests : IDisposable
    {
        /// <summary>
        /// Open looks for the forms it opens among this window's MDI children.
        /// </summary>
        readonly FrmMain main;
        /// <summary>
        /// One list per test, shared by every Message answer, so a test can assert the full
        /// sequence of texts at its end.
        /// </summary>
        readonly List<string> messages = new List<string>();

        public GyFormTests()
        {
            VelveDex.Program.Start();
            main = new FrmMain();
            main.Show();
        }

        public void Dispose()
        {
            main.Dispose();
        }

        T Open<T>(string entrance) where T : Form
        {
            // Searches the whole menu tree, not only the top level. Single throws when no item, or
            // more than one item, has the name.
            Items(main.MainMenuStrip.Items).Single(i => i.Name == entrance).PerformClick();
            // Last is used so that a form of the same type already open does not make the lookup
            // throw.
            return main.MdiChildren.OfType<T>().Last();
        }

        static IEnumerable<ToolStripMenuItem> Items(ToolStripItemCollection items)
        {
            // Depth first: each item comes before its drop-down items, recursively. OfType skips
            // separators and any other items that are not menu items.
            return items.OfType<ToolStripMenuItem>().SelectMany(i => new[] { i }.Concat(Items(i.DropDownItems)));
        }

        static void Fill(Form form, params string[] nameValues)
        {
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                // Controls are looked up through FrmBase, so every form passed here must derive
                // from it.
                Control control = ((FrmBase)form).FindControl(nameValues[i]);
                // A check box is ticked only for "1", and any other value clears it. Every other
                // kind of control gets the value as its text.
                if (control is CheckBox) ((CheckBox)control).Checked = nameValues[i + 1] == "1";
                else control.Text = nameValues[i + 1];
            }
        }

        /// <summary>
        /// Answers an edit form: fills it, saves (the next answer takes the message) and closes it
        /// </summary>
        static Action<Form> Save(params string[] nameValues)
        {
            // The form is closed only if it is still visible after the save, so a form that has
            // already gone away is not closed a second time.
            return f => { Fill(f, nameValues); Ui.Click(((FrmCommonlyInput)f).SaveButton); if (f.Visible) f.Close(); };
        }

        Action<Form> Message(DialogResult result = DialogResult.OK)
        {
            return Ui.Message(messages, result);
        }

        /// <summary>
        /// The list's grid rows with the value in the column
        /// </summary>
        static int[] Rows(FrmList list, string column, string value)
        {
            GridQuery grid = list.gridQuery1;
            // Skips the fixed header rows. A null cell counts as empty, and values are trimmed
            // because level-two names come back indented with spaces.
            return Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Where(r => (grid[r, column] ?? "").ToString().Trim() == value).ToArray();
        }

        /// <summary>
        /// Selects the row with the value and clicks the toolbar button
        /// </summary>
        static void Click(FrmList list, string column, string value, string button)
        {
            // Single needs exactly one matching row, so a missing or repeated value fails here
            // before any button is pressed.
            list.gridQuery1.Row = Rows(list, column, value).Single();
            Ui.Click(list.toolBarBase, button);
        }

        static void Pump(Func<bool> done)
        {
            // Gives up after 200 rounds of about 10 ms each, roughly two seconds, without failing.
            // The test's later steps then show whether the condition was met.
            for (int i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void SupplierCategories()
        {
            Gy_SupSortTreeList list = Open<Gy_SupSortTreeList>("Gy0101");
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), f =>
            {
                // Under scheme 222 each level adds two digits, so the one-digit code 9 is refused.
                // The same form is then saved again as 91 and keeps the name already filled in.
                Fill(f, "BaccSortCode", "9", "BaccSortName", "布");
                Ui.Click(((FrmCommonlyInput)f).SaveButton);
                Save("BaccSortCode", "91")(f);
            }, Message(), Message());
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), Save("BaccSortCode", "9101", "BaccSortName", "绒布"), Message());
            // The child 9101 sits under the 91 node, and its text is the name followed by the code
            // in brackets.
            Assert.Equal("绒布(9101)", list.treeView1.Nodes[0].Nodes.Find("91", false).Single().Nodes[0].Text);
            Ui.Run(() => Click(list, "BaccSortCode", "91", "UpdateButton"), Save("BaccSortName", "布料"), Message());
            Ui.Run(() => Click(list, "BaccSortCode", "9101", "CopyButton"), Save("BaccSortCode", "9102"), Message());
            Ui.Click(list.toolBarBase, "RefreshButton");
            Assert.Equal("布料", list.gridQuery1[Rows(list, "BaccSortCode", "91").Single(), "BaccSortName"].ToString().Trim());
            // The copy 9102 keeps its source's name, indented by two spaces in the grid as a
            // level-two entry.
            Assert.Equal("  绒布", list.gridQuery1[Rows(list, "BaccSortCode", "9102").Single(), "BaccSortName"]);
            // Deleting 91 is refused because 9101 is still under it. The sibling 9102 has no
            // children, so it is deleted.
            Ui.Run(() => Click(list, "BaccSortCode", "91", "DelButton"), Message(DialogResult.Yes), Message());
            Ui.Run(() => Click(list, "BaccSortCode", "9102", "DelButton"), Message(DialogResult.Yes));
            Assert.Empty(Rows(list, "BaccSortCode", "9102"));
            // The expected order is the scheme refusal, four save confirmations, the first delete
            // prompt followed by its refusal, and then the second prompt.
            Assert.Equal(new[] { "编码“9”的长度不符合编码方案“222”！", "保存完毕！", "保存完毕！", "保存完毕！", "保存完毕！",
                "是否删除当前记录？", "该项有下级编码,不能删除！", "是否删除当前记录？" }, messages);
        }

        [Fact]
        public void ADeletedCategoryLeavesTheListsDataAndTree()
        {
            Gy_SupSortTreeList list = Open<Gy_SupSortTreeList>("Gy0101");
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), Save("BaccSortCode", "81", "BaccSortName", "麻"), Message());
            Ui.Run(() => Click(list, "BaccSortCode", "81", "DelButton"), Message(DialogResult.Yes));
            // The deleted row must leave the list's cached QueryReturnTable and the tree, not only
            // the grid.
            Assert.Empty(list.QueryReturnTable.Select("BaccSortCode = '81'"));
            Assert.Empty(list.treeView1.Nodes[0].Nodes.Find("81", true));
        }

        [Fact]
        public void ARecordOpensAfterARefusedDelete()
        {
            Gy_OperationTypeTreeList list = Open<Gy_OperationTypeTreeList>("Gy0105");
            // 101001 is a fixed type, so its delete is refused, and the record must still open for
            // browsing afterwards.
            Ui.Run(() => Click(list, "OperationTypeCode", "101001", "DelButton"), Message(DialogResult.Yes), Message());
            Ui.Run(() => Click(list, "OperationTypeCode", "101001", "BrowseButton"),
                f => { Assert.Equal("期初库存", ((FrmBase)f).FindControl("OperationTypeName").Text); f.Close(); });
        }

        [Fact]
        public void Customers()
        {
            Gy_CustomerList list = null;
            // Confirms the query condition form with whatever it holds. It is used when the list
            // opens and again after a name is filled in.
            Action<Form> all = f => Ui.Click(((FrmQueryConditionInput)f).OkButton);
            // The list is opened inside the action so the all answer can meet its condition form,
            // and Pump then waits until QueryCondition is set.
            Ui.Run(() => { list = Open<Gy_CustomerList>("Gy0102"); Pump(() => list.QueryCondition != null); }, all);
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), Save("BaccCode", "C91", "BaccName", "甲公司", "LinkMan", "张"), Message());
            Ui.Run(() => Click(list, "BaccCode", "C91", "UpdateButton"), Save("BaccName", "甲乙公司"), Message());
            Ui.Run(() => Click(list, "BaccCode", "C91", "CopyButton"), Save("BaccCode", "C92"), Message());
            // After the update and the copy, C91 and C92 both carry the updated name, so a filter
            // on one character of it keeps both, and the two LinkMan rows below show that.
            Ui.Run(() => Ui.Click(list.toolBarBase, "QueryButton"), f => { Fill(f, "BaccName", "乙"); all(f); });
            // The condition label shows the field's caption followed by the value entered.
            Assert.Equal("客户名称:乙", list.FindControl("QueryCondition").Text);
            Assert.Equal(2, Rows(list, "LinkMan", "张").Length);
            Ui.Run(() => Click(list, "BaccCode", "C92", "DelButton"), Message(DialogResult.Yes));
            Ui.Click(list.toolBarBase, "RefreshButton");
            Assert.Equal("甲乙公司", list.gridQuery1[Rows(list, "BaccCode", "C91").Single(), "BaccName"]);
            Assert.Empty(Rows(list, "BaccCode", "C92"));
        }

        [Fact]
        public void MaterialsWithColoursAndTheirDealingCategory()
        {
            Gy_MaterialTreeList materials = Open<Gy_MaterialTreeList>("Gy0104");
            Action<Form> material = f =>
            {
                Fill(f, "MaterialCode", "M91", "MaterialName", "绒布");
                ((TabControl)((FrmBase)f).FindControl("MaterialInfo")).SelectedTab = (TabPage)((FrmBase)f).FindControl("ColorInfo");
                // Two colours, R91 and B91, are typed into grid rows 1 and 2 of the colour grid
                // before the material is saved.
                Ui.Click(((FrmBase)f).FindControl("AddColorButton"));
                GridInput colours = (GridInput)((FrmBase)f).FindControl("MaterialColor");
                Ui.Type(colours, 1, "ColorCode", "R91");
                Ui.Type(colours, 1, "ColorName", "红");
                Ui.Type(colours, 2, "ColorCode", "B91");
                Ui.Type(colours, 2, "ColorName", "蓝");
                Save()(f);
            };
            // The material answer is followed by a Save answer that gives colour R91 its name, and
            // the SQL check further down expects Gy_Color to hold that name.
            Ui.Run(() => Ui.Click(materials.toolBarBase, "AddButton"), material, Save("ColorCode", "R91", "ColorName", "红"), Message(), Message());
            Ui.Click(materials.toolBarBase, "RefreshButton");
            Ui.Run(() => Click(materials, "MaterialCode", "M91", "UpdateButton"), Save("MaterialName", "绒布二"), Message());
            Ui.Run(() => Click(materials, "MaterialCode", "M91", "CopyButton"), Save("MaterialCode", "M92"), Message());
            DataTable colors = Service.Run("Gy_Material_QueryOne", Service.NameValue("QueryCondition", "MaterialCode", "M92")).Tables["MaterialColor"];
            // The copy M92 gets its own colour rows, each with an inner code made of the material
            // code, a dot and the colour code, and B91 comes back before R91.
            Assert.Equal(new[] { "M92.B91", "M92.R91" }, colors.Rows.Cast<DataRow>().Select(r => r["MatInCode"].ToString()));
            Assert.Equal("红", Service.Sql("SELECT ColorName FROM Gy_Color WHERE ColorCode = 'R91'").Rows[0][0]);
            Ui.Run(() => Ui.Click(materials.toolBarBase, "QueryButton"), f => { Fill(f, "MaterialName", "绒布二"); Ui.Click(((FrmQueryConditionInput)f).OkButton); });
            // Two rows match because the copy M92 kept M91's updated name.
            Assert.Equal(2, Rows(materials, "MaterialName", "绒布二").Length);

            Gy_GPSortList sorts = Open<Gy_GPSortList>("Gy0103");
            Action<Form> pick = f =>
            {
                Fill(f, "MaterialName", "绒布二");
                Ui.Click(((FrmBillDataSourceConsult)f).QueryButton);
                Ui.Click(((FrmBillDataSourceConsult)f).AllSelectButton);
                Ui.Click(((FrmBillDataSourceConsult)f).OkButton);
            };
            // The category form fills in its code and name and opens the material picker before
            // saving. pick answers the picker by filtering on the name, selecting all rows and
            // confirming.
            Action<Form> sort = f => { Fill(f, "GPSortCode", "G91", "GPSortName", "绒类"); Ui.Click(((FrmBase)f).FindControl("MaterialSelectButton")); Save()(f); };
            Ui.Run(() => Ui.Click(sorts.toolBarBase, "AddButton"), sort, pick, Message());
            Ui.Click(sorts.toolBarBase, "RefreshButton");
            Ui.Run(() => Click(sorts, "GPSortCode", "G91", "UpdateButton"), Save("GPSortName", "绒布类"), Message());
            Ui.Run(() => Click(sorts, "GPSortCode", "G91", "CopyButton"), Save("GPSortCode", "G92"), Message());
            DataTable detail = Service.Run("Gy_GPSort_QueryOne", Service.NameValue("QueryCondition", "GPSortCode", "G92")).Tables["GPSortDetail"];
            // The picker matched M91 and M92 through their shared name, and the copy G92 carries
            // both detail rows. They are sorted because their order is not what is being tested.
            Assert.Equal(new[] { "M91", "M92" }, detail.Rows.Cast<DataRow>().Select(r => r["MaterialCode"].ToString()).OrderBy(c => c));
            Ui.Click(sorts.toolBarBase, "RefreshButton");
            Assert.Equal("绒布类", sorts.gridQuery1[Rows(sorts, "GPSortCode", "G91").Single(), "GPSortName"]);
            // Each delete here gets only the Yes answer and no message after it, unlike the
            // refused deletes.
            foreach (string code in new[] { "G91", "G92" }) Ui.Run(() => Click(sorts, "GPSortCode", code, "DelButton"), Message(DialogResult.Yes));
            Ui.Run(() => Click(materials, "MaterialCode", "M92", "DelButton"), Message(DialogResult.Yes));
            Assert.Empty(Rows(materials, "MaterialCode", "M92"));
            // The check goes through the service, so it does not depend on what the list currently
            // shows.
            Assert.Empty(Service.Run("Gy_GPSort_QueryAll").Tables[0].Select("GPSortCode LIKE 'G9%'"));
        }

        [Fact]
        public void OperationTypes()
        {
            Gy_OperationTypeTreeList list = Open<Gy_OperationTypeTreeList>("Gy0105");
            // Selecting node 1020 first decides the bill the new type belongs to, and the grid
            // later shows BillCode 1020 for 102081.
            list.treeView1.SelectedNode = list.treeView1.Nodes[0].Nodes.Find("1020", false).Single();
            Ui.Run(() => Ui.Click(list.toolBarBase, "AddButton"), Save("OperationTypeCode", "102081", "OperationTypeName", "外购"), Message());
            Ui.Click(list.toolBarBase, "RefreshButton");
            Ui.Run(() => Click(list, "OperationTypeCode", "102081", "UpdateButton"), Save("OperationTypeName", "外购入库"), Message());
            Ui.Run(() => Click(list, "OperationTypeCode", "102081", "CopyButton"), Save("OperationTypeCode", "102082"), Message());
            Ui.Click(list.toolBarBase, "RefreshButton");
            Assert.Equal("外购入库", list.gridQuery1[Rows(list, "OperationTypeCode", "102082").Single(), "OperationTypeName"]);
            Assert.Equal("1020", list.gridQuery1[Rows(list, "OperationTypeCode", "102081").Single(), "BillCode"]);
            foreach (string code in new[] { "102081", "102082" }) Ui.Run(() => Click(list, "OperationTypeCode", code, "DelButton"), Message(DialogResult.Yes));
            Assert.Empty(Rows(list, "OperationTypeCode", "102082"));
        }

        [Fact]
        public void RebuildingStockForAChosenWarehouseReportsDone()
        {
            // INSERT IGNORE keeps the setup from failing when W91 is already there.
            Service.Sql("INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('W91', '整理库')");
            Gy_NowQuanAdJust form = Open<Gy_NowQuanAdJust>("Gy0201");
            GridInput grid = (GridInput)form.FindControl(form.GridName);
            // The accounting year field should read four digits, a dot and two digits.
            Assert.Matches(@"^\d{4}\.\d{2}$", form.FindControl("KjYear").Text);
            // Confirming with no warehouse ticked gives the first message. After W91's Select cell
            // is set, the second confirm reports that the rebuild is done.
            Ui.Run(() => Ui.Click(form.OkButton), Message());
            grid[Enumerable.Range(grid.Rows.Fixed, grid.Rows.Count - grid.Rows.Fixed).Single(r => grid[r, "WareHouseCode"].ToString() == "W91"), "Select"] = true;
            Ui.Run(() => Ui.Click(form.OkButton), Message());
            Assert.Equal(new[] { "请选择要整理的仓库！", "整理库存量完毕！" }, messages);
        }
    }
}
