/*
 * Builds one call to the stored procedure Kf_Sp_StockOutInfoAction from the QueryCondition table
 * and the warehouse rows in Table1. The call is queued as the only command of a
 * DataAccessParameter made from the InOperation row, and its rows come back as ReturnTable.
 * Argument text comes from the Kf_InOutCollectInfo helpers. Any exception yields a fresh output
 * DataSet holding an exception table, and the method returns false.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// 销售出库统计: 销售出库单 (含退货) 按客户、业务员、物料分类、物料、颜色汇总数量、单价与金额
    /// </summary>
    public class Kf_StockOutInfo
    {
        public Kf_StockOutInfo()
        {
        }

        /// <summary>
        /// 条件查询: QueryCondition (StartDate, EndDate, IsBacc, IsCounterman, IsMaterialSort, IsMaterial, IsColor, BaccCode,
        /// CountermanCode, MaterialSortCode, MaterialCode, ColorCode, IncludeNoCheckBill) 和选中的仓库 Table1 → ReturnTable
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                // Only the first InOperation row is read; an empty table throws and lands in the
                // catch below.
                string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter dap = new DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dtDataAccessSub = dap.Tables["DataAccessSub"];
                DataTable dtCondition = InDataSet.Tables["QueryCondition"];
                // Arguments are positional and must keep the procedure's order, fourteen in all:
                // the quoted warehouse list, start date and end date, then five flags, five quoted
                // codes and IncludeNoCheckBill.
                string strCommand = "Exec Kf_Sp_StockOutInfoAction '" + Kf_InOutCollectInfo.WareHouseList(InDataSet.Tables["Table1"]) + "','"
                                    + Kf_InOutCollectInfo.Text(dtCondition, "StartDate", "null") + "','" + Kf_InOutCollectInfo.Text(dtCondition, "EndDate", "null") + "'";
                foreach (string strFlag in new string[] { "IsBacc", "IsCounterman", "IsMaterialSort", "IsMaterial", "IsColor" })
                {
                    // Flags are written unquoted, with "0" passed to Number as the default.
                    strCommand += "," + Kf_InOutCollectInfo.Number(dtCondition, strFlag, "0");
                }
                foreach (string strCode in new string[] { "BaccCode", "CountermanCode", "MaterialSortCode", "MaterialCode", "ColorCode" })
                {
                    // Codes are wrapped in quotes, with "null" passed to Text as the default.
                    strCommand += ",'" + Kf_InOutCollectInfo.Text(dtCondition, strCode, "null") + "'";
                }
                strCommand += "," + Kf_InOutCollectInfo.Number(dtCondition, "IncludeNoCheckBill", "0");
                DataRow drDataAccessSub = dtDataAccessSub.NewRow();
                drDataAccessSub["CommandText"] = strCommand;
                // The procedure's result set is named ReturnTable in the output DataSet.
                drDataAccessSub["ReturnDataTableName"] = "ReturnTable";
                dtDataAccessSub.Rows.Add(drDataAccessSub);

                AccessSqlCommand accessSqlCommand = new AccessSqlCommand(dap);
                return accessSqlCommand.Execute(out OutDataSet);
            }
            catch (Exception e1)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e1.ToString());
                return false;
            }
        }
    }
}
