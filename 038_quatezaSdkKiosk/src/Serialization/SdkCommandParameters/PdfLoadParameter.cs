/*
 * Describes a PDF to load: its bytes, page width, maximum zoom factor, an operator signature check
 * flag and a name. These are written as five elements in that order and read back from a start
 * index, which returns start plus five.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class PdfLoadParameter: SerializableKioskObject
	{
		public byte[] Pdf;
		public int PageWidth;
		public double MaxZoomFactor;
		public bool OperatorCheckSignature;
		public String PdfName;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new ByteArrayDataType(Pdf ?? new byte[0]));
			dataTypeList.Add(new SignedInt32DataType(PageWidth));
			// MaxZoomFactor goes out as a 64-bit float element, matching the double cast used when
			// reading it back at offset two.
			dataTypeList.Add(new SignedFloat64DataType(MaxZoomFactor));
			dataTypeList.Add(new BoolDataType(OperatorCheckSignature));
			dataTypeList.Add(new Utf8StringDataType(PdfName));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			Pdf = (byte[]) dataTypeList[startIdx].GetValue();
			PageWidth = (int) dataTypeList[startIdx + 1].GetValue();
			MaxZoomFactor = (double) dataTypeList[startIdx + 2].GetValue();
			OperatorCheckSignature = (bool) dataTypeList[startIdx + 3].GetValue();
			PdfName = (String) dataTypeList[startIdx + 4].GetValue();
			return startIdx + 5;
		}
	}
}
