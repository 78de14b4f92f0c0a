/*
 * Reports and records the installed version for a product in Gy_UpdateSetting, using a fixed
 * in-memory table that maps each product type to the version this server offers. GetVersion reads
 * the product's Gy_UpdateSetting row and attaches the server version to it as UpdateToVersion.
 * UpdateVersion writes the server version back as CurrentVersion. Before that, it queues a probe
 * query on Gy_AccInformation when the stored version is below a product-specific threshold and the
 * server version is at or above it. Both methods read ProductType from InParameter and the
 * connection key from row 0 of InOperation, and both report any exception as false, with an
 * exception table.
 */
using System;
using System.Data;
using System.Collections;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// 基礎資料_檢測更新版本
	/// </summary>
	public class Gy_VersionUpdate
	{	
		/// <summary>
		/// Filled by the constructor and only read afterwards. Keys are compared as exact,
		/// case-sensitive strings, so ProductType must match one of the seven entries apart from
		/// surrounding spaces, which the lookups trim.
		/// </summary>
		private Hashtable htVersionInfo;
		#region "建構函數"
		public Gy_VersionUpdate()
		{
			htVersionInfo = new Hashtable();
			// Hashtable.Add throws on a duplicate key, so listing the same product twice makes the
			// constructor fail.
			htVersionInfo.Add("VelveDex3.0","3.0");
			htVersionInfo.Add("VelveDex2.0","2.0");
			htVersionInfo.Add("VelveDex2.5","2.5");
			htVersionInfo.Add("VelveDex3.5","3.5");
			htVersionInfo.Add("VelveDex4.0","4.0");
			htVersionInfo.Add("VelveDex4.5","4.5");
			htVersionInfo.Add("VelveDex5.0","5.0");		
			
		}
		#endregion	

		/// <summary>
		/// 功能:取得Gy_VersionUpdate
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool GetVersion(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
	 
				//Get
				DataTable dtInParameter = InDataSet.Tables["InParameter"];
				// RowReplace gets only the placeholder, so the result is just the ProductType
				// value from InParameter.
				string sProductType = ReplaceSqlCommandText.RowReplace("{ProductType}",dtInParameter);
				// A product type missing from htVersionInfo gives an empty server version instead
				// of an error: VelveDex3.5 gives "3.5", while an unknown name gives "".
				string sServerVersion = htVersionInfo.ContainsKey(sProductType.Trim()) ? htVersionInfo[sProductType.Trim()].ToString() : string.Empty;                                               
				// Quotes are doubled so the value stays inside the literal: a'b becomes a''b.
				string sSQLCommandText = "SELECT * FROM Gy_UpdateSetting WHERE ProductType='" + sProductType.Trim().Replace("'", "''") + "'" ;
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInParameter);
				DataRow drDataAccessSub = dtDataAccessSub.NewRow();
				drDataAccessSub["CommandText"] = sSQLCommandText;
				drDataAccessSub["ReturnDataTableName"] = "VersionInfo";
				dtDataAccessSub.Rows.Add(drDataAccessSub);

				#region "執行SQL Command并傳回執行結果"
				AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objAP);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					// UpdateToVersion is added only when a matching row came back, and only row 0
					// receives the value; with no rows, the table is returned unchanged.
					if (OutDataSet.Tables.Contains("VersionInfo") && OutDataSet.Tables["VersionInfo"].Rows.Count >0)
					{
						// DataColumnCollection.Add with only a name creates a string column, which
						// holds the version text as it appears in htVersionInfo.
						OutDataSet.Tables["VersionInfo"].Columns.Add("UpdateToVersion");
						OutDataSet.Tables["VersionInfo"].Rows[0]["UpdateToVersion"]=sServerVersion;
                        OutDataSet.Tables["VersionInfo"].GetChanges();
					}
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				AddExceptionTable objAET = new AddExceptionTable(OutDataSet,"",ex.ToString());
				objAET = null;
				return false;
			}
		}

		/// <summary>
		/// 功能:更新Gy_VersionUpdate
		/// </summary>
		/// <param name="InDataSet">輸入DataSet</param>
		/// <param name="OutDataSet">輸出DataSet</param>
		/// <returns>true 成功  false 失敗</returns>
		public bool UpdateVersion(DataSet InDataSet, out DataSet OutDataSet)
		{ 
			try 
			{           
				DataTable dtInOperation = InDataSet.Tables["InOperation"];
				string sDAPSID = dtInOperation.Rows[0]["ConnectionString"].ToString();

				#region "設定SQL Command相關的參數"
				DataAccessParameter objAP = new DataAccessParameter(sDAPSID);
				objAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;//利用交易模式連線
				DataTable dtDataAccessSub = objAP.Tables["DataAccessSub"];    
				#endregion
	 
				//Update
				DataTable dtInParameter = InDataSet.Tables["InParameter"];
				string sProductType = ReplaceSqlCommandText.RowReplace("{ProductType}",dtInParameter);
				// CurrentVersion arrives as text and is converted by Convert.ToDecimal under the
				// current culture, only inside the branch for a known product; a blank or
				// non-numeric value there throws into the catch.
				string sCurrentVersion = ReplaceSqlCommandText.RowReplace("{CurrentVersion}",dtInParameter);
				string sServerVersion = htVersionInfo.ContainsKey(sProductType.Trim()) ? htVersionInfo[sProductType.Trim()].ToString() : string.Empty;                                               
				string sSQLCommandText = string.Empty;
				//2.0
				if(sProductType=="VelveDex2.0")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 2.01M) && (Convert.ToDecimal(sServerVersion) >= 2.01M))
					{
						// Each product branch compares against a threshold 0.01 above its base
						// number: 2.01 for VelveDex2.0, 2.51 for VelveDex2.5, and so on up to 5.01
						// for VelveDex5.0. The probe is queued only when current < threshold <=
						// server. It reads one row and returns no named table, and it runs ahead
						// of the version update in the same batch, which has ISTransactionOption
						// set to 1.
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}
				//2.5
				if(sProductType=="VelveDex2.5")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 2.51M) && (Convert.ToDecimal(sServerVersion) >= 2.51M))
					{
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}
				//3.0
				if(sProductType=="VelveDex3.0")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 3.01M) && (Convert.ToDecimal(sServerVersion) >= 3.01M))
					{
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}
				//3.5
				if(sProductType=="VelveDex3.5")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 3.51M) && (Convert.ToDecimal(sServerVersion) >= 3.51M))
					{
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}		
				//4.0
				if(sProductType=="VelveDex4.0")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 4.01M) && (Convert.ToDecimal(sServerVersion) >= 4.01M))
					{
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}
				//4.5
				if(sProductType=="VelveDex4.5")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 4.51M) && (Convert.ToDecimal(sServerVersion) >= 4.51M))
					{
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}
				//5.0
				if(sProductType=="VelveDex5.0")
				{
					//比對是否跨越版號, 檢驗現有數據庫是否符合需求
					if((Convert.ToDecimal(sCurrentVersion) < 5.01M) && (Convert.ToDecimal(sServerVersion) >= 5.01M))
					{
						// Last branch; a product type that matches none of the seven strings
						// exactly queues no probe, and only the version update follows.
						sSQLCommandText = "Select top 1 1 from Gy_AccInformation";
						DataRow drDataAccessSub = dtDataAccessSub.NewRow();
						drDataAccessSub["CommandText"] = sSQLCommandText;
						dtDataAccessSub.Rows.Add(drDataAccessSub);
					}
				}


				//更新版本號
                sSQLCommandText = "Update Gy_UpdateSetting Set CurrentVersion = '" + sServerVersion.Trim() + "' WHERE ProductType='" + sProductType.Trim().Replace("'", "''") + "'";
				// CurrentVersion is set to the trimmed server version; for a product absent from
				// htVersionInfo, that value is empty, so the row gets CurrentVersion ''.
				sSQLCommandText = ReplaceSqlCommandText.RowReplace(sSQLCommandText,dtInParameter);
				// A new variable name is needed because the drDataAccessSub locals above are
				// declared inside the if blocks, and reusing that name in this enclosing scope
				// would clash with them.
				DataRow drDataAccessSub1 = dtDataAccessSub.NewRow();
				drDataAccessSub1["CommandText"] = sSQLCommandText;
				dtDataAccessSub.Rows.Add(drDataAccessSub1);

				#region "執行SQL Command并傳回執行結果"
				AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objAP);
				if (objAccessSqlCommand.Execute(out OutDataSet) == true)
				{
					return true;
				}
				else
				{
					return false;
				}
				#endregion
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				AddExceptionTable objAET = new AddExceptionTable(OutDataSet,"",ex.ToString());
				objAET = null;
				return false;
			}
		}
	}
}
