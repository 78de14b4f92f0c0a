/*
 * Provides the system-settings operations: reading company, accounting-period, code-scheme and
 * parameter data, and saving edits back. Every public method follows the same steps. It reads the
 * connection string from row 0 of the caller's "InOperation" table and builds a
 * DataAccessParameter from it. It then appends SQL text, and for queries a ReturnDataTableName, as
 * new rows of that object's "DataAccessSub" table. Finally it passes the object to
 * AccessSqlCommand.Execute, whose DataSet and result are returned as they are. Any exception
 * becomes a fresh DataSet carrying an exception table, and the method returns false.
 */
using System;
using System.Data;
using VelveDex.DA;
using VelveDex.BR.Common;


namespace VelveDex.BusinessRules.Gy
{
    /// <summary>
    /// Holds no fields, so each call builds its own DataAccessParameter and shares no state with
    /// other calls.
    /// </summary>
    public class Gy_SysSetting
    {
        public Gy_SysSetting()
        {
        }

        /// <summary>
        /// Queues seven read-only queries, each named by ReturnDataTableName (for example
        /// "CompanyInfo", "PeriodInfo", "SysInfo"), so the output DataSet can hold one table per
        /// query.
        /// </summary>
        public Boolean GetAllInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                // Precondition: "InOperation" must exist and have at least one row; otherwise the
                // indexer or the missing table throws, and the catch block turns that into a false
                // result.
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                // Each row added to this table is one SQL command; rows given a
                // ReturnDataTableName are queries whose results are named by that value.
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];


                string Sqlcmds;
                DataRow Mysubtablerow;
                //单位信息
                Sqlcmds = " SELECT top 1 * FROM Gy_Company ";
                // TOP 1 with no ORDER BY returns an arbitrary single row if Gy_Company holds
                // several.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "CompanyInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                //年度和会计期间管理
                Sqlcmds = "SELECT KjYear, Period, BeginFlag, BeginDate, EndDate,dbo.Gy_Fn_CheckYearPeriodIsUse(KjYear,Period) as IsUse " +
                          "FROM Gy_Kjrlb where KjYear = (select max(KjYear) from Gy_Kjrlb) ORDER BY KjYear, Period";
                // The subquery picks the largest KjYear, so only the periods of the latest year
                // come back; on an empty Gy_Kjrlb the subquery yields NULL and the result has no
                // rows.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "PeriodInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                //系统信息
                Sqlcmds = "select dbo.Gy_Fn_CheckSystemIsUse() as SystemIsUse, isnull((SELECT TOP 1 KjYear FROM Gy_Kjrlb WHERE (BeginFlag = 1)),year(getdate())) as SystemBeginYear, isnull((SELECT TOP 1 max(KjYear) FROM Gy_Kjrlb),year(getdate())) as SystemMaxYear";
                // Both year columns fall back to year(getdate()) through isnull: with no BeginFlag
                // = 1 row, SystemBeginYear is the current year, and max() over an empty table
                // returns NULL, so SystemMaxYear is the current year too.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "SysInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                //身份证代码管理
                Sqlcmds = "SELECT ItemCode, ItemName, CodeScheme, TableName FROM Gy_CodeScheme WHERE (ItemCode <> 'MenuSet') ";
                // The 'MenuSet' item is left out, so it never reaches the code-scheme list and is
                // never rewritten by SaveAllInfo.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "CodeSchemeInfo";
                Mysubtable.Rows.Add(Mysubtablerow);
                //参数设置并按系统名称分类
                Sqlcmds = "SELECT * FROM Gy_V_AccInformation A ORDER BY A.SysGroupCode, A.SystemCode,A.ViewOrder ";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "ParameterInfo";
                Mysubtable.Rows.Add(Mysubtablerow);
                //参数设置系统名称分类
                Sqlcmds = "SELECT * FROM Gy_V_AccInformationSort A ORDER BY A.FunctionCode";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "AccInformationSortInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                //参数明细Gy_AccInformationDetail
                Sqlcmds = "SELECT * FROM Gy_AccInformationDetail A ORDER BY A.ItemCode, A.ValueCode";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "AccInformationDetailInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                // When Execute returns false, OutDataSet keeps whatever Execute assigned; the
                // method adds nothing to it.
                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                // An out parameter must be assigned on every path, so the catch builds a new
                // DataSet rather than leaving it unset, then records the exception text there.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the periods of one year named by the caller, together with the same SysInfo
        /// summary as GetAllInfo.
        /// </summary>
        public Boolean GetPeriodInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];


                string Sqlcmds;
                DataRow Mysubtablerow;

                // "InParameter" supplies the value for the {KjYear} placeholder below; its column
                // must carry that name for RowReplace to fill it in.
                DataTable valueparameters = InDataSet.Tables["InParameter"];

                Sqlcmds = "SELECT KjYear, Period, BeginFlag, BeginDate, EndDate,dbo.Gy_Fn_CheckYearPeriodIsUse(KjYear,Period) as IsUse FROM Gy_Kjrlb where KjYear = {KjYear} ORDER BY KjYear, Period";
                Sqlcmds = ReplaceSqlCommandText.RowReplace(Sqlcmds, valueparameters);
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "PeriodInfo";
                Mysubtable.Rows.Add(Mysubtablerow);


                //系统信息
                Sqlcmds = "select dbo.Gy_Fn_CheckSystemIsUse() as SystemIsUse, isnull((SELECT TOP 1 KjYear FROM Gy_Kjrlb WHERE (BeginFlag = 1)),year(getdate())) as SystemBeginYear, isnull((SELECT TOP 1 max(KjYear) FROM Gy_Kjrlb),year(getdate())) as SystemMaxYear";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "SysInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the periods from the caller's "PeriodInfo" table by staging the rows in a temp
        /// table and running Gy_Sp_AddPeriod. It then re-reads SysInfo so the caller gets the new
        /// begin and max years.
        /// </summary>
        public Boolean SavePeriodInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];

                string Sqlcmds;
                DataRow Mysubtablerow;

                //年度和会计期间
                DataTable periodparameters = InDataSet.Tables["PeriodInfo"];
                //表创建
                Sqlcmds = "CREATE TABLE #PeriodTable (KjYear int , Period int , BeginFlag bit , BeginDate datetime , EndDate datetime )";
                // This CREATE row is queued before the INSERT rows because those inserts target
                // the #PeriodTable it creates; the commands carry no other way to pass the rows to
                // Gy_Sp_AddPeriod.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtable.Rows.Add(Mysubtablerow);
                //表数据填充
                foreach (DataRow periodrow in periodparameters.Rows)
                {
                    // One INSERT is queued per input row, with placeholders named after that row's
                    // columns. The substituted BeginFlag text is compared with 'false': exactly
                    // that text stores 0, and any other value, including an empty one, stores 1.
                    Sqlcmds = "INSERT INTO #PeriodTable (KjYear,Period,BeginFlag,BeginDate,EndDate) VALUES ({KjYear},{Period}, case when {'BeginFlag'} = 'false' then 0 else 1 end ,{'BeginDate'},{'EndDate'}) ";
                    Sqlcmds = ReplaceSqlCommandText.ColReplace(Sqlcmds, periodrow);
                    Mysubtablerow = Mysubtable.NewRow();
                    Mysubtablerow["CommandText"] = Sqlcmds;
                    Mysubtable.Rows.Add(Mysubtablerow);
                }
                //调用存储过程执行
                Sqlcmds = "Exec Gy_Sp_AddPeriod ";
                // Takes no arguments, so the procedure works on whatever #PeriodTable holds at
                // this point.
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtable.Rows.Add(Mysubtablerow);
 
               
                //系统信息
                Sqlcmds = "select dbo.Gy_Fn_CheckSystemIsUse() as SystemIsUse, isnull((SELECT TOP 1 KjYear FROM Gy_Kjrlb WHERE (BeginFlag = 1)),year(getdate())) as SystemBeginYear, isnull((SELECT TOP 1 max(KjYear) FROM Gy_Kjrlb),year(getdate())) as SystemMaxYear";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "SysInfo";
                Mysubtable.Rows.Add(Mysubtablerow);

                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Saves any mix of periods, company, parameter values and code schemes, depending on which
        /// input tables exist. All of it is queued into one batch with ISTransactionOption set, and
        /// Gy_Sp_SysSettingParameterAction is queued last on every call. Order: periods, company,
        /// parameters, code schemes, procedure.
        /// </summary>
        public Boolean SaveAllInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                // ISTransactionOption is set to 1 only here among this class's methods, which are
                // otherwise read-only or single-purpose.
                DAP.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];


                string Sqlcmds;
                DataRow Mysubtablerow;

                //年度和会计期间
                DataTable periodparameters = new DataTable();
                // The empty default tables are never iterated, because every use below sits inside
                // a matching Contains check; they only keep the variables assigned.
                if (InDataSet.Tables.Contains("PeriodInfo"))
                    periodparameters = InDataSet.Tables["PeriodInfo"];

                //单位信息
                DataTable companyparameters= new DataTable ();
                if (InDataSet.Tables.Contains("CompanyInfo"))
                    companyparameters = InDataSet.Tables["CompanyInfo"];

                //身份证代码管理
                DataTable codeschemeparameters = new DataTable();
                if (InDataSet.Tables.Contains("CodeSchemeInfo"))
                    codeschemeparameters = InDataSet.Tables["CodeSchemeInfo"];

                //参数设置
                DataTable accinformationparameters = new DataTable();
                if (InDataSet.Tables.Contains("ParameterInfo"))
                    accinformationparameters = InDataSet.Tables["ParameterInfo"];

                //年度和会计期间
                if (InDataSet.Tables.Contains("PeriodInfo"))
                {
                    //表创建
                    Sqlcmds = "CREATE TABLE #PeriodTable (KjYear int , Period int , BeginFlag bit , BeginDate datetime , EndDate datetime )";
                    Mysubtablerow = Mysubtable.NewRow();
                    Mysubtablerow["CommandText"] = Sqlcmds;
                    Mysubtable.Rows.Add(Mysubtablerow);                  
                    //表数据填充
                    foreach (DataRow periodrow in periodparameters.Rows)
                    {
                        Sqlcmds = "INSERT INTO #PeriodTable (KjYear,Period,BeginFlag,BeginDate,EndDate) VALUES ({KjYear},{Period},case when {'BeginFlag'} = 'false' then 0 else 1 end,{'BeginDate'},{'EndDate'}) ";
                        Sqlcmds = ReplaceSqlCommandText.ColReplace(Sqlcmds, periodrow);
                        Mysubtablerow = Mysubtable.NewRow();
                        Mysubtablerow["CommandText"] = Sqlcmds;
                        Mysubtable.Rows.Add(Mysubtablerow);
                    }
                    //调用存储过程执行
                    Sqlcmds = "Exec Gy_Sp_AddPeriod ";
                    Mysubtablerow = Mysubtable.NewRow();
                    Mysubtablerow["CommandText"] = Sqlcmds;
                    Mysubtable.Rows.Add(Mysubtablerow);
                }

                //单位信息
                if (InDataSet.Tables.Contains("CompanyInfo"))
                {
                    //表数据删除
                    Sqlcmds = "DELETE FROM Gy_Company ";
                    // The DELETE is queued before the INSERT so Gy_Company ends up holding only
                    // the row built from the submitted values.
                    Mysubtablerow = Mysubtable.NewRow();
                    Mysubtablerow["CommandText"] = Sqlcmds;
                    Mysubtable.Rows.Add(Mysubtablerow);
                    //表数据填充
                    Sqlcmds = "INSERT INTO Gy_Company (CompanyID,CompanyName,Bank,BankAccount,RelePhone,Address) VALUES ({'CompanyID'},{'CompanyName'},{'Bank'},{'BankAccount'},{'RelePhone'},{'Address'}) ";
                    // RowReplace takes the whole CompanyInfo table, yet only one INSERT statement
                    // is built.
                    Sqlcmds = ReplaceSqlCommandText.RowReplace(Sqlcmds, companyparameters);
                    Mysubtablerow = Mysubtable.NewRow();
                    Mysubtablerow["CommandText"] = Sqlcmds;
                    Mysubtable.Rows.Add(Mysubtablerow);
                }
                //参数值设置
                if (InDataSet.Tables.Contains("ParameterInfo"))
                {
                    //表数据更新
                    foreach (DataRow accinformationrow in accinformationparameters.Rows)
                    {
                        //获取编码和值
                        string ItemCode = accinformationrow["ParameterCode"].ToString().Trim().Replace("'", "''");
                        // ParameterCode is trimmed and its single quotes are doubled before it
                        // goes inside the '...' literal of the WHERE clause, so a code such as O'X
                        // becomes O''X.
                        string ParameterName = accinformationrow["ParameterName"].ToString().Trim(); 
                        // ItemValue is treated the same way; the update matches on ItemCode only,
                        // so a code with no Gy_AccInformation row changes nothing and raises no
                        // error.
                        string ItemValue = accinformationrow["ParameterValue"].ToString().Trim().Replace("'", "''");


                        // One UPDATE is queued per parameter row.
                        Sqlcmds = "update A  set A.ItemValue = '" + ItemValue +
                                  "' from Gy_AccInformation A where A.ItemCode = '" + ItemCode + "'";
                        Mysubtablerow = Mysubtable.NewRow();
                        Mysubtablerow["CommandText"] = Sqlcmds;
                        Mysubtable.Rows.Add(Mysubtablerow);
                    }
                }

                //身份证代码管理
                if (InDataSet.Tables.Contains("CodeSchemeInfo"))
                {
                    //表数据更新
                    foreach (DataRow codeschemerow in codeschemeparameters.Rows)
                    {
                        //获取编码和值
                        string CodeItemCode = codeschemerow["ItemCode"].ToString().Trim().Replace("'", "''");
                        // The name is quote-doubled because it is placed inside the RAISERROR
                        // message literal.
                        string CodeItemName = codeschemerow["ItemName"].ToString().Trim().Replace("'", "''");
                        string TableName = codeschemerow["TableName"].ToString().Trim();
                        // CodeScheme is read as free text; only its digits 1 to 4 are used below.
                        string CodeScheme = codeschemerow["CodeScheme"].ToString().Trim();
                        string SchemeDigits = string.Empty;
                        int SchemeLength = 0;

                        // Each match is one level length from 1 to 4. For "2-2-3", SchemeDigits
                        // becomes "223" and SchemeLength 7; in "2.5.3" the 5 does not match,
                        // giving "23" and 5.
                        System.Text.RegularExpressions.Regex digitPattern = new System.Text.RegularExpressions.Regex(@"[1234]");
                        System.Text.RegularExpressions.Match digitMatch = digitPattern.Match(CodeScheme);
                        // Matches are walked left to right, so the digit order of SchemeDigits
                        // follows the input.
                        while (digitMatch.Success)
                        {
                            SchemeLength += int.Parse(digitMatch.Value);
                            SchemeDigits = SchemeDigits.Trim() + digitMatch.Value.Trim();
                            digitMatch = digitMatch.NextMatch();
                        }

                        // The error is raised only when the target table already has rows and the
                        // stored scheme is not a prefix of the new digits. Stored "22" to new
                        // "223" passes the LIKE '22%' test and the UPDATE runs, while "32" fails
                        // it and raises the error. TableName goes through QuoteTableName so it can
                        // sit after FROM.
                        Sqlcmds = "IF EXISTS(SELECT 1 FROM " + QuoteTableName(TableName) + @") and exists(select 1 from Gy_CodeScheme where (ItemCode='" + CodeItemCode + @"') and '" + SchemeDigits.Trim() + @"' not like ltrim(rtrim(CodeScheme))+'%' ) " +
                                    "BEGIN RAISERROR('" + CodeItemName.Trim() + @"的分级编码方案已使用，不能修改！',16,1) END else begin UPDATE Gy_CodeScheme SET MaxLength=" + SchemeLength.ToString() + @", CodeScheme='" + SchemeDigits.Trim() + @"'" +
                                    @"WHERE ItemCode='" + CodeItemCode + @"'" + "end  ";
                        Mysubtablerow = Mysubtable.NewRow();
                        Mysubtablerow["CommandText"] = Sqlcmds;
                        Mysubtable.Rows.Add(Mysubtablerow);
                    }
                }



                // Queued after all the rows above whether or not any input table was present, so a
                // call with none of the four tables still runs this procedure.
                Sqlcmds = "Exec Gy_Sp_SysSettingParameterAction ";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtable.Rows.Add(Mysubtablerow);
               

                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }


        /// <summary>
        /// Splits the name on '.' and wraps each part in brackets, removing brackets already there
        /// and doubling any ']' inside. For example "dbo.Gy_Item" gives "[dbo].[Gy_Item]", and
        /// "[a]]b]" is first unwrapped to "a]b" and then becomes "[a]]b]" again.
        /// </summary>
        private static string QuoteTableName(string tableName)
        {
            string[] parts = tableName.Split('.');
            for (int i = 0; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                // The Length > 1 check keeps a lone "[" from being treated as a bracketed part; it
                // is kept and quoted as "[[]".
                if (part.Length > 1 && part.StartsWith("[") && part.EndsWith("]"))
                    part = part.Substring(1, part.Length - 2).Replace("]]", "]");
                // Doubling ']' keeps a closing bracket inside the name from ending the quoted
                // identifier early.
                parts[i] = "[" + part.Replace("]", "]]") + "]";
            }
            return string.Join(".", parts);
        }

        /// <summary>
        /// Returns the parameter rows of one system group from the same view GetAllInfo reads, in
        /// the same order.
        /// </summary>
        public Boolean QueryParameterInfoWithGroupCode(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];

                DataTable Inquerydt = InDataSet.Tables["InParameter"];

                string Sqlcmds;
                DataRow Mysubtablerow;
                //参数设置并按系统名称分类
                Sqlcmds = "SELECT * FROM Gy_V_AccInformation A WHERE SysGroupCode = {'SysGroupCode'} ORDER BY A.SysGroupCode, A.SystemCode,A.ViewOrder ";
                // This RowReplace overload receives both InOperation and InParameter; the
                // {'SysGroupCode'} placeholder must be filled from one of them.
                Sqlcmds = ReplaceSqlCommandText.RowReplace(Sqlcmds, InOperation_Dt, Inquerydt);
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "ParameterInfo";
                Mysubtable.Rows.Add(Mysubtablerow);


                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Same as the group query above, but filters the view on SystemCode; the result table is
        /// also named "ParameterInfo", so callers read it under the same name.
        /// </summary>
        public Boolean QueryParameterInfoWithSystemCode(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];

                DataTable Inquerydt = InDataSet.Tables["InParameter"];

                string Sqlcmds;
                DataRow Mysubtablerow;
                //参数设置并按系统名称分类
                Sqlcmds = "SELECT * FROM Gy_V_AccInformation A WHERE SystemCode = {'SystemCode'} ORDER BY A.SysGroupCode, A.SystemCode,A.ViewOrder ";
                Sqlcmds = ReplaceSqlCommandText.RowReplace(Sqlcmds, InOperation_Dt, Inquerydt);
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "ParameterInfo";
                Mysubtable.Rows.Add(Mysubtablerow);


                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }

        /// <summary>
        /// Reads Gy_AccInformation directly rather than the Gy_V_AccInformation view, sorted by
        /// ItemCode and returned under the name "Gy_Information".
        /// </summary>
        public Boolean GetSystemInfo(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable InOperation_Dt = InDataSet.Tables["InOperation"];
                string Connectionstring = InOperation_Dt.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter DAP = new DataAccessParameter(Connectionstring);
                DataTable Mysubtable = DAP.Tables["DataAccessSub"];


                string Sqlcmds;
                DataRow Mysubtablerow;

                //系统信息
                Sqlcmds = "SELECT * FROM Gy_AccInformation ORDER BY ItemCode ";
                Mysubtablerow = Mysubtable.NewRow();
                Mysubtablerow["CommandText"] = Sqlcmds;
                Mysubtablerow["ReturnDataTableName"] = "Gy_Information";
                Mysubtable.Rows.Add(Mysubtablerow);

                AccessSqlCommand command = new AccessSqlCommand(DAP);
                if (command.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
    }
}
