/*
 * Signature device with no screen of its own. It passes the base a fixed 800x480 image size and a
 * true flag. Its show, wait-for-confirmation and signing-init hooks do nothing.
 */
using System;
using System.Drawing;

using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;

internal sealed class NonScreenDevice2 : SignatureDeviceBase
{
    private DateTime _lastClicked = DateTime.MinValue;

    public NonScreenDevice2(string deviceName, bool throwOnInconsistent, DeviceControl deviceControl)
        : base(deviceName, throwOnInconsistent, deviceControl, new Size(800, 480), true)
    {
    }

    protected override void DoPerformShowInformation(Image image)
    {

    }

    protected override void DoPerformStartWaitingForConfirmation(Image image, uint noUserInteractionTimeout, DeviceInformation deviceInformation)
    {
    }

    /// <summary>
    /// Clickable areas are used as given, with no scaling to device coordinates. A null area maps
    /// to Rectangle.Empty.
    /// </summary>
    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
    {
        var retRect = clickableArea?.Area ?? Rectangle.Empty;
        return retRect;
    }

    public override bool IsScreenDevice => false;

    protected override void DoPerformStartSigningInitializeDevice(Image image, ref uint height, ref uint heightOffset, IBinding binding, DeviceInformation deviceInformation)
    {
    }
}
