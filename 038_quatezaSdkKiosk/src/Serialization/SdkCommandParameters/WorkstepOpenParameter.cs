/*
 * Serializes the options for opening a workstep: its id, an open mode, a start page, page width,
 * zoom limit, timeout, operator check flag, caption, a service reference and a task label flag.
 * The open mode is written as an int right after the id, ahead of the start page, even though it
 * is declared later; reading follows that same order. Nested objects read their own elements and
 * return the index where the fixed offsets pick up again.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class WorkstepOpenParameter: SerializableKioskObject
	{
		public String WorkstepId;
		public KioskPage StartPage;
		public int PageWidth;
		public double MaxZoomFactor;
		public KioskTimeoutDescriptor Timeout;
		public bool OperatorCheckSignature;
		public KioskServiceReference WscUrl;
		public String Caption;
		public KioskProtocol.OpenWorkstepMode OpenWorkstepMode;
		public bool UseTaskLabelAsDescription;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new Utf8StringDataType(WorkstepId ?? String.Empty));
			dataTypeList.Add(new SignedInt32DataType((int)OpenWorkstepMode));
			// StartPage has no default fallback, so it must be set before serializing.
			StartPage.SerializeTo(dataTypeList);
			dataTypeList.Add(new SignedInt32DataType(PageWidth));
			dataTypeList.Add(new SignedFloat64DataType(MaxZoomFactor));
			(Timeout ?? new KioskTimeoutDescriptor()).SerializeTo(dataTypeList);
			dataTypeList.Add(new BoolDataType(OperatorCheckSignature));
			dataTypeList.Add(new Utf8StringDataType(Caption ?? String.Empty));
			(WscUrl ?? new KioskServiceReference()).SerializeTo(dataTypeList);
			dataTypeList.Add(new BoolDataType(UseTaskLabelAsDescription));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			WorkstepId = (String) dataTypeList[startIdx].GetValue();
			// The mode comes back as an int and is cast to the enum, so any int value is accepted.
			OpenWorkstepMode = (KioskProtocol.OpenWorkstepMode) (int) dataTypeList[startIdx + 1].GetValue();
			StartPage = new KioskPage();
			startIdx = StartPage.DeserializeFrom(dataTypeList, startIdx + 2);
			PageWidth = (int) dataTypeList[startIdx].GetValue();
			MaxZoomFactor = (double) dataTypeList[startIdx + 1].GetValue();
			Timeout = new KioskTimeoutDescriptor();
			startIdx = Timeout.DeserializeFrom(dataTypeList, startIdx + 2);
			OperatorCheckSignature = (bool) dataTypeList[startIdx].GetValue();
			Caption = (String) dataTypeList[startIdx + 1].GetValue();
			WscUrl = new KioskServiceReference();
			startIdx = WscUrl.DeserializeFrom(dataTypeList, startIdx + 2);
			UseTaskLabelAsDescription = (bool) dataTypeList[startIdx].GetValue();
			return startIdx + 1;
		}
	}
}
