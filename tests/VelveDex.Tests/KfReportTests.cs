/*
 * Posts a small set of stock bills through the service and checks the figures each stock report
 * returns against hand-worked numbers. The static constructor inserts lookup rows for warehouses,
 * units, categories, colours, items, a customer, a salesman and operation types, then posts the
 * bills in date order. It keeps three bill ids in static fields, and the detail test expects those
 * ids in its report rows. Bill, WareHouses and Query build the tables every call sends, and
 * Figures flattens report rows into strings so one assertion compares whole rows. Every test reads
 * the same posted bills, so changing one seeded quantity shifts expected figures in several tests.
 */
using System.Data;
using System.Linq;
using VelveDex.Win.Common;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// Stock reports through the service, on bills made and checked once in warehouses R1 R2: stock item WM1 (category
    /// R1) and WM2 in colours RR and RB (category R2). January: WM1 10 (100), WM2.RR 4 (40) in R1; February: WM1 10 (100)
    /// and WM2.RB 1 (10) bought, WM1 3 sold (for 45, cost 30), WM1 100 bought but not checked, WM1 2 moved to R2;
    /// March: WM1 1 (10) in.
    /// </summary>
    public class KfReportTests
    {
        /// <summary>
        /// Service ids of the February purchase, sale and move; the detail test expects them in its
        /// InOutMainID column.
        /// </summary>
        static readonly int Bought, Sold, Moved;

        /// <summary>
        /// Lookup rows go in first because the bills below name them; the bills are posted in date
        /// order, January to March.
        /// </summary>
        static KfReportTests()
        {
            // INSERT IGNORE leaves an existing row with the same key as it is. WM2 is
            // colour-tracked through two variants while WM1 has a NULL colour. The limits drive
            // the warning test: WM1 has safe quantity 20, WM2.RR has upper 10 and lower 5, and
            // WM2.RB has upper 3 and lower 1. InOutFlag is 1 for the purchase and other-in types
            // and 0 for the sale.
            Service.Sql("INSERT IGNORE INTO Gy_WareHouse (WareHouseCode, WareHouseName) VALUES ('R1','报表一库'),('R2','报表二库');"
              + "INSERT IGNORE INTO Gy_Unit (UnitCode, UnitName) VALUES ('RU','双');"
              + "INSERT IGNORE INTO Gy_MaterialSort (MaterialSortCode, MaterialSortName) VALUES ('R1','报表鞋'),('R2','报表袜');"
              + "INSERT IGNORE INTO Gy_Color (ColorCode, ColorName) VALUES ('RR','红'),('RB','蓝');"
              + "INSERT IGNORE INTO Gy_MaterialInfo (MaterialCode, MaterialName, MaterialSortCode, UnitCode, IsColor) VALUES ('WM1','皮鞋','R1','RU',0),('WM2','棉袜','R2','RU',1);"
              + "INSERT IGNORE INTO Gy_Material (MatInCode, MaterialCode, ColorCode, SafeQuantity, HighStorage, LowStorage) VALUES "
              + "('WM1','WM1',NULL,20,0,0),('WM2.RR','WM2','RR',0,10,5),('WM2.RB','WM2','RB',0,3,1);"
              + "INSERT IGNORE INTO Gy_Bacc (BaccCode, BaccName, BaccType) VALUES ('RC','报表客户','C');"
              + "INSERT IGNORE INTO Gy_Person (PersonCode, PersonName) VALUES ('RP','业务员');"
              + "INSERT IGNORE INTO Gy_OperationType (OperationTypeCode, BillCode, OperationTypeName, InOutFlag) VALUES "
              + "('102001','1020','采购',1),('103001','1030','销售',0),('104002','1040','其他',1)");
            // Opening stock in R1 at price 10: WM1 10 for 100 and WM2.RR 4 for 40.
            Bill("OtherIn", "104002", "2026/1/10 0:00:00", true, "WM1", "InQuantity", "10", "100", "WM2.RR", "InQuantity", "4", "40");
            Bought = Bill("StockIn", "102001", "2026/2/3 0:00:00", true, "WM1", "InQuantity", "10", "100", "WM2.RB", "InQuantity", "1", "10");
            // Sale of 3 WM1 for 45, so FactPrice is 15; the reports cost it at the running price
            // of 10, which gives 30.
            Sold = Bill("SellOut", "103001", "2026/2/5 0:00:00", true, "WM1", "OutQuantity", "3", "45");
            // Left unchecked, so the 100 units appear only where a report is given
            // IncludeNoCheckBill.
            Bill("StockIn", "102001", "2026/2/6 0:00:00", false, "WM1", "InQuantity", "100", "1000");
            // The move has its own main columns (out and in warehouse and person), so it cannot go
            // through Bill.
            string main = "MoveMainID,MoveCode,BillDate,KjYear,Period,WareHouseOutCode,PersonOutCode,WareHouseInCode,PersonInCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,";
            // Price and money go in as 0, yet the reports below expect money 20 for these 2 units
            // (price 10).
            Moved = (int)Service.Run("Kf_Move_Insert",
                KfBillTests.Table("BillMainDataTable", main + KfBillTests.MDefine, "BillDate", "2026/2/10 0:00:00", "KjYear", "2026", "Period", "2", "WareHouseOutCode", "R1", "WareHouseInCode", "R2", "Maker", "Admin"),
                KfBillTests.Table("BillSubDataTable", "MoveSubID,MatInCode,Quantity,Price,FMoney,RemarkSub", "MoveSubID", "1", "MatInCode", "WM1", "Quantity", "2", "Price", "0", "FMoney", "0"))
                .Tables["BillIdCode"].Rows[0]["BillId"];
            // The move is checked by MoveMainID, not InOutMainID.
            Service.Run("Kf_Move_Check", KfBillTests.Key("MoveMainID", Moved, true));
            // This March receipt brings WM1 in R1 to 10 + 10 − 3 − 2 + 1 = 16.
            Bill("OtherIn", "104002", "2026/3/6 0:00:00", true, "WM1", "InQuantity", "1", "10");
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so the operating user is set again before
        /// every test.
        /// </summary>
        public KfReportTests()
        {
            // 程序的启动 (StartTests) 会重读设定里的用户: 以 Admin 调用服务
            StaticVariable.OperationUserCode = "Admin";
        }

        /// <summary>
        /// A bill of warehouse R1 for customer RC and salesman RP; each line is stock item, quantity column, quantity, money
        /// </summary>
        static int Bill(string entity, string operationType, string date, bool check, params string[] lines)
        {
            // Rows are cleared so the sub table holds only the lines passed in.
            DataTable sub = KfBillTests.Table("BillSubDataTable", KfBillTests.InOutSub);
            sub.Rows.Clear();
            // Lines come in groups of four; a trailing partial group would index past the end of
            // the array.
            for (int i = 0; i < lines.Length; i += 4)
            {
                DataRow row = sub.Rows.Add();
                // Sub ids are numbered 1, 2, … in line order.
                row["InOutSubID"] = i / 4 + 1;
                row["MatInCode"] = lines[i];
                // The caller names the quantity column, InQuantity or OutQuantity.
                row[lines[i + 1]] = lines[i + 2];
                // The money column is derived from that name: InQuantity becomes InMoney and
                // OutQuantity becomes OutMoney.
                row[lines[i + 1].Replace("Quantity", "Money")] = lines[i + 3];
                // Unit price is money over quantity, for example 45 / 3 = 15 for the sale; a zero
                // quantity throws DivideByZeroException.
                row["FactPrice"] = decimal.Parse(lines[i + 3]) / decimal.Parse(lines[i + 2]);
            }
            // The period is the month part of the date, for example "2026/2/3 0:00:00" gives "2",
            // so dates must be written year/month/day with slashes. Every bill goes into R1 for RC
            // and RP.
            int id = (int)Service.Run("Kf_" + entity + "_Insert",
                KfBillTests.Table("BillMainDataTable", KfBillTests.InOutMain + KfBillTests.MDefine, "BillDate", date, "KjYear", "2026", "Period", date.Split('/')[1],
                                  "WareHouseCode", "R1", "OperationTypeCode", operationType, "BaccCode", "RC", "CountermanCode", "RP", "Maker", "Admin", "MakeDate", date), sub)
                .Tables["BillIdCode"].Rows[0]["BillId"];
            // The check uses the id the insert returned, keyed as InOutMainID.
            if (check) Service.Run("Kf_" + entity + "_Check", KfBillTests.Key("InOutMainID", id, true));
            return id;
        }

        static DataTable WareHouses(params string[] codes)
        {
            // A one-column table of warehouse codes that goes to the service beside the query
            // conditions.
            DataTable table = new DataTable("Table1");
            table.Columns.Add("WareHouseCode");
            foreach (string code in codes) table.Rows.Add(code);
            return table;
        }

        /// <summary>
        /// The report's rows as "key:column=value …" texts of the given columns, keyed by the first column
        /// </summary>
        static string[] Figures(DataTable table, params string[] columns)
        {
            // Decimals print as "0.##", so 170.00 shows as "170" and 12.5 as "12.5". Other values
            // use ToString, so an empty or DBNull colour prints as nothing and leaves a double
            // space, as in "WM1  17 170".
            return table.Rows.Cast<DataRow>().Select(r => string.Join(" ", columns.Select(c => r[c] is decimal ? ((decimal)r[c]).ToString("0.##") : r[c].ToString()))).ToArray();
        }

        static DataTable Query(string operationCode, params string[] conditions)
        {
            // Name/value pairs become the QueryCondition table, and every report queried this way
            // gets the warehouse list R1.
            return Service.Run(operationCode, Service.NameValue("QueryCondition", conditions), WareHouses("R1")).Tables["ReturnTable"];
        }

        [Fact]
        public void HistoricalAndCurrentQuantity()
        {
            // On 5 Feb, R1 holds WM1 10 + 10 − 3 = 17 at 170, so the sale dated that day is
            // counted.
            DataTable ago = Query("Kf_AgoQuanQuery_Query", "QueryDate", "2026-02-05", "WareHouseCode", "R1");
            Assert.Equal(new[] { "WM1  17 170", "WM2 RB 1 10", "WM2 RR 4 40" }, Figures(ago, "MaterialCode", "ColorCode", "NowQuantity", "NowMoney"));
            // On 31 Jan only the January receipt exists, 10 units.
            ago = Query("Kf_AgoQuanQuery_Query", "QueryDate", "2026-01-31", "MaterialCode", "WM1");
            Assert.Equal(new[] { "WM1 10" }, Figures(ago, "MaterialCode", "NowQuantity"));

            // Current WM1 in R1 is 10 + 10 − 3 − 2 + 1 = 16 at 160.
            Assert.Equal(new[] { "WM1 16 160" }, Figures(Query("Kf_NowQuanQuery_Query", "WareHouseCode", "R1", "MaterialCode", "WM1"), "MaterialCode", "NowQuantity", "NowMoney"));
            // Without a WareHouseCode condition the totals take in R2 as well: category R1 is
            // WM1's 16 + 2 = 18, and category R2 is WM2's 4 + 1 = 5.
            Assert.Equal(new[] { "R1 报表鞋 18", "R2 报表袜 5" },
                Figures(Query("Kf_NowQuanQuery_Query", "IsMaterialSort", "1", "MaterialSortCode", "R"), "MaterialSortCode", "MaterialSortName", "NowQuantity"));
            // WM1 has no colour, so its row prints with an empty colour key.
            Assert.Equal(new[] { " 16", "RB 1", "RR 4" }, Figures(Query("Kf_NowQuanQuery_Query", "IsColor", "1", "WareHouseCode", "R1"), "ColorCode", "NowQuantity"));
            // The 2 moved units show up under R2.
            Assert.Equal(new[] { "R1 16", "R2 2" }, Figures(Query("Kf_NowQuanQuery_Query", "IsWareHouse", "1", "MaterialCode", "WM1"), "WareHouseCode", "NowQuantity"));
            // Operation ">0" keeps only rows with a positive quantity.
            Assert.Equal(new[] { "RR 4" }, Figures(Query("Kf_NowQuanQuery_Query", "IsColor", "1", "IsMaterial", "1", "MaterialCode", "WM2", "ColorCode", "RR", "Operation", ">0"), "ColorCode", "NowQuantity"));
            // No WM1 row is negative, so "<0" returns nothing.
            Assert.Empty(Query("Kf_NowQuanQuery_Query", "MaterialCode", "WM1", "Operation", "<0").Rows);
        }

        [Fact]
        public void ReceiptsAndIssuesPerPeriod()
        {
            string[] period = { "KjYearBegin", "2026", "PeriodBegin", "2", "KjYearEnd", "2026", "PeriodEnd", "3" };
            string[] columns = { "Period", "MaterialCode", "ColorCode", "StartQuantity", "StartMoney", "InQuantity", "InMoney", "OutQuantity", "OutMoney", "EndQuantity", "EndPrice", "EndMoney" };
            // Period 2 for WM1: start 10/100, in 10/100, out 5/50 (3 sold plus 2 moved at 10), end
            // 15 at price 10, which is 150; the unchecked 100 is left out. Each period's start
            // equals the previous period's end.
            Assert.Equal(new[] { "2 WM1  10 100 10 100 5 50 15 10 150", "2 WM2 RB 0 0 1 10 0 0 1 10 10", "2 WM2 RR 4 40 0 0 0 0 4 10 40",
                                 "3 WM1  15 150 1 10 0 0 16 10 160", "3 WM2 RB 1 10 0 0 0 0 1 10 10", "3 WM2 RR 4 40 0 0 0 0 4 10 40" },
                Figures(Query("Kf_InOutCollectInfo_ConditionQuery", period), columns));

            // 按分类; 含未审核单据; 两个仓库 (调拨在其间不增不减)
            Assert.Equal(new[] { "2 报表鞋 110 115", "2 报表袜 1 5", "3 报表鞋 1 116", "3 报表袜 0 5" },
                Figures(Query("Kf_InOutCollectFundInfo_ConditionQuery", period.Concat(new[] { "IsMaterialSort", "1", "IncludeNoCheckBill", "1" }).ToArray()),
                        "Period", "MaterialSortName", "InQuantity", "EndQuantity"));
            // The fund query above shows in 110 (10 checked plus 100 unchecked) and end 115 = 10 +
            // 110 − 5. Here, with R1 and R2, the move counts on both sides: period 2 in 12 = 10 +
            // 2 and out 5 = 3 + 2, end 17 = 15 + 2; period 3 adds 1, giving 18.
            DataTable both = Service.Run("Kf_InOutCollectInfo_ConditionQuery", Service.NameValue("QueryCondition", period.Concat(new[] { "IsMaterial", "1", "MaterialCode", "WM1" }).ToArray()),
                                         WareHouses("R1", "R2")).Tables["ReturnTable"];
            Assert.Equal(new[] { "2 12 5 17", "3 1 0 18" }, Figures(both, "Period", "InQuantity", "OutQuantity", "EndQuantity"));
            // The report's warehouse list must contain R2 by name.
            Assert.Contains(Service.Run("Kf_InOutCollectInfo_WareHouse").Tables["ReturnTable"].Rows.Cast<DataRow>(), r => r["WareHouseName"].ToString() == "报表二库");
        }

        [Fact]
        public void ReceiptAndIssueDetailOneRowPerBillLine()
        {
            string[] condition = { "KjYearBegin", "2026", "PeriodBegin", "2", "KjYearEnd", "2026", "PeriodEnd", "2", "IsMaterial", "1", "MaterialCode", "WM1" };
            // Each row reads bill code, bill id, start, net change, end quantity and end money. In
            // R1 the purchase goes 10→20, the sale 20→17 and the move out 17→15, with money at 10
            // a unit.
            string[] expected = { "1020 " + Bought + " 10 10 20 200", "1030 " + Sold + " 20 -3 17 170", "1080 " + Moved + " 17 -2 15 150" };
            // Both detail reports must return the same rows.
            foreach (string report in new[] { "Kf_InOutDetailInfo", "Kf_InOutDetailFundInfo" })
            {
                DataTable detail = Query(report + "_ConditionQuery", condition);
                Assert.Equal(expected, detail.Rows.Cast<DataRow>().Select(r => string.Join(" ", r["BillCode"], r["InOutMainID"], ((decimal)r["StartQuantity"]).ToString("0"),
                    ((decimal)r["InQuantity"] - (decimal)r["OutQuantity"]).ToString("0"), ((decimal)r["EndQuantity"]).ToString("0"), ((decimal)r["EndMoney"]).ToString("0"))));
                // The first row's start price is 100 / 10 = 10, and its EndReProfit is 0.
                Assert.Equal(new object[] { 0m, 10m }, new[] { detail.Rows[0]["EndReProfit"], detail.Rows[0]["StartPrice"] });
            }
            // With IncludeNoCheckBill, exactly one row holds the unchecked purchase of 100.
            Assert.Single(Query("Kf_InOutDetailInfo_ConditionQuery", condition.Concat(new[] { "IncludeNoCheckBill", "1" }).ToArray()).Rows.Cast<DataRow>(),
                          r => (decimal)r["InQuantity"] == 100);
            Assert.NotEmpty(Service.Run("Kf_StockInFundInfo_WareHouse").Tables["ReturnTable"].Rows);
        }

        /// <summary>
        /// The day reports take date ranges, written with dashes in one case and slashes in the
        /// other; the month report takes periods. lastItem is the suffix expected on the last
        /// TMoveOut grid column.
        /// </summary>
        [Theory]
        [InlineData("Kf_OperationDayInfo", "StartDate,2026-02-01,EndDate,2026-02-28", "Money")]
        [InlineData("Kf_OperationDayFundInfo", "StartDate,2026/2/1,EndDate,2026/2/28", "ReProfit")]
        [InlineData("Kf_OperationMonthFundInfo", "KjYearBegin,2026,PeriodBegin,2,KjYearEnd,2026,PeriodEnd,2", "ReProfit")]
        public void DayAndMonthSummariesByOperationType(string report, string range, string lastItem)
        {
            // The range string is split on commas into name/value pairs, with MaterialCode WM1
            // added at the end.
            DataSet result = Service.Run(report + "_ConditionQuery", Service.NameValue("QueryCondition", (range + ",MaterialCode,WM1").Split(',')), WareHouses("R1"));
            // One column per operation type seen for WM1 in February: the purchase (in), the sale
            // (out) and the move out. The names are sorted because the report's order is not
            // asserted.
            Assert.Equal(new[] { "T102001 1", "T103001 0", "TMoveOut 0" }, Figures(result.Tables["OperationTypeTable"], "ColumnName", "InOutFlag").OrderBy(s => s));
            // Start 10; purchase 10/100, which is also the whole in total; sale 3 at cost 30, not
            // its price of 45; move 2/20; end 15/150.
            Assert.Equal(new[] { "10 10 100 10 100 3 30 2 20 15 150" },
                Figures(result.Tables["ReturnTable"], "StartQuantity", "T102001Quantity", "T102001Money", "InQuantity", "InMoney", "T103001Quantity", "T103001Money",
                        "TMoveOutQuantity", "TMoveOutMoney", "EndQuantity", "EndMoney"));
            DataTable grid = result.Tables["GridList"];
            Assert.Contains(grid.Rows.Cast<DataRow>(), r => r["FieldsName"].ToString() == "T102001Quantity" && r["HeaderText1"].ToString() == "入库" && r["HeaderText2"].ToString() == "采购");
            // The plain day report has 9 T-prefixed grid fields and the fund reports have 12.
            Assert.Equal(lastItem == "Money" ? 9 : 12, grid.Rows.Cast<DataRow>().Count(r => r["FieldsName"].ToString().StartsWith("T")));
            Assert.Contains(grid.Rows.Cast<DataRow>(), r => r["FieldsName"].ToString() == "TMoveOut" + lastItem);
        }

        [Fact]
        public void StockCardOfOneMaterial()
        {
            // Open ends are passed as the literal text "null", and the warehouses as one
            // comma-joined value.
            DataTable condition = Service.NameValue("InParameter", "WareHouseCode", "R1,R2", "KjYearBegin", "2026", "PeriodBegin", "2", "KjYearEnd", "null", "PeriodEnd", "null",
                                                    "MaterialCode", "null", "MaterialSortCode", "null", "ColorCode", "null");
            DataTable materials = Service.Run("Kf_StockPageInfo_MaterialCondition", condition).Tables["MaterialCondition"];
            // Coloured variants get the colour name after the item name; IdColumn numbers the rows
            // from 1.
            Assert.Equal(new[] { "1 WM1 皮鞋", "2 WM2.RB 棉袜 蓝", "3 WM2.RR 棉袜 红" }, Figures(materials, "IdColumn", "MatInCode", "MatInName"));

            DataTable card = Service.Run("Kf_StockPageInfo_ConditionQuery", Service.NameValue("InParameter", "WareHouseCode", "R1,R2", "KjYearBegin", "2026", "PeriodBegin", "2",
                                                                                               "KjYearEnd", "null", "PeriodEnd", "null", "MatInCode", "WM1")).Tables["ReturnTable"];
            // The first row is the opening 10/100 with no bill code. The move appears twice: out
            // of R1 to 15, then into R2 back to 17; the March receipt ends at 18. The Replace
            // blanks a " 0 " between figures.
            Assert.Equal(new[] { "   10 100", "1020 10  20 200", "1030  3 17 170", "1080  2 15 150", "1080 2  17 170", "1040 1  18 180" },
                Figures(card, "BillCode", "InQuantity", "OutQuantity", "EndQuantity", "EndMoney").Select(s => s.Replace(" 0 ", "  ")).ToArray());
        }

        [Fact]
        public void JournalAndSalesIssues()
        {
            // This condition form carries FieldName, DataType and QueryConnectionType in place of
            // plain name/value pairs.
            DataTable condition = KfBillTests.Table("QueryCondition", "Name,Value,FieldName,DataType,QueryConnectionType", "Value", "R1", "FieldName", "WareHouseCode", "DataType", "0", "QueryConnectionType", "0");
            DataTable journal = Service.Run("Kf_WasteBookInfo_ConditionQuery", condition).Tables["ReturnTable"];
            // Only R1 lines are listed, in bill order: the move shows only as out 2, and the
            // unchecked purchase is absent.
            Assert.Equal(new[] { "1040 WM1 10 0", "1040 WM2.RR 4 0", "1020 WM1 10 0", "1020 WM2.RB 1 0", "1030 WM1 0 3", "1080 WM1 0 2", "1040 WM1 1 0" },
                Figures(journal, "BillCode", "MatInCode", "InQuantity", "OutQuantity"));

            // By customer from 1 Feb: the one sale, 3 at 15 for 45.
            Assert.Equal(new[] { "RC 报表客户 WM1 3 15 45" }, Figures(Query("Kf_StockOutInfo_ConditionQuery", "IsBacc", "1", "StartDate", "2026/2/1"), "BaccCode", "BaccName", "MaterialCode", "OutQuantity", "FactPrice", "OutMoney"));
            // Grouped by salesman and category, so the item code prints empty.
            Assert.Equal(new[] { "RP 业务员 R1  3" }, Figures(Query("Kf_StockOutInfo_ConditionQuery", "IsCounterman", "1", "IsMaterialSort", "1"), "CountermanCode", "CountermanName", "MaterialSortCode", "MaterialCode", "OutQuantity"));
            // Nothing is sold on or before 4 Feb.
            Assert.Empty(Query("Kf_StockOutInfo_ConditionQuery", "EndDate", "2026-02-04").Rows);
        }

        [Fact]
        public void WarningsAgainstSafetyUpperAndLowerLimits()
        {
            // Value "R" with connection type 3 on MaterialSortCode; the results below include
            // items from both categories.
            DataTable condition = KfBillTests.Table("QueryCondition", "Name,Value,FieldName,DataType,QueryConnectionType", "Value", "R", "FieldName", "MaterialSortCode", "DataType", "0", "QueryConnectionType", "3");
            // WM1 has 18 across both warehouses, below its safe quantity of 20, and is flagged 1.
            Assert.Equal(new[] { "WM1 18 20 1" }, Figures(Service.Run("Kf_SafeEarlyWarning_ConditionQuery", condition).Tables["ReturnTable"], "MatInCode", "NowStorage", "SafeQuantity", "GridRowForeColor"));
            // The copy lets the same condition table go out a second time. WM2.RB at 1 lies within
            // 1..3 and gets 0; WM2.RR at 4 is under its lower limit of 5 and gets 1.
            Assert.Equal(new[] { "WM2.RB 1 0", "WM2.RR 4 1" }, Figures(Service.Run("Kf_UpLowEarlyWarning_ConditionQuery", condition.Copy()).Tables["ReturnTable"], "MatInCode", "NowStorage", "GridRowForeColor"));
        }
    }
}
