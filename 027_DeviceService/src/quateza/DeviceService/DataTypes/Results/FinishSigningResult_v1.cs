/*
 * Result of finishing a signature: the signature as a string, its real size, and the signing
 * duration in milliseconds as a double.
 */
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class FinishSigningResult_v1 : BaseResult_v1
    {
        [DataMember]
        public string Signature;

        [DataMember]
        public SignatureRealSize_v1 RealSize;

        [DataMember]
        public double SignatureDurationInMs;
    }
}
