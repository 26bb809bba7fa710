/*
 * The fields are private and readonly, so their values come from native memory, not from C#
 * assignments.
 */
using System;

namespace quateza.Sdk.Utilities.Native
{
    public struct SECURITY_DESCRIPTOR
    {
        private readonly byte revision;
        private readonly byte sbz1;
        private readonly ushort control;
        private readonly IntPtr owner;
        private readonly IntPtr group;
        private readonly IntPtr sacl;
        private readonly IntPtr dacl;
    }
}
