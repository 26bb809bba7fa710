/*
 * A signature device with no display. It reports itself as not a screen device, passes a fixed 800
 * by 480 size to the base class, ignores requests to show images, and maps clickable areas one to
 * one, with a null area becoming Rectangle.Empty.
 */
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types;
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices;
using System;

internal sealed class ScreenlessDevice : SignatureDeviceBase
{
    private DateTime nextDisplayUpdate = DateTime.MinValue;

    public ScreenlessDevice(
        string identifier,
        bool requiresDisplayData,
        DeviceControl eventHandler) :
        base(identifier, requiresDisplayData, eventHandler, new Size(800, 480), true)
    {
    }

    public override bool IsScreenDevice => false;

    protected override void DoPerformShowInformation(Image image)
    {
    }

    protected override void DoPerformStartWaitingForConfirmation(Image image, uint noUserInteractionTimeout, DeviceInformation deviceInformation)
    {
    }

    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(
        DeviceInformation information,
        ClickableArea area)
    {
        return area?.Area ?? Rectangle.Empty;
    }
}
