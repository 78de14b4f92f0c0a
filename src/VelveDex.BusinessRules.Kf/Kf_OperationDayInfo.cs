/*
 * Builds batches of SQL commands for a daily stock-movement report and runs them through
 * AccessSqlCommand, with each command added as a row of the DataAccessSub table of a
 * DataAccessParameter. ConditionQueryOperation reads name/value filter rows and a warehouse list
 * from the input DataSet. It then queues four commands: create a temp table, call a stored
 * procedure, and run two selects that return the report rows, the operation types and a grid
 * column layout. WareHouseOperation queues a single query for the warehouses tied to a user code.
 * Both methods read the connection string from the first InOperation row, and on an exception they
 * return false with an exception table in a new OutDataSet.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Kf
{    
    /// <summary>
    /// Keeps no fields, so each call builds its own DataAccessParameter and nothing carries over
    /// from one call to the next.
    /// </summary>
    public class Kf_OperationDayInfo
    {
        public Kf_OperationDayInfo()
        { 
        }

        /// <summary>
        /// 根据查询条件,查询出列头List
        /// </summary>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {


            try
            {
                // InOperation must have at least one row; if it is empty or missing, the exception
                // is caught below and the method returns false.
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                string HeaderLocalConnectString = dt_InOperation.Rows[0]["ConnectionString"].ToString();


                //获取当前Operation
                DataAccessParameter objDAP = new DataAccessParameter(HeaderLocalConnectString, InDataSet.Tables["InOperation"]);
                // Commands run in the order their rows are added here, so the temp table is
                // created before the procedure call and the selects that name it.
                DataTable dt_DataAccessSub = objDAP.Tables["DataAccessSub"];
                DataRow DR;//DataAccessSub的数据行

                //条件集
                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
                //所有仓库
                DataTable dtWareHouse = InDataSet.Tables["Table1"].Copy();

                #region 赋查询值
                // These defaults are used whenever a condition is absent or blank; the code
                // defaults are the literal text null, which reaches the procedure as the quoted
                // string 'null' rather than SQL NULL.
                string begindate = "";
                string enddate = "";

                string IsMaterial = "0";
                string IsColor = "0";
                string MaterialSortCode = "null";
                string MaterialCode = "null";
                string ColorCode = "null";
                string IncludeNoCheckBill="0";
                for (int i = 0; i < dtQueryCondition.Rows.Count; i++)
                {
                    // Blank values are skipped, so an empty condition leaves its default in place.
                    string TempValue = dtQueryCondition.Rows[i]["Value"].ToString().Trim();

                    if (TempValue != "")
                    {
                        // Names match exactly and case-sensitively after trimming; unknown names
                        // are ignored, and a repeated name keeps the last non-blank value.
                        switch (dtQueryCondition.Rows[i]["Name"].ToString().Trim())
                        {
                            case "StartDate":
                                begindate = TempValue;
                                break;
                            case "EndDate":
                                enddate = TempValue;
                                break;
                            case "IsMaterial":
                                IsMaterial = TempValue;
                                break;

                            case "IsColor":
                                IsColor = TempValue;
                                break;
                            case "MaterialSortCode":
                                MaterialSortCode = TempValue;
                                break;
                            case "MaterialCode":
                                MaterialCode = TempValue;
                                break;

                            case "ColorCode":
                                ColorCode = TempValue;
                                break;
                                case "IncludeNoCheckBill":
                                    IncludeNoCheckBill = TempValue;
                                    break;

                        }
                    }
                }
                #endregion

                string WareHouseCode = string.Empty;
                foreach (DataRow dr in dtWareHouse.Rows)
                {
                    // Each code gets a leading comma, e.g. rows A01 and B02 give ",A01,B02".
                    WareHouseCode += "," + dr["WareHouseCode"].ToString();
                }

                if (WareHouseCode != string.Empty)
                {
                    // Drops the leading comma, so ",A01,B02" becomes "A01,B02"; with no warehouse
                    // rows the empty string is passed on.
                    WareHouseCode = WareHouseCode.Substring(1, WareHouseCode.Trim().Length - 1);
                }

                //创建业务类型临时表
                string strCreateTable = "create table dbo.#OperationTypeTable (OperationTypeCode char(10),OperationTypeName nvarchar(20),InOutFlag int,ColumnName char(20))";
                // The # table is session-scoped, which is why it is queued in the same batch as
                // the commands that use it.
                DR = dt_DataAccessSub.NewRow();
                DR["CommandText"] = strCreateTable;
                dt_DataAccessSub.Rows.Add(DR);

                //获取当前視圖數據 
                strCreateTable = "Exec Kf_Sp_OperationDayInfoAction '" + SqlText(WareHouseCode) + "','" + SqlText(begindate) + "','" + SqlText(enddate) + "','" + SqlText(IsMaterial) + "','" + SqlText(IsColor) + "','" + SqlText(MaterialSortCode) + "','" + SqlText(MaterialCode) + "','" + SqlText(ColorCode) + "','" + SqlText(IncludeNoCheckBill) + "'";
                DR = dt_DataAccessSub.NewRow();
                DR["CommandText"] = strCreateTable;
                DR["ReturnDataTableName"] = "ReturnTable";
                dt_DataAccessSub.Rows.Add(DR);

                //获取业务类型列表
                strCreateTable = "Select * from dbo.#OperationTypeTable order by InOutFlag ";
                DR = dt_DataAccessSub.NewRow();
                DR["CommandText"] = strCreateTable;
                DR["ReturnDataTableName"] = "OperationTypeTable";
                dt_DataAccessSub.Rows.Add(DR);

                // Returns the fixed Kf_OperationDayInfoList columns with OperationOrder 3. It adds
                // three columns for each operation type, named ColumnName plus Quantity, Price or
                // Money; e.g. ColumnName P01 yields P01Quantity, P01Price and P01Money. The
                // charindex test pairs each with the In or Out template row whose ColumnId minus
                // the prefix it contains, so InPrice supplies P01Price's format. Types with
                // InOutFlag 1 go under 入库 and all others under 出库. The generated columns borrow
                // the ColumnOrder of InQuantity or OutQuantity, then sort by type code descending
                // and Quantity, Price, Money.
                strCreateTable = "SELECT GridCode, ColumnId, ColumnOrder, ColumnSystemFlag,  HeaderText1, HeaderText2,  HeaderText3, FieldsName,  DataType, ColumnWidth,  ColumnAlignment,ColumnFormat, ColumnHidden,\t InputIntLength,InputDeciLength, null as OperationTypeCode , 3 as OperationOrder FROM System_GridList WHERE (GridCode = 'Kf_OperationDayInfoList') union all  select  GridCode,  B.ItemName as ColumnId,  (select top 1 ColumnOrder from System_GridList where (GridCode = 'Kf_OperationDayInfoList') AND  ColumnId = 'InQuantity' ) as ColumnOrder,  ColumnSystemFlag,   '入库' as HeaderText1, B.OperationTypeName as HeaderText2,   A.HeaderText3, B.ItemName as FieldsName,   DataType, ColumnWidth,   ColumnAlignment,ColumnFormat, ColumnHidden, \t InputIntLength,InputDeciLength,B.OperationTypeCode,B.OperationOrder from  (SELECT *  FROM System_GridList  WHERE (GridCode = 'Kf_OperationDayInfoList') AND (ColumnId in ('InQuantity','InPrice','InMoney'))) A Cross join  (SELECT A.OperationTypeCode, A.OperationTypeName, A.InOutFlag,ltrim(rtrim(A.ColumnName))+ltrim(rtrim(B.ItemName)) ItemName ,B.OperationOrder  FROM #OperationTypeTable A cross join  (select 'Quantity' as  ItemName,2 as  OperationOrder union select 'Price'as  ItemName,1 as  OperationOrder union select 'Money'as  ItemName,0 as  OperationOrder) B  where A.InOutFlag = 1 ) B where  charindex(replace(A.ColumnId,'In',''),B.ItemName) <> 0  union all  select  GridCode,  B.ItemName as ColumnId,  (select top 1 ColumnOrder from System_GridList where (GridCode = 'Kf_OperationDayInfoList') AND  ColumnId = 'OutQuantity' ) as ColumnOrder,  ColumnSystemFlag,   '出库' as HeaderText1, B.OperationTypeName as HeaderText2,   A.HeaderText3, B.ItemName as FieldsName,   DataType, ColumnWidth,   ColumnAlignment,ColumnFormat, ColumnHidden, \t InputIntLength,InputDeciLength,B.OperationTypeCode,B.OperationOrder from  (SELECT *  FROM System_GridList  WHERE (GridCode = 'Kf_OperationDayInfoList') AND (ColumnId in ('OutQuantity','OutPrice','OutMoney'))) A Cross join  (SELECT A.OperationTypeCode, A.OperationTypeName, A.InOutFlag,ltrim(rtrim(A.ColumnName))+ltrim(rtrim(B.ItemName)) ItemName ,B.OperationOrder  FROM #OperationTypeTable A cross join  (select 'Quantity' as  ItemName,2 as  OperationOrder union select 'Price'as  ItemName,1 as  OperationOrder union select 'Money'as  ItemName,0 as  OperationOrder) B  where A.InOutFlag <> 1 ) B where  charindex(replace(A.ColumnId,'Out',''),B.ItemName) <> 0  order by ColumnOrder,OperationTypeCode desc ,OperationOrder desc";
                DR = dt_DataAccessSub.NewRow();
                DR["CommandText"] = strCreateTable;
                DR["ReturnDataTableName"] = "GridList";
                dt_DataAccessSub.Rows.Add(DR);

                AccessSqlCommand ASC = new AccessSqlCommand(objDAP);
                // Passes Execute's result straight back; OutDataSet is whatever Execute produced,
                // including on failure.
                if (ASC.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (System.Exception ExpMessage)
            {
                // A fresh DataSet is needed because the out parameter may not have been assigned
                // before the exception.
                OutDataSet = new DataSet();
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", ExpMessage.ToString());
                return false;
            }
        }



        /// <summary>
        /// 获取有权限仓库
        /// </summary>
        public bool WareHouseOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable dt_InOperation = InDataSet.Tables["InOperation"];
                string HeaderLocalConnectString = dt_InOperation.Rows[0]["ConnectionString"].ToString();

                //获取当前Operation
                DataAccessParameter objDAP = new DataAccessParameter(HeaderLocalConnectString, InDataSet.Tables["InOperation"]);
                DataTable dt_DataAccessSub = objDAP.Tables["DataAccessSub"];
                // The @UserCode token is not a bound parameter; RowReplace is given the
                // InOperation table to put a value in its place before the text is queued.
                string sqlText = "SELECT * FROM Gy_WareHouse  "+
                                "WHERE WareHouseCode IN ("+
                                "SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ORDER BY WareHouseCode ";
                sqlText = ReplaceSqlCommandText.RowReplace(sqlText, InDataSet.Tables["InOperation"], null);
                DataRow DR;//DataAccessSub的数据行
                DR = dt_DataAccessSub.NewRow();
                DR["CommandText"] = sqlText;
                // Unlike the report query, this result is the only returned table.
                DR["ReturnDataTableName"] = "ReturnTable";/*这里的表名要等于操作的表名*/
                dt_DataAccessSub.Rows.Add(DR);

                //调用DataAccess
                AccessSqlCommand ASC = new AccessSqlCommand(objDAP);
                if (ASC.Execute(out OutDataSet) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (System.Exception ExpMessage)
            {
                OutDataSet = new DataSet();
                AddExceptionTable AET = new AddExceptionTable(OutDataSet, "", ExpMessage.ToString());
                return false;
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal, e.g. a'b
            // becomes a''b; null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

    }
}
