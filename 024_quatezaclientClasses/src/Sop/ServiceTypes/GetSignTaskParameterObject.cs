/*
 * Plain field holder: token, email, client identifier, client IP, and whether a description is
 * returned.
 */
namespace quateza.client.Classes.Sop.ServiceTypes
{
    // ReSharper disable once InconsistentNaming
    public class GetSignTaskParameterObject
    {
        public bool returnDescription;
        public string token;
        public string email;
        public string clientIdentifier;
        public string clientIp;
    }
}
