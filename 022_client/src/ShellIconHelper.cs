/*
 * Gets the shell's icon for a path as a managed Icon: GetFileIcon calls SHGetFileInfo through
 * P/Invoke, copies the returned icon handle into an Icon and then frees the native handle with
 * DestroyIcon.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

static class ShellIconHelper
{
    #region Private Windows interop methods and structures
    private static class ShellNative
    {

        #region Imports
        [DllImport("Shell32.dll")]
        public static extern IntPtr SHGetFileInfo(string path, uint fAttributes,
            ref ShellFileInfo psfi, uint cbSizeFileInfo, uint uFlags);
        #endregion Imports
        #region Exports
        #region SHFILEINFO Structure, Layout made same as win32 api structure
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ShellDataWrapper
        {
            public ShellByteBuffer Payload;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct ShellByteBuffer
        {
            public ushort Length;
            [MarshalAs(UnmanagedType.LPArray)]
            public byte[] Data;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ShellExtendedInfo
        {
            public IntPtr FirstHandle;
            public IntPtr SecondHandle;
            public IntPtr ThirdHandle;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string Text;
            public uint Number;
            public IntPtr Pointer;
            public int Count;
            public IntPtr ExtraPointer;
        }
        /// <summary>
        /// Field order, types and the fixed string lengths of 256 and 80 mirror the Win32
        /// SHFILEINFO layout, so the marshaler can fill the structure in place.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        public struct ShellFileInfo
        {
            public IntPtr IconHandle;
            public int IconIndex;
            public uint Attributes;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string DisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
            public string TypeName;
        }
        #endregion
        #endregion Exports
    }
    private static class IconNative
    {
        #region Imports
        [DllImport("User32.dll")]
        public static extern int DestroyIcon(IntPtr hIcon);
        #endregion Imports
    }
    #endregion Private Windows interop methods and structures

    #region Public Methods
    public static Icon GetFileIcon(string path, bool linkOverlay)
    {
        ShellIconHelper.ShellNative.ShellFileInfo fileInfo = new ShellIconHelper.ShellNative.ShellFileInfo();
        // The flags are combined by addition, which works only because 272, 32768 and 1 share no
        // bits; a new flag has to avoid the bits already set.
        uint flags = 272U;
        if (linkOverlay)
        {

            flags += 32768U;
        }
        flags += 1u;
        // The marshaled size of the structure is passed so the shell knows how much it may write
        // into it.
        ShellIconHelper.ShellNative.SHGetFileInfo(path, 128U, ref fileInfo, (uint)Marshal.SizeOf<ShellIconHelper.ShellNative.ShellFileInfo>(fileInfo), flags);

        // Icon.FromHandle does not take ownership of the handle, so the icon is cloned before the
        // native handle is destroyed on the next line.
        Icon result = (Icon)Icon.FromHandle(fileInfo.IconHandle).Clone();
        ShellIconHelper.IconNative.DestroyIcon(fileInfo.IconHandle);
        return result;
    }
    #endregion Public Methods
}
