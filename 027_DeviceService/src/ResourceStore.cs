using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using quateza.DeviceService.DataTypes.Results;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Xml;

/// <summary>
/// Every member takes the same lock. Monitor locks are reentrant, so members can call each other
/// while holding it. Only IDs saved with overwrite are registered, and only those are encrypted on
/// write and decrypted on read.
/// </summary>
internal sealed class ResourceStore
{
    private readonly object _dictionaryLocker = new object();

    private readonly List<string> _resourcesRegistered = new List<string>();

    private readonly Encryptor _encrypter = new Encryptor();

    public ResourceStore() { }

    /// <summary>Logger instance of this class.</summary>
    private static readonly ILog _logger = LogManager.GetLogger(StringResolver.Resolve(-135339656));

    /// <summary>Singleton instance of this class.</summary>
    public static readonly ResourceStore Instance = new ResourceStore();

    /// <summary>Filter for invalid characters that can appear in a file path.</summary>
    private static readonly Regex _invalidCharactersRegex = new Regex(StringResolver.Resolve(-135339704) + Regex.Escape(new string(Path.GetInvalidFileNameChars())) + StringResolver.Resolve(-135339712));

    /// <summary>Filters all invalid character out of a filename.</summary>
    /// <param name="str">Input string that should be a valid resource ID.</param>
    /// <returns>Returns the input filename but with usage of invalid chars being forced to be valid.</returns>
    public static string SanitizeName(string str)
    {
        // Null and whitespace-only input is returned unchanged. Otherwise every match of the regex
        // is removed.
        if (string.IsNullOrWhiteSpace(str))
        {
            return str;
        }
        return _invalidCharactersRegex.Replace(str, string.Empty);
    }

    /// <summary>Checks if the given resource is registered.</summary>
    /// <param name="resourceId">Resource id to look up.</param>
    /// <returns>True if a resource with the given ID is registered.</returns>
    private bool AlreadyExists(string resourceId)
    {
        var checkResourceId = resourceId;
        lock (_dictionaryLocker)
        {
            // The raw ID is compared ignoring case, not the sanitized file name.
            return _resourcesRegistered.Any(str => str.Equals(checkResourceId, StringComparison.InvariantCultureIgnoreCase));
        }
    }

    /// <summary>Attempts to remove all registered resources and each resource's file from disk.</summary>
    public void FlushPendingRemovals()
    {
        lock (_dictionaryLocker)
        {
            // Remove reenters the same lock without deadlock and does not change the list, so this
            // loop can run over it safely. The list is cleared even when some removals fail.
            foreach (var sResourceID in _resourcesRegistered)
            {
                try
                {
                    _logger.Info(StringResolver.Resolve(-135339688) + sResourceID + StringResolver.Resolve(-135337146));
                    Remove(sResourceID);
                }
                catch (Exception ex)
                {
                    _logger.Warn(StringResolver.Resolve(-135339724) + sResourceID + StringResolver.Resolve(-135337146), ex);
                }
            }
            _resourcesRegistered.Clear();
        }
    }

    /// <summary>Puts a new resource in this store on disk.</summary>
    /// <param name="resourceId">Resource id/name to use.</param>
    /// <param name="resourceData">Byte-array of the resource.</param>
    /// <param name="overwrite">Overwrite existing resource (instead of raising an exception if that happens).</param>
    /// <exception cref="ApplicationException">Resource already exists and the overwrite parameter is false.</exception>
    /// <exception cref="Exception">Some other error occured including file IO errors or encryption errors.</exception>
    public void Save(string resourceId, byte[] resourceData, bool overwrite)
    {
        lock (_dictionaryLocker)
        {
            var resourceExisted = AlreadyExists(resourceId);
            // Without overwrite, a registered ID throws. An unregistered ID is written as plain
            // bytes and stays unregistered.
            if (!overwrite & resourceExisted)
            {
                throw new ApplicationException(StringResolver.Resolve(-135337146) + resourceId + StringResolver.Resolve(-135338266));
            }
            // With overwrite, the ID is registered and the data is encrypted before writing.
            if (overwrite && !resourceExisted)
            {
                _resourcesRegistered.Add(resourceId);
            }
            if (overwrite)
            {
                resourceData = _encrypter.Encrypt(resourceData, _encrypter.GetEncryptionKeyIdentifier());
            }
            // Only the file name is sanitized. The registry keeps the raw ID.
            IoUtilities.WriteAllDataTo(SanitizeName(resourceId), AppSettings.GetDataFilePath(), resourceData);
        }
    }

    /// <summary>Removes a resource from the filesystem.</summary>
    /// <param name="resourceId">Name of resource to remove.</param>
    /// <exception cref="Exception">Cannot delete resource (cannot remove it from file system).</exception>
    public void Remove(string resourceId)
    {
        lock (_dictionaryLocker)
        {
            // A missing file is not an error. The registry is left untouched.
            if (!IoUtilities.FileExists(SanitizeName(resourceId), AppSettings.GetDataFilePath()))
            {
                return;
            }
            IoUtilities.DeleteFile(SanitizeName(resourceId), AppSettings.GetDataFilePath());
        }
    }

    /// <summary>Gets a resource as byte-array.</summary>
    /// <param name="resourceId">Id of the resource to return the stored byte-array of.</param>
    /// <returns>Byte-array of the given resource.</returns>
    /// <exception cref="CodedException">Resource not found on disk.</exception>
    /// <exception cref="Exception">Unable to read resource from file system on disk.</exception>
    public byte[] Load(string resourceId)
    {
        lock (_dictionaryLocker)
        {
            try
            {
                var isKnown = AlreadyExists(resourceId);
                // The file is read raw and decrypted only when the ID is registered, so whether it
                // is decrypted depends on this in-memory list, not on the file.
                var data = IoUtilities.ReadAllDataFrom(SanitizeName(resourceId), AppSettings.GetDataFilePath());
                if (isKnown)
                {
                    data = _encrypter.Decrypt(data, _encrypter.GetEncryptionKeyIdentifier());
                }
                return data;
            }
            catch (FileNotFoundException fnfex)
            {
                throw new CodedException(StringResolver.Resolve(-135338310), StringResolver.Resolve(-135338356) + resourceId, fnfex);
            }
        }
    }

    /// <summary>Gets a resource as X509 certificate object.</summary>
    /// <param name="resourceId">Id of the resource to return the certificate of.</param>
    /// <returns>Instance of a X509 certificate object.</returns>
    /// <exception cref="Exception">Some error occured, including error when the data is not a certificate.</exception>
    public X509Certificate2 LoadCertificate(string resourceId)
    {
        lock (_dictionaryLocker)
        {
            var resourceData = Load(resourceId);
            string output = string.Empty;
            // Outside kiosk mode the raw bytes are tried as a certificate first, with the XML form
            // as the fallback. In kiosk mode only the XML form is tried. Both error texts end up
            // in the inner exception.
            if (!AppSettings.IsKioskMode())
            {
                try
                {
                    return new X509Certificate2(resourceData);
                }
                catch (Exception ex)
                {
                    output = string.Format(StringResolver.Resolve(-135338340), ex, Environment.NewLine);
                }
            }
            try
            {
                using (var msPEMStream = new MemoryStream(resourceData))
                {
                    var doc = SafeXmlDocument.FromStream(msPEMStream, false);
                    var resources = CustomResourceXmlParser.ParseXml(doc);
                    // An XML document with no entries counts as a failure. Otherwise only the
                    // first entry is used.
                    if (resources.Count <= 0)
                    {
                        throw new ApplicationException(StringResolver.Resolve(-135338400));
                    }
                    return new X509Certificate2(resources[0].Data);
                }
            }
            catch (Exception ex)
            {
                output = string.Format(StringResolver.Resolve(-135338383), output, ex);
            }
            throw new CodedException(StringResolver.Resolve(-135338416), StringResolver.Resolve(-135338462) + resourceId, new ApplicationException(output));
        }
    }

    /// <summary>Gets a resource as System.Drawing.Bitmap (GDI+ object).</summary>
    /// <param name="resourceId">Id of the resource to return the bitmap data of.</param>
    /// <returns>Instance of a Bitmap object.</returns>
    /// <exception cref="Exception">Some error occured, including error when the data is not a Bitmap (e.g. PNG or BMP).</exception>
    public Bitmap LoadBitmap(string resourceId)
    {
        lock (_dictionaryLocker)
        {
            var msData = new MemoryStream(Load(resourceId));
            try
            {
                return new Bitmap(msData);
            }
            catch (Exception ex)
            {
                msData.Dispose();
                throw new CodedException(StringResolver.Resolve(-135338489), StringResolver.Resolve(-135338471) + resourceId, ex);
            }
        }
    }

    /// <summary>Return a state object that can be serialized to XML and represents a textual export of this resource.</summary>
    /// <param name="resourceId">Resource id to look up.</param>
    /// <param name="dataHashAlgorithm">Name of the hash algorithm to compute the data hash with.</param>
    public ResourceStateResult_v1 GetResourceState(string resourceId, string dataHashAlgorithm)
    {
        lock (_dictionaryLocker)
        {
            // A missing file reports length 0 and an empty hash without calling Load.
            if (!IoUtilities.FileExists(SanitizeName(resourceId), AppSettings.GetDataFilePath()))
            {
                return new ResourceStateResult_v1 { Exists = false, DataLength = 0, DataHash = string.Empty, DataHashAlgorithm = dataHashAlgorithm };
            }
            var data = Load(resourceId);
            // The hash is computed over the data as Load returns it and encoded in Base64. For
            // example, a 32-byte digest gives 44 characters.
            return new ResourceStateResult_v1 { Exists = true, DataLength = data.Length, DataHash = Convert.ToBase64String(DigestHelper.CreateDigest(dataHashAlgorithm).ComputeHash(data)), DataHashAlgorithm = dataHashAlgorithm };
        }
    }
}
