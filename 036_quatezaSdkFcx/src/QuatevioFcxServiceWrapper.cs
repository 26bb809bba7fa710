using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Interop.fcx;
using quateza.Sdk.Certificate;
using quateza.Sdk.Fcx.Exceptions;

namespace quateza.Sdk.Fcx
{
    public class QuatevioFcxServiceWrapper : IQuatevioFcxServiceWrapper
    {
        /// <summary>
        /// Default certificate location name, used when callers don't supply one and always used by
        /// the thumbprint lookup.
        /// </summary>
        public const string CertificateLocationName = @"QuatevioSdk";

        /// <summary>
        /// Maps an ATR hex string to a PKCS#11 library path. Keys use the default ordinal,
        /// case-sensitive comparison, so "3B8F" and "3b8f" are separate entries. The dictionary has
        /// no locking of its own.
        /// </summary>
        private readonly Dictionary<string, string> _mPkcs11FilesByAtr = new Dictionary<string, string>();

        /// <summary>
        /// An event handler that is called when a PIN is requested by Fcx, the application has to return the PIN
        /// if no custom event handler has been assigned, the SDK will use its own PIN input box
        /// </summary>
        public CustomPinHandlingDelegate CustomPinHandling;

        /// <summary>
        /// Gets the FCX core object.
        /// </summary>
        /// <value>The FCX core.</value>
        protected fcxCore FcxCore { get { return this._mFcxCore; } set { this._mFcxCore = value; } }


        fcxCore _mFcxCore;

        protected fcxSetting FcxSetting;

        private static QuatevioFcxServiceWrapper _mInstance;

        private readonly object _mPinLock = new object();

        private bool WrongPinWasEnteredBefore;

        private bool CanceledByUser;

        private string PinCacheKey;

        private KeyValuePair<string, string>? Pin;

        private readonly System.Timers.Timer _mPinTimer = new System.Timers.Timer();


        /// <summary>
        /// Translates the numeric algorithm codes reported by a reader into SDK digest names. Codes
        /// not listed here are left out of a certificate's supported algorithms.
        /// </summary>
        private static readonly Dictionary<int, string> DigestAlgorithmMapping = new Dictionary<int, string>
            {
                {6, DigestAlgorithmValues.SHA1},
                {64, DigestAlgorithmValues.SHA256},
                {66, DigestAlgorithmValues.SHA512}
        };

        protected static readonly object Lock = new object();

        /// <summary>
        /// Gets the content of the instance.
        /// </summary>
        /// <value>The instance.</value>
        public static QuatevioFcxServiceWrapper Instance
        {
            get
            {
                lock (Lock)
                {
                    // The check and the creation happen inside the same lock, so concurrent first
                    // callers all receive one shared instance.
                    return _mInstance ?? (_mInstance = new QuatevioFcxServiceWrapper());
                }
            }
        }

        /// <summary>
        /// Creates the FCX core and hooks its PIN and PKCS11 library requests and the PIN expiry.
        /// </summary>
        protected QuatevioFcxServiceWrapper()
        {
            FcxCore = new fcxCore();
            FcxCore.OnGetPin += FcxCore_OnGetPin;
            FcxCore.OnGetPKCS11Lib += FcxCore_OnOnGetPKCS11Lib;
            _mPinTimer.Elapsed += PinInvalid;
        }

        private List<string> GetCardReadersInternal(bool onlyLocal, bool localStorage)
        {
            var mReader = FcxCore.GetReaders(onlyLocal, localStorage);

            var ret = new List<string>();
            for (var i = 0; i < mReader.Count; i++)
            {
                ret.Add(mReader[i].Name);
            }
            return ret;
        }

        /// <summary>
        /// Gets a list of available PKCS11 card readers names
        /// </summary>
        /// <returns>
        /// A list of card reader names, if succeeded.
        /// <para>null</para>
        /// otherwise.
        /// </returns>
        /// <exception cref="Exceptions.QuatevioFcxException">If an error occured internally.</exception>
        public List<string> GetCardReaders(bool AOnlyLocal = true, bool ALocalStorage = false)
        {
            return GetCardReadersInternal(AOnlyLocal, ALocalStorage);
        }

        /// <summary>
        /// Gets a list of available PKCS11 card readers names async
        /// </summary>
        /// <returns>
        /// A list of card reader names, if succeeded.
        /// <para>null</para>
        /// otherwise.
        /// </returns>
        /// <exception cref="Exceptions.QuatevioFcxException">If an error occured internally.</exception>
        public async Task<List<string>> GetCardReadersAsync(bool AOnlyLocal = true, bool ALocalStorage = false)
        {
            var TCS = new TaskCompletionSource<List<string>>();
            // Runs the blocking COM call on a pool thread. Any exception is placed on the task, so
            // awaiting callers see it rethrown rather than losing it on the worker thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    TCS.TrySetResult(GetCardReadersInternal(AOnlyLocal, ALocalStorage));
                }
                catch (Exception Exc)
                {
                    TCS.TrySetException(Exc);
                }
            });
            return await TCS.Task.ConfigureAwait(false);

        }



        /// <summary>
        /// Raised, whenever FCX determines a different required PKCS11 library to be used.
        /// </summary>
        /// <param name="atr">The current card's ATR.</param>
        /// <param name="libname">
        /// The name of the PKCS11 library to be loaded.
        /// Can be set to a different library, in case a custom mapping has been defined for the current ATR.
        /// </param>
        protected void FcxCore_OnOnGetPKCS11Lib(string atr, ref string libname)
        {
            // Mappings are stored under the UTF-8 hex form, so the raw ATR has to be converted the
            // same way before lookup, or no custom mapping would ever match.
            string atrAsUtf8Hex = atr.FromAnsiToUtf8Hex();

            // If there is no mapping, libname is left as FCX proposed it.
            if (HasCustomAtrMappingDefined(atrAsUtf8Hex))
                libname = _mPkcs11FilesByAtr[atrAsUtf8Hex];
        }

        /// <summary>
        /// Assigns an additional PKCS11 library to be associated to the FCX core.
        /// Use this method to support cards with an ATR that is not present in the default cards list,
        /// or to use a custom PKCS#11 library instead of the default driver.
        /// </summary>
        /// <param name="atrAsUtf8Hex">The card's ATR encoded as UTF-8 hex string.</param>
        /// <param name="pkcs11Path">Full path to the PKCS#11 file.</param>
        /// <exception cref="ArgumentNullException">
        /// In case ATR or PKCS#11 path are null/empty string.
        /// </exception>
        public void AddCustomAtrMapping(string atrAsUtf8Hex, string pkcs11Path)
        {
            if (string.IsNullOrEmpty(atrAsUtf8Hex))
                throw new ArgumentNullException(@"atrAsUtf8Hex");

            if (string.IsNullOrEmpty(pkcs11Path))
                throw new ArgumentNullException(@"pkcs11Path");

            // Assigning through the indexer replaces an existing mapping for the same ATR instead
            // of throwing on a duplicate.
            _mPkcs11FilesByAtr[atrAsUtf8Hex] = pkcs11Path;
        }

        /// <summary>
        /// Removes a custom PKCS#11 library assignment to the specified ATR, if a mapping for it exists.
        /// </summary>
        /// <param name="atrAsUtf8Hex">The card's ATR encoded as UTF-8 hex string.</param>
        public void RemoveCustomAtrMapping(string atrAsUtf8Hex)
        {
            if (HasCustomAtrMappingDefined(atrAsUtf8Hex))
                _mPkcs11FilesByAtr.Remove(atrAsUtf8Hex);
        }

        /// <summary>
        /// Checks whether a custom PKCS11 file association has been declared for a specific ATR.
        /// </summary>
        /// <param name="atrAsUtf8Hex">The card's ATR encoded as UTF-8 hex string.</param>
        /// <returns>
        /// true, in case a mapping exists,
        /// otherwise false.
        /// </returns>
        public bool HasCustomAtrMappingDefined(string atrAsUtf8Hex)
        {
            // A null ATR makes Dictionary.ContainsKey throw ArgumentNullException, and so does
            // RemoveCustomAtrMapping.
            return _mPkcs11FilesByAtr.ContainsKey(atrAsUtf8Hex);
        }

        /// <summary>
        /// Clears all custom PKCS#11 library assignments.
        /// </summary>
        public void ClearAllCustomAtrMappings()
        {
            _mPkcs11FilesByAtr.Clear();
        }


        /// <summary>
        /// Gets an inserted card's ATR beautified as a utf-8 hex string.
        /// </summary>
        /// <param name="readerName">The name of the card terminal to be used.</param>
        /// <returns>
        /// The utf-8 beautified hex ATR string of the inserted card,
        /// or in case no card was inserted, an empty string.
        /// </returns>
        public string GetSmartCardAtrHex(string readerName)
        {
            return FcxCore.SmartCardATRHex(readerName);
        }

        /// <summary>
        /// Gets all private certificates and returns them as <see cref="Certificate.Certificate"/>
        /// </summary>
        /// <param name="readerName">Name of the card reader to handle (use GetCardReaders to get a list of readers)</param>
        /// <param name="certificateLocation"></param>
        /// <param name="onlyValid">Only returns valid and not expired certificates</param>
        /// <param name="onlyCanSign">Only return certificates which can create signature</param>
        /// <returns>
        /// The found certificates.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        private List<Certificate.Certificate> GetCertificatesInternal(string readerName,
            string certificateLocation,
            bool onlyValid, bool onlyCanSign)
        {
            try
            {
                const string logPrefix = "QuatevioFcxServiceWrapper.GetCertificates()";
                SdkLogging.Log(logPrefix);
                if (string.IsNullOrWhiteSpace(readerName))
                {
                    throw new ArgumentNullException(@"readerName");
                }

                var reader = FcxCore.GetReaderInfo(readerName);

                var knownDigestAlgorithms = new List<string>();

                // If the reader reports no info, all three supported digests are assumed.
                if (reader == null)
                {
                    knownDigestAlgorithms.Add(DigestAlgorithmValues.SHA1);
                    knownDigestAlgorithms.Add(DigestAlgorithmValues.SHA256);
                    knownDigestAlgorithms.Add(DigestAlgorithmValues.SHA512);
                }
                else
                {
                    var unknownDigestAlgorithms = new List<string>();

                    for (var i = 0; i < reader.SupportedAlgorithmCount; i++)
                    {

                        var alg = reader[i];
                        unknownDigestAlgorithms.Add(string.Format(@"Not mapped Digest Algorithm , value : {0}", alg));

                        if (DigestAlgorithmMapping.ContainsKey(alg))
                            knownDigestAlgorithms.Add(DigestAlgorithmMapping[alg]);
                    }

                    // A reader may report several codes that map to the same name, so duplicates
                    // are removed before they are logged and copied into each certificate.
                    knownDigestAlgorithms = knownDigestAlgorithms.Distinct().ToList();

                    SdkLogging.Log(
                        logPrefix + @" Card " + readerName + @" Unmapped Unknown Digest Algorithms: " +
                        string.Join(@"; ", unknownDigestAlgorithms.Distinct()));
                }

                SdkLogging.Log(
                    logPrefix + @" Card " + readerName + @" Supported Digest Algorithms: " +
                    string.Join(@"; ", knownDigestAlgorithms));

                var retList = new List<Certificate.Certificate>();

                fcxCertificateToken ctoken = new fcxCertificateToken();
                ctoken.ReaderName = readerName;
                string errMsg;
                var certificates = FcxCore.GetCertificates(ctoken, out errMsg);
                // Failure is detected by a non-blank error message, not by the returned
                // collection.
                if (!string.IsNullOrWhiteSpace(errMsg))
                    throw new QuatevioFcxGetCertificateException(
                        string.Format(@"Error: {0}; Error Message: {1}", FcxCore.LastErrorCode, errMsg));

                SdkLogging.Log(string.Format(@"QuatevioFcxServiceWrapper.GetCertificates() [Reader: {0}]: Found {1} certificates.",
                    readerName, certificates.Count));

                for (var i = 0; i < certificates.Count; i++)
                {
                    var cert = certificates[i];
                    object alg;
                    cert.SaveToBuffer(out alg, fcx_CertificateFormat.fcx_CertificateFormat_PEM);
                    // The PEM buffer returned by FCX is passed to X509Certificate2 as a byte
                    // array.
                    var x509 = new X509Certificate2((byte[])alg);

                    // NotBefore and NotAfter are in local time, so they are compared against
                    // DateTime.Now rather than UtcNow. A certificate not yet valid is skipped
                    // before the expiry check runs.
                    if (onlyValid && x509.NotBefore > DateTime.Now)
                    {
                        SdkLogging.Log(
                            string.Format(@"GetCertificates() [Reader: {0}]: Skipping certificate [Subject: {1}]" +
                                          @"[Thumbprint: {2}], because it's not valid until: {3}", readerName,
                                x509.Subject, x509.Thumbprint, x509.NotBefore));
                        continue;
                    }
                    else if (onlyValid && x509.NotAfter < DateTime.Now)
                    {
                        SdkLogging.Log(
                            string.Format(@"GetCertificates() [Reader: {0}]: Skipping certificate [Subject: {1}]" +
                                          @"[Thumbprint: {2}], because it expired on: {3}", readerName, x509.Subject,
                                x509.Thumbprint, x509.NotAfter));
                        continue;
                    }

                    if (onlyCanSign && !cert.CanSign)
                    {
                        SdkLogging.Log(
                            string.Format(@"GetCertificates() [Reader: {0}]: Skipping certificate [Subject: {1}]" +
                                          @"[Thumbprint: {2}],  because it cannot sign! [cert.CanSign = {3}]",
                                readerName, x509.Subject, x509.Thumbprint, cert.CanSign));
                        continue;
                    }

                    SdkLogging.Log(
                        @"GetCertificates() [Reader: " + readerName + @"] Adding certificate " + x509.Subject +
                        @" (ThumbPrint: " + x509.Thumbprint + @") to List");

                    var sdkCert = Certificate.Certificate.FromX509Certificate(x509, certificateLocation, true, null);
                    sdkCert.HasPrivateKey = cert.CanSign;
                    sdkCert.FromHardwareDevice = true;
                    // Only certificates that can sign are marked as needing a PIN.
                    sdkCert.IsPasswordProtected = sdkCert.HasPrivateKey;
                    sdkCert.CardReaderName = readerName;
                    sdkCert.SupportedSigningHashAlgorithms.AddRange(knownDigestAlgorithms);

                    // The certificate's common name replaces the full subject when present. This
                    // is the name later compared for uniqueness and used for signing by name.
                    string commonName = cert.Subject?.CommonName;
                    if (!string.IsNullOrEmpty(commonName))
                        sdkCert.Subject = commonName;

                    retList.Add(sdkCert);
                }

                // The count includes the certificate itself, so "< 2" means no other certificate
                // shares its subject, ignoring case. Two entries "John" and "JOHN" are both not
                // unique. An empty subject matches nothing, so it always counts as unique.
                foreach (var cert in retList)
                    cert.SubjectIsUnique = retList.Count(a =>
                    {
                        if (a == null)
                            return false;
                        return !string.IsNullOrEmpty(a.Subject) &&
                            a.Subject.Equals(cert.Subject, StringComparison.InvariantCultureIgnoreCase);
                    }) < 2;

                return retList;
            }
            finally
            {
                SdkLogging.Log(@"END QuatevioFcxServiceWrapper.GetCertificates()");
            }
        }

        /// <summary>
        /// Gets all private certificates and returns them as <see cref="Certificate.Certificate"/>
        /// </summary>
        /// <param name="readerName">Name of the card reader to handle (use GetCardReaders to get a list of readers)</param>
        /// <param name="certificateLocation"></param>
        /// <param name="onlyValid">Only returns valid and not expired certificates</param>
        /// <param name="onlyCanSign">Only return certificates which can create signature</param>
        /// <returns>
        /// The found certificates.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public List<Certificate.Certificate> GetCertificates(string readerName,
       string certificateLocation = CertificateLocationName,
            bool onlyValid = true, bool onlyCanSign = true)
        {
            return GetCertificatesInternal(readerName, certificateLocation, onlyValid, onlyCanSign);
        }

        /// <summary>
        /// Gets all private certificates and returns them as <see cref="Certificate.Certificate"/> in async mode
        /// </summary>
        /// <param name="readerName">Name of the card reader to handle (use GetCardReaders to get a list of readers)</param>
        /// <param name="certificateLocation"></param>
        /// <param name="onlyValid">Only returns valid and not expired certificates</param>
        /// <param name="onlyCanSign">Only return certificates which can create signature</param>
        /// <returns>
        /// The found certificates.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// </exception>
        public async Task<List<Certificate.Certificate>> GetCertificatesAsync(string readerName,
       string certificateLocation = CertificateLocationName,
            bool onlyValid = true, bool onlyCanSign = true)
        {
            var TCS = new TaskCompletionSource<List<Certificate.Certificate>>();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    TCS.TrySetResult(GetCertificatesInternal(readerName, certificateLocation, onlyValid, onlyCanSign));
                }
                catch (Exception Exc)
                {
                    TCS.TrySetException(Exc);
                }
            });
            return await TCS.Task.ConfigureAwait(false);
        }


        /// <summary>
        /// Perform a SignPKCS1 from the card (or internal storage)
        /// </summary>
        /// <param name="readerName">Name of the reader.</param>
        /// <param name="certificateName">Name of the certificate.</param>
        /// <param name="certificateThumbprint">Certificate Thumbprint (SHA1 hash)</param>
        /// <param name="hash">The hash.</param>
        /// <param name="digestAlgorithm">The digest algorithm.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="certificateNameIsUnique">Set to true to handle the certificateName as unique. Can be set to false in case the
        /// application already has set a list of all available certificates once, and can be assured, that the selected certificate's name is unique.</param>
        /// <returns></returns>
        private byte[] SignPkcs1(string readerName, string certificateName, bool certificateNameIsUnique, string certificateThumbprint,
                byte[] hash, string digestAlgorithm, string pin)
        {
            try
            {
                const string logPrefix = "QuatevioFcxServiceWrapper.SignPkcs1()";
                SdkLogging.Log(logPrefix);
                if (string.IsNullOrWhiteSpace(readerName))
                {
                    throw new ArgumentNullException(nameof(readerName));
                }

                if (string.IsNullOrEmpty(certificateName) && string.IsNullOrEmpty(certificateThumbprint))
                    throw new ArgumentNullException($"{nameof(certificateName)}, {nameof(certificateThumbprint)} Both provided Certificate name & thumbprint null or empty");

                if (hash == null || hash.Length == 0)
                    throw new ArgumentNullException(@"hash");

                // The PIN cache is keyed by thumbprint when one is given, otherwise by name. An
                // empty, non-null thumbprint still wins over the name and becomes the key.
                PinCacheKey = certificateThumbprint ?? certificateName;
                CanceledByUser = false;
                WrongPinWasEnteredBefore = false;

                // Signing by name is used only when the caller allows it, the name is non-empty,
                // and every character is below 256. Any other name falls through to the thumbprint
                // lookup. For example, "Müller" qualifies, while a name with a character such as
                // 'Ł' (U+0141) does not.
                certificateNameIsUnique = !string.IsNullOrEmpty(certificateName) && certificateName.All(a => a >= 0 && a < 256) && certificateNameIsUnique;

                string log;
                // At most two attempts are made. The loop repeats only after a name-based attempt
                // fails with error code 10. The retry then goes by thumbprint, and the flag switch
                // below makes a third pass impossible.
                while (true)
                {
                    var signResult = certificateNameIsUnique
                        ? PerformSignPkcs1ByCertName(readerName, certificateName, hash, digestAlgorithm, out log, pin)
                        : PerformSignPkcs1ByCertThumbprint(readerName, certificateThumbprint, hash, digestAlgorithm, out log, pin);
                    if (signResult != null)
                        return signResult;

                    if (!string.IsNullOrWhiteSpace(log))
                        SdkLogging.Log(logPrefix +
                            " was used for performing a SignPkcs1() operation! " +
    $"Certificate [certificateName = {certificateName}; certificateThumbprint = {certificateThumbprint}] " +
                                       "[certificateNameIsUnique = " + (certificateNameIsUnique ? "true" : "false") + "]" +
                                       $" [Log: {log}]");
                    // A cancel from the PIN callback ends the operation at once, with no retry and
                    // no error-code mapping.
                    if (CanceledByUser)
                        throw new QuatevioFcxSmartCardUserCanceledPinInputException(
                            string.Format(@"Fcx.SignPKCS1 error: {0}", FcxError.ERROR_GENERIC), WrongPinWasEnteredBefore);
                    if (!certificateNameIsUnique || FcxCore.LastErrorCode != 10)
                        break;

                    SdkLogging.Log($"{logPrefix} Invalid cert password [certificateName = {certificateName}; certificateThumbprint = {certificateThumbprint}]");
                    certificateNameIsUnique = false;
                    // The retry reuses the PIN just cached by the callback, so the user is not
                    // prompted a second time.
                    if (string.IsNullOrEmpty(pin))
                        pin = Pin?.Value;
                }

                // Any final failure discards the cached PIN, so a rejected PIN is never reused
                // automatically.
                InvalidateLastPin();

                switch ((FcxError)FcxCore.LastErrorCode)
                {
                    case FcxError.EXCLAMATION_PIN_LOCKED:
                        throw new QuatevioFcxSmartCardPinLockedException(
                            string.Format(@"Error: {0}; Error Message: {1}", FcxCore.LastErrorCode, log));

                    case FcxError.EXCLAMATION_SMARTCARD_NOT_FOUND:
                        throw new QuatevioFcxSmartCardTerminalSlotNoCardInsertedException(
                            string.Format(@"Error: {0}; Error Message: {1}", FcxCore.LastErrorCode, log));

                    case FcxError.EXCLAMATION_PIN_INCORRECT:
                    case FcxError.EXCLAMATION_CERT_PASSWORD_INCORRECT:
                        throw new QuatevioFcxSmartCardWrongPinException(
                            string.Format(@"Error: {0}; Error Message: {1}", FcxCore.LastErrorCode, log));
                    default:
                        // When FCX reports a generic code but the callback saw an invalid PIN
                        // status, a wrong-PIN error is still reported.
                        if (WrongPinWasEnteredBefore)
                            throw new QuatevioFcxSmartCardWrongPinException(string.Format(@"Error: {0}", FcxError.EXCLAMATION_PIN_INCORRECT));

                        if (!string.IsNullOrWhiteSpace(log))
                            throw new QuatevioFcxGeneralException(
                                string.Format(@"Error: {0}; Error Message: {1}", FcxCore.LastErrorCode, log));

                        throw new QuatevioFcxGeneralException(
                            string.Format(@"SignPkcs1 could not be performed. Fcx.Core.LastErrorCode = {0}",
                                FcxCore.LastErrorCode));
                }
            }
            finally
            {
                SdkLogging.Log(@"END QuatevioFcxServiceWrapper.SignPkcs1()");
            }
        }

        /// <summary>
        /// Perform a SignPKCS1 from the card (or internal storage) using certificate index instead of subject.
        /// Use this method when certificate name is not unique.
        /// </summary>
        /// <param name="readerName">Name of the reader.</param>
        /// <param name="certificateName">Name of the certificate.</param>
        /// <param name="certificateThumbprint">Certificate Thumbprint (SHA1 hash)</param>
        /// <param name="hash">The hash.</param>
        /// <param name="digestAlgorithm">The digest algorithm.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="certificateNameIsUnique">Set to true to handle the certificateName as unique. Can be set to false in case the
        /// application already has set a list of all available certificates once, and can be assured, that the selected certificate's name is unique.</param>
        /// <returns></returns>
        public byte[] SignPkcs1(string readerName, string certificateName, string certificateThumbprint, byte[] hash, string digestAlgorithm, string pin=null, bool certificateNameIsUnique= true)
        {
            return SignPkcs1(
                readerName,
                certificateName, certificateNameIsUnique, certificateThumbprint ,
                hash ,
                digestAlgorithm ,
                pin );
        }

        /// <summary>
        /// Perform a SignPKCS1 from the card (or internal storage) using certificate index instead of subject async.
        /// Use this method when certificate name is not unique.
        /// </summary>
        /// <param name="readerName">Name of the reader.</param>
        /// <param name="certificateName">Name of the certificate.</param>
        /// <param name="certificateThumbprint">Certificate Thumbprint (SHA1 hash)</param>
        /// <param name="hash">The hash.</param>
        /// <param name="digestAlgorithm">The digest algorithm.</param>
        /// <param name="pin">The pin.</param>
        /// <param name="certificateNameIsUnique">Set to true to handle the certificateName as unique. Can be set to false in case the
        /// application already has set a list of all available certificates once, and can be assured, that the selected certificate's name is unique.</param>
        /// <returns></returns>
        public async Task<byte[]> SignPkcs1Async(string readerName, string certificateName, string certificateThumbprint, byte[] hash, string digestAlgorithm, string pin = null,
            bool certificateNameIsUnique = true)
        {
            var TCS = new TaskCompletionSource<byte[]>();
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    TCS.TrySetResult(SignPkcs1(readerName, certificateName, certificateNameIsUnique, certificateThumbprint ,
                                hash,
                                digestAlgorithm,
                                pin
                            ));
                }
                catch (Exception Exc)
                {
                    TCS.TrySetException(Exc);
                }
            });
            return await TCS.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Perform a SignPkcs1 based on a given cert name
        /// </summary>
        /// <param name="readerName">Name of the reader.</param>
        /// <param name="certificateName">Name of the certificate.</param>
        /// <param name="hash">The hash.</param>
        /// <param name="digestAlgorithm">The digest algorithm.</param>
        /// <param name="log">The log.</param>
        /// <param name="pin">The pin.</param>
        /// <returns></returns>
        private byte[] PerformSignPkcs1ByCertName(string readerName, string certificateName,
          byte[] hash, string digestAlgorithm, out string log, string pin)
        {
            SdkLogging.Log(@"QuatevioFcxServiceWrapper.SignPkcs1() log entry - [Certificate Subject: " + certificateName + @"]");

            fcxCertificateToken ctoken = new fcxCertificateToken();
            ctoken.ReaderName = readerName;
            ctoken.CertificateName = certificateName;
            ctoken.Password = pin;

            object signed;
            if (!FcxCore.SignPKCS1(ctoken, hash, out signed, GetAlgorithmForDigestAlgorithm(digestAlgorithm), out log))
                return null;
            return (byte[])signed;
        }


        /// <summary>
        /// Perform a SignPkcs1 based on a given certificate thumbprint
        /// </summary>
        /// <param name="readerName"></param>
        /// <param name="certificateThumbprint"></param>
        /// <param name="hash"></param>
        /// <param name="digestAlgorithm"></param>
        /// <param name="log"></param>
        /// <param name="pin"></param>
        /// <returns></returns>
        private byte[] PerformSignPkcs1ByCertThumbprint(string readerName, string certificateThumbprint,
  byte[] hash, string digestAlgorithm, out string log, string pin)
        {
            SdkLogging.Log(@"QuatevioFcxServiceWrapper.SignPkcs1ByCertThumbprint() log entry - [Certificate Thumbprint [SHA1 hash]: " + certificateThumbprint + @"]");

            if (string.IsNullOrEmpty(certificateThumbprint))
                throw new ArgumentNullException(@"certificateThumbprint");

            // Both filters are off so the list matches the card's own certificate order. Filtering
            // would shift positions and select the wrong certificate index.
            var certs = GetCertificatesInternal(readerName, CertificateLocationName, false, false);
            // The thumbprint must match exactly, with ordinal, case-sensitive comparison. If
            // several certificates share a thumbprint, the first one is used.
            var certIndex = certs.FindIndex(cert => cert != null && !string.IsNullOrEmpty(cert.Thumbprint) && cert.Thumbprint.Equals(certificateThumbprint));
            if (certIndex < 0)
                throw new QuatevioFcxGeneralException(@"QuatevioFcxServiceWrapper.SignPkcs1ByCertThumbprint() log entry - " +
                                                      @"Could not signPkcs1() for Certificate Thumbprint: " + certificateThumbprint + @"  - Unkonwn certificate Thumbprint!");

            fcxCertificateToken ctoken = new fcxCertificateToken();
            ctoken.ReaderName = readerName;
            ctoken.CertificateIndex = (int)(certIndex + 1); //fcxCertificateToken index is 1->N but searching in certificateList is 0->(N-1).
            ctoken.Password = pin;

            object signed;
            if (!FcxCore.SignPKCS1(ctoken, hash, out signed,
                GetAlgorithmForDigestAlgorithm(digestAlgorithm), out log))
                return null;
            return (byte[])signed;
        }

        /// <summary>
        /// Callback from FCX-Core to ask for PIN
        /// </summary>
        /// <param name="pin">The PIN to be used.</param>
        /// <param name="pinStatus">The current PIN status.</param>
        /// <param name="cancel">Whether to cancel the operation</param>
        /// <param name="handled">Whether the pin has been handled</param>
        protected internal void FcxCore_OnGetPin(ref string pin, fcx_PinStatus pinStatus, out bool cancel, out bool handled)
        {
            // The flags are reset on every callback. SignPkcs1 reads them after the call to decide
            // on cancel and wrong-PIN errors.
            WrongPinWasEnteredBefore = pinStatus == fcx_PinStatus.fcx_PinStatus_Invalid;
            CanceledByUser = false;
            var pinHandlingFailed = false;
            if (CustomPinHandling != null)
            {
                lock (_mPinLock)
                {
                    // The cached PIN is reused only if the previous attempt was not rejected and
                    // it was cached for the same certificate key. Otherwise the user is asked
                    // again.
                    if (!WrongPinWasEnteredBefore && Pin.HasValue && !string.IsNullOrEmpty(Pin.Value.Key) && Pin.Value.Key.Equals(PinCacheKey))
                    {
                        SdkLogging.Log(@"OnGetPin(): Using last entered PIN! [CacheKey: " + (Pin?.Key) + @"]");
                        pin = Pin.Value.Value;
                    }
                    else
                    {
                        // The expiry timer is stopped while the user types, so the old entry
                        // cannot expire halfway through and the countdown restarts from the new
                        // entry.
                        _mPinTimer.Stop();
                        SdkLogging.Log(@"OnGetPin(): Custom Pin Request! [WrongPinWasEnteredBefore: " + (WrongPinWasEnteredBefore ? @"true" : @"false") + @"] [CacheKey: " + Pin?.Key + @"]");
                        try
                        {
                            // The delegate runs while the PIN lock is held, so InvalidateLastPin
                            // and SetPinValidityDuration block until the user answers.
                            string enteredPin = CustomPinHandling(WrongPinWasEnteredBefore, out CanceledByUser);
                            if (CanceledByUser)
                            {
                                SdkLogging.Log(@"OnGetPin(): PIN input was canceled by the user!");
                                InvalidateLastPin();
                            }
                            else
                            {
                                pin = enteredPin;
                                Pin = new KeyValuePair<string, string>(PinCacheKey, pin);
                                // The validity period starts when the PIN is stored. PinInvalid,
                                // when called, clears it.
                                _mPinTimer.Start();
                            }
                        }
                        catch (Exception Exc)
                        {
                            // A throwing delegate is logged and treated as unhandled, not as a
                            // cancel.
                            SdkLogging.Log(@"Unhandled Exception in OnGetPin(), Last Pin Cache KEY: " + Pin?.Key + @"!", Exc);
                            InvalidateLastPin();
                            pinHandlingFailed = true;
                        }
                    }
                }
            }
            else
            {
                InvalidateLastPin();
            }

            // With no custom handler, both flags stay false, which leaves PIN entry to FCX's own
            // handling.
            cancel = CustomPinHandling != null && CanceledByUser;
            handled = CustomPinHandling != null && !pinHandlingFailed;
        }

        /// <summary>
        /// Invalidates the last pin.
        /// </summary>
        public void InvalidateLastPin()
        {
            lock (_mPinLock)
            {
                _mPinTimer.Stop();
                Pin = null;
            }
        }

        /// <summary>
        /// Set how long a PIN has to be valid that
        /// can be reused.
        /// </summary>
        /// <param name="duration"></param>
        public void SetPinValidityDuration(int duration)
        {
            lock (_mPinLock)
            {                
                // Zero and negative durations are ignored, keeping the current interval and cached
                // PIN.
                if (duration <= 0)
                    return;
                // Changing the duration drops the current cached PIN, so a new period never
                // applies to an old entry.
                InvalidateLastPin();                
                // System.Timers.Timer intervals are in milliseconds. For example, 300000 keeps a
                // PIN for five minutes.
                _mPinTimer.Interval = duration;                
            }
        }

        /// <summary>
        /// Gets the hashing algorithm from the DigestAlgorithm string to 
        /// AlgorithmDigest object.
        /// </summary>
        /// <param name="digestAlgorithm">The digest algorithm.</param>
        /// <returns></returns>
        /// <exception cref="QuatevioFcxNotSupportedByDeviceException"></exception>
        private fcx_AlgorithmDigest GetAlgorithmForDigestAlgorithm(string digestAlgorithm)
        {
            // The input is lower-cased, so each case matches only if its DigestAlgorithmValues
            // constant is itself lower case. A null input throws NullReferenceException here.
            switch (digestAlgorithm.ToLowerInvariant())
            {
                case DigestAlgorithmValues.SHA1:
                    return fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA1;
                case DigestAlgorithmValues.SHA256:
                    return fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA256;
                case DigestAlgorithmValues.SHA512:
                    return fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA512;
            }

            throw new QuatevioFcxNotSupportedByDeviceException(
                @"QuatevioFcxServiceWrapper.SignPkcs1() log entry - Unsupported Digest Algorithm: " +
                digestAlgorithm + " for this SDK! Must be equal to \"SHA1\", \"SHA-256\" or \"SHA-512\"");
        }

        /// <summary>
        /// Callback function: pin invalid.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="e">The <see cref="ElapsedEventArgs"/> instance containing the event data.</param>
        private void PinInvalid(object source, ElapsedEventArgs e)
        {
            // Clearing through InvalidateLastPin takes the PIN lock, so expiry cannot race with a
            // prompt that is storing a new PIN.
            InvalidateLastPin();
        }

        /// <summary>
        /// The delegate returns the entered PIN and sets cancel to true to abort the signing.
        /// </summary>
        public delegate string CustomPinHandlingDelegate(bool incorrectPinWasEnteredBefore, out bool cancel);
    }
}
