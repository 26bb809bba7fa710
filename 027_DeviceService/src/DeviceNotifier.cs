/*
 * Registers a window handle with RegisterDeviceNotification, filtered by one fixed class GUID, and
 * keeps the returned handle for UnregisterNotifications. Only the latest registration is kept, so
 * register must run before unregister.
 */
using System;

using quateza.Sdk.Utilities.Native;

internal static class DeviceNotifier
{
    /// <summary>
    /// Field order and types form the header read by the native call; Size is filled from
    /// Marshal.SizeOf so it matches this layout.
    /// </summary>
    private struct DeviceBroadcastHeader
    {
        internal int Size;
        internal int DeviceType;
        internal int Reserved;
        internal Guid ClassGuid;
        internal short Name;
    }

    /// <summary>
    /// A second RegisterNotifications call overwrites this, and only the newest handle can then be
    /// unregistered.
    /// </summary>
    private static IntPtr _handle;
    private static readonly Guid ClassGuid = new Guid(StringResolver.Resolve(-135337948));

    public static void RegisterNotifications(IntPtr handle)
    {
        DeviceBroadcastHeader dbDeviceInterface = default(DeviceBroadcastHeader);
        dbDeviceInterface.DeviceType = 5;
        dbDeviceInterface.Reserved   = 0;
        dbDeviceInterface.ClassGuid = ClassGuid;
        dbDeviceInterface.Name      = 0;
        dbDeviceInterface.Size      = System.Runtime.InteropServices.Marshal.SizeOf(dbDeviceInterface);

        var notificationFilterOut = System.Runtime.InteropServices.Marshal.AllocHGlobal(dbDeviceInterface.Size);
        System.Runtime.InteropServices.Marshal.StructureToPtr(dbDeviceInterface, notificationFilterOut, true);

        _handle = User32.RegisterDeviceNotification(handle, notificationFilterOut, 0);
    }

    public static void UnregisterNotifications()
    {
        User32.UnregisterDeviceNotification(_handle);
    }
}
