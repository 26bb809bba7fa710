/*
 * Contract for a view of signature devices: register or remove state-change handlers, report pen
 * positions, query readiness, set activity, and show bitmaps.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices;

/// <summary>
/// Receives the affected device and its new boolean state.
/// </summary>
internal delegate void DeviceStateHandler(DeviceControl aDevice, bool aState);

internal interface IDeviceView
{
    void AddStateHandler(DeviceStateHandler aHandler);
    void RemoveStateHandler(DeviceStateHandler aHandler);
    void ReportPenPosition(Point aPoint, bool aPenDownState, DeviceControl aDevice);
    bool IsDeviceReady(DeviceControl aDevice);
    void SetDeviceActive(DeviceControl aDevice, bool aActive);
    void ShowDisplayImage(DeviceControl aDevice, Bitmap aBitmap);
}
