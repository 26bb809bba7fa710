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
    /// <param name="key">The device key.</param>
    /// <param name="internalDebug">if set to <c>true</c> [internal debug].</param>
    /// <param name="useTransparent">if set to <c>true</c> [use transparent].</param>
    public SignatureDeviceControl2(String key, Boolean internalDebug, Boolean useTransparent = true) : base(true)
    {
        // The screen device receives this control as its owner; transparency stays on unless the
        // caller passes false.
        SetImplementation(new ScreenDevice(key, internalDebug, this, useTransparent));
    }
}
