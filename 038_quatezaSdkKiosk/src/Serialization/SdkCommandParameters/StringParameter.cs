/*
 * Wraps one string as a single UTF-8 element, writing null as an empty string. Reading takes it
 * back from the start index and returns the next index.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class StringParameter: SerializableKioskObject
	{
		public String Value;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new Utf8StringDataType(Value ?? String.Empty));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Value = (String) dataTypeList[startIdx].GetValue();
			return startIdx + 1;
		}
	}
}
