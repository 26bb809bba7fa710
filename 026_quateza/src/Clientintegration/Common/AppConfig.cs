/*
 * Reads and updates appSettings key/value entries in a .NET-style XML config document. An
 * AppConfig instance works in one of two modes chosen at construction: it either parses all
 * entries once into a dictionary, or keeps the document and searches it on every Get. The static
 * helpers can also be used directly on any XmlDocument, as ClientInfo does for the converter
 * config. In both modes the first entry with a given key is the one returned.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace quateza.Clientintegration.Common {
  public class AppConfig {

    public class AppConfigException : System.ApplicationException {
      public AppConfigException() { }
      public AppConfigException(string message) : base(message) { }
      public AppConfigException(string message, Exception innerException) : base(message, innerException) { }
    }

    private Dictionary<string, string> _values;
    private XmlDocument _xml;

    /// <summary>
    /// In cache mode a missing /configuration/appSettings node makes the constructor throw, while
    /// in XML mode the same document only makes Get return null.
    /// </summary>
    public AppConfig(XmlDocument xml, bool cacheValues) {
      if (xml == null) {
        throw new AppConfigException("xml must not be null");
      }

      if (cacheValues) {
        _values = ParseXML(xml);
      }
      else {
        _xml = xml;
      }
    }

    public string Get(string key) {
      // An unknown key returns null rather than throwing; a null key in this mode throws from
      // ContainsKey.
      if (_values != null) { // cache-mode
        return _values.ContainsKey(key) ? _values[key] : null;
      }
      else { // xml-mode
        return GetAppConfigValue(_xml, key);
      }
    }

    public static Dictionary<string,string> ParseXML(XmlDocument xml) {
      if (xml == null) {
        throw new AppConfigException("xml must not be null");
      }

      // fnd the appSettings node
      XmlNode appSettingsNode = xml.SelectSingleNode("/configuration/appSettings");
      if (appSettingsNode == null) {
        throw new AppConfigException("/configuration/appSettings node not found");
      }

      Dictionary<string, string> values = new Dictionary<string,string>();

      foreach (XmlNode node in appSettingsNode.SelectNodes("./add")) {
        // Entries lacking a key or value attribute are skipped, and a repeated key keeps its first
        // value, so add key="a" value="1" followed by add key="a" value="2" yields a=1.
        if(node.Attributes["key"] != null && node.Attributes["value"] != null && !values.ContainsKey(node.Attributes["key"].Value)) {
          values.Add(node.Attributes["key"].Value, node.Attributes["value"].Value);
        }
      }

      return values;
    }

    public static string GetAppConfigValue(XmlDocument config, string key) {
      // iterate the add entries, searching for a matching key
      foreach (XmlNode node in config.SelectNodes("/configuration/appSettings/add")) {
        if (node.Attributes["key"] != null && node.Attributes["key"].Value == key) {
          return node.Attributes["value"].Value;
        }
      }
      return null;
    }

    /// <summary>
    /// Only the in-memory document is changed, and only the first matching entry; nothing is
    /// written to disk and a missing key is not added but reported as false.
    /// </summary>
    public static bool SetAppConfigValue(XmlDocument config, string key, string value) {
      // iterate the add entries, searching for a matching key
      foreach (XmlNode node in config.SelectNodes("/configuration/appSettings/add")) {
        if (node.Attributes["key"] != null && node.Attributes["key"].Value == key) {
          node.Attributes["value"].Value = value;
          return true;
        }
      }

      return false;
    }

  }

}
