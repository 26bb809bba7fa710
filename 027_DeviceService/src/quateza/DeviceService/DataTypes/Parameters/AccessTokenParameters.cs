/*
 * Data contracts for request parameters: a base holding an access token, a subtype for cached
 * data, and a session cleanup parameter that stands outside the token hierarchy.
 */
using quateza.DeviceService.DataTypes.Parameters.Smartcards;
using System.Runtime.Serialization;

namespace quateza.DeviceService.DataTypes.Parameters
{
    /// <summary>
    /// Each KnownType entry lets the serializer accept that subclass where an
    /// AccessTokenParameter_v1 is declared; a subclass not listed here fails to deserialize through
    /// the base type.
    /// </summary>
    [DataContract]
    [KnownType(typeof(CacheDataParameter_v1))]
    [KnownType(typeof(DeviceAccessTokenParameter_v1))]
    [KnownType(typeof(SmartCardAccessTokenParameter_v1))]
    [KnownType(typeof(CreateImageParameter_v1))]
    [KnownType(typeof(PrintPdfParameter_v1))]
    [KnownType(typeof(LookupRegistryParameter_v1))]
    [KnownType(typeof(GetCachedDataInfoParameter_v1))]
    [KnownType(typeof(RemoveCachedDataParameter_v1))]
    [KnownType(typeof(FindFilesParameter_v1))]
    [KnownType(typeof(MoveSignFormParameter_v1))]
    [KnownType(typeof(SignHashParameter_v1))]
    [KnownType(typeof(SignHashParameter_v2))]
    public class AccessTokenParameter_v1
    {
        /// <summary>
        /// Backing store for AccessToken; it reaches the wire only through the property marked
        /// DataMember, not by itself.
        /// </summary>
        private string accessToken;

        // ---------------------------------------------------------
        // constructors

        public AccessTokenParameter_v1()
        {
        }

        // ---------------------------------------------------------

        [DataMember]
        public string AccessToken
        {
            get { return accessToken; }
            set { accessToken = value; }
        }
    }


    [DataContract]
    public sealed class CacheDataParameter_v1 : AccessTokenParameter_v1
    {
        private string name;
        private string base64Data;
        private bool sessionOnly;

        public CacheDataParameter_v1()
        {
        }

        [DataMember]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        [DataMember]
        public string Base64Data
        {
            get { return base64Data; }
            set { base64Data = value; }
        }

        /// <summary>
        /// If the incoming data omits this member, it stays false, because the serializer leaves
        /// unset fields at their default value.
        /// </summary>
        [DataMember]
        public bool SessionOnly
        {
            get { return sessionOnly; }
            set { sessionOnly = value; }
        }
    }
    
    /// <summary>
    /// This class neither derives from AccessTokenParameter_v1 nor appears among its known types,
    /// so it carries no access token.
    /// </summary>
    [DataContract]
    public sealed class CleanupSessionParameter_v1
    {
        private string reason;
        private bool checkConnectionId;

        // ---------------------------------------------------------
        // constructors

        public CleanupSessionParameter_v1()
        {
        }

        // ---------------------------------------------------------

        [DataMember]
        public string Reason
        {
            get { return reason; }
            set { reason = value; }
        }

        /// <summary>
        /// Like SessionOnly, this flag stays false when the incoming data omits it.
        /// </summary>
        [DataMember]
        public bool CheckConnectionId
        {
            get { return checkConnectionId; }
            set { checkConnectionId = value; }
        }
    }
}
