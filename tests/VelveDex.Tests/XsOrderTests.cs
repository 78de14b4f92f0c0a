/*
 * Tests the sales-order server operations by calling them through `Service` and checking the
 * tables they return and the messages they refuse with. The constructor inserts shared base data
 * once per run: two customers, a sort, a person, a warehouse, and materials XM1 (colour R) and
 * XM2. Orders are built by `Insert` from `Line` arrays through `MainTable` and `SubTable`, which
 * take their column sets from `Columns`. `Id` and `Refusal` wrap the condition table and the
 * failed calls. The tests write stock and stock-out rows with direct SQL and delete them again at
 * the end.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// Sales orders: the order bill, its collect views, the shortage analysis and the arrangement report.
    /// </summary>
    public class XsOrderTests
    {
        /// <summary>
        /// xUnit makes a new instance for every test, so this static flag keeps the base data from
        /// being inserted more than once per run.
        /// </summary>
        private static bool baseData;

        public XsOrderTests()
        {
            if (baseData) return;
            baseData = true;
            // customers and material sorts have no business rule of their own
            Service.Sql("INSERT INTO Gy_Bacc (BaccCode, BaccName, BaccType) VALUES ('xc1', '华东客户', 'C'), ('xc2', '华南客户', 'C')",
                "INSERT INTO Gy_MaterialSort (MaterialSortCode, MaterialSortName) VALUES ('X9', '成品')");
            // Person XP1 is the salesperson for every order that `MainTable` builds, and the
            // person who keeps warehouse XW1.
            Service.Run("Gy_Person_Insert", Service.Row("BaseSetDataTable", "PersonCode", "XP1", "PersonName", "业务员",
                "Birthday", "", "Sex", "", "Nation", "", "IDentityNo", "", "Marriage", "", "Headship", "", "Remark", "", "StopFlag", "0"));
            Service.Run("Gy_WareHouse_Insert", Service.Row("BaseSetDataTable", "WareHouseCode", "XW1", "WareHouseName", "成品库",
                "PersonCode", "XP1", "Remark", "", "StopFlag", "0"));
            // XM1 has a unit weight of 0.5 and one colour, R (红), so its line code is "XM1.R". XM2
            // has a weight of 2 and no colours.
            Material("XM1", "0.5", "R", "红");
            Material("XM2", "2");
        }

        [Fact]
        public void OrderFromInsertToDelete()
        {
            // The lines are 10 × 3.5 = 35 for XM1.R and 4 × 10 = 40 for XM2.
            int id = Insert("xc1", "2026/12/14", Line("XM1.R", "10", "3.5", "2026/12/20"), Line("XM2", "4", "10", "2026/12/21"));
            DataSet one = Service.Run("Xs_Order_QueryOne", Id(id));
            DataRow main = one.Tables["BillMainDataTable"].Rows[0];
            Assert.Equal("华东客户", main["BaccName"]);
            // A new, unchecked order reads ClosedownFlag 1. Checking it sets the flag to 0.
            Assert.Equal(1, main["ClosedownFlag"]);
            DataRow sub = one.Tables["BillSubDataTable"].Rows[0];
            // The line code "XM1.R" comes back split into the material XM1 and the colour R, with
            // the colour name and an IsColor flag.
            Assert.Equal(new object[] { "XM1", "R", "红", true, 10m, 35m },
                new[] { sub["MaterialCode"], sub["ColorCode"], sub["ColorName"], sub["IsColor"], sub["Quantity"], sub["FMoney"] });

            // the list upper-cases its condition: the lower-case customer code is still found
            DataTable condition = Service.NameValue("QueryCondition", "BaccCode", "xc1");
            foreach (string column in new[] { "FieldName", "DataType", "QueryConnectionType" }) condition.Columns.Add(column);
            // Fills the condition row as name BaccCode, value xc1, field BaccCode, and 0 for both
            // the data type and the connection type.
            condition.Rows[0].ItemArray = new object[] { "BaccCode", "xc1", "BaccCode", "0", "0" };
            // The list returns one row per order line, so this two-line order gives 2 rows.
            Assert.Equal(2, Service.Run("Xs_Order_ConditionQuery", condition).Tables["ReturnTable"].Select("OrderMainID=" + id).Length);

            DataTable mainTable = MainTable("xc1", "2026/12/14");
            mainTable.Rows[0]["OrderMainID"] = id;
            mainTable.Rows[0]["OrderCode"] = main["OrderCode"];
            // The update carries one line, XM2 at 6 × 10 = 60. `Single` then shows that the two
            // old lines are gone.
            DataTable subTable = SubTable(Line("XM2", "6", "10", "2026/12/22"));
            subTable.Rows[0]["OrderMainID"] = id;
            Service.Run("Xs_Order_Update", mainTable, subTable);
            Assert.Equal(60m, Service.Run("Xs_Order_QueryOne", Id(id)).Tables["BillSubDataTable"].Rows.Cast<DataRow>().Single()["FMoney"]);

            Assert.Equal("当前单据未审核,不能关闭！", Refusal("Xs_Order_Close", Id(id)));
            // Checking needs a checker and a check date. After it, the order reads flag 0 and the
            // checker's name is resolved.
            Service.Run("Xs_Order_Check", Id(id, "Checker", "Admin", "CheckDate", "2026/12/14 9:30:00"));
            main = Service.Run("Xs_Order_QueryOne", Id(id)).Tables["BillMainDataTable"].Rows[0];
            Assert.Equal(new object[] { "Admin", "系统管理员", 0 }, new[] { main["Checker"], main["CheckerName"], main["ClosedownFlag"] });
            Assert.Equal("当前单据已审核,不能修改！", Refusal("Xs_Order_Update", mainTable.Copy(), subTable.Copy()));
            Assert.Equal("当前单据已审核,不能修改！", Refusal("Xs_Order_Delete", Id(id)));

            // a checked, open order is quoted into a sales-out bill until it is closed
            Func<int> quoted = () => Service.Run("Kf_SellOut_QuoteQuery").Tables["ReturnTable"].Select("OrderMainID = " + id).Length;
            Assert.NotEqual(0, quoted());
            Service.Run("Xs_Order_Close", Id(id));
            Assert.Equal(0, quoted());
            // A closed order must be opened before its check can be abandoned, and opening an
            // order that is already open is refused.
            Assert.Equal("当前单据已关闭,不能弃审！", Refusal("Xs_Order_AbandonCheck", Id(id)));
            Service.Run("Xs_Order_Open", Id(id));
            Assert.Equal("当前单据未关闭！", Refusal("Xs_Order_Open", Id(id)));
            Service.Run("Xs_Order_AbandonCheck", Id(id));
            // Abandoning the check puts the flag back to 1, as at insert. Only then is delete
            // allowed.
            Assert.Equal(1, Service.Run("Xs_Order_QueryOne", Id(id)).Tables["BillMainDataTable"].Rows[0]["ClosedownFlag"]);
            Service.Run("Xs_Order_Delete", Id(id));
            Assert.Equal("该单据不存在,可能已被其他用户删除！", Refusal("Xs_Order_QueryOne", Id(id)));
        }

        [Fact]
        public void CollectViewsAndGoodsPicker()
        {
            // Two XM1.R lines at price 3 total 15 in quantity and 45 in money.
            int id = Insert("xc1", "2026/12/15", Line("XM1.R", "10", "3", "2026/12/20"), Line("XM1.R", "5", "3", "2026/12/21"));
            Service.Sql("INSERT INTO Gy_InOutMain (InOutMainID, InOutCode, BillCode, BillDate, KjYear, Period) VALUES (-9, 'XC-9', '1030', '2026/12/16', 2026, 12)",
                "INSERT INTO Gy_InOutSub (InOutMainID, InOutSubID, MatInCode, OutQuantity, OutMoney, BoxQuantity, OrderMainID, OrderSubID) VALUES (-9, 1, 'XM1.R', 4, 16, 2, " + id + ", 1)",
                "REPLACE INTO Kf_NowQuantity (WareHouseCode, MatInCode, NowQuantity) VALUES ('XW1', 'XM1.R', 100)");

            DataRow plan = Service.Run("Xs_Order_QueryCollect1", Id(id)).Tables["BillSubDataTable"].Rows.Cast<DataRow>().Single();
            // Collect 1 merges both lines into one row. Ordered 15, minus 4 out, leaves 11 not
            // out. Stock is 100, so nothing needs buying.
            Assert.Equal(new object[] { 15m, 11m, 100m, 0m }, new[] { plan["Quantity"], plan["NoOutQuantity"], plan["NowQuantity"], plan["PurQuantity"] });
            DataRow quantity = Service.Run("Xs_Order_QueryCollect2", Id(id)).Tables["BillSubDataTable"].Rows[0];
            Assert.Equal(new object[] { 4m, 11m, 2m }, new[] { quantity["OutQuantity"], quantity["NoOutQuantity"], quantity["BoxQuantity1"] });
            DataRow money = Service.Run("Xs_Order_QueryCollect3", Id(id)).Tables["BillSubDataTable"].Rows[0];
            // Money: 15 × 3 = 45 ordered, 16 out, and 45 − 16 = 29 not out.
            Assert.Equal(new object[] { 45m, 16m, 29m }, new[] { money["FactMoney"], money["FactMoney1"], money["NoOutMoney"] });

            DataTable goods = Service.Run("Xs_Order_QuoteQuery").Tables["ReturnTable"];
            DataRow red = goods.Select("MatInCode='XM1.R'").Single();
            // The goods picker lists XM1.R with its colour name, its unit weight of 0.5, and the
            // stock of 100 set above.
            Assert.Equal(new object[] { "红", true, 0.5m, 100m }, new[] { red["ColorName"], red["IsColor"], red["UnitWeight"], red["NowQuantity"] });
            // Removes the stock-out bill, the stock row and the order directly, so later tests see
            // none of them.
            Service.Sql("DELETE FROM Gy_InOutSub WHERE InOutMainID = -9", "DELETE FROM Gy_InOutMain WHERE InOutMainID = -9",
                "DELETE FROM Kf_NowQuantity WHERE WareHouseCode = 'XW1'", "DELETE FROM Xs_OrderSub WHERE OrderMainID = " + id,
                "DELETE FROM Xs_OrderMain WHERE OrderMainID = " + id);
        }

        [Fact]
        public void ShortageAndArrangementOfCheckedOrders()
        {
            // The third order (50 of XM1.R) is never checked, and only the first two are checked.
            int first = Insert("xc2", "2026/11/02", Line("XM1.R", "10", "3", "2026/11/20"), Line("XM2", "4", "10", "2026/11/20"));
            int second = Insert("xc2", "2026/11/03", Line("XM1.R", "5", "3", "2026/11/10"));
            Insert("xc2", "2026/11/04", Line("XM1.R", "50", "3", "2026/11/10"));
            foreach (int id in new[] { first, second })
                Service.Run("Xs_Order_Check", Id(id, "Checker", "Admin", "CheckDate", "2026/11/05 9:00:00"));
            Service.Sql("REPLACE INTO Kf_NowQuantity (WareHouseCode, MatInCode, NowQuantity) VALUES ('XW1', 'XM1.R', 12), ('XW1', 'XM2', 10)");

            DataTable condition = Service.NameValue("QueryCondition", "BaccCode", "xc2", "BeginBillDate", "2026/11/1", "EndBillDate", "2026/11/30");
            // Counting checked orders only, XM1.R is ordered 10 + 5 = 15 against a stock of 12, so
            // the shortage is 3. XM2 asks 4 against 10 and gives no row.
            DataRow shortage = Service.Run("Xs_OrderAbsenceInfo_ConditionQuery", condition.Copy()).Tables["ReturnTable"].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "XM1.R", 15m, 12m, 3m }, new[] { shortage["MatInCode"], shortage["OrderQuantity"], shortage["NowQuantity"], shortage["PurQuantity"] });
            DataTable orders = Service.Run("Xs_OrderAbsenceInfo_AbsenceInfoQuery", condition.Copy(),
                Service.NameValue("InParameter", "MatInCode", "XM1.R", "PurQuantity", "3")).Tables["AbsenceOrderInfo"];
            // The second order, due 11/10, comes before the first, due 11/20, though it was billed
            // a day later.
            Assert.Equal(new object[] { second, first }, orders.Rows.Cast<DataRow>().Select(r => r["OrderMainID"]).ToArray());
            condition.Rows.Add("IncludeNoCheckBill", "1");
            // With unchecked bills included, 10 + 5 + 50 = 65 is ordered, and 65 − 12 gives a
            // shortage of 53.
            Assert.Equal(53m, Service.Run("Xs_OrderAbsenceInfo_ConditionQuery", condition.Copy()).Tables["ReturnTable"].Rows[0]["PurQuantity"]);

            DataTable byCustomer = Service.Run("Xs_OrderArrangeInfo_ConditionQuery", Service.NameValue("QueryCondition",
                "StartDate", "2026/11/1", "EndDate", "2026/11/30", "IsBacc", "1", "BaccCode", "xc2")).Tables["ReturnTable"];
            // By customer, for checked orders only: quantity 10 + 4 + 5 = 19, and money 30 + 40 +
            // 15 = 85.
            Assert.Equal(new object[] { "xc2", 19m, 85m }, new[] { byCustomer.Rows[0]["BaccCode"], byCustomer.Rows[0]["Quantity"], byCustomer.Rows[0]["FMoney"] });
            DataTable byMaterial = Service.Run("Xs_OrderArrangeInfo_ConditionQuery", Service.NameValue("QueryCondition",
                "StartDate", "2026/11/1", "EndDate", "2026/11/30", "IsMaterial", "1", "BaccCode", "xc2", "IncludeNoCheckBill", "1")).Tables["ReturnTable"];
            // By material, including unchecked bills, colours are merged into the material code:
            // XM1 is 10 + 5 + 50 = 65 and XM2 is 4.
            Assert.Equal(new object[] { "XM1", 65m, "XM2", 4m }, byMaterial.Rows.Cast<DataRow>().SelectMany(r => new[] { r["MaterialCode"], r["Quantity"] }).ToArray());
            Service.Sql("DELETE FROM Kf_NowQuantity WHERE WareHouseCode = 'XW1'");
        }

        /// <summary>
        /// `colors` holds code/name pairs, for example "R", "红". An odd last entry would make the
        /// loop read past the array's end.
        /// </summary>
        private static void Material(string code, string unitWeight, params string[] colors)
        {
            DataTable colorTable = new DataTable("MaterialColor");
            foreach (string column in new[] { "MaterialCode", "ColorCode", "ColorName", "SafeQuantity", "HighStorage", "LowStorage", "StopFlag" })
                colorTable.Columns.Add(column);
            for (int i = 0; i < colors.Length; i += 2) colorTable.Rows.Add(code, colors[i], colors[i + 1], "0", "0", "0", "0");
            // The last two arguments add MDefineItem1 to MDefineItem10. The row below fills only
            // the first 13 columns, so these stay empty.
            DataTable material = Columns("BaseSetDataTable", "MaterialCode", "MaterialName", "Model", "MaterialSortCode", "UnitCode",
                "UnitWeight", "SafeQuantity", "HighStorage", "LowStorage", "SellPrice", "PurPrice", "WareHouseCode", "StopFlag", "MDefineItem", "10");
            material.Rows.Add(code, "货品" + code, "", "X9", "", unitWeight, "0", "0", "0", "3", "2", "XW1", "0");
            Service.Run("Gy_Material_Insert", material, colorTable);
        }

        internal static string[] Line(string matInCode, string quantity, string price, string conDate)
        {
            // Gives the five values `SubTable` expects after the two ID columns. Money is quantity
            // × price, for example "10" and "3.5" give 35.0.
            return new[] { matInCode, quantity, price, (decimal.Parse(quantity) * decimal.Parse(price)).ToString(), conDate };
        }

        internal static int Insert(string baccCode, string billDate, params string[][] lines)
        {
            DataSet result = Service.Run("Xs_Order_Insert", MainTable(baccCode, billDate), SubTable(lines));
            // Returns the ID the server assigned, taken from the BillIdCode table.
            return (int)result.Tables["BillIdCode"].Rows[0]["BillId"];
        }

        private static DataTable MainTable(string baccCode, string billDate)
        {
            DataTable table = Columns("BillMainDataTable", "OrderMainID", "OrderCode", "BillDate", "KjYear", "Period", "PersonCode",
                "BaccCode", "Maker", "MakeDate", "Remark", "MDefineItem", "10");
            // The IDs are left null for the server to fill. KjYear is always "2026", and Period is
            // the month part, for example "2026/12/14" gives "12". The remaining columns keep
            // their defaults.
            table.Rows.Add(null, null, billDate, "2026", billDate.Split('/')[1], "XP1", baccCode, "Admin", billDate);
            return table;
        }

        private static DataTable SubTable(params string[][] lines)
        {
            DataTable table = Columns("BillSubDataTable", "OrderMainID", "OrderSubID", "MatInCode", "Quantity", "Price", "FMoney", "ConDate",
                "BoxQuantity", "UnitWeight", "RemarkSub", "SDefineItem", "10");
            for (int i = 0; i < lines.Length; i++)
                table.Rows.Add(new object[] { null, (i + 1).ToString() }.Concat(lines[i]).ToArray());
            return table;
        }

        // the columns, then the ten define items named by the last two arguments
        private static DataTable Columns(string tableName, params string[] columns)
        {
            DataTable table = new DataTable(tableName);
            // Every argument except the last two becomes a column of its own.
            for (int i = 0; i < columns.Length - 2; i++) table.Columns.Add(columns[i]);
            // The last argument is a count and the one before it is a prefix, so ("MDefineItem",
            // "10") adds MDefineItem1 to MDefineItem10.
            for (int i = 1; i <= int.Parse(columns[columns.Length - 1]); i++) table.Columns.Add(columns[columns.Length - 2] + i);
            return table;
        }

        private static DataTable Id(int id, params string[] more)
        {
            // The extra arguments follow as further name/value pairs. For example, `Id(5,
            // "Checker", "Admin")` gives OrderMainID 5 and Checker Admin.
            return Service.NameValue("QueryCondition", new[] { "OrderMainID", id.ToString() }.Concat(more).ToArray());
        }

        private static string Refusal(string operationCode, params DataTable[] tables)
        {
            DataSet outDataSet;
            // Fails the test if the operation succeeds. Otherwise it returns the server's refusal
            // message, which the tests compare as it stands.
            Assert.False(Service.Call(operationCode, out outDataSet, tables));
            return Service.Message(outDataSet);
        }
    }
}
