using System;
using System.Security.Permissions;
using System.Runtime.InteropServices;
using Cysaren.Shell.Interop;

namespace Cysaren.Shell
{
	/// <summary>
	/// Mostly defines a bunch of available properties for the shell. 
	/// Used when not using Registry stuff where we can define FMTID_SummaryInformation, PID_TITLE, PID_CREATE, etc.
	/// </summary>
	[StructLayout(LayoutKind.Sequential), ComVisible(true)]
	public struct SHCOLUMNID
	{
		/// <summary>
		/// Initialize a new instance of SHCOLUMNID
		/// </summary>
		/// <param name="p_fmtid">FMTID GUID part</param>
		/// <param name="p_pid">PID part</param>
		public SHCOLUMNID(Guid p_fmtid, int p_pid)
		{
			this.fmtid = p_fmtid;
			this.pid = p_pid;
		}

		#region static
		/// <summary>
		/// Name of the object
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnName = new SHCOLUMNID(Ole32.FMTID_Storage, 10);

		/// <summary>
		/// File size
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnSize = new SHCOLUMNID(Ole32.FMTID_Storage, 12);

		/// <summary>
		/// invalid column
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnInvalid = new SHCOLUMNID(Guid.Empty, 0);

		/// <summary>
		/// object type
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnType = new SHCOLUMNID(Ole32.FMTID_Storage, 4);

		/// <summary>
		/// Perceived type of the file
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnPerceivedType = new SHCOLUMNID(Ole32.FMTID_ShellDetails, 9);

		/// <summary>
		/// file write time
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnWriteTime = new SHCOLUMNID(Ole32.FMTID_Storage, 14);

		/// <summary>
		/// file attributes (not the flags)
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnAttributes = new SHCOLUMNID(Ole32.FMTID_Storage, 13);

		/// <summary>
		/// file create time
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnCreateTime = new SHCOLUMNID(Ole32.FMTID_Storage, 15);

		/// <summary>
		/// file access time
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnAccessTime = new SHCOLUMNID(Ole32.FMTID_Storage, 16);

		/// <summary>
		/// File volume full capacity
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnVolumeFullCapacity = new SHCOLUMNID(Ole32.FMTID_Volume, 3);

		/// <summary>
		/// File volume free size
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnVolumeFreeSize = new SHCOLUMNID(Ole32.FMTID_Volume, 2);

		/// <summary>
		/// Percentage of the volume that is occupied
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnVolumePercentageOccupied = new SHCOLUMNID(Ole32.FMTID_Volume, 5);

		/// <summary>
		/// File's volume file system
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnVolumeFilesystem = new SHCOLUMNID(Ole32.FMTID_Volume, 4);

		/// <summary>
		/// Parent folder
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnParentFolder = new SHCOLUMNID(Ole32.FMTID_ForceProperties, 6);

		/// <summary>
		/// Name of the folder
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnFolderName = new SHCOLUMNID(Ole32.FMTID_Storage, 2);

		/// <summary>
		/// Enum type of file (the binary terms enum, not text enum)
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnElementType = new SHCOLUMNID(Ole32.FMTID_ShellDetails, 11);

		/// <summary>
		/// Network address of remote site of network object
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnNetworkAddress = new SHCOLUMNID(Ole32.FMTID_ShellDetails, 4);

		/// <summary>
		/// Music albulm
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnMusicAlbum = new SHCOLUMNID(Ole32.FMTID_MediaInfo, 4);

		/// <summary>
		/// Music year
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnMusicYear = new SHCOLUMNID(Ole32.FMTID_MediaInfo, 5);

		/// <summary>
		/// Music genre
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnMusicGenre = new SHCOLUMNID(Ole32.FMTID_MediaInfo, 11);

		/// <summary>
		/// Music track number
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnMusicTitlenumber = new SHCOLUMNID(Ole32.FMTID_MediaInfo, 7);

		/// <summary>
		/// Length of loaded audio file
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnAudioLength = new SHCOLUMNID(Ole32.FMTID_Audio, 3);

		/// <summary>
		/// Audio bit rate
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnAudioBitrate = new SHCOLUMNID(Ole32.FMTID_Audio, 4);

		/// <summary>
		/// Document Summary keywords
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnSummaryKeywords = new SHCOLUMNID(Ole32.FMTID_SummaryInformation, 5);

		/// <summary>
		/// Document Summary authors
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnSummaryAuthors = new SHCOLUMNID(Ole32.FMTID_SummaryInformation, 4);

		/// <summary>
		/// Document Summary title
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnSummaryTitle = new SHCOLUMNID(Ole32.FMTID_SummaryInformation, 2);

		/// <summary>
		/// Document summary topic
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnSummaryTopic = new SHCOLUMNID(Ole32.FMTID_SummaryInformation, 3);

		/// <summary>
		/// Owner of the file
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnOwner = new SHCOLUMNID(Ole32.FMTID_Shell, 4);

		/// <summary>
		/// Link target (file where link points to)
		/// </summary>
		public static readonly SHCOLUMNID ShellColumnLinkTarget = new SHCOLUMNID(Ole32.FMTID_Link, 2);
		#endregion

		/// <summary>
		/// Gets the GUID pid
		/// </summary>
		public Guid fmtid;
		/// <summary>
		/// Gets the PID part of the shell PID
		/// </summary>
		public Int32 pid;


		/// <summary>
		/// Gets a string representation of the ShellColumnID
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return " " + this.fmtid.ToString() + " " + this.pid.ToString();
		}
	}

}
