/*
 * Sends the name of a signature field, a signature method id and an optional batch of field ids.
 * The batch is written as a count followed by one string element per id, so its length varies.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class StartSignatureParameter: SerializableKioskObject
	{
		public String SignatureFieldName;
		public String SignatureMethodId;
		public List<String> SignatureFieldIdsForBatch;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new Utf8StringDataType(SignatureFieldName ?? String.Empty));
			dataTypeList.Add(new Utf8StringDataType(SignatureMethodId ?? String.Empty));
			// A null batch is written as count zero and reads back as an empty list.
			dataTypeList.Add(new SignedInt32DataType(SignatureFieldIdsForBatch?.Count ?? 0));
			if (SignatureFieldIdsForBatch != null)
			{
				foreach (var s in SignatureFieldIdsForBatch)
				{
					dataTypeList.Add(new Utf8StringDataType(s));
				}
			}
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			SignatureFieldName = (String) dataTypeList[startIdx].GetValue();
			SignatureMethodId = (String) dataTypeList[startIdx + 1].GetValue();
			var count = (int) dataTypeList[startIdx + 2].GetValue();
			// For example, with startIdx 10 and three ids, the ids sit at 13, 14 and 15, and 16 is
			// returned.
			var i = startIdx + 3;//3 is 2 from above and the count
			SignatureFieldIdsForBatch = new List<String>(count);
			for (int j = 0; j < count; j++)
			{
				SignatureFieldIdsForBatch.Add((String) dataTypeList[i].GetValue());
				i++;
			}
			return i;
		}
	}
}
