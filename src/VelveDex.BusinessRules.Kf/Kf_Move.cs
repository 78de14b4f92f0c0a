/*
 * Records and queries bills that move material from an out warehouse to an in warehouse: one main
 * row in Kf_MoveMain and its sub rows in Kf_MoveSub. Every public method reads the connection
 * string from the first InOperation row and writes one or more SQL command rows into
 * DataAccessSub. It then runs them all with a single AccessSqlCommand, and each result set comes
 * back in OutDataSet under the ReturnDataTableName given for its row. Insert, update and delete
 * set the transaction flag; check and uncheck do not. Any exception becomes a false return
 * carrying an exception table. The two stock-quantity lookups share BuildQuotedInList to rebuild a
 * material-code list as quoted SQL.
 */
using System;
using System.Data;
using System.IO;

using VelveDex.DA;
using VelveDex.BR.Common;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Kf
{
	public class Kf_Move
	{
		
		public Kf_Move()
		{

		}
		

		//条件查询单据主表
		public bool ConditionQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				// Rows[0] throws when InOperation has no rows; the catch below turns that, like
				// any other exception, into false plus an exception table.
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];

				
				DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];

				// An empty condition string means no extra filter; otherwise the condition is
				// joined with AND after the warehouse restriction.
				string vStrCondition=CreateQueryConditionString.Create(QueryConditionDataTable);

				// Only bills whose out warehouse is one of the user's warehouses are listed;
				// @UserCode is left for RowReplace, which gets only InOperation here.
				string vSqlCmd="SELECT * FROM Kf_V_Move WHERE WareHouseOutCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				if (vStrCondition!="")
				{
					vSqlCmd+=" AND "+vStrCondition;  
				}
				// Ordering by main then sub id keeps the sub rows of each bill next to each other
				// in BaseSetDataTable.
				vSqlCmd+=" ORDER BY MoveMainID,MoveSubID ";   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,null);   


				DataRow tDataRow;

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BaseSetDataTable";
				vDataAccessSub.Rows.Add(tDataRow);

				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter); 
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//查询单据主表及单据明细
		public bool QueryOneOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   


				// {MoveMainID} is unquoted, so the QueryCondition value must be numeric SQL text;
				// the same table fills the sub query below.
				string vSqlCmd="SELECT * FROM Kf_V_MoveMain WHERE MoveMainID={MoveMainID}" ;
				DataTable dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillMainDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   




				vSqlCmd="SELECT * FROM Kf_V_MoveSub WHERE MoveMainID={MoveMainID} ORDER BY MoveSubID " ;
				dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillSubDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   


	




			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);

				if (vAccessSqlCommand.Execute(out OutDataSet))
				{ 
					// An empty main table means no bill has that id. The message is added to the
					// data already returned, so the caller gets false but still receives both
					// tables.
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");         
						return false;
					}
                    return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//刷新现存量
		public bool RefreshDataOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];


				//取得条件
				DataTable vConditionDataTable = InDataSet.Tables["ConditionTable"];
				string vCondition;
                string vWareHouseCode="";
				string vMatCode = "";
				// A row with FTYPE "W" gives the warehouse and a row with FTYPE "M" gives the
				// material list; if several rows share a type, the last one wins. Without a "W"
				// row the warehouse stays "". Without an "M" row BuildQuotedInList gets "" and
				// throws, so the method returns false.
				for (int i=0;i<vConditionDataTable.Rows.Count;i++)
				{
					if (vConditionDataTable.Rows[i]["FTYPE"].ToString()=="W")  
					{
						vWareHouseCode=vConditionDataTable.Rows[i]["FVALUE"].ToString();
					} 
					if (vConditionDataTable.Rows[i]["FTYPE"].ToString()=="M")  
					{
						vMatCode=vConditionDataTable.Rows[i]["FVALUE"].ToString();
					} 

				}

				// The warehouse is quote-escaped inline, the material list is rebuilt by
				// BuildQuotedInList, and ISNULL returns 0 for a NULL quantity. Example: W = "01"
				// and M = "('A1','B2')" give WHERE (WareHouseCode = '01') AND (MatInCode in
				// ('A1','B2')).
				vCondition="SELECT ISNULL(NowQuantity, 0) AS NowQuantity, MatInCode "
							+ " FROM dbo.Kf_NowQuantity "
							+ " WHERE (WareHouseCode = '"+vWareHouseCode.Replace("'","''")+"') AND (MatInCode in "+BuildQuotedInList(vMatCode)+")";


        


				DataRow tDataRow;

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vCondition      ;
				tDataRow["ReturnDataTableName"] = "BaseSetDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   




	

							
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//将 ('a','b') 形式的列表重新组成引号转义后的 IN 列表
		internal static string BuildQuotedInList(string vList)
		{
			// null is treated as "". After trimming, the text must start with "(" and end with
			// ")", or an ArgumentException is thrown, which the calling methods turn into a false
			// return.
			string s = (vList ?? "").Trim();
			if (s.Length < 2 || s[0] != '(' || s[s.Length - 1] != ')')
			{
				throw new ArgumentException("MatInCode list format is invalid.");
			}
			// Only the text between the outer parentheses is parsed.
			s = s.Substring(1, s.Length - 2);
			System.Text.StringBuilder vResult = new System.Text.StringBuilder("(");
			int i = 0;
			bool vFirst = true;
			// Each pass skips leading white space, reads one item, consumes the comma after it and
			// appends the item.
			while (i < s.Length)
			{
				while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				if (i >= s.Length) break;
				System.Text.StringBuilder vItem = new System.Text.StringBuilder();
				// For a quoted item, a doubled quote inside gives one literal quote, and a single
				// quote ends the item.
				if (s[i] == '\'')
				{
					i++;
					bool vClosed = false;
					while (i < s.Length)
					{
						if (s[i] == '\'')
						{
							if (i + 1 < s.Length && s[i + 1] == '\'')
							{
								vItem.Append('\'');
								i += 2;
							}
							else
							{
								i++;
								vClosed = true;
								break;
							}
						}
						else
						{
							vItem.Append(s[i]);
							i++;
						}
					}
					// A quote that is opened but never closed throws ArgumentException.
					if (!vClosed)
					{
						throw new ArgumentException("MatInCode list format is invalid.");
					}
					while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
				}
				else
				{
					// An unquoted item runs up to the next comma and is trimmed, so "(,a)" yields
					// an empty first item and the output "('','a')".
					int vStart = i;
					while (i < s.Length && s[i] != ',') i++;
					vItem.Append(s.Substring(vStart, i - vStart).Trim());
				}
				// After an item only a comma or the end may follow, so "('a' b)" throws. A
				// trailing comma is consumed and then ends the loop, so "(a,)" gives "('a')".
				if (i < s.Length)
				{
					if (s[i] != ',')
					{
						throw new ArgumentException("MatInCode list format is invalid.");
					}
					i++;
				}
				if (!vFirst) vResult.Append(',');
				// Quotes are doubled again on output. Example: "('A1', 'B''2',C3)" parses to A1,
				// B'2 and C3 and comes out as "('A1','B''2','C3')".
				vResult.Append('\'').Append(vItem.ToString().Replace("'", "''")).Append('\'');
				vFirst = false;
			}
			vResult.Append(')');
			// "()" or "( )" has no items and returns "()".
			return vResult.ToString();
		}

		//增加操作
		public bool InsertOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			// Both are filled by GetBillIdCode.ServerExecute below and are reused for every
			// statement and for the returned BillIdCode table.
			string vId;  
			string vCode;

			try
			{
				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				// Main insert, sub inserts, MoveAction and Gy_Sp_GetIdCode run together as one
				// transaction.
				vDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   


		
			
				string vSqlCmd="INSERT INTO Kf_MoveMain (MoveMainID,MoveCode,BillDate,KjYear,Period,WareHouseOutCode,PersonOutCode,WareHouseInCode,PersonInCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES ({MoveMainID},{'MoveCode'},{'BillDate'},{KjYear},{Period},{'WareHouseOutCode'},{'PersonOutCode'},{'WareHouseInCode'},{'PersonInCode'},{'PersonCode'},{'Remark'},{'Maker'},{'MakeDate'},{'Checker'},{'CheckDate'},{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				DataTable tDataTable = InDataSet.Tables["BillMainDataTable"];  
				// The first BillMainDataTable row supplies the date both for generating the id and
				// code and for the Gy_Sp_GetIdCode call below; the table must have a row.
				string vDate=tDataTable.Rows[0]["BillDate"].ToString();
				BR.BusinessRules.GetBillIdCode vGetBillIdCode=new BR.BusinessRules.GetBillIdCode(); 
				// When ServerExecute fails, the method returns false with the OutDataSet that
				// ServerExecute produced, and no SQL is run.
				if (!vGetBillIdCode.ServerExecute(vInOperation,"1080",vDate,"",false,out vId,out vCode,out OutDataSet))
				{
					return false;
				}
				// Replacing these before ColReplace makes the generated id and code win over any
				// values in the row. The id goes in unquoted and the code in quotes.
				vSqlCmd=vSqlCmd.Replace("{MoveMainID}",vId);
				vSqlCmd=vSqlCmd.Replace("{'MoveCode'}","'"+vCode+"'");

				vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,tDataTable.Rows[0]);      

		

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				
				vDataAccessSub.Rows.Add(tDataRow);   
				

	

				DataTable subDataTable=InDataSet.Tables["BillSubDataTable"];  
			

				// Each sub row gets the new id in place of {MoveMainID}; its other values come
				// from that row through ColReplace.
				for (int i=0;i<subDataTable.Rows.Count;i++)
				{



					vSqlCmd="INSERT INTO Kf_MoveSub (MoveMainID,MoveSubID,MatInCode,Quantity,Price,FMoney,RemarkSub,SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES ({MoveMainID},{MoveSubID},{'MatInCode'},{Quantity},{Price},{FMoney},{'RemarkSub'},{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					vSqlCmd=vSqlCmd.Replace("{MoveMainID}",vId);
					vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,subDataTable.Rows[i]);   

		


					tDataRow = vDataAccessSub.NewRow();

					tDataRow["CommandText"] = vSqlCmd      ;
				
					vDataAccessSub.Rows.Add(tDataRow);   
	

				}


				// Mode 1 runs after all inserts in the same batch. UpdateOperation ends with the
				// same call.
				vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},1";
				vSqlCmd=vSqlCmd.Replace("{MoveMainID}",vId);
				vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,tDataTable.Rows[0]); 

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   


                // The same "1080" and bill date are passed with option 1, in the same transaction
                // as the inserts. The date is quote-escaped because it is placed inside a literal.
                vSqlCmd = "Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";
                vSqlCmd = vSqlCmd.Replace("{'BillCode'}", "'" + 1080 + "'");
                vSqlCmd = vSqlCmd.Replace("{'BillDate'}", "'" + vDate.Replace("'", "''") + "'");
                vSqlCmd = vSqlCmd.Replace("{'ItemCode'}", "''");
                vSqlCmd = vSqlCmd.Replace("{Option}", "1");
                // A null row means only InOperation values can fill any remaining placeholders.
                vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,null);
                tDataRow = vDataAccessSub.NewRow();
                tDataRow["CommandText"] = vSqlCmd;
                vDataAccessSub.Rows.Add(tDataRow);
			
			


				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					try
					{
						// BillIdCode gives the caller the new id as Int32 and the code. If
						// int.Parse or adding the table throws, the empty catch drops it and the
						// method still returns true.
						DataTable myBillIdCodeTable=new DataTable("BillIdCode");
						myBillIdCodeTable.Columns.Add("BillId",Type.GetType("System.Int32"));
						myBillIdCodeTable.Columns.Add("BillCode",Type.GetType("System.String"));
		
						DataRow myNewRow;
						myNewRow=myBillIdCodeTable.NewRow();
						myNewRow["BillId"]=int.Parse(vId);
						myNewRow["BillCode"]=vCode;
						myBillIdCodeTable.Rows.Add(myNewRow);   															
						OutDataSet.Tables.Add(myBillIdCodeTable);
					}
					catch
					{
						
					}
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}


		//修改操作
		public bool UpdateOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				vDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   

			
			
				DataTable tDataTable = InDataSet.Tables["BillMainDataTable"];  

				// Mode 2, the call DeleteOperation sends, runs first here with two explicit nulls.
				// The main and sub rows are then inserted again and mode 1 follows, all in one
				// transaction.
				string vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},2,null,null";
				vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,tDataTable.Rows[0]); 

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);    

				// Unlike InsertOperation, MoveMainID and MoveCode come from the row itself, so the
				// bill keeps its existing id and code.
				vSqlCmd="INSERT INTO Kf_MoveMain (MoveMainID,MoveCode,BillDate,KjYear,Period,WareHouseOutCode,PersonOutCode,WareHouseInCode,PersonInCode,PersonCode,Remark,Maker,MakeDate,Checker,CheckDate,MDefineItem1,MDefineItem2,MDefineItem3,MDefineItem4,MDefineItem5,MDefineItem6,MDefineItem7,MDefineItem8,MDefineItem9,MDefineItem10) VALUES ({MoveMainID},{'MoveCode'},{'BillDate'},{KjYear},{Period},{'WareHouseOutCode'},{'PersonOutCode'},{'WareHouseInCode'},{'PersonInCode'},{'PersonCode'},{'Remark'},{'Maker'},{'MakeDate'},{'Checker'},{'CheckDate'},{'MDefineItem1'},{'MDefineItem2'},{'MDefineItem3'},{'MDefineItem4'},{'MDefineItem5'},{'MDefineItem6'},{MDefineItem7},{MDefineItem8},{MDefineItem9},{MDefineItem10}) ";
				vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,tDataTable.Rows[0]); 

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   
	

				DataTable subDataTable=InDataSet.Tables["BillSubDataTable"];  
			

				for (int i=0;i<subDataTable.Rows.Count;i++)
				{

					vSqlCmd="INSERT INTO Kf_MoveSub (MoveMainID,MoveSubID,MatInCode,Quantity,Price,FMoney,RemarkSub,SDefineItem1,SDefineItem2,SDefineItem3,SDefineItem4,SDefineItem5,SDefineItem6,SDefineItem7,SDefineItem8,SDefineItem9,SDefineItem10) VALUES ({MoveMainID},{MoveSubID},{'MatInCode'},{Quantity},{Price},{FMoney},{'RemarkSub'},{'SDefineItem1'},{'SDefineItem2'},{'SDefineItem3'},{'SDefineItem4'},{'SDefineItem5'},{'SDefineItem6'},{SDefineItem7},{SDefineItem8},{SDefineItem9},{SDefineItem10}) ";
					// Here {MoveMainID} is not replaced beforehand, so each sub row must carry the
					// bill id itself for ColReplace.
					vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,subDataTable.Rows[i]);   


					tDataRow = vDataAccessSub.NewRow();

					tDataRow["CommandText"] = vSqlCmd      ;
				
					vDataAccessSub.Rows.Add(tDataRow);   
	

				}
			
			
				// Mode 1 ends the sequence, matching the last call of InsertOperation.
				vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},1";

				vSqlCmd=ReplaceSqlCommandText.ColReplace(vSqlCmd,vInOperation,tDataTable.Rows[0]); 

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   


			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//删除操作
		public bool DeleteOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				vDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   

			
			
				// The bill id comes from QueryCondition, and the single mode-2 call runs under the
				// transaction flag set above.
				string vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},2";

				DataTable dt=InDataSet.Tables["QueryCondition"];   

				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   

		

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   


			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());     
				return false;
			}
		}


		//审核操作
		public bool CheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   

			
			
				// Mode 3 takes the checker and check date from QueryCondition. No transaction flag
				// is set for this single statement.
				string vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},3,{'Checker'},{'CheckDate'}";

				DataTable dt=InDataSet.Tables["QueryCondition"];   

				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   

		

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   



			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}


		//弃审核操作
		public bool AbandonCheckOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{
				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   

			
			
				// Mode 4 with only the bill id; no transaction flag is set.
				string vSqlCmd="Exec Kf_Sp_MoveAction {MoveMainID},4";

				DataTable dt=InDataSet.Tables["QueryCondition"];   

				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   

		

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				vDataAccessSub.Rows.Add(tDataRow);   



			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}

			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//按批次汇总查询操作
		public bool QueryCollect1Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   


				string vSqlCmd="SELECT * FROM Kf_V_MoveMain WHERE MoveMainID={MoveMainID}" ;
				DataTable dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillMainDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   




				// The main-table query and the missing-bill check match QueryOneOperation. Only
				// the sub result differs and comes from a table function keyed by the same id.
				vSqlCmd="SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({MoveMainID}) " ;
				dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillSubDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   



			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);

				if (vAccessSqlCommand.Execute(out OutDataSet))
				{ 
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");         
						return false;
					}
                    return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//按原料汇总查询操作
		public bool QueryCollect2Operation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataRow tDataRow;   


				string vSqlCmd="SELECT * FROM Kf_V_MoveMain WHERE MoveMainID={MoveMainID}" ;
				DataTable dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillMainDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   




				// Same shape as QueryCollect1Operation, with the sub rows taken from a different
				// table function.
				vSqlCmd="SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({MoveMainID}) " ;
				dt=InDataSet.Tables["QueryCondition"];   
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt);   


				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "BillSubDataTable";
				vDataAccessSub.Rows.Add(tDataRow);   



			
				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter);

				if (vAccessSqlCommand.Execute(out OutDataSet))
				{ 
					if (OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");         
						return false;
					}
                    return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}


		//参照查询
		public bool QuoteQueryOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];


				DataTable QueryConditionDataTable = InDataSet.Tables["QueryCondition"];

				string vStrCondition=CreateQueryConditionString.Create(QueryConditionDataTable);

				// This view is filtered on WareHouseCode rather than WareHouseOutCode. There is no
				// ORDER BY, so the row order is left to the server.
				string vSqlCmd="SELECT * FROM Kf_V_MoveDsc WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				if (vStrCondition!="")
				{
					vSqlCmd+=" AND "+vStrCondition;  
				}
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,null);   


				DataRow tDataRow;

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "ReturnTable";
				vDataAccessSub.Rows.Add(tDataRow);   

				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter); 
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}

		//参照现存量查询
		public bool QueryNowQuantityOperation(DataSet InDataSet,out DataSet OutDataSet)
		{
			try
			{

				DataTable vInOperation = InDataSet.Tables["InOperation"];
				string vConnectionString=vInOperation.Rows[0]["ConnectionString"].ToString();

				DataAccessParameter vDataAccessParameter = new DataAccessParameter(vConnectionString,InDataSet.Tables["InOperation"]);

				DataTable vDataAccessSub=vDataAccessParameter.Tables["DataAccessSub"];



				// InParameter supplies WareHouseCode, quoted by its placeholder, and the material
				// codes for the IN list appended below.
				string vSqlCmd="SELECT MatInCode, NowQuantity FROM Kf_NowQuantity WHERE WareHouseCode = {'WareHouseCode'} and MatInCode in ";


				DataTable dt=InDataSet.Tables["InParameter"];   

				// Wrapping the filled MatInCode in parentheses gives BuildQuotedInList the form it
				// requires. The rebuilt list is appended after RowReplace and so never passes
				// through RowReplace itself.
				string vMatList=ReplaceSqlCommandText.RowReplace("({MatInCode})",vInOperation,dt);
				vSqlCmd=ReplaceSqlCommandText.RowReplace(vSqlCmd,vInOperation,dt)+BuildQuotedInList(vMatList);   

				DataRow tDataRow;

				tDataRow = vDataAccessSub.NewRow();

				tDataRow["CommandText"] = vSqlCmd      ;
				tDataRow["ReturnDataTableName"] = "ReturnTable";
				vDataAccessSub.Rows.Add(tDataRow);   

				AccessSqlCommand vAccessSqlCommand = new AccessSqlCommand(vDataAccessParameter); 
				if (vAccessSqlCommand.Execute(out OutDataSet))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			catch(Exception theException)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",theException.ToString());         
				return false;
			}
		}
	}

}
