/*
 * Binds a managed program to the native VSGRAPH.dll drawing library and to a few coredll.dll
 * helpers. VsGraph.VsOpenDisplay is the one method with managed logic: it finds the native window
 * handle behind a Control by briefly taking mouse capture, then hands that handle, flags and frame
 * rate to the library's own VsOpenDisplay. Every other member is a direct import. Without an
 * EntryPoint, each one binds to the export with the same name as the method, and its behaviour and
 * return codes are defined entirely by the native library.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace vspainter
{
    /// <summary>
    /// Internal so that outside callers reach the display-opening entry point only through the
    /// Control-based wrapper in VsGraph.
    /// </summary>
    internal class VsGraphInt
    {
        /// <summary>
        /// Win32 LocalAlloc flags that are combined with bitwise OR. For example, LMEM_FIXED |
        /// LMEM_ZEROINIT = 0x0040 requests a fixed block filled with zeros.
        /// </summary>
        public const UInt32 LMEM_FIXED = 0x0000;
        public const UInt32 LMEM_MOVEABLE = 0x0002;
        public const UInt32 LMEM_ZEROINIT = 0x0040;

        [DllImport("VSGRAPH.dll")]
        public static extern void VsOpenDisplay(IntPtr hWnd, UInt32 dwFlags, UInt32 fps);

        [DllImport("coredll.dll")]
        public static extern IntPtr GetCapture();

        /// <summary>
        /// Returns IntPtr.Zero when the allocation fails. With LMEM_FIXED, the handle is the memory
        /// pointer itself.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr LocalAlloc(UInt32 uFlags, UInt32 uBytes);

        /// <summary>
        /// Returns IntPtr.Zero on success, or the handle it was given if freeing failed.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern IntPtr LocalFree(IntPtr hMem);
    }

    /// <summary>
    /// Public facade over VSGRAPH.dll. Pointers returned as IntPtr refer to native memory that the
    /// garbage collector neither tracks nor frees.
    /// </summary>
    public class VsGraph
    {
        /// <summary>
        /// Opens the native display on the window behind owner. A null owner, or a failure to read
        /// back the window handle, makes the call return silently without opening anything, so
        /// callers get no error signal.
        /// </summary>
        static public void VsOpenDisplay(Control owner, UInt32 dwFlags, UInt32 fps)
        {
            IntPtr hwnd = IntPtr.Zero;

            if (owner == null)
                return;

            // Setting Capture makes the owner's window the capture window, so GetCapture, read in
            // between, returns that window's handle.
            owner.Capture = true;
            hwnd = VsGraphInt.GetCapture();
            // Capture is released straight after reading the handle so the control does not go on
            // receiving all mouse input. The handle stays valid after release.
            owner.Capture = false;

            // A zero handle means capture was not obtained, for example when the control's window
            // does not exist yet. The native open is skipped rather than given an invalid handle.
            if (hwnd == IntPtr.Zero)
                return;

            VsGraphInt.VsOpenDisplay(hwnd, dwFlags, fps);
        }

        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr GetBytePointer(IntPtr data);
        [DllImport("VSGRAPH.dll")]
        public static extern int test(int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsDRAMbuffer();
        [DllImport("VSGRAPH.dll")]
        public static extern int GetResHeight();
        [DllImport("VSGRAPH.dll")]
        public static extern int GetResWidth();
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr GetFramePointer();
        [DllImport("VSGRAPH.dll")]
        public static extern void VsCloseDisplay();
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsBeginDraw();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsEndDraw();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsFillScreen(int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsScreenConstrastAdd(int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsScreenBrightnessRGB(int r, int g, int b);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsScreenDarknessRGB(int r, int g, int b);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsScreenBrightness(int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsScreenDarkness(int c);
        /// <summary>
        /// A bool return is marshaled from a 4-byte Win32 BOOL by default, so any nonzero native
        /// value reads as true.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern bool VsGetIsVga();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsOldDriver(bool flag);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsBufferToScreen();
        /// <summary>
        /// Milliseconds since the device started, wrapping to zero after about 49.7 days.
        /// Subtracting two uint readings still gives the right interval across a wrap: 5 −
        /// 4294967290 yields 11 in unchecked uint arithmetic.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern uint GetTickCount();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsBeginBufferToScreen();
        [DllImport("VSGRAPH.dll")]
        public static extern bool VsStatusFrame();
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr GetBuffer();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsBufferFlipX();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsBufferFlipY();
        /// <summary>
        /// Returns a pointer to native sprite data built from the given screen rectangle. That
        /// IntPtr is what the VsSprite* drawing calls below take as data.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsGetSprite(int x1, int y1, int x2, int y2);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetSpriteAlphaSwap(IntPtr Data, int x1, int y1, int x2, int y2);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsRectInverse(int X1, int Y1, int X2, int Y2);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsDrawLine(int X1, int Y1, int X2, int Y2, int Color);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsDrawRect(int X1, int Y1, int X2, int Y2, int Color);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetSpriteBuffer(IntPtr data);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSprite(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteMirrorY(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteLightning(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteDarkness(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteLightningTransparent(IntPtr data, int x, int y,int w);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfx(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfxFlipHalfY(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfxV(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfxVRGB(IntPtr data, int x, int y, int r, int g, int b);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfxVChannel(IntPtr data, int x, int y, int t);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteSfxVChannel2(IntPtr data, int x, int y, int t);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannel(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannelFlipHalfY(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannelColor(IntPtr data, int x, int y, int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannel2(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaLightning(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannelTransparent(IntPtr data, int x, int y, int t);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannelTransparentColor(IntPtr data, int x, int y, int t, int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaChannelTransparentColor2(IntPtr data, int x, int y, int t, int c);
        /// <summary>
        /// Both scale and rotate calls take separate source and destination pointers, so the
        /// destination memory must already exist and be sized for the result before the call.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteAlphaScale(IntPtr Sourcdata, IntPtr Destdata, int Sx, int Sy);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSpriteScale(IntPtr Sourcdata, IntPtr Destdata, int Sx, int Sy);
        [DllImport("VSGRAPH.dll")] 
        public static extern int VsSpriteDistorsion(int x1, int y1, int x2, int y2, int x3, int y3, int x4, int y4, IntPtr data);
        [DllImport("VSGRAPH.dll")] 
        public static extern int VsDrawLineSprite(int x1, int y1, int x2, int y2, IntPtr data, int l);
        [DllImport("VSGRAPH.dll")] 
        public static extern int VsSpriteScaleFast(IntPtr Sourcdata, int Factor);
        [DllImport("VSGRAPH.dll")] 
        public static extern int VsSpriteRotate(IntPtr Sourcdata, IntPtr Destdata, int A);
        /// <summary>
        /// File loaders and savers return IntPtr results from native code. A caller has no managed
        /// way to free what comes back and must release it through the library.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsSaveBmp320(String filename, int offset);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsSaveBmp452(String filename, int offset);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsLoadData(String filename, int offset, int SizeFile);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsLoadJpeg(String filename, int offset, int Dx, int Dy, int Rotation);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsSaveJpeg(String filename, IntPtr SpriteData, int Quality);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsLoadAlphaRLE(String filename, int offset, int SizeFile);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsLoadBmp8(String filename, int offset);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSaveData(String filename, IntPtr data, int size);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsLoadVsd(String filename);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetTabVsd(int index);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsDefineTable(bool T);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsCaptureBuffer(IntPtr data);
        /// <summary>
        /// VsAllocData and VsFreeData take and return raw IntPtr values with no managed wrapper, so
        /// each pointer's lifetime is entirely the caller's responsibility.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern int VsFreeData(IntPtr data);
        [DllImport("VSGRAPH.dll")]
        public static extern IntPtr VsAllocData(int Size);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsBmpToBuffer(IntPtr data);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsCaptureScreen(IntPtr data);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsRawToBuffer(IntPtr data);
        /// <summary>
        /// Both VsPutPixel overloads bind to the same export name, since no EntryPoint is given.
        /// The second one only pushes one extra argument, t.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern int VsPutPixel(int x, int y, int c);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsPutPixel(int x, int y, int c, int t);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetPixel(int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetPixelFromSprite(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetPixelFromSpriteRaw(IntPtr data, int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetPixelScreen(int x, int y);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetCpuId();
        [DllImport("VSGRAPH.dll")]
        public static extern int VsGetLcd();
        /// <summary>
        /// The bool argument is marshaled as a 4-byte Win32 BOOL, matching how VsOldDriver and
        /// VsDefineTable pass their flags.
        /// </summary>
        [DllImport("VSGRAPH.dll")]
        public static extern int VsSetFullVga(bool flag);
        [DllImport("VSGRAPH.dll")]
        public static extern int VsQvgaDrawLine(int x1, int y1, int x2, int y2, int c);
    }
}
