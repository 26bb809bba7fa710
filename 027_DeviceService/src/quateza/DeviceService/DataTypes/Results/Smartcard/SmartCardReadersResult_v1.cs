/*
 * Result carrying the smart card readers as a string array, null unless set.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Results.Smartcard
{
    [DataContract]
    public sealed class SmartCardReadersResult_v1 : BaseResult_v1
    {
        [DataMember]
        public string[] SmartCardReaders;
    }
}
