namespace quateza.Sdk.Web.Utilities.Soap
{
    using System.Web.Services.Protocols;
    using System.Xml;

    using quateza.Sdk.Utilities.Xml;

    /// <summary>
    /// Common SoapException functionality.
    /// </summary>
    public static class SoapFault
    {
        /// <summary>
        /// Gets a SoapFault with fault code "Client".
        /// </summary>
        /// <param name="uri">
        /// The uri.
        /// </param>
        /// <param name="webServiceNamespace">
        /// The web service namespace.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <param name="errorNumber">
        /// The error number.
        /// </param>
        /// <param name="errorSource">
        /// The error source.
        /// </param>
        /// <returns>
        /// A SoapFault with fault code "Client".
        /// </returns>
        public static SoapException Client(
            string uri,
            string webServiceNamespace,
            string errorMessage,
            string errorNumber,
            string errorSource)
        {
            // The Client fault code marks the request itself as at fault. Server marks a failure
            // while processing it.
            return CreateSoapFaultException(
                uri,
                webServiceNamespace,
                errorMessage,
                errorNumber,
                errorSource,
                SoapException.ClientFaultCode);
        }

        /// <summary>
        /// Gets a SoapFault with fault code "Server".
        /// </summary>
        /// <param name="uri">
        /// The uri.
        /// </param>
        /// <param name="webServiceNamespace">
        /// The web service namespace.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <param name="errorNumber">
        /// The error number.
        /// </param>
        /// <param name="errorSource">
        /// The error source.
        /// </param>
        /// <returns>
        /// A SoapFault with fault code "Server".
        /// </returns>
        public static SoapException Server(
            string uri,
            string webServiceNamespace,
            string errorMessage,
            string errorNumber,
            string errorSource)
        {
            // Same detail layout as Client; only the fault code differs.
            return CreateSoapFaultException(
                uri,
                webServiceNamespace,
                errorMessage,
                errorNumber,
                errorSource,
                SoapException.ServerFaultCode);
        }

        /// <summary>
        /// Create a detailed fault xml node.
        /// </summary>
        /// <param name="webServiceNamespace">
        /// The web service namespace.
        /// </param>
        /// <param name="errorNumber">
        /// The error number.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <param name="errorSource">
        /// The error source.
        /// </param>
        /// <returns>
        /// Returns a SOAP fault document part.
        /// </returns>
        public static XmlNode CreateFaultXml(
            string webServiceNamespace,
            string errorNumber,
            string errorMessage,
            string errorSource)
        {
            // All nodes are created from this one document so they can be appended to each other.
            var xmlDoc = SafeXmlDocument.NewInstance(false);
            // The outer node takes the SOAP detail element's name and namespace from
            // SoapException. Only the inner elements are placed in webServiceNamespace.
            var detailElementName = xmlDoc.CreateNode(
                XmlNodeType.Element,
                SoapException.DetailElementName.Name,
                SoapException.DetailElementName.Namespace);
            var errorDetailElement = xmlDoc.CreateNode(
                XmlNodeType.Element,
                "ErrorDetail",
                webServiceNamespace);
            var errorNumberHolder = xmlDoc.CreateNode(
                XmlNodeType.Element,
                "ErrorNumber",
                webServiceNamespace);
            // InnerText escapes markup characters, so the text may contain '<' or '&'.
            errorNumberHolder.InnerText = errorNumber;
            var errorMessageHolder = xmlDoc.CreateNode(
                XmlNodeType.Element,
                "ErrorMessage",
                webServiceNamespace);
            errorMessageHolder.InnerText = errorMessage;
            var errorSourceHolder = xmlDoc.CreateNode(
                XmlNodeType.Element,
                "ErrorSource",
                webServiceNamespace);
            errorSourceHolder.InnerText = errorSource;

            // Append order fixes the serialized layout: ErrorNumber, ErrorMessage, ErrorSource
            // inside ErrorDetail inside detail.
            errorDetailElement.AppendChild(errorNumberHolder);
            errorDetailElement.AppendChild(errorMessageHolder);
            errorDetailElement.AppendChild(errorSourceHolder);
            detailElementName.AppendChild(errorDetailElement);

            // The detail node is returned unattached and is never appended to xmlDoc itself.
            return detailElementName;
        }

        /// <summary>
        /// Creates a SoapException object with the given parameters.
        /// </summary>
        /// <param name="uri">
        /// The uri.
        /// </param>
        /// <param name="webServiceNamespace">
        /// The web service namespace.
        /// </param>
        /// <param name="errorMessage">
        /// The error message.
        /// </param>
        /// <param name="errorNumber">
        /// The error number.
        /// </param>
        /// <param name="errorSource">
        /// The error source.
        /// </param>
        /// <param name="faultCode">
        /// The fault code.
        /// </param>
        /// <returns>
        /// A SoapException object with the given parameters.
        /// </returns>
        private static SoapException CreateSoapFaultException(
            string uri,
            string webServiceNamespace,
            string errorMessage,
            string errorNumber,
            string errorSource,
            XmlQualifiedName faultCode)
        {
            // Argument order differs here, because CreateFaultXml takes the number before the
            // message.
            var xmlNode = CreateFaultXml(webServiceNamespace, errorNumber, errorMessage, errorSource);
            // The message serves both as the exception text and as ErrorMessage in the detail. The
            // uri becomes the fault actor.
            return new SoapException(errorMessage, faultCode, uri, xmlNode);
        }
    }
}
