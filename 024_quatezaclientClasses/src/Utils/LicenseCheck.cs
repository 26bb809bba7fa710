/*
 * Decides whether the client is licensed and reports the outcome as a LicenseCheck object whose
 * public fields hold the state, remaining days and any exception. Perform can first look for an
 * enterprise license in the LocalMachine registry, which it returns only if that license is
 * usable. Otherwise it falls back to a license file on disk. Both sources pass through
 * PerformLicenseFileChecks, which turns every failure into an Error state instead of throwing.
 * IssueVoucher fetches a license for this machine from a voucher with retries, and SetLicense
 * hands a license to the external licensewrite.exe through a temporary XML file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using log4net;
using Microsoft.Win32;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Internal;

namespace quateza.client.Classes.Utils
{
    public class LicenseCheck
    {
        /// <summary>
        /// Demo means no license was found, from the registry or from the file, and is not treated
        /// as an error. Error always comes with the Error field set.
        /// </summary>
        public enum LicenseState
        {
            Demo,
            Error,
            Expired,
            TimeLimited,
            Unlimited
        }

        /// <summary>
        /// RemainingDays is non-zero only for TimeLimited results, and Error is non-null only for
        /// Error results.
        /// </summary>
        public LicenseState State;
        public int RemainingDays;
        public Exception Error;

        private static readonly ILog Log = LogManager.GetLogger("LicenseCheck");

        /// <summary>
        /// The machine name is passed here, and PerformLicenseFileChecks later verifies the license
        /// challenge against that same machine name. Only WebException is retried; any other
        /// exception propagates at once.
        /// </summary>
        public static License IssueVoucher(string voucher)
        {
            var attempts = 0;
            while (true)
            {
                try
                {
                    attempts++;
                    return License.RetrieveFromVoucher(voucher, Environment.MachineName, null);
                }
                catch (WebException ex)
                {
                    Log.Debug("exception while retrieving license", ex);
                    // attempts is incremented before each call, so the first three WebExceptions
                    // sleep 500 ms and retry, and the fourth is rethrown after about 1.5 s of
                    // waiting in total.
                    if (attempts >= 4)
                        throw;
                    System.Threading.Thread.Sleep(500);
                }
            }
        }

        ///<summary>
        /// Writes the registration file to the given destination
        ///</summary>
        public static void SetLicense(License license, string destination)
        {
            // GetTempFileName creates the file. The finally block removes it whether
            // licensewrite.exe succeeds, fails to start or returns an error.
            string tempFile = Path.GetTempFileName();
            try
            {
                license.ToXmlDocument().Save(tempFile);

                // Both paths are quoted so that spaces, quotes and trailing backslashes reach
                // licensewrite.exe intact.
                Process regProcess = Process.Start(Path.Combine(ClientConstants.DirApp, "licensewrite.exe"),
                                                   "/file " + QuoteArgument(tempFile) + " /dest " + QuoteArgument(destination));

                if (regProcess == null)
                    throw new ApplicationException("Starting licensewrite.exe failed!");

                // Waiting for exit is required before reading ExitCode. Any non-zero code is
                // reported as a failure.
                regProcess.WaitForExit();
                if (regProcess.ExitCode != (int) 0)
                    throw new ApplicationException(string.Format("licensewrite.exe failed' with exit code {0}!",
                                                                 regProcess.ExitCode));
            }
            finally
            {
                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// Wraps the value in double quotes using Windows command-line escaping. A run of
        /// backslashes is kept as-is before an ordinary character. Before a quote it is doubled
        /// plus one, so a"b becomes "a\"b". At the end it is doubled because the closing quote
        /// follows, so C:\dir\ becomes "C:\dir\\". A null value yields an empty quoted string.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var result = new StringBuilder("\"");
            int backslashes = 0;
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                result.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes);
                backslashes = 0;
                result.Append(c);
            }
            result.Append('\\', backslashes * 2);
            return result.Append('"').ToString();
        }

        /// <summary>
        /// Serializes the in-memory license to a temporary file so it is validated by exactly the
        /// same file-based path. The file is deleted afterwards even if the check throws.
        /// </summary>
        public static LicenseCheck Perform(License license, bool alsoCheckEnterpriseLicense)
        {
            string tempFile = Path.GetTempFileName();
            try
            {
                license.ToXmlDocument().Save(tempFile);

                return Perform(tempFile, alsoCheckEnterpriseLicense);
            }
            finally
            {
                File.Delete(tempFile);
            }
        }


        ///<summary>
        /// Checks the enterprise license (if requested) as well as the registration file to see if we are registered or not.
        ///</summary>
        ///<returns>The result of the license check.</returns>
        public static LicenseCheck Perform(string fileName, bool alsoCheckEnterpriseLicense)
        {
            // A Demo result from the enterprise check, meaning no registry entry, falls through
            // silently. Expired and Error results are logged and also fall through to the file
            // check.
            if (alsoCheckEnterpriseLicense)
            {
                LicenseCheck lcCheckEnterpriseLicense = CheckEnterpriseLicense();
                if (lcCheckEnterpriseLicense.State != LicenseState.Demo)
                {
                    Log.InfoFormat("Enterprise License: State: {0}; RemainingDays: {1}; Error: {2}",
                                   lcCheckEnterpriseLicense.State,
                                   lcCheckEnterpriseLicense.RemainingDays,
                                   lcCheckEnterpriseLicense.Error != null
                                       ? lcCheckEnterpriseLicense.Error.ToString()
                                       : string.Empty);
                    if (lcCheckEnterpriseLicense.Error != null)
                    {
                        Log.Error("Enterprise license check", lcCheckEnterpriseLicense.Error);
                    }

                    // Only a usable enterprise license short-circuits. An expired or broken one
                    // leaves the decision to the license file.
                    if (lcCheckEnterpriseLicense.State == LicenseState.Unlimited ||
                        lcCheckEnterpriseLicense.State == LicenseState.TimeLimited)
                        return lcCheckEnterpriseLicense;
                }
            }

            // The file result is returned even when it is Error, so callers inspect State rather
            // than catch exceptions.
            LicenseCheck lcRes = CheckLicenseFile(fileName);

            Log.InfoFormat("License File: State: {0}; RemainingDays: {1}; Error: {2}",
                           lcRes.State,
                           lcRes.RemainingDays,
                           lcRes.Error != null ? lcRes.Error.ToString() : string.Empty);
            if (lcRes.Error != null)
            {
                Log.Error("registration file check", lcRes.Error);
            }
            return lcRes;
        }

        private static LicenseCheck CheckEnterpriseLicense()
        {
            try
            {
                EnterpriseLicense license;
                // Any exception while reading the registry is caught below and reported as an
                // Error state.
                if (!EnterpriseLicense.TryReadFromRegistry(ClientConstants.ProductName, out license,
                                                           RegistryHive.LocalMachine))
                {
                    Log.Debug("no enterprise license found");
                    return new LicenseCheck {State = LicenseState.Demo, RemainingDays = 0, Error = null};
                }

                Log.InfoFormat("found enterprise license issued to '{0}', challenge is '{1}'",
                               license.IssuedTo,
                               license.Challenge);

                // The true flag only changes the wording of the expiry log message.
                return PerformLicenseFileChecks(license, true);
            }
            catch (Exception ex)
            {
                return new LicenseCheck {State = LicenseState.Error, RemainingDays = 0, Error = ex};
            }
        }

        private static LicenseCheck CheckLicenseFile(string fileName)
        {
            try
            {
                // A missing file is Demo, not Error.
                if (!File.Exists(fileName))
                {
                    Log.Debug("no license file found");
                    return new LicenseCheck {State = LicenseState.Demo, RemainingDays = 0, Error = null};
                }


                License license;
                try
                {
                    // Parse failures are rewrapped as "Invalid license file" with the original as
                    // inner exception. The outer catch then turns that into an Error state.
                    license = License.FromBytes(File.ReadAllBytes(fileName));
                }
                catch (Exception ex)
                {
                    throw new ApplicationException("Invalid license file", ex);
                }


                return PerformLicenseFileChecks(license, false);
            }
            catch (Exception ex)
            {
                return new LicenseCheck {State = LicenseState.Error, RemainingDays = 0, Error = ex};
            }
        }

        /// <summary>
        /// The checks run in a fixed order: demo flag, signature, machine challenge, then product,
        /// build and OEM. The first one that fails throws, and the catch at the end converts it
        /// into an Error state whose exception carries the message.
        /// </summary>
        private static LicenseCheck PerformLicenseFileChecks(AbstractLicense license, bool isEnterpriseLicense)
        {
            try
            {
                if (license.IsDemoLicense)
                    throw new ApplicationException("Invalid license, demo license may not be used!");

                if (!license.CheckSignature())
                    throw new ApplicationException("Invalid license signature!");

                if (!license.CheckChallenge(Environment.MachineName))
                {
                    throw new ApplicationException("Invalid machine identifier: got " + Environment.MachineName +
                                                   ", required  " + license.Challenge + ", check validity!");
                }

                if (
                    license.FindProduct(ClientConstants.ProductName, ClientConstants.ProductVersionBuild,
                                        RuntimeConstants.Current.OEM) == null)
                {
                    throw new ApplicationException("Invalid license, product not registered!");
                }

                double diffDays;
                // An expired license does not block use. It is only logged and reported as Expired
                // with zero remaining days. diffDays filled here is reused below.
                if (license.IsExpired(out diffDays))
                {
                    if (isEnterpriseLicense)
                    {
                        Log.ErrorFormat(
                            "Enterprise license is expired for {0} days. Expiration: {1}, Now: {2}. Well, the show must go on!",
                            diffDays, license.Expiration, DateTime.Now);
                    }
                    else
                    {
                        Log.ErrorFormat(
                            "License file is expired for {0} days. Expiration: {1}, Now: {2}. Well, the show must go on!",
                            diffDays, license.Expiration, DateTime.Now);
                    }
                    return new LicenseCheck {State = LicenseState.Expired, RemainingDays = 0, Error = null};
                }


                DateTime expirationDate;
                // When the expiration parses as a date, the result is TimeLimited and the diffDays
                // value from IsExpired is rounded up, so 2.1 becomes 3.
                if (LicDateParser.IsDate(license.Expiration, out expirationDate))
                {
                    return new LicenseCheck
                               {
                                   State = LicenseState.TimeLimited,
                                   RemainingDays = (int) Math.Ceiling(diffDays),
                                   Error = null
                               };
                }

                // An expiration that does not parse as a date means no time limit.
                return new LicenseCheck {State = LicenseState.Unlimited, RemainingDays = 0, Error = null};
            }
            catch (Exception ex)
            {
                return new LicenseCheck {State = LicenseState.Error, RemainingDays = 0, Error = ex};
            }
        }
    }
}
