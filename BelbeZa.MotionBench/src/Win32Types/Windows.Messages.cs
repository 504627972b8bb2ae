/*
 * Managed mirrors of the Win32 SetWindowPos flags and the WINDOWPOS structure, with a readable
 * string form.
 */
using System;

namespace Win32Types
{
    [Flags]
    enum SWP_Flags : uint
    {
        NOSIZE = 0x0001,
        NOMOVE = 0x0002,
        NOZORDER = 0x0004,
        NOREDRAW = 0x0008,
        NOACTIVATE = 0x0010,
        DRAWFRAME = 0x0020,
        /// <summary>
        /// Shares DRAWFRAME's value, as NOREPOSITION shares NOOWNERZORDER's.
        /// </summary>
        FRAMECHANGED = 0x0020,
        SHOWWINDOW = 0x0040,
        HIDEWINDOW = 0x0080,
        NOCOPYBITS = 0x0100,
        NOOWNERZORDER = 0x0200,
        NOREPOSITION = 0x0200,
        NOSENDCHANGING = 0x0400,
        DEFERERASE = 0x2000,
        ASYNCWINDOWPOS = 0x4000
    }

    internal struct WINDOWPOS
    {
        public IntPtr hwnd;
        public IntPtr hwndAfter;
        public int x;
        public int y;
        public int cx;
        public int cy;
        public uint flags;

        public override string ToString()
        {
            // With x=10, y=20, cx=300, cy=200 and flags 0x0003, this gives "10:20:300:200:NOSIZE,
            // NOMOVE".
            return this.x.ToString() + ":" + this.y.ToString() + ":" + this.cx.ToString() + ":" + this.cy.ToString() + ":" + ((SWP_Flags)this.flags).ToString();

        }
    }



}
