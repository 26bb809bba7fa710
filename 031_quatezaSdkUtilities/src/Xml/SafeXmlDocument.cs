using System.IO;
using System.Xml;

namespace quateza.Sdk.Utilities.Xml
{
  /// <summary>
  ///   Provides methods for creating XmlDocuments without Xml External Entity vulnerabilities.
  /// </summary>
  public static class SafeXmlDocument
  {
    /// <summary>
    ///   The appSettings entries of a .NET configuration file: &lt;add key="..." value="..."/&gt;.
    /// </summary>
    public const string AppSettingsPath = "/configuration/appSettings";
    public const string AppSettingAppKeyPath = "/configuration/appSettings/add";
    public const string AppSettingKeyNodeName = "key";
    public const string AppSettingAppKeyValueName = "value";

    /// <summary>
    ///   Creates an instance of a safely configured XmlDocument.
    /// </summary>
    public static XmlDocument NewInstance(bool preserveWhitespace = false)
    {
      // With XmlResolver null, external entities and DTDs referenced by URI are not fetched during
      // Load or LoadXml.
      var doc = new XmlDocument();
      doc.PreserveWhitespace = preserveWhitespace;
      // Every factory method goes through NewInstance, so this setting applies to all of them.
      doc.XmlResolver = null; // disable external entity resolution
      return doc;
    }

    /// <summary>
    ///   Creates a safe XmlDocument from a stream.
    /// </summary>
    public static XmlDocument FromStream(Stream stream, bool preserveWhitespace = false)
    {
      var doc = NewInstance(preserveWhitespace);
      doc.Load(stream);
      return doc;
    }

    /// <summary>
    ///   Creates a safe XmlDocument from a byte array.
    /// </summary>
    public static XmlDocument FromBytes(byte[] xmlData, bool preserveWhitespace = false)
    {
      // The stream is disposed after loading, which is fine because XmlDocument has read it
      // completely by then.
      using (var stream = new MemoryStream(xmlData))
      {
        return FromStream(stream, preserveWhitespace);
      }
    }

    /// <summary>
    ///   Creates a safe XmlDocument from a string.
    /// </summary>
    public static XmlDocument FromString(string xmlString, bool preserveWhitespace = false)
    {
      var doc = NewInstance(preserveWhitespace);
      doc.LoadXml(xmlString);
      return doc;
    }

    /// <summary>
    ///   Creates a safe XmlDocument from a file path.
    /// </summary>
    public static XmlDocument FromFile(string filePath, bool preserveWhitespace = false)
    {
      var doc = NewInstance(preserveWhitespace);
      doc.Load(filePath);
      return doc;
    }
  }
}
