/*
 * Starts the client and holds three UI helper types used elsewhere in it. Main configures logging
 * and licenses, makes sure the user home directory exists and initializes setup, then takes a
 * system-wide named lock before showing MainForm2; if the lock is held elsewhere it exits at once.
 * The instanceLock field is shared between Main and the ApplicationExit handler, which releases
 * the lock on exit. Alongside sit a holder for signing choices, a flow panel that applies skin
 * image and colors lazily on paint, and a text box that filters keystrokes against a numeric
 * maximum.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using log4net;
using quateza.client.Classes.PdfHandling.Types;

static class ApplicationStarter
{
    /// <summary>
    /// Null until Main creates it; held from Main until _WhatToDoAtApplicationExit releases it on
    /// exit.
    /// </summary>
    private static quateza.Sdk.Utilities.Locking.SystemWideLock instanceLock = null;

    private static readonly ILog log = LogManager.GetLogger(StringResolver.GetString(-378141659));

    #region [ public static members ]
    public static bool HasCommandFlag(string[] args)
    {
        // The Length check makes an empty array give false; only the first argument is compared
        // and later ones are ignored.
        return args.Length > 0 && args[0] == StringResolver.GetString(-378128935);
    }

    // the main entry point for the client application
    public static void Main(string[] args)
    {
        try
        {
            // Logging is set up first, then licenses, the home directory and initialization;
            // Initialize gets an empty array, while the command-line args go only to MainForm2.
            LicenseSetup.ConfigureLogging(StringResolver.GetString(-378140147));
            LicenseSetup.ConfigureLicenses(false);
            LicenseSetup.EnsureUserHomeDirectory();
            LicenseSetup.Initialize(new string[0]);

            // The handler is attached before the lock is acquired, so every exit after a
            // successful Acquire runs the release.
            Application.ApplicationExit += _WhatToDoAtApplicationExit;

            #region Termination if app is already running
            string lockName = StringResolver.GetString(-378130144);
            instanceLock = new quateza.Sdk.Utilities.Locking.SystemWideLock();
            instanceLock.Name = lockName;
            // False means the named lock is already held, so this process logs, shuts down and
            // returns before Application.Run is reached.
            bool acquired = instanceLock.Acquire();
            if (!acquired)
            {
                log.Info(StringResolver.GetString(-378129973));
                Application.ExitThread();
                Application.Exit();

                return;
            }
            #endregion

            // standard setup
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Run blocks until the main form closes; the form gets a fresh PendingRequest, null
            // and the raw args.
            Application.Run(new MainForm2(new PendingRequest(), null, args));
        }
        catch (Exception e)
        {
            // Any failure in setup or while running is logged at Info level with the exception,
            // and the application is shut down rather than rethrowing.
            log.Info(StringResolver.GetString(-378128459), e);
            Application.ExitThread();
            Application.Exit();
        }
    }
    #endregion
    #region [ private static members ]
    // called when application is exited
    private static void _WhatToDoAtApplicationExit(object sender, EventArgs e)
    {
        // Unsubscribing first keeps a repeated ApplicationExit from releasing twice; the
        // null-conditional covers an exit that comes before the lock object was created.
        Application.ApplicationExit -= _WhatToDoAtApplicationExit;

        instanceLock?.Release();
    }
    #endregion
}

#region [ additional classes/interfaces ]
#region [ signature options and a panel with skinnable background image and colors ]
/// <summary>
/// Plain get/set holder for signing choices with no validation; GetAnnotations returns the stored
/// list itself, so a caller's changes show to every other holder of that list.
/// </summary>
sealed class SignatureOptions
{
    private X509Certificate2 certificate;
    private bool useTimestamp;
    private ComponentKind appearance;
    private SignMethod signMethod;

    private SealTemplate position;
    private List<SignatureFieldModel> annotations;

    public X509Certificate2 GetCertificate()
    {
        return certificate;
    }

    public void SetCertificate(X509Certificate2 value)
    {
        certificate = value;
    }

    public bool GetUseTimestamp()
    {
        return useTimestamp;
    }

    public void SetUseTimestamp(bool value)
    {
        useTimestamp = value;
    }

    public ComponentKind GetAppearance()
    {
        return appearance;
    }

    public void SetAppearance(ComponentKind value)
    {
        appearance = value;
    }

    public SignMethod GetSignMethod()
    {
        return signMethod;
    }

    public void SetSignMethod(SignMethod value)
    {
        signMethod = value;
    }

    public SealTemplate GetPosition()
    {
        return position;
    }

    public void SetPosition(SealTemplate value)
    {
        position = value;
    }

    public List<SignatureFieldModel> GetAnnotations()
    {
        return annotations;
    }

    public void SetAnnotations(List<SignatureFieldModel> value)
    {
        annotations = value;
    }
}

public sealed class StyledFlowPanel : FlowLayoutPanel, IExecutable
{
    private string backgroundImagePath = null;

    private string backColorName = null;

    private string foreColorName = null;

    /// <summary>
    /// Starts true so the first paint applies the skin even if no setter has run; the fields are
    /// then still null, not empty.
    /// </summary>
    private bool needsUpdate = true;

    public StyledFlowPanel()
    {
    }

    public string GetBackgroundImagePath()
    {
        return backgroundImagePath;
    }

    public void SetBackgroundImagePath(string value)
    {
        // Null is stored as an empty string; setting the flag and calling Refresh makes the next
        // paint run Execute with the new value, and the two color setters below work the same way.
        backgroundImagePath = value ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public string GetBackColorName()
    {
        return backColorName;
    }

    public void SetBackColorName(string value)
    {
        backColorName = value ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    public string GetForeColorName()
    {
        return foreColorName;
    }

    public void SetForeColorName(string value)
    {
        foreColorName = value ?? string.Empty;
        needsUpdate = true;
        this.Refresh();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
        // Both paint hooks call Execute; whichever runs first clears needsUpdate, so the other
        // returns at once.
        Execute();
        base.OnPaint(e);
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
        Execute();
        base.OnPaintBackground(e);
    }

    public void Execute()
    {
        // Skips all work unless a setter has run since the last apply, so the skin lookups run
        // once per change rather than on every repaint.
        if (!needsUpdate)
        {
            return;
        }

        // The image falls back to the current BackgroundImage and the colors to SkinDocument.White
        // and SkinDocument.Ink when the name gives nothing.
        this.BackgroundImage = SkinDocument.GetImageOrDefault(GetBackgroundImagePath(), this.BackgroundImage);
        this.BackColor = SkinDocument.GetColorOrDefault(GetBackColorName(), SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(GetForeColorName(), SkinDocument.Ink);
        needsUpdate = false;
    }
}
#endregion
#region [ a numeric textbox with an upper limit ]
sealed class NumericTextBox : BorderedTextBox
{
    public bool allowDecimal = false;

    /// <summary>
    /// Upper limit that ExceedsMaximum checks digits against; 999 unless SetMaximum changes it.
    /// </summary>
    private double maximum = 999.0;

    public NumericTextBox()
    {
        this.KeyPress += HandleKeyPress;
        this.TextChanged += HandleTextChanged;
    }


    private void HandleTextChanged(object sender, EventArgs e)
    {

    }

    private bool ExceedsMaximum(char keyChar)
    {
        // Builds the text as it would look after the key, with the typed char replacing any
        // selection; e.g. "12" with the caret at the end and '5' typed gives "125", which is kept
        // under 999, while "999" plus '9' gives "9999" and is refused.
        string text = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, new string(keyChar, 1));

        Console.WriteLine(text);
        double num = quateza.client.Classes.Utils.Conversions.StringToDouble(text);
        return num > GetMaximum();
    }

    private void HandleKeyPress(object sender, KeyPressEventArgs e)
    {
        bool key = false;

        if (char.IsControl(e.KeyChar))
        {
            // Control characters such as backspace are always let through, so deleting is never
            // blocked by the maximum.
            key = true;
        }
        else if (char.IsDigit(e.KeyChar) && !ExceedsMaximum(e.KeyChar))
        {
            key = true;
        }
        else if ((e.KeyChar == '.' || e.KeyChar == ',') && GetAllowDecimal()
            && !(this.Text.Contains(StringResolver.GetString(-378126844)) || this.Text.Contains(StringResolver.GetString(-378116551))))
        {
            // A '.' or ',' passes only when decimals are allowed and the text contains neither
            // resolved separator string, so at most one separator gets in; it is not checked
            // against the maximum.
            key = true;
        }

        // Handled set to true swallows the character, so anything not accepted above never reaches
        // the text.
        e.Handled = !key;
    }

    public bool GetAllowDecimal()
    {
        return allowDecimal;
    }

    public void SetAllowDecimal(bool value)
    {
        allowDecimal = value;
    }

    public double GetMaximum()
    {
        return maximum;
    }

    public void SetMaximum(double value)
    {
        maximum = value;
    }
}
#endregion
#endregion
