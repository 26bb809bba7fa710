/*
 * Wraps a single int as one signed 32-bit element; reading takes the element at the start index
 * and returns the next index.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class IntParameter: SerializableKioskObject
	{
		public int Value;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new SignedInt32DataType(Value));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Value = (int) dataTypeList[startIdx].GetValue();
			return startIdx + 1;
		}
	}
}
