/*
 * Holds an attachment's bytes, name, description and document reference number, written as four
 * elements in that order. Reading takes them back from a start index and returns start plus four.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class DocumentAddAttachmentParameter: SerializableKioskObject
	{
		public byte[] Data;
		public String Name;
		public String Description;
		public int DocRefNumber;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			// Null data and text are written as empty values, so they come back as an empty array
			// or empty string rather than null.
			dataTypeList.Add(new ByteArrayDataType(Data ?? new byte[0]));
			dataTypeList.Add(new Utf8StringDataType(Name ?? String.Empty));
			dataTypeList.Add(new Utf8StringDataType(Description ?? String.Empty));
			dataTypeList.Add(new SignedInt32DataType(DocRefNumber));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Data = (byte[]) dataTypeList[startIdx].GetValue();
			Name = (String) dataTypeList[startIdx + 1].GetValue();
			Description = (String) dataTypeList[startIdx + 2].GetValue();
			DocRefNumber = (int) dataTypeList[startIdx + 3].GetValue();
			return startIdx + 4;
		}
	}
}
