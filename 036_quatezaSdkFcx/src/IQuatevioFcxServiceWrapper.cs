/*
 * Declares a banded numeric result-code enumeration and a signing-service contract for listing
 * readers and certificates, producing PKCS#1 signatures and managing ATR-to-PKCS#11 mappings and
 * PIN validity. The interface declares signatures only. Reader names are plain strings passed to
 * GetCertificates, SignPkcs1 and GetSmartCardAtrHex, and ATR hex strings key the mapping methods.
 */
using quateza.Sdk.Certificate;
using System.Collections.Generic;

namespace quateza.Sdk.Fcx
{
    /// <summary>
    /// Codes fall into numeric bands: 0 for no error, 1–35 for errors, 101–120 for exclamations,
    /// 1000 for a generic error, 2000, 3000–3999 for exit codes, and 9000 for a custom generic
    /// error.
    /// </summary>
    public enum FcxError : int
    {
        NO_ERROR = 0,
        /// <summary>
        /// Unassigned members count up from the previous one, so this is 1 and
        /// ERROR_PKCS1_HASH_LENGTH_ERROR is 35. Inserting or reordering a member here shifts every
        /// later value in the run.
        /// </summary>
        ERROR_CONNECTION_SMARTCARD,
        ERROR_READ_SMARTCARD,
        ERROR_CREATION_FILE_TMP,
        ERROR_READ_CERTIFICATE,
        ERROR_CRYPTED_DOCUMENT,
        ERROR_READ_CMS,
        ERROR_VERIFY_CRYPTED_DOCUMENT,
        ERROR_READ_TSD,
        ERROR_READ_TSP,
        ERROR_READ_NOT_REPUDIATION_CERTIFICATE,
        ERROR_TIMESTAMP_ACCESS_DENIED,
        ERROR_PROCESS_TERMINATE_BY_USER,
        ERROR_BIOMETRIC_DATA_TABLET_NOT_DETECTED,
        ERROR_BIOMETRIC_DATA_TABLET_DISCONNECTED,
        ERROR_CREATE_NOBIODATA_PDF,
        ERROR_NO_SIGNATURES,
        ERROR_NO_SIGNATURES_MADE,
        ERROR_HTTP,
        ERROR_TIMESTAMP,
        ERROR_TABLETPC_SDK_NOT_INSTALLED,
        ERROR_EXCEEDED_MAX_INSTANCES,
        ERROR_BIOMETRIC_DATA_CERTIFICATE_NOT_ENABLED,
        ERROR_SIGNING_CERTIFICATE_NOT_ENABLED,
        ERROR_EXTERNALDEVICE_SDK_NOT_INSTALLED,
        ERROR_CERTIFICATE_NO_PRIVATEKEY,
        ERROR_BIOMETRIC_DATA_LICENSE,
        ERROR_XADES_SIGNATURE_NODE_NOT_FOUND,
        ERROR_TS_DATA_ERROR,
        ERROR_TS_VIRTUAL_CHANNEL_CALL_TIMEOUT,
        ERROR_TS_VIRTUAL_CHANNEL_ERROR,
        ERROR_TS_VIRTUAL_CHANNEL_NOT_INSTALLED,
        ERROR_TS_CALL_NOT_SUPPORTED,
        ERROR_SIGNATURE_PAD_NOT_USABLE,
        ERROR_TS_NOT_IN_REMOTE_SESSION,
        ERROR_PKCS1_HASH_LENGTH_ERROR,
        ERROR_GENERIC = 1000,
        /// <summary>
        /// The explicit 101 restarts numbering after ERROR_GENERIC, so the following members run
        /// 102 through 120 rather than 1001 onward. Declaration order therefore differs from
        /// numeric order.
        /// </summary>
        EXCLAMATION_COUNTERSIGN = 101,
        EXCLAMATION_CERTIFICATE_NOT_FOUND,
        EXCLAMATION_PIN_LOCKED,
        EXCLAMATION_PIN_EXPIRED,
        EXCLAMATION_PIN_LEN_RANGE,
        EXCLAMATION_SEL_SIGN,
        EXCLAMATION_TIMESTAMP,
        EXCLAMATION_READER_NOT_FOUND,
        EXCLAMATION_PIN_INCORRECT,
        EXCLAMATION_PUK_INCORRECT,
        EXCLAMATION_PUK_LOCKED,
        EXCLAMATION_PDF_PASSWORD,
        EXCLAMATION_SMARTCARD_NOT_FOUND,
        EXCLAMATION_PERMISSION_ADMIN,
        EXCLAMATION_CERT_PASSWORD_INCORRECT,
        EXCLAMATION_FEATURE_NOT_SUPPORTED,
        EXCLAMATION_COUNTERSIGN_XADES_FORM,
        EXCLAMATION_GRAPHOMETRIC_SIGNATURE_NOT_FOUND,
        EXCLAMATION_CERTIFICATE_EXPIRED,
        EXCLAMATION_CERTIFICATE_EXPIRED_UPDATED,
        TS_NO_ERROR = 2000,
        /// <summary>
        /// The cancel, not-found, suspended and disconnected members take 3001–3006. EXIT_CODE_LAST
        /// is pinned to 3999 to mark the band's upper end.
        /// </summary>
        EXIT_CODE = 3000,
        EXIT_CODE_EXTERNALDEVICE_CANCEL,
        EXIT_CODE_EXTERNALDEVICE_CANCEL1,
        EXIT_CODE_EXTERNALDEVICE_CANCEL2,
        EXIT_CODE_EXTERNALDEVICE_NOT_FOUND,
        EXIT_CODE_PDF_INTERACTIVE_SIGN_SUSPENDED,
        EXIT_CODE_EXTERNALDEVICE_DISCONNECTED,
        EXIT_CODE_LAST = 3999,
        CUSTOM_ERROR_GENERIC = 9000
    }

    public interface IQuatevioFcxServiceWrapper
    {
        List<string> GetCardReaders(bool AOnlyLocal = true, bool ALocalStorage = false);

        List<Certificate.Certificate> GetCertificates(string readerName,
                                                      string certificateLocation, 
                                                      bool onlyValid = true, 
                                                      bool onlyCanSign = true);

        /// <summary>
        /// Takes an already computed hash together with the name of its digest algorithm and
        /// returns the signature bytes. The certificate is selected by name and thumbprint.
        /// </summary>
        byte[] SignPkcs1(string readerName,
                         string certificateName,
                         string certificateThumbprint,
                         byte[] hash,
                         string digestAlgorithm,
                         string pin = null, 
                         bool certificateNameIsUnique = true);

        string GetSmartCardAtrHex(string readerName);

        /// <summary>
        /// The ATR hex string is the key; RemoveCustomAtrMapping and HasCustomAtrMappingDefined
        /// must receive the same string.
        /// </summary>
        void AddCustomAtrMapping(string atrAsUtf8Hex, string pkcs11Path);

        void RemoveCustomAtrMapping(string atrAsUtf8Hex);

        bool HasCustomAtrMappingDefined(string atrAsUtf8Hex);

        void ClearAllCustomAtrMappings();

        void InvalidateLastPin();

        void SetPinValidityDuration(int duration);
    }
}
