/*
 * Maps culture names to installed font family names for FontCache, which asks the indexer for the
 * font of its language code. Every write goes through Add, which lower-cases the key and keeps
 * only entries whose font name passes IsResponsibleForSettingCulture. The constructor seeds a
 * default entry and, optionally, a predefined list. FromXml builds an instance from a
 * configuration element that can switch that list off and add entries. Reads try each locale
 * candidate in turn and otherwise fall back to the default entry.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;
using System.Linq;
using System.Xml.Linq;
using quateza.Sdk.Localization;

namespace quateza.Sdk.Pdf.PdfWriter
{
	/// <summary>
	/// Defines a <see cref="IDictionary{TKey,TValue}"/> dictionary that is used in <see cref="FontCache"/>
	/// for values of font names based on a key of culture names.
	/// </summary>
	public class FontCacheLocaleSettings : IDictionary<string, string>
	{
		/// <summary>
		/// Defines the default locale key defining no locale.
		/// </summary>
		public const string NoLocaleKey = "*";

		/// <summary>
		/// The names of the font families installed on this machine
		/// </summary>
		private readonly IEnumerable<string> _installedFonts;
		/// <summary>
		/// Keys are lower-case culture names and values are font family names, both as written by
		/// Add.
		/// </summary>
		private readonly Dictionary<string, string> _cultureFonts;

		/// <summary>
		/// Default constructor
		/// </summary>
		public FontCacheLocaleSettings(bool includePredefinedFonts = true)
		{
			// If creating the collection throws, _installedFonts stays null and
			// IsResponsibleForSettingCulture switches to its font-construction check.
			try
			{
				using (var fonts = new InstalledFontCollection())
					_installedFonts = fonts.Families.Select(x => x.Name);
			}
			catch { }

			_cultureFonts = new Dictionary<string, string>();
			// Uses the same resource key that FontCache takes as its default language code, and
			// the one the indexer falls back to. Like every entry, it is dropped if its font is
			// not found.
			Add(ResourceStrings.GetString(-469336728), ResourceStrings.GetString(-469336720));

			// Several pairs below share a font name, so multiple cultures map to one family. Each
			// pair is still filtered by Add.
			if (includePredefinedFonts)
			{
				Add(ResourceStrings.GetString(-469336708), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336686), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336674), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336660), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336650), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336635), ResourceStrings.GetString(-469336697));
				Add(ResourceStrings.GetString(-469336622), ResourceStrings.GetString(-469336608));
				Add(ResourceStrings.GetString(-469336581), ResourceStrings.GetString(-469336608));
				Add(ResourceStrings.GetString(-469337080), ResourceStrings.GetString(-469337070));
				Add(ResourceStrings.GetString(-469337043), ResourceStrings.GetString(-469337036));
				Add(ResourceStrings.GetString(-469337020), ResourceStrings.GetString(-469337009));
				Add(ResourceStrings.GetString(-469336989), ResourceStrings.GetString(-469337009));
				Add(ResourceStrings.GetString(-469336979), ResourceStrings.GetString(-469337009));
				Add(ResourceStrings.GetString(-469336969), ResourceStrings.GetString(-469336962));
				Add(ResourceStrings.GetString(-469336943), ResourceStrings.GetString(-469336962));
				Add(ResourceStrings.GetString(-469336936), ResourceStrings.GetString(-469336925));
				Add(ResourceStrings.GetString(-469336905), ResourceStrings.GetString(-469336898));
				Add(ResourceStrings.GetString(-469336884), ResourceStrings.GetString(-469336873));
				Add(ResourceStrings.GetString(-469336856), ResourceStrings.GetString(-469336845));
				Add(ResourceStrings.GetString(-469343486), ResourceStrings.GetString(-469336845));
				Add(ResourceStrings.GetString(-469343476), ResourceStrings.GetString(-469336845));
				Add(ResourceStrings.GetString(-469343465), ResourceStrings.GetString(-469343455));
				Add(ResourceStrings.GetString(-469343444), ResourceStrings.GetString(-469343433));
				Add(ResourceStrings.GetString(-469343421), ResourceStrings.GetString(-469343433));
			}
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Count"/>
		public int Count => _cultureFonts.Count;

		/// <inheritdoc cref="IDictionary{TKey,TValue}.IsReadOnly"/>
		public bool IsReadOnly => false;

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Keys"/>
		public ICollection<string> Keys => _cultureFonts.Keys;

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Values"/>
		public ICollection<string> Values => _cultureFonts.Values;

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Item[TKey]"/>
		public string this[string key]
		{
			get
			{
				// A null key throws here. Lower-casing matches the form in which Add stores keys.
				var lKey = key.ToLowerInvariant();
				if (!string.IsNullOrWhiteSpace(lKey))
				{
					var possibleKeys = Localization.Localization.SplitLocaleKey(lKey);
					// The first candidate with a stored entry wins, so the order returned by
					// SplitLocaleKey sets the priority.
					foreach (var possibleKey in possibleKeys)
					{
						if (ContainsKey(possibleKey))
							return _cultureFonts[possibleKey];
					}
				}
				// Blank keys and keys with no stored candidate fall back to the default language
				// entry, or to the default font name when that entry is not stored.
				return _cultureFonts.TryGetValue(ResourceStrings.GetString(-469336728), out var defaultFont)
					? defaultFont
					: ResourceStrings.GetString(-469336720);
			}
			// Setting goes through Add, so assigning a font that is not installed leaves the entry
			// unchanged without an error.
			set => Add(key, value);
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Add(TKey,TValue)"/>
		public void Add(string key, string value)
		{
			var lKey = key.ToLowerInvariant();
			// Blank keys and unavailable fonts are ignored rather than rejected. A null key throws
			// before this check.
			if (!string.IsNullOrWhiteSpace(lKey) && IsResponsibleForSettingCulture(value))
			{
				// An existing key is overwritten, so unlike Dictionary.Add a duplicate never
				// throws.
				if (ContainsKey(lKey))
					_cultureFonts[lKey] = value;
				else _cultureFonts.Add(lKey, value);
			}
		}

		/// <inheritdoc cref="ICollection{T}.Add(T)"/>
		public void Add(KeyValuePair<string, string> item)
		{
			Add(item.Key, item.Value);
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.ContainsKey(TKey)"/>
		public bool ContainsKey(string key)
		{
			var lKey = key.ToLowerInvariant();
			return !string.IsNullOrEmpty(lKey) && _cultureFonts.ContainsKey(lKey);
		}

		/// <inheritdoc cref="ICollection{T}.Contains(T)"/>
		public bool Contains(KeyValuePair<string, string> item)
		{
			var lKey = item.Key;
			// The ContainsKey guard ensures the indexer returns the stored value rather than its
			// fallback.
			return ContainsKey(lKey) && this[lKey].Equals(item.Value);
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.GetEnumerator"/>
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return _cultureFonts.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Clear"/>
		public void Clear()
		{
			_cultureFonts.Clear();
		}

		/// <inheritdoc cref="ICollection{T}.CopyTo(T[],int)"/>
		public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<string, string>>)_cultureFonts).CopyTo(array, arrayIndex);
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.Remove(TKey)"/>
		public bool Remove(string key)
		{
			// The key is passed unchanged, and stored keys are lower-case, so a mixed-case key
			// matches no entry.
			return _cultureFonts.Remove(key);
		}

		/// <inheritdoc cref="ICollection{T}.Remove(T)"/>
		public bool Remove(KeyValuePair<string, string> item)
		{
			return Remove(item.Key);
		}

		/// <inheritdoc cref="IDictionary{TKey,TValue}.TryGetValue(TKey,out TValue)"/>
		public bool TryGetValue(string key, out string value)
		{
			// No lower-casing or locale fallback happens here, unlike the indexer.
			return _cultureFonts.TryGetValue(key, out value);
		}

		private bool IsResponsibleForSettingCulture(string val)
		{
			var res = default(Font);
			if (!string.IsNullOrWhiteSpace(val))
			{
				// With the installed-family list available, the match ignores case.
				if (_installedFonts != null)
					return _installedFonts.Any(a => val.Equals(a, StringComparison.InvariantCultureIgnoreCase));

				try
				{
					// Without that list, the font is built and accepted only when it reports
					// exactly the requested name. Any exception counts as not available.
					res = new Font(val, 12, FontStyle.Regular, GraphicsUnit.Pixel);
					return res.Name.Equals(val);
				}
				catch { }
				finally
				{
					if (res != null)
						res.Dispose();
				}
			}
			return false;
		}

		/// <summary>
		/// Create Font Locale Settings from XElement
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public static FontCacheLocaleSettings FromXml(XElement element)
		{
			var root = element?.Element(ResourceStrings.GetString(-469343414));
			if (root != null)
			{
				// attempt to read the list of preset fonts explicitly against a setting
				var preInstalledFonts = root.Attribute(ResourceStrings.GetString(-469343393));
				// Predefined fonts are skipped only when the attribute is present and its trimmed
				// value equals the resource string exactly; otherwise they are included.
				var res = new FontCacheLocaleSettings(!(preInstalledFonts != null && preInstalledFonts.Value.Trim().Equals(ResourceStrings.GetString(-469343358))));

				// attempt to read in a list of localised font options
				foreach (var font in root.Elements(ResourceStrings.GetString(-469343350)))
				{
					var key = font.Attribute(ResourceStrings.GetString(-469343332));
					// Entries with a missing or empty key attribute, or empty text, are skipped.
					// Later duplicates overwrite earlier ones through Add.
					if (key != null && !string.IsNullOrEmpty(key.Value) && !string.IsNullOrEmpty(font.Value))
						res.Add(key.Value, font.Value);
				}

				return res;
			}
			// A null element or a missing child yields default settings, predefined fonts
			// included.
			return new FontCacheLocaleSettings();
		}
	}
}
