using pdftron.PDF;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Xml.Linq;
using quateza.Sdk.Localization;
using quateza.Sdk.Utilities.Font;

namespace quateza.Sdk.Pdf.PdfWriter
{
    /// <summary>
    /// Cache that stores already loaded fonts in memory.
    /// </summary>
    public class FontCache : IDisposable
    {

        #region Fields (3)

        private readonly pdftron.PDF.PDFDoc doc;
        /// <summary>
        /// Fonts are keyed by style and size only. The font family is fixed for the lifetime of the
        /// cache, because the language and the settings are set only in the constructors.
        /// </summary>
        private readonly Dictionary<Tuple<FontStyle, int>, pdftron.PDF.Font> loadedFonts;
        /// <summary>
        /// Used unless a non-null instance is passed to the three-argument constructor.
        /// </summary>
        private readonly FontCacheLocaleSettings localeSettings = new FontCacheLocaleSettings(true);
        /// <summary>
        /// The default when the language argument is null, empty or whitespace.
        /// </summary>
        private readonly string languageCode = $"de-DE";

        #endregion Fields
        #region Constructors (3)

        #region li
        /// <summary>
        /// Creates a new instance of <see cref="FontCache"/>.
        /// </summary>
        /// <param name="doc">Instance of <see cref="PDFDoc"/> pdf document.</param>
        public FontCache(PDFDoc doc)
        {
            this.doc = doc;
            loadedFonts = new Dictionary<Tuple<FontStyle, int>, pdftron.PDF.Font>();
        }
        #endregion
        #region li
        /// <summary>
        /// Creates a new instance of <see cref="FontCache"/>.
        /// </summary>
        /// <param name="doc">Instance of <see cref="PDFDoc"/> pdf document.</param>
        /// <param name="languageCode">The language code, i.e. de-DE, en-US</param>
        public FontCache(PDFDoc doc, string languageCode)
            : this(doc)
        {
            if (!string.IsNullOrWhiteSpace(languageCode))
            {
                this.languageCode = languageCode;
            }
        }
        #endregion
        #region li
        /// <summary>
        /// Creates a new instance of <see cref="FontCache"/>.
        /// </summary>
        /// <param name="doc">Instance of <see cref="pdftron.PDF.PDFDoc"/> pdf document.</param>
        /// <param name="localeSettings">the desired font collection.</param>
        /// <param name="languageCode">The language code, i.e. de-DE, en-US</param>
        public FontCache(PDFDoc doc, FontCacheLocaleSettings localeSettings, string languageCode)
            : this(doc, languageCode)
        {
            if (localeSettings != null)
            {
                this.localeSettings = localeSettings;
            }
        }
        #endregion

        #endregion Constructors




        #region Methods (3)

        // Public Methods (2) 

        #region GetCachedFont
        /// <summary>
        /// Get a cached font.<br />Stores the font to be used for <see cref="pdftron.PDF.TextElement"/>.
        /// </summary>
        /// <param name="style">Style of the font. See see <see cref="System.Drawing.FontStyle"/>(<see cref="System.Drawing.FontStyle.Regular"/>, ...).</param>
        /// <param name="fontSize">Pixel size of the font.</param>
        public pdftron.PDF.Font GetCachedFont(FontStyle style, int fontSize)
        {

            // Tuple compares by value, so equal style and size pairs share one entry.
            Tuple<FontStyle, int> key = new Tuple<FontStyle, int>(style, fontSize);
            if (loadedFonts.ContainsKey(key))
                return loadedFonts[key];

            // The family comes from the locale settings at the first request for each key. Later
            // changes to the settings do not affect fonts already cached.
            using (System.Drawing.Font drnt = new System.Drawing.Font(localeSettings[languageCode], fontSize, style))
            {
                // The font is embedded and subset. The System.Drawing font is disposed once the
                // PDF font has been created; only the PDF font is kept.
                var font = pdftron.PDF.Font.CreateCIDTrueTypeFont(doc, drnt.GetPath(), true, true);
                loadedFonts.Add(key, font);
                return font;
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// The fonts are disposed but remain in the dictionary, so GetCachedFont must not be called
        /// after this.
        /// </summary>
        public void Dispose()
        {
            foreach (var value in loadedFonts.Values)
            {
                value?.Dispose();
            }
        }
        #endregion
        #endregion Methods
    }


    /// <summary>
    /// Holds the information about the locale ids and matching fonts.
    /// </summary>
    public class FontCacheLocaleSettings : IDictionary<string, string>
    {
        #region Fields (2) 
        /// <summary>
        /// The fallback key used when no part of the requested locale is mapped.
        /// </summary>
        public const string NoLocaleKey = "*";

        /// <summary>
        /// Stays null if the installed font collection cannot be created. fontExists then probes
        /// each name by constructing a font.
        /// </summary>
        private readonly IEnumerable<string> installedFonts;

        private readonly Dictionary<string, string> l10nMapping;

        #endregion Fields 

        #region Constructors (1) 

        public FontCacheLocaleSettings(bool includePredefinedFonts = true)
        {
            // It can happen, that this collection can not be created so we put
            // it in a try/catch phrase
            try
            {
                using (var ifc = new System.Drawing.Text.InstalledFontCollection())
                {
                    // Only the family names are kept. They are compared on every Add.
                    this.installedFonts = from font in ifc.Families
                                          select font.Name;
                }
            }
            catch { }

            l10nMapping = new Dictionary<string, string>();
            // Registered before the predefined locales. Like every Add, it is skipped if the font
            // is not installed, and then a lookup that matches no locale gets this font name
            // directly.
            Add(NoLocaleKey, global::StringResolver.GetString(97600167));

            // Each locale gets the first listed font that is installed. For example, the Russian
            // entries take Microsoft Sans Serif, else Tahoma, else no entry at all.
            if (includePredefinedFonts)
            {
                this.Add(global::StringResolver.GetString(97612909)/*"ja-jp"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612871)/*"jp"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612979)/*"zh-cn"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612989)/*"zh-sg"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612971)/*"zh"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612948)/*"cn"*/, global::StringResolver.GetString(97612890)/*"MS Gothic"*/);
                this.Add(global::StringResolver.GetString(97612935)/*"zh-hk"*/, global::StringResolver.GetString(97613041)/*"MingLiU"*/);
                this.Add(global::StringResolver.GetString(97613038)/*"zh-tw"*/, global::StringResolver.GetString(97613041)/*"MingLiU"*/);
                this.Add(global::StringResolver.GetString(97613017)/*"hk"*/, global::StringResolver.GetString(97612999)/*"MingLiU_HKSCS"*/);
                this.Add(global::StringResolver.GetString(97613116)/*"ko-kr"*/, global::StringResolver.GetString(97613093)/*"Malgun Gothic"*/);
                this.Add(global::StringResolver.GetString(97613077)/*"kp"*/, global::StringResolver.GetString(97613058)/*"Batang"*/);
                this.Add(global::StringResolver.GetString(97613174)/*"ko"*/, global::StringResolver.GetString(97613058)/*"Batang"*/);
                this.Add(global::StringResolver.GetString(97613180)/*"kr"*/, global::StringResolver.GetString(97613058)/*"Batang"*/);
                this.Add(global::StringResolver.GetString(97613162)/*"ru-ru"*/, global::StringResolver.GetString(97613139)/*"Microsoft Sans Serif"*/, global::StringResolver.GetString(97613120)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97613236)/*"ru"*/, global::StringResolver.GetString(97613139)/*"Microsoft Sans Serif"*/, global::StringResolver.GetString(97613120)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97613245)/*"th-th"*/, global::StringResolver.GetString(97613226)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97613214)/*"th"*/, global::StringResolver.GetString(97613191)/*"Microsoft Sans Serif"*/);
                this.Add(global::StringResolver.GetString(97613297)/*"my"*/, global::StringResolver.GetString(97613310)/*"Microsoft Sans Serif"*/);
                this.Add(global::StringResolver.GetString(97613293)/*"mz"*/, global::StringResolver.GetString(97613274)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97613259)/*"ar-ly"*/, global::StringResolver.GetString(97613274)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97612337)/*"ar"*/, global::StringResolver.GetString(97613274)/*"Tahoma"*/);
                this.Add(global::StringResolver.GetString(97612350)/*"ca-es"*/, global::StringResolver.GetString(97612324)/*"Arial"*/);
                this.Add(global::StringResolver.GetString(97612305)/*"cs-cz"*/, global::StringResolver.GetString(97612318)/*"Microsoft Sans Serif"*/);
                this.Add(global::StringResolver.GetString(97612298)/*"cs"*/, global::StringResolver.GetString(97612318)/*"Microsoft Sans Serif"*/);
            }// if (includePredefinedFonts)
        }

        #endregion Constructors

        #region Properties (5) 

        public int Count => l10nMapping.Count;

        public bool IsReadOnly => false;

        public ICollection<string> Keys => l10nMapping.Keys;

        /// <summary>
        /// Returns the most matching language code.
        /// </summary>
        /// <remarks>
        /// A language code is an identifier unique to a language, for example en. 
        /// In addition to this code, a country code will also be there, which will specify the country the language is being used for. 
        /// For example, en-GB and en-US
        /// Note that these codes are case insensitive.
        /// </remarks>
        #region li
        public string this[string key]
        {
            get
            {
                // A null key throws here. Only empty or whitespace keys reach the fallback.
                var l10nKey = key.ToLowerInvariant();
                if (!string.IsNullOrWhiteSpace(l10nKey))
                {
                    // Tries the identifiers from SplitLocaleKey in the order given and returns the
                    // first one that is mapped.
                    foreach (var cultureIdentifier in Localization.Localization.SplitLocaleKey(l10nKey))
                    {
                        if (ContainsKey(cultureIdentifier))
                        {
                            return l10nMapping[cultureIdentifier];
                        }
                    }
                }
                return l10nMapping.TryGetValue(NoLocaleKey, out var defaultFont) ? defaultFont : global::StringResolver.GetString(97600167);
            }
            set
            {
                // Goes through Add, so a font that is not installed is silently ignored and the
                // previous mapping stays.
                Add(key, value);
            }
        }
        #endregion
        public ICollection<string> Values => l10nMapping.Values;
        #endregion Properties

        #region Methods (19) 

        // Public Methods (18) 
        #region Adds
        /// <summary>
        /// Bind the language code to the given font name
        /// </summary>
        /// <param name="key">The language code, i.e. de-DE, en-US</param>
        /// <param name="value">The font name</param>
        #region li
        public void Add(string key, string value)
        {
            this.Add(key, new[] { value });
        }
        #endregion
        /// <summary>
        /// Bind the language code to the given font name
        /// </summary>
        /// <param name="key">The language code, i.e. de-DE, en-US</param>
        /// <param name="values">Font name</param>
        #region li
        public void Add(string key, params string[] values)
        {
            // Keys are stored in lower case, which makes lookups through ContainsKey and the
            // indexer case-insensitive.
            var l10nKey = key.ToLowerInvariant();
            if (!string.IsNullOrWhiteSpace(l10nKey))
            {
                foreach (var value in values)
                {
                    // Only installed fonts are stored. If none of the values is installed, an
                    // existing mapping for the key is left unchanged.
                    if (fontExists(value))
                    {
                        if (ContainsKey(l10nKey))
                            l10nMapping[l10nKey] = value;
                        else
                            l10nMapping.Add(l10nKey, value);
                        // The first installed font wins, and later alternatives are ignored.
                        break;
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// Bind the language code to the given font name
        /// </summary>
        /// <param name="item">The language code, i.e. de-DE, en-US, and the font name</param>
        #region li
        public void Add(KeyValuePair<string, string> item)
        {
            Add(item.Key, item.Value);
        }
        #endregion
        #endregion

        #region ContainsKey
        public bool ContainsKey(string key)
        {
            var l10nKey = key.ToLowerInvariant();
            // An empty key is never contained. A null key throws on the line above.
            return (!string.IsNullOrEmpty(l10nKey) && l10nMapping.ContainsKey(l10nKey));
        }
        #endregion
        #region Contains
        public bool Contains(KeyValuePair<string, string> item)
        {
            if (ContainsKey(item.Key))
            {
                // Reads through the indexer, then compares the font names case-sensitively.
                return this[item.Key].Equals(item.Value);
            }
            return false;
        }
        #endregion
        #region Enumerator
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return l10nMapping.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        #endregion
        #region Clears
        /// <summary>
        /// Removes all items from the settings.
        /// </summary>
        #region li
        public void Clear()
        {
            l10nMapping.Clear();
        }
        #endregion
        #endregion
        #region CopyTo
        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            ((ICollection<KeyValuePair<string, string>>)l10nMapping).CopyTo(array, arrayIndex);
        }
        #endregion
        #region Removes
        /// <summary>
        /// Removes the localeSettings mapping for a certain key.
        /// </summary>
        #region li
        public bool Remove(string key)
        {
            return l10nMapping.Remove(key);
        }
        #endregion
        #region li
        public bool Remove(KeyValuePair<string, string> item)
        {
            return Remove(item.Key);
        }
        #endregion
        #endregion
        #region TryGetValue
        public bool TryGetValue(string key, out string value)
        {
            return l10nMapping.TryGetValue(key, out value);
        }
        #endregion

        // Private Methods (1) 

        private bool fontExists(string fontName)
        {

            if (!string.IsNullOrWhiteSpace(fontName))
            {
                if (installedFonts != null)
                {
                    // Matches installed family names without regard to case.
                    return installedFonts.Any(it => fontName.Equals(it, StringComparison.InvariantCultureIgnoreCase));
                }
                else
                {
                    try
                    {
                        using (var font = new System.Drawing.Font(fontName, 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel))
                        {
                            // System.Drawing substitutes another family for an unknown name, so a
                            // name that differs, even only in case, counts as not installed. Any
                            // exception counts as not installed as well.
                            return font.Name.Equals(fontName);
                        }
                    }
                    catch { }
                }
            }
            return false;
        }

        #endregion Methods 


        #region Static Methods (1) 
        #region FromXml
        public static FontCacheLocaleSettings FromXml(XElement element)
        {
            // Expects the parent element of the settings node. A null element or a missing child
            // yields the default settings, with the predefined fonts included.
            var settingsElement = element?.Element(global::StringResolver.GetString(97612403)/*"FontCacheLocaleSettings"*/);
            if (settingsElement != null)
            {
                var includePredefinedFontsAttribute = settingsElement.Attribute(global::StringResolver.GetString(97612390)/*"include"*/);
                // The predefined fonts are included unless the attribute is present and its
                // trimmed value equals the exclude marker exactly.
                var settings = new FontCacheLocaleSettings(includePredefinedFontsAttribute == null
                                                           || !includePredefinedFontsAttribute.Value.Trim().Equals(global::StringResolver.GetString(97612363)/*"exclude"*/));
                foreach (var localeElement in settingsElement.Elements(global::StringResolver.GetString(97612467)/*"Locale"*/))
                {
                    var localeAttribute = localeElement.Attribute(global::StringResolver.GetString(97612449)/*"Id"*/);
                    if (localeAttribute != null
                        && !string.IsNullOrEmpty(localeAttribute.Value)
                        && !string.IsNullOrEmpty(localeElement.Value))
                    {
                        // Added after the predefined fonts, so an XML entry replaces a predefined
                        // one for the same locale, but only if its font is installed.
                        settings.Add(localeAttribute.Value, localeElement.Value);
                    }
                }
                return settings;
            }
            return new FontCacheLocaleSettings(true);
        }
        #endregion
        #endregion Static Methods 
    }
}
