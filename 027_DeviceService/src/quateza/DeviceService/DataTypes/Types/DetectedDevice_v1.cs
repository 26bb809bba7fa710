/*
 * Serializable description of a detected device whose equality compares all three string fields,
 * treating two nulls as equal.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public class DetectedDevice_v1
	{
		[DataMember]
		public string FriendlyName;

		[DataMember]
		public string LookupId;

		[DataMember]
		public string UniqueDeviceTypeIdentifier;

		public override bool Equals(object obj)
		{
			// The exact type check means an instance of a derived class never equals this one,
			// even when every field matches.
			if (obj == null || obj.GetType() != typeof(DetectedDevice_v1))
				return false;

			else
			{
				if (object.ReferenceEquals(this, obj))
					return true;

				DetectedDevice_v1 ddv = (obj as DetectedDevice_v1);
				if (ddv != null)
				{
					// A field matches when both sides are null or string.Equals holds, which is
					// ordinal and case-sensitive.
					if ((this.FriendlyName == null && ddv.FriendlyName == null || this.FriendlyName != null && this.FriendlyName.Equals(ddv.FriendlyName))
						&& (this.LookupId == null && ddv.LookupId == null || this.LookupId != null && this.LookupId.Equals(ddv.LookupId))
						&& (this.UniqueDeviceTypeIdentifier == null && ddv.UniqueDeviceTypeIdentifier == null || this.UniqueDeviceTypeIdentifier != null && this.UniqueDeviceTypeIdentifier.Equals(ddv.UniqueDeviceTypeIdentifier))
						)
						return true;
					else return false;
				}
				else
					return false;
			}
		}
	}
}
