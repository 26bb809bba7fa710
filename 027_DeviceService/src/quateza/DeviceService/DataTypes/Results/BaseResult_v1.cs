/*
 * Base for the service's result contracts, holding a Success flag and an ErrorDescriptor_v1 that
 * derived results extend with their own payloads.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Results.Smartcard;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    /// <summary>
    /// Each KnownType entry registers a derived result with the data contract serializer, so a
    /// value declared as BaseResult_v1 can be sent as that subclass; a new result type needs its
    /// own entry here.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CardInformationResult_v1))]
    [KnownType(typeof(ClientInformationResult_v1))]
    [KnownType(typeof(DeviceDetectionResult_v1))]
    [KnownType(typeof(DeviceInfoResult_v1))]
    [KnownType(typeof(FindFilesResult_v1))]
    [KnownType(typeof(FindHashAlgorithmsResult_v1))]
    [KnownType(typeof(FindScreensResult_v1))]
    [KnownType(typeof(FindSmartCardCertificatesResult_v1))]
    [KnownType(typeof(FindSigningCertificatesResult_v1))]
    [KnownType(typeof(FindSigningCertificatesResult_v2))]
    [KnownType(typeof(FindSigningCertificatesResult_v3))]
    [KnownType(typeof(FinishSigningResult_v1))]
    [KnownType(typeof(ResourceStateResult_v1))]
    [KnownType(typeof(SmartCardReadersResult_v1))]
    [KnownType(typeof(StringResult_v1))]
    public class BaseResult_v1
    {
        [DataMember]
        public ErrorDescriptor_v1 Error;

        /// <summary>
        /// Success defaults to false, so a result built without setting it reads as a failure.
        /// </summary>
        [DataMember]
        public bool Success;
    }
}
