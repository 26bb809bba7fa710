namespace quateza.Sdk
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Security.Cryptography.X509Certificates;
    using System.Xml;
    using Licensing;
    using Licensing.AssemblySignature;
    using Licensing.Components;
    using Utilities;
    using Utilities.Certificates;
    using Utilities.Xml;

    /// <summary>
    /// Resolves SDK resources by name. A caller-supplied or file-supplied entry takes precedence
    /// over the embedded resource of the same name. The optional SdkResources.xml beside the
    /// assembly is loaded lazily, at most once per process.
    /// </summary>
    public static class SdkResources
    {
        private static readonly object _syncObject = new object();
        private static bool _initialized;
        private static Assembly _assembly;
        private static string _namespacePrefix;
        private static readonly Dictionary<string, byte[]> _customResources = new Dictionary<string, byte[]>();

        /// <summary>
        /// Read on every call to GetBiometricDataEncryptionCertificate, so a change takes effect on
        /// the next call.
        /// </summary>
        public static int EncryptionCertificateIndex;

        private static void Import()
        {
            lock (_syncObject)
            {
                // Checked inside the lock so concurrent first calls cannot import the file twice.
                if (_initialized) return;

                _assembly = Assembly.GetExecutingAssembly();
                _namespacePrefix = "quateza.Sdk.Resources.";

                try
                {
                    SdkLogging.Log("IMPORTING: Importing custom resources", null);

                    // CodeBase is a file URI; LocalPath converts it to a file system path before
                    // the directory is taken.
                    var assemblyDirectory = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                    var resourceFilePath = Path.Combine(assemblyDirectory ?? String.Empty, "SdkResources.xml");

                    if (String.IsNullOrEmpty(resourceFilePath) || !File.Exists(resourceFilePath))
                    {
                        SdkLogging.Log("IMPORTING: Nothing to import, returning.", null);
                        return;
                    }

                    SdkLogging.Log("IMPORTING: Importing resources from file", null);
                    var assemblyBytes = File.ReadAllBytes(resourceFilePath);
                    ParseAndImportResourceXml(assemblyBytes);
                }
                catch (Exception ex)
                {
                    SdkLogging.Log(String.Format("IMPORTING: Failure while importing custom resources from assembly {0}", ex), null);
                }
                finally
                {
                    // Set in finally so a missing file, an unreadable file or bad XML is attempted
                    // only once. Later calls fall straight back to the embedded resources instead
                    // of retrying the import.
                    _initialized = true;
                }
            }
        }

        private static void ParseAndImportResourceXml(byte[] customResourcesXml)
        {
            // ParseXml yields name and data pairs. Each pair is stored in order, so later entries
            // override earlier ones of the same name.
            foreach (var entry in CustomResourceXmlParser.ParseXml(SafeXmlDocument.FromBytes(customResourcesXml, false)))
            {
                var name = entry.Name;
                var data = entry.Data;

                ReplaceInternal(name, data);
                SdkLogging.Log("IMPORTING: Importing " + entry.Name + "...", null);
            }
        }

        /// <summary>
        /// Provides SDK resources from a custom resource xml byte representation.
        /// <para>
        /// When resources were set using this method they will overwrite existing internal SDK resources.
        /// You can use the Get() methods to access the resources.
        /// </para>
        /// </summary>
        /// <param name="customResourcesXml">The byte representation of the resource xml file.</param>
        /// <exception cref="ArgumentException">If resources could not be parsed from the xml.</exception>
        public static void SetCustomResource(byte[] customResourcesXml)
        {
            // Unlike Replace, this entry point has no caller signature check; any caller may
            // supply resource XML.
            if (customResourcesXml == null)
            {
                throw new ArgumentException($"{nameof(customResourcesXml)} can not be null.", nameof(customResourcesXml));
            }

            // The file import must run first. Otherwise a later lazy Import would load the file
            // over entries supplied here, and the caller's XML would no longer win.
            Import();
            ParseAndImportResourceXml(customResourcesXml);
        }

        public static void ReplaceInternal(string name, byte[] replacement)
        {
            // The last write for a name wins. Duplicate names in one XML leave only the final
            // entry.
            if (!_customResources.ContainsKey(name))
            {
                _customResources.Add(name, null);
            }

            _customResources[name] = replacement;
        }

        /// <summary>
        /// Replaces a certain resource identified by its name by a replacement (as a byte array).
        /// <para>
        /// The identifier can either be an internal resource identifier, or an idenfitier defined
        /// by yourself in the SdkResources.xml file (see documentation for more details).
        /// </para>
        /// </summary>
        /// <param name="name">The name of the resource..</param>
        /// <param name="replacement">The byte representation of the replacement resource.</param>
        /// <exception cref="ApplicationException">If the method is not called from within a corporate-signed assembly.</exception>
        /// <exception cref="ArgumentException">If name is the empty string or replacement is not a valid byte array.</exception>
        public static void Replace(string name, byte[] replacement)
        {
            // The signature check runs before argument validation, so unsigned callers get
            // ApplicationException regardless of their arguments.
            if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
                throw new ApplicationException("This method can only be called from within a corporate strong name signed assembly.");
            if (String.IsNullOrEmpty(name))
                throw new ArgumentException("Value cannot be null or empty.", nameof(name));
            // An empty array is rejected as well as null, so a replacement always has content.
            if (replacement == null || replacement.Length == 0)
                throw new ArgumentException($"{nameof(replacement)} can not be null.", nameof(replacement));

            // Import first for the same reason, so the file cannot later overwrite this
            // replacement.
            Import();
            ReplaceInternal(name, replacement);
        }

        /// <summary>
        /// Resets a custom resources to the original internal SDK resource.
        /// </summary>
        /// <param name="name">The name of the resource to reset</param>
        /// <exception cref="ApplicationException">If the method is not called from within a corporate-signed assembly.</exception>
        /// <exception cref="ArgumentException">If name is not valid.</exception>
        public static void Reset(string name)
        {
            // The same caller restriction as Replace applies to resetting an entry.
            if (!AssemblySignatureCheck.MethodCallerAssemblyHasCorporateStrongName())
                throw new ApplicationException("This method can only be called from within a corporate strong name signed assembly.");
            if (String.IsNullOrEmpty(name))
                throw new ArgumentException("Value cannot be null or empty.", nameof(name));

            // Importing before removal means a name defined only in the file is removed for good,
            // not re-added by a later lazy import. Get then falls back to the embedded resource,
            // or to null if none exists.
            Import();
            if (_customResources.ContainsKey(name))
            {
                _customResources.Remove(name);
            }
        }

        /// <summary>
        /// Provides an inner SDK resource as a <see cref="Stream"/> for direct manipulation.
        /// <para>
        /// The identifier can either be an internal resource identifier, or an idenfitier defined
        /// by yourself in the SdkResources.xml file (see documentation for more details).
        /// </para>
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>A <see cref="Stream"/> for manipulation.
        /// <para>
        /// Keep in mind to hold the stream suspended as long as it might be
        /// accessed as it might only exist in memory but gets not copied.
        /// </para>
        /// </returns>
        public static Stream Get(string name)
        {
            Import();
            if (_customResources.ContainsKey(name))
            {
                // Each call wraps the stored array in a new stream, so callers get independent
                // read positions over the same bytes.
                return new MemoryStream(_customResources[name]);
            }

            // Embedded names are the prefix plus the given name, e.g.
            // "quateza.Sdk.Resources.twain/encryptioncertificate.cer". This returns null when no
            // such manifest resource exists.
            return _assembly.GetManifestResourceStream(_namespacePrefix + name);
        }

        /// <summary>
        /// Provides an inner SDK resource as XML.
        /// <para>
        /// The identifier can either be an internal resource identifier, or an idenfitier defined
        /// by yourself in the SdkResources.xml file (see documentation for more details).
        /// </para>
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>An <see cref="XmlDocument"/> containing the resource data.</returns>
        public static XmlDocument GetXml(string name)
        {
            XmlDocument xmlDocument;
            using (Stream stream = Get(name))
            {
                // The stream is disposed once the document is loaded.
                xmlDocument = SafeXmlDocument.FromStream(stream, false);
            }

            return xmlDocument;
        }

        /// <summary>
        /// Provides an inner SDK resource as a <see cref="Bitmap"/>.
        /// <para>
        /// The identifier can either be an internal resource identifier, or an idenfitier defined
        /// by yourself in the SdkResources.xml file (see documentation for more details).
        /// </para>
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>A <see cref="Bitmap"/> containing the resource image.</returns>
        public static Bitmap GetImage(string name)
        {
            Bitmap img;
            using (Stream imgstream = Get(name))
            {
                img = new Bitmap(imgstream);
            }

            return img;
        }

        /// <summary>
        /// Provides an inner SDK resource as a <see cref="X509Certificate2"/>.
        /// </summary>
        /// <param name="name">The name of the resource.</param>
        /// <returns>A <see cref="X509Certificate2"/> containing the resource certificate.</returns>
        public static X509Certificate2 GetCertificate(string name)
        {
            X509Certificate2 ret = null;

            using (var certStream = Get(name))
            {
                // Sizing the buffer from Length requires a seekable stream with a known length.
                var bytes = new byte[certStream.Length];
                certStream.Read(bytes, 0, bytes.Length);

                // EphemeralKeySet keeps any private key in memory rather than persisting it to a
                // key store.
                var cert = CertificateHelper.ParseCertificate(bytes, null, X509KeyStorageFlags.EphemeralKeySet);
                ret = cert;
            }

            return ret;
        }

        /// <summary>
        /// Returns the encryption certificate for biometric transactions with a device, which will be
        /// different for devices and sdk/app combinations.
        /// </summary>
        /// <returns>An encryption certificate as X509Certificate2.</returns>
        public static X509Certificate2 GetBiometricDataEncryptionCertificate()
        {
            // With a DeviceSdk license, an index of zero or below selects the twain certificate. A
            // positive index selects a numbered file, e.g. index 2 gives
            // "encryption/encryptioncertificate2.cer". Without that license the index is ignored.
            return SdkLicense.IsLicensed(LicensedComponent.DeviceSdk)
                ? (EncryptionCertificateIndex <= 0
                    ? GetCertificate("twain/encryptioncertificate.cer")
                    : GetCertificate($"encryption/encryptioncertificate{EncryptionCertificateIndex}.cer"))
                : GetCertificate("encryption/encryptioncertificate.cer");
        }
    }
}
