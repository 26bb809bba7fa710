/*
 * Base for selection elements that hold items and draw them as equal-height rows inside the clip
 * rectangle. GetItemRowHeight divides the computed element height by the number of non-null items.
 * DrawContent uses that height to lay out the rows, shrinks the font to fit the tightest item, and
 * paints selected rows with the selection colors.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
	[DataContract]
	[KnownType(typeof(ComboBox_v1))]
	[KnownType(typeof(ListBox_v1))]
	public abstract class AbstractSelectionElement_v1 : AbstractTextElement_v1
	{
		private string _selectionColor;
		private string _selectionFontColor;
		private IList<SelectionItem_v1> _items;

		protected AbstractSelectionElement_v1()
		{
			// Items can still be assigned null later, so both methods below check it before use.
			Items = new List<SelectionItem_v1>();
		}

		[DataMember]
		public string SelectionColor
		{
			get { return _selectionColor; }
			set { _selectionColor = value; }
		}

		[DataMember]
		public string SelectionFontColor
		{
			get { return _selectionFontColor; }
			set { _selectionFontColor = value; }
		}

		[DataMember]
		public IList<SelectionItem_v1> Items
		{
			get { return _items; }
			set { _items = value; }
		}

		public int GetItemRowHeight()
		{
			var nrLines = 1;
			var items = Items;
			if (items != null)
			{
				// Example: element height 100 with 4 non-null items gives rows of 25 pixels; with
				// no items the divisor stays 1 and one row fills the height.
				nrLines = Math.Max(nrLines, items.Count(i => i != null));
			}
			return (int) Math.Floor(ComputeSize().Height/(float) nrLines);
		}

		protected override void DrawContent(Graphics g, Rectangle clipRectangle)
		{
			var items = Items;
			if (items != null)
			{
				items = items.Where(i => i != null).ToList();
				if (items.Any())
				{
					if (FontSettings?.FontColor != null && ImageHelper.TryParseColor(FontSettings.FontColor, out var fontColor))
					{
						Brush tmpSelectionColor = null;
						if (ImageHelper.TryParseColor(SelectionColor, out var selColor)) tmpSelectionColor = new SolidBrush(selColor);

						Brush tmpSelectionFontColor = null;
						if (ImageHelper.TryParseColor(SelectionFontColor, out var selFontColor)) tmpSelectionFontColor = new SolidBrush(selFontColor);

						using (var fontBrush = new SolidBrush(fontColor))
						{
							// Despite its name, this value is a row height in pixels, not a count
							// of lines.
							var numberOfLines = GetItemRowHeight();

							// Each item is fitted into a single row, and the smallest size found
							// is used for every row so all text matches.
							var minFontSize = items.Min(i =>
							{
								using (var f = FitFontToArea(g, i.Value, new Rectangle(clipRectangle.X, clipRectangle.Y, clipRectangle.Width, numberOfLines)))
								{
									return f.Size;
								}
							});

							using (var f = FontSettings.Font?.CreateFont(minFontSize))
							{
								var stringFormat = FontSettings?.CreateStringFormat();
								for (var i = 0; i < items.Count; i++)
								{
									var item = items[i];
									var rect = new Rectangle(clipRectangle.X, clipRectangle.Y + (i*numberOfLines), clipRectangle.Width, numberOfLines);

									// The row is filled only when SelectionColor parsed into a
									// brush.
									if (item.IsSelected && tmpSelectionColor != null)
										g.FillRectangle(tmpSelectionColor, rect);

									// Selected text falls back to the normal font brush when
									// SelectionFontColor did not parse.
									g.DrawString(item.Value, f, !item.IsSelected ? fontBrush : (tmpSelectionFontColor ?? fontBrush), rect, stringFormat);
								}
							}
						}

						// The selection brushes are disposed here because they were created
						// outside the using block.
						tmpSelectionColor?.Dispose();
						tmpSelectionFontColor?.Dispose();
					}
				}
			}
		}
	}
}
