/*
 * Reads a signed response whose XML carries a base64-encoded binding document. LoadFromXml keeps
 * the given XML for ToXml, decodes the first BindingData element's text as UTF-8 XML and passes
 * its root to BindingParser to set Binding. ToXml returns null until LoadFromXml has run.
 */
using System;
using System.Text;
using System.Xml;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk.Signing.SignedResponse.BankId
{
    public class BankIdResponse : ISignedResponseContent
    {
        private IBinding _binding;

        public IBinding Binding
        {
            get
            {
                return _binding;
            }
            set
            {
                _binding = value;
            }
        }
        private XmlDocument _xml;

        /// <summary>
        /// Returns the same document instance passed to LoadFromXml, not a rebuilt one.
        /// </summary>
        public XmlDocument ToXml()
        {
            return _xml;
        }


        public void LoadFromXml(XmlDocument xml)
        {
            if (xml?.DocumentElement == null)
                throw new ArgumentException("xml is null or does not contain a document root element");

            _xml = xml;

            var xBindingData = xml.DocumentElement;
            // When no BindingData element exists, this is null and Convert.FromBase64String then
            // throws ArgumentNullException.
            var bindingContentBase64 = GetTagElementContent(xBindingData, "BindingData");

            var xBindingDoc = SafeXmlDocument.FromString(
              Encoding.UTF8.GetString(Convert.FromBase64String(bindingContentBase64)), false);
            Binding = quateza.Sdk.Biometric.Signature.Types.Binding.BindingParser.LoadFromXml(xBindingDoc.DocumentElement);
        }

        private XmlElement GetTagElement(XmlElement xMainElement, string tagName)
        {
            {
                // GetElementsByTagName searches all descendants, not only direct children, and
                // matches the qualified name, so the first match in document order wins.
                var xNodes = xMainElement.GetElementsByTagName(tagName);
                if (xNodes.Count > 0)
                    return (XmlElement)xNodes[0];
            }
            return null;
        }

        private string GetTagElementContent(XmlElement xMainElement, string tagName)
        {
            var xElement = GetTagElement(xMainElement, tagName);
            if (xElement == null) return null;
            return xElement.InnerText;
        }
    }
}
