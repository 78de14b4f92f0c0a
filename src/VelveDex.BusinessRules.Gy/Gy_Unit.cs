/*
 * Runs lookups, inserts, updates and deletes against the Gy_Unit table, which has the columns
 * UnitCode and UnitName. All five methods follow the same path. Each reads the connection string
 * from the first row of the caller's InOperation table and wraps it in a DataAccessParameter. It
 * then adds one row holding an SQL template to that object's DataAccessSub table and hands it to
 * AccessSqlCommand.Execute, whose result and DataSet it returns. QueryOne and Delete fill the
 * template from the QueryCondition table through RowReplace, while Insert and Update fill it from
 * the first row of BaseSetDataTable through ColReplace. The class holds no fields, so calls share
 * no state and may come in any order.
 */
using System;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.BusinessRules;
using VelveDex.DA;

namespace VelveDex.BusinessRules.Gy
{
    public class Gy_Unit
    {
        public Gy_Unit()
        {
        }
        /// <summary>
        /// 根据条件获得一个计量单位
        /// </summary>
        public bool QueryOne(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                // A missing InOperation table, or one with no rows, throws here; the catch below
                // turns that into a false result.
                string connectionString = operationTable.Rows[0]["ConnectionString"].ToString();

                // The whole InOperation table goes along with the connection string. The
                // DataAccessSub table read next comes from taskSet, not from the caller's DataSet.
                DataAccessParameter taskSet = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable subSet = taskSet.Tables["DataAccessSub"];

                string commandText;
                DataRow subRow;
                //获得参数
                DataTable qcTable = InDataSet.Tables["QueryCondition"];
                //组织SQL语句
                commandText = "SELECT UnitCode, UnitName FROM Gy_Unit WHERE UnitCode={'UnitCode'}";

                //参数替换
                commandText = ReplaceSqlCommandText.RowReplace(commandText, operationTable, qcTable);

                //处理子表
                subRow = subSet.NewRow();
                subRow["CommandText"] = commandText;
                // Query results are requested under the name BaseSetDataTable. Insert, Update and
                // Delete set no such name.
                subRow["ReturnDataTableName"] = "BaseSetDataTable";
                subSet.Rows.Add(subRow);

                AccessSqlCommand access = new AccessSqlCommand(taskSet);
                // Execute's bool is passed back unchanged, and OutDataSet is whatever Execute
                // produced.
                if (access.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                // Any exception from the steps above lands here. A new DataSet is created so the
                // out parameter is still assigned. It is then handed to AddExceptionTable with an
                // empty string and the full exception text, and the method reports false.
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// 获得所有计量单位信息
        /// </summary>
        public bool QueryAll(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                string connectionString = operationTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter taskSet = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable subSet = taskSet.Tables["DataAccessSub"];

                string commandText;
                DataRow subRow;

                //组织SQL语句
                commandText = "SELECT UnitCode, UnitName FROM Gy_Unit ORDER BY UnitCode";

                //参数替换
                commandText = ReplaceSqlCommandText.RowReplace(commandText, operationTable, null);

                //处理子表
                subRow = subSet.NewRow();
                subRow["CommandText"] = commandText;
                subRow["ReturnDataTableName"] = "BaseSetDataTable";
                subSet.Rows.Add(subRow);

                AccessSqlCommand access = new AccessSqlCommand(taskSet);
                // The whole table is requested, ordered by UnitCode, with one DataAccessSub row as
                // in QueryOne.
                if (access.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// 增加一个计量单位
        /// </summary>
        public bool Insert(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                string connectionString = operationTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter taskSet = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable subSet = taskSet.Tables["DataAccessSub"];

                string commandText;
                DataRow subRow;
                //获得参数
                DataTable baSetTable = InDataSet.Tables["BaseSetDataTable"];
                //组织SQL语句
                commandText = "INSERT INTO Gy_Unit(UnitCode, UnitName) VALUES ({'UnitCode'}, {'UnitName'})";

                //参数替换
                commandText = ReplaceSqlCommandText.ColReplace(commandText, operationTable, baSetTable.Rows[0]);

                //处理子表
                subRow = subSet.NewRow();
                subRow["CommandText"] = commandText;
                // No ReturnDataTableName is set, so this command asks for no result table.
                subSet.Rows.Add(subRow);

                AccessSqlCommand access = new AccessSqlCommand(taskSet);
                if (access.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// 更新计量单位信息
        /// </summary>
        public bool Update(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                string connectionString = operationTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter taskSet = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable subSet = taskSet.Tables["DataAccessSub"];

                string commandText;
                DataRow subRow;
                //获得参数
                DataTable baSetTable = InDataSet.Tables["BaseSetDataTable"];
                //组织SQL语句
                commandText = "UPDATE Gy_Unit SET  UnitName = {'UnitName'} WHERE UnitCode = {'UnitCode'}";

                //参数替换
                commandText = ReplaceSqlCommandText.ColReplace(commandText, operationTable, baSetTable.Rows[0]);

                //处理子表
                subRow = subSet.NewRow();
                subRow["CommandText"] = commandText;
                subSet.Rows.Add(subRow);

                AccessSqlCommand access = new AccessSqlCommand(taskSet);
                if (access.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
        /// <summary>
        /// 删除计量单位
        /// </summary>
        public bool Delete(DataSet InDataSet, out DataSet OutDataSet)
        {
            try
            {
                DataTable operationTable = InDataSet.Tables["InOperation"];
                string connectionString = operationTable.Rows[0]["ConnectionString"].ToString();

                DataAccessParameter taskSet = new DataAccessParameter(connectionString, InDataSet.Tables["InOperation"]);
                DataTable subSet = taskSet.Tables["DataAccessSub"];

                string commandText;
                DataRow subRow;
                //获得参数
                DataTable qcTable = InDataSet.Tables["QueryCondition"];
                //组织SQL语句
                commandText = "DELETE FROM Gy_Unit WHERE (UnitCode = {'UnitCode'})";
                //参数替换
                commandText = ReplaceSqlCommandText.RowReplace(commandText, operationTable, qcTable);

                //处理子表
                subRow = subSet.NewRow();
                subRow["CommandText"] = commandText;
                subSet.Rows.Add(subRow);

                AccessSqlCommand access = new AccessSqlCommand(taskSet);
                // As with the other writes, success is whatever Execute reports, with no separate
                // check of affected rows.
                if (access.Execute(out OutDataSet))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception exp)
            {
                OutDataSet = new DataSet();
                AddExceptionTable add = new AddExceptionTable(OutDataSet, "", exp.ToString());
                return false;
            }
        }
    }
}
