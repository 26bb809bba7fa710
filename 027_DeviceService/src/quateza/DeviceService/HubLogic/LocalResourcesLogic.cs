/*
 * Exposes local-machine operations to one connection: listing signing certificates, signing a
 * caller-supplied hash, and reading files, screen layouts and current-user registry values.
 * Certificates come from the current user's Windows "My" store through _store and, when
 * AppSettings.IsAutoUpdateEnabled is true, from card readers through the QuatevioFcxServiceWrapper
 * singleton. Every public method runs its body inside the base class Run and calls EnsureIsLocked
 * before touching resources. The static LastFcxCertificateSigningSession is shared by all
 * instances: a successful smart card signature sets it, any smart card failure or
 * EndCertificateSigningSession_v1 clears it, and SignHash compares it with the incoming session to
 * decide whether the wrapper's cached PIN survives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.Properties;
using quateza.Sdk.Certificate;
using quateza.Sdk.Fcx;
using quateza.Sdk.Fcx.Exceptions;
using quateza.Sdk.Utilities;
using Certificate = quateza.Sdk.Certificate.Certificate;
using System;
using System.Runtime.InteropServices;
using quateza.Sdk.Crypto.Utilities.Digests;
using System.Security.Cryptography;
using quateza.DeviceService.DataTypes.EventParameters;

namespace quateza.DeviceService.HubLogic
{
    /// <summary>
    /// The LocalResourcesLogic class gives access to local resources like signing certificates.
    /// </summary>
    public class LocalResourcesLogic : BaseLogic<BaseEventParameter_v1>
    {
        private const string WinCertStoreLocationName = "WinCertStore";

        /// <summary>
        /// Current user's personal ("My") store, bound once in the constructor; the certificate
        /// lookups and the software signing paths all go through it.
        /// </summary>
        private readonly ICertificateStore _store;

        /// <summary>
        /// Static, so one value is shared across every instance and connection. It holds the
        /// signing session of the last successful smart card signature, and null means no session
        /// is open.
        /// </summary>
        internal static string LastFcxCertificateSigningSession;

        /// <summary>
        /// The connection id and the log name are passed to the base class; the only state set here
        /// is _store.
        /// </summary>
        public LocalResourcesLogic(string connectionId) : base(SignatureLog.LocalResourcesLogicName, connectionId)
        {
            _store = new WindowsCertificateStore(StoreName.My, StoreLocation.CurrentUser);
        }

        /// <summary>
        /// Finds all signing certificates - smartcards and windows cert store
        /// </summary>
        public FindSigningCertificatesResult_v1 FindSigningCertificates_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            // Returns a flat list of certificates from the Windows store only, without card reader
            // enumeration or deduplication.
            return Run(methodName, parameter, () =>
                {
                    EnsureIsLocked();

                    // Select and Where are deferred, so the conversions and the filter run only
                    // when ToList enumerates them below. The filter keeps every software
                    // certificate and keeps a hardware-backed one only when Accessible is true; a
                    // certificate with FromHardwareDevice true and Accessible false is dropped.
                    IEnumerable<Certificate> certificates =
                        _store.FindCertificates(true, true).Select(
                            x => global::quateza.Sdk.Certificate.Certificate.FromX509Certificate(
                                x, null, true)).Where(c =>
                                    !c.FromHardwareDevice
                                    || c.Accessible);

                    return Success(new FindSigningCertificatesResult_v1
                    {
                        Certificates = certificates.Select(c => new Certificate_v1(c)).ToList()
                    });
                });
        }

        /// <summary>
        /// Legacy signing path: it looks only in the Windows store, accepts only SHA-256, and never
        /// asks for a PIN.
        /// </summary>
        public StringResult_v1 SignHash_v1(string methodName, SignHashParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                EnsureIsLocked();

                //get certificate. 
                X509Certificate2 certificate2 = _store.FindNewestCertificateByThumbprint(parameter.Certificate.Thumbprint, false);
                // A null result means no certificate in the store matches the thumbprint.
                if (certificate2 == null)
                {
                    throw new CodedException(nameof(global::quateza.Sdk.Certificate.Certificate.Thumbprint), "SignHash_v1: Certificate \"" + parameter.Certificate.Thumbprint + "\" not found!");
                }

                // Signing needs the private key, so a certificate that only has a public key is
                // rejected before the formatter is built.
                if (!certificate2.HasPrivateKey)
                {
                    throw new CodedException(nameof(global::quateza.Sdk.Certificate.Certificate.Thumbprint), "SignHash_v1: Certificate \"" + parameter.Certificate.Thumbprint + "\" does not contain a private key!");
                }

                // The caller's algorithm string is mapped to the SDK enum. Any result other than
                // Sha256 is rejected next, with the resolved enum shown in the message.
                Digest.DigestAlgorithms digestAlgorithm = DigestHelper.GetDigestAlgorithm(parameter.HashAlgorithm);

                //Currently only SHA256 is supported
                if (digestAlgorithm != Digest.DigestAlgorithms.Sha256)
                {
                    throw new CodedException(nameof(parameter.HashAlgorithm), string.Format("SignHash_v1: Signing with certificates is currently only supported with hash digest algorithms of SHA 256. (Digest: {0})", digestAlgorithm));
                }

                // PKCS#1 v1.5 RSA signature over a precomputed digest, using the certificate's
                // private key object.
                RSAPKCS1SignatureFormatter signer = new RSAPKCS1SignatureFormatter(certificate2.PrivateKey);
                // Sets the digest OID that the formatter embeds. The input must already be the
                // SHA-256 digest, because CreateSignature does not hash it again.
                signer.SetHashAlgorithm("SHA256");
                // Invalid base64 raises a FormatException here, inside Run, after the certificate
                // checks have passed.
                byte[] hashValue = Convert.FromBase64String(parameter.HashValueBase64);

                return Success(new StringResult_v1
                {
                    Result = Convert.ToBase64String(signer.CreateSignature(hashValue))
                });
            });
        }

        /// <summary>
        /// Builds one flat list of certificates deduplicated by normalized thumbprint. Smart card
        /// certificates are added first, so when a certificate shows up both on a card and in the
        /// Windows store, the smart card entry is the one kept.
        /// </summary>
        public FindSigningCertificatesResult_v2 FindSigningCertificates_v2(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
                {
                    EnsureIsLocked();

                    // The list starts empty, and it stays empty in the result when both settings
                    // checked below are off.
                    List<Certificate_v2> certificates = new List<Certificate_v2>();

                    //get fcx certificates
                    if (AppSettings.IsAutoUpdateEnabled())
                    {
                        // The outer try covers card reader enumeration. A FileNotFoundException or
                        // COMException is logged and skipped, so the method continues with
                        // software certificates. A QuatevioFcxGetCertificateException or any other
                        // exception that reaches this level aborts the whole call as a
                        // CodedException.
                        try
                        {
                            foreach (var cardReader in QuatevioFcxServiceWrapper.Instance.GetCardReaders(true, false))
                            {
                                // The per-reader try catches every exception raised while one
                                // reader's certificates are listed, including Fcx ones. That
                                // reader is logged and skipped, and the loop moves on to the next
                                // reader, so the outer specific catches only see errors from
                                // GetCardReaders itself.
                                try
                                {
                                    foreach (var certificate in QuatevioFcxServiceWrapper.Instance.GetCertificates(cardReader, CertificateHelper.CertificateLocationFcx, true, true))
                                    {
                                        // Thumbprints are compared only after NormalizeThumbprint,
                                        // so two readers that expose the same certificate yield a
                                        // single entry, the first one seen.
                                        if(!certificates.Any(x => CertificateHelper.NormalizeThumbprint(x.Thumbprint).Equals(CertificateHelper.NormalizeThumbprint(certificate.Thumbprint))))
                                        {
                                            certificates.Add(new Certificate_v2(certificate));
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    LogWarn("CardReader: " + cardReader + " has no access certificate! Exception:", ex);
                                }
                            }
                        }
                        catch (FileNotFoundException ex)
                        {
                            LogWarn(Resources.LocalResourcesLogic_Fcx_smart_card_middleware_not_installed, ex);
                            //Middleware not installed
                        }
                        catch (COMException ex)
                        {
                            LogWarn(Resources.LocalResourcesLogic_Fcx_smart_card_middleware_not_installed, ex);
                            //Middleware not installed
                        }
                        catch (QuatevioFcxGetCertificateException ex)
                        {
                            throw new CodedException(Resources.LocalResourcesLogic_SignatureAction_Error, ex.Message, ex);
                        }
                        catch (Exception ex)
                        {
                            throw new CodedException(Resources.LocalResourcesLogic_SignatureAction_Error, Resources.LocalResourcesLogic_FindSigningCertificates_v2_Unable_to_access_smart_cards__0_ + ex.Message, ex);
                        }
                    }

                    //get software certificates
                    if (AppSettings.IsLoggingEnabled())
                    {
                        // Software certificates are tagged with the Windows store location name
                        // and go through the same hardware-accessibility filter as in v1.
                        IEnumerable<Certificate> softwareCerts = _store.FindCertificatesWithSupportedAlgorithms(true, true, CertificateHelper.WindowsCertificateStoreLocationName).Where(c => !c.FromHardwareDevice || c.Accessible);
                        foreach (Certificate certificate in softwareCerts)
                        {
                            // A store certificate whose normalized thumbprint is already in the
                            // list, for example one also read from a card, is skipped.
                            if (!certificates.Any(x => CertificateHelper.NormalizeThumbprint(x.Thumbprint).Equals(CertificateHelper.NormalizeThumbprint(certificate.Thumbprint))))
                            {
                                certificates.Add(new Certificate_v2(certificate));
                            }
                        }
                    }

                    // Serialization happens only when debug logging is on. Any failure is
                    // downgraded to a warning so that logging can never fail the lookup.
                    if (Log.IsDebugEnabled)
                    {
                        try
                        {
                            DataContractJsonSerializer serializer = new DataContractJsonSerializer(certificates.GetType());
                            using (MemoryStream ms = new MemoryStream())
                            {
                                serializer.WriteObject(ms, certificates);
                                // The stream is rewound after writing so the reader returns the
                                // whole JSON text instead of nothing.
                                ms.Position = 0;
                                StreamReader sr = new StreamReader(ms);
                                LogDebug("Found these certificates: " + sr.ReadToEnd());
                            }
                        }
                        catch (Exception e)
                        {
                            LogWarn("Could not write certificates to debug log", e);
                        }
                    }

                    return Success(new FindSigningCertificatesResult_v2
                    {
                        Certificates = certificates.ToList()
                    });
                });
        }

        /// <summary>
        /// Finds all signing certificates - smartcards and windows cert store.
        /// Includes information about cardreader reader names and certificate location.
        /// </summary>
        public FindSigningCertificatesResult_v3 FindSigningCertificates_v3(string methodName, AccessTokenParameter_v1 parameter)
        {
            // Same two sources as v2, but the result groups certificates under a
            // CertificateLocation_v1 key (location plus card reader name), and the groups are kept
            // in the order they are first seen.
            return Run(methodName, parameter, () =>
            {
                EnsureIsLocked();

                // A list of pairs is used instead of a dictionary. Every lookup goes through Any
                // or First with Equals, so two certificates share a group only when
                // CertificateLocation_v1.Equals returns true for their separately built keys.
                List<KeyValuePair<CertificateLocation_v1, List<Certificate_v2>>> certificates = new List<KeyValuePair<CertificateLocation_v1, List<Certificate_v2>>>();

                //get fcx certificates
                if (AppSettings.IsAutoUpdateEnabled())
                {
                    try
                    {
                        foreach (var cardReader in QuatevioFcxServiceWrapper.Instance.GetCardReaders(true, false))
                        {
                            try
                            {
                                foreach (var certificate in QuatevioFcxServiceWrapper.Instance.GetCertificates(cardReader, CertificateHelper.CertificateLocationFcx, true, true))
                                {
                                    // The key is taken from the certificate's own location and
                                    // reader name, not from the cardReader loop variable.
                                    var certificateLocation = new CertificateLocation_v1 { CertificateLocation = certificate.CertificateLocation, CardReaderName = certificate.CardReaderName };
                                    List<Certificate_v2> certs = null;
                                    // Find-or-create step: the first certificate with a new key
                                    // creates its group, and later ones append to the existing
                                    // list. Smart card certificates are not checked by thumbprint
                                    // here, so one certificate seen on two readers appears in both
                                    // groups.
                                    if (!certificates.Any(kvp => kvp.Key.Equals(certificateLocation)))
                                    {
                                        certs = new List<Certificate_v2>();
                                        certificates.Add(new KeyValuePair<CertificateLocation_v1, List<Certificate_v2>>(certificateLocation, certs));
                                    }
                                    else
                                    {
                                        certs = certificates.First(kvp => kvp.Key.Equals(certificateLocation)).Value;
                                    }
                                    // The certificate is added to whichever list was just found or
                                    // created; both paths leave certs non-null.
                                    certs.Add(new Certificate_v2(certificate));
                                }
                            }
                            catch (Exception ex)
                            {
                                LogWarn("CardReader: " + cardReader + " has no access certificate! Exception:", ex);
                            }
                        }
                    }
                    catch (FileNotFoundException ex)
                    {
                        LogWarn(Resources.LocalResourcesLogic_Fcx_smart_card_middleware_not_installed, ex);
                        //Middleware not installed
                    }
                    catch (COMException ex)
                    {
                        LogWarn(Resources.LocalResourcesLogic_Fcx_smart_card_middleware_not_installed, ex);
                        //Middleware not installed
                    }
                    catch (QuatevioFcxGetCertificateException ex)
                    {
                        throw new CodedException(Resources.LocalResourcesLogic_SignatureAction_Error, ex.Message, ex);
                    }
                    catch (Exception ex)
                    {
                        throw new CodedException(Resources.LocalResourcesLogic_SignatureAction_Error, Resources.LocalResourcesLogic_FindSigningCertificates_v2_Unable_to_access_smart_cards__0_ + ex.Message, ex);
                    }
                }

                //get software certificates
                if (AppSettings.IsLoggingEnabled())
                {
                    // Same source and filter as in v2.
                    IEnumerable<Certificate> softwareCerts = _store.FindCertificatesWithSupportedAlgorithms(true, true, CertificateHelper.WindowsCertificateStoreLocationName).Where(c => !c.FromHardwareDevice || c.Accessible);

                    foreach (var certificate in softwareCerts)
                    {
                        var certificateLocation = new CertificateLocation_v1 { CertificateLocation = certificate.CertificateLocation, CardReaderName = certificate.CardReaderName };
                        // The duplicate check runs over all groups flattened. For example, a
                        // certificate already listed under a card reader group is not added again
                        // under the Windows store group.
                        if (!certificates.SelectMany(x => x.Value).Any(c => CertificateHelper.NormalizeThumbprint(c.Thumbprint).Equals(CertificateHelper.NormalizeThumbprint(certificate.Thumbprint))))
                        {
                            List<Certificate_v2> certs = null;
                            // Same find-or-create grouping as in the smart card loop.
                            if (!certificates.Any(kvp => kvp.Key.Equals(certificateLocation)))
                            {
                                certs = new List<Certificate_v2>();
                                certificates.Add(new KeyValuePair<CertificateLocation_v1, List<Certificate_v2>>(certificateLocation, certs));
                            }
                            else
                            {
                                certs = certificates.First(kvp => kvp.Key.Equals(certificateLocation)).Value;
                            }
                            certs.Add(new Certificate_v2(certificate));
                        }
                    }
                }

                // Same debug-only serialization as v2, applied to the list of groups. A failure
                // only logs a warning.
                if (Log.IsDebugEnabled)
                {
                    try
                    {
                        DataContractJsonSerializer serializer = new DataContractJsonSerializer(certificates.GetType());
                        using (MemoryStream ms = new MemoryStream())
                        {
                            serializer.WriteObject(ms, certificates);
                            ms.Position = 0;
                            StreamReader sr = new StreamReader(ms);
                            LogDebug("Found these certificates: " + sr.ReadToEnd());
                        }
                    }
                    catch (Exception e)
                    {
                        LogWarn("Could not write certificates to debug log", e);
                    }
                }

                // The grouped list is returned as built. When both settings are off it is empty.
                return Success(new FindSigningCertificatesResult_v3
                {
                    Certificates = certificates
                });
            });
        }

        /// <summary>
        /// Delegates to the shared generic SignHash. A v2 parameter has no session or PIN dialog
        /// options, so they all take their null defaults.
        /// </summary>
        public StringResult_v1 SignHash_v2(string methodName, SignHashParameter_v2 parameter)
        {
            return SignHash(methodName, parameter);
        }

        /// <summary>
        /// Delegates to the shared generic SignHash, where the v3-only session and PIN dialog
        /// options are read.
        /// </summary>
        public StringResult_v1 SignHash_v3(string methodName, SignHashParameter_v3 parameter)
        {
            return SignHash(methodName, parameter);
        }

        /// <summary>
        /// Dispatches on Certificate.CertificateLocation. The Windows store name, compared
        /// case-insensitively, signs locally with an optional PIN dialog. The Fcx location signs
        /// through the card wrapper, but only when IsAutoUpdateEnabled is true. Any other location,
        /// or Fcx with that setting off, ends in the CodedException at the bottom.
        /// </summary>
        private StringResult_v1 SignHash<TSignHashParameter>(string methodName, TSignHashParameter parameter)
            where TSignHashParameter : SignHashParameter_v2
        {
            return Run(methodName, parameter, () =>
            {
                // Only the certificate and the algorithm name are logged; the hash value is left
                // out. This step runs before EnsureIsLocked.
                if (Log.IsDebugEnabled)
                {
                    try
                    {
                        LogDebug(methodName + " (SignHash): " + JsonConvert.SerializeObject(new { parameter.Certificate, parameter.HashAlgorithm }));
                    }
                    catch (Exception e)
                    {
                        LogWarn("Could not log parameters! ", e);
                    }
                }
                EnsureIsLocked();

                string certificateLocation = parameter.Certificate.CertificateLocation;

                // A null or whitespace location is rejected before the hash is decoded, so an
                // empty location never reaches the dispatch below.
                if (string.IsNullOrWhiteSpace(parameter.Certificate.CertificateLocation))
                {
                    throw new ArgumentNullException(nameof(parameter.Certificate.CertificateLocation),
                                                    "CertificateLocation may not be empty!");
                }

                // Decoded before the branch, so invalid base64 fails the same way for every
                // location.
                byte[] hashBytes = Convert.FromBase64String(parameter.HashValueBase64);

                // Resolves to null for a plain v2 parameter. Every ?. use below then yields null,
                // and the session check treats the call as a new session.
                SignHashParameter_v3 signHashParameterV3 = parameter as SignHashParameter_v3;

                if (certificateLocation.Equals(CertificateHelper.WindowsCertificateStoreLocationName, StringComparison.InvariantCultureIgnoreCase))
                {
                    //search windows certificate store
                    X509Certificate2 certificate2 = _store.FindNewestCertificateByThumbprint(parameter.Certificate.Thumbprint, false);
                    if (certificate2 == null)
                    {
                        throw new CodedException(nameof(global::quateza.Sdk.Certificate.Certificate.Thumbprint), "Certificate \"" + parameter.Certificate.Thumbprint + "\" not found in \"" + certificateLocation + "\"!");
                    }

                    if (!certificate2.HasPrivateKey)
                    {
                        throw new CodedException(nameof(global::quateza.Sdk.Certificate.Certificate.Thumbprint), "Certificate \"" + parameter.Certificate.Thumbprint + "\" does not contain a private key!");
                    }

                    HashAlgorithmName hashAlgorithmName;
                    // The input is lowercased before it is matched against the CertificateHelper
                    // constants. Any name that matches none of the three, for example "md5" or an
                    // empty string, falls back to SHA1.
                    switch (parameter.HashAlgorithm.ToLowerInvariant())
                    {
                        case CertificateHelper.SHA512:
                            hashAlgorithmName = HashAlgorithmName.SHA512;
                            break;
                        case CertificateHelper.SHA384:
                            hashAlgorithmName = HashAlgorithmName.SHA384;
                            break;
                        case CertificateHelper.SHA256:
                            hashAlgorithmName = HashAlgorithmName.SHA256;
                            break;
                        default:
                            hashAlgorithmName = HashAlgorithmName.SHA1;
                            break;
                    }

                    // With the card wrapper enabled, InvalidateLastPin is called before a software
                    // signature as well.
                    if (AppSettings.IsAutoUpdateEnabled())
                    {
                        QuatevioFcxServiceWrapper.Instance.InvalidateLastPin();
                    }

                    // Stays null unless the device flag is set and the certificate reports
                    // password protection. Signing then goes ahead with no PIN.
                    string certEnginePin = null;
                    if (AppSettings.GetDeviceFlag(false))
                    {
                        bool certIsProtected;
                        try
                        {
                            // Protection is read by converting the certificate to the SDK type,
                            // with the real location passed in.
                            certIsProtected = Certificate.FromX509Certificate(certificate2, certificateLocation, false).IsPasswordProtected;
                        }
                        catch (Exception)
                        {
                            // not being able to tell whether a PIN is required must not make signing fail
                            Log.Warn("Software certificate \"" + parameter.Certificate.Thumbprint + "\" certificate engine \"quatevio\" is not able to get " +
                                             "PinRequired");
                            certIsProtected = false;
                        }

                        if (certIsProtected)
                        {
                            // The dialog takes the language, input mode and bounds from a v3
                            // parameter; for v2 all three are null.
                            using (var pinInput = new PinInputForm(false,
                                       signHashParameterV3?.InterfaceLanguage, signHashParameterV3?.PinInput,
                                       signHashParameterV3?.PinInputBounds))
                            {
                                Log.Info("Software certificate \"" + parameter.Certificate.Thumbprint + "\" is PIN protected, trying to get PIN!");
                                // The dialog is modal. Any result other than OK throws, and
                                // signing is aborted before SignHash is called.
                                DialogResult dialogResult = pinInput.ShowCenteredDialog(null);

                                if (dialogResult != DialogResult.OK)
                                {
                                    throw new CodedException(Resources.LocalResourcesLogic_Smartcard_pin_input_canceled_by_user, "Software certificate \"" + parameter.Certificate.Thumbprint + "\" is PIN protected and user canceled PIN input!");
                                }

                                certEnginePin = pinInput.GetPin();
                            }
                        }
                    }

                    // Signs the decoded digest with the algorithm chosen above and the PIN, or
                    // null when none was collected.
                    byte[] signedHash = certificate2.SignHash(hashBytes, hashAlgorithmName, certEnginePin);

                    return Success(new StringResult_v1() { Result = Convert.ToBase64String(signedHash) });
                }
                if (AppSettings.IsAutoUpdateEnabled() && certificateLocation.Equals(CertificateHelper.CertificateLocationFcx, StringComparison.InvariantCultureIgnoreCase))
                {
                    //search smartcard certificate store
                    QuatevioFcxServiceWrapper.CustomPinHandlingDelegate quatevioCustomPinHandling = delegate (bool newPinRequired, out bool stopCommit)
                    {
                        using (var pinInput = new PinInputForm(newPinRequired, signHashParameterV3?.InterfaceLanguage,
                                                                         signHashParameterV3?.PinInput,
                                                                         signHashParameterV3?.PinInputBounds))
                        {
                            Log.Info("Smart card certificate \"" + parameter.Certificate.Thumbprint +
                                     "\" is PIN protected, trying to get PIN!");

                            DialogResult dialogResult = pinInput.ShowCenteredDialog(null);

                            stopCommit = dialogResult != DialogResult.OK;

                            return dialogResult == DialogResult.OK ? pinInput.GetPin() : null;
                        }
                    };

                    try
                    {
                        // GetDeviceFlag(true) is read again in finally, and the handler is removed
                        // only when that check is true, matching the subscription made here.
                        if (AppSettings.GetDeviceFlag(true))
                        {
                            // The handler is attached only for the length of this call.
                            QuatevioFcxServiceWrapper.Instance.CustomPinHandling += quatevioCustomPinHandling;

                            // The cached PIN is kept only for a v3 call whose non-blank session
                            // matches the last successful session, ignoring case. For example,
                            // last "abc" and incoming "ABC" keep it, while a v2 call, a blank
                            // session or "xyz" invalidates it.
                            if (signHashParameterV3 == null ||
                                string.IsNullOrWhiteSpace(signHashParameterV3.SigningSession) ||
                                !signHashParameterV3.SigningSession.Equals(LastFcxCertificateSigningSession,
                                                                           StringComparison.InvariantCultureIgnoreCase))
                            {
                                QuatevioFcxServiceWrapper.Instance.InvalidateLastPin();
                            }
                        }

                        // The wrapper gets the reader name, subject, thumbprint, digest and
                        // algorithm string. SubjectIsUnique defaults to true when the caller
                        // leaves it unset.
                        byte[] signature = QuatevioFcxServiceWrapper.Instance.SignPkcs1(parameter.Certificate.CardReaderName,
                                                                                        parameter.Certificate.Subject,
                                                                                        parameter.Certificate.Thumbprint, hashBytes,
                                                                                        parameter.HashAlgorithm, null,
                                                                                        parameter.Certificate.SubjectIsUnique.
                                                                                                GetValueOrDefault(true));

                        // Records the session for the next call's comparison; a v2 call stores
                        // null here.
                        LastFcxCertificateSigningSession = signHashParameterV3?.SigningSession;

                        return Success(new StringResult_v1 { Result = Convert.ToBase64String(signature) });
                    }
                    catch (QuatevioFcxNotSupportedByDeviceException ex)
                    {
                        // Each failure branch clears the session, so the next smart card call
                        // invalidates the cached PIN. The specific Fcx exceptions are caught
                        // before QuatevioFcxGeneralException and Exception, so each one keeps its
                        // own resource message.
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Cannot_find_certificate_with_location_, ex.Message, ex);
                    }
                    catch (QuatevioFcxSmartCardPinLockedException ex)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_locked, ex.Message, ex);
                    }
                    catch (QuatevioFcxSmartCardTerminalSlotNoCardInsertedException ex)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_not_inserted, ex.Message, ex);
                    }
                    catch (QuatevioFcxSmartCardUserCanceledPinInputException ex)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_pin_input_canceled_by_user, ex.Message, ex);
                    }
                    catch (QuatevioFcxSmartCardWrongPinException ex)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_pin_incorrect, ex.Message, ex);
                    }
                    catch (QuatevioFcxGeneralException ex)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_error, ex.Message, ex);
                    }
                    catch (Exception e)
                    {
                        LastFcxCertificateSigningSession = null;
                        throw new CodedException(Resources.LocalResourcesLogic_Smartcard_error, "SignHash: " + e.Message, e);
                    }
                    finally
                    {
                        // Detaches the handler attached above even when signing throws, so it does
                        // not stay subscribed to the singleton wrapper.
                        if (AppSettings.GetDeviceFlag(true))
                        {
                            QuatevioFcxServiceWrapper.Instance.CustomPinHandling -= quatevioCustomPinHandling;
                        }
                    }
                }
                // Reached for an unknown location, and also for the Fcx location when
                // IsAutoUpdateEnabled is false.
                throw new CodedException(nameof(global::quateza.Sdk.Certificate.Certificate.Thumbprint),
                                                "Could not find certificate store: " + parameter.Certificate.CertificateLocation + ".");
            });
        }

        /// <summary>
        /// Clears the shared session for every connection, so the next smart card SignHash run with
        /// the device flag set invalidates the cached PIN.
        /// </summary>
        public BaseResult_v1 EndCertificateSigningSession_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
                {
                    EnsureIsLocked();

                    LastFcxCertificateSigningSession = null;

                    return Success();
                });
        }

        /// <summary>
        /// IoUtilities resolves the caller's path together with the executable directory and
        /// returns the matches as a list.
        /// </summary>
        public FindFilesResult_v1 FindFiles_v1(string methodName, FindFilesParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
                {
                    EnsureIsLocked();

                    return Success(new FindFilesResult_v1 { Files = IoUtilities.FindFiles(parameter.Path, AppSettings.ExecutableDirectory).ToList() });
                });
        }

        public StringResult_v1 GetFileContent_v1(string methodName, FindFilesParameter_v1 parameter)
        {
            FindFilesParameter_v1 local_parameter = parameter;
            return Run(methodName, local_parameter, () =>
                {
                    EnsureIsLocked();

                    // The file's raw bytes are returned base64-encoded, so binary content survives
                    // the string result.
                    return Success(new StringResult_v1 { Result = Convert.ToBase64String(IoUtilities.GetFileContent(local_parameter.Path, AppSettings.ExecutableDirectory)) });
                });
        }

        /// <summary>
        /// In legacy mode a fixed single screen is reported and no displays are queried. Otherwise
        /// the real display list is logged at info level and converted one entry per display.
        /// </summary>
        public FindScreensResult_v1 FindScreens_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                EnsureIsLocked();

                if (AppSettings.IsLegacyModeEnabled())
                {
                    return Success(new FindScreensResult_v1
                    {
                        Screens = new List<Screen_v1> { new Screen_v1 {
                            // Fixed values: one primary screen at the origin, 1024 by 768.
                            Name = "legacy",
                            Primary = true,
                            // Primary screen starts with (0, 0)
                            Bounds = new Rectangle_v1
                            {
                                LocationFromUpperLeft = new Point_v1 { X = 0, Y = 0 },
                                Size = new Size_v1 { Width = 1024, Height = 768 }
                            }
                        } }
                    });
                }
                else
                {
                    var displayInfo = DisplayInfos.GetDisplayInfos();
                    LogInfo(methodName + ": found screens: " + System.Environment.NewLine + DisplayInfos.DisplayInfosToString(displayInfo));

                    var screens = displayInfo.Select(d => DisplayInfos.ToScreen(d));

                    return Success(new FindScreensResult_v1 { Screens = screens.ToList() });
                }
            });
        }

        /// <summary>
        /// Reads from HKEY_CURRENT_USER only. A missing subkey or a missing value both return an
        /// empty string rather than an error.
        /// </summary>
        public StringResult_v1 LookupUserRegistry_v1(string methodName, LookupRegistryParameter_v1 parameter)
        {
            LookupRegistryParameter_v1 local_parameter = parameter;
            return Run(methodName, local_parameter, () =>
                {
                    EnsureIsLocked();

                    string value = string.Empty;
                    // Opened read-only; the result is null when the subkey does not exist.
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(local_parameter.Key);
                    if (key != null)
                    {
                        // A non-string value is turned into text by ToString, so a DWORD of 5 is
                        // returned as "5".
                        value = key.GetValue(local_parameter.ValueName, string.Empty).ToString();
                    }
            
                    return Success(new StringResult_v1 { Result = value });
                });
        }

        /// <summary>
        /// Writes one value under HKEY_CURRENT_USER, creating the subkey path if it is missing.
        /// </summary>
        public BaseResult_v1 SetUserRegistry_v1(string methodName, SetRegistryParameter_v1 parameter)
        {
            SetRegistryParameter_v1 local_parameter = parameter;
            return Run(methodName, local_parameter, () =>
                {
                    EnsureIsLocked();

                    // OpenSubKey returns null for a missing key, and only then is CreateSubKey
                    // called to build the path.
                    RegistryKey key = Registry.CurrentUser.OpenSubKey(local_parameter.Key, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? Registry.CurrentUser.CreateSubKey(local_parameter.Key);

                    if (key == null)
                    {
                        throw new ApplicationException("registry key \"" + local_parameter.Key + "\" " + Resources.LocalResourcesLogic_SetUserRegistry_v1_cannot_be_opened_);
                    }

                    // The value is always written as REG_SZ, replacing any existing value of that
                    // name whatever its previous kind.
                    key.SetValue(local_parameter.ValueName, local_parameter.Value, RegistryValueKind.String);

                    return Success();
                });
        }
    }
}
