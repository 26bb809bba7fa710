/*
 * Sends a list of four-int input records as a count followed by four signed 32-bit elements per
 * record, and rebuilds the records from a start index.
 */
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class TestDeviceInjectInputParameter: SerializableKioskObject
	{
		public List<int[]> Inputs;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			if (Inputs == null)
			{
				Inputs = new List<int[]>();
			}
			dataTypeList.Add(new SignedInt32DataType(Inputs.Count));
			foreach (var input in Inputs)
			{
				// Only the first four entries of each array are written, so every array needs at
				// least four entries.
				dataTypeList.Add(new SignedInt32DataType(input[0]));
				dataTypeList.Add(new SignedInt32DataType(input[1]));
				dataTypeList.Add(new SignedInt32DataType(input[2]));
				dataTypeList.Add(new SignedInt32DataType(input[3]));
			}
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Inputs = new List<int[]>();
			var count = (int) dataTypeList[startIdx].GetValue();
			for (int i = 0; i < count; i++)
			{
				var curIdx = startIdx + 1 + i * 4;
				Inputs.Add(new[]
				{
					(int) dataTypeList[curIdx].GetValue(),
					(int) dataTypeList[curIdx + 1].GetValue(),
					(int) dataTypeList[curIdx + 2].GetValue(),
					(int) dataTypeList[curIdx + 3].GetValue()
				});
			}
			// For example, two records starting at index 5 occupy elements 6 through 13, so 14 is
			// returned.
			return startIdx + 1 + 4 * count;
		}
	}
}
