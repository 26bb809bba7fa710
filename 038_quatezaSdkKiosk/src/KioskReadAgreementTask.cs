/*
 * Carries a KioskAgreements block as a task's payload, serialized directly after the base task
 * values.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
	public class KioskReadAgreementTask : KioskTask
	{
		public KioskReadAgreementTask()
		{
		}

		private KioskAgreements _Agreements;
		public KioskAgreements Agreements
		{
			get { return _Agreements; }
			set { _Agreements = value; }
		}

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			base.SerializeTo(dataTypeList);

			// A missing Agreements is replaced by an empty one that stays set afterwards, so the
			// block is always written and DeserializeFrom can read it unconditionally.
			if (Agreements == null)
				Agreements = new KioskAgreements();

			Agreements.SerializeTo(dataTypeList);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			startIdx = base.DeserializeFrom(dataTypeList, startIdx);

			Agreements = new KioskAgreements();
			return Agreements.DeserializeFrom(dataTypeList, startIdx);
		}
	}
}
