/*
 * Builds SQL command text for inventory bill operations, queues each statement as a row in the
 * DataAccessSub table of a DataAccessParameter, and runs the batch through AccessSqlCommand. Every
 * public method follows the same path: read the connection string from the first InOperation row,
 * add CommandText rows in the order they should run, execute, and return the result DataSet
 * through the out parameter. Read methods name their result tables with ReturnDataTableName, and
 * Insert, Update and Delete also set ISTransactionOption to 1 on the DataAccessMain row. Any
 * exception becomes a fresh DataSet holding an exception table and a false return, so callers
 * check the bool rather than catching. QuoteInList is the one local helper, used by
 * RefreshDataOperation to rebuild a caller-supplied IN list.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using VelveDex.BR.Common;
using VelveDex.DA;
using VelveDex.BR.BusinessRules;

namespace VelveDex.BusinessRules.Kf
{
	/// <summary>
	/// A business logic component. 
	/// </summary>
	public class Kf_Inventory
	{
		/// <summary>
		/// Holds no state; each call builds its own DataAccessParameter, so one instance can serve
		/// several calls.
		/// </summary>
		public Kf_Inventory()
		{
		}

		/// <summary>
		/// Parses a parenthesized, comma-separated list and rebuilds it with every item in single
		/// quotes and embedded quotes doubled. An item is either quoted, with '' standing for one
		/// quote, or a bare run of letters, digits, '.' and '_'. Example: "( 'A''B', C1 )" yields
		/// the items A'B and C1 and returns ('A''B','C1'). Any other shape throws
		/// ArgumentException, including "()", a trailing comma or an unclosed quote.
		/// </summary>
		private static string QuoteInList(string list)
		{
			// Trimming first lets the outer parentheses be checked at index 0 and at the last
			// index.
			string text=list.Trim();
			if(text.Length<2 || text[0]!='(' || text[text.Length-1]!=')')
				throw new ArgumentException("Invalid MatInCode list.");
			List<string> items=new List<string>();
			int pos=1;
			// end points at the closing ')' and is never consumed; scanning stays strictly before
			// it, so a ')' inside a quoted item is kept as text.
			int end=text.Length-1;
			// Each pass reads one item and then expects either the closing ')' or a comma; the
			// loop leaves only through the break at pos==end or by throwing.
			while(true)
			{
				while(pos<end && char.IsWhiteSpace(text[pos])) pos++;
				if(pos<end && text[pos]=='\'')
				{
					// Quoted item: the opening quote is skipped and characters are collected until
					// the matching closing quote.
					StringBuilder sb=new StringBuilder();
					pos++;
					while(true)
					{
						// Reaching the closing ')' while still inside quotes means the quote was
						// never closed, e.g. "('abc)" throws here.
						if(pos>=end) throw new ArgumentException("Invalid MatInCode list.");
						char c=text[pos];
						if(c=='\'')
						{
							// Two quotes in a row are one literal quote, so 'A''B' reads as A'B; a
							// lone quote ends the item.
							if(pos+1<end && text[pos+1]=='\'') { sb.Append('\''); pos+=2; continue; }
							pos++;
							break;
						}
						sb.Append(c);
						pos++;
					}
					items.Add(sb.ToString());
				}
				else
				{
					// Bare item: only letters, digits, '.' and '_' are taken, so "(a-b)" stops at
					// '-' and then fails the comma check.
					int start=pos;
					while(pos<end && (char.IsLetterOrDigit(text[pos]) || text[pos]=='.' || text[pos]=='_')) pos++;
					// An empty bare token means a comma or ')' came where an item was due, which
					// rejects "()" and "(a,)".
					if(pos==start) throw new ArgumentException("Invalid MatInCode list.");
					items.Add(text.Substring(start,pos-start));
				}
				while(pos<end && char.IsWhiteSpace(text[pos])) pos++;
				// After an item, only the closing ')' or a comma may follow, after optional
				// whitespace.
				if(pos==end) break;
				if(text[pos]!=',') throw new ArgumentException("Invalid MatInCode list.");
				pos++;
			}
			// The output has no spaces and quotes every item, bare ones included, so (A1, B2)
			// becomes ('A1','B2').
			StringBuilder result=new StringBuilder("(");
			for(int k=0;k<items.Count;k++)
			{
				if(k>0) result.Append(",");
				// Doubling quotes here reverses the unescaping done while parsing, so a quoted
				// input item comes back in the same escaped form.
				result.Append("'").Append(items[k].Replace("'","''")).Append("'");
			}
			result.Append(")");
			return result.ToString();
		}


		public bool ConditionQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				// Only the first InOperation row is read; an empty table throws and ends in the
				// catch below.
				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				// The DataAccessParameter is built from the InOperation table; its DataAccessSub
				// table is where each statement to run is queued as a row.
				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];
            
				// CreateQueryConditionString turns the QueryCondition rows into a WHERE fragment;
				// an empty string means no extra filter, which the check below relies on.
				string whereCondition=CreateQueryConditionString.Create(queryConditionTable);
				
				string mainCommandText;
				mainCommandText="SELECT * FROM Kf_V_Inventory WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				
				if(whereCondition!="")
				{
					mainCommandText+=" AND " + whereCondition;
				}

				// Ordering by main ID and then sub ID keeps each bill's lines together in the
				// result.
				mainCommandText+=" ORDER BY InventoryMainID,InventorySubID ";

				// RowReplace gets no condition table here, so only InOperation is available to it
				// for the text.
				mainCommandText=ReplaceSqlCommandText.RowReplace(mainCommandText,InOperationTable,null);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				// ReturnDataTableName sets the name under which this statement's rows appear in
				// OutDataSet.
				dataAccessSubDataRow["ReturnDataTableName"]="BaseSetDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				// The result of Execute is passed straight through, with OutDataSet as Execute
				// filled it.
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				// OutDataSet must be assigned on every path; a new DataSet replaces any partial
				// result, and AddExceptionTable attaches the exception text to it.
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Loads one bill by InventoryMainID: the header from Kf_V_InventoryMain into
		/// BillMainDataTable and its lines from Kf_V_InventorySub, ordered by InventorySubID, into
		/// BillSubDataTable. Both statements go in one batch, and RowReplace fills the
		/// {InventoryMainID} placeholder in each from InOperation and the QueryCondition table.
		/// </summary>
		public bool QueryOneOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];   
        
				// Create the DataAccess on MainTable
				
				string mainCommandText="SELECT * FROM Kf_V_InventoryMain WHERE InventoryMainID={InventoryMainID}";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				mainCommandText=ReplaceSqlCommandText.RowReplace(mainCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillMainDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				//Create the DataAccess on SubTable
				
				string subCommandText="SELECT * FROM Kf_V_InventorySub WHERE InventoryMainID={InventoryMainID} ORDER BY InventorySubID ";

				queryConditionTable=InDataSet.Tables["QueryCondition"];

				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillSubDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);
			
				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
				{
					// Execute can succeed with no header row; that case still returns false, with
					// an exception table added to the result.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}                    
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Fetches current quantities from Kf_NowQuantity for one warehouse and a list of materials
		/// given as rows of ConditionTable. Example: rows (FTYPE W, FVALUE 01) and (FTYPE M, FVALUE
		/// (A1,B2)) yield WHERE (WareHouseCode = '01') AND (MatInCode in ('A1','B2')), and ISNULL
		/// turns a null quantity into 0.
		/// </summary>
		public bool RefreshDataOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    
 
				// Create the DataAccess
				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];
				string subCommandText;

				DataTable dtCondition=InDataSet.Tables["ConditionTable"];

				string WareHouseCode="";
				string MatInCode="";
				int i=0;
				// Rows are scanned in order and a later W or M row overwrites an earlier one;
				// other FTYPE values are ignored. With no M row, MatInCode stays empty,
				// QuoteInList throws, and the method returns false through the catch.
				while (i<dtCondition.Rows.Count)
				{
					if(dtCondition.Rows[i]["FTYPE"].ToString()=="W")
						WareHouseCode=dtCondition.Rows[i]["FVALUE"].ToString();
					if(dtCondition.Rows[i]["FTYPE"].ToString()=="M")
						MatInCode=dtCondition.Rows[i]["FVALUE"].ToString();
					i++;
				}


				// The warehouse code has its quotes doubled inline, while the material list must
				// arrive as a parenthesized list that QuoteInList rebuilds.
				subCommandText="SELECT ISNULL(NowQuantity, 0) AS NowQuantity, MatInCode  FROM dbo.Kf_NowQuantity  WHERE (WareHouseCode = '" + WareHouseCode.Replace("'","''") + "') AND (MatInCode in " + QuoteInList(MatInCode) + ")";

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BaseSetDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Saves a new bill. It gets a new ID and code, then inserts the header and each line, then
		/// queues Kf_Sp_InventoryAction with code 1 and then Gy_Sp_GetIdCode, all in one batch with
		/// ISTransactionOption set to 1. On success the new ID and code are added to OutDataSet as
		/// a BillIdCode table.
		/// </summary>
		public bool InsertOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			// Filled by GetBillIdCode and then used in every statement of the batch and in the
			// returned BillIdCode table.
			string NewBillID="";
			string NewBillCode="";
			
			try
			{

				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				// Only Insert, Update and Delete set this flag on the DataAccessMain row; the
				// query methods and Check/AbandonCheck leave it as the DataAccessParameter built
				// it.
				dapCommand.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    
 
                //GetBillIdCode
                DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];

                // The header date is read as text from the first BillMainDataTable row and passed
                // both to GetBillIdCode and later to Gy_Sp_GetIdCode.
                string BillMainBillDate=BillMainDataTable.Rows[0]["BillDate"].ToString();


                 // If this call fails, the OutDataSet it filled is returned and nothing is queued
                 // or run. The bill code 1090 here is the same one passed to Gy_Sp_GetIdCode
                 // below.
                 if (!new GetBillIdCode().ServerExecute(InOperationTable, "1090",BillMainBillDate,"", false,
                     out NewBillID,out NewBillCode, out OutDataSet))
                 {
                     return false;
                 }

				// Insert Main Table
				string mainCommandText="INSERT INTO Kf_InventoryMain " +
                    " (InventoryMainID, InventoryCode, BillDate, KjYear, Period, WareHouseCode,  " + 
                    " OperationInCode, OperationOutCode, PersonCode, Remark, Maker, MakeDate,  " + 
                    " Checker, CheckDate, MDefineItem1, MDefineItem2, MDefineItem3, MDefineItem4, " + 
                    " MDefineItem5, MDefineItem6, MDefineItem7, MDefineItem8, MDefineItem9,  " + 
                    " MDefineItem10)  " + 
                    " VALUES  " + 
                    " ({InventoryMainID}, {'InventoryCode'}, {'BillDate'}, {KjYear}, {Period}, {'WareHouseCode'},  " + 
                    " '104001', '104101', {'PersonCode'}, {'Remark'}, {'Maker'}, {'MakeDate'},  " + 
                    " {'Checker'}, {'CheckDate'}, {'MDefineItem1'}, {'MDefineItem2'}, {'MDefineItem3'}, {'MDefineItem4'},  " + 
                    " {'MDefineItem5'}, {'MDefineItem6'}, {MDefineItem7}, {MDefineItem8}, {MDefineItem9},  " + 
                    " {MDefineItem10})";

				// The ID and code placeholders are replaced before ColReplace, so they take the
				// new values rather than anything in the header row.
				mainCommandText=mainCommandText.Replace("{InventoryMainID}", NewBillID);
				mainCommandText=mainCommandText.Replace("{'InventoryCode'}","'" + NewBillCode + "'");

				// ColReplace fills the remaining {Name} and {'Name'} placeholders from the first
				// header row; OperationInCode and OperationOutCode are fixed literals in the text.
				mainCommandText=ReplaceSqlCommandText.ColReplace(mainCommandText,InOperationTable,BillMainDataTable.Rows[0]);

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				// Write statements set no ReturnDataTableName.
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				// Insert Sub Table
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				// One INSERT per line row is queued after the header insert, so the header comes
				// before its lines in the batch. An empty BillSubDataTable queues no line inserts.
				int i=0;
				while(i<BillSubDataTable.Rows.Count)
				{
					string subCommandText="INSERT INTO Kf_InventorySub " +
                        " (InventoryMainID, InventorySubID, MatInCode, AccQuantity, InveQuantity,  " + 
                        " DiffQuantity,  Cause, RemarkSub, SDefineItem1, SDefineItem2,  " + 
                        " SDefineItem3, SDefineItem4, SDefineItem5, SDefineItem6, SDefineItem7,  " + 
                        " SDefineItem8, SDefineItem9, SDefineItem10) " + 
                        " VALUES  " + 
                        " ({InventoryMainID}, {InventorySubID}, {'MatInCode'}, {AccQuantity}, {InveQuantity},  " + 
                        " isnull({DiffQuantity},0), {'Cause'}, {'RemarkSub'}, {'SDefineItem1'}, {'SDefineItem2'},  " + 
                        " {'SDefineItem3'}, {'SDefineItem4'}, {'SDefineItem5'}, {'SDefineItem6'}, {SDefineItem7},  " + 
                        " {SDefineItem8}, {SDefineItem9}, {SDefineItem10})";
					
					// Each line takes the new header ID; InventorySubID and the other values come
					// from that line row.
					subCommandText=subCommandText.Replace("{InventoryMainID}",NewBillID);

					subCommandText=ReplaceSqlCommandText.ColReplace(subCommandText,InOperationTable,BillSubDataTable.Rows[i]);

					dataAccessSubDataRow=dataAccessSubTable.NewRow();

					dataAccessSubDataRow["CommandText"]=subCommandText;

					dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

					i++;
				}

				// Queued after all inserts, so the procedure comes after the header and every line
				// in the batch.
				string mainActionCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},1";

				mainActionCommandText=mainActionCommandText.Replace("{InventoryMainID}", NewBillID);


				mainActionCommandText=ReplaceSqlCommandText.ColReplace(mainActionCommandText,InOperationTable,BillMainDataTable.Rows[0]);

				dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=mainActionCommandText;
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				// Queued last, with its arguments set here as literals: bill code 1090, the header
				// date with quotes doubled, an empty item code and option 1.
				string getIdCodeCommandText="Exec Gy_Sp_GetIdCode {'BillCode'},{'BillDate'},{'ItemCode'},{Option}";

				getIdCodeCommandText=getIdCodeCommandText.Replace("{'BillCode'}", "'" + 1090 + "'");
				getIdCodeCommandText=getIdCodeCommandText.Replace("{'BillDate'}", "'" + BillMainBillDate.Replace("'","''") + "'");
				getIdCodeCommandText=getIdCodeCommandText.Replace("{'ItemCode'}", "''");
				getIdCodeCommandText=getIdCodeCommandText.Replace("{Option}", "1");

				getIdCodeCommandText=ReplaceSqlCommandText.ColReplace(getIdCodeCommandText, InOperationTable, null);

				dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=getIdCodeCommandText;

				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);

				// The BillIdCode table is added only when the batch succeeds, giving the caller
				// the new integer ID and the code.
				if(accessCommand.Execute(out OutDataSet))
				{
					try
					{
                        DataTable dtBillIdCode=new DataTable("BillIdCode");
                        dtBillIdCode.Columns.Add("BillId",typeof(Int32));
                        dtBillIdCode.Columns.Add("BillCode",typeof(string));

                        DataRow dr=dtBillIdCode.NewRow();

                        dr["BillId"]=Int32.Parse(NewBillID);
                        dr["BillCode"]=NewBillCode;
                        dtBillIdCode.Rows.Add(dr);

                        OutDataSet.Tables.Add(dtBillIdCode);

					}
					catch{}
					// If building that table throws, for example when NewBillID does not parse as
					// an Int32, the error is dropped and the method still returns true without the
					// table.
					return true;
				}						
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs Kf_Sp_InventoryAction with code 2 and two nulls, then re-inserts the header and
		/// every line, then runs the procedure with code 1, all in one batch with
		/// ISTransactionOption set to 1. Unlike InsertOperation, the ID and code come from the
		/// incoming header row through ColReplace, so the bill keeps its InventoryMainID.
		/// </summary>
		public bool UpdateOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dapCommand.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    
 
				string mainActionCommandText;
				DataTable BillMainDataTable=InDataSet.Tables["BillMainDataTable"];

				// Queued first, ahead of the header and line inserts below.
				mainActionCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},2,null,null";

				mainActionCommandText=ReplaceSqlCommandText.ColReplace(mainActionCommandText,InOperationTable,BillMainDataTable.Rows[0]);

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=mainActionCommandText;
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);


 
				// Insert Main Table
				string mainCommandText="INSERT INTO Kf_InventoryMain " +
                    " (InventoryMainID, InventoryCode, BillDate, KjYear, Period, WareHouseCode,  " + 
                    " OperationInCode, OperationOutCode, PersonCode, Remark, Maker, MakeDate,  " + 
                    " Checker, CheckDate, MDefineItem1, MDefineItem2, MDefineItem3, MDefineItem4, " + 
                    " MDefineItem5, MDefineItem6, MDefineItem7, MDefineItem8, MDefineItem9,  " + 
                    " MDefineItem10)  " + 
                    " VALUES  " + 
                    " ({InventoryMainID}, {'InventoryCode'}, {'BillDate'}, {KjYear}, {Period}, {'WareHouseCode'},  " + 
                    " '104001', '104101', {'PersonCode'}, {'Remark'}, {'Maker'}, {'MakeDate'},  " + 
                    " {'Checker'}, {'CheckDate'}, {'MDefineItem1'}, {'MDefineItem2'}, {'MDefineItem3'}, {'MDefineItem4'},  " + 
                    " {'MDefineItem5'}, {'MDefineItem6'}, {MDefineItem7}, {MDefineItem8}, {MDefineItem9},  " + 
                    " {MDefineItem10})";

				// Here every placeholder, {InventoryMainID} and {'InventoryCode'} included, is
				// filled from the incoming header row.
				mainCommandText=ReplaceSqlCommandText.ColReplace(mainCommandText,InOperationTable,BillMainDataTable.Rows[0]);

				dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

			
				// Insert Sub Table
				DataTable BillSubDataTable=InDataSet.Tables["BillSubDataTable"];
				int i=0;
				while(i<BillSubDataTable.Rows.Count)
				{
					string subCommandText="INSERT INTO Kf_InventorySub " +
                        " (InventoryMainID, InventorySubID, MatInCode, AccQuantity, InveQuantity,  " + 
                        " DiffQuantity, Cause, RemarkSub, SDefineItem1, SDefineItem2,  " + 
                        " SDefineItem3, SDefineItem4, SDefineItem5, SDefineItem6, SDefineItem7,  " + 
                        " SDefineItem8, SDefineItem9, SDefineItem10) " + 
                        " VALUES  " + 
                        " ({InventoryMainID}, {InventorySubID}, {'MatInCode'}, {AccQuantity}, {InveQuantity},  " + 
                        " isnull({DiffQuantity},0), {'Cause'}, {'RemarkSub'}, {'SDefineItem1'}, {'SDefineItem2'},  " + 
                        " {'SDefineItem3'}, {'SDefineItem4'}, {'SDefineItem5'}, {'SDefineItem6'}, {SDefineItem7},  " + 
                        " {SDefineItem8}, {SDefineItem9}, {SDefineItem10})";
					

                    // Lines take InventoryMainID from their own row, not from the header, so each
                    // line row must carry the header's ID.
                    subCommandText=ReplaceSqlCommandText.ColReplace(subCommandText,InOperationTable,BillSubDataTable.Rows[i]);

					dataAccessSubDataRow=dataAccessSubTable.NewRow();

					dataAccessSubDataRow["CommandText"]=subCommandText;

					dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

					i++;
				}

				// Queued after the inserts, as in InsertOperation; no Gy_Sp_GetIdCode call and no
				// BillIdCode table follow here.
				mainActionCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},1";

				mainActionCommandText=ReplaceSqlCommandText.ColReplace(mainActionCommandText,InOperationTable,BillMainDataTable.Rows[0]);

				dataAccessSubDataRow=dataAccessSubTable.NewRow();

				dataAccessSubDataRow["CommandText"]=mainActionCommandText;
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);
 
				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs Kf_Sp_InventoryAction with code 2 as a single statement for the bill ID that
		/// RowReplace takes from InOperation and QueryCondition, with ISTransactionOption set to 1.
		/// </summary>
		public bool DeleteOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dapCommand.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"]=1;

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    
 
				string subCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},2";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;

				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs Kf_Sp_InventoryAction with code 3, passing the ID, Checker and CheckDate that
		/// RowReplace fills from InOperation and QueryCondition; ISTransactionOption is not set
		/// here.
		/// </summary>
		public bool CheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    
 
				string subCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},3,{'Checker'},{'CheckDate'}";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;

				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Runs Kf_Sp_InventoryAction with code 4 for the bill ID from QueryCondition, without
		/// setting ISTransactionOption.
		/// </summary>
		public bool AbandonCheckOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    

				string subCommandText="Exec Kf_Sp_InventoryAction {InventoryMainID},4";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;

				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Same header load and not-found check as QueryOneOperation, but the lines come from the
		/// table-valued function Kf_Fn_GetInOutCollectMaterial for that ID.
		/// </summary>
		public bool QueryCollect1Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];   
        
				// Create the DataAccess on MainTable
				
				string mainCommandText="SELECT * FROM Kf_V_InventoryMain WHERE InventoryMainID={InventoryMainID}";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				mainCommandText=ReplaceSqlCommandText.RowReplace(mainCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillMainDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				//Create the DataAccess on SubTable
				
				string subCommandText="SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InventoryMainID}) ";

				queryConditionTable=InDataSet.Tables["QueryCondition"];

				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillSubDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);
			
				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
				{
					// An empty header result is reported as a failure even though Execute
					// succeeded.
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}                    
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
		/// <summary>
		/// Same as QueryCollect1Operation, except that BillSubDataTable is filled from
		/// Kf_Fn_GetInOutCollectQuantity.
		/// </summary>
		public bool QueryCollect2Operation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];   
        
				// Create the DataAccess on MainTable
				
				string mainCommandText="SELECT * FROM Kf_V_InventoryMain WHERE InventoryMainID={InventoryMainID}";

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];

				mainCommandText=ReplaceSqlCommandText.RowReplace(mainCommandText,InOperationTable,queryConditionTable);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillMainDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				//Create the DataAccess on SubTable
				
				string subCommandText="SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InventoryMainID}) ";

				queryConditionTable=InDataSet.Tables["QueryCondition"];

				// Both statements take the same {InventoryMainID} value from the QueryCondition
				// table.
				subCommandText=ReplaceSqlCommandText.RowReplace(subCommandText,InOperationTable,queryConditionTable);     

				dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=subCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="BillSubDataTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);
			
				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
				{
					if(OutDataSet.Tables["BillMainDataTable"].Rows.Count==0)
					{
						new AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
						return false;
					}
					else
						return true;
				}                    
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}

		/// <summary>
		/// Same warehouse restriction and QueryCondition filter as ConditionQueryOperation, but
		/// over Kf_V_InventoryDsc, with no ORDER BY and the result table named ReturnTable instead
		/// of BaseSetDataTable.
		/// </summary>
		public bool QuoteQueryOperation(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InOperationTable=InDataSet.Tables["InOperation"];

				string ConnectionString=InOperationTable.Rows[0]["ConnectionString"].ToString();
            
				DataTable dataAccessSubTable;

				DataAccessParameter dapCommand=new DataAccessParameter(ConnectionString,InDataSet.Tables["InOperation"]);

				dataAccessSubTable=dapCommand.Tables["DataAccessSub"];    

				DataTable queryConditionTable=InDataSet.Tables["QueryCondition"];
            
				string whereCondition=CreateQueryConditionString.Create(queryConditionTable);
				
				string mainCommandText;
				mainCommandText="SELECT * FROM Kf_V_InventoryDsc WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
				
				if(whereCondition!="")
				{
					mainCommandText+=" AND " + whereCondition;
				}

				mainCommandText=ReplaceSqlCommandText.RowReplace(mainCommandText,InOperationTable,null);     

				DataRow dataAccessSubDataRow=dataAccessSubTable.NewRow();
                
				dataAccessSubDataRow["CommandText"]=mainCommandText;
 
				dataAccessSubDataRow["ReturnDataTableName"]="ReturnTable";
 
				dataAccessSubTable.Rows.Add(dataAccessSubDataRow);

				AccessSqlCommand accessCommand=new AccessSqlCommand(dapCommand);
                
				if(accessCommand.Execute(out OutDataSet))
					return true;
				else
					return false;          

			}
			catch(Exception ex)
			{
				OutDataSet=new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());
				return false;
			}
		}
	}
}
