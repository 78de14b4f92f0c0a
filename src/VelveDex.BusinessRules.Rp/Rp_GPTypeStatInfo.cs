/*
 * Builds and runs a batch of SQL commands for the comprehensive category statistics report.
 * ConditionQueryOperation reads a connection string from the InOperation table and named filter
 * values from QueryCondition. It then appends four command rows to the DataAccessSub table of a
 * DataAccessParameter: create a temp table, run a stored procedure, select the temp table, and
 * build grid column definitions from it. The later commands read #GPTypeTable, so the rows must
 * stay in this order. AccessSqlCommand executes the batch and fills the output set, and any
 * exception is reported in an exception table instead of being thrown.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
// ========================================================
namespace VelveDex.BusinessRules.Rp
{
	// ----------------------------------------------------
	/// <summary>
	/// 综合类别统计业务处理组件。
	/// </summary>
	
	public class Rp_GPTypeStatInfo
	{
		
		// ------------------------------------------------

		/// <summary>
		/// 类构造函数。
		/// </summary>
		
		public Rp_GPTypeStatInfo()
		{
		}

		// ------------------------------------------------

		/// <summary>
		/// 综合类别统计查询方法
		/// </summary>
		/// <param name="InDataSet">数据集对象</param>
		/// <param name="OutDataSet">数据集对象</param>
		/// <returns>布尔值</returns>
		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				// Only the first row of InOperation is read, so a missing table or an empty table
				// throws and ends in the catch below.
				DataTable InDataTable = InDataSet.Tables["InOperation"];
				string _ConnectionString =InDataTable.Rows[0]["ConnectionString"].ToString();

				DataTable DataAccessSubTable;
				DataRow DataAccessSubTableRow;
				DataAccessParameter DataAccessSubTableSet = new DataAccessParameter(_ConnectionString, InDataSet.Tables["InOperation"]);
				DataAccessSubTable = DataAccessSubTableSet.Tables["DataAccessSub"];

				DataTable ConditionTable = InDataSet.Tables["QueryCondition"];
				// Every filter starts as the text "null". For the quoted parameters, the procedure
				// therefore receives the string 'null' rather than SQL NULL.
				string KjYearStart = "null";
				string PeriodStart = "null";						
				string KjYearEnd = "null";
				string PeriodEnd = "null";			
				string BaccCode = "null";
				string GPSortCode = "null";
				string IncludeNoCheckBill="null";
				string _ConditionValue;
				for (int i = 0; i < ConditionTable.Rows.Count; i++)
				{
					_ConditionValue = ConditionTable.Rows[i]["Value"].ToString().Trim();
					// Blank values are skipped, so they keep "null". Names with no case are
					// ignored, and if a name repeats, the last non-blank value wins.
					if (_ConditionValue != "")
					{
						switch (ConditionTable.Rows[i]["Name"].ToString().Trim())
						{	
							case "KjYearStart":
								KjYearStart = _ConditionValue;
								break;
							case "PeriodStart":
								PeriodStart = _ConditionValue;
								break;
							case "KjYearEnd":
								KjYearEnd = _ConditionValue;
								break;
							case "PeriodEnd":
								PeriodEnd = _ConditionValue;
								break;
							case "BaccCode":
								BaccCode = _ConditionValue;
								break;
							case "GPSortCode":
								GPSortCode = _ConditionValue;
								break;
							 case "IncludeNoCheckBill":
                                  IncludeNoCheckBill = _ConditionValue;
                                  break;

						}
					}
				}
				int _IncludeNoCheckBillValue;
				// IncludeNoCheckBill is concatenated without quotes, so only integer text is kept.
				// For example, "1" is passed as 1, while "yes" becomes the bare keyword null.
				if (IncludeNoCheckBill != "null" && !int.TryParse(IncludeNoCheckBill, out _IncludeNoCheckBillValue))
				{
					IncludeNoCheckBill = "null";
				}
				// The temp table is created first because every command after it depends on it.
				// This row sets no ReturnDataTableName, unlike the rows that follow.
				string CmdText = "create table #GPTypeTable (GPSortCode char(10),GPSortName nvarchar(20),ColumnName char(20))";
				DataAccessSubTableRow = DataAccessSubTable.NewRow();
				DataAccessSubTableRow["CommandText"] = CmdText;
				DataAccessSubTable.Rows.Add(DataAccessSubTableRow);
				
				// The quoted arguments go through SqlEscape, so a value like O'Neil is sent as
				// 'O''Neil'.
				CmdText = "Exec Rp_Sp_GPTypeStatInfoAction '" + SqlEscape(KjYearStart) + "','" + SqlEscape(PeriodStart) + "','" + SqlEscape(KjYearEnd) + "','" + SqlEscape(PeriodEnd) + "','" + SqlEscape(BaccCode) + "','" + SqlEscape(GPSortCode) + "'," + IncludeNoCheckBill;
				DataAccessSubTableRow = DataAccessSubTable.NewRow();
				DataAccessSubTableRow["CommandText"] = CmdText;
				DataAccessSubTableRow["ReturnDataTableName"] = "ReturnTable";
				DataAccessSubTable.Rows.Add(DataAccessSubTableRow);
				
				CmdText = "Select * from dbo.#GPTypeTable order by GPSortCode ";
				DataAccessSubTableRow = DataAccessSubTable.NewRow();
				DataAccessSubTableRow["CommandText"] = CmdText;
				DataAccessSubTableRow["ReturnDataTableName"] = "GPTypeTable";
				DataAccessSubTable.Rows.Add(DataAccessSubTableRow);
				
				
				// The first branch returns the fixed report columns with OperationOrder 3. The
				// second branch crosses ten money columns with every #GPTypeTable row and ten item
				// names. Each generated name is ColumnName+ItemName, and charindex keeps only the
				// pairs whose ColumnId appears inside that name. For example, ColumnName "X" with
				// StartMoney gives "XStartMoney", which matches ColumnId StartMoney. Every
				// generated column takes StartMoney's ColumnOrder, so they sort together by
				// GPSortCode descending, then by OperationOrder descending, from StartMoney (9) to
				// EndMoney (0).
				CmdText =  "SELECT GridCode, ColumnId, ColumnOrder, ColumnSystemFlag,  HeaderText1, HeaderText2,  HeaderText3, FieldsName,  DataType, ColumnWidth,  ColumnAlignment,ColumnFormat, ColumnHidden,	 InputIntLength,InputDeciLength, IsSubTotal ,IsSubTotalCaption,null as GPSortCode , 3 as OperationOrder FROM System_GridList WHERE (GridCode = 'Rp_GPTypeStatInfoList') union all " 
						+ " select  GridCode,  B.ItemName as ColumnId,  (select top 1 ColumnOrder from System_GridList where (GridCode = 'Rp_GPTypeStatInfoList') AND  ColumnId = 'StartMoney' ) as ColumnOrder,  ColumnSystemFlag,   B.GPSortName as HeaderText1, A.HeaderText2,   A.HeaderText3, B.ItemName as FieldsName,   DataType, ColumnWidth,   ColumnAlignment,ColumnFormat, ColumnHidden, 	 InputIntLength,InputDeciLength,Convert(bit,1) as IsSubTotal,convert(bit,0) as IsSubTotalCaption,B.GPSortCode,B.OperationOrder from " 
						+ " (SELECT * " 
						+ " FROM System_GridList " 
						+ " WHERE (GridCode = 'Rp_GPTypeStatInfoList') AND (ColumnId in ('StartMoney','ARNeedMoney','ARCloseMoney','AREraseMoney','ARDiffMoney','APNeedMoney','APCloseMoney','APEraseMoney','APDiffMoney','EndMoney'))) A " 
						+ " Cross join  " 
						+ " (SELECT A.GPSortCode, A.GPSortName, ltrim(rtrim(A.ColumnName))+ltrim(rtrim(B.ItemName)) ItemName ,B.OperationOrder " 
						+ " FROM #GPTypeTable A cross join " 
						+ " (select 'StartMoney' as  ItemName,9 as  OperationOrder union select 'APNeedMoney'as  ItemName,8 as  OperationOrder union select 'APCloseMoney'as  ItemName,7 as  OperationOrder union select 'APEraseMoney'as  ItemName,6 as  OperationOrder union select 'APDiffMoney'as  ItemName,5 as  OperationOrder union select 'ARNeedMoney'as  ItemName,4 as  OperationOrder union select 'ARCloseMoney'as  ItemName,3 as  OperationOrder union select 'AREraseMoney'as  ItemName,2 as  OperationOrder union select 'ARDiffMoney'as  ItemName,1 as  OperationOrder union select 'EndMoney'as  ItemName,0 as  OperationOrder ) B ) B " 
						+ " where  charindex(ltrim(rtrim(A.ColumnId)),ltrim(rtrim(B.ItemName))) <> 0  order by ColumnOrder,GPSortCode desc ,OperationOrder desc";
				DataAccessSubTableRow = DataAccessSubTable.NewRow();
				DataAccessSubTableRow["CommandText"] = CmdText;
				DataAccessSubTableRow["ReturnDataTableName"] = "GridList";
				DataAccessSubTable.Rows.Add(DataAccessSubTableRow);

				AccessSqlCommand AccessSqlCommandSet = new AccessSqlCommand(DataAccessSubTableSet);
				// The return value mirrors Execute, which also assigns OutDataSet.
				if (AccessSqlCommandSet.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}				
			}
			catch (Exception err)
			{
				// The out parameter must be assigned on every path, so failures return a fresh set
				// that holds only the exception text.
				OutDataSet = new DataSet();
				AddExceptionTable AddExceptionTableSet = new AddExceptionTable(OutDataSet, "", err.ToString());
				return false;
			}
			
		}

		// ------------------------------------------------

		private static string SqlEscape(string value)
		{
			// Doubling each single quote keeps the value inside its quoted literal, and null is
			// returned unchanged.
			return value == null ? value : value.Replace("'", "''");
		}

		// --------------------
		
	}

}
