/*
 * Serializable group of three millisecond timeouts for a signing session: finishing, aborting, and
 * having no user interaction.
 */
using System;
using System.Runtime.Serialization;
using quateza.DeviceService.DataTypes.Types;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class SignTimeoutDescriptor_v1
	{
		public SignTimeoutDescriptor_v1() { }

		[DataMember]
		public Int32 SigFinishTimeoutInMs;
		[DataMember]
		public Int32 SigAbortTimeoutInMs;
		[DataMember]
		public Int32 NoUserInteractionTimeoutInMs;
	}
}
