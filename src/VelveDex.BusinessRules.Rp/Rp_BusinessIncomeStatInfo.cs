/*
 * Runs the business income statistics report. The connection string comes from the InOperation
 * table, and year and period bounds come from QueryCondition rows. One EXEC of a stored procedure
 * is queued on DataAccessSub for AccessSqlCommand to run into OutDataSet. Any exception yields a
 * fresh DataSet holding an exception table, and false is returned.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Rp
{
	public class Rp_BusinessIncomeStatInfo
	{
		public Rp_BusinessIncomeStatInfo()
		{
		}


		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable	InOperation	= InDataSet.Tables["InOperation"];
				string	ConnectionString	= InOperation.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter DataAccess	 
					= new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);
				DataTable	DataAccessSub	= DataAccess.Tables["DataAccessSub"];
				///获取条件对象表
				DataTable	QueryConditionParameter = InDataSet.Tables["QueryCondition"];
				// Defaults are the current year and month, and blank conditions keep them.
				string	StartYear	= DateTime.Now.Year.ToString();
				string	StartMonth	= DateTime.Now.Month.ToString();
				string	EndYear		= DateTime.Now.Year.ToString();
				string	EndYearMonth	= DateTime.Now.Month.ToString();
                
				for(int i = 0;i<QueryConditionParameter.Rows.Count;i++)
				{  
					string	Value	= QueryConditionParameter.Rows[i]["Value"].ToString().Trim();
					if(Value != "")
					{   
						switch(QueryConditionParameter.Rows[i]["Name"].ToString().Trim())
						{
							case "KjYearStart":
								StartYear = Value;
								break;
							case "PeriodStart":
								StartMonth = Value ;
								break;
							case "KjYearEnd":
								EndYear = Value ;
								break;
							case "PeriodEnd":
								EndYearMonth = Value ;
								break;
						}		
					}
				}
				// int.Parse throws on non-numeric input, which the catch block handles; the
				// argument order is start year, end year, start period, end period.
				string	SqlCommand  = "EXEC Rp_Sp_BusinessIncomeStatInfoAction " + int.Parse(StartYear) +"," + int.Parse(EndYear) + ","+ int.Parse(StartMonth)+","+int.Parse(EndYearMonth);
				DataRow	DataAccessSubRow	= DataAccessSub.NewRow();
				DataAccessSubRow["CommandText"]	= SqlCommand;
				// Results appear in OutDataSet as ReturnTable.
				DataAccessSubRow["ReturnDataTableName"]	= "ReturnTable";
				DataAccessSub.Rows.Add(DataAccessSubRow);
				AccessSqlCommand	AccessSQL	= new AccessSqlCommand(DataAccess);
				if(AccessSQL.Execute(out OutDataSet) == true) 
				{
					return true;
				}
				else 
				{
					return false;
				}
			}
			catch(Exception err)
			{
				// An out parameter must be assigned before returning, hence a new DataSet.
				OutDataSet	= new DataSet();
				new AddExceptionTable(OutDataSet,"",err.ToString()); 
				return false;
			}
		}

	}
}
