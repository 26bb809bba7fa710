/*
 * Holds the serializable text settings of an element: font, color string and horizontal and
 * vertical alignment. `CreateStringFormat` turns the two alignments into a GDI+ `StringFormat` for
 * drawing text.
 */
using System.Drawing;
using System.Runtime.Serialization;

#nullable enable

namespace quateza.DeviceService.DataTypes.Types.DocView;

[DataContract]
public sealed class FontSettings_v1 {

	private Font_v1? _font;
	private string? _fontColor;
	private HorizontalAlignment_v1 _horizontalAlignment;
	private VerticalAlignment_v1 _verticalAlignment;


	[DataMember]
	public Font_v1? Font {
		get => _font;
		set => _font = value;
	}


	[DataMember]
	public string? FontColor {
		get => _fontColor;
		set => _fontColor = value;
	}


	[DataMember]
	public HorizontalAlignment_v1 HorizontalAlignment {
		get => _horizontalAlignment;
		set => _horizontalAlignment = value;
	}


	[DataMember]
	public VerticalAlignment_v1 VerticalAlignment {
		get => _verticalAlignment;
		set => _verticalAlignment = value;
	}


	/// <summary>
	/// `Center` maps to `Center`, `Left` or `Top` map to `Near`, and any other value maps to `Far`.
	/// </summary>
	internal StringFormat CreateStringFormat()
		=> new() {
			Alignment = HorizontalAlignment == HorizontalAlignment_v1.Center
				? StringAlignment.Center : HorizontalAlignment == HorizontalAlignment_v1.Left
					? StringAlignment.Near : StringAlignment.Far,
			LineAlignment = VerticalAlignment == VerticalAlignment_v1.Center
				? StringAlignment.Center : VerticalAlignment == VerticalAlignment_v1.Top
					? StringAlignment.Near : StringAlignment.Far
		};
}
