internal sealed partial class SignatureEnrollmentDialog : AccentForm {
    /// <summary>
    /// Signatures captured in the current attempt, in capture order. The list is replaced (not
    /// cleared) by ResetSignatures. Its Count drives every threshold: the overlay number, when
    /// enrollment starts (6), and how many extra captures the server may ask for (up to 15).
    /// </summary>
    private System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer> _signatures;
    /// <summary>
    /// Set only in the existing-user branch of OnStartClick, from the server's user status. After a
    /// completed enrollment it picks the inactive icon and message instead of the success ones.
    /// </summary>
    private bool _userWasInactive;
    /// <summary>
    /// Fixed in the constructor: true only when a user name was filled in and the configuration
    /// flag read there is set. SetState then keeps the user name box disabled in every state.
    /// </summary>
    private readonly bool _userNameLocked;
    /// <summary>
    /// Null until the first EnrollDynamicProfile call returns a request id. Once set, later enroll
    /// calls send only the newest signature under this id. ResetSignatures clears it.
    /// </summary>
    private string _enrollRequestId;
    /// <summary>
    /// Target profile for enrollment, set by OnStartClick. If it stays null or empty there, the
    /// dialog goes to Retry instead of capturing.
    /// </summary>
    private string _profileId;
    /// <summary>
    /// Owns the pad device control for the dialog's lifetime. Every capture, cancel and render call
    /// goes through GetDeviceControl() on this object.
    /// </summary>
    private readonly SignaturePadManager _signPad;
    /// <summary>
    /// Status icons loaded once from the skin. Each status message assigns one of them to
    /// _statusIcon before SetState makes the icon visible.
    /// </summary>
    private readonly System.Drawing.Image _errorImage;
    private readonly System.Drawing.Image _successImage;
    private readonly System.Drawing.Image _inactiveImage;
    private HoverImageLabel _userNameLabel;
    private BorderedTextBox _userNameTextBox;
    private HoverImageLabel _statusLabel;
    private ImagePanel _signPadPanel;
    private HoverImageLabel _descriptionLabel;
    private HoverImageLabel _displayNameLabel;
    private HoverImageLabel _signHereLabel;
    private BorderedTextBox _displayNameTextBox;
    private ImagePanel _statusIcon;
    private HoverImageLabel _titleLabel;
    private StyledFlowPanel _buttonPanel;
    private ThemedButton.PrimaryStyle _okButton;
    private ThemedButton.MutedStyle _cancelButton;
    private ThemedButton.MutedStyle _startButton;
    private ImagePanel _signaturesScrollPanel;
    private ImagePanel _signaturesPanel;

    /// <summary>
    /// Delegates with a null user name, so the constructor falls back to the configured signer name
    /// or an empty box.
    /// </summary>
    public SignatureEnrollmentDialog(PendingRequest request) : this(request, null) {
    }

    /// <summary>
    /// Wires the pad device and the inputs, then puts the dialog in Ready. The closing handler is
    /// added before _signPad is assigned; this is fine because the lambda only reads the field when
    /// the form closes. On close it unsubscribes the communication-error handler and cancels any
    /// capture, logging rather than throwing if the device fails.
    /// </summary>
    public SignatureEnrollmentDialog(PendingRequest request, string userName) : base(request) {
        InitializeComponent();
        _errorImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378130810), null);
        _successImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378130800), null);
        _inactiveImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378130779), null);
        // Success is the default icon, but the icon stays hidden until a state that shows the
        // status line.
        _statusIcon.BackgroundImage = _successImage;
        FormClosing += new System.Windows.Forms.FormClosingEventHandler((object sender, System.Windows.Forms.FormClosingEventArgs e) => {
            try {
                _signPad.GetDeviceControl().DeviceCommunicationError -= new quateza.Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent(OnDeviceCommunicationError);
                _signPad.GetDeviceControl().PerformCancel();
            } catch (System.Exception ex) {
                Log.Error(StringResolver.GetString(-378132032), ex);
            }
        } );
        _signPad = SignaturePadManager.InitializeSession(System.Drawing.Color.DarkBlue);
        _signPad.FitDeviceControl(_signPadPanel, false);
        _signPad.GetDeviceControl().DeviceCommunicationError += new quateza.Sdk.Biometric.Signature.Events.DeviceCommunicationErrorEvent(OnDeviceCommunicationError);
        // An inactivity timeout sends the dialog to Retry. A signature-finished timeout is handled
        // exactly like the user confirming the signature.
        _signPad.GetDeviceControl().NoUserInteractionTimeoutReached += new quateza.Sdk.Biometric.Signature.Events.TimeoutEvent(OnNoUserInteractionTimeout);
        _signPad.GetDeviceControl().SignatureFinishedTimeoutReached += new quateza.Sdk.Biometric.Signature.Events.TimeoutEvent(OnSignatureFinished);
        _titleLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132132));
        _cancelButton.Text = Translator.Translate(StringResolver.GetString(-378131209));
        _okButton.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132115));
        _startButton.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132098));
        _descriptionLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132209));
        _signHereLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132200));
        _userNameLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132185));
        _displayNameLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132171));
        _userNameTextBox.TextChanged += new System.EventHandler(OnInputTextChanged);
        _displayNameTextBox.TextChanged += new System.EventHandler(OnInputTextChanged);
        // Starts with an empty list so _signatures.Count is valid before the first capture.
        ResetSignatures();
        ((System.Windows.Forms.Control)_signPad.GetDeviceControl()).Visible = false;
        // The user name is chosen in priority order: the constructor argument, then the configured
        // signer name (only if the configuration value read here is non-empty), then empty.
        if (!string.IsNullOrEmpty(userName)) {
            _userNameTextBox.Text = userName;
        } else if (!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__nceb611f0002a2db14bb2335b().Value)) {
            _userNameTextBox.Text = AppConfiguration.GlobalConfig.GetConfiguredSignerName();
        } else {
            _userNameTextBox.Text = string.Empty;
        }
        if (!string.IsNullOrEmpty(_userNameTextBox.Text) && AppConfiguration.GlobalConfig.__n4040efa73718e7474261fbc0().__nca673bd5f7f01e2cceead8fb().Value_AsBool) {
            _userNameLocked = true;
        }
        // SetState(Ready) would enable Start even with empty boxes. The OnInputTextChanged call
        // two lines down recomputes it from the actual text.
        SetState(DialogState.Ready);
        _displayNameLabel.Visible = true;
        _displayNameTextBox.Visible = true;
        OnInputTextChanged(null, null);
        InitializeForm();
    }

    private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(StringResolver.GetString(-378130761));

    /// <summary>
    /// The pad's rotate area redraws the signature image, then flips the orientation and restarts
    /// capture through RotateAndRestart.
    /// </summary>
    private void OnRotateAreaClicked(object sender, quateza.Sdk.Biometric.Signature.Types.ClickableArea area) {
        _signPad.ShowSignatureImage();
        RotateAndRestart(null, System.EventArgs.Empty);
    }

    /// <summary>
    /// Turns the pad a half turn from its current absolute rotation: 0→180, 90→270, 180→0, 270→90.
    /// Any other value is left as is. In every case capture restarts, so the current strokes are
    /// discarded.
    /// </summary>
    private void RotateAndRestart(object sender, System.EventArgs e) {
        switch (_signPad.GetDeviceControl().AbsoluteClockwiseRotation) {
        case (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)0:
            _signPad.GetDeviceControl().AbsoluteClockwiseRotation = (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)180;
            break;
        case (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)90:
            _signPad.GetDeviceControl().AbsoluteClockwiseRotation = (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)270;
            break;
        case (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)180:
            _signPad.GetDeviceControl().AbsoluteClockwiseRotation = (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)0;
            break;
        case (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)270:
            _signPad.GetDeviceControl().AbsoluteClockwiseRotation = (quateza.Sdk.Utilities.Enumerations.ClockwiseRotation)90;
            break;
        }
        StartCapture();
    }

    /// <summary>
    /// Returns to a clean attempt: scrolls the thumbnail list to the top, drops all captured
    /// signatures and thumbnails, and forgets the profile and enroll request ids. Both a new Start
    /// and a completed enrollment call this.
    /// </summary>
    private void ResetSignatures() {
        _signaturesScrollPanel.AutoScrollPosition = new System.Drawing.Point(0, 0);
        _signatures = new System.Collections.Generic.List<quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer>();
        _signaturesPanel.Controls.Clear();
        _profileId = null;
        _enrollRequestId = null;
    }

    /// <summary>
    /// Begins capture of one signature. Any running capture is cancelled first and the pad control
    /// is shown. The start path depends on the device kind. The overlay image is disposed in the
    /// finally block once the start calls return, whether they succeeded or threw.
    /// </summary>
    private void StartCapture() {
        System.Drawing.Image overlay = null;
        try {
            try {
                _signPad.GetDeviceControl().PerformCancel();
                ((System.Windows.Forms.Control)_signPad.GetDeviceControl()).Visible = true;
                if (_signPad.IsTabletSignPad()) {
                    // On tablet pads the overlay text includes the number of the signature being
                    // asked for. With two already captured, _signatures.Count + 1 shows 3.
                    overlay = _signPad.RenderImageOverlay(quateza.client.Classes.DeviceHandling.ScreenImageKind.signTimeoutImage, Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132091)) + StringResolver.GetString(-378112835) + (_signatures.Count + 1).ToString() + StringResolver.GetString(-378112842), null);
                }
                if (_signPad.GetDeviceControl() is quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverSignPadDeviceControl) {
                    (_signPad.GetDeviceControl() as quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverSignPadDeviceControl).StepOverSetNextSignatureDefaultMode();
                    (_signPad.GetDeviceControl() as quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.StepOverSignPadDeviceControl).StepOverConfigureSignConfirmDialog(false, 0);
                }
                // GX devices get a sign layout with clickable areas: the first area confirms (same
                // as a finished signature) and the third cancels the dialog. Other devices use
                // timeouts instead of a confirm area.
                if (_signPad.IsGxDevice()) {
                    ClickableAreaSet layout = _signPad.CreateSignLayout(false);
                    layout.GetFirstArea().AreaClicked += new quateza.Sdk.Biometric.Signature.Events.AreaClickedEvent(OnConfirmAreaClicked);
                    layout.GetThirdArea().AreaClicked += new quateza.Sdk.Biometric.Signature.Events.AreaClickedEvent(OnCancelAreaClicked);
                    _signPad.StartSigning(overlay, layout.GetAllAreas(), SignaturePadManager.CreateTransactionBinding());
                } else {
                    ClickableAreaSet timeoutLayout = null;
                    // Only tablet pads get a timeout layout. Its fourth area, when present,
                    // rotates the pad, and it is the only area passed to the device.
                    if (_signPad.IsTabletSignPad()) {
                        timeoutLayout = _signPad.CreateSignTimeoutLayout();
                        if (timeoutLayout.GetFourthArea() != null) {
                            timeoutLayout.GetFourthArea().AreaClicked += new quateza.Sdk.Biometric.Signature.Events.AreaClickedEvent(OnRotateAreaClicked);
                        }
                    }
                    _signPad.StartSigningWithTimeouts(overlay, timeoutLayout != null ? new quateza.Sdk.Biometric.Signature.Types.ClickableArea[]{timeoutLayout.GetFourthArea()} : null, _signPad.GetSignTimeout(), _signPad.GetConfirmTimeout(), SignaturePadManager.CreateTransactionBinding());
                }
                // Reached only if the device start calls did not throw. Any failure goes to Failed
                // with the error icon and leaves Start disabled.
                SetState(DialogState.Capturing);
            } catch (System.Exception ex) {
                Log.Error(StringResolver.GetString(-378132076), ex);
                _statusIcon.BackgroundImage = _errorImage;
                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378132412));
                SetState(DialogState.Failed);
            }
        } finally {
            if (overlay != null) {
                overlay.Dispose();
            }
        }
    }

    private void OnCancelAreaClicked(object sender, quateza.Sdk.Biometric.Signature.Types.ClickableArea area) {
        OnCancelClick(sender, System.EventArgs.Empty);
    }

    private void OnConfirmAreaClicked(object sender, quateza.Sdk.Biometric.Signature.Types.ClickableArea area) {
        OnSignatureFinished(sender);
    }

    /// <summary>
    /// Six captured signatures is the point where enrollment begins. With Count 5 another capture
    /// starts; with Count 6 or more the pad is hidden and the signatures go to the server. After an
    /// unfinished enroll the count is already at least 6, so every further capture goes straight
    /// back to EnrollSignatures.
    /// </summary>
    private void ContinueOrEnroll() {
        if (!(_signatures.Count < 6)) {
            ((System.Windows.Forms.Control)_signPad.GetDeviceControl()).Visible = false;
            EnrollSignatures();
        } else {
            StartCapture();
        }
    }

    /// <summary>
    /// The single place that maps a DialogState to which controls are enabled or visible. Cancel
    /// works in every state except Completed. OK works only in Completed. Start and the text boxes
    /// work only in Ready and Retry. The status line shows in Failed, Completed and Retry. Focus
    /// moves to OK, or else to Cancel, and any cursor clipping is released.
    /// </summary>
    private void SetState(DialogState state) {
        this.Focus();
        _cancelButton.Enabled = state == DialogState.Failed || state == DialogState.Retry || state == DialogState.Capturing || state == DialogState.Ready;
        _okButton.Enabled = state == DialogState.Completed;
        _startButton.Enabled = state == DialogState.Retry || state == DialogState.Ready;
        _userNameTextBox.Enabled = (state == DialogState.Retry || state == DialogState.Ready) && !_userNameLocked;
        _displayNameTextBox.Enabled = state == DialogState.Retry || state == DialogState.Ready;
        _statusIcon.Visible = state == DialogState.Failed || state == DialogState.Completed || state == DialogState.Retry;
        _statusLabel.Visible = _statusIcon.Visible;
        if (_okButton.Enabled) {
            _okButton.Focus();
        } else if (_cancelButton.Enabled) {
            _cancelButton.Focus();
        }
        System.Windows.Forms.Cursor.Clip = System.Drawing.Rectangle.Empty;
    }

    /// <summary>
    /// Ends the running capture and adds the result to the list. A negative index from
    /// FinishSignatureCapture is turned into an exception, so it goes through the same logging and
    /// Failed path as a device exception, and nothing is added.
    /// </summary>
    private void OnSignatureFinished(object sender) {
        int signatureIndex;
        try {
            signatureIndex = _signPad.FinishSignatureCapture();
            if (signatureIndex < 0) {
                throw new System.ApplicationException(StringResolver.GetString(-378132398));
            }
        } catch (System.Exception ex) {
            Log.Error(StringResolver.GetString(-378132469), ex);
            _statusIcon.BackgroundImage = _errorImage;
            _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132443));
            SetState(DialogState.Failed);
            return;
        }
        AddCapturedSignature(signatureIndex);
    }

    /// <summary>
    /// The user did not sign within the pad's timeout. Retry re-enables Start, and pressing it
    /// begins a fresh attempt from zero signatures.
    /// </summary>
    private void OnNoUserInteractionTimeout(object sender) {
        _statusIcon.BackgroundImage = _errorImage;
        _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378132260));
        SetState(DialogState.Retry);
    }

    /// <summary>
    /// May be raised off the UI thread. When the form is visible and an invoke is needed, the
    /// message is shown on the UI thread and the dialog then closes. Otherwise the message box is
    /// shown directly and the dialog stays open.
    /// </summary>
    private void OnDeviceCommunicationError(object sender, System.Exception error) {
        Log.Error(StringResolver.GetString(-378132232), error);
        if (this.Visible && this.InvokeRequired) {
            this.Invoke(new System.Windows.Forms.MethodInvoker(ShowDeviceErrorAndClose));
        } else {
            quateza.Sdk.WinFormControls.Dialogs.MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378132412)), StringResolver.GetString(-378132321), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        }
    }

    /// <summary>
    /// Start needs both a user name and a display name. The TextChanged handlers and the
    /// constructor call this; SetState may still override it later.
    /// </summary>
    private void OnInputTextChanged(object sender, System.EventArgs e) {
        _startButton.Enabled = _userNameTextBox.Text.Length > 0 && _displayNameTextBox.Text.Length > 0;
    }

    /// <summary>
    /// Prepares the server side for enrollment, then starts capturing. A new user is added, resumed
    /// and given a dynamic profile. An existing user is looked up and either reuses a matching
    /// profile or gets a new one. Every server failure becomes an exception that lands in the catch
    /// blocks below and leaves the dialog in Retry, so the user can press Start again.
    /// </summary>
    private void OnStartClick(object sender, System.EventArgs e) {
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        SetState(DialogState.Capturing);
        SessionHelper.Initialize();
        ResetSignatures();
        try {
            try {
                quateza.client.BioServerUserProfile.ResultBase addResult = BioUserService.AddUser(_userNameTextBox.Text, _displayNameTextBox.Text);
                // A non-ok add result only continues when its error code is zero. In that case the
                // user is treated as existing and looked up, while any other error code aborts
                // with Retry.
                if (addResult.baseResult == quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                    Log.Info(StringResolver.GetString(-378132296));
                    quateza.client.BioServerUserProfile.ResultBase resumeResult = BioUserService.ResumeUser(_userNameTextBox.Text);
                    if (resumeResult.baseResult != quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                        throw new System.ApplicationException(StringResolver.GetString(-378131633));
                    }
                    quateza.client.BioServerUserProfile.ProfileInfoResult_v1 profileResult = BioUserService.AddDynamicProfile(_userNameTextBox.Text);
                    if (profileResult.baseResult != quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                        throw new System.ApplicationException(StringResolver.GetString(-378131601));
                    }
                    _profileId = profileResult.okInfo.profileInfo.profileId;
                } else {
                    if ((int)addResult.errorInfo.error != 0) {
                        throw new System.ApplicationException(StringResolver.GetString(-378131597));
                    }
                    quateza.client.BioServerUserProfile.UserInfoResult_v1 userInfoResult = BioUserService.GetUserInfo(_userNameTextBox.Text);
                    if (userInfoResult.baseResult != quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                        throw new System.ApplicationException(StringResolver.GetString(-378131693));
                    }
                    _userWasInactive = userInfoResult.okInfo.userInfo.userStatus == quateza.client.BioServerUserProfile.BioUserStatus.Inactive;
                    quateza.client.BioServerUserProfile.ProfileInfosResult_v1 profilesResult = BioUserService.GetAllProfileInfos(_userNameTextBox.Text);
                    if (profilesResult.baseResult != quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                        throw new System.ApplicationException(StringResolver.GetString(-378131508));
                    }
                    bool hasProfiles = profilesResult.okInfo.nrProfileEntries > 0;
                    quateza.client.BioServerUserProfile.ProfileInfo existingProfile = null;
                    if (hasProfiles) {
                        // Takes the first profile whose name equals one fixed string; other
                        // profiles of the user are ignored. With no profiles at all,
                        // existingProfile stays null and a new dynamic profile is created.
                        foreach (quateza.client.BioServerUserProfile.ProfileInfo profile in profilesResult.okInfo.ProfileList) {
                            if (profile.profileName.Equals(StringResolver.GetString(-378131479))) {
                                existingProfile = profile;
                                break;
                            }
                        }
                    }
                    if (existingProfile == null) {
                        Log.Info(StringResolver.GetString(-378131472));
                        quateza.client.BioServerUserProfile.ProfileInfoResult_v1 newProfileResult = BioUserService.AddDynamicProfile(_userNameTextBox.Text);
                        if (newProfileResult.baseResult != quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                            throw new System.ApplicationException(StringResolver.GetString(-378131601));
                        }
                        _profileId = newProfileResult.okInfo.profileInfo.profileId;
                    } else {
                        Log.InfoFormat(StringResolver.GetString(-378131582), existingProfile.status, existingProfile.validationStatus, existingProfile.enrollStatus);
                        // The existing profile is refused in three cases: it is already Validated,
                        // its enroll status is ProfileComplete, or its enroll status is
                        // ProfileMinNrSignaturesForVerificationReached. For example, a Validated
                        // profile is refused whatever its enroll status. A refused profile leaves
                        // _profileId null, so the dialog ends in Retry with an error message
                        // naming the user.
                        if (!(existingProfile.validationStatus != quateza.client.BioServerUserProfile.ValidationStatusEnum.Validated && existingProfile.enrollStatus != quateza.client.BioServerUserProfile.EnrollmentStatusEnum.ProfileComplete) || existingProfile.enrollStatus == quateza.client.BioServerUserProfile.EnrollmentStatusEnum.ProfileMinNrSignaturesForVerificationReached) {
                            Log.Info(StringResolver.GetString(-378131547));
                            _statusIcon.BackgroundImage = _errorImage;
                            _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131900), new string[]{_userNameTextBox.Text});
                        } else {
                            _profileId = existingProfile.profileId;
                        }
                    }
                }
                // Only a known profile id lets capture start. The first ContinueOrEnroll call sees
                // an empty list and starts the first capture.
                if (!string.IsNullOrEmpty(_profileId)) {
                    SetState(DialogState.Capturing);
                    ContinueOrEnroll();
                } else {
                    SetState(DialogState.Retry);
                }
            } catch (System.Net.WebException webEx) {
                SetState(DialogState.Retry);
                if (webEx.Status == System.Net.WebExceptionStatus.Timeout) {
                    _statusIcon.BackgroundImage = _errorImage;
                    _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131866));
                    Log.Error(StringResolver.GetString(-378131854), webEx);
                } else {
                    _statusIcon.BackgroundImage = _errorImage;
                    _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131926));
                    Log.Error(StringResolver.GetString(-378131917), webEx);
                }
            } catch (System.Web.Services.Protocols.SoapException soapEx) {
                SetState(DialogState.Retry);
                _statusIcon.BackgroundImage = _errorImage;
                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131926));
                Log.Error(StringResolver.GetString(-378131917), soapEx);
            } catch (System.Exception ex) {
                SetState(DialogState.Retry);
                _statusIcon.BackgroundImage = _errorImage;
                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131734));
                Log.Error(StringResolver.GetString(-378131917), ex);
            }
        } finally {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Sends signatures to the server's enroll call. The first call sends the whole list. Once a
    /// request id is known, each later call sends only the last signature. For example, six
    /// signatures go first; if enrollment is not complete, a seventh is captured and sent alone.
    /// Failures here end in Failed rather than Retry, so only Cancel remains.
    /// </summary>
    private void EnrollSignatures() {
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        SetState(DialogState.Capturing);
        try {
            try {
                quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer[] signatures = _signatures.ToArray();
                if (!string.IsNullOrEmpty(_enrollRequestId)) {
                    signatures = new quateza.Sdk.Biometric.Signature.Types.Signature.ISignatureDataContainer[]{_signatures[_signatures.Count - 1]};
                }
                quateza.client.BioServerBiometric.EnrollResultInfo_v1 enrollResult = BioUserService.EnrollDynamicProfile(_profileId, _enrollRequestId, signatures);
                // The request id is stored before the result is checked, so the next call
                // continues the same server request.
                _enrollRequestId = enrollResult.requestID;
                if (enrollResult.baseResult == quateza.client.BioServerBiometric.BaseResultEnum.ok) {
                    if (enrollResult.okInfo.enrollResult == quateza.client.BioServerBiometric.EnrollResultEnum.EnrollCompleted) {
                        // The state changes before the profile is resumed. A failed resume is
                        // logged and shown in the status line.
                        SetState(DialogState.Completed);
                        quateza.client.BioServerUserProfile.ResultBase resumeResult = BioUserService.ResumeProfile(enrollResult.okInfo.infoEnrollOk.profileId);
                        if (resumeResult.baseResult == quateza.client.BioServerUserProfile.BaseResultEnum.ok) {
                            Log.Info(StringResolver.GetString(-378131726) + enrollResult.okInfo.infoEnrollOk.profileId + StringResolver.GetString(-378131810));
                            if (_userWasInactive) {
                                Log.Info(StringResolver.GetString(-378088168));
                                _statusIcon.BackgroundImage = _inactiveImage;
                                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378087989));
                            } else {
                                _statusIcon.BackgroundImage = _successImage;
                                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378087954), new string[]{_userNameTextBox.Text});
                            }
                        } else {
                            Log.Error(StringResolver.GetString(-378131726) + enrollResult.okInfo.infoEnrollOk.profileId + StringResolver.GetString(-378131780) + _userNameTextBox.Text + StringResolver.GetString(-378088114) + System.Enum.GetName(typeof(quateza.client.BioServerUserProfile.BaseResultEnum), resumeResult.errorInfo.error) + StringResolver.GetString(-378088096) + resumeResult.errorInfo.errorMsg);
                            _statusIcon.BackgroundImage = _errorImage;
                            _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378088071));
                        }
                        // Clearing the list and ids here means pressing OK or Cancel afterwards
                        // carries no captured data.
                        ResetSignatures();
                        ((System.Windows.Forms.Control)_signPad.GetDeviceControl()).Visible = false;
                    } else if (_signatures.Count < 15) {
                        Log.Info(StringResolver.GetString(-378088052));
                        StartCapture();
                    } else {
                        SetState(DialogState.Failed);
                        Log.Error(StringResolver.GetString(-378088047));
                        _statusIcon.BackgroundImage = _errorImage;
                        _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378088015));
                    }
                } else {
                    SetState(DialogState.Failed);
                    Log.Error(StringResolver.GetString(-378088361) + enrollResult.errorInfo.errorMsg);
                    _statusIcon.BackgroundImage = _errorImage;
                    // The decryption-failure error uses a different translation section from every
                    // other message in this dialog.
                    if (enrollResult.errorInfo.error == quateza.client.BioServerBiometric.ErrorStatus.EncryptedSignatureDataDecryptionFailed) {
                        _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378088444), StringResolver.GetString(-378088432));
                    } else {
                        _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378088395));
                    }
                }
            } catch (System.Net.WebException webEx) {
                SetState(DialogState.Failed);
                if (webEx.Status == System.Net.WebExceptionStatus.Timeout) {
                    _statusIcon.BackgroundImage = _errorImage;
                    _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131866));
                    Log.Error(StringResolver.GetString(-378131854));
                } else {
                    _statusIcon.BackgroundImage = _errorImage;
                    _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131926));
                    Log.Error(StringResolver.GetString(-378131917), webEx);
                }
            } catch (System.Web.Services.Protocols.SoapException soapEx) {
                SetState(DialogState.Failed);
                _statusIcon.BackgroundImage = _errorImage;
                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131926));
                Log.Error(StringResolver.GetString(-378131917), soapEx);
            } catch (System.Exception ex) {
                SetState(DialogState.Failed);
                _statusIcon.BackgroundImage = _errorImage;
                _statusLabel.Text = Translator.Translate(StringResolver.GetString(-378130761), StringResolver.GetString(-378131734));
                Log.Error(StringResolver.GetString(-378131917), ex);
            }
        } finally {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }

    /// <summary>
    /// Setting DialogResult closes a modally shown form and returns OK. The button is enabled only
    /// in Completed.
    /// </summary>
    private void OnOkClick(object sender, System.EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.OK;
    }

    private void OnCancelClick(object sender, System.EventArgs e) {
        DialogResult = System.Windows.Forms.DialogResult.Cancel;
    }

    /// <summary>
    /// Stores the signature at signatureIndex and appends a thumbnail under the previous ones. With
    /// the designer width of 189, a thumbnail is 169 wide and (int)(169 × 0.6) = 101 high. The
    /// second one sits at y = 1 × (101 + 10) = 111. The list scrolls so the newest thumbnail is
    /// visible. Then the pad capture is cancelled and the next step is chosen.
    /// </summary>
    private void AddCapturedSignature(int signatureIndex) {
        _signatures.Add(_signPad.GetDeviceControl().GetSignature(signatureIndex));
        System.Windows.Forms.Panel signaturePanel = new System.Windows.Forms.Panel();
        signaturePanel.Width = _signaturesScrollPanel.Width - 20;
        signaturePanel.Margin = new System.Windows.Forms.Padding(0);
        signaturePanel.Padding = new System.Windows.Forms.Padding(0);
        signaturePanel.Height = (int)(signaturePanel.Width * 0.6);
        signaturePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        signaturePanel.BackColor = _signPadPanel.BackColor;
        signaturePanel.Location = new System.Drawing.Point(0, (_signatures.Count - 1) * (signaturePanel.Height + 10));
        quateza.Sdk.Biometric.Signature.Types.Signature.SignatureRealSize realSize = _signPad.GetDeviceControl().GetRealSizeInformationOfSignature(signatureIndex);
        // The scale is the larger of the two size ratios, so the rendered signature fits the panel
        // in both directions. For example, a physical size of 300×100 against 169×101 gives ratios
        // 1.775 and 0.99. The scale is therefore 1.775, and the signature renders at 169×56.
        double scale = System.Math.Max((double)realSize.PhysicalSize.Width / (double)signaturePanel.Size.Width, (double)realSize.PhysicalSize.Height / (double)signaturePanel.Size.Height);
        int width = (int)System.Math.Truncate(realSize.PhysicalSize.Width / scale);
        int height = (int)System.Math.Truncate(realSize.PhysicalSize.Height / scale);
        System.Drawing.Bitmap bitmap = _signPad.GetDeviceControl().RenderCapturedSignatureOnly(signatureIndex, new System.Drawing.Size(width, height), 2, (quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.PressureMode)1, (quateza.Sdk.Biometric.Signature.Rendering.CubicSpline.RenderQuality)20, System.Drawing.Color.DarkBlue, System.Drawing.Color.Transparent);
        signaturePanel.BackgroundImage = bitmap;
        signaturePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        _signaturesPanel.Controls.Add(signaturePanel);
        // _signaturesPanel grows with its contents, so when it is taller than the scroll viewport
        // the view jumps to its bottom.
        if (_signaturesPanel.Height > _signaturesScrollPanel.Height) {
            _signaturesScrollPanel.AutoScrollPosition = new System.Drawing.Point(0, _signaturesPanel.Height - _signaturesScrollPanel.Height);
        } else {
            _signaturesScrollPanel.AutoScrollPosition = new System.Drawing.Point(0, 0);
        }
        // Repaints now so the new thumbnail is drawn before the next capture or the server call
        // blocks the UI thread.
        this.Refresh();
        _signPad.GetDeviceControl().PerformCancel();
        ContinueOrEnroll();
    }

    /// <summary>
    /// Escape cancels and closes in any state, including during capture or after completion. The
    /// closing handler then cancels the pad.
    /// </summary>
    protected override void HandlePageKeys(System.Windows.Forms.Keys keyData, System.Windows.Forms.Control control, ref bool handled) {
        if (keyData == System.Windows.Forms.Keys.Escape) {
            DialogResult = System.Windows.Forms.DialogResult.Cancel;
            Close();
        }
    }

    /// <summary>
    /// Releases the designer container when disposing. The pad and the skin images are not disposed
    /// here.
    /// </summary>
    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds the designer layout. The button panel flows right to left, so OK (added first) sits
    /// rightmost with Cancel to its left. Start sits outside that panel, beside the name boxes. The
    /// signatures panel auto-sizes inside an auto-scrolling panel, which gives AddCapturedSignature
    /// a height to compare for scrolling. The title and button texts set here are replaced by the
    /// constructor's translations.
    /// </summary>
    private void InitializeComponent() {
        _userNameLabel = new HoverImageLabel();
        _userNameTextBox = new BorderedTextBox();
        _statusLabel = new HoverImageLabel();
        _signPadPanel = new ImagePanel();
        _descriptionLabel = new HoverImageLabel();
        _displayNameLabel = new HoverImageLabel();
        _displayNameTextBox = new BorderedTextBox();
        _signHereLabel = new HoverImageLabel();
        _statusIcon = new ImagePanel();
        _titleLabel = new HoverImageLabel();
        _buttonPanel = new StyledFlowPanel();
        _okButton = new ThemedButton.PrimaryStyle();
        _cancelButton = new ThemedButton.MutedStyle();
        _startButton = new ThemedButton.MutedStyle();
        _signaturesScrollPanel = new ImagePanel();
        _signaturesPanel = new ImagePanel();
        _buttonPanel.SuspendLayout();
        _signaturesScrollPanel.SuspendLayout();
        this.SuspendLayout();
        _userNameLabel.AutoSize = true;
        _userNameLabel.BackColor = SkinDocument.White;
        _userNameLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _userNameLabel.ForeColor = SkinDocument.Ink;
        _userNameLabel.SetForeColorName(StringResolver.GetString(-378126767));
        _userNameLabel.Location = new System.Drawing.Point(31, 67);
        _userNameLabel.Name = StringResolver.GetString(-378130607);
        _userNameLabel.Size = new System.Drawing.Size(46, 13);
        _userNameLabel.TabIndex = 115;
        _userNameLabel.Text = StringResolver.GetString(-378088236);
        _userNameTextBox.BackColor = SkinDocument.White;
        _userNameTextBox.SetBackColorKey(StringResolver.GetString(-378126756));
        _userNameTextBox.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)0);
        _userNameTextBox.ForeColor = SkinDocument.Ink;
        _userNameTextBox.SetForeColorKey(StringResolver.GetString(-378126767));
        _userNameTextBox.Location = new System.Drawing.Point(171, 64);
        _userNameTextBox.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
        _userNameTextBox.Name = StringResolver.GetString(-378088213);
        _userNameTextBox.Size = new System.Drawing.Size(237, 20);
        _userNameTextBox.TabIndex = 1;
        _statusLabel.AutoEllipsis = true;
        _statusLabel.BackColor = SkinDocument.White;
        _statusLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _statusLabel.ForeColor = SkinDocument.Ink;
        _statusLabel.SetForeColorName(StringResolver.GetString(-378126767));
        _statusLabel.Location = new System.Drawing.Point(111, 386);
        _statusLabel.Name = StringResolver.GetString(-378133512);
        _statusLabel.Size = new System.Drawing.Size(297, 93);
        _statusLabel.TabIndex = 115;
        _statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        _signPadPanel.BackColor = SkinDocument.OffWhite;
        _signPadPanel.SetBackColorKey(StringResolver.GetString(-378088197));
        _signPadPanel.SetImageKey(string.Empty);
        _signPadPanel.ForeColor = SkinDocument.Ink;
        _signPadPanel.SetForeColorKey(StringResolver.GetString(-378126767));
        _signPadPanel.Location = new System.Drawing.Point(34, 178);
        _signPadPanel.Name = StringResolver.GetString(-378088315);
        _signPadPanel.Size = new System.Drawing.Size(374, 189);
        _signPadPanel.TabIndex = 4;
        _descriptionLabel.AutoSize = true;
        _descriptionLabel.BackColor = SkinDocument.White;
        _descriptionLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _descriptionLabel.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        _descriptionLabel.ForeColor = SkinDocument.Ink;
        _descriptionLabel.SetForeColorName(StringResolver.GetString(-378126767));
        _descriptionLabel.Location = new System.Drawing.Point(31, 42);
        _descriptionLabel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 10);
        _descriptionLabel.Name = StringResolver.GetString(-378088304);
        _descriptionLabel.Size = new System.Drawing.Size(146, 13);
        _descriptionLabel.TabIndex = 111;
        _descriptionLabel.Text = StringResolver.GetString(-378088257);
        _displayNameLabel.AutoSize = true;
        _displayNameLabel.BackColor = SkinDocument.White;
        _displayNameLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _displayNameLabel.ForeColor = SkinDocument.Ink;
        _displayNameLabel.SetForeColorName(StringResolver.GetString(-378126767));
        _displayNameLabel.Location = new System.Drawing.Point(31, 94);
        _displayNameLabel.Name = StringResolver.GetString(-378087590);
        _displayNameLabel.Size = new System.Drawing.Size(60, 13);
        _displayNameLabel.TabIndex = 112;
        _displayNameLabel.Text = StringResolver.GetString(-378087580);
        _displayNameTextBox.BackColor = SkinDocument.White;
        _displayNameTextBox.SetBackColorKey(StringResolver.GetString(-378126756));
        _displayNameTextBox.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, (byte)0);
        _displayNameTextBox.ForeColor = SkinDocument.Ink;
        _displayNameTextBox.SetForeColorKey(StringResolver.GetString(-378126767));
        _displayNameTextBox.Location = new System.Drawing.Point(171, 91);
        _displayNameTextBox.Margin = new System.Windows.Forms.Padding(10, 0, 0, 0);
        _displayNameTextBox.Name = StringResolver.GetString(-378087562);
        _displayNameTextBox.Size = new System.Drawing.Size(237, 20);
        _displayNameTextBox.TabIndex = 2;
        _signHereLabel.AutoSize = true;
        _signHereLabel.BackColor = SkinDocument.White;
        _signHereLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _signHereLabel.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        _signHereLabel.ForeColor = SkinDocument.Ink;
        _signHereLabel.SetForeColorName(StringResolver.GetString(-378126767));
        _signHereLabel.Location = new System.Drawing.Point(31, 162);
        _signHereLabel.Name = StringResolver.GetString(-378087680);
        _signHereLabel.Size = new System.Drawing.Size(111, 13);
        _signHereLabel.TabIndex = 114;
        _signHereLabel.Text = StringResolver.GetString(-378087634);
        _statusIcon.BackColor = SkinDocument.White;
        _statusIcon.SetBackColorKey(StringResolver.GetString(-378126756));
        _statusIcon.SetImageKey(string.Empty);
        _statusIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
        _statusIcon.ForeColor = SkinDocument.Ink;
        _statusIcon.SetForeColorKey(StringResolver.GetString(-378126767));
        _statusIcon.Location = new System.Drawing.Point(34, 402);
        _statusIcon.Name = StringResolver.GetString(-378087476);
        _statusIcon.Size = new System.Drawing.Size(56, 56);
        _statusIcon.TabIndex = 10;
        _titleLabel.BackColor = SkinDocument.White;
        _titleLabel.SetBackColorName(StringResolver.GetString(-378126756));
        _titleLabel.Dock = System.Windows.Forms.DockStyle.Top;
        _titleLabel.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 13f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
        _titleLabel.ForeColor = SkinDocument.SlateDark;
        _titleLabel.SetForeColorName(StringResolver.GetString(-378131055));
        _titleLabel.Location = new System.Drawing.Point(30, 0);
        _titleLabel.Margin = new System.Windows.Forms.Padding(0);
        _titleLabel.Name = StringResolver.GetString(-378131037);
        _titleLabel.Size = new System.Drawing.Size(575, 40);
        _titleLabel.TabIndex = 110;
        _titleLabel.Text = StringResolver.GetString(-378087459);
        _titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        _buttonPanel.BackColor = SkinDocument.White;
        _buttonPanel.SetBackColorName(StringResolver.GetString(-378126756));
        _buttonPanel.SetBackgroundImagePath(string.Empty);
        _buttonPanel.Controls.Add(_okButton);
        _buttonPanel.Controls.Add(_cancelButton);
        _buttonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
        _buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
        _buttonPanel.ForeColor = SkinDocument.Ink;
        _buttonPanel.SetForeColorName(StringResolver.GetString(-378126767));
        _buttonPanel.Location = new System.Drawing.Point(30, 507);
        _buttonPanel.Margin = new System.Windows.Forms.Padding(0);
        _buttonPanel.Name = StringResolver.GetString(-378130983);
        _buttonPanel.Size = new System.Drawing.Size(575, 35);
        _buttonPanel.TabIndex = 111;
        _okButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        _okButton.Location = new System.Drawing.Point(492, 3);
        _okButton.Name = StringResolver.GetString(-378130718);
        _okButton.Size = new System.Drawing.Size(80, 23);
        _okButton.TabIndex = 17;
        _okButton.Text = StringResolver.GetString(-378130949);
        _okButton.UseVisualStyleBackColor = false;
        _okButton.Click += new System.EventHandler(OnOkClick);
        _cancelButton.Anchor = System.Windows.Forms.AnchorStyles.None;
        _cancelButton.Location = new System.Drawing.Point(406, 3);
        _cancelButton.Name = StringResolver.GetString(-378130698);
        _cancelButton.Size = new System.Drawing.Size(80, 23);
        _cancelButton.TabIndex = 16;
        _cancelButton.Text = StringResolver.GetString(-378130897);
        _cancelButton.UseVisualStyleBackColor = false;
        _cancelButton.Click += new System.EventHandler(OnCancelClick);
        _startButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        _startButton.Location = new System.Drawing.Point(328, 114);
        _startButton.Name = StringResolver.GetString(-378087444);
        _startButton.Size = new System.Drawing.Size(80, 23);
        _startButton.TabIndex = 116;
        _startButton.Text = StringResolver.GetString(-378087459);
        _startButton.UseVisualStyleBackColor = false;
        _startButton.Click += new System.EventHandler(OnStartClick);
        _signaturesScrollPanel.AutoScroll = true;
        _signaturesScrollPanel.BackColor = SkinDocument.OffWhite;
        _signaturesScrollPanel.SetBackColorKey(StringResolver.GetString(-378088197));
        _signaturesScrollPanel.SetImageKey(string.Empty);
        _signaturesScrollPanel.Controls.Add(_signaturesPanel);
        _signaturesScrollPanel.ForeColor = SkinDocument.Ink;
        _signaturesScrollPanel.SetForeColorKey(StringResolver.GetString(-378126767));
        _signaturesScrollPanel.Location = new System.Drawing.Point(425, 64);
        _signaturesScrollPanel.Margin = new System.Windows.Forms.Padding(0);
        _signaturesScrollPanel.Name = StringResolver.GetString(-378087428);
        _signaturesScrollPanel.Size = new System.Drawing.Size(189, 415);
        _signaturesScrollPanel.TabIndex = 118;
        _signaturesPanel.AutoSize = true;
        _signaturesPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
        _signaturesPanel.BackColor = SkinDocument.OffWhite;
        _signaturesPanel.SetBackColorKey(StringResolver.GetString(-378088197));
        _signaturesPanel.SetImageKey(string.Empty);
        _signaturesPanel.ForeColor = SkinDocument.Ink;
        _signaturesPanel.SetForeColorKey(StringResolver.GetString(-378126767));
        _signaturesPanel.Location = new System.Drawing.Point(0, 0);
        _signaturesPanel.Margin = new System.Windows.Forms.Padding(0);
        _signaturesPanel.MinimumSize = new System.Drawing.Size(20, 20);
        _signaturesPanel.Name = StringResolver.GetString(-378087544);
        _signaturesPanel.Size = new System.Drawing.Size(20, 20);
        _signaturesPanel.TabIndex = 119;
        this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = SkinDocument.White;
        ClientSize = new System.Drawing.Size(635, 542);
        ControlBox = false;
        this.Controls.Add(_signaturesScrollPanel);
        this.Controls.Add(_statusLabel);
        this.Controls.Add(_statusIcon);
        this.Controls.Add(_startButton);
        this.Controls.Add(_displayNameLabel);
        this.Controls.Add(_descriptionLabel);
        this.Controls.Add(_displayNameTextBox);
        this.Controls.Add(_userNameLabel);
        this.Controls.Add(_userNameTextBox);
        this.Controls.Add(_signPadPanel);
        this.Controls.Add(_signHereLabel);
        this.Controls.Add(_buttonPanel);
        this.Controls.Add(_titleLabel);
        this.ForeColor = SkinDocument.Ink;
        FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        MaximizeBox = false;
        MinimizeBox = false;
        this.Name = StringResolver.GetString(-378130761);
        this.Padding = new System.Windows.Forms.Padding(30, 0, 30, 0);
        ShowIcon = false;
        ShowInTaskbar = false;
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        _buttonPanel.ResumeLayout(false);
        _signaturesScrollPanel.ResumeLayout(false);
        _signaturesScrollPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    /// <summary>
    /// Designer component container; Dispose releases it when it is not null.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Runs on the UI thread through Invoke from OnDeviceCommunicationError. The message box blocks
    /// until dismissed, and only then does the dialog close.
    /// </summary>
    private void ShowDeviceErrorAndClose() {
        quateza.Sdk.WinFormControls.Dialogs.MessageBoxes.Show(this, Translator.Translate(StringResolver.GetString(-378132412)), StringResolver.GetString(-378132321), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        Close();
    }
}
