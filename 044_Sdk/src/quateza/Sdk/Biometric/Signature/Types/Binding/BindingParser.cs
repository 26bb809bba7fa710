/*
 * Turns a binding XML element into the matching binding object by choosing a reader from the
 * element's name.
 */
using System;
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
	public static class BindingParser
	{
	/// <summary>
	/// Name of the element that wraps a binding inside a signature data container.
	/// </summary>
	public const string RootNodeName = "Binding";

	/// <summary>
	/// Names are compared after trimming and without regard to case, but each FromXml then checks
	/// the exact name again, so a name differing only in case passes here and fails there with
	/// ArgumentException; an unknown name throws NotSupportedException.
	/// </summary>
	public static IBinding LoadFromXml(XmlNode bindingElement)
	{
	    if (bindingElement.Name.Trim().Equals("DocumentBinding", StringComparison.InvariantCultureIgnoreCase))
	    {
	      return HashBinding.FromXml((XmlElement) bindingElement);
	    }
	    if (bindingElement.Name.Trim().Equals("TransactionBinding", StringComparison.InvariantCultureIgnoreCase))
	    {
	      return TransactionBinding.FromXml((XmlElement) bindingElement);
	    }
	    if (bindingElement.Name.Trim().Equals("MultiBinding", StringComparison.InvariantCultureIgnoreCase))
	    {
	      return MultiBinding.FromXml((XmlElement) bindingElement);
	    }
	    if (bindingElement.Name.Trim().Equals("GetDocumentBinding", StringComparison.InvariantCultureIgnoreCase))
	    {
	      return HashBinding.FromXmlAlternativeFormat((XmlElement) bindingElement);
	    }
	    throw new NotSupportedException("Xml root \"" + bindingElement.Name.Trim() + "\" is not supported");
	}
	}
}
