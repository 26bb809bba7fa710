/*
 * Serializes an enrollment request: a profile id string followed by two nested objects, a service
 * reference and a timeout descriptor. The nested objects decide how many elements they use, so
 * reading chains their returned indexes instead of using fixed offsets.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class EnrollParameter: SerializableKioskObject
	{
		public String ProfileId;
		public KioskServiceReference BioUrl;
		public KioskTimeoutDescriptor Timeout;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new Utf8StringDataType(ProfileId ?? String.Empty));
			(BioUrl ?? new KioskServiceReference()).SerializeTo(dataTypeList);
			(Timeout ?? new KioskTimeoutDescriptor()).SerializeTo(dataTypeList);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			ProfileId = (String) dataTypeList[startIdx].GetValue();
			BioUrl = new KioskServiceReference();
			startIdx = BioUrl.DeserializeFrom(dataTypeList, startIdx + 1);
			Timeout = new KioskTimeoutDescriptor();
			// The index the timeout returns marks the end of this whole parameter.
			return Timeout.DeserializeFrom(dataTypeList, startIdx);
		}
	}
}
