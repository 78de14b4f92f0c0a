/*
 * Builds SQL command batches that read and maintain material header records (Gy_MaterialInfo) and
 * their per-colour stock rows (Gy_Material), then runs each batch through AccessSqlCommand. Every
 * public method takes the same path: it reads the connection string from row 0 of the InOperation
 * table and builds a DataAccessParameter from that table. It then appends one command row per SQL
 * statement to its DataAccessSub table and calls Execute. On any exception it returns false with a
 * new DataSet passed to AddExceptionTable. The read methods name each result table through
 * ReturnDataTableName. The write methods set ISTransactionOption to 1 and queue several statements
 * whose order matters. The class keeps no state between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using VelveDex.DA;
using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// Has no fields; every method builds its own DataAccessParameter and command list, so nothing
	/// carries over from one call to the next.
	/// </summary>
	public class Gy_Material
	{
		public Gy_Material()
		{

		}

		/// <summary>
		/// 查询单条数据
		/// </summary>
		public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
		{
			// A missing InOperation or QueryCondition table, or an empty InOperation, throws when
			// it is indexed below and ends in the catch as a false return.
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				// The same InOperation table feeds both the connection string and the parameter
				// object; commands queued in its DataAccessSub table are what Execute runs.
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				string strSql;
				//生成或替换指定表中所有列的名称的命令文本。并与返回数据集的名称匹配
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];	

				// The template puts text columns in the quoted form {'Name'} and numeric ones in
				// the bare form {Name}; RowReplace is given the condition table to resolve
				// MaterialCode.
				strSql = @"SELECT * FROM Gy_V_MaterialInfo WHERE MaterialCode={'MaterialCode'}";
				//替换表中的列名称
				strSql = ReplaceSqlCommandText.RowReplace(strSql, dt, dtQueryCondition);
				//创建新行并转入执行数据库查询的DataSet中
				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				// The result table names BaseSetDataTable and MaterialColor match the tables that
				// Insert and Update read from InDataSet, so a loaded record can be edited and sent
				// back in the same shape.
				dr["ReturnDataTableName"] = "BaseSetDataTable";
				dtDataAccessSub.Rows.Add(dr);

				// The INNER JOIN on ColorCode drops the colour-less row that Insert writes with
				// ColorCode null, because null never equals a Gy_Color code; IsFixColor is the
				// constant 1 on every returned row.
				strSql = @"SELECT A.MatInCode, A.MaterialCode, A.ColorCode, B.ColorName, A.NowStorage,  A.SafeQuantity, A.HighStorage, A.LowStorage, A.CostPrice, A.StopFlag,1 as IsFixColor FROM Gy_Material A INNER JOIN Gy_Color B ON A.ColorCode = B.ColorCode WHERE (A.MaterialCode = {'MaterialCode'}) ORDER BY A.ColorCode";
				strSql = ReplaceSqlCommandText.RowReplace(strSql, dt, dtQueryCondition);
				dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dr["ReturnDataTableName"] = "MaterialColor";
				dtDataAccessSub.Rows.Add(dr);

				//执行数据采集类
				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				// On a false result the caller gets whatever OutDataSet Execute produced, not the
				// one built in the catch.
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				// A new DataSet is created so the out parameter is always assigned, even when the
				// failure happened before Execute.
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}

		/// <summary>
		/// 查询所有数据
		/// </summary>
		public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];
				// An empty condition string means no filter, so the WHERE keyword is added only
				// when CreateQueryConditionString returns text.
				string strCondition = CreateQueryConditionString.Create(dtQueryCondition);
				string strSql = @"SELECT  * FROM Gy_V_MaterialInfo ";
				if (strCondition != "")
					strSql += " WHERE " + strCondition;
				strSql += " ORDER BY MaterialCode ";
				// The conditions are already inlined, so RowReplace gets null instead of the
				// condition table.
				strSql = ReplaceSqlCommandText.RowReplace(strSql, dt, null);

				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dr["ReturnDataTableName"] = "BaseSetDataTable";
				dtDataAccessSub.Rows.Add(dr);

				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}

		/// <summary>
		/// 查询带排序条件的Sql数据集
		/// </summary>
		public bool QuerySortCondition(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];

				string strCondition = "";
				string strValue = "";

				// Starting from 1=1 lets every filter below be appended as " AND ..." without
				// tracking whether it is the first, so the WHERE clause always has at least this
				// term.
				strCondition = " 1=1 ";
				for (int i = 0; i < dtQueryCondition.Rows.Count; i++)
				{
					// Blank or whitespace-only values are skipped, and names not handled by the
					// switch are ignored.
					strValue = dtQueryCondition.Rows[i]["Value"].ToString().Trim();
					if (strValue != "")
					{
						// Doubling single quotes keeps the value inside its SQL literal, e.g. A'B
						// becomes A''B.
						string strSafeValue = strValue.Replace("'", "''");
						switch (dtQueryCondition.Rows[i]["Name"].ToString().Trim())
						{
							case "MaterialCode":
								// MaterialCode and Sort match on prefix, while MaterialName and
								// MaterialSortCode match anywhere in the value; for example, the
								// value 01 under Sort matches 0102 but not 1001, and under
								// MaterialSortCode it matches both.
								strCondition = strCondition + " AND MaterialCode Like '" + strSafeValue + "%'";
								break;
							case "MaterialName":
								strCondition = strCondition + " AND MaterialName Like '%" + strSafeValue + "%'";
								break;
							case "MaterialSortCode":
								strCondition = strCondition + " AND MaterialSortCode Like '%" + strSafeValue + "%'";
								break;
							case "StopFlag":
								// StopFlag is compared for equality against the quoted value
								// rather than with LIKE.
								strCondition = strCondition + " AND StopFlag = '" + strSafeValue + "'";
								break;
							case "Sort":
								strCondition = strCondition + " AND MaterialSortCode LIKE '" + strSafeValue + "%'";
								break;
						}
					}
				}

				string strSql = @"SELECT  * FROM Gy_V_MaterialInfo ";
				if (strCondition != "")
					strSql += " WHERE " + strCondition;
				strSql += " ORDER BY MaterialCode";
				strSql = ReplaceSqlCommandText.RowReplace(strSql, dt, null);

				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dr["ReturnDataTableName"] = "BaseSetDataTable";
				dtDataAccessSub.Rows.Add(dr);

				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}
        
		/// <summary>
		/// 返回物料类别的列出来
		/// </summary>
		public bool QueryMaterialSort(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				string strSql;
				strSql = @"SELECT MaterialSortCode, MaterialSortName, ParentCode, CodeLevel, EndFlag FROM Gy_MaterialSort ORDER BY MaterialSortCode";
				// The statement has no placeholders, so ColReplace is given null for the data row.
				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, null);
				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dr["ReturnDataTableName"] = "BaseSetDataTable";
				dtDataAccessSub.Rows.Add(dr);

				//执行数据采集类
				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}
		/// <summary>
		/// 插入数据
		/// </summary>
		public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				// Only the write methods set ISTransactionOption on DataAccessMain, because they
				// queue several dependent statements.
				clsDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				string strSql;
				//生成或替换指定表中所有列的名称的命令文本。并与返回数据集的名称匹配
				DataTable dtBaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];
				DataTable dtMaterialColor = InDataSet.Tables["MaterialColor"];

				// The header insert is queued first; every statement after it refers to the same
				// MaterialCode. Write commands set no ReturnDataTableName.
				strSql = @"INSERT INTO Gy_MaterialInfo (MaterialCode,MaterialName,Model,MaterialSortCode,UnitCode,UnitWeight, SafeQuantity,HighStorage,LowStorage,SellPrice,PurPrice,WareHouseCode,StopFlag, MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES ({'MaterialCode'},{'MaterialName'},{'Model'},{'MaterialSortCode'},{'UnitCode'},{UnitWeight}, {SafeQuantity},{HighStorage},{LowStorage},{SellPrice},{PurPrice},{'WareHouseCode'},{StopFlag}, {'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				//替换指定表中所有列的名称
				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);

				if (dtMaterialColor.Rows.Count == 0)
				{
					// With no colours, a single stock row is written whose MatInCode equals
					// MaterialCode and whose ColorCode is null; its stock limits come from the
					// header row.
					strSql = "INSERT INTO Gy_Material (MatInCode,MaterialCode,ColorCode,SafeQuantity,HighStorage,LowStorage,StopFlag) VALUES ({'MaterialCode'},{'MaterialCode'},null,{SafeQuantity},{HighStorage},{LowStorage},{StopFlag}) ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);
				}

				foreach (DataRow drMaterialColor in dtMaterialColor.Rows)
				{
					// The colour is added to Gy_Color only when the code is not there yet, so an
					// existing colour keeps its stored name.
					strSql = "if not exists(select 1 from Gy_Color where ColorCode = {'ColorCode'}) " + 
						" insert into "+
						" Gy_Color(ColorCode, ColorName) values ({'ColorCode'},{'ColorName'}) ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, drMaterialColor);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);

					// The placeholders are resolved against the colour row, so each MaterialColor
					// row must carry MaterialCode and the stock columns as well. MatInCode joins
					// the trimmed codes with a dot, e.g. "M01 " and "RED" give M01.RED.
					strSql = @"INSERT INTO Gy_Material (MatInCode,MaterialCode,ColorCode,SafeQuantity,HighStorage,LowStorage,StopFlag) VALUES (LTRIM(RTRIM({'MaterialCode'}))+'.'+LTRIM(RTRIM({'ColorCode'})),{'MaterialCode'},{'ColorCode'},{SafeQuantity},{HighStorage},{LowStorage},{StopFlag}) ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, drMaterialColor);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);

				}

				// IsColor is set last, to 0 when no colour rows were given and to 1 otherwise.
				if (dtMaterialColor.Rows.Count == 0)
				{
					strSql = "UPDATE Gy_MaterialInfo SET IsColor=0 WHERE MaterialCode={'MaterialCode'} ";
				}
				else
				{
					strSql = "UPDATE Gy_MaterialInfo SET IsColor=1 WHERE MaterialCode={'MaterialCode'} ";
				}

				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
				dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);

				//执行数据采集类
				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}

		/// <summary>
		/// 更新数据
		/// </summary>
		public bool Update(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				clsDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				string strSql;
				//生成或替换指定表中所有列的名称的命令文本。并与返回数据集的名称匹配
				DataTable dtBaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];
				DataTable dtMaterialColor = InDataSet.Tables["MaterialColor"];

				//删除原是色号，且现在不存在的原料信息
				string strPresentColor = "''";
				foreach (DataRow drColor in dtMaterialColor.Rows)
				{
					strPresentColor = strPresentColor + ",'" + drColor["ColorCode"].ToString().Trim().Replace("'", "''") + "'";
				}

				// Colour rows dropped from the new list are checked first: if any such row has
				// IsUse = 1, RAISERROR at severity 16 is raised; otherwise the dropped rows with
				// IsUse = 0 are deleted. The colour-less row (ColorCode null) is excluded here and
				// handled further down.
				strSql = "IF EXISTS(SELECT TOP 1 MatInCode FROM Gy_Material WHERE MaterialCode={'MaterialCode'} AND (ColorCode NOT IN (" + strPresentColor + ")  AND  ColorCode IS NOT NULL) AND (IsUse = 1)) " +
							"BEGIN " +
							"RAISERROR('不可删除已使用的色号！',16,1) " +
							"END ElSE " +
							" BEGIN " +
							"DELETE FROM Gy_Material WHERE MaterialCode={'MaterialCode'} AND (ColorCode NOT IN (" + strPresentColor + ") AND ColorCode IS NOT NULL) AND (IsUse = 0) " +
							"END";
				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);


				//修改表头
				strSql = @"UPDATE Gy_MaterialInfo SET MaterialName={'MaterialName'}, Model={'Model'}, MaterialSortCode={'MaterialSortCode'}, UnitCode={'UnitCode'}, UnitWeight={UnitWeight}, SafeQuantity={SafeQuantity}, HighStorage={HighStorage}, LowStorage={LowStorage}, SellPrice={SellPrice}, PurPrice={PurPrice}, WareHouseCode={'WareHouseCode'}, StopFlag={StopFlag}, MDefineItem1={'MDefineItem1'}, MDefineItem2={'MDefineItem2'}, MDefineItem3={'MDefineItem3'}, MDefineItem4={'MDefineItem4'}, MDefineItem5={'MDefineItem5'}, MDefineItem6={'MDefineItem6'}, MDefineItem7={MDefineItem7}, MDefineItem8={MDefineItem8}, MDefineItem9={MDefineItem9}, MDefineItem10={MDefineItem10} WHERE MaterialCode = {'MaterialCode'}";
				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
				dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);

				//无色号产品维护表
				if (dtMaterialColor.Rows.Count == 0)
				{
					// This upsert matches on MaterialCode, not MatInCode, so the UPDATE branch
					// touches every Gy_Material row still stored under that material.
					strSql = "IF EXISTS(SELECT TOP 1 MatInCode FROM Gy_Material WHERE MaterialCode={'MaterialCode'}) " +
							 "BEGIN " +
							 "UPDATE Gy_Material SET SafeQuantity={SafeQuantity}, HighStorage={HighStorage}, LowStorage={LowStorage}, StopFlag={StopFlag} WHERE MaterialCode={'MaterialCode'} " +
							 "END ELSE " +
							 "BEGIN " +
							 "INSERT INTO Gy_Material (MatInCode,MaterialCode,ColorCode,SafeQuantity,HighStorage,LowStorage,StopFlag) VALUES ({'MaterialCode'},{'MaterialCode'},null,{SafeQuantity},{HighStorage},{LowStorage},{StopFlag}) " +
							 "END ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);
				}

				//有色号时删除Gy_Material表中无色号记录
				if (dtMaterialColor.Rows.Count > 0)
				{
					// When colours are present, the colour-less row is removed; it is found by a
					// MatInCode equal to the bare MaterialCode.
					strSql = "IF EXISTS(SELECT TOP 1 MatInCode FROM Gy_Material WHERE MatInCode={'MaterialCode'}) " +
							  "DELETE FROM Gy_Material WHERE MatInCode={'MaterialCode'} ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);
				}

				foreach (DataRow drMaterialColor in dtMaterialColor.Rows)
				{
					// As in Insert, a colour is added to Gy_Color only when missing, and an
					// existing name is left as it is.
					strSql = "if not exists(select 1 from Gy_Color where ColorCode = {'ColorCode'}) " +
						" insert into " +
						" Gy_Color(ColorCode, ColorName) values ({'ColorCode'},{'ColorName'}) ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, drMaterialColor);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);

					//有色号产品维护表
					strSql = "IF EXISTS(SELECT TOP 1 MatInCode FROM Gy_Material WHERE MatInCode=LTRIM(RTRIM({'MaterialCode'}))+'.'+LTRIM(RTRIM({'ColorCode'}))) UPDATE Gy_Material SET SafeQuantity={SafeQuantity}, HighStorage={HighStorage}, LowStorage={LowStorage}, StopFlag={StopFlag} WHERE MatInCode=LTRIM(RTRIM({'MaterialCode'}))+'.'+LTRIM(RTRIM({'ColorCode'})) ELSE INSERT INTO Gy_Material (MatInCode,MaterialCode,ColorCode,SafeQuantity,HighStorage,LowStorage,StopFlag) VALUES (LTRIM(RTRIM({'MaterialCode'}))+'.'+LTRIM(RTRIM({'ColorCode'})),{'MaterialCode'},{'ColorCode'},{SafeQuantity},{HighStorage},{LowStorage},{StopFlag}) ";
					strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, drMaterialColor);
					dr = dtDataAccessSub.NewRow();
					dr["CommandText"] = strSql;
					dtDataAccessSub.Rows.Add(dr);

				}

				if (dtMaterialColor.Rows.Count == 0)
				{
					strSql = "UPDATE Gy_MaterialInfo SET IsColor=0 WHERE MaterialCode={'MaterialCode'} ";
				}
				else
				{
					strSql = "UPDATE Gy_MaterialInfo SET IsColor=1 WHERE MaterialCode={'MaterialCode'} ";
				}

				strSql = ReplaceSqlCommandText.ColReplace(strSql, dt, dtBaseSetDataTable.Rows[0]);
				dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);

				//执行数据采集类
				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}
		/// <summary>
		/// 删除数据
		/// </summary>
		public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				//获取DataAccess参数
				DataTable dt = InDataSet.Tables["InOperation"];
				string ConnectionString = dt.Rows[0]["ConnectionString"].ToString();
				DataAccessParameter clsDataSet = new DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
				clsDataSet.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
				DataTable dtDataAccessSub = clsDataSet.Tables["DataAccessSub"];

				string strSql;
				//生成或替换指定表中所有列的名称的命令文本。并与返回数据集的名称匹配
				DataTable dtQueryCondition = InDataSet.Tables["QueryCondition"];

				// The whole delete is one conditional statement. If the header or any stock row
				// has IsUse = 1, it raises an error; otherwise it deletes the detail and stock
				// rows before the header. MaterialCode is taken from the QueryCondition table
				// through RowReplace, as in QueryOne.
				strSql = "IF EXISTS(SELECT TOP 1 MaterialCode FROM Gy_MaterialInfo WHERE MaterialCode={'MaterialCode'} AND IsUse=1) OR EXISTS(SELECT TOP 1 MaterialCode FROM Gy_Material WHERE MaterialCode={'MaterialCode'} AND IsUse=1) BEGIN RAISERROR('该物料编码已使用！',16,1) END ElSE  BEGIN DELETE FROM Gy_GPSortDetail WHERE MaterialCode={'MaterialCode'} DELETE FROM Gy_Material WHERE MaterialCode={'MaterialCode'} DELETE FROM Gy_GPSortDetail WHERE MaterialCode={'MaterialCode'} DELETE FROM Gy_MaterialInfo WHERE MaterialCode={'MaterialCode'} END";
				strSql = ReplaceSqlCommandText.RowReplace(strSql, dt, dtQueryCondition);
				DataRow dr = dtDataAccessSub.NewRow();
				dr["CommandText"] = strSql;
				dtDataAccessSub.Rows.Add(dr);

				//执行数据采集类
				AccessSqlCommand clsAccessSQL = new AccessSqlCommand(clsDataSet);
				if (!clsAccessSQL.Execute(out OutDataSet))
					return false;
				return true;
			}
			catch (Exception eSql)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet, "", eSql.ToString());
				return false;
			}
		}
	}
}
