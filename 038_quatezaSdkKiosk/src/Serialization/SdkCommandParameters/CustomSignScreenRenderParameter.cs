/*
 * Carries the settings for rendering a custom signature screen and writes them as a fixed sequence
 * of typed data elements. It reads them back in the same order. Writing appends exactly six
 * elements, and reading takes six from the given start index and returns the index just after
 * them.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class CustomSignScreenRenderParameter: SerializableKioskObject
	{
		public int Width;
		public int Height;
		public bool SignatureOnly;
		public String PenColor;
		public String BackColor;
		public int PenWidth;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new SignedInt32DataType(Width));
			dataTypeList.Add(new SignedInt32DataType(Height));
			dataTypeList.Add(new BoolDataType(SignatureOnly));
			// Null colours are written as empty strings, so a null colour comes back as an empty
			// string after a round trip.
			dataTypeList.Add(new Utf8StringDataType(PenColor ?? String.Empty));
			dataTypeList.Add(new Utf8StringDataType(BackColor ?? String.Empty));
			dataTypeList.Add(new SignedInt32DataType(PenWidth));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Width = (int) dataTypeList[startIdx].GetValue();
			Height = (int) dataTypeList[startIdx + 1].GetValue();
			SignatureOnly = (bool) dataTypeList[startIdx + 2].GetValue();
			PenColor = (String) dataTypeList[startIdx + 3].GetValue();
			BackColor = (String) dataTypeList[startIdx + 4].GetValue();
			PenWidth = (int) dataTypeList[startIdx + 5].GetValue();
			return startIdx + 6;
		}
	}
}
