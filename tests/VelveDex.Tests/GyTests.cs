/*
 * Exercises the Gy back-end operations by operation code through Service.Run and Service.Call,
 * with no forms involved. Each test inserts rows under codes of its own, reads them back through
 * the QueryOne and QueryAll operations, checks updates and refusals, and deletes what it created.
 * A refusal is a call that must return false, and its message is compared. Helpers build the input
 * tables each operation reads: BaseRow for flat base data, MaterialRow and Colors for materials,
 * Periods for a year of twelve periods, and Scheme, Parameters and Config for settings and alerts.
 * Some tests use raw SQL to set flags or rows the operations would refuse to make, and undo them
 * afterwards.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    public class GyTests
    {
        /// <summary>
        /// Lookups and deletes name their record with a one-pair QueryCondition table.
        /// </summary>
        static DataTable Key(string name, string value) { return Service.NameValue("QueryCondition", name, value); }

        /// <summary>
        /// Most base-data operations answer in BaseSetDataTable, so that is the default. The other
        /// tests pass their own table names.
        /// </summary>
        static DataTable Table(DataSet dataSet, string name = "BaseSetDataTable") { return dataSet.Tables[name]; }

        static DataTable One(string entity, string key, string value)
        {
            // The operation code is the entity plus a suffix, so Gy_Bank becomes Gy_Bank_QueryOne.
            return Table(Service.Run(entity + "_QueryOne", Key(key, value)));
        }

        static string Refusal(string operationCode, params DataTable[] tables)
        {
            DataSet outDataSet;
            // A call that unexpectedly succeeds fails here, before any message is compared.
            Assert.False(Service.Call(operationCode, out outDataSet, tables));
            return Service.Message(outDataSet);
        }

        /// <summary>
        /// A base-data row: the key and the name, every other column empty (StopFlag 0)
        /// </summary>
        static DataTable BaseRow(string key, string code, string name, string nameValue, string others)
        {
            var values = new System.Collections.Generic.List<string> { key, code, name, nameValue };
            // Worked example: key BankCode, code T9, name BankName, value 名一 and others
            // "BankAccount,Remark,StopFlag" give the pairs BankCode=T9, BankName=名一, BankAccount=,
            // Remark= and StopFlag=0.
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
            // Each entity runs through the same steps: insert T9, read it back, find it in the
            // full list, change the name, and delete it.
            Service.Run(entity + "_Insert", BaseRow(key, "T9", name, "名一", others));
            Assert.Equal("名一", One(entity, key, "T9").Rows[0][name]);
            Assert.Contains(Table(Service.Run(entity + "_QueryAll")).Rows.Cast<DataRow>(), r => r[key].ToString() == "T9");

            Service.Run(entity + "_Update", BaseRow(key, "T9", name, "名二", others), Key(key, "T9"));
            Assert.Equal("名二", One(entity, key, "T9").Rows[0][name]);

            Service.Run(entity + "_Delete", Key(key, "T9"));
            // Once the record is deleted, QueryOne returns an empty table rather than failing.
            Assert.Equal(0, One(entity, key, "T9").Rows.Count);
        }

        [Theory]
        [InlineData("Gy_SupSort", "BaccSortCode", "BaccSortName")]
        [InlineData("Gy_CusSort", "BaccSortCode", "BaccSortName")]
        [InlineData("Gy_MaterialSort", "MaterialSortCode", "MaterialSortName")]
        [InlineData("Gy_ChargeSort", "ChargeSortCode", "ChargeSortName")]
        public void CategoryTree(string entity, string key, string name)
        {
            // Parent 81 is level one with an empty ParentCode, and 8101 names 81 as its parent at
            // level two.
            Service.Run(entity + "_Insert", Service.Row("BaseSetDataTable", key, "81", name, "父", "ParentCode", "", "CodeLevel", "1"));
            Service.Run(entity + "_Insert", Service.Row("BaseSetDataTable", key, "8101", name, "子", "ParentCode", "81", "CodeLevel", "2"));
            // 8201 names parent 82, which does not exist, so the insert is refused.
            Assert.Contains("上级编码不存在", Refusal(entity + "_Insert", Service.Row("BaseSetDataTable", key, "8201", name, "x", "ParentCode", "82", "CodeLevel", "2")));

            DataTable all = Table(Service.Run(entity + "_QueryAll"));
            DataRow parent = all.Rows.Cast<DataRow>().Single(r => r[key].ToString() == "81");
            DataRow child = all.Rows.Cast<DataRow>().Single(r => r[key].ToString() == "8101");
            // A parent with a child has EndFlag 0, and it returns to 1 once the last child is
            // deleted.
            Assert.Equal(0, System.Convert.ToInt32(parent["EndFlag"]));
            // QueryAll returns level-two names indented by two spaces.
            Assert.Equal("  子", child[name]);
            Assert.Equal("81", child["ParentCode"]);

            // The parent cannot be deleted while 8101 remains under it, so the child has to go
            // first.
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
            // Both kinds are stored in Gy_BaccSort, which SystemSettingsAndPeriods clears by
            // BaccType. A supplier category under code 83 must not show up as a customer category.
            Assert.Equal(0, One("Gy_CusSort", "BaccSortCode", "83").Rows.Count);
            Service.Run("Gy_SupSort_Delete", Key("BaccSortCode", "83"));
        }

        static DataTable MaterialRow(string code, string name)
        {
            // Every column the material operations read is supplied, with numbers as "0" and
            // everything else empty, so only the code and name change between calls.
            return Service.Row("BaseSetDataTable", "MaterialCode", code, "MaterialName", name, "Model", "", "MaterialSortCode", "", "UnitCode", "",
                "UnitWeight", "0", "SafeQuantity", "0", "HighStorage", "0", "LowStorage", "0", "SellPrice", "0", "PurPrice", "0", "WareHouseCode", "",
                "StopFlag", "0", "MDefineItem1", "", "MDefineItem2", "", "MDefineItem3", "", "MDefineItem4", "", "MDefineItem5", "", "MDefineItem6", "",
                "MDefineItem7", "", "MDefineItem8", "", "MDefineItem9", "", "MDefineItem10", "");
        }

        static DataTable Colors(string materialCode, params string[] colorCodes)
        {
            DataTable table = new DataTable("MaterialColor");
            foreach (string column in "MaterialCode,ColorCode,ColorName,SafeQuantity,HighStorage,LowStorage,StopFlag".Split(',')) table.Columns.Add(column);
            // Each colour gets 色 plus its code as its name and zero stock limits. With no codes
            // the table has its columns but no rows.
            foreach (string color in colorCodes) table.Rows.Add(materialCode, color, "色" + color, "0", "0", "0", "0");
            return table;
        }

        [Fact]
        public void MaterialWithColoursAndItsGPSort()
        {
            // The material is inserted with an empty colour table, so it starts with no colours.
            Service.Run("Gy_Material_Insert", MaterialRow("TM1", "料一"), Colors("TM1"));
            DataSet one = Service.Run("Gy_Material_QueryOne", Key("MaterialCode", "TM1"));
            Assert.Equal("料一", Table(one).Rows[0]["MaterialName"]);

            // The update replaces the colour list. R1 and B1 give the inner codes TM1.R1 and
            // TM1.B1, and B1 comes back first.
            Service.Run("Gy_Material_Update", MaterialRow("TM1", "料二"), Colors("TM1", "R1", "B1"));
            one = Service.Run("Gy_Material_QueryOne", Key("MaterialCode", "TM1"));
            Assert.Equal(new[] { "TM1.B1", "TM1.R1" }, Table(one, "MaterialColor").Rows.Cast<DataRow>().Select(r => r["MatInCode"].ToString()));
            Assert.Equal(1, Table(Service.Run("Gy_Material_QuerySortCondition", Service.NameValue("QueryCondition", "MaterialName", "料二"))).Rows.Count);
            Assert.NotNull(Table(Service.Run("Gy_Material_QueryMaterialSort")));
            // The quote query takes a full condition row naming the field and the value, and
            // searching by the updated name must return TM1.
            DataTable quote = Service.Row("QueryCondition", "Name", "MaterialName", "Value", "料二", "FieldName", "MaterialName", "DataType", "0", "QueryConnectionType", "3");
            Assert.Equal("TM1", Table(Service.Run("Gy_GPSort_QuoteMaterialQuery", quote), "ReturnTable").Rows[0]["MaterialCode"]);

            Service.Run("Gy_GPSort_Insert", Service.Row("BaseSetDataTable", "GPSortCode", "TG", "GPSortName", "类"), Service.Row("GPSortDetail", "GPSortCode", "TG", "MaterialCode", "TM1"));
            // The detail row carries only codes, and the query fills in the material's current,
            // updated name.
            Assert.Equal("料二", Table(Service.Run("Gy_GPSort_QueryOne", Key("GPSortCode", "TG")), "GPSortDetail").Rows[0]["MaterialName"]);
            Service.Run("Gy_GPSort_Update", Service.Row("BaseSetDataTable", "GPSortCode", "TG", "GPSortName", "类二"), Service.Row("GPSortDetail", "GPSortCode", "TG", "MaterialCode", "TM1"));
            Assert.Equal("类二", One("Gy_GPSort", "GPSortCode", "TG").Rows[0]["GPSortName"]);
            Service.Run("Gy_GPSort_Delete", Key("GPSortCode", "TG"));

            // IsUse is set by hand on one colour row to reach the used state. Dropping R1 in an
            // update and deleting the material are then both refused, and the flag is cleared
            // again so the material can be deleted.
            Service.Sql("UPDATE Gy_Material SET IsUse = 1 WHERE MatInCode = 'TM1.R1'");
            Assert.Equal("不可删除已使用的色号！", Refusal("Gy_Material_Update", MaterialRow("TM1", "料二"), Colors("TM1", "B1")));
            Assert.Equal("该物料编码已使用！", Refusal("Gy_Material_Delete", Key("MaterialCode", "TM1")));
            Service.Sql("UPDATE Gy_Material SET IsUse = 0 WHERE MatInCode = 'TM1.R1'");
            Service.Run("Gy_Material_Delete", Key("MaterialCode", "TM1"));
            Assert.Equal(0, One("Gy_Material", "MaterialCode", "TM1").Rows.Count);
        }

        [Fact]
        public void OperationTypesUnderTheirBills()
        {
            // The bill list used for operation types must not include BillCode 1010.
            Assert.DoesNotContain(Table(Service.Run("Gy_OperationType_SortQueryCondition")).Rows.Cast<DataRow>(), r => r["BillCode"].ToString() == "1010");
            // Only the bill code, the type code and the name are given. BillName and InOutFlag are
            // expected to come from bill 1020.
            Service.Run("Gy_OperationType_Insert", Service.Row("BaseSetDataTable", "BillCode", "1020", "OperationTypeCode", "102091", "OperationTypeName", "采购"));
            DataRow row = One("Gy_OperationType", "OperationTypeCode", "102091").Rows[0];
            Assert.Equal("采购入库", row["BillName"]);
            Assert.Equal(1, System.Convert.ToInt32(row["InOutFlag"]));
            Assert.Single(Table(Service.Run("Gy_OperationType_QuerySortCondition", Service.NameValue("QueryCondition", "BillCode", "1020"))).Rows.Cast<DataRow>(), r => r["OperationTypeCode"].ToString() == "102091");
            Service.Run("Gy_OperationType_Update", Service.Row("BaseSetDataTable", "OperationTypeCode", "102091", "OperationTypeName", "采购二"));
            Assert.Equal("采购二", One("Gy_OperationType", "OperationTypeCode", "102091").Rows[0]["OperationTypeName"]);
            Service.Run("Gy_OperationType_Delete", Key("OperationTypeCode", "102091"));
            Assert.Equal(0, One("Gy_OperationType", "OperationTypeCode", "102091").Rows.Count);

            // 101001 is a fixed type whose delete is refused, and the form test
            // ARecordOpensAfterARefusedDelete relies on the same row.
            Assert.Equal("固定业务类型,不可删除！", Refusal("Gy_OperationType_Delete", Key("OperationTypeCode", "101001")));
        }

        /// <summary>
        /// The table is named InParameter, which is what the user, role, security and settings
        /// operations read.
        /// </summary>
        static DataTable Parameter(params string[] nameValues) { return Service.NameValue("InParameter", nameValues); }

        static string[] Column(DataTable table, string column)
        {
            return table.Rows.Cast<DataRow>().Select(r => r[column].ToString()).ToArray();
        }

        [Fact]
        public void UsersAndRolesWithTheirRights()
        {
            // The role starts with an empty UsersInfo table. The user is inserted with role TR1
            // ticked, and both the user's RoleInfo and the role's UsersInfo are then expected to
            // show the link.
            Service.Run("Gy_Role_Insert", Parameter("RoleCode", "TR1", "RoleName", "仓管", "Remark", ""), Service.NameValue("UsersInfo"));
            Service.Run("Gy_User_Insert", Parameter("UserCode", "TU1", "UserName", "甲", "PassWord", "", "Remark", "", "StopFlag", "0"),
                Service.NameValue("RoleInfo", "TR1", "1"));
            DataSet user = Service.Run("Gy_User_QueryOne", Parameter("UserCode", "TU1"));
            Assert.Equal("甲", Table(user, "UserInfo").Rows[0]["UserName"]);
            Assert.Equal("1", Table(user, "RoleInfo").Rows.Cast<DataRow>().Single(r => r["RoleCode"].ToString() == "TR1")["RoleCheck"].ToString());
            Assert.Equal("TU1", Table(Service.Run("Gy_Role_QueryOne", Parameter("RoleCode", "TR1")), "UsersInfo").Select("UserCheck = 1").Single()["UserCode"]);
            // The user list leaves out Admin.
            Assert.DoesNotContain("Admin", Column(Table(Service.Run("Gy_User_QueryAll"), "ReturnData"), "UserCode"));
            Assert.Equal(new[] { "TU1" }, Column(Table(Service.Run("Gy_Security_QueryRoleContectUsers", Parameter("RoleCode", "TR1")), "UsersInfo"), "UserCode"));

            // Five security sorts, 001 to 005, come back in that order.
            Assert.Equal(new[] { "001", "002", "003", "004", "005" }, Column(Table(Service.Run("Gy_Security_QuerySecuritySort"), "SecuritySortInfo"), "SecuritySortCode"));
            Assert.Contains("TU1", Column(Table(Service.Run("Gy_Security_QueryObject", Parameter("SecurityObjectCode", "01")), "ObjectInfo"), "ObjectCode"));
            DataTable functions = Table(Service.Run("Gy_Security_QueryFunction", Parameter("SecuritySortCode", "001")), "FunctionInfo");
            Assert.Equal("Gy0102", functions.Select("FunctionIndex = 'Gy_Customer_Edit' AND IsFunction = 1")[0]["ParentIndex"]);

            // a user's rights by object, a role's by menu entrance
            Service.Run("Gy_Security_SaveObjectSecurity", Parameter("SecurityObjectCode", "01", "SecuritySortCode", "001", "ObjectCode", "TU1"),
                Service.NameValue("FunctionInfo", "Gy_Customer_Edit", "1", "Kf_Move_Edit", "0"));
            // For object kind 01 the rights of user TU1 are saved per function. Gy_Customer_Edit
            // is ticked and Kf_Move_Edit is not, so only the first is stored.
            Assert.Equal(new[] { "Gy_Customer_Edit" }, Column(Table(Service.Run("Gy_Security_QueryObjectSecurity",
                Parameter("SecurityObjectCode", "01", "SecuritySortCode", "001", "ObjectCode", "TU1")), "ObjectSecurityInfo"), "FunctionIndex"));
            // For object kind 02 the right is saved per menu entrance, Kf0102 with IsFunction 0.
            // Role TR1 then holds that entrance's two functions, Kf_Move_Check and Kf_Move_Edit.
            DataTable entrance = Parameter("SecurityObjectCode", "02", "SecuritySortCode", "001", "FunctionIndex", "Kf0102", "IsFunction", "0");
            Service.Run("Gy_Security_SaveFunctionSecurity", entrance, Service.NameValue("ObjectInfo", "TR1", "1"));
            Assert.Equal(new[] { "TR1" }, Column(Table(Service.Run("Gy_Security_QueryFunctionSecurity", entrance.Copy()), "FunctionSecurityInfo"), "ObjectCode"));
            Assert.Equal(new[] { "Kf_Move_Check", "Kf_Move_Edit" }, Column(Table(Service.Run("Gy_Security_QueryObjectSecurity",
                Parameter("SecurityObjectCode", "02", "SecuritySortCode", "001", "ObjectCode", "TR1")), "ObjectSecurityInfo"), "FunctionIndex").OrderBy(f => f).ToArray());

            Service.Run("Gy_User_Delete", Parameter("UserCode", "TU1"));
            Service.Run("Gy_Role_Delete", Parameter("RoleCode", "TR1"));
            // Deleting the user also removes its saved rights, and no role is left once TR1 is
            // deleted.
            Assert.Equal(0, Table(Service.Run("Gy_Security_QueryObjectSecurity",
                Parameter("SecurityObjectCode", "01", "SecuritySortCode", "001", "ObjectCode", "TU1")), "ObjectSecurityInfo").Rows.Count);
            Assert.Equal(0, Table(Service.Run("Gy_Role_QueryAll"), "ReturnData").Rows.Count);
        }

        static DataTable Periods(int year)
        {
            DataTable table = new DataTable("PeriodInfo");
            foreach (string column in "KjYear,Period,BeginFlag,BeginDate,EndDate".Split(',')) table.Columns.Add(column);
            // Worked example: for period 2 of year Y, BeginDate is Y-02-01 00:00:00 and EndDate is
            // one month later less one second, which is the last second of February, so AddMonths
            // takes care of leap years.
            for (int period = 1; period <= 12; period++)
            {
                var begin = new System.DateTime(year, period, 1);
                table.Rows.Add(year, period, "False", begin.ToString("yyyy-MM-dd HH:mm:ss"), begin.AddMonths(1).AddSeconds(-1).ToString("yyyy-MM-dd HH:mm:ss"));
            }
            return table;
        }

        static DataTable Scheme(string itemCode, string scheme)
        {
            // Each scheme row targets Gy_BaccSort under the given item code, and only the scheme
            // string changes.
            return Service.Row("CodeSchemeInfo", "ItemCode", itemCode, "ItemName", "供应商分类", "TableName", "Gy_BaccSort", "CodeScheme", scheme);
        }

        static DataTable Parameters(string code, string value)
        {
            return Service.Row("ParameterInfo", "ParameterCode", code, "ParameterName", "", "ParameterValue", value);
        }

        [Fact]
        public void SystemSettingsAndPeriods()
        {
            DataSet all = Service.Run("Gy_SysSetting_GetAllInfo");
            Assert.Equal(12, Table(all, "PeriodInfo").Rows.Count);
            Assert.Equal("2026", Table(all, "SysInfo").Rows[0]["SystemBeginYear"].ToString());
            Assert.DoesNotContain("MenuSet", Column(Table(all, "CodeSchemeInfo"), "ItemCode"));
            Assert.Contains("Gy_PriceView", Column(Table(all, "ParameterInfo"), "ParameterCode"));
            Assert.Contains("Gy", Column(Table(all, "AccInformationSortInfo"), "FunctionCode"));
            Assert.NotEmpty(Table(all, "AccInformationDetailInfo").Rows);
            Assert.Single(Table(all, "CompanyInfo").Rows);

            // One call saves the periods of a new year, a parameter value and the company row, and
            // the new year then comes back as SystemMaxYear.
            Service.Run("Gy_SysSetting_SaveAllInfo", Periods(2027), Parameters("Gy_PriceView", "0"),
                Service.Row("CompanyInfo", "CompanyID", "001", "CompanyName", "丝绒", "Bank", "", "BankAccount", "", "RelePhone", "", "Address", ""));
            DataSet year = Service.Run("Gy_SysSetting_GetPeriodInfo", Parameter("KjYear", "2027"));
            Assert.Equal(12, Table(year, "PeriodInfo").Rows.Count);
            Assert.Equal("2027", Table(year, "SysInfo").Rows[0]["SystemMaxYear"].ToString());
            Assert.Equal("0", Table(Service.Run("Gy_SysSetting_GetSystemInfo"), "Gy_Information").Select("ItemCode = 'Gy_PriceView'")[0]["ItemValue"]);
            Assert.Equal("丝绒", Table(Service.Run("Gy_SysSetting_GetAllInfo"), "CompanyInfo").Rows[0]["CompanyName"]);
            Assert.Single(Table(Service.Run("Gy_SysSetting_QueryParameterInfoWithSystemCode", Parameter("SystemCode", "Kf")), "ParameterInfo").Rows);
            // 9 is outside the values Gy_PriceView accepts, so the save is refused, and 1 is then
            // stored.
            Assert.Equal("参数值不在可选范围内！", Refusal("Gy_SysSetting_SaveAllInfo", Parameters("Gy_PriceView", "9")));
            Service.Run("Gy_SysSetting_SaveAllInfo", Parameters("Gy_PriceView", "1"));

            // a used period keeps its dates; the system is in use then
            Service.Sql("UPDATE Gy_Kjrlb SET KfFlag = 1 WHERE KjYear = 2027 AND Period = 1");
            // Setting KfFlag on period 1 marks it as used, and the system then reports itself in
            // use.
            Assert.Equal("1", Table(Service.Run("Gy_SysInit_GetAllInfo"), "SysInfo").Rows[0]["SystemIsUse"].ToString());
            DataTable changed = Periods(2027);
            // Moving the first period's end back by one day is refused now that the period is
            // used. The year's rows are then removed with SQL.
            changed.Rows[0]["EndDate"] = "2027-01-30 23:59:59";
            Assert.Equal("会计期间已使用，不能修改！", Refusal("Gy_SysSetting_SavePeriodInfo", changed));
            Service.Sql("DELETE FROM Gy_Kjrlb WHERE KjYear = 2027");

            // a code scheme in use may only grow
            Service.Run("Gy_SupSort_Insert", Service.Row("BaseSetDataTable", "BaccSortCode", "84", "BaccSortName", "供", "ParentCode", "", "CodeLevel", "1"));
            // Category 84 fills the first level of 222. Changing to 333 would make that level
            // three digits and is refused, while 2222 only adds a level and is accepted.
            Assert.Equal("供应商分类的分级编码方案已使用，不能修改！", Refusal("Gy_SysSetting_SaveAllInfo", Scheme("Gy_SupSort", "333")));
            Service.Run("Gy_SysSetting_SaveAllInfo", Scheme("Gy_SupSort", "2222"));
            Service.Run("Gy_SupSort_Delete", Key("BaccSortCode", "84"));
            Service.Sql("DELETE FROM Gy_BaccSort WHERE BaccType = 'S'");
            // Once no supplier category is left, any scheme is accepted, and 2-2-2 is stored
            // without its dashes as 222.
            Service.Run("Gy_SysSetting_SaveAllInfo", Scheme("Gy_SupSort", "2-2-2"));
            Assert.Equal("222", Table(Service.Run("Gy_SysSetting_GetAllInfo"), "CodeSchemeInfo").Select("ItemCode = 'Gy_SupSort'")[0]["CodeScheme"]);
        }

        [Fact]
        public void MenuAndBillingRangesReadAndSaved()
        {
            DataTable menu = Table(Service.Run("Gy_FunctionMenuSetting_GetFunctionMenuInfo"), "FunctionMenuTable");
            DataRow entrance = menu.Select("FunctionCode = 'Gy0102'")[0];
            Assert.Equal("3", entrance["FunctionType"].ToString());
            // The save reads a FunctionMenuReturnTable. Clone copies the menu's columns without
            // its rows, so only the one changed row is sent.
            DataTable changed = menu.Clone();
            changed.TableName = "FunctionMenuReturnTable";
            changed.ImportRow(entrance);
            changed.Rows[0]["FunctionName"] = "客户";
            Service.Run("Gy_FunctionMenuSetting_SaveFunctionMenuInfo", changed);
            Assert.Equal("客户", Table(Service.Run("Gy_FunctionMenuSetting_GetFunctionMenuInfo"), "FunctionMenuTable").Select("FunctionCode = 'Gy0102'")[0]["FunctionName"]);
            // Copy keeps the changed row so that the original name can be saved back.
            changed = changed.Copy();
            changed.Rows[0]["FunctionName"] = entrance["FunctionName"];
            Service.Run("Gy_FunctionMenuSetting_SaveFunctionMenuInfo", changed);

            DataSet billing = Service.Run("Gy_FunctionBilling_GetFunctionBillingInfo");
            Assert.Equal("Gy", Table(billing, "FunctionCategoryTable").Select("ViewSortCode = 'Gy01'")[0]["ParentCode"]);
            Assert.Contains("Kf0101", Column(Table(billing, "FunctionBillingTable"), "ViewCode"));
            // A row holding only ViewCode and BillingRange is enough to save the range. Reading
            // back by category Gy returns only rows whose ViewSortCode starts with Gy.
            Service.Run("Gy_FunctionBilling_SaveBillingRangeInfo", Service.Row("FunctionBillingTable", "ViewCode", "Gy0101", "BillingRange", "5"));
            DataTable gy = Table(Service.Run("Gy_FunctionBilling_BillingDetailQuery", Parameter("ViewSortCode", "Gy")), "FunctionBillingTable");
            Assert.All(Column(gy, "ViewSortCode"), code => Assert.StartsWith("Gy", code));
            Assert.Equal("5", gy.Select("ViewCode = 'Gy0101'")[0]["BillingRange"].ToString());
        }

        static DataTable Config(params string[] codeValues)
        {
            // The alert operations read ConfigCode/ConfigValue rows, and as with the other helpers
            // the arguments must come in pairs.
            DataTable table = new DataTable("InParameter");
            table.Columns.Add("ConfigCode");
            table.Columns.Add("ConfigValue");
            for (int i = 0; i < codeValues.Length; i += 2) table.Rows.Add(codeValues[i], codeValues[i + 1]);
            return table;
        }

        [Fact]
        public void InformationAlertsAndVersion()
        {
            DataTable material = MaterialRow("TM2", "料");
            // A low-storage limit of 5 on a new material with no stock movements puts TM2 in the
            // low-stock warning.
            material.Rows[0]["LowStorage"] = "5";
            Service.Run("Gy_Material_Insert", material, Colors("TM2"));
            // A raw document of bill 1020 for customer TC1 feeds the task count and the period
            // tip, and later blocks the customer's delete.
            Service.Sql("INSERT INTO Gy_InOutMain (InOutMainID, InOutCode, BillCode, BillDate, KjYear, Period, BaccCode) VALUES (99001, 'T1', '1020', '2026-01-05', 2026, 1, 'TC1')");
            try
            {
                Assert.Contains("TM2", Column(Table(Service.Run("Gy_InformationAlert_WarningRemindOperation", Config("LowStorage", "1")), "WarningRemindTable"), "AlertTitle")[0]);
                DataTable tasks = Table(Service.Run("Gy_InformationAlert_OnlineTaskOperation", Config("1020", "1")), "OnlineTaskTable");
                Assert.Equal("1", tasks.Rows[0]["AlertValue"].ToString());
                Assert.Equal("2026.01", Table(Service.Run("Gy_InformationAlert_ReportTipsOperation", Config("KfFlag", "1")), "ReportTipsTable").Rows[0]["AlertTitle"]);
                Assert.Empty(Table(Service.Run("Gy_InformationAlert_OnlineMailOperation", Config("Mail", "1")), "OnlineMailTable").Rows);
                Assert.NotNull(Table(Service.Run("Gy_InformationAlert_BusinessTipsOperation", Config("BeginDealFlag", "1")), "BusinessTipsTable"));
                // Two landing rows are expected when Company and Period are both requested.
                Assert.Equal(2, Table(Service.Run("Gy_InformationAlert_LandingSystemOperation", Config("Company", "1", "Period", "1")), "LandingSystemTable").Rows.Count);

                // a customer with documents stays
                Service.Run("Gy_Customer_Insert", BaseRow("BaccCode", "TC1", "BaccName", "客", "BaccSortCode,LinkMan,Telephone,Address,Bank,BankAccount,Remark,StopFlag,MDefineItem1"));
                Assert.Equal("该客户已使用，不能删除！", Refusal("Gy_Customer_Delete", Key("BaccCode", "TC1")));
            }
            finally
            {
                // Cleanup runs even after a failed assert. The document is removed first, the
                // customer is removed by SQL because its delete is refused while the document
                // exists, and then the material is removed.
                Service.Sql("DELETE FROM Gy_InOutMain WHERE InOutMainID = 99001");
                Service.Sql("DELETE FROM Gy_Bacc WHERE BaccCode = 'TC1'");
                Service.Run("Gy_Material_Delete", Key("MaterialCode", "TM2"));
            }

            DataTable version = Table(Service.Run("Gy_VersionUpdate_GetVersion", Parameter("ProductType", "VelveDex5.0")), "VersionInfo");
            // The stored current version for the product type is 5.0, and the update writes the
            // same value back.
            Assert.Equal("5.0", version.Rows[0]["CurrentVersion"]);
            Service.Run("Gy_VersionUpdate_UpdateVersion", Parameter("ProductType", "VelveDex5.0", "CurrentVersion", "5.0"));
        }

        [Fact]
        public void InitialisationClearsTheDocumentsAndReopensThePeriods()
        {
            // A document in the last period with KfFlag set on that period puts the system in use
            // before the init runs.
            Service.Sql("INSERT INTO Gy_InOutMain (InOutMainID, InOutCode, BillCode, BillDate, KjYear, Period) VALUES (99002, 'T2', '1040', '2026-12-05', 2026, 12)");
            Service.Sql("UPDATE Gy_Kjrlb SET KfFlag = 1 WHERE KjYear = 2026 AND Period = 12");
            Assert.Equal("1", Table(Service.Run("Gy_SysInit_GetAllInfo"), "SysInfo").Rows[0]["SystemIsUse"].ToString());
            // A row in Rp_NeedBill, outside the Gy tables, must be cleared by the init as well.
            Service.Sql("INSERT INTO Rp_NeedBill (NeedBillID, NeedBillCode, BillCode, BillDate) VALUES (99003, 'T3', '1341', '2026-12-05')");
            Service.Run("Gy_SysInit_Init", Parameter("InitType", "1"));
            // After the init the system reports itself not in use.
            Assert.Equal("0", Table(Service.Run("Gy_SysInit_GetAllInfo"), "SysInfo").Rows[0]["SystemIsUse"].ToString());
            // the numbering starts again, so no document may keep an ID
            Assert.Equal(0, Service.Sql("SELECT * FROM Rp_NeedBill").Rows.Count);
        }

        [Fact]
        public void WareHousesOfTheStockRebuildAndTheFirstOpenPeriod()
        {
            DataSet result = Service.Run("Gy_NowQuanAdJust_WareHouse");
            Assert.NotNull(Table(result, "ReturnTable"));
            // The first open period comes back as year.period text in the first cell of
            // ReturnTableKjYear.
            Assert.Equal("2026.01", Table(result, "ReturnTableKjYear").Rows[0][0]);
        }
    }
}
