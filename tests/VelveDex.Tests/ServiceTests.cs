/*
 * Takes a unit through insert, list, update, single query and delete over the service, then checks
 * that an unknown operation code answers false with a message naming it.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace VelveDex.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void MaintainUnits()
        {
            Service.Run("Gy_Unit_Insert", Service.Row("BaseSetDataTable", "UnitCode", "T01", "UnitName", "箱"));
            DataTable all = Service.Run("Gy_Unit_QueryAll").Tables["BaseSetDataTable"];
            Assert.Contains(all.Rows.Cast<DataRow>(), r => r["UnitCode"].ToString() == "T01" && r["UnitName"].ToString() == "箱");

            // The apostrophe in the new name checks that a value holding a quote is stored and
            // read back unchanged.
            Service.Run("Gy_Unit_Update", Service.Row("BaseSetDataTable", "UnitCode", "T01", "UnitName", "O'Box"),
                Service.NameValue("QueryCondition", "UnitCode", "T01"));
            DataTable one = Service.Run("Gy_Unit_QueryOne", Service.NameValue("QueryCondition", "UnitCode", "T01")).Tables["BaseSetDataTable"];
            Assert.Equal("O'Box", one.Rows[0]["UnitName"]);

            Service.Run("Gy_Unit_Delete", Service.NameValue("QueryCondition", "UnitCode", "T01"));
            one = Service.Run("Gy_Unit_QueryOne", Service.NameValue("QueryCondition", "UnitCode", "T01")).Tables["BaseSetDataTable"];
            // After the delete, QueryOne answers with an empty table rather than failing.
            Assert.Equal(0, one.Rows.Count);
        }

        [Fact]
        public void UnknownOperationAnswersFalseWithAMessage()
        {
            DataSet outDataSet;
            // Call is used here because Run would assert success.
            Assert.False(Service.Call("Gy_Nothing_QueryAll", out outDataSet));
            Assert.Contains("Gy_Nothing_QueryAll", Service.Message(outDataSet));
        }
    }
}
