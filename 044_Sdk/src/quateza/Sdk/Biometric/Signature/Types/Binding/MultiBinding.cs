/*
 * Groups several bindings under one MultiBinding element, writing each child's own XML inside it;
 * reading back collects only DocumentBinding elements as HashBinding objects.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
	public class MultiBinding : IBinding
	{
	  public const string XmlRootNode = "MultiBinding";
	  
	  /// <summary>
	  /// Starts with an empty list, so Bindings is not null unless a caller sets it so.
	  /// </summary>
	  public MultiBinding()
	  {
	    Bindings = new List<IBinding>();
	  }

	  private List<IBinding> _bindings;
  
	  public List<IBinding> Bindings
	  {
	    get { return _bindings; }
	    set { _bindings = value; }
	  }
  
	  public virtual XmlDocument ToXmlDocument()
	  {
	    if (Bindings == null || Bindings.Count <= 0) throw new ApplicationException("there are no bindings");
	    // A single binding is written as that binding's own document with no MultiBinding wrapper,
	    // so reading it back yields that binding's type, not a MultiBinding.
	    if (Bindings.Count == 1) return Bindings[0].ToXmlDocument();
  
	    XmlDocument xmlDocument;
	    using (var ms = new MemoryStream())
	    {
	      using (var xw = new XmlTextWriter(ms, Encoding.UTF8))
	      {
		xw.WriteStartElement("MultiBinding");
		xw.WriteAttributeString("xmlns", "http://www.w3.org/2000/09/xmldsig#");
  
		foreach (var b in Bindings)
		{
		  // WriteRaw inserts the child XML unescaped; each child keeps its own xmlns declaration.
		  xw.WriteRaw(b.ToXmlDocument().OuterXml);
		}
  
		xw.WriteEndElement();
		xw.Flush();
		ms.Position = 0;
		xmlDocument = SafeXmlDocument.FromStream(ms, false);
	      }
	    }
  
	    return xmlDocument;
	  }

	  public static MultiBinding FromXml(XmlElement root)
	  {
	    if (root == null)
	    {
	      throw new ArgumentException("xml element was not set");
	    }
	    if (!root.Name.Equals("MultiBinding"))
	    {
	      throw new ArgumentException("xml node is not a MultiBinding but: " + root.Name);
	    }
  
	    var list = new List<IBinding>();
	    // Matches by qualified name at any depth below root, in document order.
	    var bindingList = root.GetElementsByTagName("DocumentBinding");
	    if (bindingList != null)
	    {
	      foreach (var node in bindingList)
	      {
		list.Add(HashBinding.FromXml(node as XmlElement));
	      }
	    }
	    return new MultiBinding
	    {
	      Bindings = list
	    };
	  }
	}
}
