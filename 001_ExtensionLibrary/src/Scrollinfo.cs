using System.Runtime.InteropServices;

namespace Extension_Library
{
    /// <summary>
    /// The SCROLLINFO block that GetScrollInfo fills in for one scroll bar.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class Scrollinfo
    {
        public int cbSize = Marshal.SizeOf(typeof(Scrollinfo));
        public int fMask = 0x17; // SIF_ALL
        public int nMin;
        public int nMax;
        public int nPage;
        public int nPos;
        public int nTrackPos;
    }
}
