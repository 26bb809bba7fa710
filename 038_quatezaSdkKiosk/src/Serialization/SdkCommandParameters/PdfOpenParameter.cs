/*
 * Serializes the options for opening a PDF: start page, timeout, task list, three button flags, a
 * caption, a service reference and a timestamp service reference. Fixed fields use offsets from a
 * running index. Each nested object writes and reads its own elements and returns the index where
 * the next field starts. The write order must match the read order exactly; Caption sits between
 * the flags and the two references on both sides.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class PdfOpenParameter: SerializableKioskObject
	{
		public int StartPage;
		public KioskTimeoutDescriptor Timeout;
		public KioskTaskList Tasks;
		public bool EnableAcceptButton;
		public bool EnableUndoButton;
		public bool ShowRejectButton;
		public KioskServiceReference BioUrl;
		public KioskTimestampServiceReference TimestampUrl;
		public String Caption;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new SignedInt32DataType(StartPage));
			(Timeout ?? new KioskTimeoutDescriptor()).SerializeTo(dataTypeList);
			if (Tasks == null)
			{
				// Unlike the other nested fields, a missing task list is stored back into Tasks,
				// so serializing changes this object.
				Tasks = new KioskTaskList();
			}
			Tasks.SerializeTo(dataTypeList);
			dataTypeList.Add(new BoolDataType(EnableAcceptButton));
			dataTypeList.Add(new BoolDataType(EnableUndoButton));
			dataTypeList.Add(new BoolDataType(ShowRejectButton));
			dataTypeList.Add(new Utf8StringDataType(Caption ?? String.Empty));
			(BioUrl ?? new KioskServiceReference()).SerializeTo(dataTypeList);
			(TimestampUrl ?? new KioskTimestampServiceReference()).SerializeTo(dataTypeList);
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			StartPage = (int) dataTypeList[startIdx].GetValue();
			Timeout = new KioskTimeoutDescriptor();
			startIdx = Timeout.DeserializeFrom(dataTypeList, startIdx + 1);
			Tasks = new KioskTaskList(); 
			startIdx = Tasks.DeserializeFrom(dataTypeList, startIdx);
			EnableAcceptButton = (bool) dataTypeList[startIdx].GetValue();
			EnableUndoButton = (bool) dataTypeList[startIdx + 1].GetValue();
			ShowRejectButton = (bool) dataTypeList[startIdx + 2].GetValue();
			Caption = (String) dataTypeList[startIdx + 3].GetValue();
			// Moves past the three flags and the caption so the nested references start at the
			// right element.
			startIdx += 4;
			BioUrl = new KioskServiceReference();
			startIdx = BioUrl.DeserializeFrom(dataTypeList, startIdx);
			TimestampUrl = new KioskTimestampServiceReference();
			return TimestampUrl.DeserializeFrom(dataTypeList, startIdx);
		}
	}
}
