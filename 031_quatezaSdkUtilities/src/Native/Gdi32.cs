namespace quateza.Sdk.Utilities.Native
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Wraps the gdi32 device context calls used to read a display's scaling.
    /// </summary>
    public static class Gdi32
    {
        public enum DeviceCap
        {
            Horzres = 8,
            Vertres = 10,
            Desktopvertres = 117,
            Desktophorzres = 118
        }

        [DllImport("gdi32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr CreateDC(string lpszDriver, string lpszDevice, string lpszOutput, IntPtr lpInitData);

        public static IntPtr CreateDcForDisplay(string displayName)
        {
            return CreateDC(displayName, displayName, null, IntPtr.Zero);
        }

        [DllImport("gdi32.dll")]
        public static extern int GetDeviceCaps(IntPtr hdc, DeviceCap nIndex);

        [DllImport("gdi32.dll")]
        public static extern bool DeleteDC(IntPtr hdc);
    }
}
