using System;
using System.Linq;
using System.ServiceModel;
using System.Xml;
using System.Xml.Linq;
using TeldaBex.SSP.Process;

namespace TeldaBex.SignatureHandlers
{
    /// <summary>
    /// Calls the workstep controller of the signature server at the URL the page gives and reads
    /// its WorkstepControllerResult.
    /// </summary>
    internal static class SspConnection
    {
        internal const string TransactionInformation = "";

        internal static ProcessWorkstepControllerSoapClient Create(string url)
        {
            var binding = new BasicHttpBinding(url.StartsWith("https", StringComparison.OrdinalIgnoreCase) ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None)
            {
                MaxReceivedMessageSize = int.MaxValue,
                ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                SendTimeout = TimeSpan.FromMinutes(5)
            };
            return new ProcessWorkstepControllerSoapClient(binding, new EndpointAddress(url));
        }

        /// <summary>
        /// Returns the OkInfo of the result; a failed result throws its error message.
        /// </summary>
        internal static XElement Call(string url, Func<ProcessWorkstepControllerSoapClient, string> operation)
        {
            var client = Create(url);
            try
            {
                XElement result = XElement.Parse(operation(client));
                client.Close();
                if ((string)result.Element("Result") != "true")
                {
                    XElement error = result.Element("errorInfo");
                    throw new TeldaBexException(1, "ERROR: " + ((string)error?.Element("ErrorMessage") ?? (string)error?.Element("ErrorID") ?? "Server error!"));
                }
                return result.Element("OkInfo") ?? new XElement("OkInfo");
            }
            catch
            {
                client.Abort();
                throw;
            }
        }

        /// <summary>
        /// The base64 value of the first element with the name in the OkInfo.
        /// </summary>
        internal static byte[] Base64(XElement okInfo, string name)
        {
            XElement element = okInfo.DescendantsAndSelf(name).FirstOrDefault();
            if (element == null)
            {
                throw new TeldaBexException(1, "ERROR: " + name + " missing in the server answer!");
            }
            return Convert.FromBase64String(element.Value.Trim());
        }
    }
}
