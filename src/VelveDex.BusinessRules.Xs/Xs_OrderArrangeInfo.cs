/*
 * Builds and runs a single query call to the stored procedure Xs_Sp_OrderArrangeInfoAction from a
 * caller's DataSet and returns its result set. ConditionQueryOperation reads the connection
 * details from the InOperation table and the filters from name/value rows in QueryCondition. It
 * then adds one command row to the DataAccessSub table of a DataAccessParameter and hands that
 * parameter to AccessSqlCommand. QuoteText and NumberText prepare each value before it is joined
 * into the command text.
 */
using System;
using System.Data;


namespace VelveDex.BusinessRules.Xs
{
	public class Xs_OrderArrangeInfo
	{
		public Xs_OrderArrangeInfo()
		{
		}

		/// <summary>
		/// Returns true only when AccessSqlCommand.Execute succeeds; any exception is caught and
		/// reported as false with a fresh OutDataSet.
		/// </summary>
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				#region 设置数据库访问
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				// InOperation must hold at least one row; otherwise the index throws and the catch
				// block returns false.
				string strConnectionString = dtInOperation.Rows[0]["ConnectionString"].ToString();
				VelveDex.BR.Common.DataAccessParameter dap 
						= new VelveDex.BR.Common.DataAccessParameter(strConnectionString,InDataSet.Tables["InOperation"]);
				DataTable dtDataAccessSub = dap.Tables["DataAccessSub"];
				#endregion

                DataTable dtCondition = InDataSet.Tables["QueryCondition"];

                // The date and code defaults are the text "null", which is later placed inside
                // quotes, so the procedure receives the string 'null' rather than a SQL NULL; flag
                // defaults are 0.
                string strStartDate = "null";
                string strEndDate = "null";
                string strIsBacc = "0";
                string strIsPerson ="0";
                string strIsMaterialSort ="0";
                string strIsMaterial ="0";
                string strIsColor ="0";
                string strBaccCode = "null";
                string strPersonCode = "null";
                string strMaterialSortCode ="null";
                string strMaterialCode ="null";
                string strColorCode ="null";
                string strIncludeNoCheckBill = "0";
                string strRadGroup = "0";

                for (int i = 0; i < dtCondition.Rows.Count; i++)
                {
                    // Blank or whitespace values are skipped so the default stays, unknown names
                    // are ignored, and if a name appears twice the last non-blank value wins.
                    string strValue = dtCondition.Rows[i]["Value"].ToString().Trim();
                    if (strValue !="")
                    {
                        switch (dtCondition.Rows[i]["Name"].ToString().Trim())
                        {
                            case "StartDate":
                                strStartDate = strValue;
                                break;
                            case "EndDate":
                                strEndDate = strValue;
                                break;
                            case "IsBacc":
                                strIsBacc = strValue;
                                break;
                            case "IsPerson":
                                strIsPerson = strValue;
                                break;
                            case "IsMaterialSort":
                                strIsMaterialSort = strValue;
                                break;
                            case "IsMaterial":
                                strIsMaterial = strValue;
                                break;
                            case "IsColor":
                                strIsColor = strValue;
                                break;
                            case "BaccCode":
                                strBaccCode = strValue;
                                break;
                            case "PersonCode":
                                strPersonCode = strValue;
                                break;
                            case "MaterialSortCode":
                                strMaterialSortCode = strValue;
                                break;
                            case "MaterialCode":
                                strMaterialCode = strValue;
                                break;
                            case "ColorCode":
                                strColorCode = strValue;
                                break;
                            case "IncludeNoCheckBill":
                               strIncludeNoCheckBill = strValue;
                                break;
                            case "RadGroup":
                                strRadGroup = strValue;
                                break;
                        }
                    }
                }
				
				// Dates and codes go in as quoted text and flags as bare numbers, in the fixed
				// positional order the procedure expects; with only StartDate=2020-01-01 set, the
				// call begins Exec Xs_Sp_OrderArrangeInfoAction
				// '2020-01-01','null',0,0,0,0,0,'null',...
				string strCommand = "Exec Xs_Sp_OrderArrangeInfoAction '" + QuoteText(strStartDate) + "',"
                                    + "'" + QuoteText(strEndDate) + "',"+ NumberText(strIsBacc)  + "," + NumberText(strIsPerson) + "," + NumberText(strIsMaterialSort) + "," + NumberText(strIsMaterial) + "," + NumberText(strIsColor) + ",'"
                                    + QuoteText(strBaccCode) + "','" + QuoteText(strPersonCode) + "','" + QuoteText(strMaterialSortCode) + "','" + QuoteText(strMaterialCode) + "','" + QuoteText(strColorCode) +  "'," 
                                    + NumberText(strIncludeNoCheckBill) + "," + NumberText(strRadGroup) ;
                
				DataRow drDataAccessSub;
				drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = strCommand;
				// AccessSqlCommand is given this name for the table that receives the procedure's
				// result.
				drDataAccessSub["ReturnDataTableName"] = "ReturnTable";

				dtDataAccessSub.Rows.Add(drDataAccessSub);

				VelveDex.DA.AccessSqlCommand accessSqlCommand = new VelveDex.DA.AccessSqlCommand(dap);

				// Execute fills OutDataSet on both paths, so nothing is assigned before the false
				// return.
				if (accessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}

				return false;
			}
			catch (Exception e1)
			{
				// OutDataSet must be assigned before leaving through the catch, so a new set is
				// created and the exception text is passed with it to AddExceptionTable.
				OutDataSet = new DataSet();
				VelveDex.BR.Common.AddExceptionTable AEM_exception = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e1.ToString());
                return false;
			}
		}

		private static string QuoteText(string value)
		{
			// Doubles each single quote so the value stays inside its SQL string literal, e.g.
			// O'Neil becomes O''Neil; null is passed back as null, which the concatenation treats
			// as empty.
			return value == null ? value : value.Replace("'", "''");
		}

		private static string NumberText(string value)
		{
			decimal number;
			// Keeps the caller's text only if it parses as an invariant-culture decimal, so "1"
			// stays "1" while "yes" becomes "0".
			return decimal.TryParse(value, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out number) ? value : "0";
		}

	}
}
