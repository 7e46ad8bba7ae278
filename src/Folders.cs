/*
 * Declares coredll.dll entry points for looking up shell special-folder paths and free disk space,
 * along with the buffer size and folder-identifier constants that the folder lookup takes. The
 * class holds no state, and all lookups go straight to the native library.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;

namespace vspainter
{
	public class Folders
	{
		/// <summary>
		/// Capacity, in characters, of the StringBuilder passed as lpszPath. The shell call writes
		/// a full path into it, so a smaller buffer risks truncation or an overrun.
		/// </summary>
		private const int MAX_PATH = 260;
		/// <summary>
		/// Shell CSIDL folder identifiers, passed as nFolder to select which special folder's path
		/// is returned.
		/// </summary>
		private const int CSIDL_BITBUCKET         = (10);
		private const int CSIDL_CONTROLS          = (3);
		private const int CSIDL_DESKTOP           = (0);
		private const int CSIDL_DESKTOPDIRECTORY  = (16);
		private const int CSIDL_DRIVES            = (17);
		private const int CSIDL_FAVORITES         = (22);
		private const int CSIDL_FONTS             = (20);
		private const int CSIDL_NETHOOD           = (19);
		private const int CSIDL_NETWORK           = (18);
		private const int CSIDL_PERSONAL          = (5);
		private const int CSIDL_PRINTERS          = (4);
		private const int CSIDL_PROGRAMS          = (2);
		private const int CSIDL_RECENT            = (8);
		private const int CSIDL_SENDTO            = (9);
		private const int CSIDL_STARTMENU         = (11);
		private const int CSIDL_STARTUP           = (7);
		private const int CSIDL_TEMPLATES         = (21);		
		private const int CSIDL_FAVORITES_GRYPHON = (6);
		
		/// <summary>
		/// Returns nonzero on success. fCreate nonzero asks the shell to create the folder if it is
		/// missing.
		/// </summary>
		[DllImport("Coredll.dll", EntryPoint="SHGetSpecialFolderPath")]
		static extern int SHGetSpecialFolderPath( IntPtr hwndOwner,StringBuilder lpszPath,int nFolder,int fCreate);
	
		/// <summary>
		/// All three byte counts come back through ref ulong arguments. A false return means the
		/// query failed and the counts should not be trusted.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint="GetDiskFreeSpaceEx")]
		public static extern bool GetDiskFreeSpaceEx( string directory,ref ulong lpFreeBytesAvailableToCaller,ref ulong lpTotalNumberOfBytes,ref ulong lpTotalNumberOfFreeBytes);
	}
}
