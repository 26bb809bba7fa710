/*
 * Sends a list of signature fields through the base class collection helpers, which write a count
 * followed by each field's own elements.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class PdfAddFieldParameter: SerializableKioskObject
	{
		public List<KioskSignatureField> Fields;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			SerializeCollectionTo(dataTypeList, Fields);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			// A null Fields list is written as count zero and comes back as an empty list, not
			// null.
			var deserializationResult = DeserializeCollectionFrom<KioskSignatureField>(dataTypeList, startIdx);
			Fields = deserializationResult.Result;
			return deserializationResult.NextIndex;
		}
	}
}
