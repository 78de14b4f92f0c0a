/*
 * Offers two calls against the database named by InOperation: one reads a single flag from the
 * scalar function dbo.Gy_Fn_CheckSystemIsUse, the other runs the stored procedure Gy_Sp_ClearTable
 * with a type taken from InParameter. Both follow the same steps as Gy_Role: the connection string
 * from row 0, one statement queued in DataAccessSub, and one AccessSqlCommand.Execute. On any
 * exception, the call returns false with the text placed in a new OutDataSet.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using System.Data.SqlClient;

namespace VelveDex.BusinessRules.Gy
{
    //************************************************
    //* 说明:系统初始化业务类
    //************************************************
    public class Gy_SysInit
    {
        public Gy_SysInit()
        {
        }

        //************************************************
        //* 说明:取系统当前状态
        //*      成功返回True,失败返回False
        //************************************************
        public bool GetAllInfo(DataSet InDataSet, out DataSet OutDataSet)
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

                //取系统是否被使用
                strCommandText = "select dbo.Gy_Fn_CheckSystemIsUse() as SystemIsUse ";
                //生成指令集
                drSub = dtSub.NewRow();
                drSub["CommandText"] = strCommandText;
                // The single-row result comes back as SysInfo, with the function's value in the
                // SystemIsUse column; no input is read beyond the connection string.
                drSub["ReturnDataTableName"] = "SysInfo";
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
        //* 说明:系统初始化业务类
        //*      成功返回True,失败返回False
        //************************************************
        public bool Init(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                //*初始化参数

                //传入基本信息
                DataTable dtInOperation = InDataSet.Tables["InOperation"];                
                string Connection = dtInOperation.Rows[0]["ConnectionString"].ToString();
                //读取默认记录集
                DataAccessParameter da = new DataAccessParameter(Connection);
                // Unlike the writers in Gy_Role, Init leaves ISTransactionOption unset and queues
                // just one statement.
                DataTable dtSub = da.Tables["DataAccessSub"];
                DataRow drSub;

                //读取传入数据
                DataTable drInParameter = InDataSet.Tables["InParameter"];

                //*结束初始化参数

                string strCommandText;

                //清除数据表
                string InitType = ReplaceSqlCommandText.RowReplace("{InitType}", drInParameter).Replace("'", "''");
                // InitType comes from the {InitType} token and is placed inside a quoted literal
                // as the procedure's only argument. Its single quotes are doubled first, so a'b is
                // sent as 'a''b'.
                strCommandText = "Exec Gy_Sp_ClearTable '" + InitType + "'";
                //生成指令集
                drSub = dtSub.NewRow();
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
                // OutDataSet must be assigned before leaving through the catch, since the
                // exception may come before Execute ran.
                AddExceptionTable t = new AddExceptionTable(OutDataSet, "", E.ToString());
                return false;
            }
        }
    }
}
