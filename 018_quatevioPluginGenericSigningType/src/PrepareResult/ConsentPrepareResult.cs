/*
 * Derives from BasePrepareResult directly, so it carries the consent text fields but no data
 * fields or signature appearance.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types.PrepareResult
{
    public class ConsentPrepareResult : BasePrepareResult
    {
        public string ConsentText { get; set; }
        public string AcceptanceCheckBoxesTitle { get; set; }
        public string[] AcceptanceCheckBoxLabels { get; set; }
        public string AuditTrailConsentFormLegalInfo { get; set; }
        public string LanguageCode { get; set; }
    }
}
