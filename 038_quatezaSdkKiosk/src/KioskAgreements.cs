/*
 * Holds an agreement task's per-language headings and texts plus whether the user agreed. It
 * resolves the string for a requested language and writes or reads these values as a flat list of
 * DataType items after the fields of the KioskTask base. Lookup tries the full language code, then
 * the part before the first hyphen, then the INVARIANT_CULTURE entry, and ends at an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class KioskAgreements : KioskTask
    {
        /// <summary>
        /// Keys are language codes such as "de-AT" or "de", or the INVARIANT_CULTURE key; values
        /// are the strings shown for that language.
        /// </summary>
        private IDictionary<string, string> _headings;

        private IDictionary<string, string> _texts;

        private bool _agreed;

        public KioskAgreements()
        {

        }

        public IDictionary<string, string> Headings
        {
            get { return _headings; }
            set { _headings = value; }
        }

        public IDictionary<string, string> Texts
        {
            get { return _texts; }
            set { _texts = value; }
        }

        public bool Agreed
        {
            get { return _agreed; }
            set { _agreed = value; }
        }

        public string GetHeading(string language)
        {
            return GetLanguageBasedString(language, true);
        }

        public string GetText(string language)
        {
            return GetLanguageBasedString(language, false);
        }

        /// <summary>
        /// GetHeading and GetText share this lookup, and the flag picks which dictionary is
        /// searched. Example with "de-AT": an exact "de-AT" key wins, otherwise "de" is tried, then
        /// the INVARIANT_CULTURE entry, then string.Empty. A null or blank language goes straight
        /// to the INVARIANT_CULTURE entry. So does a code without a hyphen, such as "de", that is
        /// not an exact key.
        /// </summary>
        private string GetLanguageBasedString(string language, bool getHeading)
        {
            IDictionary<string, string> langDict = getHeading ? Headings : Texts;
            if (langDict != null)
            {
                if (!string.IsNullOrWhiteSpace(language))
                {
                    // first search for complete language code ("-" separator in the language string, e.g. de-AT)
                    if (langDict.ContainsKey(language))
                    {
                        return langDict[language];
                    }
                    // otherwise search for language abbreviation (e.g. only "de")
                    string[] langFields = language.Split('-');
                    // Only a code with a hyphen has a shorter form to try. For "de-AT-x" the first
                    // field "de" is used, and a leading hyphen leaves an empty first field, which
                    // is skipped.
                    if (langFields.Length > 1)
                    {
                        if (!string.IsNullOrWhiteSpace(langFields[0]))
                        {
                            if (langDict.ContainsKey(langFields[0]))
                            {
                                return langDict[langFields[0]];
                            }
                        }
                    }
                }
                // if that fails too, search for the invariant culture
                if (langDict.ContainsKey(INVARIANT_CULTURE))
                {
                    return langDict[INVARIANT_CULTURE];
                }
            }

            // string not found at all
            return string.Empty;
        }

        #region serializing

        /// <summary>
        /// Each dictionary entry becomes a pair of Utf8StringDataType items, and the item order
        /// here must match the order DeserializeFrom reads.
        /// </summary>
        public override void SerializeTo(System.Collections.Generic.List<DataType> dataTypeList)
        {
            base.SerializeTo(dataTypeList);

            dataTypeList.Add(new BoolDataType(Agreed));
            dataTypeList.Add(new DictionaryDataType<Utf8StringDataType, Utf8StringDataType>(Headings.ToDictionary(
                                                                                                     p => new Utf8StringDataType(p.Key),
                                                                                                     p => new Utf8StringDataType(p.Value))));

            dataTypeList.Add(new DictionaryDataType<Utf8StringDataType, Utf8StringDataType>(Texts.ToDictionary(
                                                                                                     p => new Utf8StringDataType(p.Key),
                                                                                                     p => new Utf8StringDataType(p.Value))));
        }

        /// <summary>
        /// Returns the index just past the three items, so a caller can continue from there. For
        /// example, if the base stops at 7, Agreed is read at 7, headings at 8 and texts at 9, and
        /// 10 is returned.
        /// </summary>
        public override int DeserializeFrom(System.Collections.Generic.List<DataType> dataTypeList, int startIdx)
        {
            startIdx = base.DeserializeFrom(dataTypeList, startIdx);

            Agreed = (bool)dataTypeList[startIdx].GetValue();

            // The headings item is accepted with either Utf8StringDataType keys or plain DataType
            // keys. Each key and value must yield a string from GetValue, or the cast throws. If
            // neither form matches, Headings keeps its previous value.
            IDictionary<Utf8StringDataType, Utf8StringDataType> headingsDict = dataTypeList[startIdx + 1].GetValue() as IDictionary<Utf8StringDataType, Utf8StringDataType>;
            IDictionary<DataType, DataType> headingsDictFallback;
            if (headingsDict != null)
            {
                Headings = headingsDict.ToDictionary(
                    p => (string)p.Key.GetValue(),
                    p => (string)p.Value.GetValue()
                    );
            }
            else if ((headingsDictFallback = dataTypeList[startIdx + 1].GetValue() as IDictionary<DataType, DataType>) != null)
            {
                Headings = headingsDictFallback.ToDictionary(
                    p => (string)p.Key.GetValue(),
                    p => (string)p.Value.GetValue()
                    );
            }

            // Uses the same two-form handling as the headings, applied to the texts item.
            IDictionary<Utf8StringDataType, Utf8StringDataType> textsDict = dataTypeList[startIdx + 2].GetValue() as IDictionary<Utf8StringDataType, Utf8StringDataType>;
            IDictionary<DataType, DataType> textsDictFallback;
            if (textsDict != null)
            {
                Texts = textsDict.ToDictionary(
                    p => (string)p.Key.GetValue(),
                    p => (string)p.Value.GetValue()
                    );
            }
            else if ((textsDictFallback = dataTypeList[startIdx + 2].GetValue() as IDictionary<DataType, DataType>) != null)
            {
                Texts = textsDictFallback.ToDictionary(
                    p => (string)p.Key.GetValue(),
                    p => (string)p.Value.GetValue()
                    );
            }

            return startIdx + 3;
        }



        #endregion
    }
}
