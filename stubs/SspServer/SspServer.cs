// Stand-in for the signature server that TeldaBex's signature handlers call: the SOAP service
// WorkstepController.Process.asmx (namespace http://com.quateza.server.workstepController.Process/) and the
// licence service beside it. Written from TeldaBex's calls, not from the server. It holds worksteps in
// memory (a document, whether the signer must first authenticate with a certificate, a certificate
// filter) and answers the operations TeldaBex uses with a WorkstepControllerResult:
// GetWorkstepInformation_v2, PrepareAuthentication_v1 / AuthenticateForWorkstep_v1 (a challenge signed with
// the certificate), PrepareSignWorkstepDocument_v2 / FinalizeSignWorkstepDocument_v2 (the document hash
// signed with the certificate, checked), RetrieveDocumentHashForDocumentBinding_v2 / SignWorkstepDocument_v2
// (a pad signature bound to the document hash). The licence service always refuses (ERR0016, no licence
// available). Listens on 127.0.0.1 with the port it is given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace SspServer
{
    public sealed class Workstep
    {
        public byte[] Document = Encoding.UTF8.GetBytes("%PDF-1.4 document of the workstep");
        public bool RequiresAuthentication;
        public string[] PermittedThumbprints = new string[0];
        internal byte[] Challenge;
        internal X509Certificate2 Certificate;
        internal bool Authenticated;
        /// <summary>Signatures applied: the signer's certificate subject or the pad's signature data.</summary>
        public List<string> Signatures = new List<string>();
    }

    public sealed class SspServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://com.quateza.server.workstepController.Process/";

        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        public Dictionary<string, Workstep> Worksteps { get; } = new Dictionary<string, Workstep>();

        public string Url { get; }

        public SspServer(int port)
        {
            Url = "http://127.0.0.1:" + port + "/ssp/WorkstepController.Process.asmx";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public SspServer Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "SSP stand-in" };
            _thread.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string reply;
            try
            {
                XElement request = XDocument.Load(context.Request.InputStream).Root;
                if (context.Request.Url.AbsolutePath.StartsWith("/licence/"))
                {
                    context.Response.StatusCode = 500;
                    reply = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Soap + "Fault",
                        new XElement("faultcode", "soap:Server"), new XElement("faultstring", "ERR0016: no licence available")))).ToString();
                }
                else
                {
                    XElement call = request.Element(Soap + "Body").Elements().First();
                    Func<string, string> argument = name => (string)call.Elements().FirstOrDefault(x => x.Name.LocalName == name);
                    string result;
                    try
                    {
                        result = Ok(Run(call.Name.LocalName, argument));
                    }
                    catch (Exception exc)
                    {
                        result = new XElement("WorkstepControllerResult", new XAttribute("version", "1.0"), new XElement("Result", "false"),
                            new XElement("errorInfo", new XElement("ErrorID", "ERR0001"), new XElement("ErrorMessage", exc.Message))).ToString();
                    }
                    reply = new XElement(Soap + "Envelope", new XElement(Soap + "Body", new XElement(Service + (call.Name.LocalName + "Response"),
                        new XElement(Service + (call.Name.LocalName + "Result"), result)))).ToString();
                }
            }
            catch (Exception exc)
            {
                context.Response.StatusCode = 400;
                reply = exc.Message;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static string Ok(XElement okInfo)
        {
            return new XElement("WorkstepControllerResult", new XAttribute("version", "1.0"), new XElement("Result", "true"), new XElement("OkInfo", okInfo)).ToString();
        }

        private XElement Run(string operation, Func<string, string> argument)
        {
            Workstep workstep;
            lock (Worksteps)
            {
                if (!Worksteps.TryGetValue(argument("workstepId") ?? "", out workstep))
                {
                    throw new InvalidOperationException("Unknown workstep " + argument("workstepId"));
                }
            }
            lock (workstep)
            {
                switch (operation)
                {
                    case "GetWorkstepInformation_v2":
                        return new XElement("workstepInformation", new XElement("CertificateFilter",
                            new XElement("PermittedCertificateThumbprints", string.Join(";", workstep.PermittedThumbprints))));
                    case "PrepareAuthentication_v1":
                        workstep.Certificate = Certificate(XElement.Parse(argument("prepareAuthenticationInformation")));
                        workstep.Challenge = Guid.NewGuid().ToByteArray();
                        return new XElement("challenge", Convert.ToBase64String(workstep.Challenge));
                    case "AuthenticateForWorkstep_v1":
                        string signature = (string)XElement.Parse(argument("code")).Element("signature");
                        if (workstep.Challenge == null || !Verify(workstep.Certificate, workstep.Challenge, signature))
                        {
                            throw new InvalidOperationException("Authentication failed");
                        }
                        workstep.Authenticated = true;
                        return null;
                    case "PrepareSignWorkstepDocument_v2":
                        if (workstep.RequiresAuthentication && !workstep.Authenticated)
                        {
                            throw new InvalidOperationException("Authentication required");
                        }
                        return new XElement("documentHash", Convert.ToBase64String(Hash(workstep.Document)));
                    case "FinalizeSignWorkstepDocument_v2":
                        XElement config = XElement.Parse(argument("signatureConfig"));
                        X509Certificate2 certificate = Certificate(config);
                        if (!Verify(certificate, workstep.Document, (string)config.Element("signatureValue")))
                        {
                            throw new InvalidOperationException("Signature does not match the document");
                        }
                        workstep.Signatures.Add(certificate.Subject);
                        return null;
                    case "RetrieveDocumentHashForDocumentBinding_v2":
                        return new XElement("documentHash", Convert.ToBase64String(Hash(workstep.Document)));
                    case "SignWorkstepDocument_v2":
                        XElement pad = XElement.Parse(argument("signatureConfig"));
                        if (string.IsNullOrEmpty((string)pad.Element("sigData")) || string.IsNullOrEmpty((string)pad.Element("image")))
                        {
                            throw new InvalidOperationException("Signature data missing");
                        }
                        workstep.Signatures.Add((string)pad.Element("sigData"));
                        return null;
                    default:
                        throw new NotSupportedException(operation + " is not served by this stand-in");
                }
            }
        }

        private static X509Certificate2 Certificate(XElement config)
        {
            return new X509Certificate2(Convert.FromBase64String((string)config.Element("signingCert")));
        }

        private static byte[] Hash(byte[] data)
        {
            using (var sha = SHA256.Create())
            {
                return sha.ComputeHash(data);
            }
        }

        private static bool Verify(X509Certificate2 certificate, byte[] data, string signature)
        {
            using (RSA key = certificate.GetRSAPublicKey())
            {
                return key.VerifyHash(Hash(data), Convert.FromBase64String(signature ?? ""), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
            }
        }
    }
}
