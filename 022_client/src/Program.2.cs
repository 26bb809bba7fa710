/*
 * Runs license activation from the command line and always ends the process. IsLicenseRequest
 * checks whether the first argument matches a resolved keyword. ActivateLicense runs the
 * LicenseSetup sequence with the standard license and an empty argument list. It then expects
 * exactly two arguments, the second written as key=value, fetches a license from the license
 * server and saves it as XML. The exit code is 0 on success, -2 for a wrong argument count and -1
 * after any exception.
 */
using log4net;
using quateza.client.Classes.Utils;
using System;
using quateza.Sdk.Licensing.ProductLicense;
using quateza.Sdk.Licensing.ProductLicense.Internal;
using quateza.Sdk.Utilities;

internal static class LicenseActivator
{
  private static readonly ILog Logger = LogManager.GetLogger(StringResolver.GetString(-378129247));

  public static bool IsLicenseRequest(string[] p_arrArgs)
  {
    // The length check prevents indexing into an empty array.
    return p_arrArgs.Length > 0 && p_arrArgs[0] == StringResolver.GetString(-378128562);
  }

  public static void ActivateLicense(string[] p_arrArgs)
  {
    try
    {

      LicenseSetup.ConfigureLogging(StringResolver.GetString(-378140147));
      LicenseSetup.ConfigureLicenses(false);
      LicenseSetup.EnsureUserHomeDirectory();
      LicenseSetup.Initialize(new string[0]);

      if (p_arrArgs.Length == 2)
      {
        Logger.Debug(StringResolver.GetString(-378128547));
        Logger.Info(StringResolver.GetString(-378128533));
        Logger.InfoFormat(StringResolver.GetString(-378128625), Environment.MachineName, LicChallenge.CreateChallenge(Environment.MachineName));

        var str = string.Empty;
        // For an input like " Key=ABC ", this yields "abc". If there is no '=', parts[1] throws,
        // and the catch exits with -1.
        var parts = p_arrArgs[1].Trim().Split('=');
        if (string.Compare(parts[0].ToLower(), StringResolver.GetString(-378128606), StringComparison.Ordinal) == 0)
        {
          str = parts[1].Trim().ToLower();
        }

        if (str.Length == 0)
          throw new ApplicationException(StringResolver.GetString(-378128436));

        Logger.Info(StringResolver.GetString(-378128401) + str);

        var license = License.RetrieveFromLicenseServer(
            str,
            ClientConstants.ProductName,
            ClientConstants.ProductVersionBuild,
            StringResolver.GetString(-378128394),
            Environment.MachineName,
            SystemInfo.GetIpAddress(),
            null, null);
        Logger.Info(license.ToXmlDocument().OuterXml);
        license.ToXmlDocument().Save(ClientConstants.FileLicense);
        Logger.Info(StringResolver.GetString(-378128505));

        Environment.Exit(0);
      }
      else if (p_arrArgs.Length != 2)
      {
        Environment.Exit(-2);
      }
    }
    catch (Exception ex)
    {
      Logger.Info(StringResolver.GetString(-378128459), ex);
      Environment.Exit(-1);
    }
    Environment.Exit(-1);
  }
}
