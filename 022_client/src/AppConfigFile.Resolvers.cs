using quateza.client.Classes.PdfHandling.Types;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

// Values the client reads from the configuration as such rather than as nodes, written from their
// callers. Each reads the element of its own name (without "Get", "Is" or "Resolve") below the
// root section; sign methods go through SignMethodParser, so an empty or unknown one is Ask.
public partial class AppConfigFile
{
    private ConfigNode Setting(string name) => new ConfigNode(GetRootSection(), name, Xml);

    public SignMethod GetDefaultSignMethod() => SignMethodParser.ParseSignMethod(Setting("DefaultSignMethod").Value);
    public SignMethod GetCopySignMethod() => SignMethodParser.ParseSignMethod(Setting("CopySignMethod").Value);
    public SignMethod GetPasteSignMethod() => SignMethodParser.ParseSignMethod(Setting("PasteSignMethod").Value);
    public bool IsWebServiceProtocolSupported() => Setting("WebServiceProtocolSupported").Value_AsBool;
    public bool SigningWriteSigValueAllowsChanges() => Setting("SigningWriteSigValueAllowsChanges").Value_AsBool;
    public bool IsVerificationEnabled() => Setting("VerificationEnabled").Value_AsBool;
    public bool IsBioAuthCheckBoxVisible() => Setting("BioAuthCheckBoxVisible").Value_AsBool;
    // whether the user's signing certificate can be loaded
    public bool HasSigningCertificate() => quateza.client.Classes.Utils.CertificateManager.GetDefaultSigningCertificate() != null;
    public string ResolveKnownSignerId() => Setting("KnownSignerId").Value;
    public string ResolveDefaultSigner() => Setting("DefaultSigner").Value;
    public string GetDefaultSigner() => Setting("DefaultSigner").Value;
    public string GetSignerName() => Setting("SignerName").Value;
    public string GetConfiguredSignerName() => Setting("SignerName").Value;
    public string GetStampSigningCertificateFingerprint() => Setting("StampSigningCertificateFingerprint").Value;
    public string GetDefaultSigningCertificateFingerprint() => Setting("DefaultSigningCertificateFingerprint").Value;
    public string GetStampCertificate() => Setting("StampCertificate").Value;
    public string GetPresetFallbackCert() => Setting("PresetFallbackCert").Value;
    public string GetPresetDefaultCert() => Setting("PresetDefaultCert").Value;
}
