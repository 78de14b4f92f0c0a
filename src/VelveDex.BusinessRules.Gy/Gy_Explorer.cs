/*
 * Lists logical drives, the direct subfolders of a path, or the files of a path into a DataSet for
 * a caller that passes its parameters as Name/Value rows in an "InParameter" table. Each public
 * method reads the optional "Attributes" flag (plus "GetType" and "Path" where used), filters
 * entries by FileAttributes, and fills a five-column table: Type, FullName, Name, Size, HasFiles.
 * HasFile fills the HasFiles column by looking one level down, and GetDriveFreeSpace asks WMI's
 * Win32_LogicalDisk for a drive's free space. On an exception or a bad path, a method returns
 * false with an OutDataSet handed to AddExceptionTable along with the message text.
 */
using System;
using System.IO;
using System.Data;
using System.Management;

using VelveDex.BR.Common;

namespace VelveDex.BusinessRules.Gy
{
	/// <summary>
	/// Holds no fields, so every call is independent and the same instance can be reused.
	/// </summary>
	public class Gy_Explorer
	{
		public Gy_Explorer()
		{
		}

		//获取磁盘信息：名称、类型、可用空间
		public bool GetDrivesInfo(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InputParameterTable = InDataSet.Tables["InParameter"];
				// Keying the caller's own table on "Name" is what lets Rows.Contains and Rows.Find
				// look parameters up by name; if two rows share a name, setting the key throws and
				// the outer catch returns false.
				if (InputParameterTable.PrimaryKey.Length == 0)
				{
					InputParameterTable.PrimaryKey = new DataColumn[]{InputParameterTable.Columns["Name"]};
				}

				string Attributes = string.Empty;
				if (InputParameterTable.Rows.Contains("Attributes"))
				{
					Attributes = InputParameterTable.Rows.Find("Attributes")["Value"].ToString().Trim();
				}
				// Only the exact text "1" turns on strict filtering; a missing row, "0", "true" or
				// any other value leaves it off.
				bool IsOnlyWriteAttributes = (Attributes=="1")?true:false;

				// Passed through to HasFile, where the value "Folder" makes it count only
				// subfolders and ignore files.
				string sGetType = string.Empty;
				if(InputParameterTable.Rows.Contains("GetType"))
				{
					sGetType = InputParameterTable.Rows.Find("GetType")["Value"].ToString().Trim();
				}

				// Columns are added without a type, so they hold strings and Size carries
				// preformatted text.
				DataTable DrivesInfoTable = new DataTable("DrivesInfo");
				DrivesInfoTable.Columns.Add("Type");
				DrivesInfoTable.Columns.Add("FullName");
				DrivesInfoTable.Columns.Add("Name");
				DrivesInfoTable.Columns.Add("Size");
				DrivesInfoTable.Columns.Add("HasFiles");

				try
				{
					// GetDriveFreeSpace is called inside this loop and does not catch its own
					// errors, so a WMI failure on any one drive discards the whole listing and
					// returns false.
					string[] AllDrives = Directory.GetLogicalDrives();

					foreach(string sDrive in AllDrives)
					{
						DirectoryInfo diDirInfo = new DirectoryInfo(sDrive);
						// A drive root that reports Exists as false, such as a removable drive
						// with no media, is skipped rather than listed.
						if (!diDirInfo.Exists)
						{
							continue;
						}
						// Strict mode drops a drive whose root has any of the eight listed
						// attributes, ReadOnly among them; otherwise only Offline and SparseFile
						// exclude it.
						if (IsOnlyWriteAttributes)
						{
							if ((diDirInfo.Attributes & FileAttributes.Compressed) != FileAttributes.Compressed
								&& (diDirInfo.Attributes & FileAttributes.Encrypted) != FileAttributes.Encrypted
								&& (diDirInfo.Attributes & FileAttributes.NotContentIndexed) != FileAttributes.NotContentIndexed
								&& (diDirInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (diDirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
								&& (diDirInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
								&& (diDirInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly
								&& (diDirInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
							{
								// Removing the backslash turns "C:\" into "C:", the form WMI uses
								// for a disk's Name, so the free-space lookup can match it.
								DrivesInfoTable.Rows.Add("Logical Driver",diDirInfo.FullName,diDirInfo.Name,GetDriveFreeSpace(diDirInfo.FullName.Replace("\\","")),HasFile(sDrive,sGetType,IsOnlyWriteAttributes)?1:0);
							}
						}
						else
						{
							if ((diDirInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (diDirInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile)
							{
								DrivesInfoTable.Rows.Add("Logical Driver",diDirInfo.FullName,diDirInfo.Name,GetDriveFreeSpace(diDirInfo.FullName.Replace("\\","")),HasFile(sDrive,sGetType,IsOnlyWriteAttributes)?1:0);
							}
						}
					}
				}
				catch(Exception ex)
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"",ex.ToString());

					return false;
				}

				OutDataSet = new DataSet();
				OutDataSet.Tables.Add(DrivesInfoTable);

				return true;
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());

				return false;
			}
		}

		//获取指定目录的所有一级子目录及对应信息：名称、类型
		public bool GetFoldersInfo(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InputParameterTable = InDataSet.Tables["InParameter"];
				if (InputParameterTable.PrimaryKey.Length == 0)
				{
					InputParameterTable.PrimaryKey = new DataColumn[]{InputParameterTable.Columns["Name"]};
				}

				string Attributes = string.Empty;
				if (InputParameterTable.Rows.Contains("Attributes"))
				{
					Attributes = InputParameterTable.Rows.Find("Attributes")["Value"].ToString().Trim();
				}
				bool IsOnlyWriteAttributes = (Attributes=="1")?true:false;

				string sGetType = string.Empty;
				if(InputParameterTable.Rows.Contains("GetType"))
				{
					sGetType = InputParameterTable.Rows.Find("GetType")["Value"].ToString().Trim();
				}

				string Path = string.Empty;
				if(InputParameterTable.Rows.Contains("Path"))
				{
					Path = InputParameterTable.Rows.Find("Path")["Value"].ToString().Trim();
				}

				// A missing or blank Path fails here, before any disk access.
				if (Path==string.Empty)
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"","文件目录不存在！");

					return false;
				}

				if (!Directory.Exists(Path))
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"","指定文件目录已不存在！");

					return false;
				}

				DataTable FoldersInfoTable = new DataTable("FoldersInfo");
				FoldersInfoTable.Columns.Add("Type");
				FoldersInfoTable.Columns.Add("FullName");
				FoldersInfoTable.Columns.Add("Name");
				FoldersInfoTable.Columns.Add("Size");
				FoldersInfoTable.Columns.Add("HasFiles");

				try
				{
					// Returns only direct children; nothing deeper is listed, and depth is only
					// probed through HasFile.
					string[] AllFolders = Directory.GetDirectories(Path);

					foreach(string sFolder in AllFolders)
					{
						DirectoryInfo diDirInfo = new DirectoryInfo(sFolder);

						// Unlike drives and files, this filter ignores the strict flag, so hidden,
						// system and the other listed folders are always left out, and Size stays
						// blank for folders.
						if ((diDirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
							&& (diDirInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
							&& (diDirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
							&& (diDirInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
							&& (diDirInfo.Attributes & FileAttributes.System) != FileAttributes.System
							&& (diDirInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
						{
							FoldersInfoTable.Rows.Add("Folder",diDirInfo.FullName,diDirInfo.Name,"",HasFile(sFolder,sGetType,IsOnlyWriteAttributes)?1:0);
						}
					}
				}
				catch(Exception ex)
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"",ex.ToString());

					return false;
				}

				OutDataSet = new DataSet();
				OutDataSet.Tables.Add(FoldersInfoTable);

				return true;
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());

				return false;
			}
		}

		//获取指定目录的子文件名称
		public bool GetFilesInfo(DataSet InDataSet, out DataSet OutDataSet)
		{
			try
			{
				DataTable InputParameterTable = InDataSet.Tables["InParameter"];
				if (InputParameterTable.PrimaryKey.Length == 0)
				{
					InputParameterTable.PrimaryKey = new DataColumn[]{InputParameterTable.Columns["Name"]};
				}

				string Attributes = string.Empty;
				if (InputParameterTable.Rows.Contains("Attributes"))
				{
					Attributes = InputParameterTable.Rows.Find("Attributes")["Value"].ToString().Trim();
				}
				bool IsOnlyWriteAttributes = (Attributes=="1")?true:false;

				string Path = string.Empty;
				if(InputParameterTable.Rows.Contains("Path"))
				{
					Path = InputParameterTable.Rows.Find("Path")["Value"].ToString().Trim();
				}

				if (Path==string.Empty)
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"","文件目录不存在！");

					return false;
				}

				if (!Directory.Exists(Path))
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"","指定文件目录已不存在！");

					return false;
				}

				DataTable FilesInfoTable = new DataTable("FilesInfo");
				FilesInfoTable.Columns.Add("Type");
				FilesInfoTable.Columns.Add("FullName");
				FilesInfoTable.Columns.Add("Name");
				FilesInfoTable.Columns.Add("Size");
				FilesInfoTable.Columns.Add("HasFiles");

				try
				{
					// Direct files only, with no search pattern, so every file in the folder is
					// tested against the filters.
					string[] AllFiles = Directory.GetFiles(Path);

					foreach(string sFile in AllFiles)
					{
						FileInfo fiFileInfo = new FileInfo(sFile);
						// The two branches differ only in ReadOnly: strict mode also drops
						// read-only files, while both always drop hidden, system, compressed,
						// encrypted and the rest.
						if (IsOnlyWriteAttributes)
						{
							if ((fiFileInfo.Attributes & FileAttributes.Compressed) != FileAttributes.Compressed
								&& (fiFileInfo.Attributes & FileAttributes.Encrypted) != FileAttributes.Encrypted
								&& (fiFileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
								&& (fiFileInfo.Attributes & FileAttributes.NotContentIndexed) != FileAttributes.NotContentIndexed
								&& (fiFileInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (fiFileInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly
								&& (fiFileInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
								&& (fiFileInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
								&& (fiFileInfo.Attributes & FileAttributes.System) != FileAttributes.System
								&& (fiFileInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
							{
								// Length/1024 is integer division done before the decimal
								// conversion, so the fraction is always .00: 1536 bytes gives 1
								// and "1.00K", 500 bytes gives "0.00K". HasFiles is always 0 for
								// files.
								FilesInfoTable.Rows.Add("File",fiFileInfo.FullName,fiFileInfo.Name,Convert.ToDecimal(fiFileInfo.Length/1024).ToString("###,##0.00")+"K",0);
							}
						}
						else
						{
							if ((fiFileInfo.Attributes & FileAttributes.Compressed) != FileAttributes.Compressed
								&& (fiFileInfo.Attributes & FileAttributes.Encrypted) != FileAttributes.Encrypted
								&& (fiFileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
								&& (fiFileInfo.Attributes & FileAttributes.NotContentIndexed) != FileAttributes.NotContentIndexed
								&& (fiFileInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (fiFileInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
								&& (fiFileInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
								&& (fiFileInfo.Attributes & FileAttributes.System) != FileAttributes.System
								&& (fiFileInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
							{
								FilesInfoTable.Rows.Add("File",fiFileInfo.FullName,fiFileInfo.Name,Convert.ToDecimal(fiFileInfo.Length/1024).ToString("###,##0.00")+"K",0);
							}
						}
					}
				}
				catch(Exception ex)
				{
					OutDataSet = new DataSet();
					new AddExceptionTable(OutDataSet,"",ex.ToString());

					return false;
				}

				OutDataSet = new DataSet();
				OutDataSet.Tables.Add(FilesInfoTable);

				return true;
			}
			catch(Exception ex)
			{
				OutDataSet = new DataSet();
				new AddExceptionTable(OutDataSet,"",ex.ToString());

				return false;
			}
		}

		/// <summary>
		/// Returns true as soon as sPath has one qualifying direct subfolder or, unless sGetType is
		/// "Folder", one qualifying direct file. Any exception, such as a denied directory listing,
		/// yields false, so an unreadable folder shows as empty instead of failing the caller.
		/// </summary>
		private bool HasFile(string sPath,string sGetType,bool IsOnlyWriteAttributes)
		{
			try
			{
				//首先检查一级目录
				string[] AllDirs = Directory.GetDirectories(sPath);
				foreach(string sDir in AllDirs)
				{
					DirectoryInfo diDirInfo = new DirectoryInfo(sDir);
					// In non-strict mode any subfolder counts, hidden or system ones included, so
					// the first one found returns true.
					if (IsOnlyWriteAttributes)
					{
						if ((diDirInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
							&& (diDirInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
							&& (diDirInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
							&& (diDirInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
							&& (diDirInfo.Attributes & FileAttributes.System) != FileAttributes.System
							&& (diDirInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
						{
							return true;
						}
					}
					else
					{
						return true;
					}
				}

				//如果不是 Folder，则必须接着检查一级文件
				if (sGetType != "Folder")
				{
					// Reached only when no subfolder qualified; with GetType "Folder" a folder
					// holding only files reports false.
					string[] AllFiles = Directory.GetFiles(sPath);
					foreach(string sFile in AllFiles)
					{
						FileInfo fiFileInfo = new FileInfo(sFile);
						// Uses the same file filters as GetFilesInfo, so HasFiles agrees with what
						// a later file listing of this folder would show.
						if (IsOnlyWriteAttributes)
						{
							if ((fiFileInfo.Attributes & FileAttributes.Compressed) != FileAttributes.Compressed
								&& (fiFileInfo.Attributes & FileAttributes.Encrypted) != FileAttributes.Encrypted
								&& (fiFileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
								&& (fiFileInfo.Attributes & FileAttributes.NotContentIndexed) != FileAttributes.NotContentIndexed
								&& (fiFileInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (fiFileInfo.Attributes & FileAttributes.ReadOnly) != FileAttributes.ReadOnly
								&& (fiFileInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
								&& (fiFileInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
								&& (fiFileInfo.Attributes & FileAttributes.System) != FileAttributes.System
								&& (fiFileInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
							{
								return true;
							}
						}
						else
						{
							if ((fiFileInfo.Attributes & FileAttributes.Compressed) != FileAttributes.Compressed
								&& (fiFileInfo.Attributes & FileAttributes.Encrypted) != FileAttributes.Encrypted
								&& (fiFileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden
								&& (fiFileInfo.Attributes & FileAttributes.NotContentIndexed) != FileAttributes.NotContentIndexed
								&& (fiFileInfo.Attributes & FileAttributes.Offline) != FileAttributes.Offline
								&& (fiFileInfo.Attributes & FileAttributes.ReparsePoint) != FileAttributes.ReparsePoint
								&& (fiFileInfo.Attributes & FileAttributes.SparseFile) != FileAttributes.SparseFile
								&& (fiFileInfo.Attributes & FileAttributes.System) != FileAttributes.System
								&& (fiFileInfo.Attributes & FileAttributes.Temporary) != FileAttributes.Temporary)
							{
								return true;
							}
						}
					}
				}
			}
			catch
			{
				return false;
			}

			// No entry qualified at either level.
			return false;
		}

		private string GetDriveFreeSpace(string sDriveName)
		{
			string sResult = string.Empty;

			// Enumerates every logical disk on each call, so GetDrivesInfo makes one full WMI
			// query per drive it lists.
			ManagementObjectSearcher mosMgtObjSearcher = new ManagementObjectSearcher("select * from Win32_LogicalDisk");
			foreach(ManagementObject moMgtObj in mosMgtObjSearcher.Get())
			{
				// Matches names like "C:" exactly; if no disk matches, the empty string set above
				// is returned and the Size column is blank.
				if(moMgtObj["Name"].ToString().Trim() == sDriveName)
				{
					// Free bytes are divided by 1024 three times in decimal, giving gigabytes with
					// two decimals: 1610612736 gives 1.5 and "1.50G", and 107374182400 gives
					// "100.00G". The format adds group separators, so 1234.5 becomes "1,234.50G"
					// under the current culture.
					sResult = Convert.ToDecimal(Convert.ToDecimal(moMgtObj["FreeSpace"])/(decimal)1024/(decimal)1024/(decimal)1024).ToString("###,##0.00")+"G";
				}
			}

			return sResult;
		}

	}

}
