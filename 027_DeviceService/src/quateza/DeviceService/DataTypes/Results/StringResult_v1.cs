/*
 * Generic result carrying a single string value.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class StringResult_v1 : BaseResult_v1
    {
        [DataMember]
        public string Result;
    }
}
