/*
 * Serializable smart card certificate: the reader it came from, its card certificate type, the
 * certificate itself, and its supported hash algorithm names.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.SmartCard
{
	[DataContract]
	public sealed class SmartCardCertificate_v1
	{
		[DataMember]
		public SmartCardReader_v1 CardReader { get; set; }
		[DataMember]
		public CardCertificateType_v1 CardCertificateType { get; set; }
		[DataMember]
		public Certificate_v1 Certificate { get; set; }
		[DataMember]
		public List<String> SupportedHashAlgorithms { get; set; }
	}
}
