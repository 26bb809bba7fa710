/*
 * Result carrying a list of files as strings, null until set.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class FindFilesResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<string> Files;
    }
}
