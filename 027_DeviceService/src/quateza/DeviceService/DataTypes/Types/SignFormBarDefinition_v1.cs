/*
 * Serializable bar for the signing form: its background color, its height, and the list of buttons
 * placed on it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types
{
	[DataContract]
	public sealed class SignFormBarDefinition_v1
	{
		public SignFormBarDefinition_v1() { }

		[DataMember]
		public string BackColor { get; set; }
		[DataMember]
		public Int32 Height { get; set; }
		[DataMember]
		public List<FormButton_v1> Buttons { get; set; }
	}
}
