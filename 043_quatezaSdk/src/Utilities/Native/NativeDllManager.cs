/*
 * Loads native Windows DLLs at run time, either from bytes embedded as SDK resources or from files
 * in a folder on disk. Both public entry points pick a 32- or 64-bit variant, read the bytes and
 * pass them to LoadNativeLibrary. Under a lock, that method returns cached version info or calls
 * ExtractLibrary and then LoadLibrary. ExtractLibrary writes the bytes into a temp folder and
 * prepends that folder to an environment variable, since LoadLibrary receives only the bare file
 * name. A name that loads successfully is cached, so later calls skip extraction and loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

using quateza.Sdk.Utilities;

namespace quateza.Sdk.Utilities.Native
{
    using System.Collections.Generic;
    using System;
    using System.IO;
    using System.Reflection;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.InteropServices;

    public class NativeDllManager
    {
        /// <summary>
        /// SetLastError lets the Win32Exception built after a failed call report the loader's error
        /// code.
        /// </summary>
        [DllImport("kernel32", EntryPoint = "LoadLibrary", CharSet=CharSet.Unicode, SetLastError=true)]
        private static extern System.IntPtr LoadLibrary(string fileName);

        /// <summary>
        /// Maps a DLL file name to the version info read when it was extracted; it also serves as
        /// the lock object.
        /// </summary>
        private static readonly IDictionary<string, FileVersionInfo> loadedLibraries;
        /// <summary>
        /// Rewritten by every extraction and quoted in LoadNativeLibrary's load-failure message.
        /// </summary>
        private static string tempFolderName;

        static NativeDllManager()
        {
            loadedLibraries = new Dictionary<string, FileVersionInfo>();
            tempFolderName = string.Empty;
        }

        /// <summary>
        /// Called only from LoadNativeLibrary under its lock, so the folder setup and variable
        /// change happen one thread at a time.
        /// </summary>
        private static void ExtractLibrary(string dllName, byte[] dllBytes, out FileVersionInfo versionInfo)
        {
            // find out where to save the dlls
            TempDirectoryMatcher matcher = new TempDirectoryMatcher();

            // assembly name used for unique temp folder
            AssemblyName assemblyName = Assembly.GetExecutingAssembly().GetName();
            // The folder name is formatted from the executing assembly's name, processor
            // architecture and version.
            tempFolderName = String.Format(dje_4_LB_WVUCB67F__N4_dje.dje_zYV3H_2V0BZO2WOD_8_dje, assemblyName.Name, assemblyName.ProcessorArchitecture, assemblyName.Version);
            matcher.TempDirectory = Path.Combine(Path.GetTempPath(), tempFolderName);
            SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_zM4CKJNEBY5GIHZZC_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zLF_KVXRECS1C7KRYP_dje + matcher.TempDirectory + dje_4_LB_WVUCB67F__N4_dje.dje_z9K3YFY5OB638MOEW_dje);

            // create working environment if it doesn't exist
            if (!Directory.Exists(matcher.TempDirectory))
            {
                Directory.CreateDirectory(matcher.TempDirectory);
            }

            // if it is not in the path then prepend it there
            SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_zI4ZPCRGXTWXINJJ_dje);

            string pathEnvVar = Environment.GetEnvironmentVariable(dje_4_LB_WVUCB67F__N4_dje.dje_zY9LP3NI0QURBJC6_dje);
            SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_z62RJVCCETRYLLUZT_dje + pathEnvVar);

            // Each ';'-separated entry is matched by exact string equality, so an entry that
            // differs only in case or a trailing separator counts as absent and the folder is
            // prepended again. SetEnvironmentVariable changes only this process's copy.
            if (!pathEnvVar.Split(';').Any(matcher.IsTempDirectory))
            {
                Environment.SetEnvironmentVariable(dje_4_LB_WVUCB67F__N4_dje.dje_zY9LP3NI0QURBJC6_dje, matcher.TempDirectory + dje_4_LB_WVUCB67F__N4_dje.dje_zVEGHDHYSGCZRUKWY_dje + pathEnvVar);
                SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_zECDR_K3WKWB_A_ES5_dje + matcher.TempDirectory + dje_4_LB_WVUCB67F__N4_dje.dje_zVEGHDHYSGCZRUKWY_dje + pathEnvVar);
            }

            // write dll bytes to disk
            string fullPath = Path.Combine(matcher.TempDirectory, dllName);

            try
            {
                // create dll at disk
                File.WriteAllBytes(fullPath, dllBytes);

                // ok, file created -> version  
                versionInfo = FileVersionInfo.GetVersionInfo(fullPath);

                SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_ZAGSKOIV0IX75_RI_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zJD_T922F5SNN70TY_dje + matcher.TempDirectory + dje_4_LB_WVUCB67F__N4_dje.dje_z9K3YFY5OB638MOEW_dje);
            }
            catch (IOException ex)
            {
                // A write failure with no file on disk is rethrown, since there would be nothing
                // to load. When the file exists, versionInfo becomes null, and LoadNativeLibrary
                // caches that null after a successful load.
                if (!File.Exists(fullPath)) throw;
                // its fine if it already exists, share violations may occur... some other process has created the file
                versionInfo = null;
                SdkLogging.Log(string.Format(dje_4_LB_WVUCB67F__N4_dje.dje_ZH7J1GWURAWVTGTH_dje, dllName, matcher.TempDirectory, ex));
            }
        }

        /// <summary>
        /// Non-Windows-NT systems are rejected first. The resource name is one of two prefix
        /// constants, chosen by SystemInfo.Is64Bit, plus dllName, read through SdkResources.Get, so
        /// a registered override replaces the embedded bytes. Every failure inside, a missing
        /// resource included, is rewrapped in ApplicationException, and the version info is
        /// discarded.
        /// </summary>
        public static void LoadEmbeddedResourceDll(string dllName)
        {
            Stream stream = null;
            byte[] b = null;

            // Find correct resource by name
            if (!SystemInfo.IsWindowsNt())
            {
                throw new Exception(dje_4_LB_WVUCB67F__N4_dje.dje_z4H35GVQZ72FIWAO_dje + Environment.OSVersion.VersionString + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje);
            }

            string resourceName = (SystemInfo.Is64Bit() ? dje_4_LB_WVUCB67F__N4_dje.dje_zQ80_NZ4OT8YQPYRN_dje : dje_4_LB_WVUCB67F__N4_dje.dje_z84K8R4_KCZP8LIF_dje) + dllName;

            try
            {
                stream = SdkResources.Get(resourceName);
                if (stream == null)
                {
                    throw new ApplicationException(dje_4_LB_WVUCB67F__N4_dje.dje_zZJHJMZPGDPIXJIQC_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zFDBJI1G2KD4QDCGY_dje + resourceName + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje);
                }

                // read all the bytes into one large array
                b = new byte[stream.Length];
#pragma warning disable 168
                int dummy = stream.Read(b, 0, b.Length);
#pragma warning restore 168

                // Load resource from dll
                FileVersionInfo fileVersion;
                LoadNativeLibrary(dllName, b, out fileVersion);
            }
            catch (Exception ex)
            {
                throw new ApplicationException(dje_4_LB_WVUCB67F__N4_dje.dje_zIP0TBP6GR6W2FRT0_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zORD1T7J6982M_LT_dje + resourceName + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje, ex);
            }
            finally
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
            }
        }

        /// <summary>
        /// With dllRootPath set to an existing folder, the bytes are read from that root plus the
        /// subfolder path. If that fails, the error is logged and the method calls itself with no
        /// root, reading from the default folder beside the assembly. That second call has
        /// searchForDllAlternatives true, so its failure throws ApplicationException instead of
        /// recursing again.
        /// </summary>
        public static void LoadExternalDll(string dllName, out FileVersionInfo dllVersionInfo, string dllRootPath = null)
        {
            if (!SystemInfo.IsWindowsNt())
            {
                throw new Exception(dje_4_LB_WVUCB67F__N4_dje.dje_z4H35GVQZ72FIWAO_dje +
                                    Environment.OSVersion.VersionString + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje);
            }

            // Path relative to the root: an architecture folder chosen by SystemInfo.Is64Bit, a
            // separator constant, then dllName.
            var nativeSubfoldername = (SystemInfo.Is64Bit() ? dje_4_LB_WVUCB67F__N4_dje.dje_zKYQS3RU9DWM2BZD_dje : dje_4_LB_WVUCB67F__N4_dje.dje_zVC9S_G2L0HWA_GH_dje) + dje_4_LB_WVUCB67F__N4_dje.dje_zWE7T_ZY4_ZOV0WCY_dje + dllName;
            // A null or nonexistent root goes straight to the default location and gets no retry.
            var searchForDllAlternatives = (dllRootPath == null || !Directory.Exists(dllRootPath));

            try
            {
                // Find correct resource by name
                if (searchForDllAlternatives)
                {
                    // The default root is the directory of the assembly's Location combined with a
                    // fixed folder constant.
                    dllRootPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                                                    dje_4_LB_WVUCB67F__N4_dje.dje_zXQY9QZP8CCNT67TD_dje);
                }

                // read all the bytes into one large array
                byte[] b = File.ReadAllBytes(Path.Combine(dllRootPath, nativeSubfoldername));

                // Load resource from dll
                LoadNativeLibrary(dllName, b, out dllVersionInfo);
            }
            catch (Exception ex)
            {
                // Whoops! That was not nice. Try to load the SDK from where the assembly lives on the disk.
                if (!searchForDllAlternatives)
                {
                    SdkLogging.Log(dje_4_LB_WVUCB67F__N4_dje.dje_zIP0TBP6GR6W2FRT0_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zORD1T7J6982M_LT_dje +
                                    nativeSubfoldername + dje_4_LB_WVUCB67F__N4_dje.dje_zXOYA7OGMGG0JVNGF_dje + dllRootPath + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje, ex);
                    LoadExternalDll(dllName, out dllVersionInfo);

                    return;
                }

                throw new ApplicationException(dje_4_LB_WVUCB67F__N4_dje.dje_zIP0TBP6GR6W2FRT0_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zORD1T7J6982M_LT_dje +
                                                nativeSubfoldername + dje_4_LB_WVUCB67F__N4_dje.dje_zVULNLYCVTZ59SCIO_dje, ex);
            }
        }

        /// <summary>
        /// The lock spans lookup, extraction and load, so two threads cannot write the same file or
        /// load it twice; the value returned for a known name may be null.
        /// </summary>
        private static void LoadNativeLibrary(string dllName, byte[] dllBytes, out FileVersionInfo versionInfo)
        {
            try
            {
                // Only allow one thread to load a native library at a time
                lock (loadedLibraries)
                {
                    if (loadedLibraries.ContainsKey(dllName))
                    {
                        versionInfo = loadedLibraries[dllName];
                        return;
                    }

                    // If the library isn't already loaded attempt to do so
                    ExtractLibrary(dllName, dllBytes, out versionInfo);

                    // Only the file name is passed, so finding the extracted copy depends on the
                    // folder ExtractLibrary prepended to the search variable.
                    if (LoadLibrary(dllName) == IntPtr.Zero)
                    {
                        // Built right after the failed call, so it captures that call's last-error
                        // code before anything else can change it.
                        Exception inner = new Win32Exception();
                        throw new DllNotFoundException(dje_4_LB_WVUCB67F__N4_dje.dje_zI1P24VNC_9MDHJZK_dje + dllName + dje_4_LB_WVUCB67F__N4_dje.dje_zHO1F_5AI9TY64KE5_dje + tempFolderName, inner);
                    }

                    // Added only after a successful load, so a name that failed is extracted and
                    // tried again on the next call.
                    loadedLibraries.Add(dllName, versionInfo);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged here and rethrown unchanged; LoadEmbeddedResourceDll wraps
                // them, and LoadExternalDll may use them to trigger its one retry.
                SdkLogging.Log(string.Format(dje_4_LB_WVUCB67F__N4_dje.dje_zD1BS9X7797DO4FPP_dje, dllName, ex));
                throw;
            }
        }

        /// <summary>
        /// Holds the target folder so its match method can be passed to Any as a predicate.
        /// </summary>
        private sealed class TempDirectoryMatcher
        {
            public string TempDirectory;

            // let's find out if the tempPath is already in %PATH% environment variable
            internal bool IsTempDirectory(string path) { return path == this.TempDirectory; }
        }
    }
}
