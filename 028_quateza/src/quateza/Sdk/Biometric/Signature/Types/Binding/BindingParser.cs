/*
 * Picks the IBinding type for an XML node by its trimmed name, compared case-insensitively, and
 * hands the node, cast to XmlElement, to that type's reader; GetDocumentBinding is read as a
 * HashBinding in its alternative format.
 */
using System;
using System.Xml;

namespace quateza.Sdk.Biometric.Signature.Types.Binding
{
  public static class BindingParser
  {
    public static IBinding LoadFromXml(XmlNode bindingElement)
    {
      if (bindingElement.Name.Trim().Equals("HashBinding", StringComparison.InvariantCultureIgnoreCase))
      {
        // Try reading as hash binding
        return HashBinding.FromXml((System.Xml.XmlElement)bindingElement);
      }
      if (bindingElement.Name.Trim().Equals("TransactionBinding", StringComparison.InvariantCultureIgnoreCase))
      {
        // Try reading as transaction binding
        return TransactionBinding.FromXml((System.Xml.XmlElement)bindingElement);
      }
      if (bindingElement.Name.Trim().Equals("MultiBinding", StringComparison.InvariantCultureIgnoreCase))
      {
        // Try reading as multi binding
        return MultiBinding.FromXml((System.Xml.XmlElement)bindingElement);
      }
      if (bindingElement.Name.Trim().Equals("GetDocumentBinding", StringComparison.InvariantCultureIgnoreCase))
      {
        // Try reading as hash binding alternative format
        return HashBinding.FromXmlAlternativeFormat((System.Xml.XmlElement)bindingElement);
      }
      // Any other name is rejected with an exception naming the trimmed value, so callers get no
      // null result to check.
      throw new NotSupportedException("The binding type '" + bindingElement.Name.Trim() + "' is not supported.");
    }
  }
}
