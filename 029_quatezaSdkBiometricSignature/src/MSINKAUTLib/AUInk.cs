using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace MSINKAUTLib
{
    /// <summary>
    /// Interop declaration of the ink cursor COM interface. COM matches it by GUID, so
    /// the GUID and DispIds must match the type library.
    /// </summary>
    [Guid("AD30C630-40C5-4350-8405-9C71012FC558")]
    [ComImport]
    [DefaultMember("Name")]
    public interface IInkCursor
    {
        /// <summary>
        /// DispId 0 is the default member, which is why DefaultMember names Name.
        /// </summary>
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [DispId(5)]
        IInkTablet Tablet
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(5)]
            [return: MarshalAs(UnmanagedType.Interface)]
            get;
        }
    }

    [Guid("85EF9417-1D59-49B2-A13C-702C85430894")]
    [ComImport]
    [DefaultMember("Name")]
    public interface IInkCursorButton
    {
        [DispId(0)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall)]
            [DispId(0)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }
    }
}
