using System;
using System.Runtime.InteropServices;

namespace vspainter
{
    /// <summary>
    /// Reads the device buttons once a frame. KeyPressed is down now, KeyJustPressed is down now
    /// and up the frame before. Keys are virtual-key codes 0..255.
    /// </summary>
    public class VsInput
    {
        [DllImport("coredll.dll")]
        private static extern short GetAsyncKeyState(int vKey);

        [DllImport("coredll.dll")]
        private static extern bool AllKeys(bool bAllKeys);

        private bool[] now = new bool[256];
        private bool[] before = new bool[256];

        public void RegisterAllHardwareKeys()
        {
            AllKeys(true);
        }

        public void Update()
        {
            bool[] t = before;
            before = now;
            now = t;
            for (int k = 0; k < 256; k++)
                now[k] = (GetAsyncKeyState(k) & 0x8000) != 0;
        }

        public bool KeyPressed(int key)
        {
            return now[key];
        }

        public bool KeyJustPressed(int key)
        {
            return now[key] && !before[key];
        }
    }
}
