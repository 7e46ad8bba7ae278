using System;
using System.Runtime.InteropServices;

namespace vspainter
{
    /// <summary>
    /// A named mutex that other processes see, over coredll CreateMutex. createdNew comes back
    /// false when another process already holds the name. The handle is kept for the life of the
    /// process.
    /// </summary>
    public class MutexEx
    {
        private const int ERROR_ALREADY_EXISTS = 183;

        [DllImport("coredll.dll", SetLastError = true)]
        private static extern IntPtr CreateMutex(IntPtr lpMutexAttributes, bool bInitialOwner, string lpName);

        private IntPtr handle;

        public MutexEx(bool initiallyOwned, string name, ref bool createdNew)
        {
            handle = CreateMutex(IntPtr.Zero, initiallyOwned, name);
            createdNew = Marshal.GetLastWin32Error() != ERROR_ALREADY_EXISTS;
        }
    }
}
