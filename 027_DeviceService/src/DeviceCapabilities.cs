using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.AxiomDevice;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.DeviceService.Helpers;
using SignotecDevices = quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;

/// <summary>
/// Tells which vendor extension a device control offers, on the control itself or on its
/// implementation, and hands it out.
/// </summary>
internal static class DeviceCapabilities
{
    public static bool IsSignotecDeviceControl(DeviceControl device, out SignotecDevices.IDeviceImplementationSignotecExtension extension)
    {
        return device.IsTypeOf(out extension);
    }

    public static bool IsEnSignDeviceControl(DeviceControl device, out IDeviceImplementationEnSignExtension extension)
    {
        return device.IsTypeOf(out extension);
    }

    public static bool IsViewSonicDeviceControl(DeviceControl device, out IDeviceImplementationViewSonicPadExtension extension)
    {
        return device.IsTypeOf(out extension);
    }

    public static bool IsAxiomDeviceControl(DeviceControl device, out IDeviceImplementationAxiomExtension extension)
    {
        return device.IsTypeOf(out extension);
    }

    public static bool IsAndroidUsbDeviceControl(DeviceControl device, out IDeviceImplementationAndroidUsbExtension extension)
    {
        return device.IsTypeOf(out extension);
    }

    public static bool IsWacomSignPadDeviceControl(DeviceControl device, out WacomSignPadDeviceControl wacomDevice)
    {
        return device.IsTypeOf(out wacomDevice);
    }
}
