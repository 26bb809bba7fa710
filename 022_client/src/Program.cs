/*
 * Starts the client by setting up logging and licensing. Given four arguments, it runs a
 * PdfPrintForm with the second and third arguments and the decrypted fourth, then ends the process
 * with an exit code for each outcome.
 */
using log4net;
using System;
using System.Windows.Forms;
using quateza.Sdk.Crypto.Utilities;
using quateza.Sdk.Licensing.ProductLicense.Internal;

internal static class Program
{
  private static readonly ILog cLog = LogManager.GetLogger("Quateza.SignificantProject.MainApp");

  public static bool IsServiceMode(string[] args) {
    // True only when there is a first argument and it equals "setupClient".
    return args.Length > 0 && args[0] == "setupClient";
  }

  public static void RunApplication(string[] args) {
    try {
      LicenseSetup.ConfigureLogging("SIGNificant Client Update");
      LicenseSetup.ConfigureLicenses(false);
      LicenseSetup.EnsureUserHomeDirectory();


      LicenseSetup.Initialize(new string[0]);
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      // The first argument is not read on this path.
      if (args.Length == 4) {
        cLog.Debug("Start Update form with the following parameters:");
        cLog.Info("Load WaitUIForm");

        cLog.InfoFormat("Assign machine name {0} and challenge {1} for license registration",
          Environment.MachineName, LicChallenge.CreateChallenge(Environment.MachineName));

        Application.Run(new PdfPrintForm(
          args[1],
          args[2],
          SymmetricStringEncryption.DecryptSec2Password(args[3]), true));
        Environment.Exit(0);
      }
      else if (args.Length != 2) {
        // Any count other than 2 or 4 exits with -2, while two arguments fall through to the -1
        // exit below.
        Environment.Exit(-2);
      }
    } catch (Exception ex) {
      cLog.Info("Exception in InitializeClientUpdate", ex);
      Environment.Exit(-1);
    }
    Environment.Exit(-1);
  }
}
