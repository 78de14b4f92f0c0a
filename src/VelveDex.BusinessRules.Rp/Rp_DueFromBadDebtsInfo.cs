/*
 * Builds and runs one stored-procedure query from a dataset of query conditions.
 * ConditionQueryOperation reads the connection string from the first InOperation row and scans the
 * QueryCondition rows by Name and Value to fill five parameters. It then adds an Exec command row
 * to the DataAccessSub table of a DataAccessParameter and hands that parameter to
 * AccessSqlCommand. Any exception is caught and returned as a new DataSet built through
 * AddExceptionTable, with false.
 */
using System;
using System.Data;

 namespace VelveDex.BusinessRules.Rp
{
    public class Rp_DueFromBadDebtsInfo
    {
        public Rp_DueFromBadDebtsInfo()
        {
        }
        /// <summary>
        /// 查询DAL信息
        /// </summary>
        /// <param name="InDataSet">Operation传入数据集</param>
        /// <param name="OutDataSet">传出数据集</param>
        /// <returns>返回True或者False</returns>
        public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                // A missing InOperation table or an empty one throws here, and the catch below
                // then returns false.
                DataTable dtOperation = InDataSet.Tables["InOperation"];
                string strConnectionString;
                //获取数据库连接字符串
                strConnectionString = dtOperation.Rows[0]["ConnectionString"].ToString();
                //获取数据库操作的参数
                VelveDex.BR.Common.DataAccessParameter drpDataAccessParameter = new VelveDex.BR.Common.DataAccessParameter(strConnectionString, InDataSet.Tables["InOperation"]);
                DataTable dtDataAccessSub = drpDataAccessParameter.Tables["DataAccessSub"];
                //获取查询条件数据集
                DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];

                // Each parameter defaults to the text "null". For the four quoted ones this
                // becomes the quoted string 'null', while RadCheck stays unquoted.
                string beginDate = "null";
                string endDate = "null";
                string bAccCode = "null";
                string gPSortCode = "null";
                string radCheck = "null";

                //分配查询条件数据集
                for (int i = 0; i < dtQueryCondition.Rows.Count; i++)
                {
                    string strValue;
                    // 判断查询条件是否有数值
                    strValue = dtQueryCondition.Rows[i]["Value"].ToString().Trim();
                    // Blank values are skipped, so the default stays. A later row with the same
                    // Name overwrites an earlier one.
                    if (strValue != "")
                    {
                        switch (dtQueryCondition.Rows[i]["Name"].ToString().Trim())
                        {
                            case "BeginDate":
                                beginDate = strValue;
                                break;
                            case "EndDate":
                                endDate = strValue;
                                break;
                            case "BaccCode":
                                bAccCode = strValue;
                                break;
                            case "GPSortCode":
                                gPSortCode = strValue;
                                break;
                            case "RadCheck":
                                radCheck = strValue;
                                break;
                            default:
                                break;
                        }
                    }
                }                

                int radCheckValue;
                // RadCheck is inserted without quotes, so a value that does not parse as int, such
                // as "abc", is reset to null; "2" stays 2.
                if (!int.TryParse(radCheck, out radCheckValue))
                {
                    radCheck = "null";
                }

                //组成查询命令数据集
                string commandTextquery = "Exec Rp_Sp_DueFromBadDebtsInfoAction '" + beginDate.Replace("'", "''") + "','" + endDate.Replace("'", "''") + "','" + bAccCode.Replace("'", "''") + "','" + gPSortCode.Replace("'", "''") + "'," + radCheck;
                DataRow drDataAccessSub = dtDataAccessSub.NewRow();
                drDataAccessSub["CommandText"] = commandTextquery;       //查询COMMAND
                drDataAccessSub["ReturnDataTableName"] = "ReturnTable";  //设置返回表名
                dtDataAccessSub.Rows.Add(drDataAccessSub);

                //执行数据库操作
                VelveDex.DA.AccessSqlCommand dalSqlCommand = new VelveDex.DA.AccessSqlCommand(drpDataAccessParameter);
                // The result is Execute's own success flag, and OutDataSet is whatever Execute
                // returns.
                if (dalSqlCommand.Execute(out OutDataSet))
                {
                    return true;
                }
                return false;
            }
            catch (Exception exc)
            {
                // An out parameter must be assigned on this path, so a fresh DataSet carries the
                // exception text with an empty first argument.
                OutDataSet = new DataSet();
                VelveDex.BR.Common.AddExceptionTable drpAddExceptionTable = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", exc.ToString());
                return false;

            }
        }
    }
}
