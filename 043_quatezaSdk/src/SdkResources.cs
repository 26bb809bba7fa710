/*
 * Serves named resource streams, preferring overrides held in memory over resources embedded in
 * the executing assembly. The first call to any accessor runs EnsureInitialized once under a lock.
 * That call records the assembly and name prefix, and if a file of a fixed name sits beside the
 * assembly, it loads signed overrides from that file. SetCustomResource and that file both go
 * through CustomResourceXmlParser, which checks each entry's signature before anything is stored,
 * while Replace and Reset edit overrides directly after a caller check. The XML, text, bitmap and
 * certificate helpers all read through Get.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

using quateza.Sdk.AssemblySignature;
using quateza.Sdk.Certificate;
using quateza.Sdk.Signing.Pkcs7;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Xml;

namespace quateza.Sdk
{
    public static class SdkResources
    {
        /// <summary>
        /// Lock object for the one-time setup in EnsureInitialized.
        /// </summary>
        private static readonly object syncRoot;
        /// <summary>
        /// Set in the finally block, so it becomes true even when loading the override file fails,
        /// and setup is never attempted a second time.
        /// </summary>
        private static bool initialized;
        private static Assembly resourceAssembly;
        /// <summary>
        /// Prepended to a requested name only when falling back to the manifest resource; override
        /// keys are stored without it.
        /// </summary>
        private static string resourcePrefix;
        /// <summary>
        /// Overrides keyed by the unprefixed resource name; an entry here hides the embedded
        /// resource of the same name until Reset removes it.
        /// </summary>
        private static readonly Dictionary<string, byte[]> customResources;
        /// <summary>
        /// Chooses which certificate GetBiometricDataEncryptionCertificate loads when biometrics is
        /// licensed: above zero picks an indexed name, zero or below the default.
        /// </summary>
        public static int EncryptionCertificateIndex;

        /// <summary>
        /// Name of the sRGB ICC profile resource that PDF/A output intents embed.
        /// </summary>
        public const string sRGB_icc = "srgb.icc";

        static SdkResources()
        {
            syncRoot = new object();
            customResources = new Dictionary<string, byte[]>();
        }

        /// <summary>
        /// Every public accessor calls this before touching resourceAssembly, which stays null
        /// until this runs.
        /// </summary>
        private static void EnsureInitialized()
        {
            lock (syncRoot)
            {
                if (initialized)
                {
                    return;
                }

                // Initialize SdkResources
                resourceAssembly = Assembly.GetExecutingAssembly();
                resourcePrefix = dje_ZDD11CRRI4Q7KIIN_dje.dje_zLHM8BV3TR72BNTA_ejd;

                try
                {
                    SdkLogging.Log(dje_ZDD11CRRI4Q7KIIN_dje.dje_zCMKIBC38KG7GPAK_ejd);

                    // The directory comes from the assembly's CodeBase URI turned into a local
                    // path; a null directory becomes an empty string, so Path.Combine yields just
                    // the file name.
                    string strFilePath = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath) ?? String.Empty, dje_ZDD11CRRI4Q7KIIN_dje.dje_zKTL_ICI4YW6T_3FA_ejd);
                    // A missing file is not an error: the method logs and returns, and the finally
                    // block still marks setup as done.
                    if (String.IsNullOrEmpty(strFilePath) || !File.Exists(strFilePath))
                    {
                        SdkLogging.Log(dje_ZDD11CRRI4Q7KIIN_dje.dje_zHT8XFY8BP5HD__U_ejd);
                        return;
                    }

                    SdkLogging.Log(dje_ZDD11CRRI4Q7KIIN_dje.dje_zJQYH0KX9JUUKJWX_ejd);
                    // Applied while the lock is held, so a first Get blocked on the lock sees
                    // these overrides.
                    ApplyCustomResources(File.ReadAllBytes(strFilePath));
                }
                catch (Exception ex)
                {
                    // ParseXml throws before returning any list, so one bad entry means none of
                    // the file's entries is applied, and the exception is only logged.
                    SdkLogging.Log(String.Format(dje_ZDD11CRRI4Q7KIIN_dje.dje_zGEXBYH4URP0GRNS_ejd, ex));
                }
                finally
                {
                    initialized = true;
                }
            }
        }

        /// <summary>
        /// Takes signed override XML from the caller and throws ArgumentException for a null array.
        /// Setup runs first, so these entries are applied after, and can overwrite, those from the
        /// file beside the assembly.
        /// </summary>
        public static void SetCustomResource(byte[] customResourcesXml)
        {
            if (customResourcesXml == null)
            {
                throw new ArgumentException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zARN11FW4IMXZUA4_ejd, dje_ZDD11CRRI4Q7KIIN_dje.dje_zMFAIPHGB1RX__Y4_ejd);
            }

            EnsureInitialized();
            ApplyCustomResources(customResourcesXml);
        }

        private static void ApplyCustomResources(byte[] customResourcesXml)
        {
            // The whole document is parsed and every signature checked before the loop starts, so
            // entries are applied all or nothing; a repeated name keeps the later entry's data.
            foreach (CustomResourceXmlParser.Entry entry in CustomResourceXmlParser.ParseXml(SafeXmlDocument.FromBytes(customResourcesXml, false)))
            {
                string name = entry.Name;
                byte[] data = entry.Data;

                ReplaceInternal(name, data);
                SdkLogging.Log(dje_ZDD11CRRI4Q7KIIN_dje.dje_zH699JQI4APEK5KJQ_ejd + entry.Name + dje_ZDD11CRRI4Q7KIIN_dje.dje_zN1E5BAFGG0MJ4_T_ejd);
            }
        }

        /// <summary>
        /// Has the same effect as assigning through the indexer: it inserts the override for the
        /// name or overwrites it.
        /// </summary>
        private static void ReplaceInternal(string name, byte[] replacement)
        {
            if (!customResources.ContainsKey(name))
            {
                customResources.Add(name, null);
            }

            customResources[name] = replacement;
        }

        /// <summary>
        /// Stores raw bytes with no signature check, unlike SetCustomResource. The call is refused
        /// with ApplicationException unless
        /// AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName returns true; an empty
        /// name and null or empty data then throw ArgumentException.
        /// </summary>
        public static void Replace(string name, byte[] replacement)
        {
            if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
            {
                throw new ApplicationException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zPTLWMZBCNZL_EDR_ejd);
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zGORL7E5EKOQNW4C_ejd, dje_ZDD11CRRI4Q7KIIN_dje.dje_zW93XT949B8HD3JZ_ejd);
            }

            if ((replacement == null) || (replacement.Length == 0))
            {
                throw new ArgumentException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zARN11FW4IMXZUA4_ejd, dje_ZDD11CRRI4Q7KIIN_dje.dje_zS1ZSBK70O7BQSFQJ_ejd);
            }

            // Setup runs before storing, so a later first-time load of the file cannot overwrite
            // this replacement.
            EnsureInitialized();
            ReplaceInternal(name, replacement);
        }

        /// <summary>
        /// Removes only an in-memory override, so Get falls back to the embedded resource; it uses
        /// the same caller check as Replace, and an unknown name is ignored.
        /// </summary>
        public static void Reset(string name)
        {
            if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
            {
                throw new ApplicationException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zWV_81BSZX4Y6VHAB_ejd);
            }

            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException(dje_ZDD11CRRI4Q7KIIN_dje.dje_zGORL7E5EKOQNW4C_ejd, dje_ZDD11CRRI4Q7KIIN_dje.dje_zD27NDBPV9XU3RGAR_ejd);
            }

            EnsureInitialized();

            if (customResources.ContainsKey(name))
            {
                customResources.Remove(name);
            }
        }

        /// <summary>
        /// Lookup order: the override first, wrapped in a new MemoryStream over the stored array,
        /// then the manifest resource named resourcePrefix + name. A name found in neither place
        /// yields null.
        /// </summary>
        public static Stream Get(string name)
        {
            EnsureInitialized();

            if (customResources.ContainsKey(name))
            {
                return new MemoryStream(customResources[name]);
            }

            return resourceAssembly.GetManifestResourceStream(resourcePrefix + name);
        }

        public static XmlDocument GetXml(string name)
        {
            using (Stream stream = Get(name)) return SafeXmlDocument.FromStream(stream, false);
        }

        public static string GetString(string name)
        {
            // Disposing the StreamReader also disposes the stream returned by Get.
            using (StreamReader reader = new StreamReader(Get(name))) return reader.ReadToEnd();
        }

        public static Bitmap GetImage(string name)
        {
            // The bitmap reads from its stream for its whole life, so the stream stays open.
            return new Bitmap(Get(name));
        }

        /// <summary>
        /// Reads the whole stream into a buffer sized from stream.Length and passes the raw bytes
        /// to CertificateHelper.ParseCertificate with DefaultKeySet storage. Because Get checks
        /// overrides first, a signed override can replace any certificate loaded here.
        /// </summary>
        public static X509Certificate2 GetCertificate(string name)
        {
            using (Stream stream = Get(name))
            {
                byte[] rawData = new byte[stream.Length];
                stream.Read(rawData, 0, rawData.Length);

                return CertificateHelper.ParseCertificate(rawData, null, X509KeyStorageFlags.DefaultKeySet);
            }
        }

        /// <summary>
        /// There are three outcomes. Licensed with EncryptionCertificateIndex 3 loads the name made
        /// by formatting the indexed constant with 3. Licensed with an index of 0 or below loads
        /// the default licensed name. Unlicensed loads a third fixed name.
        /// </summary>
        public static X509Certificate2 GetBiometricDataEncryptionCertificate()
        {
            if (SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.Biometrics))
            {
                if (EncryptionCertificateIndex > 0)
                {
                    return GetCertificate(String.Format(dje_ZDD11CRRI4Q7KIIN_dje.dje_zBIK0DQO2M5XMVOTQ_ejd, EncryptionCertificateIndex));
                }

                return GetCertificate(dje_ZDD11CRRI4Q7KIIN_dje.dje_zG6ZEGZWBW13QR8IH_ejd);
            }

            return GetCertificate(dje_ZDD11CRRI4Q7KIIN_dje.dje_zMNQHUIAS9T1KZ5XT_ejd);
        }
    }
}
