/*
 * Produces the stock receive, issue and balance summary by calling Kf_Sp_InOutCollectInfoAction
 * with arguments from QueryCondition and the warehouses listed in Table1. The static helpers
 * WareHouseList, Text and Number turn those inputs into SQL argument text, and
 * Kf_OperationDayFundInfo reuses them. The warehouse lookup is passed on to
 * Kf_OperationMonthFundInfo.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 收发存汇总: 各会计期间按物料分类、物料、颜色汇总的期初、入库、出库、结存
    /// </summary>
    public class Kf_InOutCollectInfo
    {
        public Kf_InOutCollectInfo()
        {
        }

        /// <summary>
        /// 条件查询: QueryCondition (KjYearBegin, PeriodBegin, KjYearEnd, PeriodEnd, IsMaterialSort, IsMaterial, IsColor,
        /// MaterialSortCode, MaterialCode, ColorCode, IncludeNoCheckBill) 和选中的仓库 Table1 → ReturnTable
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter daParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = daParameter.Tables["DataAccessSub"];
                DataTable QueryTable = InDataSet.Tables["QueryCondition"];
                // Argument order is: warehouse list, begin year, end year, begin period, end
                // period, the three grouping flags, the three codes, then IncludeNoCheckBill.
                // Numbers go in bare and texts inside quotes, so a missing MaterialCode is sent as
                // the quoted text 'null', not a SQL null, while a missing KjYearEnd leaves an
                // empty slot between two commas.
                string CollectSQL = "Exec Kf_Sp_InOutCollectInfoAction '" + WareHouseList(InDataSet.Tables["Table1"]) + "',"
                    + Number(QueryTable, "KjYearBegin", "") + "," + Number(QueryTable, "KjYearEnd", "") + "," + Number(QueryTable, "PeriodBegin", "") + ","
                    + Number(QueryTable, "PeriodEnd", "") + "," + Number(QueryTable, "IsMaterialSort", "0") + "," + Number(QueryTable, "IsMaterial", "0") + ","
                    + Number(QueryTable, "IsColor", "0") + ",'" + Text(QueryTable, "MaterialSortCode", "null") + "','" + Text(QueryTable, "MaterialCode", "null") + "','"
                    + Text(QueryTable, "ColorCode", "null") + "'," + Number(QueryTable, "IncludeNoCheckBill", "0");
                DataRow DataRows = DataAccessSub.NewRow();
                DataRows["CommandText"] = CollectSQL;
                DataRows["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(DataRows);

                AccessSqlCommand Query = new AccessSqlCommand(daParameter);
                // One command, with its result named ReturnTable.
                return Query.Execute(out OutDataSet);
            }
            catch (Exception ex)
            {
                // Exceptions, including a missing InOperation, QueryCondition or Table1 table, end
                // in a new DataSet holding only the Exception table.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// 有权限的仓库 → ReturnTable
        /// </summary>
        public bool WareHouseOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            return new Kf_OperationMonthFundInfo().WareHouseOperation(InDataSet, out OutDataSet);
        }

        /// <summary>
        /// 选中的仓库 (Table1) 的代码, 以逗号分隔
        /// </summary>
        internal static string WareHouseList(DataTable WareHouseTable)
        {
            string WareHouseCode = string.Empty;
            foreach (DataRow WareHouseCodeRow in WareHouseTable.Rows)
            {
                // Every code is prefixed with a comma and TrimStart removes the leading one: rows
                // ' 01 ' and '02' give ',01,02' and then '01,02'; no rows give an empty string.
                WareHouseCode = WareHouseCode + "," + WareHouseCodeRow["WareHouseCode"].ToString().Trim();
            }
            // Quotes are doubled because callers wrap the list in single quotes.
            return WareHouseCode.TrimStart(',').Replace("'", "''");
        }

        /// <summary>
        /// 条件值, 放在SQL字符串内 (单引号加倍); 空值取默认值
        /// </summary>
        internal static string Text(DataTable QueryTable, string Name, string Default)
        {
            string Value = GetQueryConditionValue.GetValue(QueryTable, Name).Trim();
            // The default is escaped as well; Value is trimmed before the blank test, so
            // whitespace counts as blank.
            return (Value == "" ? Default : Value).Replace("'", "''");
        }

        /// <summary>
        /// 数值条件: 空值或非数值取默认值 (空默认值使过程得到 null)
        /// </summary>
        internal static string Number(DataTable QueryTable, string Name, string Default)
        {
            string Value = GetQueryConditionValue.GetValue(QueryTable, Name).Trim();
            decimal number;
            // The trimmed original text is returned, not the parsed decimal, so 12.50 stays 12.50;
            // abc or a blank gives Default.
            return decimal.TryParse(Value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? Value : Default;
        }
    }
}
