using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

using quateza.Common;
using quateza.Common.InternalTypes;

// ReSharper disable StringLiteralTypo

namespace quateza.WorkstepController.Types
{
    /// <summary>
    /// Configuration object for a signature.
    /// </summary>
    // ReSharper disable once ClassNeverInstantiated.Global
    public class Sig : PositionedElement
    {
        #region XML Naming convention

        /// <summary>
        /// XML root tag for Signatures
        /// </summary>
        public const String XmlRoot = "sig";

        /// <summary>
        /// XML tag for sig enables parameter
        /// </summary>
        private const String XmlSigParamEnabled = "enabled";

        /// <summary>
        /// XML tag for sig completed parameter
        /// </summary>
        private const String XmlSigParamCompleted = "completed";

        /// <summary>
        /// XML tag for sig positioning parameter
        /// </summary>
        public const String XmlSigParamPositioning = "positioning";

        /// <summary>
        /// XML tag for sig fd parameter
        /// </summary>
        private const String XmlSigParamFd = "fd";

        /// <summary>
        /// XML tag for sig field name parameter
        /// </summary>
        private const String XmlSigParamFna = "fna";

        /// <summary>
        /// XML tag for sig required parameter
        /// </summary>
        public const String XmlSigParamReq = "req";

        /// <summary>
        /// XML tag for sig reason
        /// </summary>
        private const String XmlSigParamReason = "reason";

        /// <summary>
        /// XML tag for sig location
        /// </summary>
        private const String XmlSigParamLocation = "location";

        /// <summary>
        /// XML tag for sig contact info
        /// </summary>
        private const String XmlSigParamContactInfo = "contactInfo";

        /// <summary>
        /// XML tag for sig hash algorithm
        /// </summary>
        public const String XmlSigParamHashAlgorithm = "hashAlgorithm";

        /// <summary>
        /// XML tag for sig strict hash algorithm check
        /// </summary>
        public const String XmlSigParamStrictHashAlgorithmModeEnabled = "strictHashAlgorithmModeEnabled";

        /// <summary>
        /// XML tag for sig generic signing plugin id
        /// </summary>
        public const String XmlSigParamGenericSigningPluginId = "genericSigningPluginId";

        /// <summary>
        /// XML tag for additional client information parameter
        /// </summary>
        private const String XmlAdditionalClientInformation = "additionalClientInformation";

        /// <summary>
        /// XML tag for pattern parameter
        /// </summary>
        private const String XmlPattern = "pattern";

        /// <summary>
        /// XML attribute to specify whether a timestamp should be added to the signature
        /// </summary>
        private const String XmlAttributeUseTimestamp = "useTimestamp";

        #endregion

        #region Public interface

        /// <summary>
        /// Additional parameters
        /// </summary>
        public ParameterDictionary<string, string> Parameters { get; } = new ParameterDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Defines different
        /// </summary>
        // ReSharper disable once MemberCanBeProtected.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public Dictionary<String, AllowedSignatureType> AllowedSignatureTypes { get; set; } = new Dictionary<String, AllowedSignatureType>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Sig" /> class.
        /// </summary>
        public Sig()
        {
            // The positioning defaults to onPage. Parsed XML can override this through the
            // "positioning" param.
            this.Positioning = Positionings.onPage;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sig" /> class.
        /// </summary>
        public Sig(ParameterDictionary<string, string> parameters = null)
        {
            this.Positioning = Positionings.onPage;
            if (parameters != null)
            {
                this.Parameters = parameters;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sig" /> class.
        /// </summary>
        /// <param name="root">The root node to init information from</param>
        /// <param name="allowUpdatingFromDocumentField">[Optional] Whether to retrieve field placement from attached document.</param>
        Sig(XElement root, bool allowUpdatingFromDocumentField)
            : base(root, allowUpdatingFromDocumentField)
        {
        }

        /// <summary>
        /// Gets or sets the type of the allowed signature.
        /// </summary>
        /// <value>
        /// The type of the allowed signature.
        /// </value>
        public String AllowedSigTypeId { get; set; }

        /// <summary>
        /// Prefilled input pattern for signature strings.
        /// </summary>
        public String Pattern { get; set; }

        /// <summary>
        /// Whether a timestamp with the date when the signature was created should be added to the signature (for Local Certificate signatures)
        /// </summary>
        public bool UseTimestamp { get; set; }

        /// <summary>
        /// Parameter defining if the signature field is enabled.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public bool Enabled
        {
            get => this.GetBoolParameter(XmlSigParamEnabled, defaultValue: true);

            set => this.SetBoolParameter(XmlSigParamEnabled, value);
        }

        /// <summary>
        /// Parameter defining if the signature field is completed.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public bool Completed
        {
            get => this.GetBoolParameter(XmlSigParamCompleted);

            set => this.SetBoolParameter(XmlSigParamCompleted, value);
        }

        /// <summary>
        /// Parameter defining if biometric verification should be performed.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public Boolean? Bio
        {
            get => this.GetNullableBoolParameter("bio");

            set => this.SetNullableBoolParameter("bio", value);
        }

        /// <summary>
        /// Parameter defining if the signature field is required.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public Boolean? Req
        {
            get => this.GetNullableBoolParameter(XmlSigParamReq);

            set => this.SetNullableBoolParameter(XmlSigParamReq, value);
        }

        /// <summary>
        /// Parameter defining the uid for biometric verification.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public String Uid
        {
            get => this.GetParameter("uid");

            set => this.SetParameter("uid", value);
        }

        /// <summary>
        /// The field description to use for the forms field in the target pdf.
        /// </summary>
        public String Fd
        {
            get => this.GetParameter(XmlSigParamFd);

            set => this.SetParameter(XmlSigParamFd, value);
        }

        /// <summary>
        /// Parameter defining the signature type.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public SigTypes? SigType
        {
            get => this.GetNullableSigTypeParameter("sigType");

            set => this.SetNullableSigTypeParameter("sigType", value);
        }

        /// <summary>
        /// Parameter defining the signature positioning.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public Positionings? Positioning
        {
            get => this.GetNullablePositioningsParameter(XmlSigParamPositioning);

            set => this.SetNullablePositioningsParameter(XmlSigParamPositioning, value);
        }

        /// <summary>
        /// Parameter referencing a signature plugin configuration with the same spcId.
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public String SpcId
        {
            get => this.GetParameter("spcId");

            set => this.SetParameter("spcId", value);
        }

        /// <summary>
        /// Parameter to define the signature reason. If this parameter is defined it is always used, even if the client sends another configuration while signing.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public String Reason
        {
            get => this.GetParameter(XmlSigParamReason);

            set => this.SetParameter(XmlSigParamReason, value);
        }

        /// <summary>
        /// Parameter to define the signature location. If this parameter is defined it is always used, even if the client sends another configuration while signing.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public String Location
        {
            get => this.GetParameter(XmlSigParamLocation);

            set => this.SetParameter(XmlSigParamLocation, value);
        }

        /// <summary>
        /// Parameter to define the signature contact info. If this parameter is defined it is always used, even if the client sends another configuration while signing.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public String ContactInfo
        {
            get => this.GetParameter(XmlSigParamContactInfo);

            set => this.SetParameter(XmlSigParamContactInfo, value);
        }

        /// <summary>
        /// Any additional information needed for the client can be added here. This information is not parsed by the WSC it is only forwarded to the client. The additional information has to be an xml node. This node can contain any information needed.
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public XElement AdditionalClientInformation { get; set; }

        /// <summary>
        /// Defines allowed method on how a signature can be captured for a biometric signature
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public CapturingMethods AllowedCapturingMethods
        {
            get => this.GetCapturingMethodsParameter("allowedCapturingMethods");

            set => this.SetCapturingMethodsParameter("allowedCapturingMethods", value);
        }

        /// <summary>
        /// Parameter defining the phone number for transaction code verification with TransactionCodeSenderPlugin.
        /// </summary>
        public string PhoneNumber
        {
            get => this.GetParameter("phonenumber");

            set => this.SetParameter("phonenumber", value);
        }

        public bool IsPhoneNumberRequired
        {
            get => this.GetBoolParameter("isPhoneNumberRequired");
            set => this.SetBoolParameter("isPhoneNumberRequired", value);
        }

        /// <summary>
        /// Parameter to define the transaction code type. 'TransactionCodeSenderPlugin' will use the WSC-TransactionCodeSenderPlugin integration
        /// </summary>
        public String TransactionModuleType
        {
            get => this.GetParameter("trModType");

            set => this.SetParameter("trModType", value);
        }

        /// <summary>
        /// Transaction module type id, to pass predefined configurations for TransactionCodePushPlugin.
        /// </summary>
        public String TransactionModuleTypeId
        {
            get => this.GetParameter("trModTypeId");

            set => this.SetParameter("trModTypeId", value);
        }

        /// <summary>
        /// Parameter to reference a TransactionCodeConfiguration
        /// </summary>
        public String TrConfId
        {
            get => this.GetParameter("trConfId");

            set => this.SetParameter("trConfId", value);
        }

        /// <summary>
        /// Extra configuration to allow Signature-Imprinting on Photo-Sig Captures
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public StampImprintConfiguration StampImprintConfiguration { get; set; }

        /// <summary>
        /// Defines the expiry time for transaction codes. Value '0' indicates infinite validity.
        /// </summary>
        public Int32 TransactionValidityInSeconds
        {
            get => this.GetIntParameter("trValidityInSeconds", 60);

            set => this.SetIntParameter("trValidityInSeconds", value);
        }

        /// <summary>
        /// Parameter defining if it is allowed to skip the verification of biometric signature data
        /// </summary>
        public bool AllowSkipBiometricVerification
        {
            get => this.GetBoolParameter("allowSkipBiometricVerification");

            set => this.SetBoolParameter("allowSkipBiometricVerification", value);
        }

        /// <summary>
        /// Defines, if the signed response from the Biometric Server should include the BioData or not.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public bool SignedResponseWithoutBioData
        {
            get => this.GetBoolParameter("signedResponseWithoutBioData");

            set => this.SetBoolParameter("signedResponseWithoutBioData", value);
        }

        /// <summary>
        /// Defines, if the signature can be stored for the user if it cannot be verified due to an unvalidated profile.
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public bool AllowBiometricStoringOnly
        {
            get => this.GetBoolParameter("allowBiometricStoringOnly");

            set => this.SetBoolParameter("allowBiometricStoringOnly", value);
        }

        /// <summary>
        /// Parameter defining the id of this signature in the document. Used for A-Trust signatures as it is not possible to
        /// define the signature id with this external signing plugin.
        /// </summary>
        public String SignatureIdInDocument
        {
            get => this.GetParameter("signatureIdInDocument");

            set => this.SetParameter("signatureIdInDocument", value);
        }

        /// <summary>
        /// Sets the parameter tag with value.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetParameter(String tagName, String value)
        {
            this.Parameters.AddOrUpdate(tagName, value);
        }

        /// <summary>
        /// Returns the value of the parameter tag or null, if it does not exist in
        /// Parameters dict.
        /// </summary>
        /// <param name="tagName">Name of the tag to get value from.</param>
        /// <returns>The value belonging to the given tag, or null</returns>
        private String GetParameter(String tagName)
        {
            return this.Parameters.ContainsKey(tagName) ? this.Parameters[tagName] : null;
        }

        /// <summary>
        /// Sets the bool parameter.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetBoolParameter(String tagName, Boolean value)
        {
            this.SetParameter(tagName, value ? "1" : "0");
        }

        /// <summary>
        /// Gets the bool value.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="defaultValue">The default value if the tag is not defined.</param>
        /// <returns>
        /// The boolean parameter value or false, if it does not exist in
        /// Parameters dict
        /// </returns>
        private Boolean GetBoolParameter(String tagName, Boolean? defaultValue = null)
        {
            var value = this.GetParameter(tagName);
            // An empty or whitespace-only value counts as absent and gives the default, or false
            // when no default is given.
            return String.IsNullOrWhiteSpace(value) ? defaultValue ?? false : WorkstepConfigurationParser.GetBoolValue(value);
        }

        /// <summary>
        /// Sets the interger parameter.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetIntParameter(String tagName, Int32 value)
        {
            // A fixed culture keeps the written text the same whatever the culture of the machine,
            // so it can be parsed back the same way.
            this.SetParameter(tagName, value.ToString(CultureInfo.GetCultureInfo("en-us")));
        }

        /// <summary>
        /// Gets the interger value.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <param name="defaultValue">The default value if the tag is not defined.</param>
        /// <returns>
        /// The integer parameter value or 0, if it does not exist in
        /// Parameters dict
        /// </returns>
        private Int32 GetIntParameter(String tagName, Int32? defaultValue = null)
        {
            var value = this.GetParameter(tagName);
            // This accepts any number style in en-US format, for example "1,200" gives 1200. Text
            // that is not a number throws a FormatException.
            return String.IsNullOrWhiteSpace(value) ? defaultValue ?? 0 : Int32.Parse(value, NumberStyles.Any, CultureInfo.GetCultureInfo("en-us"));
        }

        /// <summary>
        /// Sets the nullable bool parameter.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetNullableBoolParameter(String tagName, Boolean? value)
        {
            if (!value.HasValue)
            {
                // Null is stored as the value rather than removing the key. Readers then treat the
                // null like a missing value, and the key still passes to the catch-all writer.
                this.SetParameter(tagName, null);
                return;
            }

            SetBoolParameter(tagName, value.Value);
        }

        /// <summary>
        /// Gets the nullable bool value of the parameter tag or null, if it does not exist in
        /// Parameters dict
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <returns>The boolean parameter or null</returns>
        private Boolean? GetNullableBoolParameter(String tagName)
        {
            var value = this.GetParameter(tagName);
            return String.IsNullOrWhiteSpace(value)
                ? (Boolean?)null
                : WorkstepConfigurationParser.GetBoolValue(value);
        }

        /// <summary>
        /// Sets the nullable signature type.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetNullableSigTypeParameter(String tagName, SigTypes? value)
        {
            this.SetParameter(tagName, value.HasValue ? Enum.GetName(typeof(SigTypes), value.Value) : null);
        }

        /// <summary>
        /// Gets the nullable signature type value of the parameter tag or null, if it does not exist in
        /// Parameters dict
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <returns>The signature type parameter or null</returns>
        private SigTypes? GetNullableSigTypeParameter(String tagName)
        {
            var value = this.GetParameter(tagName);
            if (String.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            // The legacy value "tablet_and_certificate" is mapped explicitly, since it is not an
            // enum name.
            if ("tablet_and_certificate".Equals(value, StringComparison.InvariantCultureIgnoreCase))
            {
                return SigTypes.BiometricSignature_and_LocalCertificate;
            }
            return (SigTypes?)WorkstepConfigurationParser.EnumParse(typeof(SigTypes), value, true);
        }

        /// <summary>
        /// Sets the nullable positionings parameter.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetNullablePositioningsParameter(String tagName, Positionings? value)
        {
            this.SetParameter(tagName, value.HasValue ? Enum.GetName(typeof(Positionings), value.Value) : null);
        }

        /// <summary>
        /// Gets the nullable capturing method parameter.
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <returns>The capturing method parameter</returns>
        private CapturingMethods GetCapturingMethodsParameter(String tagName)
        {
            // This reads a comma-separated list, matching names without regard to case. A name
            // that does not parse contributes 0. Example: "click2sign,Type2Sign" gives Click2Sign
            // | Type2Sign, which is 5. A missing parameter also gives 0.
            var value = this.GetParameter(tagName);
            CapturingMethods parsedCaptureMethods = 0;

            if (value != null)
            {
                var splitCaptureMethods = value.Split(',');

                for (var i = 0; i < splitCaptureMethods.Length; ++i)
                {
                    var splitCaptureMethod = splitCaptureMethods[i];
                    Enum.TryParse(splitCaptureMethod, true, out CapturingMethods tempCaptureMethod);
                    if (i == 0)
                    {
                        parsedCaptureMethods = tempCaptureMethod;
                    }
                    else
                    {
                        parsedCaptureMethods |= tempCaptureMethod;
                    }
                }
            }

            return parsedCaptureMethods;
        }

        /// <summary>
        /// Sets the Capture Method parameter.
        /// </summary>
        /// <param name="tagName">The tag to set/update.</param>
        /// <param name="value">The value.</param>
        private void SetCapturingMethodsParameter(String tagName, CapturingMethods value)
        {
            // Assigning 0 leaves the stored value untouched, so you cannot clear the methods
            // through this setter.
            if (value == 0)
            {
                return;
            }

            var methods = new List<String>();

            // The names are written in enum order. Example: 5 is written as
            // "Click2Sign,Type2Sign".
            foreach (CapturingMethods c in Enum.GetValues(value.GetType()))
            {
                if (value.HasFlag(c))
                {
                    methods.Add(c.ToString());
                }
            }

            this.SetParameter(tagName, String.Join(",", methods));
        }

        /// <summary>
        /// Gets the nullable positionings value of the parameter tag or null, if it does not exist in
        /// Parameters dict
        /// </summary>
        /// <param name="tagName">Name of the tag.</param>
        /// <returns>The positioning parameter or null</returns>
        private Positionings? GetNullablePositioningsParameter(String tagName)
        {
            var value = this.GetParameter(tagName);
            // This parse is case-sensitive, and an unknown name throws; the sigType parse is more
            // lenient.
            return string.IsNullOrWhiteSpace(value) ? (Positionings?)null : (Positionings?)Enum.Parse(typeof(Positionings), value);
        }

        /// <summary>
        /// Gets all sig types or itself if no other sig type could be found.
        /// </summary>
        /// <returns>
        /// A distinct list of all possible sig types
        /// </returns>
        public List<Sig> GetAllPossibleSigTypes()
        {
            // With no alternatives, this Sig stands for itself. Otherwise each alternative becomes
            // its own clone, and the parent itself is not part of the list.
            return this.HasAllowedSignatureTypes == false ? new List<Sig> {this} : this.MapAllowedSigTypesToSigTypes();
        }

        internal List<Sig> MapAllowedSigTypesToSigTypes()
        {
            List<Sig> result = new List<Sig>();

            if (this.AllowedSignatureTypes != null)
            {
                foreach (var kvp in this.AllowedSignatureTypes)
                {
                    result.Add(this.ConvertToAllowedSigType(kvp.Value));
                }
            }

            return result;
        }

        /// <summary>
        /// This builds a standalone Sig for one alternative. It starts from a clone of this Sig
        /// without its alternatives, lets the alternative's parameters override matching keys, then
        /// forces sigType to the alternative's type. Example: parent sigType "Picture" with an
        /// alternative of type TransactionCode gives a clone whose sigType is "TransactionCode".
        /// </summary>
        public Sig ConvertToAllowedSigType(AllowedSignatureType allowedSig)
        {
            Sig allSigTypesSigType = this.TransformToISigType();

            // clone parameters from ParameterDictionary
            var parametersFromSigParameters = allowedSig.Parameters.ToList();
            foreach (var kvp in parametersFromSigParameters)
            {
                // Blank keys are skipped because they cannot be stored as named parameters and
                // would write a "param" element with an empty name.
                if (String.IsNullOrWhiteSpace(kvp.Key))
                {
                    continue;
                }

                if (allSigTypesSigType.Parameters.ContainsKey(kvp.Key) == false)
                {
                    allSigTypesSigType.Parameters.Add(kvp.Key, kvp.Value);
                }
                else
                {
                    allSigTypesSigType.Parameters[kvp.Key] = kvp.Value;
                }
            }

            // The old sigType is removed before it is re-added, so the alternative's type always
            // replaces the one inherited from the parent, even when the alternative has no sigType
            // parameter of its own.
            if (allSigTypesSigType.Parameters.ContainsKey("sigType"))
            {
                allSigTypesSigType.Parameters.Remove("sigType");
            }

            allSigTypesSigType.Parameters.AddOrUpdate("sigType", allowedSig.SigType.ToString());

            // set parameters for additional parameter setup
            allSigTypesSigType.SetParameters(allSigTypesSigType.Parameters);

            // additional data
            allSigTypesSigType.AllowedSigTypeId = allowedSig.SigTypeId;
            // A null stamp configuration on the alternative leaves the parent's configuration in
            // place instead of clearing it.
            if (allowedSig.StampImprintConfiguration != null)
            {
                allSigTypesSigType.StampImprintConfiguration = allowedSig.StampImprintConfiguration;
            }

            return allSigTypesSigType;
        }

        public Sig TransformToISigType()
        {
            return this.CloneWithoutAllowedSignatureTypes();
        }

        /// <summary>
        /// Gets or sets all sig types of the signature if there are any. The 
        /// sig type in a the parent node has the priority.
        /// </summary>
        public List<Sig> AllowedSigs
        {
            // This getter throws when more than one alternative is preferred. The setter discards
            // the value, so assigning the property has no effect.
            get => this.HasAllowedSignatureTypes == false ? null : this.GetAllowedSigs().ToList();

            set
            {
                var _ = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether there are sig types in the sig type node.
        /// </summary>
        /// <value>
        ///   <c>true</c> if there are sig types / allowed signaturetypes; otherwise, <c>false</c>.
        /// </value>
        public Boolean HasAllowedSignatureTypes
        {
            get => this.AllowedSignatureTypes != null && this.AllowedSignatureTypes.Any();
        }

        /// <summary>
        /// Appends the inner elements (without root)
        /// </summary>
        /// <param name="writer">The XML writer to write to.</param>
        /// <param name="outputDefinition">Defines how the workstep should be output</param>
        protected void AppendInnerElements(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // paramters which should not be added to the inner element 'param' twice
            List<String> keysToIgnore = new List<string>
            {
                "trRsExpCertBase64",
                "trRsNamRemoteDeviceId",
                "trRsNamUserId",
                "trRsNamExpRemoteDeviceId",
                "trRsNamExpOtpId",
                "trRsDcNamHolderInformation",
                "AllowedSignatureTypes",
                XmlSigParamStrictHashAlgorithmModeEnabled,
                XmlSigParamHashAlgorithm,
                XmlSigParamEnabled,
                XmlSigParamCompleted,
                "bio",
                "allowSkipBiometricVerification",
                "signedResponseWithoutBioData",
                "allowBiometricStoringOnly",
                "phonenumber",
                "sigType",
                XmlSigParamPositioning,
                "trModType"
            };

            // The write order here fixes the order of the "param" elements in the output. Every
            // name written through AppendParamValue with keysToIgnore is added to that list, so
            // the catch-all loop at the end does not write the same name twice.
            if (!string.IsNullOrEmpty(this.Pattern))
            {
                if (outputDefinition.AddXmlComments)
                {
                    writer.WriteComment("Optional tag for the pattern found when parsing the signature string. Only present when signature string parsing was used to create the workstep.");
                }
                WorkstepConfigurationParser.WriteElement(writer, XmlPattern, this.Pattern);
            }
            AppendParamValue(writer, XmlSigParamEnabled, this.Enabled, outputDefinition.AddXmlComments, "Parameter defining if the signature field is enabled.", keysToIgnore);
            AppendParamValue(writer, XmlSigParamCompleted, this.Completed, outputDefinition.AddXmlComments, "Parameter defining if the signature field is completed.", keysToIgnore);
            if (this.Bio.HasValue)
            {
                AppendParamValue(writer, "bio", this.Bio.Value, outputDefinition.AddXmlComments, "Parameter defining if biometric verification should be performed.", keysToIgnore);
                // The three biometric sub-options are written only when Bio is true. When Bio is
                // false or unset, they are skipped here, and because they are in keysToIgnore, the
                // catch-all loop never emits them either.
                if (this.Bio.Value)
                {
                    AppendParamValue(writer, "allowSkipBiometricVerification", this.AllowSkipBiometricVerification, outputDefinition.AddXmlComments, "Defines, if it is allowed to skip the verification of biometric signature data", keysToIgnore);
                    AppendParamValue(writer, "signedResponseWithoutBioData", this.SignedResponseWithoutBioData, outputDefinition.AddXmlComments, "Defines, if the signed response from the Biometric Server should include the BioData or not.", keysToIgnore);
                    AppendParamValue(writer, "allowBiometricStoringOnly", this.AllowBiometricStoringOnly, outputDefinition.AddXmlComments, "Defines, if the signature can be stored for the user if it cannot be verified due to an unvalidated profile.", keysToIgnore);
                }
            }
            if (this.Req.HasValue)
            {
                AppendParamValue(writer, Sig.XmlSigParamReq, this.Req.Value, outputDefinition.AddXmlComments, "Parameter defining if the signature field is required.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.Uid))
            {
                AppendParamValue(writer, "uid", this.Uid, outputDefinition.AddXmlComments, "Parameter defining the uid for biometric verification.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.Fd))
            {
                AppendParamValue(writer, Sig.XmlSigParamFd, this.Fd, outputDefinition.AddXmlComments, "Parameter defining the field description.", keysToIgnore);
            }
            if (this.SigType.HasValue)
            {
                AppendParamValue(writer, "sigType", Enum.GetName(typeof(SigTypes), this.SigType.Value), outputDefinition.AddXmlComments, "Parameter defining the signature type. Possible values: '" + String.Join("', '", Enum.GetNames(typeof(SigTypes))) + "'.", keysToIgnore);
            }
            if (this.Positioning.HasValue)
            {
                AppendParamValue(writer, Sig.XmlSigParamPositioning, Enum.GetName(typeof(Positionings), this.Positioning.Value), outputDefinition.AddXmlComments, "Parameter defining the signature positioning. Possible values: '" + String.Join("', '", Enum.GetNames(typeof(Positionings))) + "'.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.SpcId))
            {
                AppendParamValue(writer, "spcId", this.SpcId, outputDefinition.AddXmlComments, "Parameter referencing a signature plugin configuration with the same spcId.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.Reason))
            {
                AppendParamValue(writer, Sig.XmlSigParamReason, this.Reason, outputDefinition.AddXmlComments, "Parameter to define the signature reason. If this parameter is defined it is always used, even if the client sends another configuration while signing.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.Location))
            {
                AppendParamValue(writer, Sig.XmlSigParamLocation, this.Location, outputDefinition.AddXmlComments, "Parameter to define the signature location. If this parameter is defined it is always used, even if the client sends another configuration while signing.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.ContactInfo))
            {
                AppendParamValue(writer, Sig.XmlSigParamContactInfo, this.ContactInfo, outputDefinition.AddXmlComments, "Parameter to define the signature contact info. If this parameter is defined it is always used, even if the client sends another configuration while signing.", keysToIgnore);
            }
            if (!String.IsNullOrEmpty(this.SignatureIdInDocument))
            {
                AppendParamValue(writer, "signatureIdInDocument", this.SignatureIdInDocument, outputDefinition.AddXmlComments, "Parameter defining the id of this signature in the document. Used for A-Trust signatures as it is not possible to define the signature id with this external signing plugin.", keysToIgnore);
            }

            // Capturing methods are written only for LocalCertificate and Picture. For other types
            // the value stays in Parameters under "allowedCapturingMethods", which is not in
            // keysToIgnore, so the catch-all loop writes the raw stored string instead.
            if (this.SigType == SigTypes.LocalCertificate ||
                this.SigType == SigTypes.Picture)
            {
                if (this.AllowedCapturingMethods != 0)
                {
                    var methods = new List<String>();

                    foreach (CapturingMethods c in Enum.GetValues(this.AllowedCapturingMethods.GetType()))
                    {
                        if (this.AllowedCapturingMethods.HasFlag(c))
                        {
                            methods.Add(c.ToString());
                        }
                    }
                    AppendParamValue(writer, "allowedCapturingMethods", String.Join(",", methods), outputDefinition.AddXmlComments, "Defines allowed method on how a signature can be captured", keysToIgnore);
                }
            }

            if (!String.IsNullOrWhiteSpace(this.TransactionModuleType))
            {
                AppendParamValue(writer, "trModType", this.TransactionModuleType, outputDefinition.AddXmlComments, this.TransactionModuleType == "TransactionCodePushPlugin" ? "Parameter to define the transaction code type. 'TransactionCodePushPlugin' will use the WSC-TransactionCodePushPlugin integration" : "Parameter to define the transaction code type. 'TransactionCodeSenderPlugin' will use the WSC-TransactionCodeSenderPlugin", keysToIgnore);
            }

            // This is true if this Sig, or any of its alternatives, is a transaction-code type.
            if (this.IsTransactionCodeSigType())
            {
                // These lookups compare keys with case-sensitive Equals, even though the
                // dictionary itself ignores case. A key stored with different casing is therefore
                // not found here, and it is not held back by keysToIgnore either.
                var trRsExpCertBase64 = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsExpCertBase64")).Value;
                var trRsNamRemoteDeviceId = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsNamRemoteDeviceId")).Value;
                var trRsNamUserId = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsNamUserId")).Value;
                var trRsNamExpRemoteDeviceId = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsNamExpRemoteDeviceId")).Value;
                var trRsNamExpOtpId = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsNamExpOtpId")).Value;
                var trRsDcNamHolderInformation = this.Parameters.FirstOrDefault(kvp => kvp.Key.Equals("trRsDcNamHolderInformation")).Value;

                if (!String.IsNullOrWhiteSpace(this.TransactionModuleTypeId))
                {
                    AppendParamValue(writer, "trModTypeId", this.TransactionModuleTypeId, outputDefinition.AddXmlComments, "Parameter defines which TransactionCodePushPlugin configuration from WSC _global.xml should be used.", keysToIgnore);
                }

                // The holder information and the expected certificate, device and OTP ids are
                // written only for manager output. Because they are in keysToIgnore, other output
                // omits them entirely.
                if (outputDefinition.IsManager &&
                    !String.IsNullOrWhiteSpace(trRsDcNamHolderInformation))
                {
                    AppendParamValue(writer, "trRsDcNamHolderInformation", trRsDcNamHolderInformation, outputDefinition.AddXmlComments, "Parameter defining holder and request information which is necessary to issue a disposable certificate", keysToIgnore);
                }

                if (outputDefinition.IsManager &&
                    !String.IsNullOrWhiteSpace(trRsExpCertBase64))
                {
                    AppendParamValue(writer, "trRsExpCertBase64", trRsExpCertBase64, outputDefinition.AddXmlComments, "Parameter defining the expected certificate to sign the document when using a TransactionCode module based signature type", keysToIgnore);
                }

                if (outputDefinition.IsManager &&
                    !String.IsNullOrWhiteSpace(trRsNamExpRemoteDeviceId))
                {
                    AppendParamValue(writer, "trRsNamExpRemoteDeviceId", trRsNamExpRemoteDeviceId, outputDefinition.AddXmlComments, "Parameter defining the expected remote device (virtual HSM) when using Quatevio Remote Signature as TransactionCodeModule", keysToIgnore);
                }

                if (outputDefinition.IsManager &&
                    !String.IsNullOrWhiteSpace(trRsNamExpOtpId))
                {
                    AppendParamValue(writer, "trRsNamExpOtpId", trRsNamExpOtpId, outputDefinition.AddXmlComments, "Parameter defining the expected OTP device (the device which sends out the OTP to the user, e.g. SMS) when using Quatevio Remote Signature as TransactionCodeModule", keysToIgnore);
                }

                // not set in ISigType, but in the sig type list
                if (!String.IsNullOrWhiteSpace(trRsNamRemoteDeviceId))
                {
                    AppendParamValue(writer, "trRsNamRemoteDeviceId", trRsNamRemoteDeviceId, outputDefinition.AddXmlComments, "Parameter defining the preconfigured remote device (virtual HSM) when using Quatevio Remote Signature as TransactionCodeModule", keysToIgnore);
                }

                // not set in ISigType, but in the sig type list
                if (!String.IsNullOrWhiteSpace(trRsNamUserId))
                {
                    AppendParamValue(writer, "trRsNamUserId", trRsNamUserId, outputDefinition.AddXmlComments, "Parameter defining the preconfigured user when using Quatevio Remote Signature as TransactionCodeModule", keysToIgnore);
                }

                // If there is a phone number but the output is not for a manager, the number is
                // not written; only the isPhoneNumberRequired flag is.
                if (outputDefinition.IsManager && !String.IsNullOrEmpty(this.PhoneNumber))
                {
                    AppendParamValue(writer, "phonenumber", this.PhoneNumber, outputDefinition.AddXmlComments, "Parameter defining the phone number for transaction code verification with TransactionCodeSenderPlugin.", keysToIgnore);
                }
                else
                {
                    // CheckIfPhoneNumberIsRequired also rewrites the "isPhoneNumberRequired"
                    // entries of the alternatives. Those entries are written later when the
                    // alternatives are appended, so this call must come before the
                    // AllowedSignatureTypes block.
                    AppendParamValue(writer, "isPhoneNumberRequired", this.CheckIfPhoneNumberIsRequired(), outputDefinition.AddXmlComments, "Parameter defining wether a phone number is required for sending the transaction code with TransactionCodeSenderPlugin.", keysToIgnore);
                }

                // The getter returns 60 when the parameter is absent, so the default is always
                // written out explicitly for transaction-code types.
                AppendParamValue(writer, "trValidityInSeconds", XmlConvert.ToString(this.TransactionValidityInSeconds), outputDefinition.AddXmlComments, "Parameter to define the validity of a transaction code in seconds. A value of 0 defines unlimited validity. Default value: 60 seconds.", keysToIgnore);
            }

            if (!String.IsNullOrWhiteSpace(this.TrConfId))
            {
                AppendParamValue(writer, "trConfId", this.TrConfId, outputDefinition.AddXmlComments, "Parameter to reference a TransactionCodeConfiguration", keysToIgnore);
            }

            // These hash settings are written only if the parameter is present and some type uses
            // a local certificate. Both keys are in keysToIgnore, so they are dropped for other
            // types.
            if (this.IsLocalCertificateSigType())
            {
                if (this.Parameters.ContainsKey(Sig.XmlSigParamHashAlgorithm))
                {
                    AppendParamValue(writer, Sig.XmlSigParamHashAlgorithm, this.Parameters[Sig.XmlSigParamHashAlgorithm], outputDefinition.AddXmlComments, "Local certificate signing: Specifies the signature hash algorithm to use (to enable a correct behavior on client side). If not defined, the value will be fetched from the corresponding signature plugin configuration.", keysToIgnore);
                }

                if (this.Parameters.ContainsKey(Sig.XmlSigParamStrictHashAlgorithmModeEnabled))
                {
                    AppendParamValue(writer, Sig.XmlSigParamStrictHashAlgorithmModeEnabled, this.Parameters[Sig.XmlSigParamStrictHashAlgorithmModeEnabled], outputDefinition.AddXmlComments, "Local certificate signing: If enabled, signing will only succeed if the signature hash algorithm defined for that signature is used. If disabled, also other signature hash algorithms (e.g. if a client does not support all) can be used to sign.", keysToIgnore);
                }
            }

            if (this.Parameters != null)
            {
                // append all other parameters
                var otherParameters = this.Parameters.Where(kvp => keysToIgnore.Contains(kvp.Key) == false).ToList();
                foreach (var kvp in otherParameters)
                {
                    String comment = null;
                    if (kvp.Key.Equals("useExternalSignatureImage", StringComparison.InvariantCultureIgnoreCase))
                    {
                        comment = $"Parameter to define usage of an external signature image (currently only supported in SignAnyWhere Viewer). Allowed for signature types 'Picture', 'LocalCertificate', 'TransactionCode' (modules 'RemoteSignature', RemoteSignatureDisposableCertificate', RemoteSignatureLongLivedDisposableCertificate', TransactionCodeSenderPlugin'). Possible values: '{UseExternalSignatureImage.No}', '{UseExternalSignatureImage.Optional}', '{UseExternalSignatureImage.Required}'.";
                    }

                    // No keysToIgnore is passed here, so these names are not recorded in the list.
                    AppendParamValue(writer, kvp.Key, kvp.Value, outputDefinition.AddXmlComments, comment);
                }
            }

            if (this.AdditionalClientInformation != null)
            {
                WriteElement(writer, outputDefinition.AddXmlComments, XmlAdditionalClientInformation, this.AdditionalClientInformation, "Any additional information needed for the client can be added here. This information is not parsed by the WSC it is only forwarded to the client. The additional information has to be an xml node. This node can contain any information needed.");
            }

            this.StampImprintConfiguration?.AppendToDocument(writer, outputDefinition);

            // Alternatives are written after all parameters, inside an "AllowedSignatureTypes"
            // wrapper. ParseInnerElements reads them back from that wrapper's "sigType" children.
            if (this.AllowedSignatureTypes?.Count > 0)
            {
                writer.WriteStartElement("AllowedSignatureTypes");
                foreach (var t in this.AllowedSignatureTypes)
                {
                    t.Value.AppendToDocument(writer, outputDefinition);
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Appends the Sig object to a xml writer
        /// </summary>
        /// <param name="writer">The XML writer to write to.</param>
        /// <param name="outputDefinition">Defines how the workstep should be output</param>
        public override void AppendToDocument(XmlWriter writer, OutputDefinition outputDefinition)
        {
            // The useTimestamp attribute must be written right after the start element and before
            // the base class content, because attributes cannot follow child content in XmlWriter.
            if (outputDefinition.AddXmlComments)
            {
                writer.WriteComment("A single signature definition.");
            }
            AppendComments(writer, outputDefinition.AddXmlComments);
            writer.WriteStartElement(XmlRoot);
            writer.WriteAttributeString(XmlAttributeUseTimestamp, XmlConvert.ToString(UseTimestamp));
            base.AppendToDocument(writer, outputDefinition);
            AppendInnerElements(writer, outputDefinition);
            writer.WriteEndElement();
        }

        // value from getter is always set in setter.
        // ReSharper disable once UnusedParameter.Local
        private void AppendParamValue(XmlWriter writer, String name, Boolean value, Boolean addComments, String comment, IList<String> keysToIgnore = null)
        {
            if (addComments)
            {
                writer.WriteComment(String.IsNullOrEmpty(comment) ? "Additional parameters for the signature" : comment);
            }

            writer.WriteStartElement("param");
            writer.WriteAttributeString("name", name);
            writer.WriteString(value ? "1" : "0");
            writer.WriteEndElement();

            keysToIgnore?.Add(name);
        }

        /// <summary>
        /// Append param element
        /// </summary>
        /// <param name="writer">The XML writer to write to.</param>
        /// <param name="name">The parameter name.</param>
        /// <param name="value">The value of the parameter</param>
        /// <param name="addComments">Whether to add comments to file.</param>
        /// <param name="comment">Description of the parameter tag.</param>
        /// <param name="keysToIgnore">Keys to ignore.</param>
        // value from getter is always set in setter.
        // ReSharper disable once UnusedParameter.Local
        private void AppendParamValue(XmlWriter writer, String name, String value, Boolean addComments, String comment, IList<String> keysToIgnore = null)
        {
            if (addComments)
            {
                writer.WriteComment(String.IsNullOrEmpty(comment) ? "Additional parameters for the signature" : comment);
            }

            writer.WriteStartElement("param");
            writer.WriteAttributeString("name", name);
            writer.WriteString(value);
            writer.WriteEndElement();

            keysToIgnore?.Add(name);
        }

        /// <summary>
        /// Parses Signature configuration elements from given root. This content can form generic
        /// signature types.
        /// </summary>
        /// <param name="root">The root.</param>
        /// <param name="result">The result.</param>
        protected static void ParseInnerElements(XElement root, Sig result)
        {
            result.Pattern = WorkstepConfigurationParser.GetValue(root, XmlPattern, (String)null);
            result.UseTimestamp = WorkstepConfigurationParser.GetAttributeBoolValue(root, XmlAttributeUseTimestamp, false);

            var addClientInfoNode = root.Element(XmlAdditionalClientInformation);
            if (addClientInfoNode != null && addClientInfoNode.HasElements)
            {
                result.AdditionalClientInformation = WorkstepConfigurationParser.GetChildNode(addClientInfoNode);
            }

            // ReSharper disable once PossibleNullReferenceException
            var parameters = root.Elements("param").Select(xParam => new KeyValuePair<string, string>(WorkstepConfigurationParser.GetAttributeValue(xParam, "name"), xParam.Value));

            // SetParameters routes "id" and "fna" into Id while Id is still empty. Every other
            // param goes into Parameters, where a repeated name keeps the last value.
            result.SetParameters(parameters);

            // The element may be absent, in which case null is passed to FromXElement.
            result.StampImprintConfiguration = quateza.WorkstepController.Types.StampImprintConfiguration.FromXElement(root.Element("StampImprintConfiguration"));

            // generic types
            var allowedSigs = root.Element("AllowedSignatureTypes");
            // The dictionary is replaced only when the element exists. Alternatives are keyed by
            // SigTypeId, so two alternatives with the same id make Dictionary.Add throw.
            if (allowedSigs != null)
            {
                result.AllowedSignatureTypes = new Dictionary<String, AllowedSignatureType>();
                var allowedSigElements = allowedSigs.Elements("sigType");
                foreach (var allowedSigElement in allowedSigElements)
                {
                    var allowedSigType = AllowedSignatureType.FromXElement(allowedSigElement);
                    result.AllowedSignatureTypes.Add(allowedSigType.SigTypeId, allowedSigType);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Sig"/> class from an XElement instance.
        /// </summary>
        /// <param name="root">
        /// The root XML node.
        /// </param>
        /// <param name="allowUpdatingFromDocumentField">[Optional] Whether to retrieve field placement from attached document.</param>
        /// <returns>A signature generated from the given element, or null if <paramref name="root"/> is null</returns>
        public static Sig FromXElement(XElement root, bool allowUpdatingFromDocumentField = false)
        {
            // Enabled is forced to true before the inner elements are parsed. An explicit
            // "enabled" param in the XML therefore still wins, and a field whose XML has no such
            // param comes out enabled.
            var result = root == null ? null : new Sig(root, allowUpdatingFromDocumentField) { Enabled = true };

            if (result != null)
            {
                ParseInnerElements(root, result);
            }

            return result;
        }

        /// <summary>
        /// Sets the additional parameters. Will return true if it is handled in this method, returns false
        /// if it is not handled here (existiert nicht oder ist nicht zutreffend)
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <returns>If the additional parameters was set in this method</returns>
        public Boolean SetAdditionalParameters(String name, String value)
        {
            // This only applies while Id is empty, so the first "id" or "fna" seen sets the Id,
            // and any later one falls through to be stored as an ordinary parameter. Matching
            // ignores case.
            if (String.IsNullOrEmpty(this.Id) && (name.Equals("id", StringComparison.InvariantCultureIgnoreCase) || name.Equals(Sig.XmlSigParamFna, StringComparison.InvariantCultureIgnoreCase)))
            {
                // if field name is set in parameter, it overrides the id!
                // ReSharper disable once PossibleNullReferenceException
                this.Id = value;
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Without allowed signature types, the answer comes from this Sig alone. With them, the
        /// result is true if any transaction-code alternative needs a phone number. As a side
        /// effect, each such alternative's parameters are changed.
        /// </summary>
        private bool CheckIfPhoneNumberIsRequired()
        {
            if (!this.HasAllowedSignatureTypes)
            {
                return this.SigTypeRequiresPhoneNumber();
            }
            
            var oneSigRequiresPhoneNumber = false;
            // Signatures whose TransactionModuleType is "RemoteSignature" are left out, so they
            // neither add to the result nor get their "isPhoneNumberRequired" entry rewritten.
            var signaturesOnlyForTransactionCodeSenderPlugin = this.GetAllowedSigs().Where(s => s.SigTypeIsTransactionCode() && s.TransactionModuleType != "RemoteSignature").ToList();
            
            foreach (var sig in signaturesOnlyForTransactionCodeSenderPlugin)
            {
                bool phoneNumberRequired = sig.SigTypeRequiresPhoneNumber();
                oneSigRequiresPhoneNumber |= phoneNumberRequired;
                
                // Only this Sig's own AllowedSignatureTypes entry is rewritten: any existing
                // "isPhoneNumberRequired" pair is removed and a fresh one is added with "1" or
                // "0", so later output writes the value computed here.
                var phoneNumberRequiredKvpFromAllowedSignaturesList = this.AllowedSignatureTypes[sig.AllowedSigTypeId].Parameters.ToList().Where(kvp => kvp.Key.Equals("isPhoneNumberRequired")).ToList();
                foreach (var kvp in phoneNumberRequiredKvpFromAllowedSignaturesList)
                {
                    try
                    {
                        this.AllowedSignatureTypes[sig.AllowedSigTypeId].Parameters.Remove(kvp);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // will be thrown if element does not exist
                    }
                }
                // The flag is added after removal, so each considered alternative ends up with
                // exactly one "isPhoneNumberRequired" entry holding the freshly computed value.
                this.AllowedSignatureTypes[sig.AllowedSigTypeId].Parameters.Add(new KeyValuePair<string, string>("isPhoneNumberRequired", phoneNumberRequired ? "1" : "0"));
            }

            return oneSigRequiresPhoneNumber;
        }
        
        /// <summary>
        /// Determines whether this signature is of biometric type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is biometric sig type; otherwise, <c>false</c>.
        /// </returns>
        public bool IsBiometricSigType()
        {
            return this.HasAllowedSignatureTypes == false ? CheckSigTypeForBiometric(this.SigType) : this.GetAllPossibleSigTypes().Any(s => CheckSigTypeForBiometric(s.SigType));
        }

        /// <summary>
        /// Determines whether this instance is local certificate sig type.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance is local certificate sig type; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLocalCertificateSigType()
        {
            return this.HasAllowedSignatureTypes == false ? this.UsesLocalCertificate() : this.GetAllPossibleSigTypes().Any(s => s.UsesLocalCertificate());
        }

        /// <summary>
        /// This copies the scalar properties and all parameters into a new dictionary, so parameter
        /// edits on the clone do not reach this Sig. AllowedSignatureTypes is not copied, so the
        /// clone reports no alternatives. AdditionalClientInformation and StampImprintConfiguration
        /// are assigned by reference, so they are shared with this Sig.
        /// </summary>
        private Sig CloneWithoutAllowedSignatureTypes()
        {
            return new Sig(new ParameterDictionary<string, string>(this.Parameters))
            {
                AdditionalClientInformation = this.AdditionalClientInformation,
                AllowBiometricStoringOnly = this.AllowBiometricStoringOnly,
                AllowSkipBiometricVerification = this.AllowSkipBiometricVerification,
                AllowedCapturingMethods = this.AllowedCapturingMethods,
                Bio = this.Bio,
                Completed = this.Completed,
                ContactInfo = this.ContactInfo,
                Enabled = this.Enabled,
                Fd = this.Fd,
                IsPhoneNumberRequired = this.IsPhoneNumberRequired,
                Location = this.Location,
                Pattern = this.Pattern,
                UseTimestamp = this.UseTimestamp,
                PhoneNumber = this.PhoneNumber,
                Positioning = this.Positioning,
                Reason = this.Reason,
                Req = this.Req,
                SigType = this.SigType,
                SignedResponseWithoutBioData = this.SignedResponseWithoutBioData,
                SpcId = this.SpcId,
                StampImprintConfiguration = this.StampImprintConfiguration,
                TrConfId = this.TrConfId,
                TransactionModuleType = this.TransactionModuleType,
                TransactionModuleTypeId = this.TransactionModuleTypeId,
                TransactionValidityInSeconds = this.TransactionValidityInSeconds,
                Uid = this.Uid,
                DocRefNumber = this.DocRefNumber,
                Id = this.Id,
                PageNumber = this.PageNumber,
                Position = this.Position
            };
        }

        private Boolean IsTransactionCodeSigType()
        {
            // The clone has the same sigType, so this gives the same result as checking this Sig
            // directly.
            return this.HasAllowedSignatureTypes == false ? this.TransformToISigType().SigTypeIsTransactionCode() : this.GetAllPossibleSigTypes().Any(s => s.SigTypeIsTransactionCode());
        }

        public List<Sig> GetAllowedSigs()
        {
            // Having more than one preferred alternative is a configuration error. It is raised
            // here before any alternatives are built, so callers of AllowedSigs and
            // CheckIfPhoneNumberIsRequired see the exception too.
            if (this.AllowedSignatureTypes?.Count(t => t.Value.IsPreferred) > 1)
            {
                throw WorkstepConfigurationParser.Exceptions.SignatureHasMoreThanOnePreferredSigType(this.Id);
            }

            return this.GetAllPossibleSigTypes();
        }
        
        private static bool CheckSigTypeForBiometric(SigTypes? sigType)
        {
            // A missing sigType counts as biometric.
            return sigType switch
                   {
                       null => true,
                       SigTypes.BiometricSignature => true,
                       SigTypes.BiometricSignature_and_LocalCertificate => true,
                       SigTypes.TransactionCodeAndBiometricSignature => true,
                       SigTypes.TransactionCodeBiometricSignatureAndLocalCertificate => true,
                       _ => false
                   };
        }

        /// <summary>
        /// Returns wether the sig type requires a phone number or not
        /// </summary>
        /// <returns></returns>
        private bool SigTypeRequiresPhoneNumber()
        {
            // The check uses ordinal, case-sensitive equality. It is true only for
            // "TransactionCodeSenderPlugin" when no phone number is set yet.
            return !String.IsNullOrWhiteSpace(this.TransactionModuleType) &&
                   this.TransactionModuleType.Equals("TransactionCodeSenderPlugin") && String.IsNullOrEmpty(this.PhoneNumber);
        }

        public bool SigTypeIsTransactionCode()
        {
            return CheckSigTypeForTransactionCode(this.SigType);
        }

        /// <summary>
        /// Determines whether this instance is a signature type which uses a transaction code
        /// </summary>
        /// <returns>True, if this is a signature type which creates a certificate.false otherwise</returns>
        private static bool CheckSigTypeForTransactionCode(SigTypes? sigType)
        {
            // A missing sigType does not count as a transaction code.
            return sigType switch
                   {
                       null => false,
                       SigTypes.TransactionCode => true,
                       SigTypes.TransactionCodeAndBiometricSignature => true,
                       SigTypes.TransactionCodeAndLocalCertificate => true,
                       SigTypes.TransactionCodeBiometricSignatureAndLocalCertificate => true,
                       _ => false
                   };
        }

        public void SetParameters(IEnumerable<KeyValuePair<string, string>> parameters)
        {
            // The input is materialised first because callers pass this.Parameters itself, which
            // is modified inside the loop.
            foreach (var kvp in parameters.ToArray())
            {
                var key = kvp.Key;
                var value = kvp.Value;

                if (this.SetAdditionalParameters(key, value) == false)
                {
                    // This branch cannot set the Id: whenever Id is empty and the key is "id",
                    // SetAdditionalParameters has already handled it and returned true.
                    if (String.IsNullOrEmpty(this.Id) && key.Equals("id", StringComparison.InvariantCultureIgnoreCase))
                    {
                        this.Id = value;
                    }
                    else
                    {
                        this.Parameters.AddOrUpdate(key, value);
                    }
                }
            }
        }

        public bool UsesLocalCertificate()
        {
            return this.SigType == SigTypes.LocalCertificate ||
                   this.SigType == SigTypes.BiometricSignature_and_LocalCertificate ||
                   this.SigType == SigTypes.TransactionCodeAndLocalCertificate ||
                   this.SigType == SigTypes.TransactionCodeBiometricSignatureAndLocalCertificate;
        }

        [Flags]
        // ReSharper disable once MemberCanBePrivate.Global
        public enum CapturingMethods
        {
            /// <summary>
            /// These are bit flags, so several methods can be combined in one value.
            /// </summary>
            Click2Sign = 1 << 0,
            Draw2Sign = 1 << 1,
            Type2Sign = 1 << 2
        }

        // ReSharper disable once UnusedMember.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public enum Positionings
        {
            // ReSharper disable InconsistentNaming
            onPage,
            withinField,
            intersectsWithField
            // ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// All possible signature types
        /// </summary>
        // ReSharper disable once UnusedMember.Global
        public enum SigTypes
        {
            // ReSharper disable InconsistentNaming
            BiometricSignature,
            BiometricSignature_and_LocalCertificate,
            LocalCertificate,
            Picture,
            TransactionCode,
            TransactionCodeAndBiometricSignature,
            TransactionCodeAndLocalCertificate,
            TransactionCodeBiometricSignatureAndLocalCertificate,
            AutomaticSignature,
            ExternalSigningProcess,
            GenericSigningPlugin
            // ReSharper restore InconsistentNaming
        }

        /// <summary>
        /// All use external signature image possibilities
        /// </summary>
        // ReSharper disable once MemberCanBePrivate.Global
        public enum UseExternalSignatureImage
        {
            // ReSharper disable InconsistentNaming
            No,
            Optional,
            Required
            // ReSharper restore InconsistentNaming
        }

        #endregion
    }
}
