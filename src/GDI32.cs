namespace MMO
{
    using System;
    using System.Runtime.InteropServices;

    class GDI32
    {
        /// <summary>
        /// Returns the capability selected by nIndex for the given device context.
        /// </summary>
        [DllImport("GDI32.dll")]
        public static extern int GetDeviceCaps(
            IntPtr hdc, // handle to DC
            DeviceCap nIndex // index of capability
            );
    }
}
