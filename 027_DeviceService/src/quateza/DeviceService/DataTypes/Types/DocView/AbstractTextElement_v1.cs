/*
 * Base for elements that show text with serializable font settings and can shrink a font until a
 * string fits a rectangle.
 */
using System.Drawing;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Types.DocView
{
	[DataContract]
	[KnownType(typeof(TextBox_v1))]
	[KnownType(typeof(AbstractSelectionElement_v1))]
	public abstract class AbstractTextElement_v1 : PositionedElement_v1
	{
		private FontSettings_v1 _fontSettings;

		[DataMember]
		public FontSettings_v1 FontSettings
		{
			get { return _fontSettings; }
			set { _fontSettings = value; }
		}

		protected Font FitFontToArea(Graphics g, string text, Rectangle r)
		{
			// Starts at size 17 when the settings give no positive size.
			var f = FontSettings.Font.CreateFont(FontSettings.Font.Size > 0 ? FontSettings.Font.Size : 17);
			var sf = FontSettings.CreateStringFormat();
			var measuredString = g.MeasureString(text, f, r.Width, sf);

			// Steps down by 0.25 per try, so shrinking from 17 to 12 takes 20 retries; the loop
			// stops at 0.25 even if the text still overflows, and the caller owns and must dispose
			// the returned font.
			while (f.Size > 0.25f && (measuredString.Width > r.Width || measuredString.Height > r.Height))
			{
				f.Dispose();
				f = FontSettings.Font.CreateFont(f.Size - 0.25f);
				measuredString = g.MeasureString(text, f, r.Width, sf);
			}

			return f;
		}
	}
}
