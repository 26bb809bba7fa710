/*
 * Carries only a transaction identifier, written as a TransactionBinding element with one
 * TransactionID child and read back from the same shape.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
	public class TransactionBinding : IBinding
	{
	  public const string XmlRootNode = "TransactionBinding";
  
	  private string _transactionIdentifier;
  
	  public string TransactionIdentifier
	  {
	    get { return _transactionIdentifier; }
	    set { _transactionIdentifier = value; }
	  }
  
	  /// <summary>
	  /// Built the same way as the other bindings: written to a memory stream, flushed, rewound and
	  /// parsed through SafeXmlDocument.
	  /// </summary>
	  public XmlDocument ToXmlDocument()
	  {
	    XmlDocument xmlDocument;
	    using (var ms = new MemoryStream())
	    {
	      using (var xw = new XmlTextWriter(ms, Encoding.UTF8))
	      {
		xw.WriteStartElement("TransactionBinding");
		// The default namespace declared here is the one FromXml uses to find TransactionID.
		xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/09/xmldsig#");
		xw.WriteStartElement("TransactionID");
		xw.WriteString(TransactionIdentifier);
		xw.WriteEndElement();
		xw.WriteEndElement();
		xw.Flush();
		ms.Position = 0;
  
		xmlDocument = SafeXmlDocument.FromStream(ms, false);
	      }
	    }
  
	    return xmlDocument;
	  }
  
	  public static TransactionBinding FromXml(XmlElement root)
	  {
	    if (root == null)
	    {
	      throw new ArgumentException("xml element was not set");
	    }
	    if (!root.Name.Equals("TransactionBinding"))
	    {
	      throw new ArgumentException("xml node is not a DocumentBinding but: " + root.Name);
	    }
  
	    // The identifier is read as raw InnerText without trimming, so surrounding whitespace is
	    // kept; a missing TransactionID child throws NullReferenceException.
	    return new TransactionBinding
	    {
	      TransactionIdentifier = root["TransactionID", root.NamespaceURI].InnerText
	    };
	  }
	}
}
