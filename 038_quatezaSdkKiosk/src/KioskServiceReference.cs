/*
 * Extends a kiosk URL with a proxy URL serialized directly after it.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
	public class KioskServiceReference : KioskUrl
	{
		public KioskServiceReference()
		{
		}

		private KioskUrl _Proxy;
		public KioskUrl Proxy
		{
			get { return _Proxy; }
			set { _Proxy = value; }
		}

		/// <summary>
		/// A null Proxy is written as a default KioskUrl without changing the property, so the
		/// proxy block is always present and DeserializeFrom always leaves Proxy non-null.
		/// </summary>
		public override void SerializeTo(List<DataType> dataTypeList)
		{
			base.SerializeTo(dataTypeList);

			(Proxy ?? new KioskUrl()).SerializeTo(dataTypeList);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			startIdx = base.DeserializeFrom(dataTypeList, startIdx);

			Proxy = new KioskUrl();
			return Proxy.DeserializeFrom(dataTypeList, startIdx);
		}
	}
}
