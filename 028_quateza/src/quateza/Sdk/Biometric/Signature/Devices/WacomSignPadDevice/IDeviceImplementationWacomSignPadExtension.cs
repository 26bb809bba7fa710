/*
 * Wacom pad extras: read and write a 32-bit UID, and clear or draw only part of the screen.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice
{
    public interface IDeviceImplementationWacomSignPadExtension
    {
        UInt32 ReadUid();

        void WriteUid(UInt32 uid);

        void ClearScreenPartial(Rectangle bounds);

        void ShowImagePartial(Image image, Point location);
    }
}
