/*
 * Runs a headless self-test of stamp signing. RunApplication sets up logging and licences,
 * overwrites several signature options in the global configuration, signs the first signature
 * field of an embedded PDF with the stamp method, and then exits the application. HasTestArgument
 * lets the caller detect the trigger switch among the command-line arguments. Failures at any
 * stage are logged rather than thrown, so the exit call is still reached.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using log4net;
using quateza.client.Classes.PdfHandling.Types;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;

internal static class AppRunner
{
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378128865));

    /// <summary>
    /// Returns true when any non-null item equals the argument after both are trimmed and
    /// lower-cased, so an item with surrounding spaces or different case still matches. A null list
    /// or a null argument yields false.
    /// </summary>
    private static bool ContainsArgument(IEnumerable<string> arguments, string argument)
    {
        if (arguments != null && argument != null)
        {
            foreach (string item in arguments)
            {
                if (item != null)
                {
                    string strA = item.Trim().ToLower();
                    string strB = argument.Trim().ToLower();
                    if (strA == strB)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private static void RunStampSelfTest()
    {
        // Declared outside the try so that the finally block can tell whether a temp file was ever
        // created, and deletes it only in that case.
        string temp = null;
        Log.Info(StringResolver.GetString(-378128864));
        try
        {
            byte[] testPdf = ControlState.GetBinaryResource();
            temp = Path.GetTempFileName();
            File.WriteAllBytes(temp, testPdf);
            PdfSignController controller = new PdfSignController();
            controller.OpenPdf(temp, null);
            controller.LoadSignatureFields();
            SignatureOptions options = new SignatureOptions();
            options.SetPosition(new LayoutCatalog(AppConfiguration.CreateDefaultLayouts()).GetLayout(StringResolver.GetString(-378118693)));
            options.SetAppearance(new ComponentKind());
            options.SetUseTimestamp(false);
            options.SetSignMethod(SignMethod.Stamp);
            // Signs the first field found in the PDF. The embedded resource must contain at least
            // one signature field; otherwise the indexing throws and the catch below logs the
            // exception.
            controller.SignItem(controller.FileSignatures[0], options, true, null);
            controller.Close();
            Log.Info(StringResolver.GetString(-378128680));
        }
        catch (Exception e)
        {
            Log.Error(StringResolver.GetString(-378128670), e);
        }
        finally
        {
            // Deletion errors are swallowed so that cleanup never replaces the outcome that has
            // already been logged.
            try
            {
                if (!string.IsNullOrEmpty(temp) && File.Exists(temp))
                {
                    File.Delete(temp);
                }
            }
            catch
            {
            }
        }
        Log.Info(StringResolver.GetString(-378128750));
    }

    private static void SetNodeAttribute(ConfigNode node)
    {
        if (node == null)
        {
            throw new ArgumentNullException(StringResolver.GetString(-378130104));
        }
        XmlAttribute xmlAttribute = node.XmlNode.Attributes[StringResolver.GetString(-378130109)];
        if (xmlAttribute == null)
        {
            // The attribute is created through the node's owning document, as XML requires, and
            // then appended so that later lookups find it.
            xmlAttribute = node.XmlNode.Attributes.Append(node.Xml.CreateAttribute(StringResolver.GetString(-378130109)));
        }
        xmlAttribute.Value = StringResolver.GetString(-378117509);
    }

    private static void ApplyTestSettings()
    {
        // Overwrites shared global signature settings. The three options passed to
        // SetNodeAttribute also get the marker attribute added or updated.
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetModeOption().Value = StringResolver.GetString(-378119213);
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetFormatOption().Value = StringResolver.GetString(-378130069);
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetTextOption().Value = string.Empty;
        SetNodeAttribute(AppConfiguration.GlobalConfig.GetSignatureSettings().GetTextOption());
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetAppearanceSettings().GetAppearanceModeOption().Value = StringResolver.GetString(-378119213);
        SetNodeAttribute(AppConfiguration.GlobalConfig.GetSignatureSettings().GetAppearanceSettings().GetAppearanceModeOption());
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetHintOption().Value = StringResolver.GetString(-378117509);
        AppConfiguration.GlobalConfig.GetSignatureSettings().GetAppearanceSettings().GetAppearanceTextOption().Value = StringResolver.GetString(-378130050);
        SetNodeAttribute(AppConfiguration.GlobalConfig.GetSignatureSettings().GetAppearanceSettings().GetAppearanceTextOption());
    }

    public static bool HasTestArgument(string[] args)
    {
        return ContainsArgument(args, StringResolver.GetString(-378141458));
    }

    public static void RunApplication(string[] args)
    {
        try
        {
            LicenseSetup.ConfigureLogging(StringResolver.GetString(-378130146));
            LicenseSetup.ConfigureLicenses(false);
            LicenseSetup.EnsureUserHomeDirectory();
            // Initialization receives an empty array; the command-line arguments are not passed on
            // to it.
            LicenseSetup.Initialize(new string[0]);
            ApplyTestSettings();
            RunStampSelfTest();
        }
        catch (Exception e)
        {
            Log.Error(StringResolver.GetString(-378142381), e);
        }
        // Reached whether setup or the self-test failed, because both catch and log their
        // exceptions.
        Application.Exit();
    }
}
