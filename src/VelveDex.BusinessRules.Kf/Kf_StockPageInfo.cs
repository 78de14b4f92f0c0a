/*
 * Runs stock-page database queries for a caller that packs all input into a DataSet. Each method
 * reads a connection string from the first row of the InOperation table and builds a
 * DataAccessParameter from it. It then adds one row, holding the filled-in command text and a
 * result table name, to that object's DataAccessSub table and runs it through AccessSqlCommand.
 * The methods share no state and need no call order. Each returns the executor's success flag, or
 * on any exception returns false with a new OutDataSet handed to AddExceptionTable along with the
 * error text.
 */
namespace VelveDex.BusinessRules.Kf
{
	public class Kf_StockPageInfo
	{
		public Kf_StockPageInfo()
		{
		}
		/// <summary>
		/// Runs Kf_Sp_StockPageInfoAction with warehouse, year range, period range and MatInCode
		/// values, with tags filled from the InParameter table, and names the result ReturnTable.
		/// </summary>
		public bool ConditionQueryOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			try
			{
				//获得数据操作参数集合
				System.Data.DataTable thisInOperation = InDataSet.Tables["InOperation"] ;
				// InOperation must exist with a row 0 holding a ConnectionString column; a missing
				// table, row or column throws, and control ends in the catch block below.
				string ConnectionString = thisInOperation.Rows[0]["ConnectionString"].ToString();
				System.Data.DataTable DataAccessSub ;
				System.Data.DataRow NewRow ;
				VelveDex.BR.Common.DataAccessParameter DataAccessParameterObject = new VelveDex.BR.Common.DataAccessParameter (ConnectionString,InDataSet.Tables["InOperation"]);
				//编写执行命令
				DataAccessSub = DataAccessParameterObject.Tables["DataAccessSub"] ;
				//获得存储过程输入参数如@param1
				System.Data.DataTable InParameter = InDataSet.Tables["InParameter"];
				//输入存储过程输入参数,如果参数较多,也可以用查询条件的输出参数对字符串拼写的方式来实现.
				string OriginalText = "Exec Kf_Sp_StockPageInfoAction {'WareHouseCode'},{KjYearBegin},{KjYearEnd},{PeriodBegin},{PeriodEnd} ,{'MatInCode'} ";
				
				string ResultText;
				//替换所有标签
				ResultText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(OriginalText,InParameter );
				NewRow = DataAccessSub.NewRow();
				NewRow["CommandText"] =  ResultText ;
				NewRow["ReturnDataTableName"]= "ReturnTable" ; 
				DataAccessSub.Rows.Add(NewRow);
				//执行存储过程操作数据表
				VelveDex.DA.AccessSqlCommand SqlCommand = new VelveDex.DA.AccessSqlCommand (DataAccessParameterObject);
				// The result rests only on Execute, and its OutDataSet is returned to the caller
				// unchanged.
				if ( SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception err)
			{
				// Out parameters must be assigned on every path, so a new DataSet is created here
				// and passed to AddExceptionTable with the full exception text.
				OutDataSet = new System.Data.DataSet();
				VelveDex.BR.Common.AddExceptionTable AddExceptionTable = new VelveDex.BR.Common.AddExceptionTable(OutDataSet ,"",err.ToString() ); 
				return false;
			}
		}
		/// <summary>
		/// Same steps as ConditionQueryOperation, but calls Kf_Sp_StockPageInfoQuery. It passes
		/// material, material-sort and colour codes in place of MatInCode and names the result
		/// MaterialCondition.
		/// </summary>
		public bool MaterialConditionOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			try
			{
				//获得数据操作参数集合
				System.Data.DataTable thisInOperation = InDataSet.Tables["InOperation"] ;
				string ConnectionString = thisInOperation.Rows[0]["ConnectionString"].ToString();
				System.Data.DataTable DataAccessSub ;
				System.Data.DataRow NewRow ;
				VelveDex.BR.Common.DataAccessParameter DataAccessParameterObject = new VelveDex.BR.Common.DataAccessParameter (ConnectionString,InDataSet.Tables["InOperation"]);
				//编写执行命令
				DataAccessSub = DataAccessParameterObject.Tables["DataAccessSub"] ;
				//获得存储过程输入参数如@param1
				System.Data.DataTable InParameter = InDataSet.Tables["InParameter"];
				//输入存储过程输入参数,如果参数较多,也可以用查询条件的输出参数对字符串拼写的方式来实现.
				string OriginalText = "Exec Kf_Sp_StockPageInfoQuery {'WareHouseCode'},{KjYearBegin},{KjYearEnd},{PeriodBegin},{PeriodEnd} ,{'MaterialCode'},{'MaterialSortCode'},{'ColorCode'}";
				
				string ResultText;
				//替换所有标签
				ResultText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(OriginalText,InParameter );
				NewRow = DataAccessSub.NewRow();
				NewRow["CommandText"] =  ResultText ;
				NewRow["ReturnDataTableName"]= "MaterialCondition" ; 
				DataAccessSub.Rows.Add(NewRow);
				//执行存储过程操作数据表
				VelveDex.DA.AccessSqlCommand SqlCommand = new VelveDex.DA.AccessSqlCommand (DataAccessParameterObject);
				if ( SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception err)
			{
				OutDataSet = new System.Data.DataSet();
				VelveDex.BR.Common.AddExceptionTable AddExceptionTable = new VelveDex.BR.Common.AddExceptionTable(OutDataSet ,"",err.ToString() ); 
				return false;
			}
		}
		public bool WareHouseOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
		{
			try
			{
				//获得数据操作参数集合
				System.Data.DataTable thisInOperation = InDataSet.Tables["InOperation"] ;
				string ConnectionString = thisInOperation.Rows[0]["ConnectionString"].ToString();
				System.Data.DataTable DataAccessSub ;
				System.Data.DataRow NewRow ;
				VelveDex.BR.Common.DataAccessParameter DataAccessParameterObject = new VelveDex.BR.Common.DataAccessParameter (ConnectionString,InDataSet.Tables["InOperation"]);
				//编写执行命令
				DataAccessSub = DataAccessParameterObject.Tables["DataAccessSub"] ;
                // Unlike the other two methods, this text holds an @UserCode marker instead of
                // braced tags. RowReplace below is given the InOperation table rather than
                // InParameter.
                string OriginalText = "SELECT * FROM Gy_WareHouse  WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ORDER BY WareHouseCode ";
				
				string ResultText;
				//替换所有标签
                ResultText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(OriginalText, thisInOperation);
				NewRow = DataAccessSub.NewRow();
				NewRow["CommandText"] =  ResultText ;
				NewRow["ReturnDataTableName"]= "ReturnTable" ; 
				DataAccessSub.Rows.Add(NewRow);
				//执行存储过程操作数据表
				VelveDex.DA.AccessSqlCommand SqlCommand = new VelveDex.DA.AccessSqlCommand (DataAccessParameterObject);
				if ( SqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(System.Exception err)
			{
				// As in the other methods, any failure, including a null InDataSet, returns false
				// with a new OutDataSet carrying the exception text.
				OutDataSet = new System.Data.DataSet();
				VelveDex.BR.Common.AddExceptionTable AddExceptionTable = new VelveDex.BR.Common.AddExceptionTable(OutDataSet ,"",err.ToString() ); 
				return false;
			}
		}
	}
}
