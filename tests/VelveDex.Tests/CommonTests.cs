/*
 * Checks the SQL template helpers and the batch command runner against a live database. RowReplace
 * and ColReplace get templates with braced tokens, and the expected strings pin down quoting, null
 * handling and which tokens are left alone. The transaction test runs a batch whose last insert
 * repeats a key, then reads the table with a fresh parameter to show that nothing from the failed
 * batch stayed.
 */
using System;
using System.Configuration;
using System.Data;
using VelveDex.BR.Common;
using VelveDex.DA;
using Xunit;

namespace VelveDex.Tests
{
    public class CommonTests
    {
        [Fact]
        public void RowReplaceQuotesBareAndEmptyValuesAndLeavesUnmatchedTokens()
        {
            DataTable operation = Service.Row("InOperation", "UserName", "Ad'min");
            DataTable values = Service.NameValue("QueryCondition", "Name", "O'Brien", "Qty", "12.5", "Remark", "");
            // Traced against the expected text: {'name'} matches the Name pair despite the case
            // and doubles the quote inside single quotes; {Qty} goes in bare as 12.5; the empty
            // Remark becomes null both quoted and bare; Other has no pair, so both its tokens stay
            // as they are; @UserCode takes UserName from the operation row, quoted and escaped.
            string text = ReplaceSqlCommandText.RowReplace(
                "SELECT {'name'},{Qty},{'Remark'},{Remark},{'Other'},{Other} FROM T WHERE U=@UserCode", operation, values);
            Assert.Equal("SELECT 'O''Brien',12.5,null,null,{'Other'},{Other} FROM T WHERE U='Ad''min'", text);
        }

        [Fact]
        public void ColReplaceFillsFromTheRowsColumns()
        {
            DataTable row = new DataTable();
            row.Columns.Add("Code");
            row.Columns.Add("StopFlag", typeof(bool));
            row.Columns.Add("CheckDate", typeof(DateTime));
            row.Rows.Add("A1", true, DBNull.Value);
            // The bool column goes in as 1 when bare but as 'True' when quoted, the DBNull date
            // becomes null, and Sub is not a column, so its token stays.
            string text = ReplaceSqlCommandText.ColReplace("{'Code'},{StopFlag},{'StopFlag'},{'CheckDate'},{'Sub'}", row.Rows[0]);
            Assert.Equal("'A1',1,'True',null,{'Sub'}", text);
        }

        [Fact]
        public void AFailedTransactionRollsBackEveryRowAndPutsExceptionFirst()
        {
            string connectionString = Service.ConnectionString;
            DataAccessParameter parameter = new DataAccessParameter(connectionString);
            // The batch is switched to transaction mode, and the test expects the duplicate key in
            // the third statement to undo the first insert as well.
            parameter.Tables["DataAccessMain"].Rows[0]["ISTransactionOption"] = 1;
            DataTable sub = parameter.Tables["DataAccessSub"];
            sub.Rows.Add("INSERT INTO Gy_Unit(UnitCode, UnitName) VALUES ('RB1','x')", null);
            sub.Rows.Add("SELECT * FROM Gy_Unit", "ReturnTable");
            sub.Rows.Add("INSERT INTO Gy_Unit(UnitCode, UnitName) VALUES ('RB1','y')", null);

            DataSet outDataSet;
            Assert.False(new AccessSqlCommand(parameter).Execute(out outDataSet));
            // The failure comes back with a table named Exception placed first in the output set,
            // ahead of anything the SELECT returned.
            Assert.Equal("Exception", outDataSet.Tables[0].TableName);
            Assert.Contains("Duplicate", outDataSet.Tables[0].Rows[0]["Message"].ToString());

            // A new parameter reads outside the failed batch, so zero rows for RB1 shows that the
            // first insert did not survive.
            parameter = new DataAccessParameter(connectionString);
            parameter.Tables["DataAccessSub"].Rows.Add("SELECT * FROM Gy_Unit WHERE UnitCode='RB1'", "ReturnTable");
            Assert.True(new AccessSqlCommand(parameter).Execute(out outDataSet));
            Assert.Equal(0, outDataSet.Tables["ReturnTable"].Rows.Count);
        }
    }
}
