using System;

/// <summary>
/// The class wrapping the device implementation
/// </summary>
/// <seealso cref="quateza.Sdk.Biometric.Signature.Devices.DeviceControl" />
public sealed class SignatureDeviceControl2 : quateza.Sdk.Biometric.Signature.Devices.DeviceControl
{
    /// <summary>
    /// Initializes a new instance of the <see cref="SignatureDeviceControl2"/> class.
    /// </summary>
    /// <param name="deviceName">The device name.</param>
    /// <param name="throwOnInconsistent">if set to <c>true</c> [throw on inconsistent].</param>
    /// <param name="useTransparent">if set to <c>true</c> [use transparent].</param>
    public SignatureDeviceControl2(String deviceName, Boolean throwOnInconsistent, Boolean useTransparent = true) : base(true)
    {
        // The screen device receives this control as its owner; transparency stays on unless the
        // caller passes false.
        SetImplementation(new ScreenDevice(deviceName, throwOnInconsistent, this, useTransparent));
    }
}
