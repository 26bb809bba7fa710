using System;
using System.Collections.Generic;
using System.Drawing;
using pdftron.PDF;
using pdftron.SDF;
using Font = pdftron.PDF.Font;

namespace quateza.Sdk.Pdf.PdfWriter
{
	/// <summary>
	/// FontCache to store <see cref="Font"/> objects
	/// </summary>
	public class FontCache : IDisposable
	{
		private readonly PDFDoc _pdfDoc;
		/// <summary>
		/// Fonts are keyed by style and size only. The family comes from the language fixed at
		/// construction, so one cache serves one language.
		/// </summary>
		private readonly Dictionary<Tuple<FontStyle, int>, Font> _fonts;
		private readonly FontCacheLocaleSettings _localeSettings = new FontCacheLocaleSettings();
		/// <summary>
		/// This is the default language code, kept when no usable code is given.
		/// </summary>
		private readonly string _languageCode = ResourceStrings.GetString(-469336728);

		/// <summary>
		/// Creates a font cache for the given document
		/// </summary>
		/// <param name="doc">The document the fonts are created for</param>
		public FontCache(PDFDoc doc)
		{
			_pdfDoc = doc;
			_fonts = new Dictionary<Tuple<FontStyle, int>, Font>();
		}

		/// <summary>
		/// Creates a font cache for the given document and language
		/// </summary>
		/// <param name="doc">The document the fonts are created for</param>
		/// <param name="languageCode">The language code used to select the font</param>
		public FontCache(PDFDoc doc, string languageCode) : this(doc)
		{
			// A null, empty or whitespace code keeps the default.
			if (!string.IsNullOrWhiteSpace(languageCode))
				_languageCode = languageCode;
		}

		/// <summary>
		/// Creates a font cache for the given document, locale settings and language
		/// </summary>
		/// <param name="doc">The document the fonts are created for</param>
		/// <param name="localeSettings">The locale to font name settings</param>
		/// <param name="languageCode">The language code used to select the font</param>
		public FontCache(PDFDoc doc, FontCacheLocaleSettings localeSettings, string languageCode)
			: this(doc, languageCode)
		{
			// Null settings keep the field-initialised table, which includes the predefined fonts.
			if (localeSettings != null)
				_localeSettings = localeSettings;
		}

		/// <summary>
		/// Gets a <see cref="Font"/> defined by style and fontSize if it exists in our cache,
		/// generates a new one to return if not.
		/// </summary>
		/// <param name="style">A <see cref="FontStyle"/> value</param>
		/// <param name="fontSize">An integer value greater than zero</param>
		/// <returns>A <see cref="Font"/> cached instance</returns>
		public Font GetCachedFont(FontStyle style, int fontSize)
		{
			var res = default(Font);
			var key = new Tuple<FontStyle, int>(style, fontSize);
			if (_fonts.ContainsKey(key))
				return _fonts[key];

			// The family name is resolved through the locale table, which falls back to its
			// default entry when no key matches.
			var systemFont = new System.Drawing.Font(_localeSettings[_languageCode], fontSize, style);
			try
			{
				// The System.Drawing font is only needed to build the PDF font and is disposed in
				// every case. If creation throws, nothing is cached.
				res = Font.CreateCIDTrueTypeFont(_pdfDoc, systemFont, true, true);
				_fonts.Add(key, res);
				return res;
			}
			finally
			{
				systemFont.Dispose();
			}
		}

		/// <inheritdoc cref="IDisposable"/>
		public void Dispose()
		{
			foreach (var font in _fonts.Values)
				if (font != null)
					font.Dispose();
		}
	}
}
