/*
 * ApplicationException subtype for template XML errors, passing the message and an optional inner
 * exception straight to the base class.
 */
using System;

namespace quateza.client.Classes.Pdf.TemplateXml
{
    public class TemplateXmlException : ApplicationException
    {
        public TemplateXmlException(string message) : base(message) { }
        public TemplateXmlException(string message, Exception innerException) : base(message, innerException) { }
    }
}
