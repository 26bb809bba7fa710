/*
 * Shared serializable state for check boxes and radio buttons: the checked flag and the glyph
 * color string.
 */
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
	[DataContract]
	[KnownType(typeof(CheckBox_v1))]
	[KnownType(typeof(RadioButton_v1))]
	public abstract class AbstractCheckedElement_v1 : PositionedElement_v1
	{
		[DataMember]
		public bool Checked;

		[DataMember]
		public string GlyphColor;
	}
}
