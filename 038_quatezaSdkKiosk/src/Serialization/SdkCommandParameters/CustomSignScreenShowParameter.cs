/*
 * Packs the content for showing a custom signature screen: a screen XML, a nested timeout
 * descriptor, a binding XML and a background image. The nested descriptor writes its own elements,
 * so reading hands it the index after the screen XML and continues from the index it returns.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Kiosk.Serialization.SdkCommandResults;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk.Serialization.SdkCommandParameters
{
	public class CustomSignScreenShowParameter: SerializableKioskObject
	{
		public String ScreenXml;
		public KioskTimeoutDescriptor Timeout;
		public String BindingXml;
		public byte[] BackgroundImage;

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList.Add(new Utf8StringDataType(ScreenXml ?? String.Empty));
			(Timeout ?? new KioskTimeoutDescriptor()).SerializeTo(dataTypeList);
			dataTypeList.Add(new Utf8StringDataType(BindingXml ?? String.Empty));
			dataTypeList.Add(new ByteArrayDataType(BackgroundImage ?? new byte[0]));
		}

		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			ScreenXml = (String) dataTypeList[startIdx].GetValue();
			Timeout = new KioskTimeoutDescriptor();
			startIdx = Timeout.DeserializeFrom(dataTypeList, startIdx + 1);
			BindingXml = (String) dataTypeList[startIdx].GetValue();
			BackgroundImage = (byte[]) dataTypeList[startIdx + 1].GetValue();
			return startIdx + 2;
		}
	}
}
