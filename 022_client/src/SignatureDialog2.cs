/*
 * Runs one signature capture on an attached signature pad inside a borderless form laid over a
 * document view, and can check the captured biometric data before the caller accepts it. The
 * constructor opens the pad session and wires the pad's timeout and error events.
 * PositionOverDocument and SetBackgroundBitmaps then size the form, place it and copy document
 * pixels behind the capture area. Showing the form calls ButtonConfirm_Click, which starts signing
 * with device-specific screens; a sign on the pad or a confirm timeout reaches SignAreaClicked,
 * which finishes capture, stores a snapshot and may run PerformSignatureVerification on a worker
 * thread. HandleFormClosing and SignAreaClicked share _syncObject and _cancellationPending, so
 * capture is finished under one lock and a finish that arrives during closing is dropped.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using log4net;
using quateza.client.Classes;
using quateza.client.Classes.DeviceHandling;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.WinFormControls.Dialogs;

internal sealed class SignatureDialog2 : BaseForm
{
    /// <summary>
    /// Pad session opened in the constructor and used by every handler without a null check. A null
    /// session or any setup failure ends in DeviceSetupException, because the first use of the
    /// session inside the try throws.
    /// </summary>
    private readonly SignaturePadManager _deviceHandling;
    private string _signerName;
    /// <summary>
    /// Snapshot of the last capture, replaced on each pass through SignAreaClicked; null until the
    /// first capture completes.
    /// </summary>
    private SignatureSnapshot _newSigBio;
    private SignatureFieldModel _pdfSettings;
    /// <summary>
    /// Copy of the document pixels under the device control, cut in SetBackgroundBitmaps and used
    /// as the base of the tablet overlay image in ButtonConfirm_Click.
    /// </summary>
    private Bitmap _signBckGbitmap;
    /// <summary>
    /// Image and rectangle handed to StartSigningOnGx: either the page image with the field area,
    /// or the full background with the device control's area.
    /// </summary>
    private Bitmap _largeGuiBitmap;
    private Rectangle _largeGuiRectangle;
    private ImagePanel _subPanelExclamMarable;
    private FlatCheckBox _bioAuthControlCheckBox;
    private ImagePanel _panelAux;
    private HoverImageLabel _auxText;
    private ImagePanel _splitPanel;
    private HoverImageLabel _signingVerifyLabel;
    private ColumnLayout _tableLayoutPanel;
    private ImagePanel _panel_sign_1;
    private ColumnLayout _panel_box2;
    private ImagePanel _panelBio;
    private StyledFlowPanel _panelBtn;
    private ThemedButton.PrimaryStyle _buttonOk;
    private ThemedButton.GhostStyle _buttonCancel;
    private ThemedButton.MutedStyle _buttonConfirm;
    private ThemedButton.MutedStyle _buttonSkip;
    private ThemedButton.MutedStyle _buttonRetry;
    /// <summary>
    /// Status icons: the not-ok icon is the default and is used after failures; the ok icon is
    /// shown only when the verification result is timestamped.
    /// </summary>
    private Image _imageGuiNotOk = null;
    private Image _imageGuiOk = null;
    /// <summary>
    /// Volatile so that the value set in HandleFormClosing is read fresh by SignAreaClicked and not
    /// cached.
    /// </summary>
    private volatile bool _cancellationPending = false;
    /// <summary>
    /// Lock object around every FinishSignatureCapture call made by this form.
    /// </summary>
    private readonly object _syncObject = new object();
    private System.ComponentModel.IContainer components = null;

    public SignatureDialog2(PendingRequest request, SignatureFieldModel field, SealTemplate template) : base(request)
    {
        StartPosition = FormStartPosition.Manual;
        // Clears the snapshot before any control exists, so GetCurrentSession returns null until a
        // capture completes.
        PutNewSigBio(null);
        InitializeComponent();
        // Skip is offered only when the payload options allow skipping and the field is not
        // required. This visibility also picks the repeat image and the fifth pad area in
        // ButtonConfirm_Click.
        _buttonSkip.Visible = request.GetPayload().Options.IsSkipAllowed() && !field.IsFieldRequired();
        FormClosing += HandleFormClosing;
        _imageGuiNotOk = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378105957), null);
        _imageGuiOk = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378105950), null);
        if (_deviceHandling == null)
        {
            try
            {
                // Opens the pad session with the template's foreground color.
                _deviceHandling = SignaturePadManager.InitializeSession(template.GetForegroundColor());
                if (_deviceHandling?.GetDeviceControl() != null)
                {
                    DeviceControlBase device = _deviceHandling.GetDeviceControl();
                    // Signotec and ViewSonic pads have their connection opened here, the ViewSonic
                    // call with four null arguments; other device kinds go on without this step.
                    var signotec = device as IDeviceImplementationSignotecExtension;
                    if (signotec != null)
                    {
                        signotec.SignotecPadOpenConnection();
                    }
                    else
                    {
                        var viewSonic = device as IDeviceImplementationViewSonicPadExtension;
                        if (viewSonic != null)
                            viewSonic.ViewSonicPadOpenConnection(null, null, null, null);
                    }
                }

                // For StepOver pads the document-mode bitmap and bounds are pushed before each
                // capture; the same call recurs after moving, after a capture and before each new
                // capture.
                if (SignaturePadManager.IsStepOverSignPad())
                {
                    (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(SignaturePadManager.GetSignatureBitmap(),
                        SignaturePadManager.GetSignatureBounds(), string.Empty);
                }

                // The device control is fitted into _panelBio but stays hidden until
                // ButtonConfirm_Click shows it.
                _deviceHandling.FitDeviceControl(_panelBio, true);
                ((Control) _deviceHandling.GetDeviceControl()).Visible = false;
                // The confirm timeout finishes capture as if the sign area had been pressed, the
                // no-interaction timeout aborts the attempt, and communication errors report a
                // lost connection. HandleFormClosing detaches only the error handler.
                _deviceHandling.GetDeviceControl().SignatureFinishedTimeoutReached += ButtonConfirmTimeout;
                _deviceHandling.GetDeviceControl().NoUserInteractionTimeoutReached += Timeout;
                _deviceHandling.GetDeviceControl().DeviceCommunicationError += PadCommError;
            }
            catch (Exception ex)
            {
                // Any setup failure is logged here and replaced by DeviceSetupException without
                // the inner exception, so the cause can be found only in the log.
                Log.Error(StringResolver.GetString(-378107592), ex);
                throw new DeviceSetupException();
            }
        }

        _buttonConfirm.Text = Translator.Translate("information_VERIFY_ELECTRONIC_SIGNATURE");
        _buttonOk.Text = Translator.Translate(StringResolver.GetString(-378133771));
        _bioAuthControlCheckBox.Text = Translator.Translate("information_CONFIRM_BIOSIGNATURE_BEFORE_USE");
        _buttonCancel.Text = Translator.Translate("information_CANCEL");
        _buttonSkip.Text = Translator.Translate("information_REPEAT");
        _buttonRetry.Text = Translator.Translate("BiometricWindowsGui", StringResolver.GetString(-378106344));
        PutPdfSettings(field);
        // Signer name comes from the field label when it has one, else from the configured signer
        // name when that setting is non-empty, else it is empty.
        if (string.IsNullOrEmpty(field.GetLabel()))
        {
            if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetSettings().GetSignerNameSetting().Value))
                SetSignerName(AppConfiguration.GlobalConfig.GetConfiguredSignerName());
            else
                SetSignerName(string.Empty);
        }
        else
        {
            SetSignerName(field.GetLabel());
        }

        // Tablet, StepOver and Gx pads get the verify text and every other pad the sign text;
        // ButtonConfirm_Click repeats the same test.
        bool signRequestPending = _deviceHandling?.GetDeviceControl() != null &&
                                  (_deviceHandling.IsTabletSignPad() ||
                                   _deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl ||
                                   _deviceHandling.IsGxDevice());
        _signingVerifyLabel.Text = signRequestPending ? GetSigningVerifyTxt() : GetSigningBtnTxt();
        SignHelper.ConfigureCheckBox(_bioAuthControlCheckBox, field);
        // With no signer name verification cannot run, so the checkbox is disabled;
        // ButtonConfirm_Click also refuses a checked box with an empty name.
        if (string.IsNullOrEmpty(GetSignerName()))
            _bioAuthControlCheckBox.Enabled = false;
        // Capture starts on its own once the form is first shown, through
        // BiometricWindowsGuiShown.
        Shown += BiometricWindowsGuiShown;
        InitializeForm();
        _buttonRetry.Visible = false;
        _buttonConfirm.Enabled = true;
        _buttonConfirm.Visible = true;
        _bioAuthControlCheckBox.Visible = AppConfiguration.GlobalConfig.IsBioAuthCheckBoxVisible();
    }

    /// <summary>
    /// Logger for this class.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger("BiometricWindowsGui");

    /// <summary>
    /// Note placed under the signing text in ButtonConfirm_Click, after two line breaks.
    /// </summary>
    private string CreateConfirmViewImageFileNote()
    {
        return "\n\n" + Translator.Translate("BiometricWindowsGui", "information_IMAGE_FILE_ELECTRONIC_SIGNATURE_INFORMATION") + "\n";
    }

    /// <summary>
    /// The request's contents take precedence in all three text helpers; each falls back to a
    /// different translated text.
    /// </summary>
    private string GetSigningBtnTxt()
    {
        if (!string.IsNullOrEmpty(GetRequest().GetContents()))
            return GetRequest().GetContents();
        return Translator.Translate("BiometricWindowsGui", "information_SIGN_ELECTRONIC_DOCUMENT");
    }

    private string GetSigningVerifyTxt()
    {
        return !string.IsNullOrEmpty(GetRequest().GetContents()) ? GetRequest().GetContents() : Translator.Translate("BiometricWindowsGui", "information_VERIFY_ELECTRONIC_SIGNATURE");
    }

    /// <summary>
    /// Text shown on the label while verification runs.
    /// </summary>
    private string GetSigningVerificationMode()
    {
        return !string.IsNullOrEmpty(GetRequest().GetContents()) ? GetRequest().GetContents() : Translator.Translate("BiometricWindowsGui", "information_SIGN_VERIFICATION_MODE_TEXT");
    }

    public string GetSignerName()
    {
        return _signerName;
    }

    private void SetSignerName(string value)
    {
        _signerName = value;
    }

    public SignatureSnapshot GetCurrentSession()
    {
        return _newSigBio;
    }

    private void PutNewSigBio(SignatureSnapshot value)
    {
        _newSigBio = value;
    }

    /// <summary>
    /// Returns the signature field model passed to the constructor; the PDF payload is read through
    /// GetPendingRequest instead.
    /// </summary>
    public SignatureFieldModel GetRequest()
    {
        return _pdfSettings;
    }

    private void PutPdfSettings(SignatureFieldModel value)
    {
        _pdfSettings = value;
    }

    /// <summary>
    /// Resizes the form so that _splitPanel matches targetArea, then moves it. e and f are how much
    /// wider and taller the panel is than the target; a negative value makes the form grow.
    /// </summary>
    public void PositionOverDocument(Rectangle targetArea, int verticalOffset)
    {
        double e = _splitPanel.Width - targetArea.Width;
        double f = _splitPanel.Height - targetArea.Height;
        if (e != 0)
        {
            // A narrower target up to 400 wide keeps the form 400 wide and centres the capture
            // area with padding. Example: if the panel lays out 400 wide and the target is 300, e
            // is 100 and each side gets 50 pixels.
            if (e > 0 && targetArea.Width <= 400)
            {
                Width = 400;
                e = _splitPanel.Width - targetArea.Width;
                var a1 = (int)Math.Floor(e / 2);
                _splitPanel.Padding = new Padding(a1, 0, a1, 0);
            }
            else
            {
                // Otherwise the form changes by the difference, rounded up: panel 528, target 500
                // gives a form 28 narrower. SizeMismatchException follows when Windows Forms does
                // not apply the requested width exactly, as when a size limit holds.
                var c = (int)Math.Ceiling(e);
                var d = Width - c;
                Width -= c;
                if (Width != d)
                    throw new SizeMismatchException(StringResolver.GetString(-378095669));
            }
        }

        // Height follows the same rounding and check, with no minimum rule.
        if (f != 0)
        {
            var c = (int)Math.Ceiling(f);
            var d = Height - c;
            Height -= c;
            if (Height != d)
                throw new SizeMismatchException(StringResolver.GetString(-378095633));
        }

        // Moves the form so that _panelBio's top-left sits on the target location, subtracting
        // each nested container's offset; verticalOffset is an extra vertical shift added on top.
        var g = new Point(targetArea.Location.X, targetArea.Location.Y);
        g.X = g.X - _tableLayoutPanel.Location.X - _splitPanel.Location.X - _panelBio.Location.X;
        g.Y = g.Y - _tableLayoutPanel.Location.Y - _splitPanel.Location.Y - _panelBio.Location.Y + verticalOffset;
        Location = g;
        // After the move the StepOver document mode is applied again and the device control
        // refitted to the resized panel.
        if (SignaturePadManager.IsStepOverSignPad())
        {
            (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(SignaturePadManager.GetSignatureBitmap(),
                SignaturePadManager.GetSignatureBounds(), string.Empty);
        }

        _deviceHandling.FitDeviceControl(_panelBio, true);
    }

    public void SetBackgroundBitmaps(Bitmap background, Rectangle signatureArea, Bitmap pageImage, Rectangle fieldArea)
    {
        // The part of the document bitmap behind the split panel, in bitmap coordinates where signatureArea is
        // the viewer's offset. Clone throws if this rectangle reaches outside background.
        var c_pdfViewClientRect = new Rectangle(signatureArea.X + _tableLayoutPanel.Location.X + _splitPanel.Location.X,
            signatureArea.Y + _tableLayoutPanel.Location.Y + _splitPanel.Location.Y, _splitPanel.Width,
            _splitPanel.Height);
        // The split panel shows the cut-out stretched behind it, so the document is seen around
        // the capture area.
        _splitPanel.BackgroundImageLayout = ImageLayout.Stretch;
        _splitPanel.BackgroundImage = background.Clone(c_pdfViewClientRect, background.PixelFormat);
        _panelBio.BackColor = System.Drawing.Color.Transparent;
        _panelBio.SetBackColorKey(StringResolver.GetString(-378127642));
        // Area of the device control inside the same document bitmap, adding the offsets of
        // _panelBio and of the control itself to the first rectangle.
        var c_signControlCanvasClientRect = new Rectangle(
            c_pdfViewClientRect.X + _panelBio.Location.X +
            ((Control) _deviceHandling.GetDeviceControl()).Location.X,
            c_pdfViewClientRect.Y + _panelBio.Location.Y +
            ((Control) _deviceHandling.GetDeviceControl()).Location.Y,
            ((Control) _deviceHandling.GetDeviceControl()).Width,
            ((Control) _deviceHandling.GetDeviceControl()).Height);
        _signBckGbitmap = background.Clone(c_signControlCanvasClientRect, background.PixelFormat);
        // With no page image or an empty field area, the Gx device gets the background and the
        // control's rectangle instead.
        if (pageImage == null || fieldArea == Rectangle.Empty)
        {
            _largeGuiBitmap = background;
            _largeGuiRectangle = c_signControlCanvasClientRect;
        }
        else
        {
            _largeGuiBitmap = pageImage;
            _largeGuiRectangle = fieldArea;
        }

        // The control receives its own copy, separate from the bitmap kept in _signBckGbitmap for
        // overlays.
        var c_signControlBackgroundImage = _signBckGbitmap.Clone(
            new Rectangle(0, 0, _signBckGbitmap.Width, _signBckGbitmap.Height),
            _signBckGbitmap.PixelFormat);
        ((Control) _deviceHandling.GetDeviceControl()).BackgroundImageLayout = ImageLayout.Stretch;
        ((Control) _deviceHandling.GetDeviceControl()).BackgroundImage = c_signControlBackgroundImage;
    }

    /// <summary>
    /// Runs on every close: cancel, skip, Escape, OK and lost connection. Errors are logged and
    /// swallowed, and the close is never cancelled.
    /// </summary>
    private void HandleFormClosing(object sender, FormClosingEventArgs e)
    {
        try
        {
            // Set before anything else so that a capture finishing on another path returns early
            // in SignAreaClicked.
            _cancellationPending = true;
            // Detached first so a communication error during shutdown no longer raises message
            // boxes.
            _deviceHandling.GetDeviceControl().DeviceCommunicationError -= PadCommError;
            // Shares the lock with SignAreaClicked, so a capture is never finished twice at
            // once.
            lock (_syncObject)
            {
                // Only a capture still in progress is finished; for StepOver pads the on-pad
                // confirm dialog is switched off first.
                if (_deviceHandling.GetDeviceControl().State != States.Idle)
                {
                    if (_deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl)
                        (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl)
                            .StepOverConfigureSignConfirmDialog(false, 0);
                    _deviceHandling.FinishSignatureCapture();
                }
            }
        }
        catch (Exception ex)
        {
            Log.Error("Unable to close BioSig device handling resources.", ex);
        }
    }

    /// <summary>
    /// Each pad-area handler first calls ShowSignatureImage on the session, then acts; cancel ends
    /// the dialog with Cancel.
    /// </summary>
    private void CancelClicked(object sender, ClickableArea area)
    {
        _deviceHandling.ShowSignatureImage();
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Retry restarts capture through the same path as the confirm button.
    /// </summary>
    private void RetryAreaClicked(object sender, ClickableArea area)
    {
        _deviceHandling.ShowSignatureImage();
        ButtonConfirm_Click(_buttonConfirm, EventArgs.Empty);
    }

    /// <summary>
    /// Rotate flips the pad and restarts capture through RotatePadAndRestart.
    /// </summary>
    private void RotateAreaClicked(object sender, ClickableArea area)
    {
        _deviceHandling.ShowSignatureImage();
        RotatePadAndRestart(null, EventArgs.Empty);
    }

    /// <summary>
    /// Reached from the pad's sign area and from the confirm timeout. Finishes capture, stores a
    /// snapshot, checks it holds biometric data when required, optionally verifies it, then sets
    /// the buttons for the outcome.
    /// </summary>
    private void SignAreaClicked(object sender, ClickableArea area)
    {
        _deviceHandling.ShowSignatureImage();
        var captured = false;
        bool finished;
        try
        {
            // The value from FinishSignatureCapture is passed unchanged into the snapshot.
            int confirmResult;
            lock (_syncObject)
            {
                confirmResult = _deviceHandling.FinishSignatureCapture();
            }

            // If closing began while capture was finishing, nothing else runs: no snapshot is
            // taken and no message is shown.
            if (_cancellationPending) return;

            // StepOver pads in confirm mode ask the signer on the device: Ok goes on, Repeat
            // restarts capture, any other answer cancels and closes.
            if (_deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl &&
                _deviceHandling.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm)
            {
                switch ((_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl)
                    .StepOverLastSignConfirmDialogResult)
                {
                    case UserClicked.Ok:
                        break;
                    case UserClicked.Repeat:
                        RetryAreaClicked(null, null);
                        return;
                    default:
                        CancelClicked(null, null);
                        return;
                }
            }

            // Sets the StepOver document mode again, ready for the next capture.
            if (SignaturePadManager.IsStepOverSignPad())
                (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl)
                    .StepOverSetNextSignatureDocMode(SignaturePadManager.GetSignatureBitmap(),
                        SignaturePadManager.GetSignatureBounds(), string.Empty);

            // Biometric data counts as required unless a setting turns it off; a missing global
            // config, settings object or setting all count as required. Example: a setting present
            // and false accepts a snapshot with no XML document.
            var requireBioData = AppConfiguration.GlobalConfig?.GetSettings()?.GetRequireBiometricData() == null ||
                                 AppConfiguration.GlobalConfig.GetSettings().GetRequireBiometricData().Value_AsBool;
            PutNewSigBio(SignatureSnapshot.Capture(_deviceHandling.GetDeviceControl(), confirmResult));
            captured = !requireBioData || GetCurrentSession().GetXmlDocument() != null;
        }
        catch (Exception e)
        {
            Log.Error(" ReadSignatureResults()  failed", e);
            captured = false;
        }

        if (!captured)
        {
            Log.Error(StringResolver.GetString(-378107761));
            MessageBoxes.Show(this,
                Translator.Translate("BiometricWindowsGui", StringResolver.GetString(-378107739)),
                Translator.Translate(StringResolver.GetString(-378134101)), MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
            // After a failed capture the confirm button is enabled with the sign text and OK stays
            // disabled, so the user can start again.
            AbortBiometricAuthentication(false, false);
        }
        else
        {
            // finished stays false whenever verification leaves the next step to the user.
            finished = false;
            _signingVerifyLabel.Text = GetSigningVerificationMode();
            try
            {
                Cursor = Cursors.WaitCursor;
                // With the checkbox unchecked, verification is skipped and the capture counts as
                // finished.
                if (_bioAuthControlCheckBox.Checked)
                {
                    var bioAuthMode = SignaturePadManager.GetActiveInstance().GetBioAuthConfirmMode();
                    var vRet = PerformSignatureVerification(GetSignerName(), GetCurrentSession());
                    // 0 means neither flag was set: in retryCancelOnTablet mode the pad shows a
                    // retry or cancel screen wired to the matching handlers, otherwise OK stays
                    // disabled. 1, also returned on any error, shows the idle screen. 2 finishes.
                    switch (vRet)
                    {
                        case 0:
                            if (bioAuthMode == BioAuthConfirmEnum.retryCancelOnTablet)
                            {
                                var workMenu = _deviceHandling.GetRetryCancelLayout();
                                workMenu.GetFirstArea().AreaClicked += RetryAreaClicked;
                                workMenu.GetSecondArea().AreaClicked += CancelClicked;
                                // The retry image is disposed when the using block ends, right
                                // after it has been handed to PerformStartWaitingForConfirmation.
                                using (var retryImg = _deviceHandling.RenderDeviceImage(ScreenImageKind.retryCancelImage,
                                    StringResolver.GetString(-378107060)))
                                    _deviceHandling.GetDeviceControl().PerformStartWaitingForConfirmation(retryImg,
                                        workMenu.GetAreas());
                                _buttonConfirm.Enabled = true;
                            }
                            else
                            {
                                AbortBiometricAuthentication(false, true);
                            }

                            break;
                        case 1:
                            _deviceHandling.ShowIdleInformation();
                            break;
                        case 2:
                            finished = true;
                            break;
                    }
                }
                else
                    finished = true;
            }
            finally
            {
                Cursor = Cursors.Default;
            }

            // On success the pad shows the thank-you screen and OK is enabled; Gx devices and
            // on-pad confirmation set the OK result at once, other pads wait for OK or Return.
            if (finished)
            {
                _deviceHandling.ShowThankYouInformation();
                AbortBiometricAuthentication(true, true);
                if (_deviceHandling.IsGxDevice() ||
                    _deviceHandling.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm)
                    ButtonOk_Click(this, new EventArgs());
            }
        }
    }

    /// <summary>
    /// Runs when no user input arrives within the sign timeout. The message gives the timeout in
    /// whole seconds by integer division: 45500 ms shows as 45.
    /// </summary>
    private void Timeout(object sender)
    {
        _deviceHandling.ShowIdleInformation();
        _subPanelExclamMarable.BackgroundImage = _imageGuiNotOk;
        _auxText.Text = Translator.Translate("BiometricWindowsGui", "information_BIOSIG_SIGNPAD_NO_USER_EVENTS_TIMEOUT_IN_SECOND",
            new[] { (_deviceHandling.GetSignTimeout() / 1000u).ToString() });
        _panelAux.Visible = true;
        AbortBiometricAuthentication(false, false);
    }

    private void ButtonConfirmTimeout(object sender)
    {
        SignAreaClicked(null, null);
    }

    /// <summary>
    /// If the form is visible and the event arrives off the UI thread, ThrowingDelegate runs
    /// through Invoke and closes the form; otherwise only the message is shown and the form stays
    /// open.
    /// </summary>
    private void PadCommError(object sender, Exception ex)
    {
        Log.Error("Pad communication Error occured", ex);
        if (Visible && InvokeRequired)
            Invoke(new MethodInvoker(ThrowingDelegate));
        else
            MessageBoxes.Show(this,
                Translator.Translate("SIGSDKERR_BIOMETRIC_body_pad_connection_lost"), "Pad Connection Lost", MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
    }

    /// <summary>
    /// Resets the buttons after an attempt: confirm is always enabled, its text follows
    /// vericationResult, and OK is enabled only when succeeded is true.
    /// </summary>
    private void AbortBiometricAuthentication(bool succeeded, bool vericationResult)
    {
        _buttonConfirm.Enabled = true;
        if (vericationResult)
            _buttonConfirm.Text = Translator.Translate("information_REPEAT_VERIFICATION");
        else
            _buttonConfirm.Text = Translator.Translate("information_VERIFY_ELECTRONIC_SIGNATURE");
        _buttonOk.Enabled = succeeded;
    }

    /// <summary>
    /// Returns 0, 1 or 2 as read in SignAreaClicked. The parse runs on a worker thread while
    /// ShowWaitDialog keeps the caller waiting until HideWaitDialog is invoked.
    /// </summary>
    private int PerformSignatureVerification(string signText, SignatureSnapshot newSigBio)
    {
        var state = new SignTaskState();
        state.signerName = signText;
        state.session    = newSigBio;
        state.owner      = this;
        // Clears the status strip and hides retry before waiting, so the previous result is not
        // left on screen.
        _panelAux.Visible    = false;
        _buttonRetry.Visible = false;
        _auxText.Text        = string.Empty;
        _subPanelExclamMarable.BackgroundImage = _imageGuiNotOk;
        try
        {
            var arg         = new SignTask();
            arg.taskState   = state;
            arg.signResult  = null;
            arg.signError   = null;
            ShowWaitDialog(string.Empty, new MethodInvoker(arg.StartSignThread));
            // Results are read only after ShowWaitDialog returns, so the worker must have
            // written them by then.
            if (arg.signError != null)
                throw new ApplicationException("SigDll Call Error", arg.signError);
            // When the parse returns a document, it replaces the XML held by the snapshot.
            if (arg.signResult.GetDocument() != null)
                arg.taskState.session.SetXmlDocument(arg.signResult.GetDocument());
            // Timestamped is checked before long-term, so a result with both flags set returns 2.
            _subPanelExclamMarable.BackgroundImage = arg.signResult.GetIsTimestamped() ? _imageGuiOk : _imageGuiNotOk;
            _auxText.Text = arg.signResult.GetIdentifier();
            _panelAux.Visible = true;
            _subPanelExclamMarable.Visible = true;
            if (arg.signResult.GetIsTimestamped())
                return 2;
            if (arg.signResult.GetIsLongTerm())
            {
                // When retry is not disabled by configuration, OK and confirm are hidden and only
                // retry remains.
                if (AppConfiguration.GlobalConfig.GetSettings().GetVerification().GetRetryDisabled().Value_AsBool)
                    _buttonRetry.Visible = false;
                else
                    SwitchButtonsRepeatShow();
                return 1;
            }

            return 0;
        }
        catch (Exception ex)
        {
            Log.Error("PerformSignatureVerification error.", ex);
            _auxText.Text     = Translator.Translate("BiometricWindowsGui", "information_FAILED_TO_PERFORM_BIO_SIG_ACTION");
            _panelAux.Visible = true;
            return 1;
        }
    }

    /// <summary>
    /// Activate and Refresh run before capture starts because ButtonConfirm_Click runs
    /// synchronously on this thread.
    /// </summary>
    private void BiometricWindowsGuiShown(object sender, EventArgs e)
    {
        Activate();
        Refresh();
        ButtonConfirm_Click(_buttonConfirm, EventArgs.Empty);
    }

    /// <summary>
    /// Starts or restarts a capture; called on Shown, from the confirm button, from Space, from the
    /// retry area and after a rotation.
    /// </summary>
    private void ButtonConfirm_Click(object sender, EventArgs e)
    {
        // A checked verification box needs a signer name; without one only a message is shown and
        // no capture starts.
        if (_bioAuthControlCheckBox.Checked && GetSignerName().Length == 0)
        {
            MessageBoxes.Show(this, Translator.Translate("BiometricWindowsGui", "SIGSDKERR_BIOMETRIC_ERROR_NO_USERENTER"),
                                                Translator.Translate("information_INFORMATION"), MessageBoxButtons.OK,
                                                MessageBoxIcon.Asterisk);
        }
        else
        {
            try
            {
                // During capture OK and confirm stay disabled until SignAreaClicked, a timeout or
                // a start error enables them again.
                _buttonConfirm.Text = Translator.Translate("information_REPEAT_VERIFICATION");
                _buttonOk.Enabled = false;
                _panelAux.Visible = false;
                _buttonRetry.Visible = false;
                _buttonConfirm.Enabled = false;
                bool signRequestPending = _deviceHandling?.GetDeviceControl() != null &&
                            (_deviceHandling.IsTabletSignPad() ||
                             _deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl ||
                             _deviceHandling.IsGxDevice());
                _signingVerifyLabel.Text =
                    (signRequestPending ? GetSigningVerifyTxt() : GetSigningBtnTxt()) +
                    CreateConfirmViewImageFileNote();
                ((Control)_deviceHandling.GetDeviceControl()).Visible = true;
                ((Control)_deviceHandling.GetDeviceControl()).BringToFront();
                // StepOver pads in document mode get that mode set again; otherwise any running
                // capture is cancelled first, and StepOver controls return to default mode.
                if (SignaturePadManager.IsStepOverSignPad())
                    (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(
                        SignaturePadManager.GetSignatureBitmap(),
                        SignaturePadManager.GetSignatureBounds(), string.Empty);
                else
                {
                    if (_deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl)
                        (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDefaultMode();
                    _deviceHandling.GetDeviceControl().PerformCancel();
                }

                // A splash image is rendered only for tablets and is disposed in the finally block
                // once signing has started.
                Image workSplashImage = null;
                try
                {
                    ClickableAreaSet workMenu;
                    if (_deviceHandling.IsTabletSignPad())
                    {
                        // The repeat variant is used only when skipping is allowed, which matches
                        // _buttonSkip.Visible.
                        var confirmImage = _buttonSkip.Visible
                            ? ScreenImageKind.repeatImage
                            : ScreenImageKind.defaultImage;
                        // In confirm mode the tablet overlay is the repeat or default image,
                        // otherwise the no-confirm image; it is drawn with the signing text over
                        // _signBckGbitmap.
                        workSplashImage =
                            _deviceHandling.RenderImageOverlay(
                                _deviceHandling.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm
                                    ? confirmImage
                                    : ScreenImageKind.noConfirmImage,
                                GetSigningBtnTxt(), _signBckGbitmap);
                    }

                    workMenu = null;
                    // && binds tighter than ||, so Gx devices always get the full layout and
                    // tablets only in confirm mode.
                    if (_deviceHandling.IsGxDevice() ||
                        _deviceHandling.IsTabletSignPad() &&
                        _deviceHandling.GetSignConfirmation() ==
                        SignConfirmationEnum.waitForConfirm)
                    {
                        // Areas: first signs, second retries, third cancels; a fourth, when
                        // present, rotates and a fifth, when present, skips.
                        workMenu = _deviceHandling.CreateSignLayout(_buttonSkip.Visible);
                        workMenu.GetFirstArea().AreaClicked += SignAreaClicked;
                        workMenu.GetSecondArea().AreaClicked += RetryAreaClicked;
                        workMenu.GetThirdArea().AreaClicked += CancelClicked;
                        if (workMenu.GetFourthArea() != null)
                            workMenu.GetFourthArea().AreaClicked += RotateAreaClicked;
                        if (workMenu.GetFifthArea() != null)
                            workMenu.GetFifthArea().AreaClicked += (_, clickableArea) =>
                            {
                                _deviceHandling.ShowSignatureImage();
                                ButtonSkip_Click(null, null);
                            };

                        // Both start paths bind the PDF bytes through CreateHashBinding; a
                        // background from SignaturePadManager takes precedence over the tablet
                        // splash.
                        if (_deviceHandling.IsGxDevice())
                            _deviceHandling.StartSigningOnGx(_largeGuiBitmap, _largeGuiRectangle, workMenu != null ? workMenu.GetAllAreas() : null, SignaturePadManager.CreateHashBinding(GetPendingRequest().GetPayload().PdfFile.Data));
                        else
                            _deviceHandling.StartSigning(SignaturePadManager.GetBackgroundImage() ?? workSplashImage, workMenu != null ? workMenu.GetAllAreas() : null, SignaturePadManager.CreateHashBinding(GetPendingRequest().GetPayload().PdfFile.Data));
                    }
                    else
                    {
                        // All other cases rely on timeouts to end capture; tablets get only the
                        // rotate area from the timeout layout.
                        if (_deviceHandling.IsTabletSignPad())
                        {
                            workMenu = _deviceHandling.CreateSignTimeoutLayout();
                            if (workMenu.GetFourthArea() != null)
                                workMenu.GetFourthArea().AreaClicked += RotateAreaClicked;
                        }

                        // The StepOver on-pad confirm dialog is switched on only in confirm mode,
                        // with 60 as its second argument.
                        if (_deviceHandling.GetDeviceControl() is StepOverSignPadDeviceControl)
                        {
                            var del = _deviceHandling.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm;
                            (_deviceHandling.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverConfigureSignConfirmDialog(
                                del, 60);
                        }

                        // The area array holds only the fourth area, which is null when the layout
                        // has none.
                        _deviceHandling.StartSigningWithTimeouts(SignaturePadManager.GetBackgroundImage() ?? workSplashImage,
                            workMenu != null
                                ? new ClickableArea[]
                                {
                                    workMenu.GetFourthArea()
                                }
                                : null, _deviceHandling.GetSignTimeout(),
                            _deviceHandling.GetConfirmTimeout(), SignaturePadManager.CreateHashBinding(GetPendingRequest().GetPayload().PdfFile.Data));
                    }
                }
                finally
                {
                    if (workSplashImage != null)
                        workSplashImage.Dispose();
                }
            }
            catch (Exception exc)
            {
                Log.Error("JSigPdfDll call failed", exc);
                MessageBoxes.Show(this, Translator.Translate("SIGSDKERR_BIOMETRIC_body_pad_connection_lost"), Translator.Translate(StringResolver.GetString(-378134101)),
                                                    MessageBoxButtons.OK, MessageBoxIcon.Hand);
                ((Control)_deviceHandling.GetDeviceControl()).Visible = false;
                _buttonOk.Enabled = false;
                _buttonConfirm.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Sets the OK result and nothing more; Close is not called here.
    /// </summary>
    private void ButtonOk_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
    }

    private void DelegateCancel(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Cancel;
        Close();
    }

    /// <summary>
    /// Opens the SignHelper dialog with the signer name, then brings back the buttons that
    /// SwitchButtonsRepeatShow hid.
    /// </summary>
    private void ButtonRetry_Click(object sender, EventArgs e)
    {
        SignHelper.ShowSignDialog(this, GetSignerName());
        _buttonConfirm.Enabled = true;
        _buttonRetry.Visible = false;
        _buttonOk.Visible = true;
        _buttonConfirm.Visible = true;
    }

    /// <summary>
    /// Used after a long-term result: OK and confirm are hidden and only retry is left.
    /// </summary>
    private void SwitchButtonsRepeatShow()
    {
        _buttonOk.Visible = false;
        _buttonConfirm.Visible = false;
        _buttonRetry.Visible = true;
    }

    /// <summary>
    /// Return accepts only while OK is enabled; Escape always cancels; Space restarts capture while
    /// confirm is enabled, except inside a TextBox, where it stays a typed space.
    /// </summary>
    protected override void HandlePageKeys(Keys keyData, Control c, ref bool handled)
    {
        try
        {
            if (c == null) c = this;
            if (keyData == Keys.Return && _buttonOk.Enabled)
            {
                ButtonOk_Click(_buttonOk, EventArgs.Empty);
            }
            else if (keyData == Keys.Escape)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
            else if (keyData == Keys.Space && _buttonConfirm.Enabled && !(c is TextBox))
            {
                ButtonConfirm_Click(null, null);
            }
        }
        catch (Exception exc)
        {
            Log.Error("Failed to react to keystroke", exc);
            SignHelper.ShowMessageSafe(this, "Failed to react to keystroke: " + exc.Message + "\n\nWhen this problem persists, restart the application.");
        }
    }

    /// <summary>
    /// Cancels the capture, turns the pad by 180 degrees (none and 180 swap, 90 and 270 swap), then
    /// restarts capture; any other value keeps the rotation.
    /// </summary>
    private void RotatePadAndRestart(object sender, EventArgs e)
    {
        _deviceHandling.GetDeviceControl().PerformCancel();
        switch (_deviceHandling.GetDeviceControl().AbsoluteClockwiseRotation)
        {
            case ClockwiseRotation.NoRotation:
                _deviceHandling.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By180Degrees;
                break;
            case ClockwiseRotation.By90Degrees:
                _deviceHandling.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By270Degrees;
                break;
            case ClockwiseRotation.By180Degrees:
                _deviceHandling.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.NoRotation;
                break;
            case ClockwiseRotation.By270Degrees:
                _deviceHandling.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By90Degrees;
                break;
        }
        ButtonConfirm_Click(null, null);
    }

    private void ButtonSkip_Click(object sender, EventArgs e)
    {
        DialogResult = DialogResult.Ignore;
        Close();
    }

    protected override void Dispose(bool disposing)
    {
        // Disposes only the designer container before the base form.
        if (disposing && components != null) components.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        _bioAuthControlCheckBox = new FlatCheckBox();
        _splitPanel = new ImagePanel();
        _panelBio = new ImagePanel();
        _panelAux = new ImagePanel();
        _auxText = new HoverImageLabel();
        _subPanelExclamMarable = new ImagePanel();
        _signingVerifyLabel = new HoverImageLabel();
        _tableLayoutPanel = new ColumnLayout();
        _panelBtn = new StyledFlowPanel();
        _buttonOk = new ThemedButton.PrimaryStyle();
        _buttonConfirm = new ThemedButton.MutedStyle();
        _buttonCancel = new ThemedButton.GhostStyle();
        _buttonSkip = new ThemedButton.MutedStyle();
        _buttonRetry = new ThemedButton.MutedStyle();
        _panel_box2 = new ColumnLayout();
        _panel_sign_1 = new ImagePanel();
        _splitPanel.SuspendLayout();
        _panelAux.SuspendLayout();
        _tableLayoutPanel.SuspendLayout();
        _panelBtn.SuspendLayout();
        _panel_box2.SuspendLayout();
        _panel_sign_1.SuspendLayout();
        SuspendLayout();
        //
        // _bioAuthControlCheckBox
        //
        _bioAuthControlCheckBox.Anchor = AnchorStyles.Left;
        _bioAuthControlCheckBox.AutoSize = true;
        _bioAuthControlCheckBox.BackColor = SkinDocument.LightGray;
        _bioAuthControlCheckBox.SetBackColorKey(StringResolver.GetString(-378095732));
        _bioAuthControlCheckBox.Enabled = false;
        _bioAuthControlCheckBox.ForeColor = SkinDocument.Ink;
        _bioAuthControlCheckBox.SetForeColorKey(StringResolver.GetString(-378126767));
        _bioAuthControlCheckBox.Location = new System.Drawing.Point(9, 6);
        _bioAuthControlCheckBox.Name = "BioAuthControlCheckBox";
        _bioAuthControlCheckBox.Size = new Size(86, 17);
        _bioAuthControlCheckBox.TabIndex = 5;
        _bioAuthControlCheckBox.Text = StringResolver.GetString(-378130476);
        _bioAuthControlCheckBox.UseVisualStyleBackColor = false;
        //
        // _splitPanel
        //
        _splitPanel.BackColor = SkinDocument.White;
        _splitPanel.SetBackColorKey(StringResolver.GetString(-378126756));
        _splitPanel.SetImageKey(string.Empty);
        _splitPanel.Controls.Add(_panelBio);
        _splitPanel.Dock = DockStyle.Fill;
        _splitPanel.ForeColor = SkinDocument.Ink;
        _splitPanel.SetForeColorKey(StringResolver.GetString(-378126767));
        _splitPanel.Location = new System.Drawing.Point(0, 40);
        _splitPanel.Margin = new Padding(0);
        _splitPanel.Name = "_splitPanel";
        _splitPanel.Size = new Size(528, 218);
        _splitPanel.TabIndex = 8;
        //
        // _panelBio
        //
        _panelBio.BackColor = SkinDocument.White;
        _panelBio.SetBackColorKey(StringResolver.GetString(-378126756));
        _panelBio.SetImageKey(string.Empty);
        _panelBio.Dock = DockStyle.Fill;
        _panelBio.ForeColor = SkinDocument.Ink;
        _panelBio.SetForeColorKey(StringResolver.GetString(-378126767));
        _panelBio.Location = new System.Drawing.Point(0, 0);
        _panelBio.Margin = new Padding(0);
        _panelBio.Name = "_panelBio";
        _panelBio.Size = new Size(528, 218);
        _panelBio.TabIndex = 9;
        //
        // _panelAux
        //
        _panelAux.BackColor = SkinDocument.SlateDark;
        _panelAux.SetBackColorKey(StringResolver.GetString(-378095687));
        _panelAux.SetImageKey(string.Empty);
        _panelAux.Controls.Add(_auxText);
        _panelAux.Controls.Add(_subPanelExclamMarable);
        _panelAux.Dock = DockStyle.Fill;
        _panelAux.ForeColor = SkinDocument.Ink;
        _panelAux.SetForeColorKey(StringResolver.GetString(-378126767));
        _panelAux.Location = new System.Drawing.Point(0, 0);
        _panelAux.Name = "_panelAux";
        _panelAux.Size = new Size(528, 40);
        _panelAux.TabIndex = 2;
        _panelAux.Visible = false;
        //
        // _auxText
        //
        _auxText.Anchor = AnchorStyles.Left | AnchorStyles.Right;
        _auxText.AutoEllipsis = true;
        _auxText.BackColor = SkinDocument.SlateDark;
        _auxText.SetBackColorName(StringResolver.GetString(-378095687));
        _auxText.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        _auxText.ForeColor = SkinDocument.White;
        _auxText.SetForeColorName(StringResolver.GetString(-378096060));
        _auxText.Location = new System.Drawing.Point(37, 1);
        _auxText.Name = "_errMsgText";
        _auxText.Size = new Size(488, 38);
        _auxText.TabIndex = 3;
        _auxText.Text = "_errMsgText";
        _auxText.TextAlign = ContentAlignment.MiddleLeft;
        //
        // _subpanelExclamMarable
        //
        _subPanelExclamMarable.Anchor = AnchorStyles.Left;
        _subPanelExclamMarable.BackColor = SkinDocument.SlateDark;
        _subPanelExclamMarable.SetBackColorKey(StringResolver.GetString(-378095687));
        _subPanelExclamMarable.SetImageKey(string.Empty);
        _subPanelExclamMarable.BackgroundImageLayout = ImageLayout.Center;
        _subPanelExclamMarable.ForeColor = SkinDocument.Ink;
        _subPanelExclamMarable.SetForeColorKey(StringResolver.GetString(-378126767));
        _subPanelExclamMarable.Location = new System.Drawing.Point(6, 9);
        _subPanelExclamMarable.Name = "_subpanelExclamMarable";
        _subPanelExclamMarable.Size = new Size(25, 23);
        _subPanelExclamMarable.TabIndex = 13;
        //
        // _signingVerifyLabel
        //
        _signingVerifyLabel.AutoEllipsis = true;
        _signingVerifyLabel.BackColor = SkinDocument.SlateDark;
        _signingVerifyLabel.SetBackColorName(StringResolver.GetString(-378095687));
        _signingVerifyLabel.Dock = DockStyle.Fill;
        _signingVerifyLabel.Font = new Font("Microsoft Sans Serif", 11.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        _signingVerifyLabel.ForeColor = SkinDocument.White;
        _signingVerifyLabel.SetForeColorName(StringResolver.GetString(-378096060));
        _signingVerifyLabel.Location = new System.Drawing.Point(0, 0);
        _signingVerifyLabel.Name = "_signingVerifyLabel";
        _signingVerifyLabel.Size = new Size(528, 40);
        _signingVerifyLabel.TabIndex = 23;
        _signingVerifyLabel.TextAlign = ContentAlignment.MiddleLeft;
        _signingVerifyLabel.Padding = new Padding(10, 0, 0, 0);
        //
        // _tableLayoutPanel
        //
        _tableLayoutPanel.BackColor = SkinDocument.White;
        _tableLayoutPanel.SetBackColorName(StringResolver.GetString(-378126756));
        _tableLayoutPanel.ColumnCount = 1;
        _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        _tableLayoutPanel.Controls.Add(_panelBtn, 0, 2);
        _tableLayoutPanel.Controls.Add(_panel_box2, 0, 0);
        _tableLayoutPanel.Controls.Add(_splitPanel, 0, 1);
        _tableLayoutPanel.Dock = DockStyle.Fill;
        _tableLayoutPanel.ForeColor = SkinDocument.Ink;
        _tableLayoutPanel.SetForeColorName(StringResolver.GetString(-378126767));
        _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
        _tableLayoutPanel.Margin = new Padding(0);
        _tableLayoutPanel.Name = "_tableLayoutPanel";
        _tableLayoutPanel.RowCount = 3;
        _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f));
        _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 30f));
        _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
        _tableLayoutPanel.Size = new Size(528, 288);
        _tableLayoutPanel.TabIndex = 24;
        //
        // _panelBtn
        //
        _panelBtn.BackColor = SkinDocument.LightGray;
        _panelBtn.SetBackColorName(StringResolver.GetString(-378095732));
        _panelBtn.SetBackgroundImagePath(string.Empty);
        _panelBtn.Controls.Add(_buttonOk);
        _panelBtn.Controls.Add(_buttonConfirm);
        _panelBtn.Controls.Add(_buttonCancel);
        _panelBtn.Controls.Add(_buttonSkip);
        _panelBtn.Controls.Add(_buttonRetry);
        _panelBtn.Controls.Add(_bioAuthControlCheckBox);
        _panelBtn.Dock = DockStyle.Fill;
        _panelBtn.FlowDirection = FlowDirection.RightToLeft;
        _panelBtn.ForeColor = SkinDocument.Ink;
        _panelBtn.SetForeColorName(StringResolver.GetString(-378126767));
        _panelBtn.Location = new System.Drawing.Point(0, 258);
        _panelBtn.Margin = new Padding(0);
        _panelBtn.Name = "_panelBtn";
        _panelBtn.Size = new Size(528, 30);
        _panelBtn.TabIndex = 25;
        //
        // _buttonOk
        //
        _buttonOk.Anchor = AnchorStyles.None;
        _buttonOk.AutoSize = true;
        _buttonOk.Location = new System.Drawing.Point(445, 3);
        _buttonOk.Name = StringResolver.GetString(-378130718);
        _buttonOk.Size = new Size(80, 23);
        _buttonOk.TabIndex = 17;
        _buttonOk.Text = StringResolver.GetString(-378130949);
        _buttonOk.UseVisualStyleBackColor = false;
        _buttonOk.Click += ButtonOk_Click;
        //
        // _buttonConfirm
        //
        _buttonConfirm.Anchor = AnchorStyles.None;
        _buttonConfirm.AutoSize = true;
        _buttonConfirm.Location = new System.Drawing.Point(359, 3);
        _buttonConfirm.Name = StringResolver.GetString(-378107189);
        _buttonConfirm.Size = new Size(80, 23);
        _buttonConfirm.TabIndex = 22;
        _buttonConfirm.Text = "Sign";
        _buttonConfirm.UseVisualStyleBackColor = false;
        _buttonConfirm.Click += ButtonConfirm_Click;
        //
        // _buttonCancel
        //
        _buttonCancel.Anchor = AnchorStyles.None;
        _buttonCancel.AutoSize = true;
        _buttonCancel.Location = new System.Drawing.Point(273, 3);
        _buttonCancel.Name = "_buttonCancel";
        _buttonCancel.Size = new Size(80, 23);
        _buttonCancel.TabIndex = 16;
        _buttonCancel.Text = StringResolver.GetString(-378130897);
        _buttonCancel.UseVisualStyleBackColor = false;
        _buttonCancel.Click += DelegateCancel;
        //
        // _buttonSkip
        //
        _buttonSkip.Anchor = AnchorStyles.None;
        _buttonSkip.AutoSize = true;
        _buttonSkip.Location = new System.Drawing.Point(187, 3);
        _buttonSkip.Name = "_buttonRepeat";
        _buttonSkip.Size = new Size(80, 23);
        _buttonSkip.TabIndex = 23;
        _buttonSkip.Text = StringResolver.GetString(-378096025);
        _buttonSkip.UseVisualStyleBackColor = false;
        _buttonSkip.Click += ButtonSkip_Click;
        //
        // _buttonRetry
        //
        _buttonRetry.Anchor = AnchorStyles.None;
        _buttonRetry.AutoSize = true;
        _buttonRetry.Location = new System.Drawing.Point(101, 3);
        _buttonRetry.Name = StringResolver.GetString(-378096513);
        _buttonRetry.Size = new Size(80, 23);
        _buttonRetry.TabIndex = 24;
        _buttonRetry.Text = StringResolver.GetString(-378096634);
        _buttonRetry.UseVisualStyleBackColor = false;
        _buttonRetry.Click += ButtonRetry_Click;
        //
        // _panel_box2
        //
        _panel_box2.BackColor = SkinDocument.SlateDark;
        _panel_box2.SetBackColorName(StringResolver.GetString(-378095687));
        _panel_box2.ColumnCount = 1;
        _panel_box2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
        _panel_box2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
        _panel_box2.Controls.Add(_panel_sign_1, 0, 0);
        _panel_box2.Dock = DockStyle.Fill;
        _panel_box2.ForeColor = SkinDocument.Ink;
        _panel_box2.SetForeColorName(StringResolver.GetString(-378126767));
        _panel_box2.Location = new System.Drawing.Point(0, 0);
        _panel_box2.Margin = new Padding(0);
        _panel_box2.Name = "_panel_box2";
        _panel_box2.RowCount = 1;
        _panel_box2.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
        _panel_box2.Size = new Size(528, 40);
        _panel_box2.TabIndex = 24;
        //
        // _panel_sign_1
        //
        _panel_sign_1.BackColor = SkinDocument.White;
        _panel_sign_1.SetBackColorKey(StringResolver.GetString(-378126756));
        _panel_sign_1.SetImageKey(string.Empty);
        _panel_sign_1.Controls.Add(_panelAux);
        _panel_sign_1.Controls.Add(_signingVerifyLabel);
        _panel_sign_1.Dock = DockStyle.Fill;
        _panel_sign_1.ForeColor = SkinDocument.Ink;
        _panel_sign_1.SetForeColorKey(StringResolver.GetString(-378126767));
        _panel_sign_1.Location = new System.Drawing.Point(0, 0);
        _panel_sign_1.Margin = new Padding(0);
        _panel_sign_1.Name = "_panel_sign_1";
        _panel_sign_1.Size = new Size(528, 40);
        _panel_sign_1.TabIndex = 2;
        //
        // BiometricWindowsGui
        //
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        BackColor = SkinDocument.White;
        BackgroundImageLayout = ImageLayout.None;
        ClientSize = new Size(528, 288);
        Controls.Add(_tableLayoutPanel);
        ForeColor = SkinDocument.Ink;
        FormBorderStyle = FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        Name = "BiometricWindowsGui";
        ShowIcon = false;
        ShowInTaskbar = false;
        Text = "Sign";
        _splitPanel.ResumeLayout(false);
        _panelAux.ResumeLayout(false);
        _tableLayoutPanel.ResumeLayout(false);
        _panelBtn.ResumeLayout(false);
        _panelBtn.PerformLayout();
        _panel_box2.ResumeLayout(false);
        _panel_sign_1.ResumeLayout(false);
        ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Runs on the UI thread through Invoke from PadCommError: shows the lost-connection message,
    /// then closes the form.
    /// </summary>
    private void ThrowingDelegate()
    {
        MessageBoxes.Show(this, Translator.Translate("SIGSDKERR_BIOMETRIC_body_pad_connection_lost"), "Pad Connection Lost",
                                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
        Close();
    }

    /// <summary>
    /// Holds the worker thread's input and output; the fields are read only after HideWaitDialog
    /// lets ShowWaitDialog return.
    /// </summary>
    private sealed class SignTask
    {
        /// <summary>
        /// Written by the worker thread and read by PerformSignatureVerification once the wait has
        /// ended.
        /// </summary>
        public DocumentInfo signResult;
        public Exception signError;
        public SignTaskState taskState;

        /// <summary>
        /// Passed to ShowWaitDialog as its start callback; it starts the worker and returns at
        /// once. If the thread cannot start, the error is stored and the wait dialog hidden
        /// directly so the wait still ends.
        /// </summary>
        internal void StartSignThread()
        {
            try
            {
                new Thread(new ThreadStart(RunSignOnThread)).Start();
            }
            catch (Exception ex)
            {
                signError = ex;
                taskState.owner.HideWaitDialog();
            }
        }

        /// <summary>
        /// Parses the snapshot's XML document for the signer name; the outcome goes into signResult
        /// or signError.
        /// </summary>
        internal void RunSignOnThread()
        {
            try
            {
                signResult = SignHelper.ParseVerifyResult(taskState.signerName, taskState.session.GetXmlDocument());
            }
            catch (Exception ex)
            {
                signError = ex;
            }

            // Always signals the UI thread, even when the parse failed, so the wait in
            // ShowWaitDialog ends.
            taskState.owner.Invoke(new MethodInvoker(taskState.owner.HideWaitDialog));
        }
    }

    /// <summary>
    /// Inputs for the worker; owner is also the form whose HideWaitDialog the worker invokes.
    /// </summary>
    private sealed class SignTaskState
    {
        public string signerName;
        public SignatureSnapshot session;
        public SignatureDialog2 owner;
    }

    /// <summary>
    /// Thrown by the constructor with no message and no inner exception; the cause is only logged.
    /// </summary>
    internal sealed class DeviceSetupException : ApplicationException
    {
        public DeviceSetupException()
        {
        }
    }

    /// <summary>
    /// Thrown by PositionOverDocument when the form does not take the requested width or height.
    /// </summary>
    internal sealed class SizeMismatchException : ApplicationException
    {
        public SizeMismatchException(string message) : base(message)
        {
        }
    }
}
