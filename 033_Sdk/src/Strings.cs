/// <summary>
/// Stands in for the missing resource class of the accessory connection: it has no texts of its own
/// and gives back each resource name, so Strings.AdbInterface reads "AdbInterface".
/// </summary>
internal static class Strings
{
    public static string AdbInterface { get { return "AdbInterface"; } }
    public static string DescriptionSentToAccessory { get { return "DescriptionSentToAccessory"; } }
    public static string Exception_UsbDeviceRequestAccessoryInformation { get { return "Exception_UsbDeviceRequestAccessoryInformation"; } }
    public static string Exception_UsbDeviceRequestAccessoryInformationNotConnected { get { return "Exception_UsbDeviceRequestAccessoryInformationNotConnected"; } }
    public static string Exception_UsbDeviceRequestAccessoryInformationUsbConnection { get { return "Exception_UsbDeviceRequestAccessoryInformationUsbConnection"; } }
    public static string Exception_UsbDeviceRequestCanceled { get { return "Exception_UsbDeviceRequestCanceled"; } }
    public static string Exception_UsbDeviceRequestFaulted { get { return "Exception_UsbDeviceRequestFaulted"; } }
    public static string Exception_UsbDeviceRequestToConnectAccessory1 { get { return "Exception_UsbDeviceRequestToConnectAccessory1"; } }
    public static string Exception_UsbDeviceRequestToConnectAccessory2 { get { return "Exception_UsbDeviceRequestToConnectAccessory2"; } }
    public static string Exception_UsbDeviceRequestUnknownAccessoryTypeReceived { get { return "Exception_UsbDeviceRequestUnknownAccessoryTypeReceived"; } }
    public static string Exception_UsbDeviceRequestUnknownError { get { return "Exception_UsbDeviceRequestUnknownError"; } }
    public static string ManufacturerSentToAccessory { get { return "ManufacturerSentToAccessory"; } }
    public static string ModelNameSentToAccessory { get { return "ModelNameSentToAccessory"; } }
    public static string UriSentToAccessory { get { return "UriSentToAccessory"; } }
    public static string VersionSentToAccessory { get { return "VersionSentToAccessory"; } }
    public static string sdk_exception_nullfields { get { return "sdk_exception_nullfields"; } }
}
