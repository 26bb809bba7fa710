/*
 * These are bit flags, and several can be set on a device at once. Test one with a bitwise AND,
 * for example (state & PrimaryDevice) != 0. Disconnect, Remote and ModesPruned use high bits.
 */
using System;

namespace quateza.Sdk.Utilities.Native
{
    /// <summary>
    /// Defines the display device status flags...
    /// </summary>
    [Flags]
    public enum DisplayDeviceStateFlags
    {
        AttachedToDesktop = 0x00000001,
        MultiDriver = 0x00000002,
        PrimaryDevice = 0x00000004,
        MirroringDriver = 0x00000008,
        VGACompatible = 0x00000010,
        Removable = 0x00000020,
        ModesPruned = 0x08000000,
        Remote = 0x04000000,
        Disconnect = 0x02000000
    }
}
