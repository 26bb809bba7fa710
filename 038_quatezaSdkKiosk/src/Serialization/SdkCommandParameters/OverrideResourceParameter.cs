/*
 * Pairs a resource name with its bytes and writes them as two elements, name first; reading
 * consumes those two and returns start plus two.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class OverrideResourceParameter: SerializableKioskObject
	{
		public String Name;
		public byte[] Data;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			// Nulls become an empty string or an empty array in the written list.
			dataTypeList.Add(new Utf8StringDataType(Name ?? String.Empty));
			dataTypeList.Add(new ByteArrayDataType(Data ?? new byte[0]));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Name = (String) dataTypeList[startIdx].GetValue();
			Data = (byte[]) dataTypeList[startIdx + 1].GetValue();
			return startIdx + 2;
		}
	}
}
