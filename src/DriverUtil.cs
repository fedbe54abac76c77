/*
 * Declares a P/Invoke binding to Setupapi.dll's InstallHinfSection, which takes a Unicode
 * command-line string, so managed code can run an INF install section.
 */
using System;
using System.Runtime.InteropServices;		// DllImport()

namespace BatteryLink
{
    public static class DriverUtil
    {
        [DllImport("Setupapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        public static extern void InstallHinfSection([In] IntPtr hwnd, [In] IntPtr ModuleHandle, [In, MarshalAs(UnmanagedType.LPWStr)] string CmdLineBuffer, int nCmdShow);
    }
}
