/*
 * Serializable pairing of a card certificate type with the hash algorithm names listed for it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.SmartCard
{
	[DataContract]
	public sealed class CertificateAlgorithmMapping_v1
	{
		[DataMember]
		public List<String> HashAlgorithms { get; set; }
		[DataMember]
		public CardCertificateType_v1 CardCertificateType { get; set; }
	}
}
