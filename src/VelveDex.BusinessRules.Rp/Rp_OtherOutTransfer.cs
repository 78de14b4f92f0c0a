/*
 * Builds batches of SQL text for other out-transfer bills and hands each batch to
 * AccessSqlCommand, returning true only when that execution succeeds. Every public method reads
 * the connection string from row 0 of the InOperation table and wraps it in a DataAccessParameter.
 * It then appends one row per command to that parameter's DataAccessSub table, calls Execute and
 * passes back the resulting DataSet. Query methods name their result tables BillMainDataTable and
 * BillSubDataTable (or BaseSetDataTable for the list). The check methods queue main and detail
 * UPDATEs ahead of a Kf_Sp_OtherOutAction call with code 5, while the abandon methods queue only a
 * code 6 call. No state is kept between calls, and failures are reported through an exception
 * table added to OutDataSet.
 */
namespace VelveDex.BusinessRules.Rp
{
	/// <summary>
	/// Holds no fields, so each method works only from the InDataSet it is given and a new
	/// DataAccessParameter it builds itself.
	/// </summary>
	public class Rp_OtherOutTransfer
	{
		//========================================================================
		//构造函数
		//------------------------------------------------------------------------
		public Rp_OtherOutTransfer()
		{
		}
  
    /// <summary>根据条件得到其他出库(下架)单列表的执行方法</summary>
    /// <param name="InDataSet">根据条件得到其他出库(下架)单列表所需参数</param>
    /// <param name="OutDataSet">根据条件得到其他出库(下架)单列表所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool ConditionQueryOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      // Everything from reading InOperation to Execute sits inside this try. A missing table, an
      // empty InOperation, or a null returned by a DataSet table lookup by name therefore ends in
      // the catch below rather than escaping to the caller.
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        // The DataAccessParameter takes the connection string and the whole InOperation table; its
        // DataAccessSub table is where every command for this call is appended as a row.
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //取得查询条件数据表对像(QueryCondition)
        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        //取得拼凑好的查询条件字符串
        string strWhere = VelveDex.BR.Common.CreateQueryConditionString.Create(DtCondition);

        //数据查询用SQL语句
        string CommandText ="SELECT * FROM Rp_V_OtherOutTransfer WHERE WareHouseCode IN (SELECT WareHouseCode FROM dbo.Gy_Fn_GetUserWareHouse(@UserCode)) ";
        // With no conditions the list is limited only by the warehouse filter; otherwise the built
        // string is joined with AND, so a condition string X='1' gives ...FROM
        // dbo.Gy_Fn_GetUserWareHouse(@UserCode)) AND X='1'.
        if(strWhere !="")
        {
          CommandText = CommandText + " AND "+strWhere ;
        }
        // ORDER BY is appended only after the optional AND clause, because a condition joined
        // after it would break the statement; rows come back sorted by InOutMainID, then
        // InOutSubID.
        CommandText += " ORDER BY InOutMainID,InOutSubID ";

        // No condition table is passed here, so only InOperation is offered to RowReplace; the
        // conditions were already folded into strWhere above.
        CommandText = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText, DtOption,null);

        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText;
        // Only one command is queued by the list method, and its result is requested under this
        // single table name.
        rowData1["ReturnDataTableName"] ="BaseSetDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        // Execute works from DapData, so every command must be appended to DataAccessSub before
        // this object is created and run.
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        // When Execute reports failure the method returns false and leaves in OutDataSet whatever
        // Execute assigned to it.
        if(AscData.Execute(out OutDataSet))
        {
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        // A fresh DataSet replaces any partial result, so after an exception the caller gets a new
        // DataSet holding only the exception table built from the full exception text, rather than
        // null.
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }
    }     
        
    /// <summary>查询其他出库(下架)单的执行方法</summary>
    /// <param name="InDataSet">查询其他出库(下架)单所需参数</param>
    /// <param name="OutDataSet">查询其他出库(下架)单所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool QueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferMain WHERE InOutMainID={InOutMainID}";

        // The same QueryCondition table is passed for both the main and the detail command, so
        // both templates keyed on {InOutMainID} are filled from one condition source and describe
        // one bill.
        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        // The main query is queued first and the detail query second, matching the order of rows
        // in DataAccessSub.
        rowData1["CommandText"] = CommandText1;
        // The result name matters: the existence check below looks up BillMainDataTable by exactly
        // this name.
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM dbo.Kf_Fn_GetInOutSumSub({InOutMainID}) ";
        // Detail lines come from the Kf_Fn_GetInOutSumSub function rather than a view, with the
        // bill id given as the function argument.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        
        

        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          // A successful Execute can still return an empty main table when the id matches no bill,
          // and that case is turned into a failure. If no table with this name came back, the
          // lookup yields null and the resulting exception is handled by the catch.
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            // The message added says the bill does not exist and may have been deleted by another
            // user; OutDataSet still carries the empty result tables alongside it.
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }        
        
    /// <summary>审核其他出库(下架)单的执行方法</summary>
    /// <param name="InDataSet">审核其他出库(下架)单所需参数</param>
    /// <param name="OutDataSet">审核其他出库(下架)单所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool CheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
      //查询数据表对像
      System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
      //取得连接字符串
      string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();

      #region 数据连接对象
      VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
      // Only the two check methods set ISTransactionOption to 1 on the first DataAccessMain row.
      // The main update, each detail update and the stored procedure call are then queued in one
      // DapData under that option.
      DapData.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
      
      System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
      #endregion
      
      // Only row 0 of BillMainDataTable is used below; an empty table makes Rows[0] throw, which
      // the catch turns into a false result.
      System.Data.DataTable dtblMainDataTable = InDataSet.Tables["BillMainDataTable"]; 

      #region 取得当前系统的金额保留小数位数
      // Four decimal places are used unless Gy_Information supplies a parsable
      // Gy_MoneyDecimalDigits value; the digit text is later concatenated straight into the SQL
      // Round call.
      string strGyInfro = "4";
      
      if(InDataSet.Tables.Contains("Gy_Information"))
      {
        // Scanning a copy leaves the caller's Gy_Information table untouched.
        System.Data.DataTable dtblInfro = InDataSet.Tables["Gy_Information"].Copy();
        // If either column is missing the scan is skipped and the default of 4 stays.
        if(dtblInfro.Columns.Contains("ItemCode") && dtblInfro.Columns.Contains("ItemValue"))
        {
          foreach(System.Data.DataRow drInfro in dtblInfro.Rows)
          {
            // Codes are compared after trimming, so a stored value with surrounding spaces still
            // matches.
            if(drInfro["ItemCode"].ToString().Trim()  == "Gy_MoneyDecimalDigits")
            {
              int intDigits;
              // An ItemValue of ' 2 ' parses to 2 and becomes "2", giving Round(..., 2). A value
              // such as 'abc' fails TryParse and the default "4" remains. A negative number also
              // parses and is passed through unchanged.
              if(int.TryParse(drInfro["ItemValue"].ToString().Trim(), out intDigits))
              {
                strGyInfro = intDigits.ToString();
              }
              // The loop stops at the first matching row whether or not its value parsed, so later
              // rows with the same code are never read.
              break;
            }
          }
        }
      }
      #endregion
      
      // 更新主单记录的SQL语句
      
        string CommandText1 = "UPDATE Gy_InOutMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
         // The main UPDATE is filled from the first bill row: AccountmanCode and Remark are
         // written back, and InOutMainID selects the Gy_InOutMain record.
         CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText1, DtOption, dtblMainDataTable.Rows[0]);
        

        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        // Update rows get no ReturnDataTableName, unlike the query commands.
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion

        //更新明细记录
        System.Data.DataTable dtblSub = InDataSet.Tables["BillSubDataTable"];
      // One UPDATE is queued per detail row; with no detail rows only the main update and the
      // stored procedure call are sent.
      for(int i=0 ;i < InDataSet.Tables["BillSubDataTable"].Rows.Count ; i ++)
      {
        //更新明细对应数据记录
        string CommandText2 = "UPDATE Gy_InOutSub SET OutMoney= Round({FactPrice} * A.OutQuantity," +strGyInfro  +"), FactPrice={FactPrice} FROM Gy_InOutSub A INNER JOIN Gy_Material B ON A.MatInCode = B.MatInCode "+
                              "WHERE A.InOutMainID={InOutMainID} AND B.MaterialCode = {'MaterialCode'} ";
        // Each detail row is matched by material code across the whole bill, not by detail id, so
        // detail lines sharing a MaterialCode all end up with the price from whichever row's
        // update is queued last. Money is recomputed in SQL from the stored OutQuantity. For
        // example, FactPrice 1.2345 and OutQuantity 3 give 3.7035, which becomes 3.7000 with 2
        // digits or stays 3.7035 with the default 4.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText2, DtOption, dtblSub.Rows[i]);


        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        // Detail updates are appended in BillSubDataTable row order, all after the main update.
        rowData2["CommandText"] = CommandText2;
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
      }

      // 通过opCode="5"调用存储过程 执行审核操作的语句
      string CommandText3 = "Exec Kf_Sp_OtherOutAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
      // The code 5 action call is appended after every update, so it is the last command queued.
      // InOutMainID, CWChecker and CWCheckDate come from the first bill row, with the InOperation
      // table passed again as the option source.
      CommandText3 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText3, InDataSet.Tables["InOperation"], dtblMainDataTable.Rows[0]);

      #region 构造数据连接对象
      System.Data.DataRow rowData3 = dtblDataAccessSub.NewRow();
      rowData3["CommandText"] = CommandText3;
      dtblDataAccessSub.Rows.Add(rowData3);
      #endregion
      
      VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
      OutDataSet = null;
      // Success reflects only Execute's result; the returned tables are not inspected.
      if(AscData.Execute(out OutDataSet))
      {
        return true;
      }
      return false;
      }
       catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }
      
    }        
    /// <summary>弃审其他出库(下架)单的执行方法</summary>
    public bool AbandonCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
      //查询数据表对像
      System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
      //取得连接字符串
      string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();

      #region 数据连接对象
      VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
      System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
      #endregion

      // 通过opCode="6"调用存储过程 执行弃审操作的语句
      string CommandText3 = "Exec Kf_Sp_OtherOutAction {InOutMainID},6";
      // Unlike the check methods, abandoning takes the bill id from QueryCondition through
      // RowReplace and needs no BillMainDataTable.
      System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
      CommandText3 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText3, DtOption, DtCondition);


      #region 构造数据连接对象
      System.Data.DataRow rowData3 = dtblDataAccessSub.NewRow();
      rowData3["CommandText"] = CommandText3;
      // Only this single action command is queued, and no transaction option is set for it.
      dtblDataAccessSub.Rows.Add(rowData3);
      #endregion
      
      VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
      OutDataSet = null;
      if(AscData.Execute(out OutDataSet))
      {
        return true;
      }
      return false;
      }
       catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }
      
    }    
    /// <summary> 明细查打印时查询单据的执行方法 </summary>
    /// <param name="InDataSet">明细查打印时查询单据所需参数</param>
    /// <param name="OutDataSet">明细查打印时查询单据所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool DetailQueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferMain WHERE InOutMainID={InOutMainID}";

        // Same main query as QueryOneOperation; the difference is in the detail source below.
        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM Rp_V_OtherOutTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
        // Detail lines here are read from the Rp_V_OtherOutTransferSub view and come back in
        // ascending InOutSubID order.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        
        

        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          // Same existence check as the other single-bill queries: an empty main table becomes a
          // false result with the not-found message.
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }      
        
    /// <summary> 审核 </summary>
    /// <param name="InDataSet">审核所需参数</param>
    /// <param name="OutDataSet">审核所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool DetailCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
      //查询数据表对像
      System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
      //取得连接字符串
      string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();

      #region 数据连接对象
      VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
      // As in CheckOperation, the transaction option is set before the updates and the code 5 call
      // are queued.
      DapData.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
      
      System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
      #endregion
      // 更新主单记录的SQL语句
      
        System.Data.DataTable dtblMainDataTable =  InDataSet.Tables["BillMainDataTable"];//获取主表表
        // The main update is identical to CheckOperation's and is filled from row 0 of
        // BillMainDataTable.
        string CommandText1 = "UPDATE Gy_InOutMain SET AccountmanCode={'AccountmanCode'}, Remark={'Remark'} WHERE InOutMainID={InOutMainID} ";
         CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText1, DtOption, dtblMainDataTable.Rows[0]);
        

        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion

        //更新明细记录
        System.Data.DataTable dtbSub = InDataSet.Tables["BillSubDataTable"];//获取明细表
      // Unlike CheckOperation, each detail row is matched by its own InOutSubID and its OutMoney
      // is written as supplied, so no decimal setting is read and no rounding happens; RemarkSub
      // is also written back. For example, a row with FactPrice 1.5 and OutMoney 4.5 updates only
      // that detail line with those two values.
      for(int i=0 ;i < dtbSub .Rows.Count ; i ++)
      {
        //更新明细对应数据记录
        string CommandText2 = "UPDATE Gy_InOutSub SET OutMoney={OutMoney}, FactPrice={FactPrice}, RemarkSub={'RemarkSub'} WHERE InOutMainID={InOutMainID} AND InOutSubID={InOutSubID} ";
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText2, DtOption,dtbSub.Rows[i]);


        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
      }

      // 通过opCode="5"调用存储过程 执行审核操作的语句
      string CommandText3 = "Exec Kf_Sp_OtherOutAction {InOutMainID},5,{'CWChecker'},{'CWCheckDate'}";
      // The code 5 action call again comes last, taking its values from the first bill row.
      CommandText3 = VelveDex.BR.Common.ReplaceSqlCommandText.ColReplace(CommandText3, InDataSet.Tables["InOperation"],dtblMainDataTable.Rows[0]);

      #region 构造数据连接对象
      System.Data.DataRow rowData3 = dtblDataAccessSub.NewRow();
      rowData3["CommandText"] = CommandText3;
      dtblDataAccessSub.Rows.Add(rowData3);
      #endregion
      
      VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
      OutDataSet = null;
      if(AscData.Execute(out OutDataSet))
      {
        return true;
      }
      return false;
      }
       catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }
      
    }   
    /// <summary>明细查弃审操作的执行方法</summary>
    public bool DetailAbandonCheckOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
      //查询数据表对像
      System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
      //取得连接字符串
      string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();

      #region 数据连接对象
      VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
      System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
      #endregion

      // 通过opCode="6"调用存储过程 执行弃审操作的语句
      string CommandText3 = "Exec Kf_Sp_OtherOutAction {InOutMainID},6";
      // As in AbandonCheckOperation, the bill id comes from QueryCondition and the code 6 call is
      // the only command queued.
      System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
      CommandText3 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText3, DtOption, DtCondition);


      #region 构造数据连接对象
      System.Data.DataRow rowData3 = dtblDataAccessSub.NewRow();
      rowData3["CommandText"] = CommandText3;
      dtblDataAccessSub.Rows.Add(rowData3);
      #endregion
      
      VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
      OutDataSet = null;
      if(AscData.Execute(out OutDataSet))
      {
        return true;
      }
      return false;
      }
       catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }
      
    }    
    
    /// <summary>归并查打印数据的执行方法</summary>
    /// <param name="InDataSet">归并查打印数据所需参数</param>
    /// <param name="OutDataSet">归并查打印数据所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool QueryCollect1Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferMain WHERE InOutMainID={InOutMainID}";

        // Main data is read exactly as in the other single-bill queries; only the detail function
        // differs.
        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM  dbo.Kf_Fn_GetInOutCollectMaterial({InOutMainID}) ";
        // Detail rows come from Kf_Fn_GetInOutCollectMaterial for this bill, stored under the same
        // BillSubDataTable name as the other queries use.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        
        

        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          // A bill with no main row fails here even if the detail function returned rows.
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }        
   
    /// <summary>汇总用量查打印数据</summary>
    /// <param name="InDataSet">汇总用量查打印数据所需参数</param>
    /// <param name="OutDataSet">汇总用量查打印数据所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool QueryCollect2Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferMain WHERE InOutMainID={InOutMainID}";

        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectQuantity({InOutMainID}) ";
        // This variant reads detail rows from Kf_Fn_GetInOutCollectQuantity and otherwise follows
        // QueryCollect1Operation step for step.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        
        

        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }           
    
    /// <summary>日汇总打印数据</summary>
    /// <param name="InDataSet">日汇总打印数据所需参数</param>
    /// <param name="OutDataSet">日汇总打印数据所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool QueryCollect3Operation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferMain WHERE InOutMainID={InOutMainID}";

        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM dbo.Kf_Fn_GetInOutCollectMoney({InOutMainID}) ";
        // Detail rows here come from Kf_Fn_GetInOutCollectMoney; the rest of the flow matches the
        // other collect queries.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        


        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }         
    
    /// <summary>报表查打印时查询数据的执行方法</summary>
    /// <param name="InDataSet">报表查打印时查询数据所需参数</param>
    /// <param name="OutDataSet">报表查打印时查询数据所生成的结果</param>
    /// <returns>是否执行成功</returns>
    public bool ReportQueryOneOperation(System.Data.DataSet InDataSet, out System.Data.DataSet OutDataSet)
    {
      try
      {
        //查询数据表对像
        System.Data.DataTable DtOption = InDataSet.Tables["InOperation"];
        //取得连接字符串
        string ConnectionString = DtOption.Rows[0]["ConnectionString"].ToString();
        
        #region 数据连接对象
        VelveDex.BR.Common.DataAccessParameter DapData = new VelveDex.BR.Common.DataAccessParameter(ConnectionString, InDataSet.Tables["InOperation"]);
        System.Data.DataTable dtblDataAccessSub = DapData.Tables["DataAccessSub"];
        #endregion
        
        //查询单据主表的SQL语句
        string CommandText1 = "SELECT * FROM Rp_V_OtherOutTransferQueryMain WHERE InOutMainID={InOutMainID}";

        System.Data.DataTable DtCondition = InDataSet.Tables["QueryCondition"];
        // The main row is read from Rp_V_OtherOutTransferQueryMain instead of the
        // Rp_V_OtherOutTransferMain view used by the other single-bill queries.
        CommandText1 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText1,DtOption,DtCondition);
        

        //构造数据连接对象
        #region 构造数据连接对象
        System.Data.DataRow rowData1 = dtblDataAccessSub.NewRow();
        rowData1["CommandText"] = CommandText1;
        rowData1["ReturnDataTableName"] ="BillMainDataTable";
        dtblDataAccessSub.Rows.Add(rowData1);
        #endregion
        
        
        
        //查询单据明细表的SQL语句
        string CommandText2 = "SELECT * FROM Rp_V_OtherOutTransferSub WHERE InOutMainID={InOutMainID} ORDER BY InOutSubID ";
        // Detail rows use the same ordered view as DetailQueryOneOperation.
        CommandText2 = VelveDex.BR.Common.ReplaceSqlCommandText.RowReplace(CommandText2,DtOption,DtCondition);
        
        

        #region 构造数据连接对象
        System.Data.DataRow rowData2 = dtblDataAccessSub.NewRow();
        rowData2["CommandText"] = CommandText2;
        rowData2["ReturnDataTableName"] ="BillSubDataTable";
        dtblDataAccessSub.Rows.Add(rowData2);
        #endregion
        
        
        VelveDex.DA.AccessSqlCommand AscData = new VelveDex.DA.AccessSqlCommand(DapData) ;
        OutDataSet = null;
        if(AscData.Execute(out OutDataSet))
        {
          // As in every single-bill query, an empty main result is reported as a failure with the
          // not-found message.
          if(OutDataSet.Tables["BillMainDataTable"].Rows.Count  == 0)
          {
            new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"","该单据不存在,可能已被其他用户删除！");
            return false;
          }
          return true;
        }
        return false;
      }
      catch (System.Exception ex)
      {
        OutDataSet = new System.Data.DataSet();
        new VelveDex.BR.Common.AddExceptionTable(OutDataSet,"",ex.ToString());
        return false;
      }     
    }       
    
  }
}
