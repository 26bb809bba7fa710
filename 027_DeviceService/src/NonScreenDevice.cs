using System.Drawing;

using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types;

/// <summary>
/// Represents a device which uses a virtual canvas like a screen device. 
/// However, it has no physical control element like a screen.
/// </summary>
public sealed class NonScreenDevice : SignatureDeviceBase
{
    /// <summary>
    /// The virtual canvas is fixed at 800 by 480.
    /// </summary>
    public NonScreenDevice(string deviceName, bool throwOnInconsistent, DeviceControl deviceControl) : base(deviceName, throwOnInconsistent, deviceControl, new Size(800, 480), true) { }

    #region Properties

    public override bool IsScreenDevice => false;

    #endregion

    /// <summary>
    /// There is no display, so information and confirmation images are dropped.
    /// </summary>
    protected override void DoPerformShowInformation(Image image) { }

    protected override void DoPerformStartWaitingForConfirmation(Image image, uint delay, DeviceInformation deviceInformation) { }

    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea area)
    {
        // Canvas and device coordinates are the same. A null area maps to Rectangle.Empty.
        return area?.Area ?? Rectangle.Empty;
    }
}
