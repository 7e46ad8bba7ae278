/*
 * Wraps the coredll.dll calls that report physical, page-file and virtual memory usage, and the
 * split of memory between storage and program pages. Callers create a MEMORYSTATUS, which sets its
 * own size field, then pass it to GlobalMemoryStatus to be filled.
 */
using System.Runtime.InteropServices;

namespace vspainter
{
    public class MemoryStatus

    {
        [DllImport("CoreDll.dll")]
        public static extern void GlobalMemoryStatus(MEMORYSTATUS lpBuffer);

        [DllImport("CoreDll.dll")]
        public static extern int GetSystemMemoryDivision(ref uint lpdwStorePages, ref uint lpdwRamPages, ref uint lpdwPageSize);

        [StructLayout(LayoutKind.Sequential)]
        public class MEMORYSTATUS
        {
            public uint dwLength;
            public uint dwMemoryLoad;
            public uint dwTotalPhys;
            public uint dwAvailPhys;
            public uint dwTotalPageFile;
            public uint dwAvailPageFile;
            public uint dwTotalVirtual;
            public uint dwAvailVirtual;

            public MEMORYSTATUS()
            {
                // Eight uint fields make this 32 bytes. The native call reads dwLength to check
                // which structure version it was given, so the constructor must set it before the
                // object is passed.
                dwLength = (uint)Marshal.SizeOf(this);
            }
        };
    }
}
