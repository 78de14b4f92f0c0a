using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    public class GyTests
    {
        static DataTable Key(string name, string value) { return Service.NameValue("QueryCondition", name, value); }

        static DataTable Table(DataSet dataSet, string name = "BaseSetDataTable") { return dataSet.Tables[name]; }

        static DataTable One(string entity, string key, string value)
        {
            return Table(Service.Run(entity + "_QueryOne", Key(key, value)));
        }

        static string Refusal(string operationCode, params DataTable[] tables)
        {
            DataSet outDataSet;
            Assert.False(Service.Call(operationCode, out outDataSet, tables));
            return Service.Message(outDataSet);
        }

        static void Sql(string text)
        {
            using (var connection = new SqlServer.SqlConnection(Service.ConnectionString))
            {
                connection.Open();
                connection.ExecuteNonQuery(text);
            }
        }

        /// <summary>
        /// A base-data row: the key and the name, every other column empty (StopFlag 0)
        /// </summary>
        static DataTable BaseRow(string key, string code, string name, string nameValue, string others)
        {
            var values = new System.Collections.Generic.List<string> { key, code, name, nameValue };
            foreach (string column in others.Split(',')) values.AddRange(new[] { column, column == "StopFlag" ? "0" : "" });
            return Service.Row("BaseSetDataTable", values.ToArray());
        }

        [Theory]
        [InlineData("Gy_Bank", "BankCode", "BankName", "BankAccount,Remark,StopFlag")]
        [InlineData("Gy_Color", "ColorCode", "ColorName", "Remark")]
        [InlineData("Gy_Person", "PersonCode", "PersonName", "Birthday,Sex,Nation,IDentityNo,Marriage,Headship,Remark,StopFlag")]
        [InlineData("Gy_WareHouse", "WareHouseCode", "WareHouseName", "PersonCode,Remark,StopFlag")]
        [InlineData("Gy_Customer", "BaccCode", "BaccName", "BaccSortCode,LinkMan,Telephone,Address,Bank,BankAccount,Remark,StopFlag,MDefineItem1")]
        public void BaseDataRoundTrip(string entity, string key, string name, string others)
        {
            Service.Run(entity + "_Insert", BaseRow(key, "T9", name, "名一", others));
            Assert.Equal("名一", One(entity, key, "T9").Rows[0][name]);
            Assert.Contains(Table(Service.Run(entity + "_QueryAll")).Rows.Cast<DataRow>(), r => r[key].ToString() == "T9");

            Service.Run(entity + "_Update", BaseRow(key, "T9", name, "名二", others), Key(key, "T9"));
            Assert.Equal("名二", One(entity, key, "T9").Rows[0][name]);

            Service.Run(entity + "_Delete", Key(key, "T9"));
            Assert.Equal(0, One(entity, key, "T9").Rows.Count);
        }

        [Theory]
        [InlineData("Gy_SupSort", "BaccSortCode", "BaccSortName")]
        [InlineData("Gy_CusSort", "BaccSortCode", "BaccSortName")]
        [InlineData("Gy_MaterialSort", "MaterialSortCode", "MaterialSortName")]
        [InlineData("Gy_ChargeSort", "ChargeSortCode", "ChargeSortName")]
        public void CategoryTree(string entity, string key, string name)
        {
            Service.Run(entity + "_Insert", Service.Row("BaseSetDataTable", key, "81", name, "父", "ParentCode", "", "CodeLevel", "1"));
            Service.Run(entity + "_Insert", Service.Row("BaseSetDataTable", key, "8101", name, "子", "ParentCode", "81", "CodeLevel", "2"));
            Assert.Contains("上级编码不存在", Refusal(entity + "_Insert", Service.Row("BaseSetDataTable", key, "8201", name, "x", "ParentCode", "82", "CodeLevel", "2")));

            DataTable all = Table(Service.Run(entity + "_QueryAll"));
            DataRow parent = all.Rows.Cast<DataRow>().Single(r => r[key].ToString() == "81");
            DataRow child = all.Rows.Cast<DataRow>().Single(r => r[key].ToString() == "8101");
            Assert.Equal(0, System.Convert.ToInt32(parent["EndFlag"]));
            Assert.Equal("  子", child[name]);
            Assert.Equal("81", child["ParentCode"]);

            Assert.Equal("该项有下级编码,不能删除！", Refusal(entity + "_Delete", Key(key, "81")));
            Service.Run(entity + "_Delete", Key(key, "8101"));
            Assert.Equal(1, System.Convert.ToInt32(One(entity, key, "81").Rows[0]["EndFlag"]));
            Service.Run(entity + "_Delete", Key(key, "81"));
            Assert.Equal(0, One(entity, key, "81").Rows.Count);
        }

        [Fact]
        public void SupplierAndCustomerSortsStayApart()
        {
            Service.Run("Gy_SupSort_Insert", Service.Row("BaseSetDataTable", "BaccSortCode", "83", "BaccSortName", "供", "ParentCode", "", "CodeLevel", "1"));
            Assert.Equal(0, One("Gy_CusSort", "BaccSortCode", "83").Rows.Count);
            Service.Run("Gy_SupSort_Delete", Key("BaccSortCode", "83"));
        }

        static DataTable MaterialRow(string code, string name)
        {
            return Service.Row("BaseSetDataTable", "MaterialCode", code, "MaterialName", name, "Model", "", "MaterialSortCode", "", "UnitCode", "",
                "UnitWeight", "0", "SafeQuantity", "0", "HighStorage", "0", "LowStorage", "0", "SellPrice", "0", "PurPrice", "0", "WareHouseCode", "",
                "StopFlag", "0", "MDefineItem1", "", "MDefineItem2", "", "MDefineItem3", "", "MDefineItem4", "", "MDefineItem5", "", "MDefineItem6", "",
                "MDefineItem7", "", "MDefineItem8", "", "MDefineItem9", "", "MDefineItem10", "");
        }

        static DataTable Colors(string materialCode, params string[] colorCodes)
        {
            DataTable table = new DataTable("MaterialColor");
            foreach (string column in "MaterialCode,ColorCode,ColorName,SafeQuantity,HighStorage,LowStorage,StopFlag".Split(',')) table.Columns.Add(column);
            foreach (string color in colorCodes) table.Rows.Add(materialCode, color, "色" + color, "0", "0", "0", "0");
            return table;
        }

        [Fact]
        public void MaterialWithColoursAndItsGPSort()
        {
            Service.Run("Gy_Material_Insert", MaterialRow("TM1", "料一"), Colors("TM1"));
            DataSet one = Service.Run("Gy_Material_QueryOne", Key("MaterialCode", "TM1"));
            Assert.Equal("料一", Table(one).Rows[0]["MaterialName"]);

            Service.Run("Gy_Material_Update", MaterialRow("TM1", "料二"), Colors("TM1", "R1", "B1"));
            one = Service.Run("Gy_Material_QueryOne", Key("MaterialCode", "TM1"));
            Assert.Equal(new[] { "TM1.B1", "TM1.R1" }, Table(one, "MaterialColor").Rows.Cast<DataRow>().Select(r => r["MatInCode"].ToString()));
            Assert.Equal(1, Table(Service.Run("Gy_Material_QuerySortCondition", Service.NameValue("QueryCondition", "MaterialName", "料二"))).Rows.Count);
            Assert.NotNull(Table(Service.Run("Gy_Material_QueryMaterialSort")));

            Service.Run("Gy_GPSort_Insert", Service.Row("BaseSetDataTable", "GPSortCode", "TG", "GPSortName", "类"), Service.Row("GPSortDetail", "GPSortCode", "TG", "MaterialCode", "TM1"));
            Assert.Equal("料二", Table(Service.Run("Gy_GPSort_QueryOne", Key("GPSortCode", "TG")), "GPSortDetail").Rows[0]["MaterialName"]);
            Service.Run("Gy_GPSort_Update", Service.Row("BaseSetDataTable", "GPSortCode", "TG", "GPSortName", "类二"), Service.Row("GPSortDetail", "GPSortCode", "TG", "MaterialCode", "TM1"));
            Assert.Equal("类二", One("Gy_GPSort", "GPSortCode", "TG").Rows[0]["GPSortName"]);
            Service.Run("Gy_GPSort_Delete", Key("GPSortCode", "TG"));

            Sql("UPDATE Gy_Material SET IsUse = 1 WHERE MatInCode = 'TM1.R1'");
            Assert.Equal("不可删除已使用的色号！", Refusal("Gy_Material_Update", MaterialRow("TM1", "料二"), Colors("TM1", "B1")));
            Assert.Equal("该物料编码已使用！", Refusal("Gy_Material_Delete", Key("MaterialCode", "TM1")));
            Sql("UPDATE Gy_Material SET IsUse = 0 WHERE MatInCode = 'TM1.R1'");
            Service.Run("Gy_Material_Delete", Key("MaterialCode", "TM1"));
            Assert.Equal(0, One("Gy_Material", "MaterialCode", "TM1").Rows.Count);
        }

        [Fact]
        public void OperationTypesUnderTheirBills()
        {
            Assert.DoesNotContain(Table(Service.Run("Gy_OperationType_SortQueryCondition")).Rows.Cast<DataRow>(), r => r["BillCode"].ToString() == "1010");
            Service.Run("Gy_OperationType_Insert", Service.Row("BaseSetDataTable", "BillCode", "1020", "OperationTypeCode", "102091", "OperationTypeName", "采购"));
            DataRow row = One("Gy_OperationType", "OperationTypeCode", "102091").Rows[0];
            Assert.Equal("采购入库", row["BillName"]);
            Assert.Equal(1, System.Convert.ToInt32(row["InOutFlag"]));
            Assert.Single(Table(Service.Run("Gy_OperationType_QuerySortCondition", Service.NameValue("QueryCondition", "BillCode", "1020"))).Rows.Cast<DataRow>(), r => r["OperationTypeCode"].ToString() == "102091");
            Service.Run("Gy_OperationType_Update", Service.Row("BaseSetDataTable", "OperationTypeCode", "102091", "OperationTypeName", "采购二"));
            Assert.Equal("采购二", One("Gy_OperationType", "OperationTypeCode", "102091").Rows[0]["OperationTypeName"]);
            Service.Run("Gy_OperationType_Delete", Key("OperationTypeCode", "102091"));
            Assert.Equal(0, One("Gy_OperationType", "OperationTypeCode", "102091").Rows.Count);

            Assert.Equal("固定业务类型,不可删除！", Refusal("Gy_OperationType_Delete", Key("OperationTypeCode", "101001")));
        }
    }
}
