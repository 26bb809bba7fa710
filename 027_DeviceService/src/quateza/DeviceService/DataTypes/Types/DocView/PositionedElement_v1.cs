/*
 * Base class for serializable document elements that are placed by a pixel location and size.
 * `Draw` works out the element's rectangle relative to an origin, then runs the drawing steps in
 * order: background, then border, then the subclass's `DrawContent`. Subclasses change the shape
 * or position through the virtual hooks. `CompareTo` sorts expanded combo boxes after all other
 * elements.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace quateza.DeviceService.DataTypes.Types.DocView;

[DataContract]
[JsonConverter(typeof(PositionedElementConverter))]
[KnownType(typeof(SignatureField_v1))]
[KnownType(typeof(AbstractCheckedElement_v1))]
[KnownType(typeof(AbstractTextElement_v1))]
public abstract class PositionedElement_v1 : IComparable<PositionedElement_v1> {

	[DataMember]
	public string Id;
	[DataMember]
	public bool Enabled;
	[DataMember]
	public Point_v1 LocationInPixelsFromUpperLeft;
	private Size_v1? _sizeInPixels;
	private string? _backgroundColor;
	private string? _borderColor;
	private int _borderThickness;
	private string _type;

	
	[DataMember]
	public Size_v1? SizeInPixels {
		get => _sizeInPixels;
		set => _sizeInPixels = value;
	}


	[DataMember]
	public string? BackgroundColor {
		get => _backgroundColor;
		set => _backgroundColor = value;
	}

	
	[DataMember]
	public string? BorderColor {
		get => _borderColor;
		set => _borderColor = value;
	}

	
	[DataMember]
	public int BorderThickness {
		get => _borderThickness;
		set => _borderThickness = value;
	}
	
	[DataMember(Name = "__type")]
	public string Type {
		get => _type;
		private set => _type = value;
	}


	protected PositionedElement_v1() {
		// Stores the runtime class name, such as `ComboBox_v1`, so the concrete type is written
		// out as `__type`.
		_type = GetType().Name;
	}

	
	public void Draw(Graphics graphics, Point point, out Rectangle rect, Size? containerSize) {
		rect = new Rectangle(ComputeLocation(point), ComputeSize());
		// The background is filled only when a color string is set and parses. The border is drawn
		// only when the thickness is positive and its color parses.
		if (BackgroundColor != null && ImageHelper.TryParseColor(BackgroundColor, out var backgroundColor))
			FillBackground(graphics, rect, backgroundColor);
		if (BorderThickness > 0 && BorderColor != null && ImageHelper.TryParseColor(BorderColor, out var borderColor))
			DrawBorder(graphics, rect, borderColor, BorderThickness);
		DrawContent(graphics, rect);
	}


	protected abstract void DrawContent(Graphics graphics, Rectangle bounds);


	protected virtual void FillBackground(Graphics graphics, Rectangle bounds, Color color) {
		using var brush = new SolidBrush(color);
		graphics.FillRectangle(brush, bounds);
	}


	protected virtual void DrawBorder(Graphics graphics, Rectangle bounds, Color color, int thickness) {
		using var pen = new Pen(color, BorderThickness);
		graphics.DrawRectangle(pen, bounds);
	}


	protected virtual Point ComputeLocation(Point origin, Size? containerSize = null) {
		// The position is made relative to the origin. Example: a location of (120,80) with an
		// origin of (100,50) gives (20,30).
		var x = (int)(LocationInPixelsFromUpperLeft.X - origin.X);
		var y = (int)(LocationInPixelsFromUpperLeft.Y - origin.Y);
		return new Point(x, y);
	}


	protected virtual Size ComputeSize() {
		// A missing size gives a 0×0 rectangle.
		var width = (int)(SizeInPixels?.Width ?? 0);
		var height = (int)(SizeInPixels?.Height ?? 0);
		return new Size(width, height);
	}


	public abstract FieldKind GetElementKind();

	/// <summary>
	/// Returns 0 for every other pair, including two expanded combo boxes. A null `other` counts as
	/// not expanded.
	/// </summary>
	public int CompareTo(PositionedElement_v1? other)
		=> (this is ComboBox_v1 {Expanded: true}, other is ComboBox_v1 {Expanded: true}) switch {
			(true, false) => 1,
			(false, true) => -1,
			_ => 0
		};

}
