/*
 * Result carrying the Screen_v1 entries found; Screens stays null unless the service sets it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Results
{
    [DataContract]
    public sealed class FindScreensResult_v1 : BaseResult_v1
    {
        [DataMember]
        public List<Screen_v1> Screens;
    }
}
