/*
 * Wraps the Windows Mobile Phone.dll functions for placing a call and reading the call log.
 * MakeCall copies its strings into LocalAlloc memory through Utilities.StringToHLocalUni, passes
 * the structure to PhoneMakeCall and frees the strings in a finally block. GetCallLog opens the
 * log, seeks to its end to learn how many records to read, fills one CALLLOGENTRY per record and
 * closes the handle even when a step throws. Both marshalled classes use sequential layout so that
 * their field order matches the native structures, and each frees its string pointers with
 * LocalFree in Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;

namespace vspainter
{
	public class Phone
	{
		/// <summary>
		/// The private constructor means only the static members are used.
		/// </summary>
		private Phone(){}
    
		[DllImport("Phone.dll")]
		private static extern int PhoneMakeCall(PHONEMAKECALLINFO ppmci);

		////////////////////////////////////////////////////////////

		[StructLayout(LayoutKind.Sequential)]
		private class PHONEMAKECALLINFO: IDisposable
		{
			private const uint PMCF_DEFAULT = 0x00000001;
			private const uint PMCF_PROMPTBEFORECALLING = 0x00000002;

			/// <summary>
			/// cbSize carries the marshalled size of this class, as Win32 structures that begin
			/// with a size field expect.
			/// </summary>
			private uint cbSize = (uint) Marshal.SizeOf(typeof(PHONEMAKECALLINFO));
			public uint dwFlags = PMCF_DEFAULT;
			private IntPtr pszDestAddress = IntPtr.Zero;
			private IntPtr pszAppName = IntPtr.Zero;
			private IntPtr pszCalledParty = IntPtr.Zero;
			private IntPtr pszComment = IntPtr.Zero;

			/// <summary>
			/// The constructors set only pszDestAddress and pszCalledParty, and Dispose frees
			/// exactly those two pointers.
			/// </summary>
			public PHONEMAKECALLINFO(string phoneNumber)
			{
				pszDestAddress  = Utilities.StringToHLocalUni(phoneNumber);
			}

			public PHONEMAKECALLINFO(string phoneNumber, string calledParty)
			{
				pszDestAddress   = Utilities.StringToHLocalUni(phoneNumber);
				pszCalledParty   = Utilities.StringToHLocalUni(calledParty);
			}

			public PHONEMAKECALLINFO(string phoneNumber, string calledParty, bool prompt)
			{
				pszDestAddress = Utilities.StringToHLocalUni(phoneNumber);
				pszCalledParty = Utilities.StringToHLocalUni(calledParty);
				// prompt replaces the default flag rather than being added to it.
				if (prompt) dwFlags = PMCF_PROMPTBEFORECALLING;
			}

			public void Dispose()
			{
				if (pszDestAddress != IntPtr.Zero) VsGraphInt.LocalFree(pszDestAddress);
				if (pszCalledParty != IntPtr.Zero) VsGraphInt.LocalFree(pszCalledParty);
			}
		}

		/// <summary>
		/// Returns true only when PhoneMakeCall returns 0. The finally block frees the unmanaged
		/// strings whether the call returns or throws.
		/// </summary>
		public static bool MakeCall(string phoneNumber, string calledParty, bool prompt)
		{
			PHONEMAKECALLINFO phoneMakeCallInfo = null;
			try
			{
				phoneMakeCallInfo = new PHONEMAKECALLINFO(phoneNumber, calledParty, prompt);
				return 0 == PhoneMakeCall(phoneMakeCallInfo);
			}
			finally
			{
				if (phoneMakeCallInfo != null) phoneMakeCallInfo.Dispose();
			}
		}
    
		public static bool MakeCall(string phoneNumber, string calledParty)
		{
			return MakeCall(phoneNumber, calledParty, false);
		}

		public static bool MakeCall(string phoneNumber)
		{
			return MakeCall(phoneNumber, "", false);
		}

		////////////////////////////////////////////////////////////

		[DllImport("Phone.dll")]
		private static extern void PhoneOpenCallLog(out IntPtr ph);

		[DllImport("Phone.dll")]
		private static extern void PhoneCloseCallLog(IntPtr h);

		[DllImport("Phone.dll")]
		private static extern void PhoneGetCallLogEntry(IntPtr h, CALLLOGENTRY pentry);

		private enum CALLLOGSEEK  {BEGINNING = 0x02, END = 0x04}
		
		[DllImport("Phone.dll")]
		private static extern void PhoneSeekCallLog(IntPtr hdb, CALLLOGSEEK seek, uint iRecord, ref uint piRecord);

		////////////////////////////////////////////////////////////

		[StructLayout(LayoutKind.Sequential)]
		public class CALLLOGENTRY : IDisposable
		{
			/// <summary>
			/// CallType and CallerIDType are cast from IOM and CALLERIDTYPE by value. Their members
			/// must therefore stay in the order Missed, Incoming, Outgoing and Unavailable,
			/// Blocked, Available.
			/// </summary>
			public enum IOM          {MISSED = 0, INCOMING = 1, OUTGOING = 2}
			public enum Flags : byte {Outgoing = 0x01, Connected = 0x02, Ended = 0x04, Roam = 0x08}
			public enum CALLERIDTYPE {UNAVAILABLE = 0, BLOCKED = 1, AVAILABLE = 2}
			public enum CallType     {Missed, Incoming, Outgoing}
			public enum CallerIDType {Unavailable, Blocked, Available}

			public uint cbSize = (uint)Marshal.SizeOf(typeof(CALLLOGENTRY));
			/// <summary>
			/// The start and end times are 64-bit FILETIME values. DateTime.FromFileTime converts
			/// them to local time.
			/// </summary>
			public long  ftStartTime = 0;
			public long  ftEndTime   = 0;
			public IOM   iom         = IOM.MISSED;
			public Flags flags       = 0;
			public CALLERIDTYPE cidt = CALLERIDTYPE.UNAVAILABLE;
			/// <summary>
			/// PhoneGetCallLogEntry fills these pointers, and the properties below read them as
			/// UTF-16 text.
			/// </summary>
			public IntPtr pszNumber   = IntPtr.Zero;
			public IntPtr pszName     = IntPtr.Zero;
			public IntPtr pszNameType = IntPtr.Zero;
			public IntPtr pszNote     = IntPtr.Zero;
 
			public DateTime StartTime   {get {return DateTime.FromFileTime(ftStartTime);}}
			public DateTime EndTime     {get {return DateTime.FromFileTime(ftEndTime);}}
			public CallType CallTyp     {get {return (CallType)iom;}}
			/// <summary>
			/// Each flag property tests one bit. For example, flags 0x03 reads as Outgoing and
			/// Connected.
			/// </summary>
			public bool     Outgoing    {get {return ((Flags.Outgoing &flags) == Flags.Outgoing);}}
			public bool     Connected   {get {return ((Flags.Connected&flags) == Flags.Connected);}}
			public bool     Ended       {get {return ((Flags.Ended    &flags) == Flags.Ended);}}
			public bool     Roam        {get {return ((Flags.Roam     &flags) == Flags.Roam);}}
			public CallerIDType CallerIDTyp {get {return (CallerIDType) cidt;}}
			public string Number      {get {return Marshal.PtrToStringUni(pszNumber);}}
			public string Name        {get {return Marshal.PtrToStringUni(pszName);}}
			public string NameType    {get {return Marshal.PtrToStringUni(pszNameType);}}
			public string NoteFile    {get {return Marshal.PtrToStringUni(pszNote);}}

			public void Dispose()
			{
				if (pszNumber   != IntPtr.Zero) VsGraphInt.LocalFree(pszNumber);
				if (pszName     != IntPtr.Zero) VsGraphInt.LocalFree(pszName);
				if (pszNameType != IntPtr.Zero) VsGraphInt.LocalFree(pszNameType);
				if (pszNote     != IntPtr.Zero) VsGraphInt.LocalFree(pszNote);
			}
		}

		/// <summary>
		/// Returns null when the log cannot be opened.
		/// </summary>
		public static CALLLOGENTRY[] GetCallLog()
		{
			IntPtr h = IntPtr.Zero; 
			try
			{
				uint iRecord = 0, piRecord = 0;
				CALLLOGENTRY[] callLogEntries = null;
				PhoneOpenCallLog(out h);
				if (h == IntPtr.Zero) return null;
				// The value written to iRecord is treated as the index of the last record. The
				// array therefore gets iRecord+1 entries, and the loop runs from 0 through iRecord
				// inclusive.
				PhoneSeekCallLog(h, CALLLOGSEEK.END, 0, ref iRecord);
				callLogEntries = new CALLLOGENTRY[iRecord+1];
				for(uint i = 0; i <= iRecord; i++)
				{
					callLogEntries[i] = new CALLLOGENTRY();
					// Each record is reached by seeking from the beginning to index i, then read
					// into a fresh entry.
					PhoneSeekCallLog(h, CALLLOGSEEK.BEGINNING, i, ref piRecord);
					PhoneGetCallLogEntry(h, callLogEntries[i]);
				}
				return callLogEntries;
			}
			finally
			{
				if (h != IntPtr.Zero) PhoneCloseCallLog(h);
			}
		}
	}

	////////////////////////////////////////////////////////
}

///////////////////////

namespace vspainter
{

	/// <summary>
	/// Utilities 
	/// Utility class
	/// </summary>
	public class Utilities 
	{
		/// <summary>
		/// Copies s into a fixed LocalAlloc block as a null-terminated UTF-16 string and returns
		/// the pointer, which the caller frees with LocalFree. A null s returns IntPtr.Zero.
		/// </summary>
		public static IntPtr StringToHLocalUni(string s)
		{
			if(s == null) return IntPtr.Zero;
			int Size = s.Length;
			// The size is two bytes per char plus two for the terminator. For example, "555" needs
			// 8 bytes, with the terminator at byte offset 6.
			uint localAllocSize = (uint)(2 * (1 + Size));
			IntPtr hLocal = VsGraphInt.LocalAlloc(VsGraphInt.LMEM_FIXED, localAllocSize);
			// A failed allocation throws OutOfMemoryException instead of returning a zero pointer.
			if (hLocal == IntPtr.Zero) throw new OutOfMemoryException();
			Marshal.Copy(s.ToCharArray(), 0, hLocal, s.Length);   // wstrcpy
			Marshal.WriteInt16(hLocal, 2 * Size, 0);
			return hLocal;
		}
	}

}
