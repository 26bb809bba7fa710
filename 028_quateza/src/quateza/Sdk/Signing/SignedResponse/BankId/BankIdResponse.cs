using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Utilities.Xml;
using System;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace quateza.Sdk.Signing.SignedResponse.BankId
{
    /// <summary>
    /// Class representing a BankID signing response.
    /// </summary>
    public class BankIdResponse : ISignedResponseContent
    {
        private IBinding _binding;
        private XmlDocument _xml;

        /// <summary>
        /// Gets or sets the binding.
        /// </summary>
        /// <value>
        /// The binding.
        /// </value>
        public IBinding Binding { 
            get
            {
                return _binding;
            }
            set
            {
                _binding = value;
            }
        }

        /// <summary>
        /// Returns the <see cref="T:System.Xml.XmlDocument"/> representation of the answer.
        /// </summary>
        /// <returns></returns>
        public XmlDocument ToXml()
        {
            return _xml;
        }

        /// <summary>
        /// Does the actual loading.
        /// </summary>
        /// <param name="xml">The XML.</param>
        public void LoadFromXml(XmlDocument xml)
        {
            if (xml?.DocumentElement == null)
            {
                throw new ArgumentException((StringResourceCache.GetCachedString(-1440390805)));
            }
            // keep the original xml
            _xml = xml;

            // get the root element
            var root = xml.DocumentElement;

            // get values from xml
            var signedData = GetElementValue(root, (StringResourceCache.GetCachedString(-1440417448)));

            // load the signed binding
            var innerDoc = SafeXmlDocument.FromString(Encoding.UTF8.GetString(Convert.FromBase64String(signedData)), false);
            Binding = BindingParser.LoadFromXml(innerDoc.DocumentElement);
        }

        /// <summary>
        /// Returns the element if exists. Otherwise null.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        private XmlElement GetElement(XmlElement root, string elementName)
        {
            // GetElementsByTagName searches all descendants, not only direct children, so the
            // first match anywhere under the root is taken.
            var nl = root.GetElementsByTagName(elementName);
            if (nl.Count > 0)
            {
                return (XmlElement)nl[0];
            }
            return null;
        }

        /// <summary>
        /// Returns the innerText of the element if exists. Otherwise null.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="elementName">Name of the element.</param>
        /// <returns></returns>
        private string GetElementValue(XmlElement root, string elementName)
        {
            var elem = GetElement(root, elementName);
            return (elem != null) ? elem.InnerText : null;
        }
    }
}
