/*
 * Serializable signature placement in a given Unit: the location measured from the lower-left and
 * from the upper-left, the size, and the device size.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class SignatureRealSize_v1
	{
		public SignatureRealSize_v1() { }

		[DataMember]
		public string Unit;
		[DataMember]
		public Point_v1 LocationFromLowerLeft;
		[DataMember]
		public Point_v1 LocationFromUpperLeft;
		[DataMember]
		public Size_v1 Size;
		[DataMember]
		public Size_v1 DeviceSize;
	}
}
