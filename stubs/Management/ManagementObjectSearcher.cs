// Stand-in for WMI's System.Management, which Mono does not implement: the query
// "select * from Win32_LogicalDisk" answers one object per mounted drive that is ready,
// with Name (the drive's name, as DirectoryInfo.FullName gives it without "\") and FreeSpace in bytes.
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private string queryString;

        public ManagementObjectSearcher(string queryString)
        {
            this.queryString = queryString;
        }

        public ManagementObjectCollection Get()
        {
            if (!queryString.Trim().Equals("select * from Win32_LogicalDisk", StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException(queryString);
            ManagementObjectCollection disks = new ManagementObjectCollection();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (!drive.IsReady) continue;
                ManagementObject disk = new ManagementObject();
                disk["Name"] = drive.Name.Replace("\\", "");
                disk["FreeSpace"] = (ulong)drive.TotalFreeSpace;
                disks.Add(disk);
            }
            return disks;
        }
    }

    public class ManagementObjectCollection : List<ManagementObject>
    {
    }

    public class ManagementObject : Dictionary<string, object>
    {
    }
}
