/*
 * Reads key/value pairs from the appSettings section of a configuration-style XML document. It
 * either builds a dictionary once with ParseXml or searches the document on each Get call through
 * GetAppConfigValue. The static helpers also work on their own with any loaded XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace quateza.Client.Office.Common
{
    public class AppConfig
    {
        private readonly XmlDocument _xml;
        private readonly Dictionary<string, string> _values;

        /// <summary>
        /// With cacheValues true the document is parsed once and not kept, so Get never sees later
        /// edits to it (for example via SetAppConfigValue); with false the document is kept and
        /// searched on every lookup.
        /// </summary>
        public AppConfig(XmlDocument xml, bool cacheValues)
        {
            if (xml == null)
                throw new ApplicationException("xml must not be null");

            if (cacheValues)
            {
                _values = ParseXml(xml);
            }
            else
            {
                _xml = xml;
            }
        }

        public string Get(string key)
        {
            // Cached mode returns null for an absent key; a null key makes the dictionary lookup
            // throw ArgumentNullException.
            if (_values != null)
            {
                if (_values.ContainsKey(key))
                    return _values[key];
                return null;
            }
            else
            {
                return GetAppConfigValue(_xml, key);
            }
        }

        /// <summary>
        /// Unlike GetAppConfigValue, this throws when appSettings is absent; add elements lacking a
        /// key or value attribute are skipped, and for a duplicate key the first one wins.
        /// </summary>
        public static Dictionary<string, string> ParseXml(XmlDocument xml)
        {
            Dictionary<string, string> items = new Dictionary<string, string>();

            if (xml == null)
                throw new ApplicationException("xml must not be null");

            XmlNode node = xml.SelectSingleNode("/configuration/appSettings");
            if (node == null)
                throw new ApplicationException("/configuration/appSettings node not found");

            XmlNodeList values = node.SelectNodes("./add");
            if (values != null)
            {
                foreach (XmlElement value in values)
                {
                    if (value.Attributes["key"] == null || value.Attributes["value"] == null)
                        continue;
                    if (items.ContainsKey(value.Attributes["key"].Value))
                        continue;
                    items.Add(value.Attributes["key"].Value, value.Attributes["value"].Value);
                }
            }
            return items;
        }

        /// <summary>
        /// Returns the value of the first add element whose key matches by case-sensitive ordinal
        /// comparison, or null when none matches or appSettings is missing.
        /// </summary>
        public static string GetAppConfigValue(XmlDocument config, string key)
        {
            XmlNodeList values = config.SelectNodes("/configuration/appSettings/add");
            if (values != null)
            {
                foreach (XmlElement element in values)
                {
                    if (element.Attributes["key"] == null || element.Attributes["key"].Value != key)
                        continue;
                    return element.Attributes["value"].Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Changes only the first matching element in the in-memory document: nothing is saved, no
        /// entry is created, and false means no element had that key.
        /// </summary>
        public static bool SetAppConfigValue(XmlDocument config, string key, string value)
        {
            XmlNodeList values = config.SelectNodes("/configuration/appSettings/add");
            if (values != null)
            {
                foreach (XmlElement element in values)
                {
                    if (element.Attributes["key"] == null || element.Attributes["key"].Value != key)
                        continue;
                    element.Attributes["value"].Value = value;
                    return true;
                }
            }
            return false;
        }
    }
}
