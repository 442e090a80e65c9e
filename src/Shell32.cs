/*
 * Declares shell32's SHGetFileInfo for P/Invoke; Windows fills the SHFILEINFO passed by reference,
 * whose size goes in cbFileInfo.
 */
namespace MMO
{
    using System;
    using System.Runtime.InteropServices;

    using MMO.Properties;

    class Shell32
    {
        [DllImport("shell32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SHGetFileInfo(
            string pszPath,
            uint dwFileAttributes,
            ref SHFILEINFO psfi,
            uint cbFileInfo,
            uint uFlags
            );
    }
}
