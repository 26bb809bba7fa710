/*
 * Writes a remove flag followed by a counted list of parse patterns, and reads them back in that
 * order.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class PdfParseSigStringParameter: SerializableKioskObject
	{
		public List<KioskParsePattern> Patterns;
		public bool Remove;
		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new BoolDataType(Remove));
			SerializeCollectionTo(dataTypeList, Patterns);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Remove = (bool) dataTypeList[startIdx].GetValue();
			// The collection helper starts one past the flag and returns the index after the last
			// pattern, which is where this parameter ends.
			var deserializationResult = DeserializeCollectionFrom<KioskParsePattern>(dataTypeList, startIdx + 1);
			Patterns = deserializationResult.Result;
			return deserializationResult.NextIndex;
		}
	}
}
