/*
 * Builds and runs the SQL for a monthly warehouse fund report, and lists the warehouses a user may
 * see. Both public methods take the connection string from the first row of the caller's
 * InOperation table and wrap it in a DataAccessParameter. They then append rows to its
 * DataAccessSub table, each holding a CommandText and, where a result is wanted, a
 * ReturnDataTableName, and hand the whole set to AccessSqlCommand. ConditionQueryOperation queues
 * four commands whose order matters, because the later ones read a temp table that the first one
 * creates. An exception comes back as false, with an exception table in a new output DataSet.
 */
using System;
using System.Data;
using System.Globalization;
using VelveDex.DA;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Kf
{
    /// <summary>
    /// Holds no fields, so each call builds its own DataAccessParameter and command list and
    /// nothing is shared between calls.
    /// </summary>
    public class Kf_OperationMonthFundInfo
    {
        public Kf_OperationMonthFundInfo()
        {

        }

        #region  月份资金表使用动态接收传送值方法
        /// <summary>
        /// 商品进销存汇总明细
        /// </summary>
        /// <param name="InDataSet">传入值：DataSet</param>
        /// <param name="OutDataSet">传出值：DataSet</param>
        /// <returns>true/false</returns>
        public bool ConditionQueryOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                // InOperation must exist and have at least one row, or the indexer throws and the
                // catch block reports the error.
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter daParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = daParameter.Tables["DataAccessSub"];
                DataTable QueryTable = InDataSet.Tables["QueryCondition"];
                // Table1 carries the selected warehouses, one WareHouseCode per row; an empty
                // table leaves the code list empty.
                DataTable WareHouseTable = InDataSet.Tables["Table1"].Copy();

                string KjYearBegin = "";
                string PeriodBegin = "";
                string KjYearEnd = "";
                string PeriodEnd = "";
                // These defaults are kept when a condition row is missing or blank. Flags default
                // to 0, year and period to empty, which SqlNumber turns into SQL null. The three
                // code filters default to the text null, which is sent as the quoted string
                // 'null', not as SQL NULL.
                string IsMaterialSort = "0";
                string IsMaterial = "0";
                string IsColor = "0";
                string MaterialSortCode = "null";
                string MaterialCode = "null";
                string ColorCode = "null";
                string IncludeNoCheckBill = "0";
                for (int i = 0; i < QueryTable.Rows.Count; i++)
                {
                    // Values are trimmed before use, so a value of only spaces counts as blank and
                    // is skipped.
                    string strValue = QueryTable.Rows[i]["Value"].ToString().Trim();
                    if (strValue != "")
                    {
                        // Names are matched exactly after trimming; unknown names are ignored, and
                        // a repeated name keeps the last non-blank value.
                        switch (QueryTable.Rows[i]["Name"].ToString().Trim())
                        {
                            case "KjYearBegin":
                                KjYearBegin = strValue;
                                break;
                            case "PeriodBegin":
                                PeriodBegin = strValue;
                                break;
                            case "KjYearEnd":
                                KjYearEnd = strValue;
                                break;
                            case "PeriodEnd":
                                PeriodEnd = strValue;
                                break;
                            case "IsMaterialSort":
                                IsMaterialSort = strValue;
                                break;
                            case "IsMaterial":
                                IsMaterial = strValue;
                                break;
                            case "IsColor":
                                IsColor = strValue;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = strValue;
                                break;
                            case "MaterialCode":
                                MaterialCode = strValue;
                                break;
                            case "ColorCode":
                                ColorCode = strValue;
                                break;
                            case "IncludeNoCheckBill":
                                IncludeNoCheckBill = strValue;
                                break;
                        }
                    }
                }
                string WareHouseCode = string.Empty;
                // Each code is prefixed with a comma, so codes 01 and 02 give ",01,02", and the
                // next step removes the leading comma.
                foreach (DataRow WareHouseCodeRow in WareHouseTable.Rows)
                {
                    WareHouseCode = WareHouseCode + "," + WareHouseCodeRow["WareHouseCode"].ToString();
                }
                if (WareHouseCode != string.Empty)
                {
                    // For ",01,02" the trimmed length is 6, so Substring(1, 5) yields "01,02".
                    WareHouseCode = WareHouseCode.Substring(1, WareHouseCode.Trim().Length - 1);
                }
                // Queued first because the stored procedure and both later SELECTs read
                // #OperationTypeTable. The later commands need the temp table to still exist when
                // they run.
                string DynamicHeaderSQL = "create table dbo.#OperationTypeTable (OperationTypeCode char(10),OperationTypeName nvarchar(20),InOutFlag int,ColumnName char(20))";
                DataRow DataRows = DataAccessSub.NewRow();
                DataRows["CommandText"] = DynamicHeaderSQL;
                DataAccessSub.Rows.Add(DataRows);

                // Text arguments are quoted after SqlText doubles any single quote, and numeric
                // arguments go unquoted through SqlNumber, so a bad number becomes null rather
                // than broken SQL. The procedure's result is returned as ReturnTable.
                DynamicHeaderSQL = "Exec Kf_Sp_OperationMonthFundInfoAction '" + SqlText(WareHouseCode) + "'," + SqlNumber(KjYearBegin) + "," + SqlNumber(KjYearEnd)
                    + "," + SqlNumber(PeriodBegin) + "," + SqlNumber(PeriodEnd) + "," + SqlNumber(IsMaterialSort) + "," + SqlNumber(IsMaterial) + "," + SqlNumber(IsColor) + ",'" + SqlText(MaterialSortCode) + "','"
                    + SqlText(MaterialCode) + "','" + SqlText(ColorCode) + "'," + SqlNumber(IncludeNoCheckBill);
                DataRows = DataAccessSub.NewRow();
                DataRows["CommandText"] = DynamicHeaderSQL;
                DataRows["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(DataRows);

                // Returns the operation types the procedure left in the temp table, ordered by
                // InOutFlag, as OperationTypeTable.
                DynamicHeaderSQL = "Select * from dbo.#OperationTypeTable order by InOutFlag ";
                DataRows = DataAccessSub.NewRow();
                DataRows["CommandText"] = DynamicHeaderSQL;
                DataRows["ReturnDataTableName"] = "OperationTypeTable";
                DataAccessSub.Rows.Add(DataRows);

                // Builds the grid layout, returned as GridList, from three unioned parts. First
                // come the fixed columns of the Kf_OperationMonthFundInfoList grid. Then each
                // stock-in type (InOutFlag = 1) is crossed with Quantity, Price, Money and
                // ReProfit and matched to the InQuantity, InPrice, InMoney and InReProfit template
                // rows. For example, ColumnName "Buy" gives BuyQuantity, which matches InQuantity
                // because "Quantity" occurs in it. Out types do the same against the Out
                // templates. Generated columns take the ColumnOrder of InQuantity or OutQuantity.
                // Sorting by OperationTypeCode desc and then OperationOrder desc puts Quantity,
                // Price, Money, ReProfit in that order within each type.
                DynamicHeaderSQL = "SELECT GridCode, ColumnId, ColumnOrder, ColumnSystemFlag, " +
" HeaderText1, HeaderText2, " + " HeaderText3, FieldsName, " +
" DataType, ColumnWidth, " + " ColumnAlignment,ColumnFormat, ColumnHidden," +
"	 InputIntLength,InputDeciLength, null as OperationTypeCode , 3 as OperationOrder " +
"FROM System_GridList " +
"WHERE (GridCode = 'Kf_OperationMonthFundInfoList') union all " +
" select  GridCode,  B.ItemName as ColumnId,  (select top 1 ColumnOrder from System_GridList where (GridCode = 'Kf_OperationMonthFundInfoList') AND " +
" ColumnId = 'InQuantity' ) as ColumnOrder,  ColumnSystemFlag,  " +
" '入库' as HeaderText1, B.OperationTypeName as HeaderText2,  " +
" A.HeaderText3, B.ItemName as FieldsName,  " +
" DataType, ColumnWidth,  " +
" ColumnAlignment,ColumnFormat, ColumnHidden, " +
"	 InputIntLength,InputDeciLength,B.OperationTypeCode,B.OperationOrder" +
" from " +
" (SELECT *  " +
"FROM System_GridList " +
" WHERE (GridCode = 'Kf_OperationMonthFundInfoList') AND (ColumnId in ('InQuantity','InPrice','InMoney','InReProfit'))) A" +
" Cross join " +
" (SELECT A.OperationTypeCode, A.OperationTypeName, A.InOutFlag,ltrim(rtrim(A.ColumnName))+ltrim(rtrim(B.ItemName)) ItemName ,B.OperationOrder " +
" FROM #OperationTypeTable A cross join " +
" (select 'Quantity' as  ItemName,3 as  OperationOrder union select 'Price'as  ItemName,2 as  OperationOrder union select 'Money'as  ItemName,1 as  OperationOrder union select 'ReProfit' as  ItemName,0 as  OperationOrder) B " +
" where A.InOutFlag = 1 ) B where " +
" charindex(replace(A.ColumnId,'In',''),B.ItemName) <> 0 " +
" union all " +
" select  GridCode,  B.ItemName as ColumnId,  (select top 1 ColumnOrder from System_GridList where (GridCode = 'Kf_OperationMonthFundInfoList') AND " +
" ColumnId = 'OutQuantity' ) as ColumnOrder,  ColumnSystemFlag,  " +
" '出库' as HeaderText1, B.OperationTypeName as HeaderText2,  " +
" A.HeaderText3, B.ItemName as FieldsName,  " +
" DataType, ColumnWidth,  " +
" ColumnAlignment,ColumnFormat, ColumnHidden, " +
"	 InputIntLength,InputDeciLength,B.OperationTypeCode,B.OperationOrder" +
" from " +
" (SELECT *  " +
"FROM System_GridList " +
" WHERE (GridCode = 'Kf_OperationMonthFundInfoList') AND (ColumnId in ('OutQuantity','OutPrice','OutMoney','OutReProfit'))) A" +
" Cross join " +
" (SELECT A.OperationTypeCode, A.OperationTypeName, A.InOutFlag,ltrim(rtrim(A.ColumnName))+ltrim(rtrim(B.ItemName)) ItemName ,B.OperationOrder " +
" FROM #OperationTypeTable A cross join " +
" (select 'Quantity' as  ItemName,3 as  OperationOrder union select 'Price'as  ItemName,2 as  OperationOrder union select 'Money'as  ItemName,1 as  OperationOrder union select 'ReProfit' as  ItemName,0 as  OperationOrder) B " +
" where A.InOutFlag <> 1 ) B where " +
" charindex(replace(A.ColumnId,'Out',''),B.ItemName) <> 0 " +
" order by ColumnOrder,OperationTypeCode desc ,OperationOrder desc";
                DataRows = DataAccessSub.NewRow();
                DataRows["CommandText"] = DynamicHeaderSQL;
                DataRows["ReturnDataTableName"] = "GridList";
                DataAccessSub.Rows.Add(DataRows);

                // Runs every queued row in DataAccessSub order; OutDataSet holds whatever tables
                // Execute returns, and the result follows its success flag.
                AccessSqlCommand Query = new AccessSqlCommand(daParameter);
                if (Query.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                // OutDataSet is an out parameter, so it must be assigned before returning; the
                // full exception text is written into an exception table in it.
                OutDataSet = new DataSet();
                AddExceptionTable AddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the warehouses available to the user named in InOperation as ReturnTable, in
        /// WareHouseCode order, with the same error handling as ConditionQueryOperation.
        /// </summary>
        public bool WareHouseOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation = InDataSet.Tables["InOperation"];
                string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
                DataAccessParameter daParameter = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
                DataTable DataAccessSub = daParameter.Tables["DataAccessSub"];

                string WareHouseSQL = @"SELECT * FROM Gy_WareHouse  WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ORDER BY WareHouseCode ";
                // The @UserCode placeholder is handed to ReplaceSqlCommandText.RowReplace together
                // with the InOperation table before the text is queued.
                WareHouseSQL = ReplaceSqlCommandText.RowReplace(WareHouseSQL, InOperation, null);
                DataRow dr = DataAccessSub.NewRow();
                dr["CommandText"] = WareHouseSQL;
                dr["ReturnDataTableName"] = "ReturnTable";
                DataAccessSub.Rows.Add(dr);

                AccessSqlCommand Query = new AccessSqlCommand(daParameter);
                if (Query.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                OutDataSet = new DataSet();
                AddExceptionTable AddExceptionTable = new AddExceptionTable(OutDataSet, "", ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Doubling each single quote keeps the value inside the surrounding quoted literal, so
        /// O'Brien becomes O''Brien. Null is returned as null, and concatenating it adds nothing,
        /// so the argument becomes ''.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns the value as given when it is a valid invariant decimal such as "2024"
        /// or "-1.5", and otherwise returns null. An empty input also gives null in the
        /// EXEC text.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            // Defaults pass straight through: "0" for a flag stays 0, while an empty KjYearBegin
            // gives null.
            if (value != null && value.Length != 0 && decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return value;
            }
            return "null";
        }

        #endregion

    }
}
