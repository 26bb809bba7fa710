/*
 * Holds two Win32 values: an invalid-handle sentinel of -1 and a path limit of 256.
 */
namespace quateza.Sdk.Utilities.Native
{
    using System;

    public class Win32Constants
    {
        public static readonly IntPtr INVALID_HANDLE_VALUE = new System.IntPtr(-1);
        public const short MAX_PATH = 256;
    }
}
