using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace BatteryLink
{
    /// <summary>
    /// Win32 calls the splash uses to draw itself as a layered window. They exist only on
    /// Windows; elsewhere the calls throw and the splash shows its plain background.
    /// </summary>
    public static class API
    {
        public const int WS_EX_LAYERED = 0x80000;
        public const int ULW_ALPHA = 0x02;
        public const byte AC_SRC_OVER = 0x00;
        public const byte AC_SRC_ALPHA = 0x01;

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct BLENDFUNCTION
        {
            public byte BlendOp;
            public byte BlendFlags;
            public byte SourceConstantAlpha;
            public byte AlphaFormat;
        }

        [DllImport("user32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool UpdateLayeredWindow(IntPtr hwnd, IntPtr hdcDst, ref Point pptDst, ref Size psize, IntPtr hdcSrc, ref Point pprSrc, int crKey, ref BLENDFUNCTION pblend, int dwFlags);

        /// <summary>
        /// GetDC and CreateCompatibleDC are called before the splash's own error handling, so
        /// where the Win32 libraries are missing they give Win32's failure value, IntPtr.Zero.
        /// </summary>
        public static IntPtr GetDC(IntPtr hWnd)
        {
            return ZeroWhereMissing(() => NativeGetDC(hWnd));
        }

        public static IntPtr CreateCompatibleDC(IntPtr hDC)
        {
            return ZeroWhereMissing(() => NativeCreateCompatibleDC(hDC));
        }

        private static IntPtr ZeroWhereMissing(Func<IntPtr> call)
        {
            try
            {
                return call();
            }
            catch (DllNotFoundException)
            {
                return IntPtr.Zero;
            }
            catch (EntryPointNotFoundException)
            {
                return IntPtr.Zero;
            }
        }

        [DllImport("user32.dll", EntryPoint = "GetDC", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr NativeGetDC(IntPtr hWnd);

        [DllImport("user32.dll", ExactSpelling = true)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("gdi32.dll", EntryPoint = "CreateCompatibleDC", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr NativeCreateCompatibleDC(IntPtr hDC);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", ExactSpelling = true)]
        public static extern IntPtr SelectObject(IntPtr hDC, IntPtr hObject);

        [DllImport("gdi32.dll", ExactSpelling = true, SetLastError = true)]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
