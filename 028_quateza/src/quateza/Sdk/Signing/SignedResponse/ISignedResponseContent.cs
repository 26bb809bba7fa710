using System;
using System.Xml;

namespace quateza.Sdk.Signing.SignedResponse
{
    /// <summary>
    /// Defines the interface that all <code>SignedResponseContents</code> should implement.
    /// </summary>
    public interface ISignedResponseContent
    {
        /// <summary>
        /// Returns the <code>SignedResponseContent</code> as XML.
        /// </summary>
        /// <returns>An XML representation of the <code>SignedResponseContent</code>.</returns>
        XmlDocument ToXml();

        /// <summary>
        /// Loads the <code>SignedResponseContent</code> from XML.
        /// Throws a <code>DeserializationException</code> if the XML is not correctly formatted.
        /// Throws a <code>ArgumentNullException</code> if the XML is null.
        /// Throws a <code>InvalidOperationException</code> if the <code>SignedResponseContent</code> is not validated.
        /// </summary>
        /// <param name="xml">An XML representation of the <code>SignedResponseContent</code>.</param>
        void LoadFromXml(XmlDocument xml);
    }
}
