/*
 * Holds named string parameters in a dictionary and serializes them as a count followed by key and
 * value pairs. The lookup helpers either match names exactly through the dictionary or scan all
 * keys comparing trimmed, lower-cased forms, in which case the first match found wins.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using quateza.Sdk.Kiosk.Serialization;
using quateza.Sdk.Kiosk.Stp.Content;

namespace quateza.Sdk.Kiosk
{
    public class ParameterList : SerializableKioskObject
    {
        private IDictionary<string, string> _entries;

        /// <summary>
        /// Starts with an empty dictionary so that Get, Has and Available work on a fresh instance.
        /// </summary>
        public ParameterList()
        {
            this.Entries = new Dictionary<string, string>();
        }

        public IDictionary<string, string> Entries
        {
            get => _entries;
            set => _entries = value;
        }
        public override void SerializeTo(List<DataType> dataTypeList)
        {
            // A null dictionary is replaced on the object itself, so after serializing Entries is
            // non-null.
            if (this.Entries == null)
            {
                this.Entries = new Dictionary<string, string>();
            }
            // Layout: count, then alternating key and value. For example, {a: "1", b: "2"} becomes
            // [2, "a", "1", "b", "2"] in the dictionary's enumeration order.
            dataTypeList.Add(new SignedInt32DataType(this.Entries.Count));
            foreach (KeyValuePair<string, string> entry in this.Entries)
            {
                dataTypeList.Add(new Utf8StringDataType(entry.Key));
                // Null values are written as empty strings, so after a round trip Has reports such
                // an entry as present.
                dataTypeList.Add(new Utf8StringDataType(entry.Value ?? string.Empty));
            }
        }

        public override int DeserializeFrom(List<DataType> dataTypeList, int startIdx)
        {
            // Each entry takes two elements after the count. For example, a count of 2 at index 0
            // reads indexes 1 to 4 and returns 5.
            int nEntries = (int)dataTypeList[startIdx].GetValue();
            int currentIdx = startIdx + 1;
            this.Entries = new Dictionary<string, string>();
            for (int index = 0; index < nEntries; ++index)
            {
                // Dictionary.Add throws on a repeated key, so a list holding the same key twice
                // fails to deserialize.
                this.Entries.Add((string)dataTypeList[currentIdx].GetValue(), (string)dataTypeList[currentIdx + 1].GetValue());
                currentIdx += 2;
            }
            return currentIdx;
        }

        /// <summary>
        /// Returns the value of the parameter with the given name.
        /// When 'ignoreCase' is true, the search compares trimmed, lower-cased strings.
        /// </summary>
        public string Get(string paramName, bool ignoreCase)
        {
            if (Entries != null)
            {
                if (!ignoreCase)
                {
                    // Exact lookup uses the dictionary's own comparer, which for the default
                    // dictionary is case-sensitive.
                    if (Entries.ContainsKey(paramName))
                    {
                        return Entries[paramName];
                    }
                }
                else
                {
                    foreach (var kvp in Entries)
                    {
                        // A linear scan that returns the first key in enumeration order matching
                        // after normalising. For example, " Mode" and "mode" both match "MODE".
                        if (Normalise(kvp.Key).Equals(Normalise(paramName)))
                        {
                            return kvp.Value;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns whether an entry with the given name exists.
        /// When 'ignoreCase' is true, the search compares trimmed, lower-cased strings.
        /// </summary>
        public bool Has(string paramName, bool ignoreCase)
        {
            // Presence is judged by a non-null value, so an entry whose value is null counts as
            // missing.
            return Get(paramName, ignoreCase) != null;
        }

        /// <summary>
        /// Returns a list of all available names.
        /// When 'ignoreCase' is true, duplicate entries will be removed from the result.
        /// </summary>
        public string[] Available(bool ignoreCase)
        {
            // With ignoreCase, the normalised forms are returned instead of the original keys. For
            // example, keys " Foo" and "foo" give ["foo"].
            List<String> list = new List<string>();
            foreach (var kvp in Entries)
            {
                if (!ignoreCase)
                {
                    list.Add(kvp.Key);
                }
                else
                {
                    string normalized = Normalise(kvp.Key);
                    if (!list.Contains(normalized))
                    {
                        list.Add(normalized);
                    }
                }
            }

            return list.ToArray();
        }

        private static string Normalise(string str)
        {
            // ToLower follows the current culture, so case-insensitive matches can depend on the
            // system locale.
            return str.Trim().ToLower();
        }
    }
}
