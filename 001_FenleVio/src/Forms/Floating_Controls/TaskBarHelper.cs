/*
 * Reads the Windows taskbar's screen edge, rectangle, and auto-hide and always-on-top flags once,
 * in the constructor, through the shell app-bar message API. If the position query returns zero it
 * throws, the catch sets Bounds to an empty rectangle, and Position, AutoHide and AlwaysOnTop keep
 * their defaults.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace FenleVio.Forms.Floating_Controls
{
    public class TaskBarHelper
    {
        [DllImport("shell32.dll", SetLastError = true)]
        public static extern IntPtr SHAppBarMessage(ABM dwMessage, [In] ref APP_BAR_DATA pData);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        public Rectangle Bounds { get; private set; }

        public TaskbarPosition Position { get; private set; }

        public Point Location
        {
            get { return this.Bounds.Location; }
        }

        public Size Size
        {
            get { return this.Bounds.Size; }
        }

        public bool AlwaysOnTop { get; private set; }

        public bool AutoHide { get; private set; }

        public TaskBarHelper()
        {
            try
            {
                // Shell_TrayWnd is the window class of the primary taskbar.
                IntPtr taskbarHandle = FindWindow("Shell_TrayWnd", null);
                APP_BAR_DATA data = new APP_BAR_DATA();
                // The shell reads cbSize to know the structure's size, so it must be set before
                // the call.
                data.cbSize = (uint)Marshal.SizeOf(typeof(APP_BAR_DATA));
                data.hWnd = taskbarHandle;
                IntPtr result = SHAppBarMessage(ABM.GetTaskbarPos, ref data);
                if (result == IntPtr.Zero)
                    throw new InvalidOperationException();

                // The query fills uEdge with the docked edge and rc with the taskbar's screen
                // rectangle.
                this.Position = (TaskbarPosition)data.uEdge;
                this.Bounds = Rectangle.FromLTRB(data.rc.left, data.rc.top, data.rc.right, data.rc.bottom);
                // GetState returns the Autohide and AlwaysOnTop flags.
                long state = SHAppBarMessage(ABM.GetState, ref data).ToInt64();
                // Each flag is a separate bit in the returned state value.
                this.AutoHide = (state & ABS.Autohide) != 0;
                this.AlwaysOnTop = (state & ABS.AlwaysOnTop) != 0;
            }
            catch (Exception)
            {
                this.Bounds = new Rectangle();
            }
        }
    }
}
