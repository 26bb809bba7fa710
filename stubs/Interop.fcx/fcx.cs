// Stand-in for Interop.fcx, the COM interop assembly of the FCX smart-card component (fcxCore) that
// quateza.Sdk.Fcx (036) wraps; the component cannot be had here. Written from the wrapper's calls; the
// work is done over PKCS#11 (Pkcs11Interop) with the library named by the environment variable
// FCX_PKCS11_LIBRARY (default Debian's SoftHSM2, /usr/lib/softhsm/libsofthsm2.so):
// - a reader is a slot (named by its slot description); a slot whose token is not initialized is a
//   reader without a card;
// - a card's ATR is its token serial number, given as hex by SmartCardATRHex; OnGetPKCS11Lib may name
//   another library for the card, where the token with the same serial is then used;
// - reader info lists the token's hash-and-sign RSA mechanisms (CKM_SHA1_RSA_PKCS = 6, CKM_SHA256 = 64,
//   CKM_SHA384 = 65, CKM_SHA512 = 66);
// - the certificates are the token's certificate objects in token order; CanSign follows their key usage;
// - SignPKCS1 logs in with the token's Password, or else with the PIN from OnGetPin (asked again with
//   fcx_PinStatus_Invalid after a wrong one), and signs the DigestInfo of the hash (CKM_RSA_PKCS) with the
//   private key of the certificate's CKA_ID.
// A card locks its PIN after three wrong ones in a row; SoftHSM keeps no such count, so the stand-in keeps
// it per token for the process. There is no PIN dialog of its own: with no PIN and no OnGetPin handler
// that handles the request, signing stops. LastErrorCode gives the FCX error numbers the wrapper tells
// apart (its FcxError).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Net.Pkcs11Interop.Common;
using Net.Pkcs11Interop.HighLevelAPI;

namespace Interop.fcx
{
    public enum fcx_PinStatus
    {
        fcx_PinStatus_Valid = 0,
        fcx_PinStatus_Invalid = 1
    }

    public enum fcx_AlgorithmDigest
    {
        fcx_AlgorithmDigest_SHA1 = 0,
        fcx_AlgorithmDigest_SHA256 = 1,
        fcx_AlgorithmDigest_SHA512 = 2
    }

    public enum fcx_CertificateFormat
    {
        fcx_CertificateFormat_DER = 0,
        fcx_CertificateFormat_PEM = 1
    }

    public delegate void fcxCoreEvents_OnGetPinEventHandler(ref string pin, fcx_PinStatus pinStatus, out bool cancel, out bool handled);

    public delegate void fcxCoreEvents_OnGetPKCS11LibEventHandler(string atr, ref string libname);

    public class fcxSetting
    {
    }

    public class fcxCertificateToken
    {
        public string ReaderName { get; set; }
        public string CertificateName { get; set; }
        public int CertificateIndex { get; set; }
        public string Password { get; set; }
    }

    public class fcxReader
    {
        public fcxReader(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class fcxReaderInfo
    {
        private readonly List<int> _algorithms;

        public fcxReaderInfo(List<int> algorithms)
        {
            _algorithms = algorithms;
        }

        public int SupportedAlgorithmCount => _algorithms.Count;

        public int this[int index] => _algorithms[index];
    }

    public class fcxSubject
    {
        public string CommonName { get; set; }
    }

    public class fcxCertificate
    {
        private readonly X509Certificate2 _certificate;

        public fcxCertificate(byte[] der)
        {
            _certificate = new X509Certificate2(der);
            Subject = new fcxSubject { CommonName = _certificate.GetNameInfo(X509NameType.SimpleName, false) };
            var usage = _certificate.Extensions.OfType<X509KeyUsageExtension>().FirstOrDefault();
            CanSign = usage == null || (usage.KeyUsages & (X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.NonRepudiation)) != 0;
        }

        public bool CanSign { get; }

        public fcxSubject Subject { get; }

        public void SaveToBuffer(out object buffer, fcx_CertificateFormat format)
        {
            buffer = format == fcx_CertificateFormat.fcx_CertificateFormat_DER ? _certificate.RawData
                : Encoding.ASCII.GetBytes("-----BEGIN CERTIFICATE-----\r\n" + Convert.ToBase64String(_certificate.RawData, Base64FormattingOptions.InsertLineBreaks)
                                          + "\r\n-----END CERTIFICATE-----\r\n");
        }
    }

    public class fcxCore
    {
        // FCX error numbers (FcxError of the wrapper)
        private const int ErrorConnectionSmartcard = 1, ErrorCertificateName = 10, ErrorTerminatedByUser = 12,
            ErrorCertificateNoPrivateKey = 25, ErrorPkcs1HashLength = 35, ErrorGeneric = 1000, CertificateNotFound = 102,
            PinLocked = 103, ReaderNotFound = 108, PinIncorrect = 109, SmartcardNotFound = 113;

        private const int PinTries = 3;

        private static readonly Pkcs11InteropFactories Factories = new Pkcs11InteropFactories();
        private static readonly Dictionary<string, IPkcs11Library> Libraries = new Dictionary<string, IPkcs11Library>();
        private static readonly Dictionary<string, int> WrongPins = new Dictionary<string, int>();

        private static readonly Dictionary<fcx_AlgorithmDigest, byte[]> DigestInfoPrefixes = new Dictionary<fcx_AlgorithmDigest, byte[]>
        {
            { fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA1, new byte[] { 0x30, 0x21, 0x30, 0x09, 0x06, 0x05, 0x2b, 0x0e, 0x03, 0x02, 0x1a, 0x05, 0x00, 0x04, 0x14 } },
            { fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA256, new byte[] { 0x30, 0x31, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x01, 0x05, 0x00, 0x04, 0x20 } },
            { fcx_AlgorithmDigest.fcx_AlgorithmDigest_SHA512, new byte[] { 0x30, 0x51, 0x30, 0x0d, 0x06, 0x09, 0x60, 0x86, 0x48, 0x01, 0x65, 0x03, 0x04, 0x02, 0x03, 0x05, 0x00, 0x04, 0x40 } }
        };

        private static readonly CKM[] SigningMechanisms = { CKM.CKM_SHA1_RSA_PKCS, CKM.CKM_SHA256_RSA_PKCS, CKM.CKM_SHA384_RSA_PKCS, CKM.CKM_SHA512_RSA_PKCS };

        public event fcxCoreEvents_OnGetPinEventHandler OnGetPin;

        public event fcxCoreEvents_OnGetPKCS11LibEventHandler OnGetPKCS11Lib;

        public int LastErrorCode { get; private set; }

        private sealed class FcxFailure : Exception
        {
            public readonly int Code;

            public FcxFailure(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        private static string DefaultLibrary => Environment.GetEnvironmentVariable("FCX_PKCS11_LIBRARY") ?? "/usr/lib/softhsm/libsofthsm2.so";

        private static IPkcs11Library Library(string path)
        {
            lock (Libraries)
            {
                if (!Libraries.TryGetValue(path, out var library))
                {
                    try
                    {
                        library = Factories.Pkcs11LibraryFactory.LoadPkcs11Library(Factories, path, AppType.MultiThreaded);
                    }
                    catch (Exception ex)
                    {
                        throw new FcxFailure(ErrorConnectionSmartcard, "Cannot load PKCS#11 library " + path + ": " + ex.Message);
                    }
                    Libraries[path] = library;
                }
                return library;
            }
        }

        public List<fcxReader> GetReaders(bool onlyLocal, bool localStorage)
        {
            LastErrorCode = 0;
            return Library(DefaultLibrary).GetSlotList(SlotsType.WithOrWithoutTokenPresent).Select(s => new fcxReader(s.GetSlotInfo().SlotDescription.Trim())).ToList();
        }

        public fcxReaderInfo GetReaderInfo(string readerName)
        {
            try
            {
                var mechanisms = Card(readerName).GetMechanismList();
                return new fcxReaderInfo(SigningMechanisms.Where(mechanisms.Contains).Select(m => (int)m).ToList());
            }
            catch (FcxFailure failure)
            {
                LastErrorCode = failure.Code;
                return null;
            }
        }

        public string SmartCardATRHex(string readerName)
        {
            try
            {
                return BitConverter.ToString(Encoding.ASCII.GetBytes(Atr(Slot(readerName)))).Replace("-", string.Empty);
            }
            catch (FcxFailure)
            {
                return string.Empty;
            }
        }

        public List<fcxCertificate> GetCertificates(fcxCertificateToken token, out string errorMessage)
        {
            LastErrorCode = 0;
            errorMessage = null;
            try
            {
                using (var session = Card(token.ReaderName).OpenSession(SessionType.ReadOnly))
                {
                    return Certificates(session).Select(c => new fcxCertificate(c.Value)).ToList();
                }
            }
            catch (Exception ex)
            {
                LastErrorCode = ex is FcxFailure failure ? failure.Code : ErrorGeneric;
                errorMessage = ex.Message;
                return new List<fcxCertificate>();
            }
        }

        public bool SignPKCS1(fcxCertificateToken token, byte[] hash, out object signed, fcx_AlgorithmDigest algorithm, out string log)
        {
            LastErrorCode = 0;
            signed = null;
            log = string.Empty;
            try
            {
                var card = Card(token.ReaderName);
                using (var session = card.OpenSession(SessionType.ReadOnly))
                {
                    var certificates = Certificates(session);
                    byte[] id;
                    if (token.CertificateIndex > 0)
                    {
                        if (token.CertificateIndex > certificates.Count)
                            throw new FcxFailure(CertificateNotFound, "No certificate number " + token.CertificateIndex);
                        id = certificates[token.CertificateIndex - 1].Key;
                    }
                    else
                    {
                        var named = certificates.Where(c => new fcxCertificate(c.Value).Subject.CommonName == token.CertificateName).ToList();
                        if (named.Count != 1)
                            throw new FcxFailure(ErrorCertificateName, named.Count + " certificates named " + token.CertificateName);
                        id = named[0].Key;
                    }

                    Login(session, Atr(card), token.Password);
                    var key = session.FindAllObjects(new List<IObjectAttribute>
                    {
                        Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_PRIVATE_KEY),
                        Factories.ObjectAttributeFactory.Create(CKA.CKA_ID, id)
                    }).FirstOrDefault();
                    if (key == null)
                        throw new FcxFailure(ErrorCertificateNoPrivateKey, "No private key for the certificate");
                    var prefix = DigestInfoPrefixes[algorithm];
                    if (hash.Length != prefix[prefix.Length - 1])
                        throw new FcxFailure(ErrorPkcs1HashLength, "Hash of " + hash.Length + " bytes for " + algorithm);
                    signed = session.Sign(Factories.MechanismFactory.Create(CKM.CKM_RSA_PKCS), key, prefix.Concat(hash).ToArray());
                    session.Logout();
                    return true;
                }
            }
            catch (Exception ex)
            {
                LastErrorCode = ex is FcxFailure failure ? failure.Code : ErrorGeneric;
                log = ex.Message;
                return false;
            }
        }

        private void Login(ISession session, string atr, string pin)
        {
            var askPin = string.IsNullOrEmpty(pin);
            var status = fcx_PinStatus.fcx_PinStatus_Valid;
            while (true)
            {
                lock (WrongPins)
                {
                    if (WrongPins.TryGetValue(atr, out var wrong) && wrong >= PinTries)
                        throw new FcxFailure(PinLocked, "PIN locked");
                }
                if (askPin)
                {
                    bool cancel = false, handled = false;
                    pin = null;
                    OnGetPin?.Invoke(ref pin, status, out cancel, out handled);
                    if (cancel || !handled)
                        throw new FcxFailure(ErrorTerminatedByUser, cancel ? "PIN input cancelled" : "No PIN given");
                }
                try
                {
                    session.Login(CKU.CKU_USER, pin);
                    lock (WrongPins)
                        WrongPins.Remove(atr);
                    return;
                }
                catch (Pkcs11Exception ex) when (ex.RV == CKR.CKR_PIN_INCORRECT)
                {
                    lock (WrongPins)
                    {
                        WrongPins[atr] = WrongPins.TryGetValue(atr, out var wrong) ? wrong + 1 : 1;
                        if (WrongPins[atr] >= PinTries)
                            throw new FcxFailure(PinLocked, "PIN locked");
                    }
                    if (!askPin)
                        throw new FcxFailure(PinIncorrect, "PIN incorrect");
                    status = fcx_PinStatus.fcx_PinStatus_Invalid;
                }
                catch (Pkcs11Exception ex) when (ex.RV == CKR.CKR_PIN_LOCKED)
                {
                    throw new FcxFailure(PinLocked, "PIN locked");
                }
            }
        }

        /// <summary>
        /// The slot of the reader in the default library.
        /// </summary>
        private static ISlot Slot(string readerName)
        {
            var slot = Library(DefaultLibrary).GetSlotList(SlotsType.WithOrWithoutTokenPresent).FirstOrDefault(s => s.GetSlotInfo().SlotDescription.Trim() == readerName);
            if (slot == null)
                throw new FcxFailure(ReaderNotFound, "Reader not found: " + readerName);
            if (!slot.GetSlotInfo().SlotFlags.TokenPresent || !slot.GetTokenInfo().TokenFlags.TokenInitialized)
                throw new FcxFailure(SmartcardNotFound, "No card in reader " + readerName);
            return slot;
        }

        private static string Atr(ISlot slot)
        {
            return slot.GetTokenInfo().SerialNumber.Trim();
        }

        /// <summary>
        /// The card in the reader, in the library that OnGetPKCS11Lib names for its ATR.
        /// </summary>
        private ISlot Card(string readerName)
        {
            var slot = Slot(readerName);
            var atr = Atr(slot);
            var library = DefaultLibrary;
            OnGetPKCS11Lib?.Invoke(atr, ref library);
            if (library == DefaultLibrary)
                return slot;
            return Library(library).GetSlotList(SlotsType.WithTokenPresent).FirstOrDefault(s => Atr(s) == atr)
                   ?? throw new FcxFailure(SmartcardNotFound, "Card " + atr + " not found through " + library);
        }

        /// <summary>
        /// CKA_ID and DER value of each certificate object, in token order.
        /// </summary>
        private static List<KeyValuePair<byte[], byte[]>> Certificates(ISession session)
        {
            return session.FindAllObjects(new List<IObjectAttribute> { Factories.ObjectAttributeFactory.Create(CKA.CKA_CLASS, CKO.CKO_CERTIFICATE) })
                .Select(o => session.GetAttributeValue(o, new List<CKA> { CKA.CKA_ID, CKA.CKA_VALUE }))
                .Select(a => new KeyValuePair<byte[], byte[]>(a[0].GetValueAsByteArray(), a[1].GetValueAsByteArray())).ToList();
        }
    }
}
