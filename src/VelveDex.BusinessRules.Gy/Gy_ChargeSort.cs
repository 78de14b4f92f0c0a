/*
 * Maintains a hierarchy of charge categories in the Gy_ChargeSort table, where each row holds its
 * code, name, ParentCode, CodeLevel and an EndFlag that marks a leaf. Each public method reads the
 * connection string from the request's InOperation table and builds SQL text with placeholders. It
 * passes that text to the replace helpers, queues the result as rows of the DataAccessSub table
 * and runs the batch through AccessSqlCommand. Insert and Delete first run read-only checks
 * through QueryOne or CountChild, and they keep parent EndFlag values in step with the change.
 * Failures come back as false with an exception table in OutDataSet rather than as thrown
 * exceptions.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace VelveDex.BusinessRules.Gy
{
 /// <summary>
 /// 计费项目大类:Gy_ChargeSort
 /// </summary>
 public class Gy_ChargeSort
 {
  /// <summary>
  /// The constructor holds no state, so one instance can serve any number of calls; each method
  /// builds its own data access objects.
  /// </summary>
  public Gy_ChargeSort()
  {
   
  }

  #region QueryOne
  /// <summary>
  /// Reads one category, chosen by the ChargeSortCode entry of the caller's QueryCondition table,
  /// and returns it in a table named BaseSetDataTable; Insert relies on that table name to test
  /// whether a parent exists.
  /// </summary>
  public bool QueryOne(DataSet InDataSet, 
   out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式和ConnectionString参数
    DataTable InOperation = InDataSet.Tables["InOperation"];
    // Row 0 of InOperation must exist; a missing table or row raises an exception that the catch
    // below turns into a false result.
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;

    //生成一个DataAccessParameter对象
    VelveDex.BR.Common.DataAccessParameter da = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

    //设定生成的DataSet对象中的DataAccessSub数据表
    NewTable = da.Tables["DataAccessSub"];
   
    string QuerySQLStr;
    // QueryCondition is the source of placeholder values for RowReplace, so it must hold an entry
    // for ChargeSortCode, in the same Name/Value shape that Insert builds.
    DataTable QueryParameter = InDataSet.Tables["QueryCondition"];

    //产生用于生成DataSet的SQL语句,形如: SELECT * FROM XX_XX WHERE BBB=aaa 
    QuerySQLStr = "SELECT ChargeSortCode,SPACE((CodeLevel -1 )*2) + ChargeSortName AS ChargeSortName, "
     +"ParentCode, CodeLevel, "
     +"EndFlag FROM Gy_ChargeSort "
     +" WHERE ChargeSortCode={'ChargeSortCode'}";
       
     //根据参数对应关系,替换QuerySQLStr中的占位字段
    QuerySQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(QuerySQLStr, InOperation, QueryParameter);

    //生成DataSet的参数:执行的SQL语句
    NewRow = NewTable.NewRow();
    // The SELECT pads ChargeSortName with two spaces per level below the top, so CodeLevel 1 gets
    // none and CodeLevel 3 gets four, which indents names by depth when they are listed.
    NewRow["CommandText"]= QuerySQLStr;

    //生成DataSet的参数:返回的表名
    NewRow["ReturnDataTableName"] = "BaseSetDataTable";

    //生成的语句行,插入DataAccessSub
    NewTable.Rows.Add(NewRow);
    
    //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    // Success and OutDataSet both come straight from Execute; a false result there is passed on
    // unchanged.
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    // The out parameter must be assigned on every path, so the catch replaces it with a fresh
    // DataSet that carries only the exception text from e.ToString().
    OutDataSet = new DataSet();
    
    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
    return false;
   }
  }
  #endregion

  #region QueryAll
  /// <summary>
  /// Returns every category ordered by ChargeSortCode, with the same depth indentation of names and
  /// the same BaseSetDataTable result name as QueryOne.
  /// </summary>
  public bool QueryAll(DataSet InDataSet, 
   out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式和ConnectionString参数
    DataTable InOperation = InDataSet.Tables["InOperation"];
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;

    //生成一个DataAccessParameter对象
    VelveDex.BR.Common.DataAccessParameter da = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

    //设定生成的DataSet对象中的DataAccessSub数据表
    NewTable = da.Tables["DataAccessSub"];
   
    string QuerySQLStr;
    // No condition table is needed because this statement has no placeholders; null is passed to
    // RowReplace as is.
    DataTable QueryParameter = null;

    //产生用于生成DataSet的SQL语句,形如: SELECT * FROM XX_XX WHERE BBB=aaa 
    QuerySQLStr = "SELECT ChargeSortCode, SPACE((CodeLevel -1 )*2) + ChargeSortName AS ChargeSortName, "
     +"ParentCode, CodeLevel, "
     +"EndFlag FROM Gy_ChargeSort ORDER BY ChargeSortCode";
       
     //根据参数对应关系,替换QuerySQLStr中的占位字段
    QuerySQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(QuerySQLStr, InOperation, QueryParameter);

    //生成DataSet的参数:执行的SQL语句
    NewRow = NewTable.NewRow();
    NewRow["CommandText"]= QuerySQLStr;

    //生成DataSet的参数:返回的表名
    NewRow["ReturnDataTableName"] = "BaseSetDataTable";

    //生成的语句行,插入DataAccessSub
    NewTable.Rows.Add(NewRow);
    
    //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    OutDataSet = new DataSet();

    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
    return false;
   }
  }
  #endregion

  #region Insert
  /// <summary>
  /// Adds one category from row 0 of BaseSetDataTable; any extra rows are ignored. The new row is
  /// always written with EndFlag 1 because it starts with no children.
  /// </summary>
  public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式
    DataTable InOperation = InDataSet.Tables["InOperation"];
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;
    
    VelveDex.BR.Common.DataAccessParameter da = 
     new VelveDex.BR.Common.DataAccessParameter(ConnectionString, 
     InDataSet.Tables["InOperation"]);
   
    // Sets ISTransactionOption to 1 on the first DataAccessMain row before any statement is
    // queued; the insert and the parent update below go out together in this one batch.
    da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

    NewTable = da.Tables["DataAccessSub"];
    string str;
    DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];
    
    // A blank or whitespace ParentCode, or a DBNull one whose ToString gives an empty string,
    // means a top-level category and skips the parent check.
    if (InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"].ToString().Trim() != "")
    {
     // QueryOne reads its condition from InDataSet, so a Name/Value table is built here that maps
     // ChargeSortCode to the new row's ParentCode; for example, ParentCode 01 makes QueryOne look
     // up code 01.
     DataTable QueryCondition = new DataTable("QueryCondition");

     //增加两个列
     QueryCondition.Columns.Add("Name");
     QueryCondition.Columns.Add("Value");

     //生成新的Rows
     DataRow NewCondition = QueryCondition.NewRow();
     NewCondition["Name"] ="ChargeSortCode";
     NewCondition["Value"] = InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"];

     //将行插入表中
     QueryCondition.Rows.Add(NewCondition);

     //将表插入数据集中
     InDataSet.Tables.Add(QueryCondition);
     
     // The QueryCondition table stays in InDataSet after this call. Because adding a second table
     // with the same name to a DataSet throws, a request that already carries QueryCondition ends
     // in the catch and returns false.
     DataSet ReturnDataSet;

     //查询上级编码
     if(!QueryOne(InDataSet, out ReturnDataSet))
     {
      // If the lookup itself fails, its OutDataSet, with whatever exception table it holds,
      // becomes this method's result.
      OutDataSet = ReturnDataSet;
      return false;
     }

     //判断是否有父编码
     if (ReturnDataSet.Tables["BaseSetDataTable"].Rows.Count == 0)
     {
      // An empty result means the parent code does not exist, so nothing is inserted and the
      // caller gets an exception table with the message.
      OutDataSet = new DataSet();
     
      //增加Exception表以便返回异常
      VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","上级编码不存在,请先添加其上级编码！");
      return false;

     }
    }

    //生成DataSet的参数:要执行的SQL语句
    str = "INSERT INTO Gy_ChargeSort(ChargeSortCode, ChargeSortName, "
     +"ParentCode, CodeLevel, EndFlag) "
     +"VALUES ({'ChargeSortCode'},{'ChargeSortName'}, {'ParentCode'}, {CodeLevel},1)";
    // Placeholders are filled from the columns of row 0 of BaseSetDataTable, so that row must
    // supply ChargeSortCode, ChargeSortName, ParentCode and CodeLevel.
    str = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(str, InOperation, BaseSetDataTable.Rows[0]);//替换字符串
    NewRow = NewTable.NewRow();
    NewRow["CommandText"]= str;
    NewTable.Rows.Add(NewRow);//需插入DataAccessSub表的新SQL语句
  
    // The same blank test as above decides whether the parent loses its leaf status; this UPDATE
    // is queued after the INSERT so that both run in one Execute call.
    if (InDataSet.Tables["BaseSetDataTable"].Rows[0]["ParentCode"].ToString().Trim() != "")
    {
     //生成DataSet的参数:要执行的SQL语句
     str = "UPDATE Gy_ChargeSort SET EndFlag=0 WHERE ChargeSortCode={'ParentCode'}";
     str = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(str, InOperation, BaseSetDataTable.Rows[0]);//替换字符串
     NewRow = NewTable.NewRow();
     NewRow["CommandText"]= str;
     NewTable.Rows.Add(NewRow);//需插入DataAccessSub表的新SQL语句
    }

    //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    OutDataSet = new DataSet();
    
    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",e.ToString());
    return false;
   }
  }
  #endregion

  #region Update
  /// <summary>
  /// Renames a category; only ChargeSortName changes, so code, parent, level and EndFlag stay as
  /// they are and no hierarchy flags need fixing.
  /// </summary>
  public bool Update(DataSet InDataSet, out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式
    DataTable InOperation = InDataSet.Tables["InOperation"];
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;
    
    //生成一个DataAccessParameter对象
    VelveDex.BR.Common.DataAccessParameter da = 
     new VelveDex.BR.Common.DataAccessParameter(ConnectionString, 
     InDataSet.Tables["InOperation"]);
    
    da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

    //设定生成的DataSet对象中的DataAccessSub数据表
    NewTable = da.Tables["DataAccessSub"];
   
    string UpdateSQLStr;
    DataTable BaseSetDataTable = InDataSet.Tables["BaseSetDataTable"];

    //生成DataSet的参数:执行的SQL语句
    UpdateSQLStr = "UPDATE Gy_ChargeSort SET ChargeSortName = {'ChargeSortName'} "
     +" WHERE ChargeSortCode = {'ChargeSortCode'}";

    UpdateSQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(UpdateSQLStr,InOperation, BaseSetDataTable.Rows[0]);
    NewRow = NewTable.NewRow();
    NewRow["CommandText"]= UpdateSQLStr;
    
    //生成的语句行,插入DataAccessSub
    NewTable.Rows.Add(NewRow);
    
    //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    OutDataSet = new DataSet();
    
    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
    return false;
   }
  }
  #endregion

  #region Delete
  /// <summary>
  /// Deletes the category named in the caller's QueryCondition table. It refuses when the category
  /// still has children, and it turns the parent back into a leaf when the category was its only
  /// child.
  /// </summary>
  public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式
    DataTable InOperation = InDataSet.Tables["InOperation"];
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;
    
    //生成一个DataAccessParameter对象
    VelveDex.BR.Common.DataAccessParameter da = 
     new VelveDex.BR.Common.DataAccessParameter(ConnectionString, 
     InDataSet.Tables["InOperation"]);
   
    da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

    //设定生成的DataSet对象中的DataAccessSub数据表
    NewTable = da.Tables["DataAccessSub"];
   
    //生成DataSet的参数:查询的Child条件表

    //生成DataSet表
    DataTable ChildQueryCondition = new DataTable("ChildQueryCondition");

    //增加两个列
    ChildQueryCondition.Columns.Add("Name");
    ChildQueryCondition.Columns.Add("Value");

    //生成新的Rows
    DataRow NewChildCondition = ChildQueryCondition.NewRow();
    NewChildCondition["Name"] ="ParentCode";
    // The child lookup takes the Value of the first QueryCondition row as the parent code, so that
    // row must hold the ChargeSortCode being deleted; adding ChildQueryCondition fails the same
    // way as in Insert if a table of that name is already present.
    NewChildCondition["Value"] = InDataSet.Tables["QueryCondition"].Rows[0]["Value"];

    //将行插入表中
    ChildQueryCondition.Rows.Add(NewChildCondition);

    //将表插入数据集中
    InDataSet.Tables.Add(ChildQueryCondition);
    
    DataSet ReturnDataSet;

    //执行下级编码SQL语句
    if(!CountChild(InDataSet, out ReturnDataSet))
    {
     OutDataSet = ReturnDataSet;
     return false;
    }

    //判断是否有下级编码
    if (System.Int16.Parse(ReturnDataSet.Tables["ReturnTable"].Rows[0]["CountChild"].ToString()) != 0)
    {
     // Any nonzero count stops the delete. Because the count is read with Int16.Parse, a count
     // above 32767 throws and is reported through the catch block instead.
     OutDataSet = new DataSet();

     //增加Exception表以便返回异常
     VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", "该项有下级编码,不能删除！");
     return false;
    }
  

    DataTable QueryCondition;
    QueryCondition = InDataSet.Tables["QueryCondition"];

    string DeleteSQLStr;

    // Sets EndFlag to 1 on the parent only when it has exactly one child, which is the row about
    // to go. For example, if parent 01 has only child 0101, the count is 1 and 01 becomes a leaf;
    // with children 0101 and 0102 the count is 2 and 01 keeps EndFlag 0.
    DeleteSQLStr = "UPDATE Gy_ChargeSort SET EndFlag = 1 "
     +" FROM (SELECT ParentCode FROM Gy_ChargeSort "
     +"WHERE ChargeSortCode = {'ChargeSortCode'}) a "
     +"WHERE (SELECT COUNT(*) FROM Gy_ChargeSort "
     +"WHERE ParentCode = a.ParentCode) = 1 "
     +" AND ChargeSortCode = a.ParentCode ";
    DeleteSQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(DeleteSQLStr,InOperation, QueryCondition);
    NewRow = NewTable.NewRow();
    NewRow["CommandText"]= DeleteSQLStr;

    NewTable.Rows.Add(NewRow);


                // The DELETE is queued after the parent update because that count must still
                // include the row being removed; in the reverse order an only child would leave a
                // count of 0 and the parent would never be reset.
                DeleteSQLStr = "DELETE FROM Gy_ChargeSort "
                    + "WHERE (ChargeSortCode = {'ChargeSortCode'})";
                DeleteSQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(DeleteSQLStr, InOperation, QueryCondition);
                NewRow = NewTable.NewRow();
                NewRow["CommandText"] = DeleteSQLStr;
                NewTable.Rows.Add(NewRow);



    
     //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    OutDataSet = new DataSet();
    
    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
    return false;
   }
  }
  #endregion


  #region CountChild
  /// <summary>
  /// Counts the rows whose ParentCode equals the code in InDataSet's ChildQueryCondition table and
  /// returns the number in column CountChild of a table named ReturnTable, which Delete reads from
  /// row 0.
  /// </summary>
  private bool CountChild(DataSet InDataSet, 
   out DataSet OutDataSet)
  {
   try
   {
    //获取前台传过来的操作方式和ConnectionString参数
    DataTable InOperation = InDataSet.Tables["InOperation"];
    string ConnectionString = InOperation.Rows[0]["ConnectionString"].ToString();
    
    DataTable NewTable;
    DataRow NewRow;

    //生成一个DataAccessParameter对象
    VelveDex.BR.Common.DataAccessParameter da = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);

    //设定生成的DataSet对象中的DataAccessSub数据表
    NewTable = da.Tables["DataAccessSub"];
   
    string QuerySQLStr;
    DataTable ChildQueryParameter = InDataSet.Tables["ChildQueryCondition"];

    //产生用于生成DataSet的SQL语句,形如: SELECT * FROM XX_XX WHERE BBB=aaa 
    QuerySQLStr = "SELECT Count(*) AS CountChild FROM Gy_ChargeSort "
     +"WHERE ParentCode={'ParentCode'}";
      
    //根据参数对应关系,替换QuerySQLStr中的占位字段
    QuerySQLStr = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(QuerySQLStr, InOperation, ChildQueryParameter);

    //生成DataSet的参数:执行的SQL语句
    NewRow = NewTable.NewRow();
    NewRow["CommandText"]= QuerySQLStr;

    //生成DataSet的参数:返回的表名
    NewRow["ReturnDataTableName"] = "ReturnTable";

    //生成的语句行,插入DataAccessSub
    NewTable.Rows.Add(NewRow);
    
    //执行SQL Command
    VelveDex.DA.AccessSqlCommand asc = new VelveDex.DA.AccessSqlCommand(da);
    // Returns whatever Execute yields; Delete forwards a failed result unchanged to its own
    // caller.
    if(asc.Execute(out OutDataSet))
    {
     return true;
    }
    else
    {
     return false;
    }
   }
    
   //发生异常时返回异常信息
   catch(Exception e)
   {
    OutDataSet = new DataSet();

    //增加Exception表以便返回异常
    VelveDex.BR.Common.AddExceptionTable AddEx = new VelveDex.BR.Common.AddExceptionTable(OutDataSet, "", e.ToString());
    return false;
   }
  }
  #endregion
 }
}
