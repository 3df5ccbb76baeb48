using System;
using System.Runtime.InteropServices;

namespace ObreVel.Windows
{
    /// <summary>
    /// The window messages, sizing codes and monitor calls that SelleVanWindow handles.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// These are Win32 message numbers. The WM_SIZING lParam points at the dragged RECT, and
        /// its wParam is one of the WMSZ edge codes below.
        /// </summary>
        public const int WM_SIZE = 0x0005;
        public const int WM_GETMINMAXINFO = 0x0024;
        public const int WM_SYSCOMMAND = 0x0112;
        public const int WM_SIZING = 0x0214;

        public const int WMSZ_LEFT = 1;
        public const int WMSZ_RIGHT = 2;
        public const int WMSZ_TOPLEFT = 4;
        public const int WMSZ_BOTTOMLEFT = 7;

        /// <summary>
        /// Windows uses the low four bits of the WM_SYSCOMMAND wParam itself, so 0xF032 differs
        /// from SC_MAXIMIZE only in those bits.
        /// </summary>
        public const int SC_MAXIMIZE = 0xF030;
        // The maximize sent by a double click on the caption.
        public const int SC_MAXIMIZE_ALT = 0xF032;

        /// <summary>
        /// A window that lies off every monitor still gets the nearest one instead of no monitor.
        /// </summary>
        public const int MONITOR_DEFAULT_TO_NEAREST = 2;

        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct RECT
        {
            public int left;
            public int top;
            public int right;
            public int bottom;
        }

        /// <summary>
        /// The field order must match the native struct that the WM_GETMINMAXINFO lParam points to,
        /// so ptReserved stays first.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        /// <summary>
        /// This is a class so that [In, Out] passes it by reference. cbSize must be filled before
        /// GetMonitorInfo is called: 4 + 16 + 16 + 4 = 40 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }

        public static object PtrToStructure(IntPtr ptr, Type structureType)
        {
            return Marshal.PtrToStructure(ptr, structureType);
        }

        [DllImport("user32")]
        public static extern IntPtr MonitorFromWindow(IntPtr handle, int flags);

        [DllImport("user32")]
        public static extern bool GetMonitorInfo(IntPtr monitor, [In, Out] MONITORINFO monitorInfo);
    }
}
