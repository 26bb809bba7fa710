/*
 * Holds a digest of a byte range of some data, with the algorithm, the range's offset and length,
 * and an optional transaction identifier. FromData copies the range and hashes it, while FromHash
 * stores a digest computed elsewhere. ToXmlDocument writes a DocumentBinding element that FromXml
 * reads back, and FromXmlAlternativeFormat reads a GetDocumentBinding element with differently
 * named children.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
	public class HashBinding : IBinding
	{
	  public const string XmlRootNode = "HashBinding";
	  public const string XmlRootAlternativeFormat = "GetDocumentBinding";
  
	  private string _transactionIdentifier;
  
	  public string TransactionIdentifier
	  {
	    get { return _transactionIdentifier; }
	    set { _transactionIdentifier = value; }
	  }
  
	  private byte[] _hash;
  
	  public byte[] Hash
	  {
	    get { return _hash; }
	    set { _hash = value; }
	  }
  
	  /// <summary>
	  /// Written as the enum member name and parsed back ignoring case, so renaming a member breaks
	  /// documents already written.
	  /// </summary>
	  private Digest.DigestAlgorithms _digestAlgorithm;
  
	  public Digest.DigestAlgorithms DigestAlgorithm
	  {
	    get { return _digestAlgorithm; }
	    set { _digestAlgorithm = value; }
	  }
  
	  private long _offset;
  
	  public long Offset
	  {
	    get { return _offset; }
	    set { _offset = value; }
	  }
  
	  private long _length;
  
	  public long Length
	  {
	    get { return _length; }
	    set { _length = value; }
	  }
  
	  /// <summary>
	  /// The element is written to a memory stream and parsed again through SafeXmlDocument; a null
	  /// Hash makes Convert.ToBase64String throw.
	  /// </summary>
	  public virtual XmlDocument ToXmlDocument()
	  {
	    XmlDocument xmlDocument;
	    using (var ms = new MemoryStream())
	    {
	      using (var xw = new XmlTextWriter(ms, Encoding.UTF8))
	      {
		xw.WriteStartElement("DocumentBinding");
		// Writing xmlns puts the element and all its children in this default namespace, which
		// FromXml relies on when it looks up children with root.NamespaceURI.
		xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/09/xmldsig#");
		xw.WriteStartElement("DigestValue");
		xw.WriteAttributeString("encoding", "base64");
		xw.WriteString(Convert.ToBase64String(Hash));
		xw.WriteEndElement();
  
		xw.WriteStartElement("DigestAlgorithm");
		xw.WriteString(DigestAlgorithm.ToString());
		xw.WriteEndElement();
  
		xw.WriteStartElement("Offset");
		xw.WriteString(Offset.ToString(CultureInfo.InvariantCulture));
		xw.WriteEndElement();
  
		xw.WriteStartElement("Length");
		xw.WriteString(Length.ToString(CultureInfo.InvariantCulture));
		xw.WriteEndElement();
  
		// TransactionID is left out when null or empty, and FromXml then returns a null
		// identifier.
		if (!string.IsNullOrEmpty(TransactionIdentifier))
		{
		  xw.WriteStartElement("TransactionID");
		  xw.WriteString(TransactionIdentifier);
		  xw.WriteEndElement();
		}
  
		xw.WriteEndElement();
		// Flushing before rewinding is needed, otherwise bytes still buffered in the writer would
		// be missing from the stream that is parsed.
		xw.Flush();
		ms.Position = 0;
  
		xmlDocument = SafeXmlDocument.FromStream(ms, false);
	      }
	    }
	    return xmlDocument;
	  }

	  /// <summary>
	  /// No checks are made; the array reference is stored as given, and the offset and length are
	  /// not compared with the digest.
	  /// </summary>
	  public static HashBinding FromHash(byte[] hash, Digest.DigestAlgorithms digestAlgorithm, long dataOffset, long dataRange)
	  {
	    HashBinding hb = new HashBinding();
	    hb.Length = dataRange;
	    hb.DigestAlgorithm = digestAlgorithm;
	    hb.Hash = hash;
	    hb.Offset = dataOffset;
            return hb;
	  }
  
	  public static HashBinding FromData(byte[] data, Digest.DigestAlgorithms digestAlgorithm, long dataOffset, long dataRange)
	  {
	    if (data == null) throw new ArgumentNullException("data");
	    // Example: with 10 bytes, offset 2 and range 5 pass since 2 + 5 = 7 is at most 10, and
	    // bytes 2 to 6 are hashed; offset 8 with range 5 gives 13 and throws.
	    if (dataOffset < 0 || dataRange < 0 || dataOffset + dataRange > data.Length) throw new ArgumentOutOfRangeException("dataOffset", "data and dataRange don't match the data parameter");
	    var hblob = new byte[dataRange];
	    Array.Copy(data, dataOffset, hblob, 0, dataRange);
	    return FromHash(new Digest(digestAlgorithm).ComputeHash(hblob), digestAlgorithm, dataOffset, dataRange);
	  }
  
	  public static HashBinding FromData(byte[] data, Digest.DigestAlgorithms digestAlgorithm)
	  {
	    if (data == null) throw new ArgumentNullException("data");
	    return FromData(data, digestAlgorithm, 0, data.Length);
	  }

	  /// <summary>
	  /// A missing required child makes the indexer return null, so the read throws
	  /// NullReferenceException; bad base64, an unknown algorithm or a non-numeric Offset or Length
	  /// throw from the parse calls.
	  /// </summary>
	  public static HashBinding FromXml(XmlElement root)
	  {
	    if (root == null)
	    {
	      throw new ArgumentException("xml element was not set");
	    }
	    if (!root.Name.Equals("DocumentBinding"))
	    {
	      throw new ArgumentException("xml node is not a DocumentBinding but: " + root.Name);
	    }
  
	    string id = null;
	    if (root["TransactionID", root.NamespaceURI] != null)
	      id = root["TransactionID", root.NamespaceURI].InnerText.Trim();
  
	    return new HashBinding()
	        {
	          Hash = Convert.FromBase64String(root["DigestValue", root.NamespaceURI].InnerText.Trim()),
	          DigestAlgorithm =
	            (Digest.DigestAlgorithms) Enum.Parse(typeof (Digest.DigestAlgorithms),
	                                                 root["DigestAlgorithm", root.NamespaceURI].InnerText.Trim(), true),
	          Offset = long.Parse(root["Offset", root.NamespaceURI].InnerText.Trim(), CultureInfo.InvariantCulture),
	          Length = long.Parse(root["Length", root.NamespaceURI].InnerText.Trim(), CultureInfo.InvariantCulture),
	          TransactionIdentifier = id
	        };
    }

	  /// <summary>
	  /// Unprefixed names in SelectSingleNode match only children in no namespace, and the
	  /// identifier is set to an empty string rather than null.
	  /// </summary>
	  public static HashBinding FromXmlAlternativeFormat(XmlElement root)
	  {
	    if (root == null)
	    {
	      throw new ArgumentException("xml element was not set");
	    }
	    if (!root.Name.Equals("GetDocumentBinding"))
	    {
	      throw new ArgumentException("xml node is not a DocumentBinding but: " + root.Name);
	    }

	    return new HashBinding()
	    {
	      Hash = Convert.FromBase64String(root.SelectSingleNode("DigestValueBase64Binary").InnerText.Trim()),
	      DigestAlgorithm =
		(Digest.DigestAlgorithms)
		Enum.Parse(typeof(Digest.DigestAlgorithms),
			    root.SelectSingleNode("DigestMethodAlgorithm").InnerText.Trim(), true),
	      Offset = long.Parse(root.SelectSingleNode("Offset").InnerText.Trim(), CultureInfo.InvariantCulture),
	      Length = long.Parse(root.SelectSingleNode("Length").InnerText.Trim(), CultureInfo.InvariantCulture),
	      TransactionIdentifier = string.Empty
	    };
    }
	}
}
