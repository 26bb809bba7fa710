/*
 * Serializable smart card reader, identified only by its name.
 */
using System;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.SmartCard
{
	[DataContract]
	public sealed class SmartCardReader_v1
	{
		[DataMember]
		public String Name { get; set; }
	}
}
