/*
 * Builds and runs SQL for a permission screen: it lists permission sorts, users and roles, and
 * reads or rewrites which functions, departments, warehouses, material sorts and product lines
 * each user or role holds. Every public method follows the same path: it reads the connection
 * string from the first row of the InOperation table, creates its own DataAccessParameter, appends
 * one row per SQL statement to that object's DataAccessSub table, then hands everything to a
 * single AccessSqlCommand.Execute call. The save methods queue a DELETE followed by INSERTs and
 * set the ISTransactionOption flag first. Any exception becomes a false result with a fresh
 * OutDataSet passed to AddExceptionTable.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
    /// <summary>
    /// Has no fields, so calls share no state; every method takes all its input from the DataSet it
    /// is given and builds its own data-access objects, so methods can be called in any order on
    /// one instance.
    /// </summary>
    public class Gy_Security
    {
        /// <summary>
        /// Does nothing; an instance carries no configuration and exists only so the methods below
        /// can be called.
        /// </summary>
        public Gy_Security()
        {

        }

        #region("授权等级查询")

        /// <summary>
        /// 授权等级查询
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QuerySecuritySort(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads no InParameter table; the statement is fixed, so the only input it needs is
            // the connection string in InOperation.
            try
            {
                // InOperation must exist and hold at least one row with a ConnectionString column;
                // a missing table or empty table throws here and ends in the catch block below
                // with a false result.
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                // A new DataAccessParameter is made per call, so statements queued here cannot
                // leak into another call's batch.
                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];
                // Only sorts with StopFlag = 0 are returned, ordered by SecuritySortCode; the same
                // code values are what the save and query methods below compare against to pick
                // their tables.
                string strSQL = "SELECT SecuritySortCode, SecuritySortName, Remark, StopFlag FROM Gy_SecuritySort WHERE StopFlag = 0 ORDER BY SecuritySortCode";
                // Each DataAccessSub row carries one statement in CommandText; ReturnDataTableName
                // asks for its result under the table name SecuritySortInfo in OutDataSet.
                DataRow drNew = dtDataAccessSub.NewRow();
                drNew["CommandText"] = strSQL;
                drNew["ReturnDataTableName"] = "SecuritySortInfo";
                dtDataAccessSub.Rows.Add(drNew);

                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                // The result of Execute is passed straight back; on false, OutDataSet holds
                // whatever Execute put there, since this method adds nothing of its own.
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // The out parameter must be assigned on every path, so a new empty DataSet is
                // created here and handed with the exception text to AddExceptionTable; callers
                // get a non-null DataSet together with false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("要授权对象查询")

        /// <summary>
        /// 要授权对象查询
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryObject(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Returns the list of candidates that permissions can be granted to, either users or
            // roles, chosen by the SecurityObjectCode parameter.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                // InParameter carries the caller's choices; only SecurityObjectCode is read from
                // it here, through GetQueryConditionValue.GetValue.
                DataTable dtInParameter = InDataSet.Tables["InParameter"];

                // 用户
                string strSQL;
                string strSecurityObjectCode = GetQueryConditionValue.GetValue(dtInParameter, "SecurityObjectCode");
                // Only the exact string "01" selects users; any other value, including an empty
                // one or "02", falls to the role query. The save and query methods below are
                // stricter and treat only "01" and "02" as valid.
                if (strSecurityObjectCode == "01")
                {
                    // Users are limited to FixedFlag = 0 and StopFlag = 0. Both branches alias
                    // their columns to ObjectCode and ObjectName and add a constant ObjectCheck of
                    // 0, so the result has the same shape for users and roles.
                    strSQL = "SELECT UserCode AS ObjectCode, UserName AS ObjectName,0 as ObjectCheck FROM Gy_User WHERE (FixedFlag = 0) AND (StopFlag = 0) ORDER BY UserCode";
                }
                else
                {
                    // Roles are not filtered on any flag; every row of Gy_Role is returned,
                    // ordered by RoleCode.
                    strSQL = "SELECT RoleCode AS ObjectCode, RoleName AS ObjectName,0 as ObjectCheck FROM Gy_Role ORDER BY RoleCode";
                }

                DataRow drNew = dtDataAccessSub.NewRow();
                drNew["CommandText"] = strSQL;
                // Both branches return their rows under the same table name, ObjectInfo, so the
                // caller reads one table whichever kind of object was asked for.
                drNew["ReturnDataTableName"] = "ObjectInfo";
                dtDataAccessSub.Rows.Add(drNew);

                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("操作权限查询")

        /// <summary>
        /// 操作权限
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryFunction(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Lists functions for one permission sort by executing the Gy_Sp_SecurityFunction
            // procedure; what the procedure returns is defined in the database.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                // The {'SecuritySortCode'} placeholder is left in the text for RowReplace to fill
                // from the parameter tables before the statement is queued.
                string strSQL = "Exec Gy_Sp_SecurityFunction {'SecuritySortCode'}";

                // RowReplace receives both InOperation and InParameter, so the placeholder can be
                // resolved from either table; the finished text is what runs.
                strSQL = ReplaceSqlCommandText.RowReplace(strSQL, dtInOperation, dtInParameter);

                DataRow drNew = dtDataAccessSub.NewRow();
                drNew["CommandText"] = strSQL;
                // The procedure's output is requested as FunctionInfo, the same table name
                // SaveObjectSecurity later reads its checked rows from.
                drNew["ReturnDataTableName"] = "FunctionInfo";
                dtDataAccessSub.Rows.Add(drNew);

                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("角色有哪些用户")

        /// <summary>
        /// 角色有哪些用户
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryRoleContectUsers(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Lists the active users assigned to one role, joining the user-role link table to the
            // user table for names.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                // The join keeps only users whose Gy_User row has StopFlag = 0, so stopped users
                // assigned to the role are left out; results are ordered by UserCode and the role
                // code comes from the {'RoleCode'} placeholder.
                string strSQL = "select A.UserCode, B.UserName " +
                                "from Gy_UserRole AS A INNER JOIN " +
                                "\tGy_User AS B ON A.UserCode = B.UserCode" +
                                " where A.RoleCode = {'RoleCode'} and B.StopFlag = 0 " +
                                " order by A.UserCode";

                // The RoleCode value is merged into the text by RowReplace from InOperation and
                // InParameter; no EscapeSqlValue call is made here.
                strSQL = ReplaceSqlCommandText.RowReplace(strSQL, dtInOperation, dtInParameter);

                DataRow drNew = dtDataAccessSub.NewRow();
                drNew["CommandText"] = strSQL;
                drNew["ReturnDataTableName"] = "UsersInfo";
                dtDataAccessSub.Rows.Add(drNew);

                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("请对象权限Save")

        /// <summary>
        /// 请对象权限Save
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool SaveObjectSecurity(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Replaces every grant of one kind held by one user or role. SecuritySortCode picks
            // the kind (001 to 005 map to function, department, warehouse, material sort and
            // product line tables), SecurityObjectCode picks user ("01") or role ("02"), and
            // ObjectCode names the object. All of the object's old rows are deleted, then one
            // INSERT is queued for each FunctionInfo row whose Value is "1".
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);
                // The main parameter row's ISTransactionOption is set to 1 before anything is
                // queued; the query methods leave this flag alone, and here the DELETE and all
                // INSERTs go to Execute as one batch.
                objDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                #region("设置参数")

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                string strSQL;

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                // FunctionInfo is read only inside a matching branch; if the table is absent and a
                // branch matches, the foreach throws and the catch returns false.
                DataTable dtFunctionInfo = InDataSet.Tables["FunctionInfo"];

                // SecurityObjectCode and SecuritySortCode are not passed through EscapeSqlValue
                // because they are only compared with literals below and never placed into SQL
                // text.
                string strSecurityObjectCode = ReplaceSqlCommandText.RowReplace("{SecurityObjectCode}", dtInParameter);
                string strSecuritySortCode = ReplaceSqlCommandText.RowReplace("{SecuritySortCode}", dtInParameter);
                // ObjectCode is the only parameter built into the statements here, so it is
                // escaped once up front; a code such as O'K becomes O''K inside the quotes.
                string strObjectCode = EscapeSqlValue(ReplaceSqlCommandText.RowReplace("{ObjectCode}", dtInParameter));
                DataRow drNew;

                #endregion

                #region("用户")

                // The five sort blocks are independent if statements, not an else chain; since the
                // code can equal only one literal, at most one block queues anything. A code
                // outside 001 to 005, or an object code other than "01" or "02", queues no
                // statement while Execute is still called.
                if (strSecuritySortCode == "001")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // The DELETE is added to the queue before any INSERT, so the batch lists
                        // removal of every existing function grant for this user ahead of the new
                        // ones; with no checked rows the user ends with no function grants.
                        strSQL = "DELETE FROM Gy_UserFunction where UserCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        // Every row of FunctionInfo is visited; the Name column holds the code to
                        // grant and the Value column says whether it is checked.
                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            // Value is compared as trimmed text, so " 1 " counts as checked while
                            // "0", "True" or a DBNull (whose ToString is an empty string) do not.
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                // Example: ObjectCode U1 and a row with Name " F01 " and Value "1"
                                // give INSERT INTO Gy_UserFunction (UserCode,FunctionID) VALUES
                                // ('U1','F01'). Rows repeating the same Name produce repeated
                                // INSERT statements.
                                strSQL = "INSERT INTO Gy_UserFunction (UserCode,FunctionID) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // The role branch mirrors the user branch, using Gy_RoleFunction keyed by
                        // RoleCode; the same escaped ObjectCode is used as the role code.
                        strSQL = "DELETE FROM Gy_RoleFunction where RoleCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleFunction (RoleCode,FunctionID) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("部门权限")

                // Department grants follow the same delete-then-insert pattern; here each checked
                // row's Name is treated as a department code.
                if (strSecuritySortCode == "002")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        strSQL = "DELETE FROM Gy_UserDepartment where UserCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                // The checked Name goes into the DeptCode column, so FunctionInfo
                                // for this sort must carry department codes in Name.
                                strSQL = "INSERT INTO Gy_UserDepartment (UserCode,DeptCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // Clears all department grants of the role before the checked departments
                        // are inserted again.
                        strSQL = "DELETE FROM Gy_RoleDepartment where RoleCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleDepartment (RoleCode,DeptCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion


                #region("仓库权限")

                // Warehouse grants: each checked Name is written to WareHouseCode for the user or
                // role.
                if (strSecuritySortCode == "003")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        strSQL = "DELETE FROM Gy_UserWareHouse where UserCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserWareHouse (UserCode,WareHouseCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // Clears all warehouse grants of the role before the checked warehouses
                        // are inserted again.
                        strSQL = "DELETE FROM Gy_RoleWareHouse where RoleCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleWareHouse (RoleCode,WareHouseCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("物料类别权限")

                // Material sort grants: each checked Name is written to MaterialSortCode.
                if (strSecuritySortCode == "004")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        strSQL = "DELETE FROM Gy_UserMaterialSort where UserCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserMaterialSort (UserCode,MaterialSortCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // Clears all material sort grants of the role before the checked ones are
                        // inserted again.
                        strSQL = "DELETE FROM Gy_RoleMaterialSort where RoleCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleMaterialSort (RoleCode,MaterialSortCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("生产线权限")

                // Product line grants: each checked Name is written to ProductLineCode.
                if (strSecuritySortCode == "005")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        strSQL = "DELETE FROM Gy_UserProductLine where UserCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserProductLine (UserCode,ProductLineCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // Clears all product line grants of the role before the checked ones are
                        // inserted again.
                        strSQL = "DELETE FROM Gy_RoleProductLine where RoleCode = '" + strObjectCode + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtFunctionInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleProductLine (RoleCode,ProductLineCode) VALUES ('" + strObjectCode + "','" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                // Only now is anything sent to the database; every statement queued above goes to
                // this single Execute call, and none of them have ReturnDataTableName set.
                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("功能菜单权限Save")

        /// <summary>
        /// 功能菜单权限Save
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool SaveFunctionSecurity(DataSet InDataSet, out DataSet OutDataSet)
        {
            // The reverse of SaveObjectSecurity: it fixes one item (FunctionIndex) and rewrites
            // which users or roles hold it. ObjectInfo lists the candidate objects with a Name and
            // a Value, and each object whose Value is "1" is granted the item after the existing
            // grants for that item are deleted. For the function sort, IsFunction decides whether
            // FunctionIndex is a single function or a menu covering several functions.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);
                // Set as in SaveObjectSecurity, so this batch of deletes and inserts also goes to
                // Execute with ISTransactionOption = 1.
                objDataAccessParameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;

                #region("设置参数")

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                string strSQL;

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                // ObjectInfo carries one row per user or role; its Name column holds the user or
                // role code to grant.
                DataTable dtObjectInfo = InDataSet.Tables["ObjectInfo"];

                string strSecurityObjectCode = ReplaceSqlCommandText.RowReplace("{SecurityObjectCode}", dtInParameter);
                string strSecuritySortCode = ReplaceSqlCommandText.RowReplace("{SecuritySortCode}", dtInParameter);
                // FunctionIndex is escaped once because every branch builds it into SQL text,
                // either as a function code, a menu index or a department, warehouse, material
                // sort or product line code.
                string strFunctionIndex = EscapeSqlValue(ReplaceSqlCommandText.RowReplace("{FunctionIndex}", dtInParameter));
                // IsFunction is only compared with "1"; any other value, including empty, takes
                // the menu path in the function-sort block. The other sorts ignore it.
                string strIsFunction = ReplaceSqlCommandText.RowReplace("{IsFunction}", dtInParameter);
                DataRow drNew;

                #endregion

                #region("用户")

                if (strSecuritySortCode == "001")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // "1" means FunctionIndex names one function: its grants are deleted and
                        // re-added per checked user.
                        if (strIsFunction == "1")
                        {
                            // Rows whose UserCode is 'Admin' are kept by the delete, so that user
                            // keeps this function even when left unchecked; if 'Admin' is also
                            // checked, an extra INSERT for it is still queued.
                            strSQL = "DELETE FROM Gy_UserFunction where FunctionID = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                            drNew = dtDataAccessSub.NewRow();
                            drNew["CommandText"] = strSQL;
                            dtDataAccessSub.Rows.Add(drNew);

                            // Example: checked users U1 and U2 with FunctionIndex F05 queue two
                            // INSERTs, (U1,F05) and (U2,F05), after the delete.
                            foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                            {
                                if (dtrowTemp["Value"].ToString().Trim() == "1")
                                {
                                    strSQL = "INSERT INTO Gy_UserFunction (UserCode,FunctionID) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                    drNew = dtDataAccessSub.NewRow();
                                    drNew["CommandText"] = strSQL;

                                    dtDataAccessSub.Rows.Add(drNew);
                                }
                            }
                        }
                        else
                        {
                            // Menu path: FunctionIndex is a MenuIndex, and every function mapped
                            // to that menu in Gy_FunctionMenu is removed from all users except
                            // 'Admin'.
                            strSQL = "DELETE FROM Gy_UserFunction where FunctionID in (select AA.FunctionID from Gy_FunctionMenu AA where AA.MenuIndex = '" + strFunctionIndex + "')  and UserCode <> 'Admin' ";
                            drNew = dtDataAccessSub.NewRow();
                            drNew["CommandText"] = strSQL;
                            dtDataAccessSub.Rows.Add(drNew);

                            foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                            {
                                if (dtrowTemp["Value"].ToString().Trim() == "1")
                                {
                                    // Each checked user receives every function of the menu
                                    // through INSERT ... SELECT. Example: menu M maps to F1 and
                                    // F2, checked user U1 gives rows (U1,F1) and (U1,F2); a menu
                                    // with no mapped functions inserts nothing.
                                    strSQL = "insert into Gy_UserFunction (UserCode,FunctionID) select '" +
                                             EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "', AA.FunctionID from Gy_FunctionMenu AA " +
                                             " where AA.MenuIndex =  '" + strFunctionIndex + "'";

                                    drNew = dtDataAccessSub.NewRow();
                                    drNew["CommandText"] = strSQL;

                                    dtDataAccessSub.Rows.Add(drNew);
                                }
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        if (strIsFunction == "1")
                        {
                            // The role deletes carry no 'Admin' condition, so every role's grant
                            // of the function is removed before checked roles are re-added.
                            strSQL = "DELETE FROM Gy_RoleFunction where FunctionID = '" + strFunctionIndex + "'";
                            drNew = dtDataAccessSub.NewRow();
                            drNew["CommandText"] = strSQL;
                            dtDataAccessSub.Rows.Add(drNew);

                            foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                            {
                                if (dtrowTemp["Value"].ToString().Trim() == "1")
                                {

                                    strSQL = "INSERT INTO Gy_RoleFunction (RoleCode,FunctionID) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                    drNew = dtDataAccessSub.NewRow();
                                    drNew["CommandText"] = strSQL;

                                    dtDataAccessSub.Rows.Add(drNew);
                                }
                            }
                        }
                        else
                        {
                            // Menu path for roles: grants of every function mapped to the menu are
                            // deleted for all roles.
                            strSQL = "DELETE FROM Gy_RoleFunction where FunctionID in (select AA.FunctionID from Gy_FunctionMenu AA where AA.MenuIndex = '" + strFunctionIndex + "')";
                            drNew = dtDataAccessSub.NewRow();
                            drNew["CommandText"] = strSQL;
                            dtDataAccessSub.Rows.Add(drNew);

                            foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                            {
                                if (dtrowTemp["Value"].ToString().Trim() == "1")
                                {
                                    // Each checked role gets one row per function mapped to the
                                    // menu, built by INSERT ... SELECT from Gy_FunctionMenu.
                                    strSQL = "insert into Gy_RoleFunction (RoleCode,FunctionID) select '" +
                                             EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "', AA.FunctionID from Gy_FunctionMenu AA " +
                                             " where AA.MenuIndex =  '" + strFunctionIndex + "'";

                                    drNew = dtDataAccessSub.NewRow();
                                    drNew["CommandText"] = strSQL;

                                    dtDataAccessSub.Rows.Add(drNew);
                                }
                            }
                        }
                    }
                }

                #endregion

                #region("部门权限")

                // For the department sort FunctionIndex is a department code; IsFunction plays no
                // part and the grant is direct.
                if (strSecuritySortCode == "002")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // All users except 'Admin' lose this department before the checked users
                        // are re-added.
                        strSQL = "DELETE FROM Gy_UserDepartment where DeptCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserDepartment (UserCode,DeptCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        // Every role loses this department before the checked roles are re-added.
                        strSQL = "DELETE FROM Gy_RoleDepartment where DeptCode = '" + strFunctionIndex + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleDepartment (RoleCode,DeptCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("仓库权限")

                // For the warehouse sort FunctionIndex is a warehouse code, written to
                // WareHouseCode.
                if (strSecuritySortCode == "003")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // The user delete keeps 'Admin' rows; the checked users are then re-added
                        // one INSERT each.
                        strSQL = "DELETE FROM Gy_UserWareHouse where WareHouseCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserWareHouse (UserCode,WareHouseCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "DELETE FROM Gy_RoleWareHouse where WareHouseCode = '" + strFunctionIndex + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleWareHouse (RoleCode,WareHouseCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("物料类别权限")

                // For the material sort FunctionIndex is a material sort code, written to
                // MaterialSortCode.
                if (strSecuritySortCode == "004")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // The user delete keeps 'Admin' rows; the checked users are then re-added
                        // one INSERT each.
                        strSQL = "DELETE FROM Gy_UserMaterialSort where MaterialSortCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserMaterialSort (UserCode,MaterialSortCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "DELETE FROM Gy_RoleMaterialSort where MaterialSortCode = '" + strFunctionIndex + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleMaterialSort (RoleCode,MaterialSortCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                #region("生产线权限")

                // For the product line sort FunctionIndex is a product line code, written to
                // ProductLineCode.
                if (strSecuritySortCode == "005")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // The user delete keeps 'Admin' rows; the checked users are then re-added
                        // one INSERT each.
                        strSQL = "DELETE FROM Gy_UserProductLine where ProductLineCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_UserProductLine (UserCode,ProductLineCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "DELETE FROM Gy_RoleProductLine where ProductLineCode = '" + strFunctionIndex + "'";
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        dtDataAccessSub.Rows.Add(drNew);

                        foreach (DataRow dtrowTemp in dtObjectInfo.Rows)
                        {
                            if (dtrowTemp["Value"].ToString().Trim() == "1")
                            {
                                strSQL = "INSERT INTO Gy_RoleProductLine (RoleCode,ProductLineCode) VALUES ('" + EscapeSqlValue(dtrowTemp["Name"].ToString().Trim()) + "','" + strFunctionIndex + "') ";

                                drNew = dtDataAccessSub.NewRow();
                                drNew["CommandText"] = strSQL;

                                dtDataAccessSub.Rows.Add(drNew);
                            }
                        }
                    }
                }

                #endregion

                // All queued deletes and inserts run in this one Execute call; if no sort or
                // object branch matched, the queue is empty.
                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("查询要授权对象具有的权限")

        /// <summary>
        /// 查询要授权对象具有的权限
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryObjectSecurity(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads the grants one user or role holds for the chosen sort, which the caller can
            // match against its FunctionInfo list. The selection logic matches SaveObjectSecurity:
            // SecuritySortCode picks the table and SecurityObjectCode picks user or role, with at
            // most one query queued.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                #region("设置参数")

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                string strSQL;

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                DataTable dtFunctionInfo = InDataSet.Tables["FunctionInfo"];

                string strSecurityObjectCode = ReplaceSqlCommandText.RowReplace("{SecurityObjectCode}", dtInParameter);
                string strSecuritySortCode = ReplaceSqlCommandText.RowReplace("{SecuritySortCode}", dtInParameter);
                // ObjectCode is escaped because it is placed inside quotes in every query below.
                string strObjectCode = EscapeSqlValue(ReplaceSqlCommandText.RowReplace("{ObjectCode}", dtInParameter));
                DataRow drNew;

                #endregion

                #region("用户")

                // Sort 001 reads function grants; an unmatched sort or object code queues no query
                // and OutDataSet then holds no ObjectSecurityInfo result from this call.
                if (strSecuritySortCode == "001")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Whatever the sort, the granted code is aliased to FunctionIndex, so the
                        // caller reads one column name for functions, departments, warehouses,
                        // material sorts and product lines alike.
                        strSQL = "SELECT FunctionID AS FunctionIndex FROM Gy_UserFunction where UserCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        // Every branch uses the result name ObjectSecurityInfo, so the output
                        // table name does not depend on the sort.
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT FunctionID AS FunctionIndex FROM Gy_RoleFunction where RoleCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("部门权限")

                if (strSecuritySortCode == "002")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Department codes held by the user, returned as FunctionIndex.
                        strSQL = "SELECT DeptCode AS FunctionIndex FROM Gy_UserDepartment where UserCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT DeptCode AS FunctionIndex FROM Gy_RoleDepartment where RoleCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("仓库权限")

                if (strSecuritySortCode == "003")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Warehouse codes held by the user, returned as FunctionIndex.
                        strSQL = "SELECT WareHouseCode AS FunctionIndex FROM Gy_UserWareHouse where UserCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT WareHouseCode AS FunctionIndex FROM Gy_RoleWareHouse where RoleCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("物料类别权限")

                if (strSecuritySortCode == "004")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Material sort codes held by the user, returned as FunctionIndex.
                        strSQL = "SELECT MaterialSortCode AS FunctionIndex FROM Gy_UserMaterialSort where UserCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT MaterialSortCode AS FunctionIndex FROM Gy_RoleMaterialSort where RoleCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("生产线权限")

                if (strSecuritySortCode == "005")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Product line codes held by the user, returned as FunctionIndex; the role
                        // branch below reads the matching role table.
                        strSQL = "SELECT ProductLineCode AS FunctionIndex FROM Gy_UserProductLine where UserCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT ProductLineCode AS FunctionIndex FROM Gy_RoleProductLine where RoleCode = '" + strObjectCode + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "ObjectSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                // A single query is sent at most, so OutDataSet carries at most one result table
                // from this call.
                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("查询功能对象具有的用户、部门、仓库、类别权限")

        /// <summary>
        /// 查询功能对象具有的对象
        /// </summary>
        /// <param name="InDataSet"></param>
        /// <param name="OutDataSet"></param>
        /// <returns></returns>
        public bool QueryFunctionSecurity(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Reads which users or roles hold one item (FunctionIndex) for the chosen sort, the
            // reverse direction of QueryObjectSecurity and the read side of SaveFunctionSecurity.
            // Each result is aliased to ObjectCode under the table name FunctionSecurityInfo.
            try
            {
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string strConnectionStr = dtInOperation.Rows[0]["ConnectionString"].ToString();
                DataTable dtDataAccessSub;

                DataAccessParameter objDataAccessParameter = new DataAccessParameter(strConnectionStr);

                #region("设置参数")

                dtDataAccessSub = objDataAccessParameter.Tables["DataAccessSub"];

                string strSQL;

                DataTable dtInParameter = InDataSet.Tables["InParameter"];
                DataTable dtObjectInfo = InDataSet.Tables["ObjectInfo"];

                string strSecurityObjectCode = ReplaceSqlCommandText.RowReplace("{SecurityObjectCode}", dtInParameter);
                string strSecuritySortCode = ReplaceSqlCommandText.RowReplace("{SecuritySortCode}", dtInParameter);
                // FunctionIndex is escaped because every query below quotes it; IsFunction is only
                // compared.
                string strFunctionIndex = EscapeSqlValue(ReplaceSqlCommandText.RowReplace("{FunctionIndex}", dtInParameter));
                string strIsFunction = ReplaceSqlCommandText.RowReplace("{IsFunction}", dtInParameter);
                DataRow drNew;

                #endregion

                #region("用户")

                if (strSecuritySortCode == "001")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        if (strIsFunction == "1")
                        {
                            // Direct function grants for users, leaving out rows whose UserCode is
                            // 'Admin', which matches the rows SaveFunctionSecurity deletes and
                            // rewrites.
                            strSQL = "SELECT UserCode AS ObjectCode FROM Gy_UserFunction where FunctionID = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                            drNew = dtDataAccessSub.NewRow();
                            drNew["CommandText"] = strSQL;
                            drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                            dtDataAccessSub.Rows.Add(drNew);
                        }
                        else
                        {
                        // Menu path: returns users who hold every function mapped to the menu. The
                        // IN clause keeps users holding at least one of them; NOT EXISTS drops any
                        // user missing one; DISTINCT collapses the one-row-per-function matches.
                        // Example: menu M maps to F1 and F2; U1 holds both and is returned once,
                        // U2 holds only F1 and is dropped. This query has no 'Admin' condition,
                        // unlike the direct branch.
                        strSQL = "select distinct A.UserCode AS ObjectCode from Gy_UserFunction A "+ 
                                 " where A.FunctionID in (select AA.FunctionID from Gy_FunctionMenu AA where AA.MenuIndex = '" + strFunctionIndex + "') "+
                                 " and not exists(select top 1 1 from Gy_FunctionMenu BB where BB.MenuIndex = '"+ strFunctionIndex + "' and BB.FunctionID not in "+
                                 "(select CC.FunctionID  from Gy_UserFunction CC where CC.UserCode = A.UserCode))";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                        }
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        if (strIsFunction =="1")
                        {
                        // Roles holding the single function directly; roles have no 'Admin'
                        // condition in any branch.
                        strSQL = "SELECT RoleCode AS ObjectCode FROM Gy_RoleFunction where FunctionID = '" + strFunctionIndex + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                        }

                        else
                        {
                            // Same all-functions test for roles: a role appears only if it holds
                            // every function of the menu, and a menu with no mapped functions
                            // returns no roles.
                            strSQL = "select distinct A.RoleCode AS ObjectCode from Gy_RoleFunction A " +
                                    " where A.FunctionID in (select AA.FunctionID from Gy_FunctionMenu AA where AA.MenuIndex = '" + strFunctionIndex + "') " +
                                    " and not exists(select top 1 1 from Gy_FunctionMenu BB where BB.MenuIndex = '" + strFunctionIndex + "' and BB.FunctionID not in " +
                                    "(select CC.FunctionID  from Gy_RoleFunction CC where CC.RoleCode = A.RoleCode))";
                        
                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);

                        }
                    }
                }

                #endregion

                #region("部门权限")

                if (strSecuritySortCode == "002")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Users holding this department, again leaving out 'Admin' to match the
                        // department save path.
                        strSQL = "SELECT UserCode AS ObjectCode FROM Gy_UserDepartment where DeptCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT RoleCode AS ObjectCode FROM Gy_RoleDepartment where DeptCode = '" + strFunctionIndex + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("仓库权限")

                if (strSecuritySortCode == "003")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Users holding this warehouse, leaving out 'Admin'.
                        strSQL = "SELECT UserCode AS ObjectCode FROM Gy_UserWareHouse where WareHouseCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT RoleCode AS ObjectCode FROM Gy_RoleWareHouse where WareHouseCode = '" + strFunctionIndex + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("物料类别权限")

                if (strSecuritySortCode == "004")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Users holding this material sort, leaving out 'Admin'.
                        strSQL = "SELECT UserCode AS ObjectCode FROM Gy_UserMaterialSort where MaterialSortCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT RoleCode AS ObjectCode FROM Gy_RoleMaterialSort where MaterialSortCode = '" + strFunctionIndex + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                #region("生产线权限")

                if (strSecuritySortCode == "005")
                {
                    // 用户
                    if (strSecurityObjectCode == "01")
                    {
                        // Users holding this product line, leaving out 'Admin'; the role branch
                        // below reads Gy_RoleProductLine without that condition.
                        strSQL = "SELECT UserCode AS ObjectCode FROM Gy_UserProductLine where ProductLineCode = '" + strFunctionIndex + "' and UserCode <> 'Admin' ";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                    else if (strSecurityObjectCode == "02")
                    {
                        strSQL = "SELECT RoleCode AS ObjectCode FROM Gy_RoleProductLine where ProductLineCode = '" + strFunctionIndex + "'";

                        drNew = dtDataAccessSub.NewRow();
                        drNew["CommandText"] = strSQL;
                        drNew["ReturnDataTableName"] = "FunctionSecurityInfo";
                        dtDataAccessSub.Rows.Add(drNew);
                    }
                }

                #endregion

                // Runs the single queued query, or an empty queue when the codes matched no
                // branch.
                AccessSqlCommand objAccessSqlCommand = new AccessSqlCommand(objDataAccessParameter);
                if (objAccessSqlCommand.Execute(out OutDataSet))
                    return true;
                else
                    return false;
            }
            catch (Exception e)
            {
                // As in the other methods, a failure anywhere above, including a missing
                // InParameter table, ends here with a new DataSet and false.
                OutDataSet = new DataSet();
                new AddExceptionTable(OutDataSet, "", e.ToString());
                return false;
            }
        }

        #endregion

        #region("SQL字符串转义")

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="strValue"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string strValue)
        {
            // A null value is returned unchanged rather than throwing; when it is concatenated
            // into SQL it adds nothing, so the quotes enclose an empty value.
            if (strValue == null)
                return strValue;
            // Each single quote is doubled so it stays inside the quoted SQL literal; for example
            // ab'c becomes ab''c. Values are not trimmed here; callers trim before escaping where
            // needed.
            return strValue.Replace("'", "''");
        }

        #endregion
    }
}
