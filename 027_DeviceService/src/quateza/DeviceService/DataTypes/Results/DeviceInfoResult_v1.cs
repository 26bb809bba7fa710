/*
 * Result describing one detected device: its type identifier, expected image and document-view
 * image sizes in pixels, physical size in points, capability flags, raw device info XML and its
 * sign screen.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class DeviceInfoResult_v1 : BaseResult_v1
    {
        [DataMember]
        public DetectedDevice_v1 DetectedDevice;

        [DataMember]
        public string UniqueDeviceTypeIdentifier;

        [DataMember]
        public Size_v1 ExpectedImageSizeInPixels;

        [DataMember]
        public Size_v1 ExpectedDocViewImageSizeInPixels;

        [DataMember]
        public Size_v1 DevicePhysicalSizeInPoints;

        /// <summary>
        /// The capability flags default to false, so any capability left unset reads as
        /// unsupported.
        /// </summary>
        [DataMember]
        public bool AnySigFieldRatioSupported;

        [DataMember]
        public bool DisplayOnDeviceSupported;

        [DataMember]
        public bool DocViewSupported;

        [DataMember]
        public bool DocViewWithConfirmationSupported;

        [DataMember]
        public string RawDeviceInfoXml;

        [DataMember]
        public bool AnyScreenForSignFormSupported;

        [DataMember]
        public Screen_v1 SignScreen;
    }
}
