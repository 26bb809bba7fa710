// Names this class uses but does not declare (they stood in a part of the class that is missing).
// A name also written as a plain string or XmlRoot constant beside its caller takes that name;
// an Xml-prefixed name otherwise drops the prefix and takes the letter case of the class's other
// Xml names; every other name is its member name, and an unknown root name is the class name.

namespace quateza.WorkstepController.Types.SignAnywhere.Auditing
{
    public partial class BasicAuditTrailEvent
    {
        /// <summary>
        /// GeneralAuditTrailEvent.FromXElement picks the parser by this class name.
        /// </summary>
        public const string EL_ROOT = nameof(BasicAuditTrailEvent);
        public const string EL_GEOLOCATION_LATITUDE = "EL_GEOLOCATION_LATITUDE";
        public const string EL_GEOLOCATION_LONGITUDE = "EL_GEOLOCATION_LONGITUDE";
        public const string EL_GEOLOCATION_CITY = "EL_GEOLOCATION_CITY";
        public const string EL_GEOLOCATION_ACCURACY = "EL_GEOLOCATION_ACCURACY";
        public const string EL_GEOLOCATION_ERROR_STATE = "EL_GEOLOCATION_ERROR_STATE";
        public const string EL_USER_HOST_ADDRESS = "EL_USER_HOST_ADDRESS";
        public const string EL_USER_AGENT = "EL_USER_AGENT";
        public const string EL_USED_LANGUAGE = "EL_USED_LANGUAGE";
        public const string EL_SIGNATURE_IMAGE = "EL_SIGNATURE_IMAGE";
        public const string EL_CUSTOM_SIGNER = "EL_CUSTOM_SIGNER";
        public const string EL_REQUEST_HEADER_FIELDS = "EL_REQUEST_HEADER_FIELDS";
        public const string EL_HEADER_FIELD = "EL_HEADER_FIELD";
        public const string ATTR_NAME = "ATTR_NAME";
        public const string ATTR_INVALID = "ATTR_INVALID";
    }
}
