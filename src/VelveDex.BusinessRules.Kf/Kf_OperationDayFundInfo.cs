/*
 * Builds the daily operation fund report as one request of four commands that must keep their
 * order. They create the #OperationTypeTable temporary table, call Kf_Sp_OperationDayInfoAction
 * (ReturnTable), and read the operation types back (OperationTypeTable). The last builds the grid
 * layout (GridList) by crossing template columns with those types. Argument text comes from the
 * Kf_InOutCollectInfo helpers.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 经营资金日报: 日期范围内按业务类型列出入库、出库的数量、单价、金额与返利; 仓库取法同经营日报
    /// </summary>
    public class Kf_OperationDayFundInfo : Kf_OperationDayInfo
    {
        public Kf_OperationDayFundInfo()
        {
        }

        /// <summary>
        /// 条件查询 → ReturnTable, OperationTypeTable 和列表格式 GridList (Kf_OperationDayFundInfoList 的列,
        /// 每个业务类型再加 Quantity/Price/Money/ReProfit 四列)
        /// </summary>
        public new bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter daParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = daParameter.Tables["DataAccessSub"];
                DataTable QueryTable = InDataSet.Tables["QueryCondition"];

                //业务类型临时表, 由过程填写
                AddCommand(DataAccessSub, "create table dbo.#OperationTypeTable (OperationTypeCode char(10),OperationTypeName nvarchar(20),InOutFlag int,ColumnName char(20))", null);
                // Follows the create-table command, whose temporary table this call, the SELECT
                // below and the grid query all use. Every argument here, flags included, is sent
                // as quoted text, and blank dates are sent as ''.
                AddCommand(DataAccessSub, "Exec Kf_Sp_OperationDayInfoAction '" + Kf_InOutCollectInfo.WareHouseList(InDataSet.Tables["Table1"]) + "','"
                    + Kf_InOutCollectInfo.Text(QueryTable, "StartDate", "") + "','" + Kf_InOutCollectInfo.Text(QueryTable, "EndDate", "") + "','"
                    + Kf_InOutCollectInfo.Text(QueryTable, "IsMaterial", "0") + "','" + Kf_InOutCollectInfo.Text(QueryTable, "IsColor", "0") + "','"
                    + Kf_InOutCollectInfo.Text(QueryTable, "MaterialSortCode", "null") + "','" + Kf_InOutCollectInfo.Text(QueryTable, "MaterialCode", "null") + "','"
                    + Kf_InOutCollectInfo.Text(QueryTable, "ColorCode", "null") + "','" + Kf_InOutCollectInfo.Text(QueryTable, "IncludeNoCheckBill", "0") + "'", "ReturnTable");
                AddCommand(DataAccessSub, "Select * from dbo.#OperationTypeTable order by InOutFlag ", "OperationTypeTable");

                //列表格式: 固定列, 再按业务类型由 In/Out 模板列生成各列, 放在 InQuantity/OutQuantity 的位置
                string GridColumns = "GridCode, ColumnId, ColumnOrder, ColumnSystemFlag, HeaderText1, HeaderText2, HeaderText3, FieldsName, DataType, ColumnWidth, ColumnAlignment, ColumnFormat, ColumnHidden, InputIntLength, InputDeciLength";
                // Fixed columns keep their own ColumnOrder, a null OperationTypeCode and
                // OperationOrder 4.
                string GridSQL = "SELECT " + GridColumns + ", null as OperationTypeCode, 4 as OperationOrder FROM System_GridList WHERE GridCode = 'Kf_OperationDayFundInfoList'";
                string[] Items = { "Quantity", "Price", "Money", "ReProfit" };
                foreach (string InOut in new string[] { "In", "Out" })
                {
                    for (int i = 0; i < Items.Length; i++)
                    {
                        // ColumnName is char(20), so ltrim and rtrim strip its padding before the
                        // item suffix: a type with ColumnName CG gives CGQuantity, CGPrice,
                        // CGMoney and CGReProfit.
                        string ColumnId = "ltrim(rtrim(B.ColumnName))+'" + Items[i] + "'";
                        // The loops add 2 × 4 = 8 UNION ALL branches. Each repeats one In or Out
                        // template column for every operation type whose InOutFlag is 1 (In) or
                        // not 1 (Out). OperationOrder 3 - i ranks Quantity 3, Price 2, Money 1 and
                        // ReProfit 0.
                        GridSQL += " union all select A.GridCode, " + ColumnId + " as ColumnId, (select top 1 ColumnOrder from System_GridList where GridCode = 'Kf_OperationDayFundInfoList' and ColumnId = '" + InOut + "Quantity') as ColumnOrder, A.ColumnSystemFlag, '"
                            + (InOut == "In" ? "入库" : "出库") + "' as HeaderText1, B.OperationTypeName as HeaderText2, A.HeaderText3, " + ColumnId + " as FieldsName, A.DataType, A.ColumnWidth, A.ColumnAlignment, A.ColumnFormat, A.ColumnHidden, A.InputIntLength, A.InputDeciLength, B.OperationTypeCode, "
                            + (3 - i) + " as OperationOrder from System_GridList A cross join #OperationTypeTable B where A.GridCode = 'Kf_OperationDayFundInfoList' and A.ColumnId = '" + InOut + Items[i] + "' and B.InOutFlag " + (InOut == "In" ? "= 1" : "<> 1");
                    }
                }
                // Sorting by ColumnOrder, then OperationTypeCode descending, then OperationOrder
                // descending keeps each type's four columns together in the order Quantity, Price,
                // Money, ReProfit.
                AddCommand(DataAccessSub, GridSQL + " order by ColumnOrder, OperationTypeCode desc, OperationOrder desc", "GridList");

                AccessSqlCommand Query = new AccessSqlCommand(daParameter);
                return Query.Execute(out OutDataSet);
            }
            catch (Exception ex)
            {
                // Any exception ends in a fresh DataSet holding only the Exception table.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Adds one DataAccessSub row; a null name leaves ReturnDataTableName unset (DBNull) rather
        /// than storing an empty string.
        /// </summary>
        private static void AddCommand(DataTable DataAccessSub, string CommandText, string ReturnDataTableName)
        {
            DataRow DataRows = DataAccessSub.NewRow();
            DataRows["CommandText"] = CommandText;
            if (ReturnDataTableName != null) DataRows["ReturnDataTableName"] = ReturnDataTableName;
            DataAccessSub.Rows.Add(DataRows);
        }
    }
}
