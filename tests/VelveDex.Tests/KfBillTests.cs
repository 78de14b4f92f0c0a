/*
 * Drives the stock service end to end through named service calls and reads the current-quantity
 * table after each step. A static constructor seeds warehouses, a unit, one stock item, two
 * business partners and the operation types, and sets the calling user. Helpers build one-row main
 * and line tables, insert a bill, check a stock-in, and sum KM1's current quantity per warehouse.
 * Most tests record a quantity before acting and assert the difference, so they tolerate stock
 * that earlier runs left in the same database. KfFormTests reuses the table, key, bill and
 * stock-in helpers.
 */
using System.Data;
using System.Linq;
using VelveDex.Win.Common;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// Stock bills, posting and period close through the service, on warehouses K1 K2 KB KC and stock item KM1
    /// </summary>
    public class KfBillTests
    {
        /// <summary>
        /// The column lists end with a comma so MDefine can be appended directly; Table splits the
        /// joined string on commas, so without that comma the last column and the first custom
        /// field would fuse into one name.
        /// </summary>
        internal const string InOutMain = "InOutMainID,InOutCode,BillDate,KjYear,Period,WareHouseCode,OperationTypeCode,BaccCode,PersonCode,CountermanCode,Remark,Maker,MakeDate,OrderCode,";
        internal const string InOutSub = "InOutSubID,MatInCode,InQuantity,InMoney,OutQuantity,OutMoney,FactPrice,InReProfit,InReProfitRate,BoxQuantity,UnitWeight,RemarkSub,OrderCode,OrderMainID,OrderSubID,";
        /// <summary>
        /// Custom fields of the main table only; Table adds the SDefine fields to every table it
        /// builds.
        /// </summary>
        internal const string MDefine = "MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10";
        /// <summary>
        /// Default bill date in the text form the service takes; InOutBill reads the period from
        /// its second '/'-separated part.
        /// </summary>
        internal const string BillDate = "2026/1/15 0:00:00";

        /// <summary>
        /// Runs before the first test of the class touches it. INSERT IGNORE leaves rows that
        /// already exist in place, so repeated runs against one database do not fail on duplicate
        /// keys.
        /// </summary>
        static KfBillTests()
        {
            Service.Sql("INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('K1','一库'),('K2','二库'),('KB','期初库'),('KC','结账库');"
              + "INSERT IGNORE INTO Gy_Unit (UnitCode, UnitName) VALUES ('KU','件');"
              + "INSERT IGNORE INTO Gy_MaterialInfo (MaterialCode, MaterialName, UnitCode, UnitWeight) VALUES ('KM1','毛线','KU',10);"
              + "INSERT IGNORE INTO Gy_Material (MatInCode, MaterialCode) VALUES ('KM1','KM1');"
              + "INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType) VALUES ('KS','供应商','S'),('KK','客户','C');"
              + "INSERT IGNORE INTO Gy_OperationType (OperationTypeCode, BillCode, OperationTypeName, InOutFlag) VALUES "
              + "('102001','1020','采购',1),('102101','1021','退货',1),('103001','1030','销售',0),('103101','1031','退货',0),('104002','1040','其他',1),('104102','1041','其他',0)");
            // 测试程序的设定里没有 UserCode: 以 Admin 调用服务
            StaticVariable.OperationUserCode = "Admin";
        }

        /// <summary>
        /// IFNULL turns the no-row case into 0, so a warehouse that never held KM1 reads as 0
        /// rather than DBNull, which Convert.ToDecimal would reject.
        /// </summary>
        static decimal Stock(string wareHouse)
        {
            return System.Convert.ToDecimal(Service.Sql("SELECT IFNULL(SUM(NowQuantity),0) FROM Kf_NowQuantity WHERE WareHouseCode='" + wareHouse + "' AND MatInCode='KM1'").Rows[0][0]);
        }

        /// <summary>
        /// A one-row table with every given column, empty unless a value is given
        /// </summary>
        internal static DataTable Table(string name, string columns, params string[] values)
        {
            // Every column is an untyped string column; values alternate column name and value, so
            // ("MatInCode","KM1","InQuantity","10") fills two cells and leaves the others DBNull.
            DataTable table = new DataTable(name);
            foreach (string column in columns.Split(',')) table.Columns.Add(column);
            // Only SDefine fields the list does not already name are added, because adding a
            // second column with an existing name throws DuplicateNameException.
            table.Columns.AddRange(new[] { "SDefineItem1", "SDefineItem2", "SDefineItem3", "SDefineItem4", "SDefineItem5", "SDefineItem6", "SDefineItem7", "SDefineItem8", "SDefineItem9", "SDefineItem10" }
                .Where(c => !table.Columns.Contains(c)).Select(c => new DataColumn(c)).ToArray());
            // Rows.Add with no values appends a row of DBNull cells that the loop below then fills
            // pair by pair.
            DataRow row = table.Rows.Add();
            for (int i = 0; i < values.Length; i += 2) row[values[i]] = values[i + 1];
            return table;
        }

        /// <summary>
        /// Builds the QueryCondition key the bill calls take. With check set it also carries
        /// Checker and CheckDate, and after a check the bill shows Admin as its Checker.
        /// </summary>
        internal static DataTable Key(string idName, int id, bool check = false)
        {
            return check ? Service.NameValue("QueryCondition", idName, id.ToString(), "Checker", "Admin", "CheckDate", "2026/1/31 10:00:00")
                         : Service.NameValue("QueryCondition", idName, id.ToString());
        }

        /// <summary>
        /// Inserts a bill of the entity with one KM1 line at price 2 and returns the new id. The
        /// money column is the quantity column with Quantity replaced by Money, set to twice the
        /// quantity: OutQuantity 4 gives OutMoney 8. The period is the month part of the date.
        /// </summary>
        internal static int InOutBill(string entity, string wareHouse, string operationType, string quantityColumn, decimal quantity, string date = BillDate)
        {
            DataSet result = Service.Run("Kf_" + entity + "_Insert",
                Table("BillMainDataTable", InOutMain + MDefine, "BillDate", date, "KjYear", "2026", "Period", date.Split('/')[1], "WareHouseCode", wareHouse,
                      "OperationTypeCode", operationType, "BaccCode", "KS", "Maker", "Admin", "MakeDate", date),
                Table("BillSubDataTable", InOutSub, "InOutSubID", "1", "MatInCode", "KM1", quantityColumn, quantity.ToString(),
                      quantityColumn.Replace("Quantity", "Money"), (quantity * 2).ToString(), "FactPrice", "2"));
            // The cast unboxes, so BillId must come back as a boxed Int32 or this throws
            // InvalidCastException.
            return (int)result.Tables["BillIdCode"].Rows[0]["BillId"];
        }

        /// <summary>
        /// Stock only changes when a bill is checked, so this inserts an other-in bill (operation
        /// 104002, an in type in the seed) and checks it at once.
        /// </summary>
        internal static void StockIn(string wareHouse, decimal quantity)
        {
            Service.Run("Kf_OtherIn_Check", Key("InOutMainID", InOutBill("OtherIn", wareHouse, "104002", "InQuantity", quantity), true));
        }

        /// <summary>
        /// Each row pairs an entity with its operation type, the line column it books on and the
        /// sign of the stock change on check: a purchase return books InQuantity yet lowers stock,
        /// a sales return books OutQuantity yet raises it.
        /// </summary>
        [Theory]
        [InlineData("StockIn", "102001", "InQuantity", 1)]
        [InlineData("StockExit", "102101", "InQuantity", -1)]
        [InlineData("SellOut", "103001", "OutQuantity", -1)]
        [InlineData("SellExit", "103101", "OutQuantity", 1)]
        [InlineData("OtherIn", "104002", "InQuantity", 1)]
        [InlineData("OtherOut", "104102", "OutQuantity", -1)]
        public void InOutBillGoesThroughItsLife(string entity, string operationType, string quantityColumn, int direction)
        {
            // Stocks 50 first so the outgoing kinds hold enough for 12 to pass the stock rule
            // tested below.
            StockIn("K1", 50);
            decimal before = Stock("K1");
            int id = InOutBill(entity, "K1", operationType, quantityColumn, 10);
            // A single condition on InOutMainID equal to the new id; the query must find exactly
            // this bill.
            DataTable qc = Table("QueryCondition", "Name,Value,FieldName,DataType,QueryConnectionType", "Value", id.ToString(), "FieldName", "InOutMainID", "DataType", "1", "QueryConnectionType", "0");
            Assert.Single(Service.Run("Kf_" + entity + "_ConditionQuery", qc).Tables["BaseSetDataTable"].Rows);

            DataSet one = Service.Run("Kf_" + entity + "_QueryOne", Key("InOutMainID", id));
            Assert.Equal(10m, one.Tables["BillSubDataTable"].Rows[0][quantityColumn]);
            // Edits the loaded line in place and sends copies of both tables. A DataTable can
            // belong to only one DataSet, and Copy gives new tables with the edited values that
            // belong to none.
            one.Tables["BillSubDataTable"].Rows[0][quantityColumn] = 12;
            Service.Run("Kf_" + entity + "_Update", one.Tables["BillMainDataTable"].Copy(), one.Tables["BillSubDataTable"].Copy());
            Assert.Equal(12m, Service.Run("Kf_" + entity + "_QueryCollect2", Key("InOutMainID", id)).Tables["BillSubDataTable"].Rows[0][quantityColumn]);
            Assert.Equal(12m, Service.Run("Kf_" + entity + "_QueryCollect1", Key("InOutMainID", id)).Tables["BillSubDataTable"].Rows[0][quantityColumn]);

            Service.Run("Kf_" + entity + "_Check", Key("InOutMainID", id, true));
            // Checking posts the line at the edited 12: with 50 before, a sale leaves 38 and a
            // sales return gives 62.
            Assert.Equal(before + direction * 12, Stock("K1"));
            Assert.Equal("Admin", Service.Run("Kf_" + entity + "_QueryOne", Key("InOutMainID", id)).Tables["BillMainDataTable"].Rows[0]["Checker"]);
            DataSet refused;
            // A checked bill is read-only: the update is refused with the expected message and the
            // delete is refused too.
            Assert.False(Service.Call("Kf_" + entity + "_Update", out refused, one.Tables["BillMainDataTable"].Copy(), one.Tables["BillSubDataTable"].Copy()));
            Assert.Contains("已审核", Service.Message(refused));
            Assert.False(Service.Call("Kf_" + entity + "_Delete", out refused, Key("InOutMainID", id)));

            // Unchecking reverses the posting exactly and makes the bill deletable again.
            Service.Run("Kf_" + entity + "_AbandonCheck", Key("InOutMainID", id));
            Assert.Equal(before, Stock("K1"));
            Service.Run("Kf_" + entity + "_Delete", Key("InOutMainID", id));
            // Once deleted, the bill can no longer be loaded.
            Assert.False(Service.Call("Kf_" + entity + "_QueryOne", out refused, Key("InOutMainID", id)));
        }

        [Fact]
        public void IssuingMoreThanIsInStockIsRefused()
        {
            decimal before = Stock("K2");
            // Asks for one more than K2 holds, so the stock rule must refuse whatever K2 has; with
            // K2 at 0 the bill is for 1.
            int id = InOutBill("OtherOut", "K2", "104102", "OutQuantity", before + 1);
            DataSet refused;
            Assert.False(Service.Call("Kf_OtherOut_Check", out refused, Key("InOutMainID", id, true)));
            Assert.Contains("出库数量不可大于当前存货量", Service.Message(refused));
            Assert.Equal(before, Stock("K2"));
            // The refused check must leave the bill unchecked, with a NULL Checker, as well as
            // leave stock unchanged.
            Assert.True(System.Convert.IsDBNull(Service.Sql("SELECT Checker FROM Gy_InOutMain WHERE InOutMainID=" + id).Rows[0][0]));
        }

        [Fact]
        public void TransferMovesStockBetweenWarehouses()
        {
            StockIn("K1", 30);
            decimal out1 = Stock("K1"), in2 = Stock("K2");
            string main = "MoveMainID,MoveCode,BillDate,KjYear,Period,WareHouseOutCode,PersonOutCode,WareHouseInCode,PersonInCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,";
            // Price and money are sent as 0; only the quantity of 25 matters for the stock
            // movement.
            int id = (int)Service.Run("Kf_Move_Insert",
                Table("BillMainDataTable", main + MDefine, "BillDate", BillDate, "KjYear", "2026", "Period", "1", "WareHouseOutCode", "K1", "WareHouseInCode", "K2", "Maker", "Admin"),
                Table("BillSubDataTable", "MoveSubID,MatInCode,Quantity,Price,FMoney,RemarkSub", "MoveSubID", "1", "MatInCode", "KM1", "Quantity", "25", "Price", "0", "FMoney", "0"))
                .Tables["BillIdCode"].Rows[0]["BillId"];
            DataTable sub = Service.Run("Kf_Move_QueryOne", Key("MoveMainID", id)).Tables["BillSubDataTable"];
            // The line was sent with no BoxQuantity, and for 25 units of KM1 the loaded bill shows
            // 3.
            Assert.Equal(3m, System.Convert.ToDecimal(sub.Rows[0]["BoxQuantity"]));
            Assert.Equal(25m, Service.Run("Kf_Move_QueryCollect2", Key("MoveMainID", id)).Tables["BillSubDataTable"].Rows[0]["Quantity"]);

            // One check moves the 25 out of K1 and into K2.
            Service.Run("Kf_Move_Check", Key("MoveMainID", id, true));
            Assert.Equal(out1 - 25, Stock("K1"));
            Assert.Equal(in2 + 25, Stock("K2"));
            DataTable now = Service.Run("Kf_Move_QueryNowQuantity", Service.NameValue("InParameter", "WareHouseCode", "K2", "MatInCode", "'','KM1'")).Tables["ReturnTable"];
            Assert.Equal(in2 + 25, now.Rows[0]["NowQuantity"]);
            // The quote query with an empty condition must list K2 with its new total.
            DataTable quote = Service.Run("Kf_Move_QuoteQuery", Service.NameValue("QueryCondition")).Tables["ReturnTable"];
            Assert.Contains(quote.Rows.Cast<DataRow>(), r => r["WareHouseCode"].ToString() == "K2" && (decimal)r["NowQuantity"] == in2 + 25);
            // Unchecking restores K1, and only then is the bill deleted.
            Service.Run("Kf_Move_AbandonCheck", Key("MoveMainID", id));
            Assert.Equal(out1, Stock("K1"));
            Service.Run("Kf_Move_Delete", Key("MoveMainID", id));
        }

        [Fact]
        public void StocktakingBooksTheDifference()
        {
            StockIn("K1", 20);
            decimal book = Stock("K1");
            string main = "InventoryMainID,InventoryCode,BillDate,KjYear,Period,WareHouseCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,";
            // The line states the book quantity and a count 4 lower, with the difference of -4
            // given explicitly.
            int id = (int)Service.Run("Kf_Inventory_Insert",
                Table("BillMainDataTable", main + MDefine, "BillDate", BillDate, "KjYear", "2026", "Period", "1", "WareHouseCode", "K1", "Maker", "Admin"),
                Table("BillSubDataTable", "InventorySubID,MatInCode,AccQuantity,InveQuantity,DiffQuantity,Cause,RemarkSub", "InventorySubID", "1", "MatInCode", "KM1",
                      "AccQuantity", book.ToString(), "InveQuantity", (book - 4).ToString(), "DiffQuantity", "-4"))
                .Tables["BillIdCode"].Rows[0]["BillId"];
            // NameValue's two columns are renamed FTYPE and FVALUE; the W row carries the
            // warehouse code and the M row the item list in parentheses.
            DataTable condition = Service.NameValue("ConditionTable", "W", "K1", "M", "('KM1')");
            condition.Columns[0].ColumnName = "FTYPE";
            condition.Columns[1].ColumnName = "FVALUE";
            // The refresh must report the same book quantity the stock table holds.
            Assert.Equal(book, Service.Run("Kf_Inventory_RefreshData", condition, Service.NameValue("QueryCondition")).Tables["BaseSetDataTable"].Rows[0]["NowQuantity"]);
            Service.Run("Kf_Inventory_Check", Key("InventoryMainID", id, true));
            // Checking books the difference, so stock drops by 4.
            Assert.Equal(book - 4, Stock("K1"));
            Assert.Equal(-4m, Service.Run("Kf_Inventory_QueryCollect1", Key("InventoryMainID", id)).Tables["BillSubDataTable"].Rows[0]["DiffQuantity"]);
            Service.Run("Kf_Inventory_AbandonCheck", Key("InventoryMainID", id));
            Assert.Equal(book, Stock("K1"));
            // No bill with bill code 1041 and operation type 104101 may remain after unchecking;
            // COUNT comes back as Int64, hence 0L rather than 0.
            Assert.Equal(0L, Service.Sql("SELECT COUNT(*) FROM Gy_InOutMain WHERE BillCode='1041' AND OperationTypeCode='104101'").Rows[0][0]);
        }

        [Fact]
        public void OpeningStockThenClosingTheOpeningBalances()
        {
            // An opening bill of 7 at price 2, so the third collect view shows money 14.
            int id = InOutBill("Begin", "KB", "101001", "InQuantity", 7);
            Assert.Equal(14m, Service.Run("Kf_Begin_QueryCollect3", Key("InOutMainID", id)).Tables["BillSubDataTable"].Rows[0]["InMoney"]);
            // The same table goes to three calls, so each call gets a copy.
            DataTable warehouse = Service.NameValue("DisposeWareHouse", "WareHouse", "KB");
            DataSet refused;
            // The opening close is refused while the bill is unchecked, and the same close
            // succeeds once it is checked.
            Assert.False(Service.Call("Kf_StartCheck_StartCheck", out refused, warehouse.Copy()));
            Service.Run("Kf_Begin_Check", Key("InOutMainID", id, true));
            Assert.Equal(7m, Stock("KB"));

            // After the close KB is listed as closed, and unchecking its opening bill is refused
            // with the expected message.
            Service.Run("Kf_StartCheck_StartCheck", warehouse.Copy());
            DataSet lists = Service.Run("Kf_StartCheck_WareHouseQuery", Service.NameValue("QueryCondition", "Maker", "Admin"));
            Assert.Contains(lists.Tables["DisposeWareHouseYes"].Rows.Cast<DataRow>(), r => r["WareHouseCode"].ToString() == "KB");
            Assert.False(Service.Call("Kf_Begin_AbandonCheck", out refused, Key("InOutMainID", id)));
            Assert.Contains("期初已结帐", Service.Message(refused));

            // Reopening the opening balances allows the uncheck, which takes KB back to 0.
            Service.Run("Kf_StartCheck_StartNoCheck", warehouse.Copy());
            Service.Run("Kf_Begin_AbandonCheck", Key("InOutMainID", id));
            Assert.Equal(0m, Stock("KB"));
        }

        [Fact]
        public void MonthEndCloseOfAWarehouseThenReopen()
        {
            StockIn("KC", 9);
            // NowKjQj carries the open accounting year and period, which are passed on with the
            // warehouse to close it.
            DataSet lists = Service.Run("Kf_EndCheck_WareHouseQuery", Service.NameValue("QueryCondition", "Maker", "Admin"));
            DataRow now = lists.Tables["NowKjQj"].Rows[0];
            Assert.Equal("2026.01", now["KjYearPeriod"]);
            DataTable warehouse = Service.NameValue("DisposeWareHouse", "WareHouse", "KC", "KjYear", now["KjYear"].ToString(), "Period", now["Period"].ToString());

            Service.Run("Kf_EndCheck_Check", warehouse.Copy());
            // The closed period's end quantity for KC must equal the 9 just booked.
            Assert.Equal(9m, Service.Sql("SELECT SUM(EndQuantity) FROM Kf_MonthBalance WHERE KjYear=2026 AND Period=1 AND WareHouseCode='KC'").Rows[0][0]);
            DataSet refused;
            // A bill in the closed period is refused, while one dated in a later month is still
            // accepted.
            Assert.False(Service.Call("Kf_OtherIn_Insert", out refused,
                Table("BillMainDataTable", InOutMain + MDefine, "BillDate", BillDate, "KjYear", "2026", "Period", "1", "WareHouseCode", "KC"),
                Table("BillSubDataTable", InOutSub, "InOutSubID", "1", "MatInCode", "KM1", "InQuantity", "1")));
            Assert.Contains("已结帐", Service.Message(refused));
            InOutBill("OtherIn", "KC", "104002", "InQuantity", 1, "2026/2/3 0:00:00");

            // Reopening removes every month balance of KC, and a stock-in in the reopened period
            // must succeed again.
            Service.Run("Kf_EndCheck_NoCheck", warehouse.Copy());
            Assert.Equal(0L, Service.Sql("SELECT COUNT(*) FROM Kf_MonthBalance WHERE WareHouseCode='KC'").Rows[0][0]);
            StockIn("KC", 1);
        }

        [Fact]
        public void RebuildingCurrentStockGivesTheSameQuantities()
        {
            StockIn("K2", 5);
            // Snapshot of every current-quantity row, taken before they are all zeroed across all
            // warehouses.
            DataTable before = Service.Sql("SELECT WareHouseCode, MatInCode, NowQuantity FROM Kf_NowQuantity ORDER BY 1, 2");
            Service.Sql("UPDATE Kf_NowQuantity SET NowQuantity = 0");
            // DeleteFlag 0 with K2 returns rebuilt figures, and KM1's must match what the table
            // now holds for K2.
            DataTable rebuilt = Service.Run("Gy_NowQuanAdJust_NowQuanAdJust", Service.NameValue("QueryCondition", "DeleteFlag", "0", "WareHouseCode", "K2")).Tables["ReturnTable"];
            Assert.Equal(Stock("K2"), rebuilt.Rows.Cast<DataRow>().Single(r => r["MatInCode"].ToString() == "KM1")["NowQuantity"]);
            // DeleteFlag 1 with no warehouse rebuilds the whole table.
            Service.Run("Gy_NowQuanAdJust_NowQuanAdJust", Service.NameValue("QueryCondition", "DeleteFlag", "1"));
            DataTable after = Service.Sql("SELECT WareHouseCode, MatInCode, NowQuantity FROM Kf_NowQuantity WHERE NowQuantity <> 0 ORDER BY 1, 2");
            // Rows are compared as "warehouse/item/quantity" text in the same order, with zero
            // rows dropped on both sides, so zeros that the rebuild keeps or drops do not matter.
            Assert.Equal(before.Rows.Cast<DataRow>().Where(r => (decimal)r[2] != 0).Select(r => r[0] + "/" + r[1] + "/" + r[2]),
                         after.Rows.Cast<DataRow>().Select(r => r[0] + "/" + r[1] + "/" + r[2]));
        }
    }
}
