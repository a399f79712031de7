using System;
using System.Runtime.InteropServices;

/// <summary>
/// Windows calls the program makes itself.
/// </summary>
public static class DLL_Import
{
    public static class User32
    {
        /// <summary>Sent with HTCAPTION (2) it starts dragging a window by its caption.</summary>
        public const int WM_NCLBUTTONDOWN = 0xA1;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
