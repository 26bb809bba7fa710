using System.Web.Services.Protocols;
using System.Xml;
using quateza.Sdk.Utilities.Xml;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Utilities.Soap
{
    /// <summary>
    /// Utility class for creating custom SOAP faults.
    /// </summary>
    public static class SoapFault
    {
        /// <summary>
        /// Creates a custom client SOAP fault.
        /// </summary>
        /// <param name="uri">The succinct source for the exception.</param>
        /// <param name="webServiceNamespace">The web service namespace.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorNumber">The error number.</param>
        /// <param name="errorSource">The error source.</param>
        /// <returns>A SoapException representing this fault.</returns>
        public static SoapException Client(string uri, string webServiceNamespace, string errorMessage, string errorNumber, string errorSource)
        {
            // Client fault code: the fault is reported as caused by the request.
            return Init(uri, webServiceNamespace, errorMessage, errorNumber, errorSource, SoapException.ClientFaultCode);
        }

        /// <summary>
        /// Creates a custom server SOAP fault.
        /// </summary>
        /// <param name="uri">The succinct source for the exception.</param>
        /// <param name="webServiceNamespace">The web service namespace.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorNumber">The error number.</param>
        /// <param name="errorSource">The error source.</param>
        /// <returns>A SoapException representing this fault.</returns>
        public static SoapException Server(string uri, string webServiceNamespace, string errorMessage, string errorNumber, string errorSource)
        {
            // Server fault code: the fault is reported as caused by processing on the server.
            return Init(uri, webServiceNamespace, errorMessage, errorNumber, errorSource, SoapException.ServerFaultCode);
        }

        /// <summary>
        /// Creates a XML representation of the SOAP fault.
        /// </summary>
        /// <param name="webServiceNamespace">The web service namespace.</param>
        /// <param name="errorNumber">The error number.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorSource">The error source.</param>
        /// <returns>A XML representation of the fault.</returns>
        public static XmlNode CreateFaultXml(string webServiceNamespace, string errorNumber, string errorMessage, string errorSource)
        {
            // CreateFaultXml checks for client/server faults by checking if the document element in the details node matches the namespace/localname of SoapException.DetailElementName (so "detail", http://schemas.xmlsoap.org/soap/envelope/).
            // As such this target element has to be precise, because the CreateFaultXml construct a node around the actual value we pass in GetFaultXml (basically CreateFaultXml creates <detail><PassedNode /></detail>)
            var document = SafeXmlDocument.NewInstance(false);
            // This outer element must use exactly the name and namespace of
            // SoapException.DetailElementName. A SoapException only treats a node as its detail
            // element when both match.
            var faultXml = document.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            // The child elements live in the caller's service namespace so clients can read them
            // against that namespace.
            var detail = document.CreateNode(XmlNodeType.Element, "DocSignerError", webServiceNamespace);
            var errNumber = document.CreateNode(XmlNodeType.Element, "ErrorNumber", webServiceNamespace);
            // InnerText escapes the markup, so message text with '<' or '&' stays literal text.
            errNumber.InnerText = errorNumber;
            var errDescription = document.CreateNode(XmlNodeType.Element, "ErrorDescription", webServiceNamespace);
            errDescription.InnerText = errorMessage;
            var errSource = document.CreateNode(XmlNodeType.Element, "ErrorSource", webServiceNamespace);
            errSource.InnerText = errorSource;

            // Order matters to readers that expect ErrorNumber, then ErrorDescription, then
            // ErrorSource.
            detail.AppendChild(errNumber);
            detail.AppendChild(errDescription);
            detail.AppendChild(errSource);
            faultXml.AppendChild(detail);

            return faultXml;
        }

        /// <summary>
        /// Initializes a custom SOAP fault.
        /// </summary>
        /// <param name="uri">The succinct source for the exception.</param>
        /// <param name="webServiceNamespace">The web service namespace.</param>
        /// <param name="errorMessage">The error message.</param>
        /// <param name="errorNumber">The error number.</param>
        /// <param name="errorSource">The error source.</param>
        /// <param name="faultCode">The fault code.</param>
        /// <returns>A SoapException representing this fault.</returns>
        private static SoapException Init(string uri, string webServiceNamespace, string errorMessage, string errorNumber, string errorSource, XmlQualifiedName faultCode)
        {
            var faultXml = CreateFaultXml(webServiceNamespace, errorNumber, errorMessage, errorSource);
            // The same message is used both as the exception text and inside the detail.
            return new SoapException(errorMessage, faultCode, uri, faultXml);
        }
    }
}
