/*
 * Holds a device's identifier, version and name strings, and packs them into the transport
 * DataType list as three UTF-8 strings.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Device
{
	public class GeneralInfo : SerializableObjectList
	{
		#region Properties
		public string DeviceIdentifier
		{ get; set; }
		public string DeviceVersion
		{ get; set; }
		public string Name
		{ get; set; }
		#endregion

		#region SerializableObjectListBase overrides

		public override void SerializeTo(List<DataType> dataTypeList)
		{
			dataTypeList?.Add(new Utf8StringDataType(DeviceIdentifier));
			dataTypeList?.Add(new Utf8StringDataType(DeviceVersion));
			dataTypeList?.Add(new Utf8StringDataType(Name));
		}

		/// <summary>
		/// Reads the three strings in the order SerializeTo wrote them (identifier, version, name)
		/// and returns the index after them; for example, a startIdx of 5 returns 8.
		/// </summary>
		public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
		{
			DeviceIdentifier = (String)dataTypeList[startIdx++].GetValue();
			DeviceVersion = (String)dataTypeList[startIdx++].GetValue();
			Name = (String)dataTypeList[startIdx++].GetValue();

			return startIdx;
		}
		#endregion
	}
}
