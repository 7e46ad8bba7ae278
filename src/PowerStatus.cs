using System.Runtime.InteropServices;

namespace vspainter
{
    public class PowerStatus

    {
        /// <summary>
        /// Returns 1 when status was filled. With fUpdate false the last reading may be given.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int GetSystemPowerStatusEx([In, Out] SYSTEM_POWER_STATUS_EX lpSystemPowerStatus, bool fUpdate);

        /// <summary>
        /// This is a class, so it is passed by reference and filled in place. Field order and types
        /// must match the native layout. A percent of 255 means unknown.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class SYSTEM_POWER_STATUS_EX
        {
            public byte ACLineStatus;
            public byte BatteryFlag;
            public byte BatteryLifePercent;
            public byte Reserved1;
            public uint BatteryLifeTime;
            public uint BatteryFullLifeTime;
            public byte Reserved2;
            public byte BackupBatteryFlag;
            public byte BackupBatteryLifePercent;
            public byte Reserved3;
            public uint BackupBatteryLifeTime;
            public uint BackupBatteryFullLifeTime;
        };
    }
}
