/*
 * Parses XML text or bytes into LINQ to XML trees through an XmlReader that ignores DTDs.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;

namespace quateza.Sdk.Utilities.Xml
{
  /// <summary>
  /// Internal helpers for XML, used for _some_ of our SDKs.
  /// </summary>
  public static class XmlUtils
  {
    /// <summary>
    /// Null or empty content throws ArgumentException when throwIfNull is true, and returns null
    /// otherwise.
    /// </summary>
    public static XElement LoadDtdSafeXElement(string content, bool throwIfNull = true) {
      if (string.IsNullOrEmpty(content)) {
        if (true == throwIfNull) {
          throw new ArgumentException("The passed string must not be null or empty!");
        } else { 
          return null;
        }
      }
    
      // Ignore skips the DOCTYPE instead of throwing, so entities declared there are never
      // expanded.
      XmlReaderSettings readerSettings = new XmlReaderSettings {DtdProcessing = DtdProcessing.Ignore};
      using (StringReader reader = new StringReader(content)) {
        return XElement.Load(XmlReader.Create(reader, readerSettings));
      }
    }

    public static XDocument LoadDtdSafeXDocument(byte[] content)
    {
      if (null == content)
      {
        throw new ArgumentException("The passed string must not be null!");
      }

      XmlReaderSettings readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore };
      using (MemoryStream reader = new MemoryStream(content))
      {
        // Unlike the XElement loader, this keeps insignificant whitespace in the tree.
        return XDocument.Load(XmlReader.Create(reader, readerSettings), LoadOptions.PreserveWhitespace);
      }
    }
  }
}
