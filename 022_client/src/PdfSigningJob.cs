/*
 * Signs one signature field of a PDF held in memory by the file handler and puts the signed bytes
 * back into its Data. SignDocument reads the digest algorithm from configuration, updates the
 * field's label and sign method, and stores the signing time in the appearance. It then finds a
 * certificate and renders a seal bitmap. createPreparationConfiguration builds the SDK settings,
 * including the timestamp configuration from getSignatureTimestampConfiguration. Signing goes
 * either through a Windows certificate store holder or through a prepare-hash, RSA-sign, finalize
 * sequence. On any failure the field's earlier label and sign method are put back and the
 * exception is rethrown.
 */
using System;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;
using quateza.Sdk.Crypto.Utilities.AsymmetricSigners;
using quateza.Sdk.Crypto.Utilities.Digests;
using quateza.Sdk.Signing.Common.Timestamping;
using PdfSignature = quateza.Sdk.Pdf.PdfSignature;

internal sealed class PdfSigningJob : PdfOperationBase
{
    /// <summary>
    /// The base constructor receives the controller's PdfFile and a string resolved from the
    /// resource table; the controller is not kept.
    /// </summary>
    public PdfSigningJob(PdfSignController controller)
        : base(controller.PdfFile, StringResolver.GetString(-378111807))
    {
    }

    // Signing works on the file's bytes in SignDocument; no document operation runs through the base.
    protected override object ExecuteOnDocument(quateza.Sdk.Pdf.PdfDocument aPdfDocument, object[] aParameters)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// keepModification true leaves the field's label and sign method as they are; writeFileToDisk
    /// decides whether the signed bytes are also written out; batchId goes into the signature
    /// information.
    /// </summary>
    public void SignDocument(SignatureFieldModel field, bool keepModification, SignatureOptions options, bool writeFileToDisk, bool writeBiometricData, string batchId)
    {
        LogInfo(StringResolver.GetString(-378111558));
        // Both values are saved before anything changes so the outer catch can roll the field
        // back, whichever step throws.
        SignMethod oldSignMethod = field.GetSignMethod();
        string oldLabel = field.GetLabel();
        try
        {
            // This is resolved first, so an unknown algorithm setting throws before the field is
            // touched; the rollback then restores values that never changed.
            Digest.DigestAlgorithms digestAlgorithm = getDigestAlgorithm();
            // A missing appearance value becomes an empty string; the same label is used as the
            // field label and as the IdContract custom field.
            string label = options.GetAppearance().GetValueAsString(StringResolver.GetString(-378111003)) ?? string.Empty;
            if (!keepModification)
            {
                field.SetLabel(label);
                field.SetSignMethod(options.GetSignMethod());
            }
            // The global setting wins only when it disables user configuration; otherwise the
            // user's choice applies. Example: global DisableUserConfig true with value false means
            // local time, even if the user chose UTC.
            bool useUtcTime = AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetUseUtcTime().Attribute_DisableUserConfig ? AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetUseUtcTime().Value_AsBool : AppConfiguration.UserConfig.GetRootSection().GetUseUtcTime().Value_AsBool;
            // The time is written into the appearance before RenderSeal so the rendered seal can
            // include it.
            options.GetAppearance().SetValue(StringResolver.GetString(-378110987), useUtcTime ? DateTime.UtcNow : DateTime.Now);
            X509Certificate2 cert;
            // cert is set through the out parameter. A null holder means no certificate was given
            // or configured, so the CertificateManager default is used and signing takes the
            // direct hash path below.
            CertificateStoreHolder certificateStore = getCertificateStore(options, digestAlgorithm, out cert);
            if (certificateStore == null)
            {
                cert = CertificateManager.GetDefaultSigningCertificate();
            }
            // The seal is sized to the field bounds; the signatory text carries a prefix when UTC
            // time is used.
            Bitmap bmp = options.GetPosition().RenderSeal(field.GetBounds().Size, options.GetUseTimestamp(), options.GetAppearance(), getSignatoryTextIfSet(useUtcTime), cert);
            // The bitmap is already converted to bytes inside the preparation configuration, so it
            // can be disposed whatever the signing outcome.
            try
            {
                PdfSignature.SignaturePreparationConfiguration preparationConfiguration = createPreparationConfiguration(field, options, bmp, label, writeBiometricData, batchId);
                StringBuilder message;
                if (certificateStore != null)
                {
                    try
                    {
                        // Store path: the SDK finds the key through the holder's thumbprint
                        // descriptor and the Windows store, and the returned bytes replace the
                        // handler's Data.
                        GetFileHandler().Data = PdfSignature.SignatureHandler.SignWithCertificateFromCertStore(GetFileHandler().Data, GetFileHandler().GetPassword(), true, null, preparationConfiguration, certificateStore, certificateStore.GetCertificateStore());
                    }
                    catch (Exception storeException)
                    {
                        // If store signing throws, the same certificate is tried again through the
                        // hash path. The store exception is logged only when this fallback also
                        // fails; both are then logged and a generic exception goes to the outer
                        // catch.
                        try
                        {
                            PdfSignature.SignatureCryptographicDataCertificate fallbackCryptoData = new PdfSignature.SignatureCryptographicDataCertificate()
                            {
                                HashAlgorithm = digestAlgorithm,
                                SigningCertificate = cert,
                            };
                            // The order is required: PrepareSignature yields the hash to sign,
                            // RsaSigner signs that hash with the certificate's key, and
                            // FinalizeSignature, built from the same preparation result, embeds
                            // the signature.
                            PdfSignature.SignaturePreparationResultHash fallbackPreparation = PdfSignature.SignatureHandler.PrepareSignature(GetFileHandler().Data, GetFileHandler().GetPassword(), true, null, preparationConfiguration, fallbackCryptoData);
                            PdfSignature.SignatureFinalizationConfigurationHash fallbackFinalization = new PdfSignature.SignatureFinalizationConfigurationHash(fallbackPreparation)
                            {
                                Signature = (new RsaSigner(cert)).SignDataByHash(fallbackPreparation.Hash, digestAlgorithm),
                            };
                            GetFileHandler().Data = PdfSignature.SignatureHandler.FinalizeSignature(fallbackFinalization);
                        }
                        catch (Exception fallbackException)
                        {
                            LogError(StringResolver.GetString(-378111096), storeException);
                            LogError(StringResolver.GetString(-378111083), fallbackException);
                            throw new System.ApplicationException("Signing the document failed.");
                        }
                    }
                }
                else
                {
                    // Direct path, taken when no certificate resolves to a store holder; cert is
                    // the CertificateManager default here.
                    PdfSignature.SignatureCryptographicDataCertificate cryptoData = new PdfSignature.SignatureCryptographicDataCertificate()
                    {
                        HashAlgorithm = digestAlgorithm,
                        SigningCertificate = cert,
                    };
                    PdfSignature.SignaturePreparationResultHash preparation = PdfSignature.SignatureHandler.PrepareSignature(GetFileHandler().Data, GetFileHandler().GetPassword(), true, null, preparationConfiguration, cryptoData);
                    PdfSignature.SignatureFinalizationConfigurationHash finalization = new PdfSignature.SignatureFinalizationConfigurationHash(preparation)
                    {
                        Signature = (new RsaSigner(cert)).SignDataByHash(preparation.Hash, digestAlgorithm),
                    };
                    GetFileHandler().Data = PdfSignature.SignatureHandler.FinalizeSignature(finalization);
                }
                // When this is false, the signed document exists only in the handler's Data in
                // memory.
                if (writeFileToDisk)
                {
                    GetFileHandler().WriteBytesToFile();
                }
                // The log line records field, file, sign method and the signer's thumbprint;
                // "(Subject Empty)" stands in when the certificate subject is empty.
                message = new StringBuilder();
                message.Append("PDF_Sign_Finished Field=");
                message.Append(field.GetName());
                message.Append(" file=");
                message.Append(GetFileHandler().FileName);
                message.Append(" SignMethod=");
                message.Append(options.GetSignMethod());
                message.Append(" Signer=" + cert.Thumbprint + " " + (!string.IsNullOrEmpty(cert.Subject) ? cert.Subject : "(Subject Empty)"));
                LogInfo(message.ToString());
            }
            finally
            {
                if (bmp != null) bmp.Dispose();
            }
        }
        catch (Exception e)
        {
            LogError(StringResolver.GetString(-378111932), e);
            // Restoring before rethrowing keeps the field model from showing the label and method
            // of a signature that was never applied.
            field.SetSignMethod(oldSignMethod);
            field.SetLabel(oldLabel);
            throw;
        }
        // Reached only when signing completed without an exception.
        LogInfo(StringResolver.GetString(-378111911));
    }

    /// <summary>
    /// The configuration targets the existing field by name and places the signature on the field's
    /// page and bounds, using the default metric units and reference corner.
    /// </summary>
    private static PdfSignature.SignaturePreparationConfiguration createPreparationConfiguration(SignatureFieldModel field, SignatureOptions options, Bitmap image, string label, bool writeBiometricData, string batchId)
    {
        PdfSignature.SignaturePreparationConfiguration configuration = new PdfSignature.SignaturePreparationConfiguration()
        {
            ExistingSignatureFieldName = field.GetName(),
            PdfACompliantSignature = !options.GetPosition().HasTransparentColor(),
            SignatureLocation = new PdfSignature.SignatureLocation()
            {
                MetricUnits = default(quateza.Sdk.Utilities.Conversion.MetricUnits),
                Page = field.GetPage(),
                ReferenceCorner = default(PdfSignature.ReferenceCorner),
                SignaturePosition = field.GetBounds().Location,
                SignatureSize = field.GetBounds().Size,
            },
            SignatureInformation = new PdfSignature.SignatureInformation()
            {
                BatchId = batchId,
                SignatureAppearanceImage = (byte[])new ImageConverter().ConvertTo(image, typeof(byte[])),
            },
        };
        // Biometric data is embedded only if the caller asks for it and the appearance holds a
        // snapshot. Node15 must also be missing or true: a missing Node15 includes the data,
        // Node15 false leaves it out.
        if (writeBiometricData && options.GetAppearance().HasValue(StringResolver.GetString(-378111761)))
        {
            bool includeBiometricData = AppConfiguration.GlobalConfig?.GetRootSection()?.GetNode15() == null || AppConfiguration.GlobalConfig.GetRootSection().GetNode15().Value_AsBool;
            if (includeBiometricData)
            {
                SignatureSnapshot snapshot = options.GetAppearance().GetValue(StringResolver.GetString(-378111761)) as SignatureSnapshot;
                // The snapshot's XML document becomes the encrypted biometric container of the
                // signature.
                configuration.SignatureInformation.EncryptedBiometricSignatureContainer = quateza.Sdk.Pdf.PdfSignatureXmlContainer.FromXmlDocument(snapshot.GetXmlDocument());
            }
        }
        configuration.SignatureInformation.ContactInformation = options.GetAppearance().GetValueAsString(StringResolver.GetString(-378111745));
        configuration.SignatureInformation.Location = options.GetAppearance().GetValueAsString(StringResolver.GetString(-378123176));
        configuration.SignatureInformation.Reason = options.GetAppearance().GetValueAsString(StringResolver.GetString(-378122827));
        configuration.SignatureInformation.SignatureAppearanceImage = (byte[])new ImageConverter().ConvertTo(image, typeof(byte[]));
        configuration.SignatureInformation.CustomFields = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, string>>()
        {
            new System.Collections.Generic.KeyValuePair<string, string>("IdContract", label),
        };
        // A null result, when no timestamp URL is configured, means the signature gets no
        // timestamp.
        configuration.SignatureTimestampConfiguration = getSignatureTimestampConfiguration();
        return configuration;
    }

    /// <summary>
    /// Extends the SDK store descriptor so the matching ICertificateStore instance travels with it;
    /// SignDocument passes both to SignWithCertificateFromCertStore.
    /// </summary>
    private sealed class CertificateStoreHolder : PdfSignature.SignatureCryptographicDataCertificateStore
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private quateza.Sdk.Certificate.ICertificateStore certificateStore;
        public quateza.Sdk.Certificate.ICertificateStore GetCertificateStore() => certificateStore;
        public void SetCertificateStore(quateza.Sdk.Certificate.ICertificateStore store) => certificateStore = store;
    }

    /// <summary>
    /// An empty URL returns null. With no certificate fingerprint the requester uses basic
    /// authentication with the configured user and password; otherwise it authenticates with a
    /// client certificate from the My store that must have a private key. Any failure, including a
    /// malformed URI, is wrapped in an ApplicationException.
    /// </summary>
    private static SignatureTimestampConfiguration getSignatureTimestampConfiguration()
    {
        string timestampUrl = AppConfiguration.GlobalConfig.GetRootSection().GetLoggingSettings().GetTimestampUrl().Value;
        if (string.IsNullOrEmpty(timestampUrl))
        {
            return null;
        }
        try
        {
            SignatureTimestampConfiguration configuration = new SignatureTimestampConfiguration();
            configuration.HashAlgorithm = getDigestAlgorithm();
            string timestampCertFingerprint = AppConfiguration.GlobalConfig.GetRootSection().GetLoggingSettings().GetTimestampCertificateFingerprint().Value;
            System.Uri timestampUri = new System.Uri(timestampUrl);
            System.Net.IWebProxy proxy = ServiceLocator.GetProxy(ServiceLocator.ServiceKind.Timestamp);
            if (string.IsNullOrEmpty(timestampCertFingerprint))
            {
                configuration.TimestampRequester = new BasicAuthenticationTimeStampRequester(
                    timestampUri,
                    proxy,
                    null,
                    AppConfiguration.GlobalConfig.GetRootSection().GetLoggingSettings().GetTimestampUser().Value,
                    AppConfiguration.GlobalConfig.GetRootSection().GetLoggingSettings().GetTimestampPassword().Value
                );
            }
            else
            {
                StoreLocation storeLocation;
                X509Certificate2 cert = CertificateManager.FindCertificateFromMyStore(timestampCertFingerprint, out storeLocation);
                if (cert == null)
                {
                    throw new InvalidSignatureDataException(timestampCertFingerprint);
                }
                if (!cert.HasPrivateKey)
                {
                    throw new System.ApplicationException("Timestamp certificate has no private key, so it may not be used for authentication.");
                }
                configuration.TimestampRequester = new CertificateAuthenticationTimeStampRequester(
                    timestampUri,
                    proxy,
                    null,
                    cert
                );
            }
            return configuration;
        }
        catch (System.Exception ex)
        {
            throw new System.ApplicationException("Failed to create timestamp requester object.", ex);
        }
    }

    /// <summary>
    /// Certificates are tried in this order: the one in the options, then the stamp fingerprint for
    /// Stamp or Stamp_AND_Tablet, then the default fingerprint. A configured fingerprint that is
    /// not found throws InvalidSignatureDataException; when none is configured, null is returned.
    /// </summary>
    private static CertificateStoreHolder getCertificateStore(SignatureOptions options, Digest.DigestAlgorithms digestAlgorithm, out X509Certificate2 cert)
    {
        cert = options.GetCertificate();
        // CurrentUser applies to a certificate taken from the options; a lookup by fingerprint
        // overwrites it with the location where the certificate was found.
        StoreLocation storeLocation = StoreLocation.CurrentUser;
        if (cert == null)
        {
            if (options.GetSignMethod() == SignMethod.Stamp || options.GetSignMethod() == SignMethod.Stamp_AND_Tablet)
            {
                if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetStampSigningCertificateFingerprint()))
                {
                    cert = CertificateManager.FindCertificateFromMyStore(AppConfiguration.GlobalConfig.GetStampSigningCertificateFingerprint(), out storeLocation);
                    if (cert == null)
                    {
                        throw new InvalidSignatureDataException(AppConfiguration.GlobalConfig.GetStampSigningCertificateFingerprint());
                    }
                }
            }
        }
        if (cert == null)
        {
            if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetDefaultSigningCertificateFingerprint()))
            {
                cert = CertificateManager.FindCertificateFromMyStore(AppConfiguration.GlobalConfig.GetDefaultSigningCertificateFingerprint(), out storeLocation);
                if (cert == null)
                {
                    throw new InvalidSignatureDataException(AppConfiguration.GlobalConfig.GetDefaultSigningCertificateFingerprint());
                }
            }
        }
        if (cert == null)
        {
            return null;
        }
        CertificateStoreHolder holder = new CertificateStoreHolder();
        holder.HashAlgorithm = digestAlgorithm;
        // The holder identifies the certificate by its SHA1 thumbprint in the My store at the
        // resolved location.
        holder.Identifier = cert.Thumbprint;
        holder.SetCertificateStore(new quateza.Sdk.Certificate.WindowsCertificateStore(StoreName.My, storeLocation, null, null));
        holder.Type = CertificateStoreHolder.CertificateDescriptorTypes.Sha1Thumbprint;
        return holder;
    }

    /// <summary>
    /// User text is used when it is non-empty and global settings allow user configuration;
    /// otherwise the global text, which may be empty. Example: user text "Approved" with UTC gives
    /// "NO LEGAL CONSEQUENCE: Approved".
    /// </summary>
    private string getSignatoryTextIfSet(bool useUtcTime)
    {
        string text = "";
        if (AppConfiguration.UserConfig.GetRootSection().GetSignatoryText().Value.Length > 0 && !AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetSignatoryText().Attribute_DisableUserConfig)
        {
            if (!string.IsNullOrEmpty(AppConfiguration.UserConfig.GetRootSection().GetSignatoryText().Value))
            {
                text = AppConfiguration.UserConfig.GetRootSection().GetSignatoryText().Value;
            }
        }
        else
        {
            if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetSignatoryText().Value))
            {
                text = AppConfiguration.GlobalConfig.GetRootSection().GetServiceSettings().GetSignatoryText().Value;
            }
        }
        if (useUtcTime)
        {
            text = "NO LEGAL CONSEQUENCE: " + text;
        }
        return text;
    }

    /// <summary>
    /// Node22 is lowercased before matching, so "SHA256" maps to Sha256; any other value, empty
    /// included, throws, and SignDocument turns that into a failed signing.
    /// </summary>
    private static Digest.DigestAlgorithms getDigestAlgorithm()
    {
        string algorithm = AppConfiguration.GlobalConfig.GetRootSection().GetNode22().Value.ToLower();
        switch (algorithm)
        {
            case "sha1":
                return Digest.DigestAlgorithms.Sha1;
            case "sha512":
                return Digest.DigestAlgorithms.Sha512;
            case "sha384":
                return Digest.DigestAlgorithms.Sha384;
            case "sha256":
                return Digest.DigestAlgorithms.Sha256;
            default:
                throw new System.ApplicationException("Invalid digest algorithm " + AppConfiguration.GlobalConfig.GetRootSection().GetNode22().Value.ToLower() + " specified. The configuration setting has no effect.");
        }
    }
}
