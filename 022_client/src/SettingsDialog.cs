/*
 * Runs a modal WinForms settings dialog that shows user options, signing-certificate choices and
 * layout options, lets the user edit them, and writes back only the values that changed. Each
 * editable value is wrapped in a setting object bound to an XML attribute or node, either in the
 * user configuration or in a private copy of the loaded layout. Control event handlers push edits
 * into these wrappers. Each wrapper raises a change event that re-checks all tracked wrappers and
 * enables Save only while at least one differs from its loaded value. Global configuration flags
 * can lock individual controls or the whole layout section. Save writes every changed wrapper into
 * its node, persists the user configuration, hands the edited layout copy back to its template and
 * persists the layouts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using System.Xml;
using log4net;
using quateza.client.Classes.Utils;
using quateza.Sdk.Localization.MultiLanguage;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;
using quateza.Sdk.WinFormControls.Dialogs;

/// <summary>
/// Application settings user interface window
/// open and change application settings
/// </summary>
internal sealed class SettingsDialog : AccentForm
{
    /// <summary>
    /// Logger used for the skipped layout choices in InitLayoutChoice and for the errors caught by
    /// the save and reset handlers.
    /// </summary>
    private static readonly ILog log = LogManager.GetLogger(StringResolver.GetString(-378108878));

    /// <summary>
    /// Working copy from sealTemplate.GetXmlCopy; every layout wrapper points into this copy, so
    /// edits stay out of the template until btnSave_Click passes it to SetXml.
    /// </summary>
    private XmlDocument layoutXml;

    /// <summary>
    /// Template loaded in LoadSettingsToControls; it receives the edited layoutXml only when saving
    /// succeeds up to that step.
    /// </summary>
    private SealTemplate sealTemplate;

    /// <summary>
    /// Set to true only by btnResetUserSettings_Click and read through GetConfirmed; btnSave_Click
    /// sets DialogResult but leaves this flag as it is.
    /// </summary>
    private bool dialogOkClicked;

    /// <summary>
    /// Single selector shared by the default and fallback certificate buttons, filled once in the
    /// constructor.
    /// </summary>
    private CertificateSelectionDialog certificateSelector = null;

    /// <summary>
    /// Every setting registered through RegisterTrackedSetting; its contents decide whether Save is
    /// enabled and which settings btnSave_Click saves, in registration order.
    /// </summary>
    private List<ISetting> trackedSettings = new List<ISetting>();

    /// <summary>
    /// Wraps an attribute on the layout node; its text is compared with the fixed integer choices
    /// in InitLayoutChoice.
    /// </summary>
    private StringSetting layoutChoiceSetting = null;

    private StringSetting layoutLanguageSetting = null;

    /// <summary>
    /// User interface language from the user configuration; an empty value stands for the first,
    /// non-language entry of cbxLanguage.
    /// </summary>
    private StringSetting languageSetting = null;

    private StringSetting customText1Setting = null;

    private StringSetting customText2Setting = null;

    private StringSetting customText3Setting = null;

    /// <summary>
    /// Holds the default signing certificate thumbprint, stored trimmed and lowercased by its
    /// TextChanged handler.
    /// </summary>
    private StringSetting defaultCertSetting = null;

    /// <summary>
    /// Same rules as defaultCertSetting, for the fallback certificate thumbprint.
    /// </summary>
    private StringSetting fallbackCertSetting = null;

    /// <summary>
    /// Holds the chosen selection criterion, or an empty string when the first combo entry is
    /// picked.
    /// </summary>
    private StringSetting certSelectionCriteriaSetting = null;

    private BoolSetting layoutOption1Setting = null;

    private BoolSetting layoutOption2Setting = null;

    private BoolSetting layoutOption4Setting = null;

    private BoolSetting layoutOption3Setting = null;

    private BoolSetting layoutOption5Setting = null;

    private BoolSetting perUserCertSetting = null;

    /// <summary>
    /// Layout value that must be above zero; unparsable or non-positive text falls back to 60.
    /// </summary>
    private DoubleSetting layoutValue1Setting = null;

    /// <summary>
    /// Layout value that must be above zero; it falls back to 100.
    /// </summary>
    private DoubleSetting layoutValue2Setting = null;

    /// <summary>
    /// Layout value on a different node from value 1 and 2; it falls back to 0.5.
    /// </summary>
    private DoubleSetting layoutValue3Setting = null;

    /// <summary>
    /// Layout value that may be zero but not negative; it falls back to 0.
    /// </summary>
    private NonNegativeDoubleSetting layoutValue4Setting = null;

    /// <summary>
    /// Rebuilt by InitColorSettings; stays empty while the layout section is locked.
    /// </summary>
    private List<ColorSetting> colorSettings = null;

    /// <summary>
    /// Rebuilt by InitFontSettings; stays empty while the layout section is locked.
    /// </summary>
    private List<FontSetting> fontSettings = null;

    /// <summary>
    /// Never assigned in InitializeComponent, so Dispose only disposes it when something else has
    /// set it.
    /// </summary>
    private IContainer components = null;

    /// <summary>
    /// Constructor
    /// initialize window resources and components
    /// fill dialog controls with user settings
    /// </summary>
    public SettingsDialog(PendingRequest request) : base(request)
    {
        // Must run first: every later line reads or writes controls that this call creates.
        this.InitializeComponent();

        this.certificateSelector = new CertificateSelectionDialog(request);
        // The certificate list is read once here and reused every time either certificate button
        // opens the selector.
        this.certificateSelector.SetCertificates(CertificateManager.GetSigningCertificates());

        // Initialize localized labels
        this.lblTitle.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378131266));
        this.btnCancel.Text = Translator.Translate(StringResolver.GetString(-378131209));
        this.btnSave.Text = Translator.Translate(StringResolver.GetString(-378133771));
        this.btnResetUserSettings.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108708));
        this.chbLayoutOption5.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108697));
        this.lblLanguage.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108787));
        this.lblCertSelectionCriteria.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108772));
        this.lblPdfSignatureDefaultCert.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108759));
        this.chbLayoutOption4.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108084));
        this.chbLayoutOption2.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108069));
        this.chbLayoutOption1.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108064));
        this.chbLayoutOption3.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108152));
        this.lblLayoutValue2.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108133));
        this.lblLayoutValue1.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108121));
        this.lblColors.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108110));
        this.lblLayoutValue3.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107966));
        this.lblLayoutValue4.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107922));
        // The three custom text labels share one translated caption and differ only by the
        // untranslated suffix appended to it.
        this.lblCustomText1.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107920)) + StringResolver.GetString(-378117509);
        this.lblCustomText2.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107920)) + StringResolver.GetString(-378108004);
        this.lblCustomText3.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107920)) + StringResolver.GetString(-378108012);
        this.lblFonts.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107988));
        this.lblLayoutChoice.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378107970));
        this.lblLayoutLanguage.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108346));
        this.lblPdfSignatureFallbackCert.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108336));
        this.lblGeneralHeader.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108294));
        this.lblLayoutHeader.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108405));
        this.lblLayoutOptionsHeader.Text = Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378108394));

        // Controls are filled only after their captions are set, and InitializeForm runs last,
        // once every control holds its loaded value.
        this.LoadSettingsToControls();
        this.InitializeForm();
    }

    /// <summary>
    /// A setting that is not passed through here is neither considered for enabling Save nor
    /// written by btnSave_Click.
    /// </summary>
    private void RegisterTrackedSetting(ISetting setting)
    {
        this.trackedSettings.Add(setting);
        // Every real value change of the setting now re-evaluates the Save button through
        // OpenSettings_SettingsChanged.
        setting.AddChanged(new EventHandler(this.OpenSettings_SettingsChanged));
    }

    /// <summary>
    /// Stops at the first setting that differs from its loaded value; an empty list counts as
    /// unchanged.
    /// </summary>
    private bool AreSettingsUnchanged()
    {
        foreach (ISetting setting in this.trackedSettings)
        {
            if (!setting.IsUnchanged())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Enables Save while any tracked setting differs. For example, checking a box enables Save,
    /// and unchecking it again restores the loaded value and disables Save.
    /// </summary>
    private void OpenSettings_SettingsChanged(object sender, EventArgs e)
    {
        bool unchanged = this.AreSettingsUnchanged();
        this.btnSave.Enabled = !unchanged;
    }

    /// <summary>
    /// Builds one FontSetting per node matched by the font query, lists each under its name
    /// attribute and selects the first one; with no matching nodes or a locked section the list
    /// stays empty and the edit button off.
    /// </summary>
    private void InitFontSettings(bool enabled)
    {
        this.cbxFonts.Enabled = enabled;
        this.btnEditFont.Enabled = false;
        this.cbxFonts.Items.Clear();
        this.fontSettings = new List<FontSetting>();
        if (enabled)
        {
            foreach (XmlNode node in this.layoutXml.SelectNodes(StringResolver.GetString(-378108377)))
            {
                string name = XmlAttributeHelper.GetAttribute(node, StringResolver.GetString(-378116847));
                FontSetting fontSetting = new FontSetting(node);
                this.RegisterTrackedSetting(fontSetting);
                this.fontSettings.Add(fontSetting);
                this.cbxFonts.Items.Add(new FontListItem(name, fontSetting));
                // Only true on the first matched node, so index 0 is selected once and the edit
                // button is enabled only when at least one font exists.
                if (this.cbxFonts.SelectedItem == null)
                {
                    this.cbxFonts.SelectedIndex = 0;
                    this.btnEditFont.Enabled = enabled;
                }
            }
            // The click handler is attached only here, so the edit button has no action when the
            // layout section is locked.
            this.btnEditFont.Click += new EventHandler(this.btnEditFont_Click);
        }
    }

    /// <summary>
    /// Same pattern as InitFontSettings for the color nodes, listed as ColorListItem entries and
    /// edited through btnEditColor_Click.
    /// </summary>
    private void InitColorSettings(bool enabled)
    {
        this.cbxColors.Enabled = enabled;
        this.btnEditColor.Enabled = false;
        this.cbxColors.Items.Clear();
        this.colorSettings = new List<ColorSetting>();
        if (enabled)
        {
            foreach (XmlNode node in this.layoutXml.SelectNodes(StringResolver.GetString(-378108366)))
            {
                string name = XmlAttributeHelper.GetAttribute(node, StringResolver.GetString(-378116847));
                ColorSetting colorSetting = new ColorSetting(node);
                this.RegisterTrackedSetting(colorSetting);
                this.colorSettings.Add(colorSetting);
                this.cbxColors.Items.Add(new ColorListItem(name, colorSetting));
                if (this.cbxColors.SelectedItem == null)
                {
                    this.cbxColors.SelectedIndex = 0;
                    this.btnEditColor.Enabled = enabled;
                }
            }
            this.btnEditColor.Click += new EventHandler(this.btnEditColor_Click);
        }
    }

    /// <summary>
    /// Fills the layout choice combo from a fixed list of seven strings, each parsed as an integer;
    /// the entry whose text matches the loaded attribute is selected, and if none matches nothing
    /// is selected.
    /// </summary>
    private void InitLayoutChoice(bool enabled)
    {
        // The setting is created before the combo is filled, so selecting the loaded entry below
        // happens while no change handler is attached and leaves it unchanged.
        this.layoutChoiceSetting = new StringSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378108193)).Attributes[StringResolver.GetString(-378116322)]);
        this.RegisterTrackedSetting(this.layoutChoiceSetting);
        this.cbxLayoutChoice.Items.Clear();
        string[] choices = new string[]
        {
            StringResolver.GetString(-378108186),
            StringResolver.GetString(-378108161),
            StringResolver.GetString(-378116147),
            StringResolver.GetString(-378108176),
            StringResolver.GetString(-378116336),
            StringResolver.GetString(-378108278),
            StringResolver.GetString(-378108260)
        };
        foreach (string choice in choices)
        {
            try
            {
                // A string that does not parse as an integer throws here and is logged and skipped
                // by the catch below.
                int value = int.Parse(choice.Trim());
                this.cbxLayoutChoice.Items.Add(new ListItem<int>(value.ToString() + StringResolver.GetString(-378108266), value));
                // Compares the raw choice text, not the parsed number, trimmed and lowercased: a
                // loaded " 5 " matches choice "5", but a loaded "05" matches nothing.
                if (choice.Trim().ToLower() == this.layoutChoiceSetting.GetLoadedValue().Trim().ToLower())
                {
                    this.cbxLayoutChoice.SelectedIndex = this.cbxLayoutChoice.Items.Count - 1;
                }
            }
            catch
            {
                log.Warn(StringResolver.GetString(-378108247) + choice);
            }
        }
        this.cbxLayoutChoice.Enabled = enabled;
        // Attached after the initial selection so that filling the combo never calls SetValue.
        this.cbxLayoutChoice.SelectedIndexChanged += new EventHandler(this.cbxLayoutChoice_SelectedIndexChanged);
    }

    /// <summary>
    /// Fills the layout language combo with a translated first entry meaning no language, then one
    /// ListItem per available language showing its name and ISO code, and selects the entry whose
    /// ISO code matches the loaded value ignoring case and surrounding spaces.
    /// </summary>
    private void InitLayoutLanguage(bool enabled)
    {
        this.layoutLanguageSetting = new StringSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378108193)).Attributes[StringResolver.GetString(-378116099)]);
        this.RegisterTrackedSetting(this.layoutLanguageSetting);
        this.cbxLayoutLanguage.Items.Clear();
        this.cbxLayoutLanguage.Items.Add(Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109610)));
        // Index 0 stays selected when no language matches the loaded value, including when it is
        // empty.
        this.cbxLayoutLanguage.SelectedIndex = 0;
        foreach (LanguageDescriptor languageDescriptor in Translator.GetAvailableLanguages())
        {
            string name = languageDescriptor.Name;
            this.cbxLayoutLanguage.Items.Add(new ListItem<string>(name + StringResolver.GetString(-378112835) + languageDescriptor.Iso + StringResolver.GetString(-378112842), languageDescriptor.Iso));
            if (languageDescriptor.Iso.Trim().ToLower() == this.layoutLanguageSetting.GetLoadedValue().Trim().ToLower())
            {
                this.cbxLayoutLanguage.SelectedIndex = this.cbxLayoutLanguage.Items.Count - 1;
            }
        }
        // Attached after filling so the initial selection does not count as a change.
        this.cbxLayoutLanguage.SelectedIndexChanged += new EventHandler(this.cbxLayoutLanguage_SelectedIndexChanged);
        this.cbxLayoutLanguage.Enabled = enabled;
    }

    /// <summary>
    /// Same pattern as InitLayoutLanguage for the user interface language stored in the user
    /// configuration.
    /// </summary>
    private void InitLanguage()
    {
        // set up language combo box
        this.languageSetting = new StringSetting(AppConfiguration.UserConfig.GetSettings().GetLanguage());
        this.RegisterTrackedSetting(this.languageSetting);
        this.cbxLanguage.Items.Clear();
        this.cbxLanguage.Items.Add(Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109576)));
        this.cbxLanguage.SelectedIndex = 0;
        foreach (LanguageDescriptor languageDescriptor in Translator.GetAvailableLanguages())
        {
            string name = languageDescriptor.Name;
            this.cbxLanguage.Items.Add(new ListItem<string>(name + StringResolver.GetString(-378112835) + languageDescriptor.Iso + StringResolver.GetString(-378112842), languageDescriptor.Iso));
            if (languageDescriptor.Iso.Trim().ToLower() == this.languageSetting.GetLoadedValue().Trim().ToLower())
            {
                this.cbxLanguage.SelectedIndex = this.cbxLanguage.Items.Count - 1;
            }
        }
        this.cbxLanguage.SelectedIndexChanged += new EventHandler(this.cbxLanguage_SelectedIndexChanged);
        // The combo still shows the stored language, but global policy can lock it against user
        // changes.
        this.cbxLanguage.Enabled = !AppConfiguration.GlobalConfig.GetSettings().GetUserOptions().GetLanguage().Attribute_DisableUserConfig;
    }

    /// <summary>
    /// Shows the stored fallback thumbprint; when global policy disables user configuration, both
    /// buttons are off, the box shows the preset from the global configuration and no TextChanged
    /// handler is attached, so the setting can never change.
    /// </summary>
    private void InitFallbackCert()
    {
        //
        // Pdf signature fall back cert
        //
        this.fallbackCertSetting = new StringSetting(AppConfiguration.UserConfig.GetSettings().GetFallbackCert());
        this.RegisterTrackedSetting(this.fallbackCertSetting);
        // Set before any handler is attached so loading the text does not mark the setting as
        // changed.
        this.txtPdfSignatureFallbackCert.Text = this.fallbackCertSetting.GetLoadedValue();
        this.btnClearFallbackCert.Enabled = !AppConfiguration.GlobalConfig.GetSettings().GetFallbackCertPolicy().Attribute_DisableUserConfig;
        // The select button follows the clear button, so both are enabled or disabled together.
        this.btnSelectFallbackCert.Enabled = this.btnClearFallbackCert.Enabled;
        if (!this.btnClearFallbackCert.Enabled)
        {
            this.txtPdfSignatureFallbackCert.Text = AppConfiguration.GlobalConfig.GetPresetFallbackCert();
            this.txtPdfSignatureFallbackCert.Enabled = false;
        }
        else
        {
            this.txtPdfSignatureFallbackCert.TextChanged += new EventHandler(this.txtPdfSignatureFallbackCert_TextChanged);
        }
    }

    /// <summary>
    /// Same pattern as InitFallbackCert for the default signing certificate and its own policy flag
    /// and preset.
    /// </summary>
    private void InitDefaultCert()
    {
        //
        // Pdf signature default cert
        //
        this.defaultCertSetting = new StringSetting(AppConfiguration.UserConfig.GetSettings().GetDefaultCert());
        this.RegisterTrackedSetting(this.defaultCertSetting);
        this.txtPdfSignatureDefaultCert.Text = this.defaultCertSetting.GetLoadedValue();
        this.btnClearDefaultCert.Enabled = !AppConfiguration.GlobalConfig.GetSettings().GetDefaultCert().Attribute_DisableUserConfig;
        this.btnSelectDefaultCert.Enabled = this.btnClearDefaultCert.Enabled;
        if (!this.btnClearDefaultCert.Enabled)
        {
            this.txtPdfSignatureDefaultCert.Text = AppConfiguration.GlobalConfig.GetPresetDefaultCert();
            this.txtPdfSignatureDefaultCert.Enabled = false;
        }
        else
        {
            this.txtPdfSignatureDefaultCert.TextChanged += new EventHandler(this.txtPdfSignatureDefaultCert_TextChanged);
        }
    }

    /// <summary>
    /// Binds the per-user certificate checkbox and then fills the criteria combo from the allowed
    /// values listed in the global configuration, each lockable by its own policy flag.
    /// </summary>
    private void InitCertSelection()
    {
        this.perUserCertSetting = new BoolSetting(AppConfiguration.UserConfig.GetSettings().GetPerUserCert());
        this.RegisterTrackedSetting(this.perUserCertSetting);
        // The checkbox is set before its handler is attached, so loading does not mark the setting
        // as changed.
        this.chbPdfSignaturePerUserCert.Checked = this.perUserCertSetting.GetValue();
        this.chbPdfSignaturePerUserCert.Enabled = !AppConfiguration.GlobalConfig.GetSettings().GetUserOptions().GetPerUserCert().Attribute_DisableUserConfig;
        this.chbPdfSignaturePerUserCert.CheckStateChanged += new EventHandler(this.chbPdfSignaturePerUserCert_CheckStateChanged);

        //
        // Pdf signature selection criteria
        //
        this.certSelectionCriteriaSetting = new StringSetting(AppConfiguration.UserConfig.GetSettings().GetCertSelection());
        this.RegisterTrackedSetting(this.certSelectionCriteriaSetting);
        this.cbxCertSelectionCriteria.Items.Clear();
        // The translated first entry stands for no criterion and maps to an empty string in the
        // handler below.
        this.cbxCertSelectionCriteria.Items.Add(Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109689)));
        this.cbxCertSelectionCriteria.SelectedIndex = 0;
        string criteriaList = AppConfiguration.GlobalConfig.GetSettings().GetUserOptions().GetCertSelection().Attribute_Values;
        // Without an allowed-values list the combo holds only the first entry.
        if (criteriaList != null)
        {
            // Splits on the resolved separator and drops empty pieces, so doubled separators add
            // no blank entries.
            foreach (string criteria in criteriaList.Split(new string[] { StringResolver.GetString(-378114742) }, StringSplitOptions.RemoveEmptyEntries))
            {
                this.cbxCertSelectionCriteria.Items.Add(criteria);
                // Unlike the language combos this match ignores only surrounding spaces, not case.
                if (criteria.Trim() == this.certSelectionCriteriaSetting.GetLoadedValue().Trim())
                {
                    this.cbxCertSelectionCriteria.SelectedIndex = this.cbxCertSelectionCriteria.Items.Count - 1;
                }
            }
        }
        // Items after index 0 are plain strings, so ToString yields the criterion text that is
        // stored.
        this.cbxCertSelectionCriteria.SelectedIndexChanged += delegate (object s, EventArgs ea)
        {
            if (this.cbxCertSelectionCriteria.SelectedIndex == 0)
            {
                this.certSelectionCriteriaSetting.SetValue(string.Empty);
            }
            else
            {
                this.certSelectionCriteriaSetting.SetValue(this.cbxCertSelectionCriteria.SelectedItem.ToString());
            }
        };
        this.cbxCertSelectionCriteria.Enabled = !AppConfiguration.GlobalConfig.GetSettings().GetUserOptions().GetCertSelection().Attribute_DisableUserConfig;
    }

    /// <summary>
    /// Enables or disables all layout option controls together, then wraps the layout attributes
    /// and, only when enabled, fills the controls and attaches their change handlers.
    /// </summary>
    private void InitLayoutSettings(bool enabled)
    {
        this.chbLayoutOption4.Enabled = enabled;
        this.chbLayoutOption2.Enabled = enabled;
        this.chbLayoutOption1.Enabled = enabled;
        this.chbLayoutOption3.Enabled = enabled;
        this.txtLayoutValue2.Enabled = enabled;
        this.txtLayoutValue1.Enabled = enabled;
        this.txtLayoutValue3.Enabled = enabled;
        this.txtLayoutValue4.Enabled = enabled;
        this.chbLayoutOption5.Enabled = enabled;
        this.txtCustomText1.Enabled = enabled;
        this.txtCustomText2.Enabled = enabled;
        this.txtCustomText3.Enabled = enabled;

        // All layout wrappers are created and registered even when the section is locked; no
        // handler then calls SetValue, so they stay unchanged and Save writes nothing for them.
        this.layoutOption4Setting = new BoolSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378123176)]);
        this.RegisterTrackedSetting(this.layoutOption4Setting);
        this.layoutOption2Setting = new BoolSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378122827)]);
        this.RegisterTrackedSetting(this.layoutOption2Setting);
        this.layoutOption1Setting = new BoolSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378111003)]);
        this.RegisterTrackedSetting(this.layoutOption1Setting);
        this.customText1Setting = new StringSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378123153)]);
        this.customText2Setting = new StringSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378123167)]);
        this.customText3Setting = new StringSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378123141)]);
        this.RegisterTrackedSetting(this.customText1Setting);
        this.RegisterTrackedSetting(this.customText2Setting);
        this.RegisterTrackedSetting(this.customText3Setting);
        this.layoutOption3Setting = new BoolSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378110987)]);
        this.RegisterTrackedSetting(this.layoutOption3Setting);
        this.layoutOption5Setting = new BoolSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109660)).Attributes[StringResolver.GetString(-378111745)]);
        this.RegisterTrackedSetting(this.layoutOption5Setting);
        // Unparsable text or a value not above zero reads as the fallback passed here, 100.
        this.layoutValue2Setting = new DoubleSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378108193)).Attributes[StringResolver.GetString(-378116153)], 100d);
        this.RegisterTrackedSetting(this.layoutValue2Setting);
        this.layoutValue1Setting = new DoubleSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378108193)).Attributes[StringResolver.GetString(-378116310)], 60d);
        this.RegisterTrackedSetting(this.layoutValue1Setting);
        // Reads from another layout node than value 1 and 2, with fallback 0.5.
        this.layoutValue3Setting = new DoubleSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109646)).Attributes[StringResolver.GetString(-378116889)], 0.5);
        this.RegisterTrackedSetting(this.layoutValue3Setting);
        // A negative or unparsable value reads as 0 here.
        this.layoutValue4Setting = new NonNegativeDoubleSetting(this.layoutXml.SelectSingleNode(StringResolver.GetString(-378109460)).Attributes[StringResolver.GetString(-378116889)], 0d);
        this.RegisterTrackedSetting(this.layoutValue4Setting);

        // Each control is given its loaded value before its handler is attached, so filling the
        // form marks nothing as changed.
        if (enabled)
        {
            this.txtCustomText1.Text = this.customText1Setting.GetLoadedValue();
            this.txtCustomText1.TextChanged += new EventHandler(this.txtCustomText1_TextChanged);
            this.txtCustomText2.Text = this.customText2Setting.GetLoadedValue();
            this.txtCustomText2.TextChanged += new EventHandler(this.txtCustomText2_TextChanged);
            this.txtCustomText3.Text = this.customText3Setting.GetLoadedValue();
            this.txtCustomText3.TextChanged += new EventHandler(this.txtCustomText3_TextChanged);
            this.chbLayoutOption4.Checked = this.layoutOption4Setting.GetLoadedValue();
            this.chbLayoutOption4.CheckedChanged += new EventHandler(this.chbLayoutOption4_CheckedChanged);
            this.chbLayoutOption2.Checked = this.layoutOption2Setting.GetLoadedValue();
            this.chbLayoutOption2.CheckedChanged += delegate (object s, EventArgs ea)
            {
                this.layoutOption2Setting.SetValue(this.chbLayoutOption2.Checked);
            };
            this.chbLayoutOption1.Checked = this.layoutOption1Setting.GetLoadedValue();
            this.chbLayoutOption1.CheckedChanged += new EventHandler(this.chbLayoutOption1_CheckedChanged);
            this.chbLayoutOption3.Checked = this.layoutOption3Setting.GetLoadedValue();
            this.chbLayoutOption3.CheckedChanged += new EventHandler(this.chbLayoutOption3_CheckedChanged);
            this.chbLayoutOption5.Checked = this.layoutOption5Setting.GetLoadedValue();
            this.chbLayoutOption5.CheckedChanged += delegate (object s, EventArgs ea)
            {
                this.layoutOption5Setting.SetValue(this.chbLayoutOption5.Checked);
            };
            // Only value 1 and value 2 get this check; it refuses to let focus leave while their
            // text is not a number above zero.
            this.txtLayoutValue1.Validating += new CancelEventHandler(this.ctrlx_Validating);
            this.txtLayoutValue2.Validating += new CancelEventHandler(this.ctrlx_Validating);
            // GetValue and GetLoadedValue are equal at this point, since no setting has been
            // changed yet.
            this.txtLayoutValue1.Text = this.layoutValue1Setting.GetValue().ToString();
            this.txtLayoutValue1.TextChanged += delegate (object s, EventArgs ea)
            {
                // Unparsable or non-positive text resets the setting to its fallback of 60 rather
                // than keeping the typed value.
                this.layoutValue1Setting.SetFromText(this.txtLayoutValue1.Text);
            };
            this.txtLayoutValue2.Text = this.layoutValue2Setting.GetValue().ToString();
            this.txtLayoutValue2.TextChanged += new EventHandler(this.txtLayoutValue2_TextChanged);
            this.txtLayoutValue3.Text = this.layoutValue3Setting.GetLoadedValue().ToString();
            this.txtLayoutValue3.TextChanged += new EventHandler(this.txtLayoutValue3_TextChanged);
            this.txtLayoutValue4.Text = this.layoutValue4Setting.GetLoadedValue().ToString();
            this.txtLayoutValue4.TextChanged += delegate (object s, EventArgs ea)
            {
                this.layoutValue4Setting.SetFromText(this.txtLayoutValue4.Text);
            };
        }
        // Runs after the block above and re-enables the five checkboxes, which the enabled flag
        // already turned on.
        if (enabled)
        {
            this.EnableLayoutOptions();
        }
    }

    /// <summary>
    /// Uses the positive-only rule, so text such as "0" or "abc" stores the fallback 0.5.
    /// </summary>
    private void txtLayoutValue3_TextChanged(object sender, EventArgs e)
    {
        this.layoutValue3Setting.SetFromText(this.txtLayoutValue3.Text);
    }

    /// <summary>
    /// Opens a font dialog on the selected font; when confirmed, the new font goes into the
    /// FontSetting, which raises its change event only if the font differs.
    /// </summary>
    private void btnEditFont_Click(object sender, EventArgs e)
    {
        if (this.cbxFonts.SelectedItem != null && this.cbxFonts.SelectedItem is FontListItem)
        {
            FontListItem item = this.cbxFonts.SelectedItem as FontListItem;
            using (FontDialog fontDialog = new FontDialog())
            {
                fontDialog.ShowEffects = false;
                fontDialog.ShowHelp = false;
                fontDialog.ShowApply = false;
                fontDialog.ShowColor = false;
                fontDialog.FontMustExist = true;
                fontDialog.AllowScriptChange = false;
                // The dialog starts from the current, possibly already edited, font rather than
                // the saved one.
                fontDialog.Font = item.GetItemValue().GetFont();
                if (fontDialog.ShowDialog(this) == DialogResult.OK)
                {
                    item.GetItemValue().SetFont(fontDialog.Font);
                    // Removing and re-adding the item makes the combo show its new ToString text,
                    // which includes the font; the item moves to the end of the list.
                    this.cbxFonts.Items.Remove(item);
                    this.cbxFonts.Items.Add(item);
                    this.cbxFonts.SelectedItem = item;
                }
            }
        }
    }

    /// <summary>
    /// Opens the color picker on the selected color and stores the picked color when ApplyToWindow
    /// reports acceptance, then refreshes the combo entry the same way as btnEditFont_Click.
    /// </summary>
    private void btnEditColor_Click(object sender, EventArgs e)
    {
        if (this.cbxColors.SelectedItem != null && this.cbxColors.SelectedItem is ColorListItem)
        {
            ColorListItem item = this.cbxColors.SelectedItem as ColorListItem;
            using (ColorPickerHook colorPicker = new ColorPickerHook(this.Handle))
            {
                colorPicker.SetDefaultColor(item.GetItemValue().GetColor());
                // Passes the alpha channel of the current color to SetHueIndex.
                colorPicker.SetHueIndex(item.GetItemValue().GetColor().A);
                if (colorPicker.ApplyToWindow())
                {
                    item.GetItemValue().SetColor(colorPicker.GetSelectedColor());
                    this.cbxColors.Items.Remove(item);
                    this.cbxColors.Items.Add(item);
                    this.cbxColors.SelectedItem = item;
                }
            }
        }
    }

    /// <summary>
    /// Numeric value validator
    /// check if the value is a number greater than 0
    /// </summary>
    /// <param name="sender">numeric text box</param>
    /// <param name="e"></param>
    private void ctrlx_Validating(object sender, CancelEventArgs e)
    {
        // Both a parse failure and a value not above zero end in the catch: "0" or "x" cancels and
        // shows the message, while "1.5" passes.
        TextBox textBox = sender as TextBox;
        try
        {
            double value = Conversions.StringToDouble(textBox.Text);
            if (value <= 0d)
            {
                // Thrown only to reach the shared catch path for non-positive values.
                throw new Exception();
            }
            e.Cancel = false;
        }
        catch
        {
            e.Cancel = true;
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109446)),
                Translator.Translate(StringResolver.GetString(-378087181)),
                MessageBoxButtons.OK,
                MessageBoxIcon.Asterisk);
        }
    }

    /// <summary>
    /// Same positive-only handling as value 1, with fallback 100.
    /// </summary>
    private void txtLayoutValue2_TextChanged(object sender, EventArgs e)
    {
        this.layoutValue2Setting.SetFromText(this.txtLayoutValue2.Text);
    }

    /// <summary>
    /// Resets the tracking list and the Save button, loads the user configuration settings first,
    /// then loads the layout, copies its XML and initializes every layout part under one global
    /// enable flag.
    /// </summary>
    private void LoadSettingsToControls()
    {
        this.btnSave.Enabled = false;
        // Clearing first means each Init method's RegisterTrackedSetting call builds the tracked
        // list from scratch.
        this.trackedSettings.Clear();
        this.InitLanguage();
        this.InitDefaultCert();
        this.InitFallbackCert();
        this.InitCertSelection();
        this.sealTemplate = AppConfiguration.LoadLayout();
        // The layout Init methods below select nodes from layoutXml, so this copy must exist
        // before they run.
        this.layoutXml = this.sealTemplate.GetXmlCopy();
        // One global flag locks or unlocks the whole layout section: choice, language, options,
        // colors and fonts.
        bool enabled = !AppConfiguration.GlobalConfig.GetSettings().GetDisableLayoutSettings().Value_AsBool;
        this.InitLayoutChoice(enabled);
        this.InitLayoutLanguage(enabled);
        this.InitLayoutSettings(enabled);
        this.InitColorSettings(enabled);
        this.InitFontSettings(enabled);
        // The certificate boxes are read-only, which WinForms normally draws with a gray
        // background; editable ones are given the window color.
        if (this.txtPdfSignatureDefaultCert.Enabled)
        {
            this.txtPdfSignatureDefaultCert.BackColor = SystemColors.Window;
        }
        if (this.txtPdfSignatureFallbackCert.Enabled)
        {
            this.txtPdfSignatureFallbackCert.BackColor = SystemColors.Window;
        }
    }

    /// <summary>
    /// Compares the language setting with its loaded value; Save never updates the loaded value, so
    /// this still reports a change after btnSave_Click.
    /// </summary>
    public bool IsLocaleChanged()
    {
        return !this.languageSetting.IsUnchanged();
    }

    /// <summary>
    /// Returns true only after the reset handler has run.
    /// </summary>
    public bool GetConfirmed()
    {
        return this.dialogOkClicked;
    }

    private void SetDialogOkClicked(bool clicked)
    {
        this.dialogOkClicked = clicked;
    }

    /// <summary>
    /// Save settings action
    /// Apply changed settings to the app configuration
    /// and save all settings to disk
    /// </summary>
    /// <param name="sender">sender of the event</param>
    /// <param name="e">event information</param>
    private void btnSave_Click(object sender, EventArgs e)
    {
        // Each changed setting first writes into its own XML node, then the user configuration is
        // saved, then the edited layout copy goes back to the template before the layouts are
        // saved; any exception is logged, shown, and the dialog stays open.
        try
        {
            // Settings that equal their loaded value write nothing.
            foreach (ISetting setting in this.trackedSettings)
            {
                setting.Save();
            }

            AppConfiguration.SaveUserConfig();
            // Must follow the loop above, since the layout wrappers write their values into
            // layoutXml.
            this.sealTemplate.SetXml(this.layoutXml);
            AppConfiguration.SaveUserLayouts();

            // Setting DialogResult and hiding the form ends the modal display with OK.
            this.DialogResult = DialogResult.OK;
            this.Visible = false;
        }
        catch (Exception ex)
        {
            log.Error(StringResolver.GetString(-378109566), ex);
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109507)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Shows the shared selector; on OK with a certificate chosen, its thumbprint goes into the
    /// text box, whose TextChanged handler lowercases and stores it.
    /// </summary>
    private void btnFallbackCert_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = this.certificateSelector.ShowWithOverlay(this);

        if (dialogResult == DialogResult.OK)
        {
            X509Certificate2 selectedCert = this.certificateSelector.GetSelectedCertificate();
            if (selectedCert != null)
            {
                this.txtPdfSignatureFallbackCert.Text = selectedCert.Thumbprint;
            }
        }
    }

    /// <summary>
    /// Same flow as btnFallbackCert_Click for the default certificate box.
    /// </summary>
    private void btnDefaultCert_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult = this.certificateSelector.ShowWithOverlay(this);

        if (dialogResult == DialogResult.OK)
        {
            X509Certificate2 selectedCert = this.certificateSelector.GetSelectedCertificate();
            if (selectedCert != null)
            {
                this.txtPdfSignatureDefaultCert.Text = selectedCert.Thumbprint;
            }
        }
    }

    /// <summary>
    /// Emptying the box goes through TextChanged, so the default certificate setting becomes an
    /// empty string.
    /// </summary>
    private void btnClearDefaultCert_Click(object sender, EventArgs e)
    {
        this.txtPdfSignatureDefaultCert.Text = string.Empty;
    }

    /// <summary>
    /// Custom texts are stored exactly as typed, without trimming.
    /// </summary>
    private void txtCustomText3_TextChanged(object sender, EventArgs e)
    {
        this.customText3Setting.SetValue(this.txtCustomText3.Text);
    }

    private void txtCustomText2_TextChanged(object sender, EventArgs e)
    {
        this.customText2Setting.SetValue(this.txtCustomText2.Text);
    }

    private void txtCustomText1_TextChanged(object sender, EventArgs e)
    {
        this.customText1Setting.SetValue(this.txtCustomText1.Text);
    }

    private void chbLayoutOption3_CheckedChanged(object sender, EventArgs e)
    {
        this.layoutOption3Setting.SetValue(this.chbLayoutOption3.Checked);
    }

    private void chbLayoutOption1_CheckedChanged(object sender, EventArgs e)
    {
        this.layoutOption1Setting.SetValue(this.chbLayoutOption1.Checked);
    }

    private void chbLayoutOption4_CheckedChanged(object sender, EventArgs e)
    {
        this.layoutOption4Setting.SetValue(this.chbLayoutOption4.Checked);
    }

    /// <summary>
    /// Stores the checkbox state on every check-state change.
    /// </summary>
    private void chbPdfSignaturePerUserCert_CheckStateChanged(object sender, EventArgs e)
    {
        this.perUserCertSetting.SetValue(this.chbPdfSignaturePerUserCert.Checked);
    }

    /// <summary>
    /// Turns on the five layout option checkboxes.
    /// </summary>
    private void EnableLayoutOptions()
    {
        this.chbLayoutOption4.Enabled = true;
        this.chbLayoutOption2.Enabled = true;
        this.chbLayoutOption1.Enabled = true;
        this.chbLayoutOption3.Enabled = true;
        this.chbLayoutOption5.Enabled = true;
    }

    /// <summary>
    /// Stores the chosen integer as text, so choosing 5 stores "5" regardless of how the loaded
    /// attribute was written.
    /// </summary>
    private void cbxLayoutChoice_SelectedIndexChanged(object sender, EventArgs e)
    {
        object selectedItem = this.cbxLayoutChoice.SelectedItem;
        if (selectedItem != null && selectedItem is ListItem<int>)
        {
            this.layoutChoiceSetting.SetValue(((ListItem<int>)selectedItem).GetItemValue().ToString());
        }
    }

    /// <summary>
    /// The first entry is a plain string and maps to an empty value; other entries store their ISO
    /// code trimmed and lowercased, so "DE " becomes "de".
    /// </summary>
    private void cbxLayoutLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        object selectedItem = this.cbxLayoutLanguage.SelectedItem;
        if (selectedItem is string)
        {
            this.layoutLanguageSetting.SetValue(string.Empty);
        }
        else
        {
            this.layoutLanguageSetting.SetValue(((ListItem<string>)selectedItem).GetItemValue().Trim().ToLower());
        }
    }

    /// <summary>
    /// Same mapping as cbxLayoutLanguage_SelectedIndexChanged for the user interface language.
    /// </summary>
    private void cbxLanguage_SelectedIndexChanged(object sender, EventArgs e)
    {
        object selectedItem = this.cbxLanguage.SelectedItem;
        if (selectedItem is string)
        {
            this.languageSetting.SetValue(string.Empty);
        }
        else
        {
            this.languageSetting.SetValue(((ListItem<string>)selectedItem).GetItemValue().Trim().ToLower());
        }
    }

    /// <summary>
    /// Normalizes the thumbprint before storing, so "AB12 " is stored as "ab12".
    /// </summary>
    private void txtPdfSignatureDefaultCert_TextChanged(object sender, EventArgs e)
    {
        this.defaultCertSetting.SetValue(this.txtPdfSignatureDefaultCert.Text.Trim().ToLower());
    }

    private void txtPdfSignatureFallbackCert_TextChanged(object sender, EventArgs e)
    {
        this.fallbackCertSetting.SetValue(this.txtPdfSignatureFallbackCert.Text.Trim().ToLower());
    }

    /// <summary>
    /// After a Yes answer, writes default layouts and a default user configuration straight to
    /// their files, sets the confirmation flag and closes with OK; tracked settings are neither
    /// saved nor changed.
    /// </summary>
    private void btnResetUserSettings_Click(object sender, EventArgs e)
    {
        try
        {
            if (MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109875)),
                Translator.Translate(StringResolver.GetString(-378087181)),
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question) == DialogResult.Yes)
            {
                AppConfiguration.CreateDefaultLayouts().Save(ClientConstants.FileUserLayouts);
                AppConfiguration.CreateDefaultUserConfig().Save(ClientConstants.FileUserConfig);
                this.SetDialogOkClicked(true);
                this.DialogResult = DialogResult.OK;
                this.Visible = false;
            }
        }
        catch (Exception ex)
        {
            log.Error(StringResolver.GetString(-378109566), ex);
            MessageBoxes.Show(this,
                Translator.Translate(StringResolver.GetString(-378108878), StringResolver.GetString(-378109507)),
                Translator.Translate(StringResolver.GetString(-378134101)),
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Disposes the components container only when disposing from code, then lets the base form
    /// release its own resources.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Creates the controls, sets layout, theme colors, names and tab order, and wires the Save,
    /// Reset, certificate select and clear buttons; the font and color edit buttons get their click
    /// handlers later in InitFontSettings and InitColorSettings.
    /// </summary>
    private void InitializeComponent()
    {
        this.chbPdfSignaturePerUserCert = new FlatCheckBox();
        this.lblLayoutValue1 = new HoverImageLabel();
        this.lblLayoutValue2 = new HoverImageLabel();
        this.txtLayoutValue2 = new NumericTextBox();
        this.txtLayoutValue1 = new NumericTextBox();
        this.lblLanguage = new HoverImageLabel();
        this.cbxLanguage = new ComboBox2();
        this.lblPdfSignatureDefaultCert = new HoverImageLabel();
        this.txtPdfSignatureDefaultCert = new BorderedTextBox();
        this.cbxCertSelectionCriteria = new ComboBox2();
        this.lblCertSelectionCriteria = new HoverImageLabel();
        this.chbLayoutOption1 = new FlatCheckBox();
        this.chbLayoutOption3 = new FlatCheckBox();
        this.chbLayoutOption2 = new FlatCheckBox();
        this.chbLayoutOption4 = new FlatCheckBox();
        this.lblColors = new HoverImageLabel();
        this.lblLayoutValue3 = new HoverImageLabel();
        this.txtLayoutValue3 = new NumericTextBox();
        this.chbLayoutOption5 = new FlatCheckBox();
        this.txtCustomText1 = new BorderedTextBox();
        this.lblCustomText1 = new HoverImageLabel();
        this.txtCustomText2 = new BorderedTextBox();
        this.lblCustomText2 = new HoverImageLabel();
        this.txtCustomText3 = new BorderedTextBox();
        this.lblCustomText3 = new HoverImageLabel();
        this.cbxLayoutChoice = new ComboBox2();
        this.lblLayoutChoice = new HoverImageLabel();
        this.cbxLayoutLanguage = new ComboBox2();
        this.lblLayoutLanguage = new HoverImageLabel();
        this.lblFonts = new HoverImageLabel();
        this.cbxFonts = new ComboBox2();
        this.txtPdfSignatureFallbackCert = new BorderedTextBox();
        this.lblPdfSignatureFallbackCert = new HoverImageLabel();
        this.lblLayoutValue4 = new HoverImageLabel();
        this.txtLayoutValue4 = new NumericTextBox();
        this.cbxColors = new ComboBox2();
        this.lblTitle = new HoverImageLabel();
        this.pnlButtons = new StyledFlowPanel();
        this.btnSave = new ThemedButton.PrimaryStyle();
        this.btnCancel = new ThemedButton.MutedStyle();
        this.btnResetUserSettings = new ThemedButton.MutedStyle();
        this.lblGeneralHeader = new HoverImageLabel();
        this.lblLayoutHeader = new HoverImageLabel();
        this.lblLayoutOptionsHeader = new HoverImageLabel();
        this.btnEditFont = new ThemedButton.MutedStyle();
        this.btnClearFallbackCert = new ThemedButton.MutedStyle();
        this.btnEditColor = new ThemedButton.MutedStyle();
        this.btnSelectFallbackCert = new ThemedButton.MutedStyle();
        this.btnSelectDefaultCert = new ThemedButton.MutedStyle();
        this.btnClearDefaultCert = new ThemedButton.MutedStyle();
        this.pnlButtons.SuspendLayout();
        this.SuspendLayout();
        this.chbPdfSignaturePerUserCert.AutoSize = true;
        this.chbPdfSignaturePerUserCert.BackColor = SkinDocument.White;
        this.chbPdfSignaturePerUserCert.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbPdfSignaturePerUserCert.ForeColor = SkinDocument.Ink;
        this.chbPdfSignaturePerUserCert.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbPdfSignaturePerUserCert.Location = new Point(34, 180);
        this.chbPdfSignaturePerUserCert.Name = StringResolver.GetString(-378109871);
        this.chbPdfSignaturePerUserCert.Size = new Size(48, 17);
        this.chbPdfSignaturePerUserCert.TabIndex = 112;
        this.chbPdfSignaturePerUserCert.Text = StringResolver.GetString(-378109850);
        this.chbPdfSignaturePerUserCert.UseVisualStyleBackColor = false;
        this.lblLayoutValue1.AutoSize = true;
        this.lblLayoutValue1.BackColor = SkinDocument.White;
        this.lblLayoutValue1.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutValue1.ForeColor = SkinDocument.Ink;
        this.lblLayoutValue1.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutValue1.Location = new Point(31, 353);
        this.lblLayoutValue1.Name = StringResolver.GetString(-378109832);
        this.lblLayoutValue1.Size = new Size(69, 13);
        this.lblLayoutValue1.TabIndex = 23;
        this.lblLayoutValue1.Text = StringResolver.GetString(-378109942);
        this.lblLayoutValue2.AutoSize = true;
        this.lblLayoutValue2.BackColor = SkinDocument.White;
        this.lblLayoutValue2.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutValue2.ForeColor = SkinDocument.Ink;
        this.lblLayoutValue2.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutValue2.Location = new Point(202, 353);
        this.lblLayoutValue2.Name = StringResolver.GetString(-378109930);
        this.lblLayoutValue2.Size = new Size(73, 13);
        this.lblLayoutValue2.TabIndex = 25;
        this.lblLayoutValue2.Text = StringResolver.GetString(-378109919);
        this.txtLayoutValue2.SetAllowDecimal(true);
        this.txtLayoutValue2.BackColor = SkinDocument.White;
        this.txtLayoutValue2.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtLayoutValue2.ForeColor = SkinDocument.Ink;
        this.txtLayoutValue2.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtLayoutValue2.Location = new Point(205, 369);
        this.txtLayoutValue2.SetMaximum(999d);
        this.txtLayoutValue2.Name = StringResolver.GetString(-378109746);
        this.txtLayoutValue2.Size = new Size(150, 20);
        this.txtLayoutValue2.TabIndex = 26;
        this.txtLayoutValue1.SetAllowDecimal(true);
        this.txtLayoutValue1.BackColor = SkinDocument.White;
        this.txtLayoutValue1.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtLayoutValue1.ForeColor = SkinDocument.Ink;
        this.txtLayoutValue1.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtLayoutValue1.Location = new Point(34, 369);
        this.txtLayoutValue1.SetMaximum(999d);
        this.txtLayoutValue1.Name = StringResolver.GetString(-378109735);
        this.txtLayoutValue1.Size = new Size(150, 20);
        this.txtLayoutValue1.TabIndex = 24;
        this.lblLanguage.AutoSize = true;
        this.lblLanguage.BackColor = SkinDocument.White;
        this.lblLanguage.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLanguage.ForeColor = SkinDocument.Ink;
        this.lblLanguage.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLanguage.Location = new Point(31, 80);
        this.lblLanguage.Name = StringResolver.GetString(-378109717);
        this.lblLanguage.Size = new Size(55, 13);
        this.lblLanguage.TabIndex = 1;
        this.lblLanguage.Text = StringResolver.GetString(-378124436);
        this.cbxLanguage.BackColor = SkinDocument.White;
        this.cbxLanguage.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxLanguage.ForeColor = SkinDocument.Ink;
        this.cbxLanguage.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxLanguage.FormattingEnabled = true;
        this.cbxLanguage.Location = new Point(34, 96);
        this.cbxLanguage.Name = StringResolver.GetString(-378109712);
        this.cbxLanguage.Size = new Size(321, 21);
        this.cbxLanguage.TabIndex = 0;
        this.lblPdfSignatureDefaultCert.AutoSize = true;
        this.lblPdfSignatureDefaultCert.BackColor = SkinDocument.White;
        this.lblPdfSignatureDefaultCert.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblPdfSignatureDefaultCert.ForeColor = SkinDocument.Ink;
        this.lblPdfSignatureDefaultCert.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblPdfSignatureDefaultCert.Location = new Point(383, 137);
        this.lblPdfSignatureDefaultCert.Name = StringResolver.GetString(-378109822);
        this.lblPdfSignatureDefaultCert.Size = new Size(135, 13);
        this.lblPdfSignatureDefaultCert.TabIndex = 3;
        this.lblPdfSignatureDefaultCert.Text = StringResolver.GetString(-378109784);
        this.txtPdfSignatureDefaultCert.BackColor = SkinDocument.White;
        this.txtPdfSignatureDefaultCert.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtPdfSignatureDefaultCert.ForeColor = SkinDocument.Ink;
        this.txtPdfSignatureDefaultCert.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtPdfSignatureDefaultCert.Location = new Point(386, 154);
        this.txtPdfSignatureDefaultCert.Name = StringResolver.GetString(-378109109);
        this.txtPdfSignatureDefaultCert.ReadOnly = true;
        this.txtPdfSignatureDefaultCert.Size = new Size(321, 20);
        this.txtPdfSignatureDefaultCert.TabIndex = 4;
        this.cbxCertSelectionCriteria.BackColor = SkinDocument.White;
        this.cbxCertSelectionCriteria.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxCertSelectionCriteria.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxCertSelectionCriteria.ForeColor = SkinDocument.Ink;
        this.cbxCertSelectionCriteria.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxCertSelectionCriteria.FormattingEnabled = true;
        this.cbxCertSelectionCriteria.Location = new Point(34, 153);
        this.cbxCertSelectionCriteria.Name = StringResolver.GetString(-378109103);
        this.cbxCertSelectionCriteria.Size = new Size(321, 21);
        this.cbxCertSelectionCriteria.TabIndex = 8;
        this.lblCertSelectionCriteria.AutoSize = true;
        this.lblCertSelectionCriteria.BackColor = SkinDocument.White;
        this.lblCertSelectionCriteria.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblCertSelectionCriteria.ForeColor = SkinDocument.Ink;
        this.lblCertSelectionCriteria.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblCertSelectionCriteria.Location = new Point(31, 137);
        this.lblCertSelectionCriteria.Name = StringResolver.GetString(-378109059);
        this.lblCertSelectionCriteria.Size = new Size(62, 13);
        this.lblCertSelectionCriteria.TabIndex = 7;
        this.lblCertSelectionCriteria.Text = StringResolver.GetString(-378109175);
        this.chbLayoutOption1.AutoSize = true;
        this.chbLayoutOption1.BackColor = SkinDocument.White;
        this.chbLayoutOption1.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbLayoutOption1.ForeColor = SkinDocument.Ink;
        this.chbLayoutOption1.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbLayoutOption1.Location = new Point(34, 453);
        this.chbLayoutOption1.Name = StringResolver.GetString(-378109157);
        this.chbLayoutOption1.Size = new Size(100, 17);
        this.chbLayoutOption1.TabIndex = 15;
        this.chbLayoutOption1.Text = StringResolver.GetString(-378109150);
        this.chbLayoutOption1.UseVisualStyleBackColor = false;
        this.chbLayoutOption3.AutoSize = true;
        this.chbLayoutOption3.BackColor = SkinDocument.White;
        this.chbLayoutOption3.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbLayoutOption3.ForeColor = SkinDocument.Ink;
        this.chbLayoutOption3.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbLayoutOption3.Location = new Point(34, 479);
        this.chbLayoutOption3.Name = StringResolver.GetString(-378108977);
        this.chbLayoutOption3.Size = new Size(79, 17);
        this.chbLayoutOption3.TabIndex = 16;
        this.chbLayoutOption3.Text = StringResolver.GetString(-378108967);
        this.chbLayoutOption3.UseVisualStyleBackColor = false;
        this.chbLayoutOption2.AutoSize = true;
        this.chbLayoutOption2.BackColor = SkinDocument.White;
        this.chbLayoutOption2.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbLayoutOption2.ForeColor = SkinDocument.Ink;
        this.chbLayoutOption2.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbLayoutOption2.Location = new Point(205, 453);
        this.chbLayoutOption2.Name = StringResolver.GetString(-378108951);
        this.chbLayoutOption2.Size = new Size(93, 17);
        this.chbLayoutOption2.TabIndex = 13;
        this.chbLayoutOption2.Text = StringResolver.GetString(-378108939);
        this.chbLayoutOption2.UseVisualStyleBackColor = false;
        this.chbLayoutOption4.AutoSize = true;
        this.chbLayoutOption4.BackColor = SkinDocument.White;
        this.chbLayoutOption4.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbLayoutOption4.ForeColor = SkinDocument.Ink;
        this.chbLayoutOption4.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbLayoutOption4.Location = new Point(205, 479);
        this.chbLayoutOption4.Name = StringResolver.GetString(-378109049);
        this.chbLayoutOption4.Size = new Size(97, 17);
        this.chbLayoutOption4.TabIndex = 14;
        this.chbLayoutOption4.Text = StringResolver.GetString(-378109011);
        this.chbLayoutOption4.UseVisualStyleBackColor = false;
        this.lblColors.AutoSize = true;
        this.lblColors.BackColor = SkinDocument.White;
        this.lblColors.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblColors.ForeColor = SkinDocument.Ink;
        this.lblColors.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblColors.Location = new Point(383, 300);
        this.lblColors.Name = StringResolver.GetString(-378108999);
        this.lblColors.Size = new Size(36, 13);
        this.lblColors.TabIndex = 17;
        this.lblColors.Text = StringResolver.GetString(-378109368);
        this.lblLayoutValue3.AutoSize = true;
        this.lblLayoutValue3.BackColor = SkinDocument.White;
        this.lblLayoutValue3.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutValue3.ForeColor = SkinDocument.Ink;
        this.lblLayoutValue3.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutValue3.Location = new Point(383, 353);
        this.lblLayoutValue3.Name = StringResolver.GetString(-378109347);
        this.lblLayoutValue3.Size = new Size(80, 13);
        this.lblLayoutValue3.TabIndex = 20;
        this.lblLayoutValue3.Text = StringResolver.GetString(-378109336);
        this.txtLayoutValue3.SetAllowDecimal(true);
        this.txtLayoutValue3.BackColor = SkinDocument.White;
        this.txtLayoutValue3.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtLayoutValue3.ForeColor = SkinDocument.Ink;
        this.txtLayoutValue3.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtLayoutValue3.Location = new Point(386, 369);
        this.txtLayoutValue3.SetMaximum(999d);
        this.txtLayoutValue3.Name = StringResolver.GetString(-378109322);
        this.txtLayoutValue3.Size = new Size(150, 20);
        this.txtLayoutValue3.TabIndex = 21;
        this.chbLayoutOption5.AutoSize = true;
        this.chbLayoutOption5.BackColor = SkinDocument.White;
        this.chbLayoutOption5.SetBackColorKey(StringResolver.GetString(-378126756));
        this.chbLayoutOption5.ForeColor = SkinDocument.Ink;
        this.chbLayoutOption5.SetForeColorKey(StringResolver.GetString(-378126767));
        this.chbLayoutOption5.Location = new Point(34, 505);
        this.chbLayoutOption5.Name = StringResolver.GetString(-378109439);
        this.chbLayoutOption5.Size = new Size(98, 17);
        this.chbLayoutOption5.TabIndex = 101;
        this.chbLayoutOption5.Text = StringResolver.GetString(-378109394);
        this.chbLayoutOption5.UseVisualStyleBackColor = false;
        this.txtCustomText1.BackColor = SkinDocument.White;
        this.txtCustomText1.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtCustomText1.ForeColor = SkinDocument.Ink;
        this.txtCustomText1.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtCustomText1.Location = new Point(498, 451);
        this.txtCustomText1.Name = StringResolver.GetString(-378109383);
        this.txtCustomText1.Size = new Size(209, 20);
        this.txtCustomText1.TabIndex = 103;
        this.lblCustomText1.AutoSize = true;
        this.lblCustomText1.BackColor = SkinDocument.White;
        this.lblCustomText1.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblCustomText1.ForeColor = SkinDocument.Ink;
        this.lblCustomText1.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblCustomText1.Location = new Point(383, 455);
        this.lblCustomText1.Name = StringResolver.GetString(-378109234);
        this.lblCustomText1.Size = new Size(69, 13);
        this.lblCustomText1.TabIndex = 102;
        this.lblCustomText1.Text = StringResolver.GetString(-378109245);
        this.txtCustomText2.BackColor = SkinDocument.White;
        this.txtCustomText2.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtCustomText2.ForeColor = SkinDocument.Ink;
        this.txtCustomText2.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtCustomText2.Location = new Point(498, 477);
        this.txtCustomText2.Name = StringResolver.GetString(-378109203);
        this.txtCustomText2.Size = new Size(209, 20);
        this.txtCustomText2.TabIndex = 105;
        this.lblCustomText2.AutoSize = true;
        this.lblCustomText2.BackColor = SkinDocument.White;
        this.lblCustomText2.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblCustomText2.ForeColor = SkinDocument.Ink;
        this.lblCustomText2.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblCustomText2.Location = new Point(383, 481);
        this.lblCustomText2.Name = StringResolver.GetString(-378109214);
        this.lblCustomText2.Size = new Size(66, 13);
        this.lblCustomText2.TabIndex = 104;
        this.lblCustomText2.Text = StringResolver.GetString(-378109193);
        this.txtCustomText3.BackColor = SkinDocument.White;
        this.txtCustomText3.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtCustomText3.ForeColor = SkinDocument.Ink;
        this.txtCustomText3.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtCustomText3.Location = new Point(498, 503);
        this.txtCustomText3.Name = StringResolver.GetString(-378109312);
        this.txtCustomText3.Size = new Size(209, 20);
        this.txtCustomText3.TabIndex = 107;
        this.lblCustomText3.AutoSize = true;
        this.lblCustomText3.BackColor = SkinDocument.White;
        this.lblCustomText3.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblCustomText3.ForeColor = SkinDocument.Ink;
        this.lblCustomText3.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblCustomText3.Location = new Point(383, 507);
        this.lblCustomText3.Name = StringResolver.GetString(-378109291);
        this.lblCustomText3.Size = new Size(66, 13);
        this.lblCustomText3.TabIndex = 106;
        this.lblCustomText3.Text = StringResolver.GetString(-378109270);
        this.cbxLayoutChoice.BackColor = SkinDocument.White;
        this.cbxLayoutChoice.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxLayoutChoice.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxLayoutChoice.ForeColor = SkinDocument.Ink;
        this.cbxLayoutChoice.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxLayoutChoice.FormattingEnabled = true;
        this.cbxLayoutChoice.Location = new Point(34, 266);
        this.cbxLayoutChoice.Name = StringResolver.GetString(-378109253);
        this.cbxLayoutChoice.Size = new Size(321, 21);
        this.cbxLayoutChoice.TabIndex = 109;
        this.lblLayoutChoice.AutoSize = true;
        this.lblLayoutChoice.BackColor = SkinDocument.White;
        this.lblLayoutChoice.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutChoice.ForeColor = SkinDocument.Ink;
        this.lblLayoutChoice.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutChoice.Location = new Point(31, 250);
        this.lblLayoutChoice.Name = StringResolver.GetString(-378106549);
        this.lblLayoutChoice.Size = new Size(105, 13);
        this.lblLayoutChoice.TabIndex = 108;
        this.lblLayoutChoice.Text = StringResolver.GetString(-378106533);
        this.cbxLayoutLanguage.BackColor = SkinDocument.White;
        this.cbxLayoutLanguage.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxLayoutLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxLayoutLanguage.ForeColor = SkinDocument.Ink;
        this.cbxLayoutLanguage.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxLayoutLanguage.FormattingEnabled = true;
        this.cbxLayoutLanguage.Location = new Point(34, 316);
        this.cbxLayoutLanguage.Name = StringResolver.GetString(-378106498);
        this.cbxLayoutLanguage.Size = new Size(321, 21);
        this.cbxLayoutLanguage.TabIndex = 111;
        this.lblLayoutLanguage.AutoSize = true;
        this.lblLayoutLanguage.BackColor = SkinDocument.White;
        this.lblLayoutLanguage.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutLanguage.ForeColor = SkinDocument.Ink;
        this.lblLayoutLanguage.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutLanguage.Location = new Point(31, 300);
        this.lblLayoutLanguage.Name = StringResolver.GetString(-378106609);
        this.lblLayoutLanguage.Size = new Size(103, 13);
        this.lblLayoutLanguage.TabIndex = 110;
        this.lblLayoutLanguage.Text = StringResolver.GetString(-378106600);
        this.lblFonts.AutoSize = true;
        this.lblFonts.BackColor = SkinDocument.White;
        this.lblFonts.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblFonts.ForeColor = SkinDocument.Ink;
        this.lblFonts.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblFonts.Location = new Point(383, 250);
        this.lblFonts.Name = StringResolver.GetString(-378106591);
        this.lblFonts.Size = new Size(33, 13);
        this.lblFonts.TabIndex = 113;
        this.lblFonts.Text = StringResolver.GetString(-378106574);
        this.cbxFonts.BackColor = SkinDocument.White;
        this.cbxFonts.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxFonts.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxFonts.ForeColor = SkinDocument.Ink;
        this.cbxFonts.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxFonts.FormattingEnabled = true;
        this.cbxFonts.Location = new Point(386, 266);
        this.cbxFonts.Name = StringResolver.GetString(-378106426);
        this.cbxFonts.Size = new Size(321, 21);
        this.cbxFonts.TabIndex = 118;
        this.txtPdfSignatureFallbackCert.BackColor = SkinDocument.White;
        this.txtPdfSignatureFallbackCert.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtPdfSignatureFallbackCert.ForeColor = SkinDocument.Ink;
        this.txtPdfSignatureFallbackCert.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtPdfSignatureFallbackCert.Location = new Point(386, 97);
        this.txtPdfSignatureFallbackCert.Name = StringResolver.GetString(-378106412);
        this.txtPdfSignatureFallbackCert.ReadOnly = true;
        this.txtPdfSignatureFallbackCert.Size = new Size(321, 20);
        this.txtPdfSignatureFallbackCert.TabIndex = 120;
        this.lblPdfSignatureFallbackCert.AutoSize = true;
        this.lblPdfSignatureFallbackCert.BackColor = SkinDocument.White;
        this.lblPdfSignatureFallbackCert.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblPdfSignatureFallbackCert.ForeColor = SkinDocument.Ink;
        this.lblPdfSignatureFallbackCert.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblPdfSignatureFallbackCert.Location = new Point(383, 80);
        this.lblPdfSignatureFallbackCert.Name = StringResolver.GetString(-378106399);
        this.lblPdfSignatureFallbackCert.Size = new Size(126, 13);
        this.lblPdfSignatureFallbackCert.TabIndex = 119;
        this.lblPdfSignatureFallbackCert.Text = StringResolver.GetString(-378106482);
        this.lblLayoutValue4.AutoSize = true;
        this.lblLayoutValue4.BackColor = SkinDocument.White;
        this.lblLayoutValue4.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutValue4.ForeColor = SkinDocument.Ink;
        this.lblLayoutValue4.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutValue4.Location = new Point(554, 353);
        this.lblLayoutValue4.Name = StringResolver.GetString(-378106456);
        this.lblLayoutValue4.Size = new Size(66, 13);
        this.lblLayoutValue4.TabIndex = 126;
        this.lblLayoutValue4.Text = StringResolver.GetString(-378106447);
        this.txtLayoutValue4.SetAllowDecimal(true);
        this.txtLayoutValue4.BackColor = SkinDocument.White;
        this.txtLayoutValue4.SetBackColorKey(StringResolver.GetString(-378126756));
        this.txtLayoutValue4.ForeColor = SkinDocument.Ink;
        this.txtLayoutValue4.SetForeColorKey(StringResolver.GetString(-378126767));
        this.txtLayoutValue4.Location = new Point(557, 369);
        this.txtLayoutValue4.SetMaximum(999d);
        this.txtLayoutValue4.Name = StringResolver.GetString(-378106788);
        this.txtLayoutValue4.Size = new Size(150, 20);
        this.txtLayoutValue4.TabIndex = 127;
        this.cbxColors.BackColor = SkinDocument.White;
        this.cbxColors.SetBackColorKey(StringResolver.GetString(-378126756));
        this.cbxColors.DropDownStyle = ComboBoxStyle.DropDownList;
        this.cbxColors.ForeColor = SkinDocument.Ink;
        this.cbxColors.SetForeColorKey(StringResolver.GetString(-378126767));
        this.cbxColors.FormattingEnabled = true;
        this.cbxColors.Location = new Point(386, 316);
        this.cbxColors.Name = StringResolver.GetString(-378106779);
        this.cbxColors.Size = new Size(321, 21);
        this.cbxColors.TabIndex = 128;
        this.lblTitle.BackColor = SkinDocument.White;
        this.lblTitle.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblTitle.Dock = DockStyle.Top;
        this.lblTitle.Font = new Font(StringResolver.GetString(-378131058), 13f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblTitle.ForeColor = SkinDocument.SlateDark;
        this.lblTitle.SetForeColorName(StringResolver.GetString(-378131055));
        this.lblTitle.Location = new Point(30, 0);
        this.lblTitle.Margin = new Padding(0);
        this.lblTitle.Name = StringResolver.GetString(-378131037);
        this.lblTitle.Size = new Size(723, 40);
        this.lblTitle.TabIndex = 129;
        this.lblTitle.Text = StringResolver.GetString(-378106764);
        this.lblTitle.TextAlign = ContentAlignment.MiddleLeft;
        this.pnlButtons.BackColor = SkinDocument.White;
        this.pnlButtons.SetBackColorName(StringResolver.GetString(-378126756));
        this.pnlButtons.SetBackgroundImagePath(string.Empty);
        this.pnlButtons.Controls.Add(this.btnSave);
        this.pnlButtons.Controls.Add(this.btnCancel);
        this.pnlButtons.Controls.Add(this.btnResetUserSettings);
        this.pnlButtons.Dock = DockStyle.Bottom;
        this.pnlButtons.FlowDirection = FlowDirection.RightToLeft;
        this.pnlButtons.ForeColor = SkinDocument.Ink;
        this.pnlButtons.SetForeColorName(StringResolver.GetString(-378126767));
        this.pnlButtons.Location = new Point(30, 539);
        this.pnlButtons.Margin = new Padding(0);
        this.pnlButtons.Name = StringResolver.GetString(-378130983);
        this.pnlButtons.Size = new Size(723, 35);
        this.pnlButtons.TabIndex = 130;
        this.btnSave.Anchor = AnchorStyles.None;
        this.btnSave.Location = new Point(640, 3);
        this.btnSave.Name = StringResolver.GetString(-378130718);
        this.btnSave.Size = new Size(80, 23);
        this.btnSave.TabIndex = 17;
        this.btnSave.Text = StringResolver.GetString(-378130949);
        this.btnSave.UseVisualStyleBackColor = false;
        this.btnSave.Click += new EventHandler(this.btnSave_Click);
        this.btnCancel.Anchor = AnchorStyles.None;
        this.btnCancel.DialogResult = DialogResult.Cancel;
        this.btnCancel.Location = new Point(554, 3);
        this.btnCancel.Name = StringResolver.GetString(-378130698);
        this.btnCancel.Size = new Size(80, 23);
        this.btnCancel.TabIndex = 16;
        this.btnCancel.Text = StringResolver.GetString(-378130897);
        this.btnCancel.UseVisualStyleBackColor = false;
        this.btnResetUserSettings.Anchor = AnchorStyles.None;
        this.btnResetUserSettings.AutoSize = true;
        this.btnResetUserSettings.Location = new Point(468, 3);
        this.btnResetUserSettings.Name = StringResolver.GetString(-378106876);
        this.btnResetUserSettings.Size = new Size(80, 23);
        this.btnResetUserSettings.TabIndex = 18;
        this.btnResetUserSettings.Text = StringResolver.GetString(-378106853);
        this.btnResetUserSettings.UseVisualStyleBackColor = false;
        this.btnResetUserSettings.Click += new EventHandler(this.btnResetUserSettings_Click);
        this.lblGeneralHeader.BackColor = SkinDocument.White;
        this.lblGeneralHeader.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblGeneralHeader.Font = new Font(StringResolver.GetString(-378131058), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblGeneralHeader.ForeColor = SkinDocument.Ink;
        this.lblGeneralHeader.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblGeneralHeader.Location = new Point(31, 40);
        this.lblGeneralHeader.Margin = new Padding(0);
        this.lblGeneralHeader.Name = StringResolver.GetString(-378106839);
        this.lblGeneralHeader.Size = new Size(541, 40);
        this.lblGeneralHeader.TabIndex = 131;
        this.lblGeneralHeader.Text = StringResolver.GetString(-378106822);
        this.lblGeneralHeader.TextAlign = ContentAlignment.MiddleLeft;
        this.lblLayoutHeader.BackColor = SkinDocument.White;
        this.lblLayoutHeader.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutHeader.Font = new Font(StringResolver.GetString(-378131058), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblLayoutHeader.ForeColor = SkinDocument.Ink;
        this.lblLayoutHeader.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutHeader.Location = new Point(31, 210);
        this.lblLayoutHeader.Margin = new Padding(0);
        this.lblLayoutHeader.Name = StringResolver.GetString(-378106678);
        this.lblLayoutHeader.Size = new Size(541, 40);
        this.lblLayoutHeader.TabIndex = 132;
        this.lblLayoutHeader.Text = StringResolver.GetString(-378079675);
        this.lblLayoutHeader.TextAlign = ContentAlignment.MiddleLeft;
        this.lblLayoutOptionsHeader.BackColor = SkinDocument.White;
        this.lblLayoutOptionsHeader.SetBackColorName(StringResolver.GetString(-378126756));
        this.lblLayoutOptionsHeader.Font = new Font(StringResolver.GetString(-378131058), 10f, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.lblLayoutOptionsHeader.ForeColor = SkinDocument.Ink;
        this.lblLayoutOptionsHeader.SetForeColorName(StringResolver.GetString(-378126767));
        this.lblLayoutOptionsHeader.Location = new Point(31, 410);
        this.lblLayoutOptionsHeader.Margin = new Padding(0);
        this.lblLayoutOptionsHeader.Name = StringResolver.GetString(-378106667);
        this.lblLayoutOptionsHeader.Size = new Size(541, 40);
        this.lblLayoutOptionsHeader.TabIndex = 133;
        this.lblLayoutOptionsHeader.Text = StringResolver.GetString(-378132785);
        this.lblLayoutOptionsHeader.TextAlign = ContentAlignment.MiddleLeft;
        this.btnEditFont.Anchor = AnchorStyles.None;
        this.btnEditFont.AutoSize = true;
        this.btnEditFont.Location = new Point(713, 264);
        this.btnEditFont.Name = StringResolver.GetString(-378106650);
        this.btnEditFont.Size = new Size(26, 23);
        this.btnEditFont.TabIndex = 134;
        this.btnEditFont.Text = StringResolver.GetString(-378085985);
        this.btnEditFont.UseVisualStyleBackColor = false;
        this.btnClearFallbackCert.Anchor = AnchorStyles.None;
        this.btnClearFallbackCert.AutoSize = true;
        this.btnClearFallbackCert.Location = new Point(745, 94);
        this.btnClearFallbackCert.Name = StringResolver.GetString(-378106633);
        this.btnClearFallbackCert.Size = new Size(26, 23);
        this.btnClearFallbackCert.TabIndex = 135;
        this.btnClearFallbackCert.Text = StringResolver.GetString(-378106723);
        this.btnClearFallbackCert.UseVisualStyleBackColor = false;
        this.btnClearFallbackCert.Click += delegate (object s, EventArgs ea)
        {
            this.txtPdfSignatureFallbackCert.Text = string.Empty;
        };
        this.btnEditColor.Anchor = AnchorStyles.None;
        this.btnEditColor.AutoSize = true;
        this.btnEditColor.Location = new Point(713, 314);
        this.btnEditColor.Name = StringResolver.GetString(-378106731);
        this.btnEditColor.Size = new Size(26, 23);
        this.btnEditColor.TabIndex = 136;
        this.btnEditColor.Text = StringResolver.GetString(-378085985);
        this.btnEditColor.UseVisualStyleBackColor = false;
        this.btnSelectFallbackCert.Anchor = AnchorStyles.None;
        this.btnSelectFallbackCert.AutoSize = true;
        this.btnSelectFallbackCert.Location = new Point(713, 94);
        this.btnSelectFallbackCert.Name = StringResolver.GetString(-378106716);
        this.btnSelectFallbackCert.Size = new Size(26, 23);
        this.btnSelectFallbackCert.TabIndex = 137;
        this.btnSelectFallbackCert.Text = StringResolver.GetString(-378085985);
        this.btnSelectFallbackCert.UseVisualStyleBackColor = false;
        this.btnSelectFallbackCert.Click += new EventHandler(this.btnFallbackCert_Click);
        this.btnSelectDefaultCert.Anchor = AnchorStyles.None;
        this.btnSelectDefaultCert.AutoSize = true;
        this.btnSelectDefaultCert.Location = new Point(713, 151);
        this.btnSelectDefaultCert.Name = StringResolver.GetString(-378106703);
        this.btnSelectDefaultCert.Size = new Size(26, 23);
        this.btnSelectDefaultCert.TabIndex = 138;
        this.btnSelectDefaultCert.Text = StringResolver.GetString(-378085985);
        this.btnSelectDefaultCert.UseVisualStyleBackColor = false;
        this.btnSelectDefaultCert.Click += new EventHandler(this.btnDefaultCert_Click);
        this.btnClearDefaultCert.Anchor = AnchorStyles.None;
        this.btnClearDefaultCert.AutoSize = true;
        this.btnClearDefaultCert.Location = new Point(745, 151);
        this.btnClearDefaultCert.Name = StringResolver.GetString(-378106017);
        this.btnClearDefaultCert.Size = new Size(26, 23);
        this.btnClearDefaultCert.TabIndex = 139;
        this.btnClearDefaultCert.Text = StringResolver.GetString(-378106723);
        this.btnClearDefaultCert.UseVisualStyleBackColor = false;
        this.btnClearDefaultCert.Click += new EventHandler(this.btnClearDefaultCert_Click);
        this.AutoScaleDimensions = new SizeF(6f, 13f);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = SkinDocument.White;
        this.ClientSize = new Size(783, 574);
        this.ControlBox = false;
        this.Controls.Add(this.btnClearDefaultCert);
        this.Controls.Add(this.btnSelectDefaultCert);
        this.Controls.Add(this.btnSelectFallbackCert);
        this.Controls.Add(this.btnEditColor);
        this.Controls.Add(this.btnClearFallbackCert);
        this.Controls.Add(this.btnEditFont);
        this.Controls.Add(this.lblLayoutOptionsHeader);
        this.Controls.Add(this.lblLayoutHeader);
        this.Controls.Add(this.lblGeneralHeader);
        this.Controls.Add(this.pnlButtons);
        this.Controls.Add(this.lblTitle);
        this.Controls.Add(this.cbxColors);
        this.Controls.Add(this.lblLayoutValue4);
        this.Controls.Add(this.txtLayoutValue4);
        this.Controls.Add(this.txtPdfSignatureFallbackCert);
        this.Controls.Add(this.lblPdfSignatureFallbackCert);
        this.Controls.Add(this.chbPdfSignaturePerUserCert);
        this.Controls.Add(this.cbxFonts);
        this.Controls.Add(this.lblFonts);
        this.Controls.Add(this.cbxLayoutLanguage);
        this.Controls.Add(this.lblLayoutLanguage);
        this.Controls.Add(this.cbxLayoutChoice);
        this.Controls.Add(this.lblLayoutChoice);
        this.Controls.Add(this.txtCustomText3);
        this.Controls.Add(this.lblCustomText3);
        this.Controls.Add(this.txtCustomText2);
        this.Controls.Add(this.lblCustomText2);
        this.Controls.Add(this.txtCustomText1);
        this.Controls.Add(this.lblCustomText1);
        this.Controls.Add(this.chbLayoutOption5);
        this.Controls.Add(this.lblLayoutValue3);
        this.Controls.Add(this.txtLayoutValue3);
        this.Controls.Add(this.lblColors);
        this.Controls.Add(this.lblLayoutValue1);
        this.Controls.Add(this.txtLayoutValue1);
        this.Controls.Add(this.lblLayoutValue2);
        this.Controls.Add(this.txtLayoutValue2);
        this.Controls.Add(this.chbLayoutOption4);
        this.Controls.Add(this.chbLayoutOption2);
        this.Controls.Add(this.chbLayoutOption3);
        this.Controls.Add(this.chbLayoutOption1);
        this.Controls.Add(this.cbxCertSelectionCriteria);
        this.Controls.Add(this.lblCertSelectionCriteria);
        this.Controls.Add(this.txtPdfSignatureDefaultCert);
        this.Controls.Add(this.lblPdfSignatureDefaultCert);
        this.Controls.Add(this.cbxLanguage);
        this.Controls.Add(this.lblLanguage);
        this.ForeColor = SkinDocument.Ink;
        this.FormBorderStyle = FormBorderStyle.None;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = StringResolver.GetString(-378108878);
        this.Padding = new Padding(30, 0, 30, 0);
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.Text = StringResolver.GetString(-378081074);
        this.pnlButtons.ResumeLayout(false);
        this.pnlButtons.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    private FlatCheckBox chbPdfSignaturePerUserCert;

    private HoverImageLabel lblLayoutValue1;

    private HoverImageLabel lblLayoutValue2;

    private NumericTextBox txtLayoutValue2;

    private NumericTextBox txtLayoutValue1;

    private HoverImageLabel lblLanguage;

    private ComboBox2 cbxLanguage;

    private HoverImageLabel lblPdfSignatureDefaultCert;

    /// <summary>
    /// Read-only, so it changes only through the certificate selector or the clear button.
    /// </summary>
    private BorderedTextBox txtPdfSignatureDefaultCert;

    private ComboBox2 cbxCertSelectionCriteria;

    private HoverImageLabel lblCertSelectionCriteria;

    private FlatCheckBox chbLayoutOption1;

    private FlatCheckBox chbLayoutOption3;

    private FlatCheckBox chbLayoutOption2;

    private FlatCheckBox chbLayoutOption4;

    private HoverImageLabel lblColors;

    private HoverImageLabel lblLayoutValue3;

    private NumericTextBox txtLayoutValue3;

    private FlatCheckBox chbLayoutOption5;

    private BorderedTextBox txtCustomText1;

    private HoverImageLabel lblCustomText1;

    private BorderedTextBox txtCustomText2;

    private HoverImageLabel lblCustomText2;

    private BorderedTextBox txtCustomText3;

    private HoverImageLabel lblCustomText3;

    private ComboBox2 cbxLayoutChoice;

    private HoverImageLabel lblLayoutChoice;

    private ComboBox2 cbxLayoutLanguage;

    private HoverImageLabel lblLayoutLanguage;

    private HoverImageLabel lblFonts;

    private ComboBox2 cbxFonts;

    /// <summary>
    /// Read-only, so it changes only through the certificate selector or the clear button.
    /// </summary>
    private BorderedTextBox txtPdfSignatureFallbackCert;

    private HoverImageLabel lblPdfSignatureFallbackCert;

    private HoverImageLabel lblLayoutValue4;

    private NumericTextBox txtLayoutValue4;

    private ComboBox2 cbxColors;

    private HoverImageLabel lblTitle;

    private StyledFlowPanel pnlButtons;

    /// <summary>
    /// Starts disabled in LoadSettingsToControls and is enabled only while some tracked setting
    /// differs.
    /// </summary>
    private ThemedButton.PrimaryStyle btnSave;

    /// <summary>
    /// Its DialogResult of Cancel closes the modal dialog without any handler and without saving.
    /// </summary>
    private ThemedButton.MutedStyle btnCancel;

    private ThemedButton.MutedStyle btnResetUserSettings;

    private HoverImageLabel lblGeneralHeader;

    private HoverImageLabel lblLayoutHeader;

    private HoverImageLabel lblLayoutOptionsHeader;

    private ThemedButton.MutedStyle btnEditFont;

    private ThemedButton.MutedStyle btnClearFallbackCert;

    private ThemedButton.MutedStyle btnEditColor;

    private ThemedButton.MutedStyle btnSelectFallbackCert;

    private ThemedButton.MutedStyle btnSelectDefaultCert;

    private ThemedButton.MutedStyle btnClearDefaultCert;

    /// <summary>
    /// Contract shared by the dialog's setting wrappers: report whether the current value equals
    /// the loaded one, raise a change event, and write to the bound node only when changed.
    /// </summary>
    private interface ISetting
    {
        bool IsUnchanged();

        void AddChanged(EventHandler handler);

        void RemoveChanged(EventHandler handler);

        void Save();
    }

    /// <summary>
    /// Tracks one color node; it compares colors through their formatted channel string, so equal
    /// A, R, G and B values count as unchanged even where Color.Equals would differ on a named
    /// color.
    /// </summary>
    private sealed class ColorSetting : ISetting
    {
        private event EventHandler Changed;

        private Color color;

        private Color savedColor;

        private XmlNode configNode;

        public ColorSetting(XmlNode node)
        {
            this.configNode = node;
            // Read once from the node and never updated, including after Save.
            this.savedColor = XmlAttributeHelper.GetColor(node);
            this.color = this.GetSavedColor();
        }

        public void AddChanged(EventHandler handler)
        {
            this.Changed += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            this.Changed -= handler;
        }

        public Color GetSavedColor()
        {
            return this.savedColor;
        }

        public XmlNode GetConfigNode()
        {
            return this.configNode;
        }

        private string FormatColor(Color value)
        {
            // Builds prefix, A, separator, R, separator, G, separator, B; for example A 255, R 0,
            // G 128, B 64 yields the prefix followed by 255, 0, 128 and 64 with separators between
            // them.
            return StringResolver.GetString(-378108924) + value.A.ToString() + StringResolver.GetString(-378137893) + value.R.ToString() + StringResolver.GetString(-378137893) + value.G.ToString() + StringResolver.GetString(-378137893) + value.B.ToString();
        }

        public string GetColorString()
        {
            return this.FormatColor(this.color);
        }

        public Color GetColor()
        {
            return this.color;
        }

        public void SetColor(Color value)
        {
            // Uses Color.Equals, so the event fires for a named and an unnamed color with the same
            // channels, while IsUnchanged still treats them as equal.
            if (!this.color.Equals(value))
            {
                this.color = value;
                if (this.Changed != null)
                {
                    this.Changed(this, null);
                }
            }
        }

        public bool IsUnchanged()
        {
            // Compares formatted strings rather than Color values, for the reason noted on the
            // class.
            return this.GetColorString().Equals(this.FormatColor(this.GetSavedColor()));
        }

        public void Save()
        {
            if (!this.IsUnchanged())
            {
                // Writes through the helper into the bound node; nothing is written when the color
                // matches the saved one.
                XmlAttributeHelper.SetColor(this.GetConfigNode(), this.color);
            }
        }
    }

    /// <summary>
    /// Stores a flag as one of two resolved strings; on reading, only the first string, ignoring
    /// case, means true and any other text means false.
    /// </summary>
    private sealed class BoolSetting : ConfigSetting<bool>
    {
        public BoolSetting(ConfigNode node) : base(node)
        {
        }

        public BoolSetting(XmlAttribute attribute) : base(attribute)
        {
        }

        protected override void WriteValue(XmlNode node, bool value)
        {
            // Attributes keep the text in Value and elements in InnerText, so both kinds of node
            // are supported.
            if (node is XmlAttribute)
            {
                node.Value = value ? StringResolver.GetString(-378117509) : StringResolver.GetString(-378119213);
            }
            else
            {
                node.InnerText = value ? StringResolver.GetString(-378117509) : StringResolver.GetString(-378119213);
            }
        }

        protected override bool ReadValue(XmlNode node)
        {
            string text;
            if (node is XmlAttribute)
            {
                text = node.Value;
            }
            else
            {
                text = node.InnerText;
            }
            return text.Equals(StringResolver.GetString(-378117509), StringComparison.InvariantCultureIgnoreCase);
        }
    }

    /// <summary>
    /// Base for scalar settings: the constructor reads the bound node once into the loaded value,
    /// the current value starts equal to it, and Save writes the current value only when it
    /// differs.
    /// </summary>
    private abstract class ConfigSetting<T> : ISetting
    {
        private event EventHandler Changed;

        private T value;

        private T loadedValue;

        private XmlNode configNode;

        protected abstract T ReadValue(XmlNode node);

        protected abstract void WriteValue(XmlNode node, T value);

        /// <summary>
        /// Unwraps the configuration wrapper to its XmlNode and continues with the XmlNode
        /// constructor.
        /// </summary>
        protected ConfigSetting(ConfigNode node) : this(((ConfigBase)node).XmlNode)
        {
        }

        protected ConfigSetting(XmlNode node)
        {
            this.configNode = node;
            // ReadValue is virtual and runs here, before any derived constructor body, so derived
            // fields still hold their default values at this point.
            this.loadedValue = this.ReadValue(this.GetConfigNode());
            this.value = this.GetLoadedValue();
        }

        public void AddChanged(EventHandler handler)
        {
            this.Changed += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            this.Changed -= handler;
        }

        public T GetLoadedValue()
        {
            return this.loadedValue;
        }

        public XmlNode GetConfigNode()
        {
            return this.configNode;
        }

        public T GetValue()
        {
            return this.value;
        }

        public void SetValue(T newValue)
        {
            // The change event fires only on a real change, so setting the same value again does
            // not re-check the Save button.
            if (!this.value.Equals(newValue))
            {
                this.value = newValue;
                if (this.Changed != null)
                {
                    this.Changed(this, null);
                }
            }
        }

        public bool IsUnchanged()
        {
            // Compares with the value read at construction; this reference point never moves
            // during the object's life.
            return this.value.Equals(this.GetLoadedValue());
        }

        public void Save()
        {
            if (!this.IsUnchanged())
            {
                this.WriteValue(this.GetConfigNode(), this.value);
            }
        }
    }

    /// <summary>
    /// Tracks one font node and compares fonts through a string built from family, size, bold and
    /// italic, so other style flags do not affect IsUnchanged.
    /// </summary>
    private sealed class FontSetting : ISetting
    {
        private event EventHandler Changed;

        private Font font;

        private Font savedFont;

        private XmlNode configNode;

        public FontSetting(XmlNode node)
        {
            this.configNode = node;
            // Read once from the node and never updated, including after Save.
            this.savedFont = XmlAttributeHelper.GetFont(node);
            this.font = this.GetSavedFont();
        }

        public void AddChanged(EventHandler handler)
        {
            this.Changed += handler;
        }

        public void RemoveChanged(EventHandler handler)
        {
            this.Changed -= handler;
        }

        public Font GetSavedFont()
        {
            return this.savedFont;
        }

        public XmlNode GetConfigNode()
        {
            return this.configNode;
        }

        private string FormatFont(Font value)
        {
            // Fills the resolved template with the family name and the size, then appends one
            // suffix for bold and one for italic.
            string text = string.Format(string.Format(StringResolver.GetString(-378108904), value.FontFamily.Name, value.Size));
            bool bold = (value.Style & FontStyle.Bold) != 0;
            bool italic = (value.Style & FontStyle.Italic) != 0;
            if (bold)
            {
                text += StringResolver.GetString(-378108888);
            }
            if (italic)
            {
                text += StringResolver.GetString(-378108868);
            }
            return text;
        }

        public string GetFontString()
        {
            return this.FormatFont(this.font);
        }

        public Font GetFont()
        {
            return this.font;
        }

        public void SetFont(Font value)
        {
            // Uses Font.Equals to decide whether to raise the change event, while IsUnchanged
            // compares formatted strings.
            if (!this.font.Equals(value))
            {
                this.font = value;
                if (this.Changed != null)
                {
                    this.Changed(this, null);
                }
            }
        }

        public bool IsUnchanged()
        {
            // Two fonts with the same family, size, bold and italic count as unchanged even if
            // other style flags differ.
            return this.GetFontString().Equals(this.FormatFont(this.GetSavedFont()));
        }

        public void Save()
        {
            if (!this.IsUnchanged())
            {
                // Writes the font through the helper into the bound node only when the formatted
                // strings differ.
                XmlAttributeHelper.SetFont(this.GetConfigNode(), this.font);
            }
        }
    }

    /// <summary>
    /// Pairs display text with a typed value; combo boxes show the ToString result and handlers
    /// read the value back.
    /// </summary>
    private class ListItem<T>
    {
        private string displayText;

        private T itemValue;

        public ListItem(string displayText, T itemValue)
        {
            this.SetDisplayText(displayText);
            this.itemValue = itemValue;
        }

        public string GetDisplayText()
        {
            return this.displayText;
        }

        public void SetDisplayText(string text)
        {
            this.displayText = text;
        }

        public T GetItemValue()
        {
            return this.itemValue;
        }

        public override string ToString()
        {
            return this.GetDisplayText();
        }
    }

    /// <summary>
    /// Positive-only double setting: parsed values not above zero, and text that does not parse,
    /// are replaced by the default given to the constructor.
    /// </summary>
    private sealed class DoubleSetting : ConfigSetting<double>
    {
        private double defaultValue;

        /// <summary>
        /// Carries the default into ReadValue, which runs inside the base constructor before
        /// defaultValue is assigned; being thread-static, construction on one thread does not
        /// overwrite another thread's value.
        /// </summary>
        [ThreadStatic]
        private static double pendingDefault;

        /// <summary>
        /// WithDefault runs as part of evaluating the base constructor argument, so pendingDefault
        /// is set before the base constructor calls ReadValue.
        /// </summary>
        public DoubleSetting(XmlAttribute attribute, double defaultValue) : base(WithDefault(attribute, defaultValue))
        {
            this.defaultValue = defaultValue;
        }

        private static XmlAttribute WithDefault(XmlAttribute attribute, double defaultValue)
        {
            pendingDefault = defaultValue;
            return attribute;
        }

        protected override void WriteValue(XmlNode node, double value)
        {
            if (node is XmlAttribute)
            {
                node.Value = Conversions.DoubleToString(value);
            }
            else
            {
                node.InnerText = Conversions.DoubleToString(value);
            }
        }

        /// <summary>
        /// Sets the parsed value first and checks it afterwards, so "-3" briefly sets -3 and then
        /// the default; unparsable text throws before SetValue and goes straight to the default.
        /// </summary>
        public void SetFromText(string text)
        {
            try
            {
                this.SetValue(Conversions.StringToDouble(text));
                if (this.GetValue() <= 0d)
                {
                    throw new Exception();
                }
            }
            catch
            {
                this.SetValue(this.defaultValue);
            }
        }

        protected override double ReadValue(XmlNode node)
        {
            string text;
            if (node is XmlAttribute)
            {
                text = node.Value;
            }
            else
            {
                text = node.InnerText;
            }
            double value;
            try
            {
                value = Conversions.StringToDouble(text);
                // Zero and negative values are treated like unparsable text.
                if (value <= 0d)
                {
                    throw new Exception();
                }
            }
            catch
            {
                // ReadValue runs from the base constructor, before defaultValue is assigned.
                value = pendingDefault;
            }
            return value;
        }
    }

    /// <summary>
    /// Double setting that accepts zero; only negative or unparsable values fall back to the
    /// default.
    /// </summary>
    private sealed class NonNegativeDoubleSetting : ConfigSetting<double>
    {
        private double defaultValue;

        public NonNegativeDoubleSetting(XmlAttribute attribute, double defaultValue) : base(attribute)
        {
            this.defaultValue = defaultValue;
        }

        protected override void WriteValue(XmlNode node, double value)
        {
            if (node is XmlAttribute)
            {
                node.Value = Conversions.DoubleToString(value);
            }
            else
            {
                node.InnerText = Conversions.DoubleToString(value);
            }
        }

        /// <summary>
        /// "0" is kept as 0, while "-1" or unparsable text sets the default.
        /// </summary>
        public void SetFromText(string text)
        {
            try
            {
                this.SetValue(Conversions.StringToDouble(text));
                // Strictly below zero, so zero passes unlike in DoubleSetting.
                if (this.GetValue() < 0d)
                {
                    throw new Exception();
                }
            }
            catch
            {
                this.SetValue(this.defaultValue);
            }
        }

        protected override double ReadValue(XmlNode node)
        {
            string text;
            if (node is XmlAttribute)
            {
                text = node.Value;
            }
            else
            {
                text = node.InnerText;
            }
            double value;
            try
            {
                value = Conversions.StringToDouble(text);
                if (value < 0d)
                {
                    throw new Exception();
                }
            }
            catch
            {
                value = this.defaultValue;
            }
            return value;
        }
    }

    /// <summary>
    /// Shows the font name followed by the current font string between the two resolved separators,
    /// so the text changes after an edit once the item is re-added.
    /// </summary>
    private sealed class FontListItem : ListItem<FontSetting>
    {
        public FontListItem(string displayText, FontSetting setting) : base(displayText, setting)
        {
        }

        public override string ToString()
        {
            return this.GetDisplayText() + StringResolver.GetString(-378112835) + this.GetItemValue().GetFontString() + StringResolver.GetString(-378112842);
        }
    }

    /// <summary>
    /// Shows the color name followed by the current formatted color between the two resolved
    /// separators.
    /// </summary>
    private sealed class ColorListItem : ListItem<ColorSetting>
    {
        public ColorListItem(string displayText, ColorSetting setting) : base(displayText, setting)
        {
        }

        public override string ToString()
        {
            return this.GetDisplayText() + StringResolver.GetString(-378112835) + this.GetItemValue().GetColorString() + StringResolver.GetString(-378112842);
        }
    }

    /// <summary>
    /// Plain text setting: reads and writes the text unchanged, using Value for attributes and
    /// InnerText for elements.
    /// </summary>
    private sealed class StringSetting : ConfigSetting<string>
    {
        public StringSetting(ConfigNode node) : base(node)
        {
        }

        public StringSetting(XmlAttribute attribute) : base(attribute)
        {
        }

        protected override void WriteValue(XmlNode node, string value)
        {
            if (node is XmlAttribute)
            {
                node.Value = value;
            }
            else
            {
                node.InnerText = value;
            }
        }

        protected override string ReadValue(XmlNode node)
        {
            string text;
            if (node is XmlAttribute)
            {
                text = node.Value;
            }
            else
            {
                text = node.InnerText;
            }
            return text;
        }
    }
}
