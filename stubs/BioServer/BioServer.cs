// Stand-in for the BioServer, the biometric server the client enrols signers with and checks signatures
// against: its SOAP services WebServiceUserAndProfile and WebServiceBiometricPart (namespace
// http://wwww.quateza.com/biometricserver/, document/literal, wrapped). Written from the client's calls
// (BioServerUserProfileClient, BiometricSoapClient, BioUserService), not from the server. It keeps users and
// their profiles in memory and answers the operations the client uses:
// User_Add_v1, User_Resume_v1, User_GetInfo_v1, User_GetInfosFromAllProfiles_v1, Profile_Add_v1,
// Profile_Resume_v1, EnrollDynamicProfile_v3 and VerifyUserBySignatureDynamicToDynamic_v1.
// Unknown users or profiles in the user and profile service are SOAP faults; adding a user that exists is
// an error result with error code 0 (the value the enrolment dialog reads as "the user exists, go on").
// The biometric service answers with the error codes the client handles (EmptyArgumentError, ProfileUnknown,
// BioUserUnknown, BioUserInactive, NoProfileToCompare).
// Enrolment: every signature sent is stored in the profile and the enrolment is complete at once.
// Verification - a plain rule of this stand-in, no biometric matching: the signature XML
// (SignatureDataContainer) is read into its points, and four figures are taken from it: the number of
// points, the width and height of their bounding box and the time from the first point to the last. The
// signature matches when, for one signature enrolled in an active profile of the user, each figure lies
// within Tolerance (25%) of the enrolled one; the score is 1 minus the largest relative difference
// (at least 0). Listens on 127.0.0.1 with the port it is given.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using quateza.Sdk.Biometric.Signature.Types.Signature;

namespace BioServer
{
    internal sealed class BioProfile
    {
        public string Id = Guid.NewGuid().ToString("N");
        public string Name;
        public bool Active;
        /// <summary>Figures of the enrolled signatures: points, width, height, duration.</summary>
        public List<double[]> Enrolled = new List<double[]>();
    }

    internal sealed class BioUser
    {
        public string DisplayName;
        public bool Active;
        public List<BioProfile> Profiles = new List<BioProfile>();
    }

    public sealed class BioServer : IDisposable
    {
        public const double Tolerance = 0.25;

        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Service = "http://wwww.quateza.com/biometricserver/";

        private readonly HttpListener _listener = new HttpListener();
        private Thread _thread;

        private Dictionary<string, BioUser> Users { get; } = new Dictionary<string, BioUser>();

        /// <summary>The setting BioUserHandlingUrl.</summary>
        public string UserProfileUrl { get; }

        /// <summary>The setting BioBiometricPartUrl.</summary>
        public string BiometricUrl { get; }

        public BioServer(int port)
        {
            UserProfileUrl = "http://127.0.0.1:" + port + "/BioServer/WebServiceUserAndProfile.asmx";
            BiometricUrl = "http://127.0.0.1:" + port + "/BioServer/WebServiceBiometricPart.asmx";
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public BioServer Start()
        {
            _listener.Start();
            _thread = new Thread(Serve) { IsBackground = true, Name = "BioServer stand-in" };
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
            XElement reply;
            try
            {
                XElement call = XDocument.Load(context.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                if (call.Name.Namespace != Service)
                {
                    throw new InvalidOperationException(call.Name + " is not served by this stand-in");
                }
                string operation = call.Name.LocalName;
                lock (Users)
                {
                    reply = new XElement(Service + (operation + "Response"), new XElement(Service + (operation + "Result"), Run(operation, call)));
                }
            }
            catch (Exception exc)
            {
                context.Response.StatusCode = 500;
                reply = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Client"), new XElement("faultstring", exc.Message), new XElement("detail"));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", reply)).ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private object[] Run(string operation, XElement call)
        {
            Func<string, string> argument = name => (string)call.Element(Service + name) ?? "";
            string requestId = argument("requestId");
            switch (operation)
            {
                case "User_Add_v1":
                    if (Users.ContainsKey(argument("bioUserId")))
                    {
                        return Error("NoError", "User exists", null);
                    }
                    Users[Id(argument("bioUserId"))] = new BioUser { DisplayName = argument("displayName"), Active = argument("bioUserStatus") == "Active" };
                    return Ok(null);
                case "User_Resume_v1":
                    User(argument("bioUserId")).Active = true;
                    return Ok(null);
                case "User_GetInfo_v1":
                    return Ok(null, E("okInfo", E("userInfo", E("userStatus", User(argument("bioUserId")).Active ? "Active" : "Inactive"))));
                case "User_GetInfosFromAllProfiles_v1":
                    List<BioProfile> profiles = User(argument("bioUserId")).Profiles;
                    return Ok(null, E("okInfo", E("nrProfileEntries", profiles.Count), E("ProfileList", profiles.Select(p => E("ProfileInfo", Info(p).ToArray())))));
                case "Profile_Add_v1":
                    var profile = new BioProfile { Name = argument("profileName") };
                    User(argument("bioUserId")).Profiles.Add(profile);
                    return Ok(null, E("okInfo", E("profileInfo", Info(profile).ToArray())));
                case "Profile_Resume_v1":
                    Profile(argument("profileId")).Active = true;
                    return Ok(null);
                case "EnrollDynamicProfile_v3":
                    requestId = requestId.Length > 0 ? requestId : Guid.NewGuid().ToString("N");
                    BioProfile enrolled = FindProfile(argument("profileId"));
                    string[] signatures = call.Element(Service + "signatureDataContainerXmlStrArr")?.Elements().Select(x => (string)x).ToArray() ?? new string[0];
                    if (enrolled == null)
                    {
                        return Error("ProfileUnknown", "Unknown profile " + argument("profileId"), requestId);
                    }
                    if (signatures.Length == 0 || signatures.Any(string.IsNullOrEmpty))
                    {
                        return Error("EmptyArgumentError", "No signature", requestId);
                    }
                    enrolled.Enrolled.AddRange(signatures.Select(Figures));
                    return Ok(requestId, E("okInfo", E("enrollResult", "EnrollCompleted"), E("infoEnrollOk", E("profileId", enrolled.Id))));
                case "VerifyUserBySignatureDynamicToDynamic_v1":
                    BioUser user;
                    requestId = Guid.NewGuid().ToString("N");
                    if (argument("bioUserId").Length == 0 || argument("signatureDataContainerXmlStr").Length == 0)
                    {
                        return Error("EmptyArgumentError", "No user or signature", requestId);
                    }
                    if (!Users.TryGetValue(argument("bioUserId"), out user))
                    {
                        return Error("BioUserUnknown", "Unknown user " + argument("bioUserId"), requestId);
                    }
                    if (!user.Active)
                    {
                        return Error("BioUserInactive", "User inactive", requestId);
                    }
                    List<double[]> references = user.Profiles.Where(p => p.Active).SelectMany(p => p.Enrolled).ToList();
                    if (references.Count == 0)
                    {
                        return Error("NoProfileToCompare", "No enrolled profile", requestId);
                    }
                    double[] figures = Figures(argument("signatureDataContainerXmlStr"));
                    double difference = references.Min(r => r.Select((f, i) => Math.Abs(figures[i] - f) / Math.Max(f, 1)).Max());
                    return Ok(requestId, E("okInfo", E("verifyResult", difference <= Tolerance ? "VerifyMatch" : "VerifyNoMatch"), E("score", Math.Max(0, 1 - difference))));
                default:
                    throw new NotSupportedException(operation + " is not served by this stand-in");
            }
        }

        /// <summary>Points, bounding box width and height, and duration of a signature.</summary>
        private static double[] Figures(string signatureXml)
        {
            SignaturePacket[] points = SignatureDataContainer.FromXmlString(signatureXml).SignaturePackets;
            return new double[] { points.Length, points.Max(p => p.X) - points.Min(p => p.X), points.Max(p => p.Y) - points.Min(p => p.Y), points.Last().Time - points.First().Time };
        }

        private static IEnumerable<XElement> Info(BioProfile profile)
        {
            yield return E("profileId", profile.Id);
            yield return E("profileName", profile.Name);
            yield return E("status", profile.Active ? "Active" : "Inactive");
            if (profile.Enrolled.Count > 0)
            {
                yield return E("validationStatus", "Validated");
                yield return E("enrollStatus", "ProfileComplete");
            }
        }

        private BioUser User(string id)
        {
            BioUser user;
            if (!Users.TryGetValue(id, out user))
            {
                throw new InvalidOperationException("Unknown user " + id);
            }
            return user;
        }

        private BioProfile FindProfile(string id)
        {
            return Users.Values.SelectMany(u => u.Profiles).FirstOrDefault(p => p.Id == id);
        }

        private BioProfile Profile(string id)
        {
            BioProfile profile = FindProfile(id);
            if (profile == null)
            {
                throw new InvalidOperationException("Unknown profile " + id);
            }
            return profile;
        }

        private static string Id(string id)
        {
            if (id.Length == 0)
            {
                throw new ArgumentException("Empty user id");
            }
            return id;
        }

        private static XElement E(string name, params object[] content)
        {
            return new XElement(Service + name, content);
        }

        private static object[] Ok(string requestId, params XElement[] content)
        {
            return new object[] { E("baseResult", "ok"), requestId == null ? null : E("requestID", requestId), content };
        }

        private static object[] Error(string error, string message, string requestId)
        {
            return new object[] { E("baseResult", "error"), E("errorInfo", E("error", error), E("errorMsg", message)), requestId == null ? null : E("requestID", requestId) };
        }
    }
}
