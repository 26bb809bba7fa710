/*
 * Two boolean options with no behavior; both default to false.
 */
namespace quatevio.Plugin.GenericSigning.Types.v3.Types
{
    public class CmsInformation
    {
        public bool PadesCompliant { get; set; }
        public bool IncludeSigningCertificateChain { get; set; }

    }
}
