/*
 * Static helpers for the signing workflow. They settle which sign method applies and whether the
 * user must choose one, set a checkbox from a field's required mode, and show the help page when
 * the configuration allows it. They also derive the actions a sign method stands for from its enum
 * name and map a biometric verification reply to a DocumentInfo. The last helper shows an error
 * box on the form's UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using quateza.client.BioServerBiometric;
using log4net;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;
using quateza.Sdk.WinFormControls.Dialogs;

/// <summary>
/// Signingworker Helper Methods
/// </summary>
internal static class SignHelper
{
    private static readonly ILog _log = LogManager.GetLogger("SigningworkerHelper");

    ///<summary> Get SignMethod and if SignMethod was Ask it returns whether or not the user should decide</summary>
    public static KeyValuePair<SignMethod, bool> ResolveSignMethod(SignatureFieldModel aSignatureField)
    {
        // set signMethod 
        SignMethod signMethod;
        // If the configured method is non-empty and does not parse to Ask, it wins and no menu is
        // shown. Otherwise the field's method is used, and the menu is needed only when that
        // method is Ask. For example, an empty setting with a field method of Ask gives (Ask,
        // true).
        bool showSignMethodMenu;

        // if signMethod was configured from extern use this value
        // otherwise use the one of the signature field
        if ((!AppConfiguration.GlobalConfig.GetSettings()
                   .AppSetting_SigningMethod().Value.Equals(string.Empty))
            && (SignMethodParser.ParseSignMethod(AppConfiguration.GlobalConfig.GetSettings().AppSetting_SigningMethod().Value) != SignMethod.Ask))
        {
            // externally pre-configured
            signMethod = SignMethodParser.ParseSignMethod(AppConfiguration.GlobalConfig.GetSettings().AppSetting_SigningMethod().Value);
            showSignMethodMenu = false;
        }
        else
        {
            signMethod = aSignatureField.GetSignMethod();
            showSignMethodMenu = signMethod == SignMethod.Ask;
        }
        return new KeyValuePair<SignMethod, bool>(signMethod, showSignMethodMenu);
    }

    /// <summary>configures a checkbox by the status of the signature field</summary>
    public static void ConfigureCheckBox(CheckBox aTargetCheckbox, SignatureFieldModel aSignatureField)
    {
        // A required mode of True gives a checked, locked box and False an unchecked, locked box.
        // Any other mode gives an unchecked box whose enabled state comes from the configuration.
        if (aSignatureField.GetRequiredMode() == SignatureFieldModel.SignItemKind.True)
        {
            aTargetCheckbox.Checked = true;
            aTargetCheckbox.Enabled = false;
        }
        else if (aSignatureField.GetRequiredMode() == SignatureFieldModel.SignItemKind.False)
        {
            aTargetCheckbox.Checked = false;
            aTargetCheckbox.Enabled = false;
        }
        else
        {
            aTargetCheckbox.Enabled = AppConfiguration.GlobalConfig.SigningWriteSigValueAllowsChanges();
            aTargetCheckbox.Checked = false;
        }
    }

    ///<summary>shows the help page in a dialog if enabled in config</summary> 
    public static void ShowSignDialog(BaseForm aSignworker, string aTargetPage)
    {
        // Help is shown when the setting is missing or when it is true; only an explicit false
        // suppresses it.
        bool showHelp = AppConfiguration.GlobalConfig.GetSettings().AppSetting_OnlineHelpSource() == null
            || AppConfiguration.GlobalConfig.GetSettings().AppSetting_OnlineHelpSource().Value_AsBool;
        if (!showHelp)
            return;

        try
        {
            OnlineHelpDialog onlineHelp = new OnlineHelpDialog(ClientConstants.DirApp, aTargetPage);

            onlineHelp.ShowHelp(aSignworker);
        }
        catch (Exception e)
        {
            // A failure to create or show the help dialog is logged and reported to the user; it
            // is not rethrown.
            _log.Error(@"Error creating help page", e);
            {
                MessageBoxes.Show(
                    aSignworker,
                    Translator.Translate("SigningworkerHelper", "getHelp_ErrorCreatingHelpPage_Message"),
                    Translator.Translate("stringError"), MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }
    }

    ///<summary>checks whether the sign method allows the given sign action</summary>
    public static bool IsActionAllowed(SignMethod aSignMethod, SignAction aSignAction)
    {
        try
        {
            // GetAllowedActions throws ArgumentException for Ask, for TabletPOSinline and for any
            // name part that is not a SignAction; all of these are reported here as not allowed.
            SignAction[] allowedActions = GetAllowedActions(aSignMethod);
            foreach (SignAction allowedAction in allowedActions)
            {
                if (allowedAction == aSignAction)
                    return true;
            }
            return false;
        }
        catch (ArgumentException)
        {
            _log.Debug("No sign actions available for SignMethod " + aSignMethod.ToString() + ".");
            return false;
        }
    }

    ///<summary>returns the sign actions a sign method is composed of</summary>
    public static SignAction[] GetAllowedActions(SignMethod aSignMethod)
    {
        // These two methods are rejected before parsing, whatever their names would yield.
        if (aSignMethod == SignMethod.Ask)
            throw new ArgumentException("SignMethod Ask has no sign actions.");
        if (aSignMethod == SignMethod.TabletPOSinline)
            throw new ArgumentException("SignMethod TabletPOSinline has no sign actions.");

        // The enum name is split on "_AND_", and each part is parsed case-insensitively as a
        // SignAction. A method named A_AND_B gives the actions [A, B], in name order.
        string signMethodName = aSignMethod.ToString();
        // A name without "_AND_" yields a single part, so a plain method maps to exactly one
        // action.
        string[] parts = signMethodName.Split(new string[] { "_AND_" }, StringSplitOptions.RemoveEmptyEntries);
        SignAction[] signActions = new SignAction[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            string part = parts[i];
            try
            {
                signActions[i] = (SignAction)Enum.Parse(typeof(SignAction), part, true);
            }
            catch
            {
                // The parse error is replaced with an ArgumentException, which IsActionAllowed
                // catches.
                throw new ArgumentException(part + " is not a valid SignAction.");
            }
        }
        return signActions;
    }

    ///<summary>
    /// After a signing result has been collected this function can be
    /// used to check whether the signing result is valid or not.
    ///</summary>
    public static DocumentInfo ParseVerifyResult(string aCurrentVerifyUrl, XmlDocument aVerifyRequestDoc)
    {
        SessionHelper.Initialize();

        // Verify signature via biometric server
        KeyValuePair<VerifyResultInfo_v1, XmlDocument> verifyResult = BioUserService.VerifyUser(aCurrentVerifyUrl, aVerifyRequestDoc);

        // Parse result of verification
        if (verifyResult.Key.baseResult == BaseResultEnum.ok)
        {
            // A reply of ok still needs VerifyMatch to count as matched. In that case the second
            // DocumentInfo argument is true; for any other verify result it is false.
            _log.InfoFormat("Verify RESULT: BaseResult.ok - VerifyResult = {0} - Score = {1}", verifyResult.Key.okInfo.verifyResult, verifyResult.Key.okInfo.score);
            // Check if signature matched profile
            if (verifyResult.Key.okInfo.verifyResult == VerifyResultEnum.VerifyMatch)
                return new DocumentInfo(Translator.Translate("SigningworkerHelper", "info"), true, false, verifyResult.Value);
            else
                return new DocumentInfo(Translator.Translate("SigningworkerHelper", "verifyNoMatch"), false, false, verifyResult.Value);
        }
        else
        {
            _log.Warn("Verify RESULT: BaseResult:" + Enum.GetName(typeof(ErrorStatus), verifyResult.Key.errorInfo.error) + " ErrorMsg:" + verifyResult.Key.errorInfo.errorMsg);
            string verifyMsg;
            // The three profile-missing errors are the only outcome whose third DocumentInfo
            // argument is true.
            if (verifyResult.Key.errorInfo.error == ErrorStatus.NoProfileToCompare || verifyResult.Key.errorInfo.error == ErrorStatus.ProfileUnknown || verifyResult.Key.errorInfo.error == ErrorStatus.BioUserUnknown)
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "noProfileToCompare");
                return new DocumentInfo(verifyMsg, false, true, verifyResult.Value);
            }
            else if (verifyResult.Key.errorInfo.error == ErrorStatus.BioUserInactive)
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "bioUserInactive");
                return new DocumentInfo(verifyMsg, false, false, verifyResult.Value);
            }
            else if (verifyResult.Key.errorInfo.error == ErrorStatus.AccessDenied)
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "accessDenied");
                return new DocumentInfo(verifyMsg, false, false, verifyResult.Value);
            }
            else if (verifyResult.Key.errorInfo.error == ErrorStatus.EncryptedSignatureDataDecryptionFailed)
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "encryptedSignatureDataDecryptionFailed");
                return new DocumentInfo(verifyMsg, false, false, verifyResult.Value);
            }
            else if (verifyResult.Key.errorInfo.error == ErrorStatus.EmptyArgumentError && aVerifyRequestDoc == null)
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "EmptyArgumentError");
                return new DocumentInfo(verifyMsg, false, false, verifyResult.Value);
            }
            else
            {
                verifyMsg = Translator.Translate("SigningworkerHelper", "errorInComms");
                return new DocumentInfo(verifyMsg, false, false, verifyResult.Value);
            }
        }
    }

    /// <summary>
    /// Called off the UI thread, it uses Invoke to re-enter itself on the form's thread, where
    /// InvokeRequired is false. Invoke blocks the caller until the message box returns.
    /// </summary>
    public static void ShowMessageSafe(Form aForm, string aMessage)
    {
        if (aForm.InvokeRequired == false)
            MessageBoxes.Show(aForm, aMessage, Translator.Translate("stringError"),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        else
            aForm.Invoke(new MethodInvoker(delegate { SignHelper.ShowMessageSafe(aForm, aMessage); }));
    }
}
