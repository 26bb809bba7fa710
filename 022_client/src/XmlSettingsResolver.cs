/*
 * Reads key/value pairs from the app settings section of an XML config document. A resolver either
 * copies all pairs into a dictionary at construction or keeps the document and searches it on
 * every GetValue call. The static helpers read, search or change pairs directly in a given
 * document.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using log4net;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Xml;

public sealed class XmlSettingsResolver
{
  /// <summary>
  /// Exactly one of settings and document is set, chosen by the preload flag; GetValue branches on
  /// whether settings is null.
  /// </summary>
  private readonly Dictionary<string, string> settings;

  private readonly XmlDocument document;

  public XmlSettingsResolver(XmlDocument xmlDocument, bool preload)
  {
    if (xmlDocument == null)
    {
      throw new ConfigException("Xml document cannot be null.");
    }

    if (preload)
    {
      // With preload, later changes to the document are not seen by GetValue.
      settings = LoadAttributeMap(xmlDocument);
    }
    else
    {
      document = xmlDocument;
    }
  }

  public string GetValue(string key)
  {
    if (settings == null)
    {
      return FindValue(document, key);
    }
    else
    {
      if (settings.ContainsKey(key))
      {
        return settings[key];
      }
      else
      {
        // An unknown key gives null in both modes.
        return null;
      }
    }
  }

  public static Dictionary<string, string> LoadAttributeMap(XmlDocument xmlDocument)
  {
    if (xmlDocument == null)
    {
      throw new ConfigException("Xml document cannot be null.");
    }

    var appSettingsNode = xmlDocument.SelectSingleNode(SafeXmlDocument.AppSettingsPath);

    if (appSettingsNode == null)
    {
      throw new ConfigException("Could not find a valid app settings node in config file.");
    }

    Dictionary<string, string> map = new Dictionary<string, string>();
    // Nodes lacking the key or value attribute are skipped. When a key repeats, the first node
    // wins: two nodes with key a and values 1, then 2, map a to 1.
    foreach (XmlNode node in appSettingsNode.SelectNodes(SafeXmlDocument.AppSettingAppKeyPath))
    {
      // we don't want duplicates
      if (node.Attributes[SafeXmlDocument.AppSettingKeyNodeName] != null && node.Attributes[SafeXmlDocument.AppSettingAppKeyValueName] != null
          && !map.ContainsKey(node.Attributes[SafeXmlDocument.AppSettingKeyNodeName].Value))
      {
        map.Add(node.Attributes[SafeXmlDocument.AppSettingKeyNodeName].Value, node.Attributes[SafeXmlDocument.AppSettingAppKeyValueName].Value);
      }
    }

    return map;
  }

  public static string FindValue(XmlDocument xmlDocument, string key)
  {
    // Returns the value of the first node whose key matches, or null when none does.
    foreach (XmlNode node in xmlDocument.SelectNodes(SafeXmlDocument.AppSettingAppKeyPath))
    {
      if (node.Attributes[SafeXmlDocument.AppSettingKeyNodeName] != null && node.Attributes[SafeXmlDocument.AppSettingKeyNodeName].Value == key)
      {
        return node.Attributes[SafeXmlDocument.AppSettingAppKeyValueName].Value;
      }
    }

    return null;
  }

  public static bool TrySetValue(XmlDocument xmlDocument, string key, string value)
  {
    // Only the first matching node changes, and only in memory, so the caller must save the
    // document to keep the change. A result of false means no node had the key.
    foreach (XmlNode node in xmlDocument.SelectNodes(SafeXmlDocument.AppSettingAppKeyPath))
    {
      if (node.Attributes[SafeXmlDocument.AppSettingKeyNodeName] != null && node.Attributes[SafeXmlDocument.AppSettingKeyNodeName].Value == key)
      {
        node.Attributes[SafeXmlDocument.AppSettingAppKeyValueName].Value = value;
        return true;
      }
    }

    return false;
  }

  public sealed class ConfigException : System.ApplicationException
  {
    public ConfigException()
    {
    }

    public ConfigException(string message)
      : base(message)
    {
    }

    public ConfigException(string message, System.Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
