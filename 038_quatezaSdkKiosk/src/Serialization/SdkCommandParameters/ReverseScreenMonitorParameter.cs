/*
 * Carries the settings for a screen monitor: whether to show it, a screen index held as a string,
 * and the x, y, width and height of the monitored area. These go out as six elements in that fixed
 * order. Reading takes them back from a start index and returns start plus six.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class ReverseScreenMonitorParameter: SerializableKioskObject
	{
		public bool ShowScreenMonitor;
		public String MonitorScreenIndex;
		public int MonitorAreaX;
		public int MonitorAreaY;
		public int MonitorAreaWidth;
		public int MonitorAreaHeight;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new BoolDataType(ShowScreenMonitor));
			// A null screen index is sent as an empty string.
			dataTypeList.Add(new Utf8StringDataType(MonitorScreenIndex ?? String.Empty));
			dataTypeList.Add(new SignedInt32DataType(MonitorAreaX));
			dataTypeList.Add(new SignedInt32DataType(MonitorAreaY));
			dataTypeList.Add(new SignedInt32DataType(MonitorAreaWidth));
			dataTypeList.Add(new SignedInt32DataType(MonitorAreaHeight));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			ShowScreenMonitor = (bool) dataTypeList[startIdx].GetValue();
			MonitorScreenIndex = (String) dataTypeList[startIdx + 1].GetValue();
			MonitorAreaX = (int) dataTypeList[startIdx + 2].GetValue();
			MonitorAreaY = (int) dataTypeList[startIdx + 3].GetValue();
			MonitorAreaWidth = (int) dataTypeList[startIdx + 4].GetValue();
			MonitorAreaHeight = (int) dataTypeList[startIdx + 5].GetValue();
			return startIdx + 6;
		}
	}
}
