/*
 * Holds the colour, font name, size and bold and italic flags for a typewriter annotation, with no
 * checks on any value. TypewriterAnnotationConfiguration reads them to create the font, build its
 * DA and DS strings, colour the text and set opacity.
 */
using System;
using System.Drawing;

namespace quateza.Sdk.Pdf.PdfAnnotation
{
	public class TypewriterAnnotationFont
	{
		/// <summary>
		/// RGB becomes the text colour and alpha the opacity, as A / 255.
		/// </summary>
		private Color _textColor;
		private string _fontName;
		private double _fontSize;
		private bool _fontStyleBold;
		private bool _fontStyleItalic;

		public TypewriterAnnotationFont(Color textColor, String fontName, double fontSize, bool fontStyleBold, bool fontStyleItalic)
		{
			TextColor = textColor;
			FontName = fontName;
			FontSize = fontSize;
			FontStyleBold = fontStyleBold;
			FontStyleItalic = fontStyleItalic;
		}

		public Color TextColor
		{
			get
			{
				return _textColor;
			}

			set
			{
				_textColor = value;
			}
		}

		public string FontName
		{
			get
			{
				return _fontName;
			}

			set
			{
				_fontName = value;
			}
		}

		public double FontSize
		{
			get
			{
				return _fontSize;
			}

			set
			{
				_fontSize = value;
			}
		}

		public bool FontStyleBold
		{
			get
			{
				return _fontStyleBold;
			}

			set
			{
				_fontStyleBold = value;
			}
		}

		public bool FontStyleItalic
		{
			get
			{
				return _fontStyleItalic;
			}

			set
			{
				_fontStyleItalic = value;
			}
		}
	}
}
