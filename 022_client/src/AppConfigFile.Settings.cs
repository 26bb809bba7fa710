using System.Xml;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

// Settings the client reads that the typed wrapper above lacked, written from their callers. Each
// accessor reads the element of its own name (without "Get") below its section.
public partial class AppConfigFile
{
    public ConfigurationSection Configuration() => new ConfigurationSection(GetRootSection(), "Configuration", Xml);
    public ClientSettingsSection GetClientSettings() => new ClientSettingsSection(GetRootSection(), "ClientSettings", Xml);
    public GlobalConfigSection GetGlobalConfig() => new GlobalConfigSection(GetRootSection(), "GlobalConfig", Xml);
    public SettingsSection GetSettings() => new SettingsSection(GetRootSection(), "Settings", Xml);
    public SignatureSettingsSection GetSignatureSettings() => new SignatureSettingsSection(GetRootSection(), "SignatureSettings", Xml);
    public SigningSection GetSigning() => new SigningSection(GetRootSection(), "Signing", Xml);
    public StartupSettingsSection GetStartupSettings() => new StartupSettingsSection(GetRootSection(), "StartupSettings", Xml);
    public PdfSettingsSection PdfSettings() => new PdfSettingsSection(GetRootSection(), "PdfSettings", Xml);
    public n4040efa73718e7474261fbc0Section __n4040efa73718e7474261fbc0() => new n4040efa73718e7474261fbc0Section(GetRootSection(), "__n4040efa73718e7474261fbc0", Xml);

    public sealed partial class AppConfigSection
    {
        public ConfigNode GetDeviceKey() => new ConfigNode(this, "DeviceKey", Xml);
        public ConfigNode GetDeviceServiceCertificateAffiliation() => new ConfigNode(this, "DeviceServiceCertificateAffiliation", Xml);
        public ConfigNode GetDeviceServiceUri() => new ConfigNode(this, "DeviceServiceUri", Xml);
        public ConfigNode GetDisableAnnotations() => new ConfigNode(this, "DisableAnnotations", Xml);
        public ConfigNode GetDisableClosePdf() => new ConfigNode(this, "DisableClosePdf", Xml);
        public ConfigNode GetDisableStepThrough() => new ConfigNode(this, "DisableStepThrough", Xml);
        public ConfigNode GetSignMethodPc() => new ConfigNode(this, "SignMethodPc", Xml);
        public ConfigNode GetSignMethodTablet() => new ConfigNode(this, "SignMethodTablet", Xml);
        public ConfigNode GetSignMethodTabletPdfImage() => new ConfigNode(this, "SignMethodTabletPdfImage", Xml);
        public ConfigNode GetSignatoryText() => new ConfigNode(this, "SignatoryText", Xml);
        public SigningCryptoServiceSection GetSigningCryptoService() => new SigningCryptoServiceSection(this, "SigningCryptoService", Xml);
        public ConfigNode GetUseUtcTime() => new ConfigNode(this, "UseUtcTime", Xml);
        public ConfigNode GetUserCertificateAffiliation() => new ConfigNode(this, "UserCertificateAffiliation", Xml);
        public ConfigNode __n4b4aac5bc0d01dd9b061d408() => new ConfigNode(this, "__n4b4aac5bc0d01dd9b061d408", Xml);
        public nebac01d8a7f239e413b01995Section __nebac01d8a7f239e413b01995() => new nebac01d8a7f239e413b01995Section(this, "__nebac01d8a7f239e413b01995", Xml);

        public sealed partial class LoggingSettings
        {
            public ConfigNode GetTimestampCertificateFingerprint() => new ConfigNode(this, "TimestampCertificateFingerprint", Xml);
            public ConfigNode GetTimestampPassword() => new ConfigNode(this, "TimestampPassword", Xml);
            public ConfigNode GetTimestampUrl() => new ConfigNode(this, "TimestampUrl", Xml);
            public ConfigNode GetTimestampUser() => new ConfigNode(this, "TimestampUser", Xml);
        }

        public sealed partial class ServiceSettings
        {
            public CustomAction1Section GetCustomAction1() => new CustomAction1Section(this, "CustomAction1", Xml);
            public CustomAction2Section GetCustomAction2() => new CustomAction2Section(this, "CustomAction2", Xml);
            public ConfigNode GetDisableAttachments() => new ConfigNode(this, "DisableAttachments", Xml);
            public ConfigNode GetDisableFieldDesign() => new ConfigNode(this, "DisableFieldDesign", Xml);
            public ConfigNode GetDisableFreehandAnnotation() => new ConfigNode(this, "DisableFreehandAnnotation", Xml);
            public ConfigNode GetDisableOpenFile() => new ConfigNode(this, "DisableOpenFile", Xml);
            public ConfigNode GetDisablePasswordProtection() => new ConfigNode(this, "DisablePasswordProtection", Xml);
            public ConfigNode GetDisablePrint() => new ConfigNode(this, "DisablePrint", Xml);
            public ConfigNode GetDisableSaveCopy() => new ConfigNode(this, "DisableSaveCopy", Xml);
            public ConfigNode GetDisableScan() => new ConfigNode(this, "DisableScan", Xml);
            public ConfigNode GetDisableSendAsMail() => new ConfigNode(this, "DisableSendAsMail", Xml);
            public ConfigNode GetDisableSignField() => new ConfigNode(this, "DisableSignField", Xml);
            public ConfigNode GetDisableTextAnnotation() => new ConfigNode(this, "DisableTextAnnotation", Xml);
            public ConfigNode GetDisableUndo() => new ConfigNode(this, "DisableUndo", Xml);
            public ConfigNode GetDisableVerify() => new ConfigNode(this, "DisableVerify", Xml);
            public ConfigNode GetSignatoryText() => new ConfigNode(this, "SignatoryText", Xml);
            public ConfigNode GetUseUtcTime() => new ConfigNode(this, "UseUtcTime", Xml);
            public ConfigNode __ndd415c87338a4c82723cabdf() => new ConfigNode(this, "__ndd415c87338a4c82723cabdf", Xml);

            public sealed partial class CustomAction1Section : ConfigBase
            {
                public CustomAction1Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                { }
                public ConfigNode GetExternalButtonEnabled() => new ConfigNode(this, "ExternalButtonEnabled", Xml);
                public ConfigNode GetUrl() => new ConfigNode(this, "Url", Xml);
            }

            public sealed partial class CustomAction2Section : ConfigBase
            {
                public CustomAction2Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                { }
                public ConfigNode GetExternalButtonEnabled() => new ConfigNode(this, "ExternalButtonEnabled", Xml);
                public ConfigNode GetUrl() => new ConfigNode(this, "Url", Xml);
            }

            public sealed partial class EndpointSettings
            {
                public ConfigNode __n7beabaed31c6df1f06c2c10f() => new ConfigNode(this, "__n7beabaed31c6df1f06c2c10f", Xml);
            }
        }

        public sealed partial class SigningCryptoServiceSection : ConfigBase
        {
            public SigningCryptoServiceSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetCertificateAlias() => new ConfigNode(this, "CertificateAlias", Xml);
            public ConfigNode GetCertificateFileName() => new ConfigNode(this, "CertificateFileName", Xml);
        }

        public sealed partial class nebac01d8a7f239e413b01995Section : ConfigBase
        {
            public nebac01d8a7f239e413b01995Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode __nc3512c565822d0f034484d98() => new ConfigNode(this, "__nc3512c565822d0f034484d98", Xml);
        }
    }

    public sealed partial class ClientSettingsSection : ConfigBase
    {
        public ClientSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode DefaultSigner() => new ConfigNode(this, "DefaultSigner", Xml);
        public DialogSettingsSection GetDialogSettings() => new DialogSettingsSection(this, "DialogSettings", Xml);
        public LastInputSection GetLastInput() => new LastInputSection(this, "LastInput", Xml);
        public ConfigNode GetReadOnlySetting() => new ConfigNode(this, "ReadOnlySetting", Xml);
        public ConfigNode LockDefaultSigner() => new ConfigNode(this, "LockDefaultSigner", Xml);
        public ConfigNode RequireBiometricData() => new ConfigNode(this, "RequireBiometricData", Xml);

        public sealed partial class DialogSettingsSection : ConfigBase
        {
            public DialogSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode DisableImageBrowsing() => new ConfigNode(this, "DisableImageBrowsing", Xml);
            public ConfigNode DoNotRememberInput() => new ConfigNode(this, "DoNotRememberInput", Xml);
            public ConfigNode HideSignDialogButton() => new ConfigNode(this, "HideSignDialogButton", Xml);
        }

        public sealed partial class LastInputSection : ConfigBase
        {
            public LastInputSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode CertificateThumbprint() => new ConfigNode(this, "CertificateThumbprint", Xml);
            public ConfigNode Contact() => new ConfigNode(this, "Contact", Xml);
            public ConfigNode FirstField() => new ConfigNode(this, "FirstField", Xml);
            public ConfigNode Option() => new ConfigNode(this, "Option", Xml);
            public ConfigNode Reason() => new ConfigNode(this, "Reason", Xml);
            public ConfigNode SecondField() => new ConfigNode(this, "SecondField", Xml);
            public ConfigNode SignerName() => new ConfigNode(this, "SignerName", Xml);
            public ConfigNode ThirdField() => new ConfigNode(this, "ThirdField", Xml);
        }
    }

    public sealed partial class ConfigurationSection : ConfigBase
    {
        public ConfigurationSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ClientSection Client() => new ClientSection(this, "Client", Xml);
        public ConfigNode DefaultLngIso1() => new ConfigNode(this, "DefaultLngIso1", Xml);

        public sealed partial class ClientSection : ConfigBase
        {
            public ClientSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode DefaultLngIso1() => new ConfigNode(this, "DefaultLngIso1", Xml);
        }
    }

    public sealed partial class GlobalConfigSection : ConfigBase
    {
        public GlobalConfigSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public DocumentSettingsSection GetDocumentSettings() => new DocumentSettingsSection(this, "DocumentSettings", Xml);

        public sealed partial class DocumentSettingsSection : ConfigBase
        {
            public DocumentSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetSortTolerance() => new ConfigNode(this, "SortTolerance", Xml);
        }
    }

    public sealed partial class PdfSettingsSection : ConfigBase
    {
        public PdfSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode ExportPackageAlways() => new ConfigNode(this, "ExportPackageAlways", Xml);
        public ConfigNode FlipSigStringRtlOrder() => new ConfigNode(this, "FlipSigStringRtlOrder", Xml);
        public ConfigNode IgnoreSigStringCommands() => new ConfigNode(this, "IgnoreSigStringCommands", Xml);
        public ConfigNode IgnoreSigStringFields() => new ConfigNode(this, "IgnoreSigStringFields", Xml);
        public ConfigNode KeepSigStrings() => new ConfigNode(this, "KeepSigStrings", Xml);
        public ConfigNode SigStringPattern() => new ConfigNode(this, "SigStringPattern", Xml);
        public ConfigNode StrictSigStringParsing() => new ConfigNode(this, "StrictSigStringParsing", Xml);
    }

    public sealed partial class SettingsSection : ConfigBase
    {
        public SettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode AppSetting_OnlineHelpSource() => new ConfigNode(this, "AppSetting_OnlineHelpSource", Xml);
        public ConfigNode AppSetting_SigningMethod() => new ConfigNode(this, "AppSetting_SigningMethod", Xml);
        public ConfigNode GetAllowMultipleTasks() => new ConfigNode(this, "AllowMultipleTasks", Xml);
        public ConfigNode GetCertSelection() => new ConfigNode(this, "CertSelection", Xml);
        public ConfigNode GetDefaultCert() => new ConfigNode(this, "DefaultCert", Xml);
        public ConfigNode GetDefaultSignerName() => new ConfigNode(this, "DefaultSignerName", Xml);
        public ConfigNode GetDisableLayoutSettings() => new ConfigNode(this, "DisableLayoutSettings", Xml);
        public DisplaySection GetDisplay() => new DisplaySection(this, "Display", Xml);
        public ConfigNode GetFallbackCert() => new ConfigNode(this, "FallbackCert", Xml);
        public ConfigNode GetFallbackCertPolicy() => new ConfigNode(this, "FallbackCertPolicy", Xml);
        public ConfigNode GetFixedSignMethod() => new ConfigNode(this, "FixedSignMethod", Xml);
        public ConfigNode GetKnownSignerEnabled() => new ConfigNode(this, "KnownSignerEnabled", Xml);
        public ConfigNode GetKnownSignerId() => new ConfigNode(this, "KnownSignerId", Xml);
        public ConfigNode GetLanguage() => new ConfigNode(this, "Language", Xml);
        public ConfigNode GetLastSaveDirectory() => new ConfigNode(this, "LastSaveDirectory", Xml);
        public ConfigNode GetPerUserCert() => new ConfigNode(this, "PerUserCert", Xml);
        public ConfigNode GetRequireBiometricData() => new ConfigNode(this, "RequireBiometricData", Xml);
        public ConfigNode GetShowSaveHint() => new ConfigNode(this, "ShowSaveHint", Xml);
        public ConfigNode GetSignerNameSetting() => new ConfigNode(this, "SignerNameSetting", Xml);
        public UserOptionsSection GetUserOptions() => new UserOptionsSection(this, "UserOptions", Xml);
        public VerificationSection GetVerification() => new VerificationSection(this, "Verification", Xml);
        public VolumeNamesSection GetVolumeNames() => new VolumeNamesSection(this, "VolumeNames", Xml);

        public sealed partial class DisplaySection : ConfigBase
        {
            public DisplaySection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetBackgroundMode() => new ConfigNode(this, "BackgroundMode", Xml);
        }

        public sealed partial class UserOptionsSection : ConfigBase
        {
            public UserOptionsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetCertSelection() => new ConfigNode(this, "CertSelection", Xml);
            public ConfigNode GetLanguage() => new ConfigNode(this, "Language", Xml);
            public ConfigNode GetPerUserCert() => new ConfigNode(this, "PerUserCert", Xml);
        }

        public sealed partial class VerificationSection : ConfigBase
        {
            public VerificationSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetRetryDisabled() => new ConfigNode(this, "RetryDisabled", Xml);
        }

        public sealed partial class VolumeNamesSection : ConfigBase
        {
            public VolumeNamesSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetBaseFolder() => new ConfigNode(this, "BaseFolder", Xml);
            public ConfigNode GetDataFolder() => new ConfigNode(this, "DataFolder", Xml);
            public ConfigNode GetDocumentFolder() => new ConfigNode(this, "DocumentFolder", Xml);
        }
    }

    public sealed partial class SignatureSettingsSection : ConfigBase
    {
        public SignatureSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public AppearanceSettingsSection GetAppearanceSettings() => new AppearanceSettingsSection(this, "AppearanceSettings", Xml);
        public ConfigNode GetForceMandatory() => new ConfigNode(this, "ForceMandatory", Xml);
        public ConfigNode GetFormatOption() => new ConfigNode(this, "FormatOption", Xml);
        public ConfigNode GetHintOption() => new ConfigNode(this, "HintOption", Xml);
        public ConfigNode GetModeOption() => new ConfigNode(this, "ModeOption", Xml);
        public ConfigNode GetTextOption() => new ConfigNode(this, "TextOption", Xml);

        public sealed partial class AppearanceSettingsSection : ConfigBase
        {
            public AppearanceSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetAppearanceModeOption() => new ConfigNode(this, "AppearanceModeOption", Xml);
            public ConfigNode GetAppearanceTextOption() => new ConfigNode(this, "AppearanceTextOption", Xml);
        }
    }

    public sealed partial class SigningSection : ConfigBase
    {
        public SigningSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode GetDefaultSigner() => new ConfigNode(this, "DefaultSigner", Xml);
        public FieldLayoutSection GetFieldLayout() => new FieldLayoutSection(this, "FieldLayout", Xml);
        public ConfigNode GetUseDefaultSigner() => new ConfigNode(this, "UseDefaultSigner", Xml);

        public sealed partial class FieldLayoutSection : ConfigBase
        {
            public FieldLayoutSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode GetLineTolerance() => new ConfigNode(this, "LineTolerance", Xml);
        }
    }

    public sealed partial class StartupSettingsSection : ConfigBase
    {
        public StartupSettingsSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode GetDisableUserStamps() => new ConfigNode(this, "DisableUserStamps", Xml);
        public ConfigNode GetFlagOptionA() => new ConfigNode(this, "FlagOptionA", Xml);
        public ConfigNode GetFlagOptionB() => new ConfigNode(this, "FlagOptionB", Xml);
        public ConfigNode GetFlagOptionC() => new ConfigNode(this, "FlagOptionC", Xml);
        public ConfigNode GetFlagOptionD() => new ConfigNode(this, "FlagOptionD", Xml);
        public ConfigNode GetValueOption() => new ConfigNode(this, "ValueOption", Xml);
        public ConfigNode GetValueOptionEnabled() => new ConfigNode(this, "ValueOptionEnabled", Xml);
    }

    public sealed partial class n4040efa73718e7474261fbc0Section : ConfigBase
    {
        public n4040efa73718e7474261fbc0Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
            : base(iParent, iName, iXmlDocument)
        { }
        public ConfigNode __n4b4aac5bc0d01dd9b061d408() => new ConfigNode(this, "__n4b4aac5bc0d01dd9b061d408", Xml);
        public ConfigNode __n73c1e4fb6615f9f6acf6de6c() => new ConfigNode(this, "__n73c1e4fb6615f9f6acf6de6c", Xml);
        public n73ffa2b5aef0e783ee0a7623Section __n73ffa2b5aef0e783ee0a7623() => new n73ffa2b5aef0e783ee0a7623Section(this, "__n73ffa2b5aef0e783ee0a7623", Xml);
        public na674e6fb7a0fd121836be5d2Section __na674e6fb7a0fd121836be5d2() => new na674e6fb7a0fd121836be5d2Section(this, "__na674e6fb7a0fd121836be5d2", Xml);
        public ConfigNode __naf360cd32634503095855556() => new ConfigNode(this, "__naf360cd32634503095855556", Xml);
        public ConfigNode __nbd3c4708c4e6fa8177649bb6() => new ConfigNode(this, "__nbd3c4708c4e6fa8177649bb6", Xml);
        public ConfigNode __nca673bd5f7f01e2cceead8fb() => new ConfigNode(this, "__nca673bd5f7f01e2cceead8fb", Xml);
        public ConfigNode __ncc8887f5844381c973fbf448() => new ConfigNode(this, "__ncc8887f5844381c973fbf448", Xml);
        public ConfigNode __nceb611f0002a2db14bb2335b() => new ConfigNode(this, "__nceb611f0002a2db14bb2335b", Xml);
        public ConfigNode __nf12781d538246f0b5a2fce50() => new ConfigNode(this, "__nf12781d538246f0b5a2fce50", Xml);
        public ConfigNode __nfffe19c6795549f2618a6a94() => new ConfigNode(this, "__nfffe19c6795549f2618a6a94", Xml);

        public sealed partial class n73ffa2b5aef0e783ee0a7623Section : ConfigBase
        {
            public n73ffa2b5aef0e783ee0a7623Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public ConfigNode __n3726b58e18c6bba58826c572() => new ConfigNode(this, "__n3726b58e18c6bba58826c572", Xml);
        }

        public sealed partial class na674e6fb7a0fd121836be5d2Section : ConfigBase
        {
            public na674e6fb7a0fd121836be5d2Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                : base(iParent, iName, iXmlDocument)
            { }
            public n11342109020b72157b1bed41Section __n11342109020b72157b1bed41() => new n11342109020b72157b1bed41Section(this, "__n11342109020b72157b1bed41", Xml);
            public ConfigNode __n4b4aac5bc0d01dd9b061d408() => new ConfigNode(this, "__n4b4aac5bc0d01dd9b061d408", Xml);
            public ConfigNode __na5e543258a342289d19ab625() => new ConfigNode(this, "__na5e543258a342289d19ab625", Xml);
            public ConfigNode __nb73a7868510644bac75bb333() => new ConfigNode(this, "__nb73a7868510644bac75bb333", Xml);
            public ConfigNode __nd2a519636f9fb41c22163bab() => new ConfigNode(this, "__nd2a519636f9fb41c22163bab", Xml);
            public ndd415c87338a4c82723cabdfSection __ndd415c87338a4c82723cabdf() => new ndd415c87338a4c82723cabdfSection(this, "__ndd415c87338a4c82723cabdf", Xml);

            public sealed partial class n11342109020b72157b1bed41Section : ConfigBase
            {
                public n11342109020b72157b1bed41Section(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                { }
                public ConfigNode __n336667d49524174137fd9036() => new ConfigNode(this, "__n336667d49524174137fd9036", Xml);
                public ConfigNode __n9d0f2f30a38643cb4403fe88() => new ConfigNode(this, "__n9d0f2f30a38643cb4403fe88", Xml);
            }

            public sealed partial class ndd415c87338a4c82723cabdfSection : ConfigBase
            {
                public ndd415c87338a4c82723cabdfSection(ConfigBase iParent, string iName, XmlDocument iXmlDocument)
                    : base(iParent, iName, iXmlDocument)
                { }
                public ConfigNode __n336667d49524174137fd9036() => new ConfigNode(this, "__n336667d49524174137fd9036", Xml);
            }
        }
    }
}
