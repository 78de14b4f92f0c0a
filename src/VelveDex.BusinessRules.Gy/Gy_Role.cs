/*
 * Builds SQL text for the role table and its user links, queues each statement as a row in a
 * DataAccessParameter's DataAccessSub table, then hands the whole batch to AccessSqlCommand in one
 * Execute call. Every public method reads the connection string from the first row of InDataSet's
 * InOperation table, and the keyed methods read the role code from InParameter. Reads give each
 * query a ReturnDataTableName, while the three writers set ISTransactionOption on DataAccessMain
 * and queue several statements in a fixed order. No state lives on the instance between calls.
 * Each method reports failure as false, with an exception table in OutDataSet.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using System.Data.SqlClient;
using System.Security.Cryptography;

namespace VelveDex.BusinessRules.Gy
{
    //************************************************
    //* 说明:基础数据－系统角色业务类
    //************************************************
    public class Gy_Role
    {
        /// <summary>
        /// The class holds no fields and each method builds its own DataAccessParameter, so calls
        /// share nothing and need no setup order.
        /// </summary>
        public Gy_Role()
        {
        }

        //************************************************
        //* 说明:读取指定的系统角色记录.
        //*      成功返回True,失败返回False
        //************************************************
        public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            // Any exception from here on becomes a false result with the text in OutDataSet
            // instead of reaching the caller. This includes a missing InOperation or InParameter
            // table, or an InOperation table with no rows.
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                // Only row 0 supplies the connection string; any further rows in InOperation are
                // not read here.
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                // Each row added to this table is one statement, added in order; QueryOne puts two
                // queries here and runs both through a single Execute.
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //读取传入数据
                DataTable drInParameter = InDataSet.Tables["InParameter"];

                //*结束初始化参数

                //*指令文本
                string strCommandText;
                // RowReplace is given only the bare {RoleCode} token, and its result is used as a
                // raw value between single quotes in both queries below. Doubling each quote keeps
                // an input such as a'b inside the literal as 'a''b'.
                string RoleCode = ReplaceSqlCommandText.RowReplace("{RoleCode}", drInParameter).Replace("'", "''");

                //取基本表记录
                strCommandText = "SELECT * FROM Gy_Role WHERE RoleCode='" + RoleCode + "'";
                //生成指令集
                drSub = dtSub.NewRow();
                // CommandText holds the finished SQL with no parameters attached, so every value
                // must already be written into the text.
                drSub["CommandText"] = strCommandText;
                // The two result sets are told apart only by this name: the role row comes back as
                // RoleInfo and the user list as UsersInfo.
                drSub["ReturnDataTableName"] = "RoleInfo";
                dtSub.Rows.Add(drSub);

                //取所有的用户
                strCommandText = "SELECT A.UserCode, A.UserName, (case when B.UserCode is null then 0 else 1 end) as UserCheck FROM Gy_User A LEFT OUTER JOIN (SELECT UserCode FROM Gy_UserRole WHERE (RoleCode ='" + RoleCode + "')) B ON A.UserCode = B.UserCode WHERE A.UserCode <> 'Admin'  order by A.UserCode";
                //生成指令集
                drSub = dtSub.NewRow();
                // The LEFT OUTER JOIN keeps every user other than 'Admin' and sets UserCheck to 1
                // only where a Gy_UserRole row links that user to this role. For users u1 and u2
                // with only u1 linked, the rows are (u1, 1) and (u2, 0), ordered by UserCode.
                drSub["CommandText"] = strCommandText;
                drSub["ReturnDataTableName"] = "UsersInfo";
                dtSub.Rows.Add(drSub);


                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                // Execute fills OutDataSet on both branches; the method's result is just Execute's
                // result.
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                // An out parameter must be assigned on every path, and the exception may come
                // before Execute ever ran. So a fresh DataSet is made here and given the exception
                // text through AddExceptionTable.
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }

        //************************************************
        //* 说明:读取系统角色初始化记录.
        //*      成功返回True,失败返回False
        //************************************************
        public bool QueryEmptyOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //*结束初始化参数

                //*指令文本
                string strCommandText;

                //取所有的用户
                strCommandText = "SELECT A.UserCode, A.UserName, 0 as UserCheck FROM Gy_User A WHERE A.UserCode <> 'Admin' order by A.UserCode";
                //生成指令集
                drSub = dtSub.NewRow();
                // Returns the same UsersInfo table name and columns as QueryOne, but with
                // UserCheck fixed at 0 for every user. A role that has no members yet therefore
                // gets an all-unchecked list of the same shape, with 'Admin' left out in the same
                // way. No InParameter table is read.
                drSub["CommandText"] = strCommandText;
                drSub["ReturnDataTableName"] = "UsersInfo";
                dtSub.Rows.Add(drSub);


                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }

        //************************************************
        //* 说明:读取系统角色所有记录.
        //*      成功返回True,失败返回False
        //************************************************
        public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //*结束初始化参数

                //*指令文本
                string strCommandText;

                //取记录集
                strCommandText = "SELECT * FROM Gy_Role ORDER BY RoleCode";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, null);

                //生成指令集
                drSub = dtSub.NewRow();
                // RowReplace gets InOperation and a null in place of InParameter, since this
                // statement takes no role code. The single result, every role ordered by RoleCode,
                // comes back as ReturnData.
                drSub["CommandText"] = strCommandText;
                drSub["ReturnDataTableName"] = "ReturnData";
                dtSub.Rows.Add(drSub);

                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }

        //************************************************
        //* 说明:写入系统角色相关数据
        //*      成功返回True,失败返回False
        //************************************************
        public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                // Only Insert, Update and Delete set this flag; each of them queues several
                // statements that change related rows, while the read methods leave DataAccessMain
                // as created.
                da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //读取传入数据
                DataTable drInParameter = InDataSet.Tables["InParameter"];
                // UsersInfo is the caller's checkbox list: each row's Name is a user code, and its
                // Value is "1" when that user is to belong to the role. A missing table makes the
                // foreach below throw, which the catch turns into false.
                DataTable dtUsersInfo = InDataSet.Tables["UsersInfo"];
                //*结束初始化参数
                string RoleCode = ReplaceSqlCommandText.RowReplace("{RoleCode}", drInParameter).Replace("'", "''");
                // The role code built above is reused by the DELETE and every per-user INSERT. The
                // Gy_Role INSERT instead takes its three values from the {'…'} tokens through
                // RowReplace.
                string strCommandText;

                //增加基本表记录
                strCommandText = "INSERT INTO Gy_Role (RoleCode,RoleName,Remark) VALUES ({'RoleCode'},{'RoleName'},{'Remark'}) ";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                // The Gy_Role row is queued first, ahead of the user links that carry the same
                // RoleCode.
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //删除所有用户角色
                strCommandText = "DELETE FROM Gy_UserRole where RoleCode = '" + RoleCode + "'";
                //生成指令集
                drSub = dtSub.NewRow();
                // All existing links for the role are cleared before the checked users are
                // re-added, so the saved Gy_UserRole rows match the checked rows exactly, with
                // none left over from earlier saves. QueryOne never lists 'Admin', so an Admin
                // link for this role is dropped here unless UsersInfo carries it.
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //循环插入语句
                foreach (DataRow dr in dtUsersInfo.Rows)
                {
                    // Value is compared after Trim, so " 1 " counts as checked while "0", "" and
                    // "true" do not. With rows (u1, "1") and (u2, "0"), only one INSERT is queued,
                    // for u1. An empty UsersInfo queues no INSERT and leaves the role with no
                    // users.
                    if (dr["Value"].ToString().Trim() == "1")
                    {//复选标记为选中状态
                        // Name is trimmed and its quotes doubled, the same way as RoleCode, before
                        // it goes into the quoted literal.
                        strCommandText = "INSERT INTO Gy_UserRole (RoleCode,UserCode) VALUES ('" + RoleCode + "','" + dr["Name"].ToString().Trim().Replace("'", "''") + "') ";
                        //生成指令集
                        drSub = dtSub.NewRow();
                        drSub["CommandText"] = strCommandText;
                        dtSub.Rows.Add(drSub);
                    }
                }

                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }
        //************************************************
        //* 说明:修改系统角色相关数据
        //*      成功返回True,失败返回False
        //************************************************
        public bool Update(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //读取传入数据
                DataTable drInParameter = InDataSet.Tables["InParameter"];
                DataTable dtUsersInfo = InDataSet.Tables["UsersInfo"];
                //*结束初始化参数
                string RoleCode = ReplaceSqlCommandText.RowReplace("{RoleCode}", drInParameter).Replace("'", "''");
                // Works the same as Insert, except that the first statement updates RoleName and
                // Remark on the row matched by the {'RoleCode'} token. The user links are then
                // rebuilt by the same delete-then-insert steps.
                string strCommandText;

                //修改基本表记录
                strCommandText = "UPDATE Gy_Role SET RoleName={'RoleName'}, Remark={'Remark'}  WHERE RoleCode = {'RoleCode'} ";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //删除所有用户角色
                strCommandText = "DELETE FROM Gy_UserRole where RoleCode = '" + RoleCode + "'";
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //循环插入语句
                foreach (DataRow dr in dtUsersInfo.Rows)
                {
                    // As in Insert, only a trimmed Value of "1" adds a link, and Name has its
                    // quotes doubled.
                    if (dr["Value"].ToString().Trim() == "1")
                    {//复选标记为选中状态
                        strCommandText = "INSERT INTO Gy_UserRole (RoleCode,UserCode) VALUES ('" + RoleCode + "','" + dr["Name"].ToString().Trim().Replace("'", "''") + "') ";
                        //生成指令集
                        drSub = dtSub.NewRow();
                        drSub["CommandText"] = strCommandText;
                        dtSub.Rows.Add(drSub);
                    }
                }

                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }

        //************************************************
        //* 说明:删除系统角色相关数据,包括明细记录.
        //*      成功返回True,失败返回False
        //************************************************
        public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                // The six deletes below go out as one batch with this flag set, like the two
                // writers above.
                da.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //读取传入数据
                DataTable drInParameter = InDataSet.Tables["InParameter"];

                //*结束初始化参数
                string strCommandText;

                //用户组记录
                strCommandText = "DELETE FROM Gy_UserRole WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                // Delete takes the role code only through the {'RoleCode'} token, passing both
                // InOperation and InParameter to RowReplace, and reads no UsersInfo table.
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //物料组记录
                strCommandText = "DELETE FROM Gy_RoleMaterialSort WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //仓库记录
                strCommandText = "DELETE FROM Gy_RoleWareHouse WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //部门记录
                strCommandText = "DELETE FROM Gy_RoleDepartment WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //删除功能记录
                strCommandText = "DELETE FROM Gy_RoleFunction WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //删除基本表记录
                strCommandText = "DELETE FROM Gy_Role WHERE (RoleCode = {'RoleCode'})";
                //替换语句
                strCommandText = ReplaceSqlCommandText.RowReplace(strCommandText, dtInOperation, drInParameter);
                //生成指令集
                drSub = dtSub.NewRow();
                // The Gy_Role row is queued last, after the user, material sort, warehouse,
                // department and function rows for the same RoleCode. Moving it earlier would
                // queue the role's removal ahead of rows that still carry its code.
                drSub["CommandText"] = strCommandText;
                dtSub.Rows.Add(drSub);

                //执行取记录集
                VelveDex.DA.AccessSqlCommand command = new VelveDex.DA.AccessSqlCommand(da);
                if (command.Execute(out OutDataSet))
                {//成功 返回信息;
                    return true;
                }
                else
                {//失败退出
                    return false;
                }
            }
            catch (Exception E)
            {
                //返回异常报错
                OutDataSet = new DataSet();
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }

    }
}
