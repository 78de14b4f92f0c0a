/*
 * Drives the account-set operations and the server's file browser through Service.Run and
 * Service.Call, then checks the results directly in MySQL. Backup writes a .bak into a fresh temp
 * folder, restore loads that file as a second account set, and delete removes that set along with
 * its schema. The refusal test expects the messages for deleting the running set, naming a running
 * set that is missing, and backup or restore paths that do not exist. Temp folders get a GUID
 * suffix so that two runs do not share one, and the tests delete their folders at the end.
 */
using System.Data;
using System.IO;
using System.Linq;
using MySqlConnector;
using Xunit;

namespace VelveDex.Tests
{
    /// <summary>
    /// Account sets (Gy_DataManage) and the server's file browser (Gy_Explorer)
    /// </summary>
    public class DataManageTests
    {
        private static DataTable InParameter(params string[] nameValues)
        {
            // Every call carries this machine's host name as DataServerName. The extra arguments
            // are added as further name/value rows, so they must come in pairs, because an odd
            // count reads past the end of the array.
            DataTable table = Service.NameValue("InParameter", "DataServerName", System.Net.Dns.GetHostName());
            for (int i = 0; i < nameValues.Length; i += 2) table.Rows.Add(nameValues[i], nameValues[i + 1]);
            return table;
        }

        private static DataTable AccountInfo(string number, string dataBasesName)
        {
            // The backup file name is the database name plus .bak, which is the file the backup
            // test then looks for in its folder.
            return Service.Row("AccountInfo", "Number", number, "DataBasesName", dataBasesName, "BackupDataBaseName", dataBasesName + ".bak");
        }

        private static object Scalar(string database, string sql)
        {
            // Keeps the configured server and credentials but points the connection at the given
            // database.
            MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder(Service.ConnectionString);
            builder.Database = database;
            using (MySqlConnection connection = new MySqlConnection(builder.ConnectionString))
            {
                connection.Open();
                // ExecuteScalar returns the first column of the first row, or null when no row
                // comes back, and the schema check after the delete relies on that null.
                return new MySqlCommand(sql, connection).ExecuteScalar();
            }
        }

        private static string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "VelveDexBackup" + System.Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void BackupRestoreAndDeleteAnAccountSet()
        {
            string folder = NewFolder();
            Service.Run("Gy_Unit_Insert", Service.Row("BaseSetDataTable", "UnitCode", "DM1", "UnitName", "箱"));
            // The backup is taken before the unit name is changed, so the restored copy still
            // holds the old name and can be told apart from the live set.
            Service.Run("Gy_DataManage_BackupAccountInfo", InParameter("Path", folder), AccountInfo("001", "VelveDex001"));
            Assert.True(File.Exists(Path.Combine(folder, "VelveDex001.bak")));
            Service.Run("Gy_Unit_Update", Service.Row("BaseSetDataTable", "UnitCode", "DM1", "UnitName", "盒"), Service.NameValue("QueryCondition", "UnitCode", "DM1"));

            // The backup is restored as a new set numbered 098 with its own database, and set 001
            // is left as it was.
            Service.Run("Gy_DataManage_RestoreAccountInfo", InParameter("Path", Path.Combine(folder, "VelveDex001.bak")),
                Service.NameValue("RestoreInfo", "Number", "098", "CountingRoomName", "恢复的账套", "DataBasesName", "VelveDex098"));
            Assert.Equal("箱", Scalar("VelveDex098", "SELECT UnitName FROM Gy_Unit WHERE UnitCode = 'DM1'"));
            Assert.Equal("盒", Scalar("VelveDex001", "SELECT UnitName FROM Gy_Unit WHERE UnitCode = 'DM1'"));

            DataTable accounts = Service.Run("Gy_DataManage_GetAccountInfo", InParameter()).Tables["AccountInfo"];
            // Set 001 should now list this folder as its default backup folder, and the restored
            // set 098 should list its own database name.
            Assert.Contains(accounts.Rows.Cast<DataRow>(), r => r["Number"].ToString() == "001" && r["DefaultBackupFolder"].ToString() == folder);
            Assert.Contains(accounts.Rows.Cast<DataRow>(), r => r["Number"].ToString() == "098" && r["DataBasesName"].ToString() == "VelveDex098");

            // InParameter names the running set, 001, and AccountInfo names the set to delete,
            // 098.
            Service.Run("Gy_DataManage_DeleteAccountInfo", InParameter("Number", "001", "DataBasesName", "VelveDex001"), AccountInfo("098", "VelveDex098"));
            accounts = Service.Run("Gy_DataManage_GetAccountInfo", InParameter()).Tables["AccountInfo"];
            Assert.DoesNotContain(accounts.Rows.Cast<DataRow>(), r => r["Number"].ToString() == "098");
            // A null scalar means no schema by that name remains after the delete.
            Assert.Null(Scalar("", "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA WHERE SCHEMA_NAME = 'velvedex098'"));

            Service.Run("Gy_Unit_Delete", Service.NameValue("QueryCondition", "UnitCode", "DM1"));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void AccountSetRefusals()
        {
            DataSet outDataSet;
            // 当前运行的帐套不删除
            Service.Run("Gy_DataManage_DeleteAccountInfo", InParameter("Number", "001", "DataBasesName", "VelveDex001"), AccountInfo("001", "VelveDex001"));
            // The system table still holds 001 and its database still answers a query, so nothing
            // was removed.
            Assert.Equal(1L, System.Convert.ToInt64(Scalar("VelveDexSystem", "SELECT COUNT(*) FROM System_DataBasesInfo WHERE Number = '001'")));
            Assert.NotNull(Scalar("VelveDex001", "SELECT COUNT(*) FROM Gy_Unit"));

            // When the running set named in InParameter (999) does not exist, the delete is
            // refused before set 001 is touched.
            Assert.False(Service.Call("Gy_DataManage_DeleteAccountInfo", out outDataSet, InParameter("Number", "999", "DataBasesName", "VelveDex999"), AccountInfo("001", "VelveDex001")));
            Assert.Contains("当前运行帐套已不存在,不可删除其它帐套！", Service.Message(outDataSet));

            // A backup folder that does not exist on the server is refused with a message rather
            // than created.
            Assert.False(Service.Call("Gy_DataManage_BackupAccountInfo", out outDataSet, InParameter("Path", "/VelveDexNoSuchFolder"), AccountInfo("001", "VelveDex001")));
            Assert.Equal("指定备份的目录不存在！", Service.Message(outDataSet));
            Assert.False(Service.Call("Gy_DataManage_RestoreAccountInfo", out outDataSet, InParameter("Path", "/VelveDexNoSuchFolder/VelveDex001.bak"),
                Service.NameValue("RestoreInfo", "Number", "098", "CountingRoomName", "恢复的账套", "DataBasesName", "VelveDex098")));
            Assert.Equal("指定的恢复文件已不存在！", Service.Message(outDataSet));
        }

        [Fact]
        public void ExplorerListsDrivesFoldersAndFiles()
        {
            string folder = NewFolder();
            Directory.CreateDirectory(Path.Combine(folder, "Sub"));
            File.WriteAllText(Path.Combine(folder, "A.bak"), "A");
            File.WriteAllText(Path.Combine(folder, "B.bak"), "B");

            DataTable drives = Service.Run("Gy_Explorer_GetDrivesInfo", Service.NameValue("InParameter", "GetType", "Folder")).Tables["DrivesInfo"];
            // At least one drive should report a size ending in G together with HasFiles 1.
            Assert.Contains(drives.Rows.Cast<DataRow>(), r => r["Size"].ToString().EndsWith("G") && r["HasFiles"].ToString() == "1");
            DataTable folders = Service.Run("Gy_Explorer_GetFoldersInfo", Service.NameValue("InParameter", "Path", folder)).Tables["FoldersInfo"];
            // Only the one subfolder is listed, and the .bak files appear in the files call
            // instead.
            Assert.Equal(new[] { "Sub" }, folders.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));
            DataTable files = Service.Run("Gy_Explorer_GetFilesInfo", Service.NameValue("InParameter", "Path", folder)).Tables["FilesInfo"];
            // Names are sorted before the comparison, so the test does not depend on the order of
            // the listing.
            Assert.Equal(new[] { "A.bak", "B.bak" }, files.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()).OrderBy(n => n));

            Directory.Delete(folder, true);
        }
    }
}
