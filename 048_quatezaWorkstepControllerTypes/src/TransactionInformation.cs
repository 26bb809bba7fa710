using System.Collections.Generic;

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Who performs a call on a workstep and from where; it goes into modifications and audit
    /// trail events.
    /// </summary>
    public class TransactionInformation
    {
        public string ClientId { get; set; }
        public string UserId { get; set; }
        public string TransactionId { get; set; }
        public string IpAddress { get; set; }
        public string UserAgent { get; set; }
        public string GeolocationLatitude { get; set; }
        public string GeolocationLongitude { get; set; }
        public string GeolocationCity { get; set; }
        public string GeolocationErrorState { get; set; }
        public string GeolocationAccuracy { get; set; }
        public string UsedLanguage { get; set; }
        public IList<KeyValuePair<string, string>> RequestHeaderFieldsForAuditTrail { get; set; }
    }
}
