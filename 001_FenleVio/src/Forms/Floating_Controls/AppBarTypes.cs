/*
 * Value types and constants for an application bar docked to a screen edge: edge numbers, message
 * codes, state flags, a data block and a rectangle. TaskbarPosition reuses the 0 to 3 edge
 * numbering and adds -1 for unknown.
 */
using System;

namespace FenleVio.Forms.Floating_Controls
{
    public enum ABE : uint
    {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }

    public enum ABM : uint
    {
        New = 0,
        Remove = 1,
        QueryPos = 2,
        SetPos = 3,
        GetState = 4,
        GetTaskbarPos = 5,
        Activate = 6,
        GetAutoHideBar = 7,
        SetAutoHideBar = 8,
        WindowPosChanged = 9,
        SetState = 10
    }

    public static class ABS
    {
        /// <summary>
        /// The two flags are distinct bits, so both states combine as Autohide | AlwaysOnTop, which
        /// is 3.
        /// </summary>
        public const int Autohide = 1;
        public const int AlwaysOnTop = 2;
    }

    /// <summary>
    /// This is a struct, so assignment or parameter passing makes an independent copy, and changing
    /// one copy's rc leaves the other unchanged.
    /// </summary>
    public struct APP_BAR_DATA
    {
        public uint cbSize;
        public IntPtr hWnd;
        public uint uCallbackMessage;
        public ABE uEdge;
        public RECT rc;
        public int lParam;
    }

    public struct RECT
    {
        public int left;
        public int top;
        public int right;
        public int bottom;
    }

    public enum TaskbarPosition
    {
        Unknown = -1,
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3
    }
}
