/*
 * Runs a signing dialog that collects signer details and walks the user through an ordered list of
 * signing actions (certificate choice, stamp image choice or handwritten capture on a signature
 * pad) for the sign method picked in cmb_SigningTypes. Picking a method rebuilds m_aryActions,
 * opens the pad when tablet capture is allowed, and ShowCurrentAction swaps the certificate
 * picker, image picker or device control into pnl_Device. Next advances m_iActionIndex, and OK is
 * enabled once the last action has a result. Pad capture starts in btn_StartSigning_Click and ends
 * in ExternalPerform_Sign, which snapshots the session, optionally verifies it and calls
 * FinishCapture. FormClosing and ExternalPerform_Sign share m_oLockAbortDialog and m_bIsClosing,
 * and text inputs are restored from and saved to the user configuration unless remembering input
 * is turned off.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Windows.Forms;
using log4net;
using quateza.client.Classes.DeviceHandling;
using quateza.client.Classes.PdfHandling.Types;
using quateza.client.Classes.Utils;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.SignotecDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Devices.ViewSonicDevice;
using quateza.Sdk.Biometric.Signature.Events;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Localization.MultiLanguage;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.Xml.ConfigWrapper.BaseTypes;
using quateza.Sdk.WinFormControls.Dialogs;

internal sealed class SignatureDialog : AccentForm
{
	// log4net object
	private static readonly ILog LOG = LogManager.GetLogger(StringResolver.GetString(-378104802));

	// controls
	private SealTemplate m_oTemplate;
	/// <summary>
	/// Created lazily by InitializePad the first time a tablet-capable method is selected, and kept
	/// for the life of the dialog; it stays null if no method needs the pad or opening it failed.
	/// </summary>
	private SignaturePadManager m_oPadManager;
	/// <summary>
	/// Result of the last pad capture; set in ExternalPerform_Sign and cleared by ResetActions, so
	/// it is non-null only between a capture and the next method change.
	/// </summary>
	private SignatureSnapshot m_oSession;
	private SignatureFieldModel m_oDocument;
	/// <summary>
	/// True when the signer name must not be edited; txt_SignerName.ReadOnly is re-derived from it
	/// after every capture ends.
	/// </summary>
	private bool m_bFieldsLocked;
	/// <summary>
	/// Ink colour taken from the seal template and passed to the pad on initialization.
	/// </summary>
	private readonly Color m_clrInk;
	private ComboBox2 cmb_SigningTypes;
	private HoverImageLabel lbl_SigningType;
	private BorderedTextBox txt_SignerName;
	private HoverImageLabel lbl_SignerName;
	private CertificatePickerControl ctl_CertificatePicker;
	private FlatCheckBox cb_VerifySignature;
	private BorderedTextBox txt_Reason;
	private HoverImageLabel lbl_Reason;
	private HoverImageLabel lbl_Option;
	private ComboBox2 cmb_Option;
	private ImagePanel pnl_Device;
	private ImagePanel pnl_Capture;
	private ImagePicker ctl_ImagePicker;
	private ImagePanel pnl_Status;
	private HoverImageLabel lbl_Status;
	private ImagePanel pic_StatusIcon;
	private HoverImageLabel lbl_Info;
	private ImagePanel pnl_Info;
	private ColumnLayout tlp_Base;
	private HoverImageLabel lbl_FirstField;
	private HoverImageLabel lbl_SecondField;
	private HoverImageLabel lbl_ThirdField;
	private BorderedTextBox txt_ThirdField;
	private BorderedTextBox txt_SecondField;
	private BorderedTextBox txt_FirstField;
	private HoverImageLabel lbl_Contact;
	private BorderedTextBox txt_Contact;
	private StyledFlowPanel flp_CaptureButtons;
	private StyledFlowPanel flp_DialogButtons;
	private ThemedButton.PrimaryStyle btn_Ok;
	private ThemedButton.GhostStyle btn_Cancel;
	private ThemedButton.MutedStyle btn_Skip;
	private ThemedButton.MutedStyle btn_ShowSignDialog;
	private ThemedButton.PrimaryStyle btn_Next;
	private ThemedButton.MutedStyle btn_StartSigning;

	// private fields
	private SignMethod m_eSignMethod = SignMethod.Ask;
	private X509Certificate2 m_oCertificate = null;
	private Image m_oSignImage = null;
	/// <summary>
	/// Actions for the selected sign method, walked in order by m_iActionIndex; null until
	/// cmb_SigningTypes_SelectedIndexChanged assigns them.
	/// </summary>
	private SignAction[] m_aryActions = null;
	private int m_iActionIndex = 0;
	/// <summary>
	/// When true, choosing a certificate overwrites the signer name with the certificate's simple
	/// name; true if the name box was empty or the template is right-to-left.
	/// </summary>
	private bool m_bSignerNameFromCertificate = false;
	private Image m_oImgNOK = null;
	private Image m_oImgOK = null;
	/// <summary>
	/// Volatile because it is written by the closing handler and read by ExternalPerform_Sign,
	/// which may be raised by device events rather than the UI thread.
	/// </summary>
	private volatile bool m_bIsClosing = false;
	/// <summary>
	/// Serializes FinishSignatureCapture between ExternalPerform_Sign and this_FormClosing, so the
	/// two paths cannot finish the same capture at the same time.
	/// </summary>
	private readonly object m_oLockAbortDialog = new object();
	private IContainer m_Container = null;

	#region Constructor

	/// <summary>
	/// Builds the dialog for one signature field. It throws if no signing types can be listed, or
	/// if the requested method is Ask or TabletPOSinline. The pad is not touched here; the action
	/// list is built from the Shown handler.
	/// </summary>
	public SignatureDialog(
		PendingRequest a_oRequest,
		SignatureFieldModel a_oField,
		SignMethod a_eSignMethod,
		bool a_bAllowOptionChange,
		SealTemplate a_oTemplate,
		X509Certificate2Collection a_oCertificateCollection,
		ScaleSettings a_oScale,
		Rectangle a_rcScreen)
		: base(a_oRequest)
	{
		// forms internal call
		InitializeComponent();
		// Skip is offered only when the request allows skipping and the field is not required.
		btn_Skip.Visible = a_oRequest.GetPayload().Options.IsSkipAllowed() && !a_oField.IsFieldRequired();

		// localize common forms resources
		FormClosing += new FormClosingEventHandler(this_FormClosing);
		// Both status icons may come back null if the skin has no such image; they are only
		// assigned as background images.
		m_oImgNOK = SkinDocument.GetImageOrDefault("signature_nok.bmp", null);
		m_oImgOK = SkinDocument.GetImageOrDefault("signature_ok.bmp", null);
		m_clrInk = a_oTemplate.GetForegroundColor();

		lbl_Reason.Text = Translator.Translate(StringResolver.GetString(-378106292));
		lbl_SigningType.Text = Translator.Translate(StringResolver.GetString(-378131226));
		lbl_Option.Text = Translator.Translate(StringResolver.GetString(-378106273));
		lbl_SignerName.Text = Translator.Translate(StringResolver.GetString(-378131243));
		lbl_Contact.Text = Translator.Translate(StringResolver.GetString(-378106264));
		btn_StartSigning.Text = Translator.Translate(StringResolver.GetString(-378106246));
		btn_Ok.Text = Translator.Translate(StringResolver.GetString(-378133771));
		btn_Skip.Text = Translator.Translate(StringResolver.GetString(-378106359));
		btn_Cancel.Text = Translator.Translate(StringResolver.GetString(-378131209));
		cb_VerifySignature.Text = Translator.Translate(StringResolver.GetString(-378131328));
		btn_ShowSignDialog.Text = Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378106344));
		btn_Next.Text = Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378106332));

		cmb_Option.Items.AddRange(Translator.TranslateLines(StringResolver.GetString(-378104802), StringResolver.GetString(-378106309)));
		// The combo must hold at least one method, otherwise the dialog cannot pick an action list
		// and the next line throws.
		SignMethodItem.FillComboBox(cmb_SigningTypes, false, false, false, false);
		if (cmb_SigningTypes.Items.Count <= 0)
		{
			throw new ApplicationException(StringResolver.GetString(-378106172));
		}
		// The field must be stored before GetTabletInfoText and SetDefaultSignerName run, because
		// both read CurrentDocument().
		SetCurrentDocument(a_oField);
		lbl_Info.Text = GetTabletInfoText();
		lbl_Info.Visible = true;
		SetDefaultSignerName(a_eSignMethod);
		// Computed from the name just filled in, so an empty default or a right-to-left template
		// lets a later certificate choice supply the name.
		m_bSignerNameFromCertificate = txt_SignerName.Text.Length < 1 || a_oTemplate.IsRightToLeft();
		// The lock is built up in three steps: a field label forces it, a locked non-empty default
		// signer in the client settings forces it, and a right-to-left template forces it; any one
		// of these is enough.
		SetFieldsLocked(!string.IsNullOrEmpty(a_oField.GetLabel()));
		SetFieldsLocked(IsFieldsLocked() ||
			AppConfiguration.GlobalConfig.GetClientSettings().LockDefaultSigner().Value_AsBool &&
			!string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetClientSettings().DefaultSigner().Value));
		SetFieldsLocked(IsFieldsLocked() || a_oTemplate.IsRightToLeft());
		txt_SignerName.ReadOnly = IsFieldsLocked();
		txt_SignerName.LostFocus += new EventHandler(txt_SignerName_LostFocus);

		// Ask and TabletPOSinline cannot be shown by this dialog; this check runs after the
		// controls are set up, so the exception leaves a half-built form behind.
		if (a_eSignMethod == SignMethod.Ask || a_eSignMethod == SignMethod.TabletPOSinline)
		{
			throw new ArgumentException(StringResolver.GetString(-378106221) + a_eSignMethod.ToString() + StringResolver.GetString(-378106179));
		}
		bool bMethodSelected = SignMethodItem.SelectMethodInCombo(cmb_SigningTypes, a_eSignMethod);
		// Non-short-circuit OR of two bools; the combo stays enabled if option changes are allowed
		// or the method was found in the list.
		cmb_SigningTypes.Enabled = a_bAllowOptionChange | bMethodSelected;
		cmb_SigningTypes.SelectedIndexChanged += new EventHandler(cmb_SigningTypes_SelectedIndexChanged);
		SignHelper.ConfigureCheckBox(cb_VerifySignature, a_oField);

		m_oTemplate = a_oTemplate;
		// Each row setter changes the form height by 25 pixels when its visibility actually
		// changes, so these template settings also resize the dialog.
		ShowSignerNameRow = m_oTemplate.GetSettings().ShowSignerName;
		txt_Reason.Enabled = m_oTemplate.GetSettings().ShowReason;
		ShowReasonRow = m_oTemplate.GetSettings().ShowReason;
		cmb_Option.Enabled = m_oTemplate.GetSettings().ShowOption;
		ShowOptionRow = m_oTemplate.GetSettings().ShowOption;
		txt_Contact.Enabled = m_oTemplate.GetSettings().ShowContact;
		ShowContactRow = m_oTemplate.GetSettings().ShowContact;
		cmb_SigningTypes.SelectionChangeCommitted += new EventHandler(cmb_SigningTypes_SelectionChangeCommitted);

		// Each extra field row is shown only when it has a caption (own or template default) or a
		// preset value.
		ShowFirstFieldRow = InitializeField(a_oField.GetPrimaryPair(), m_oTemplate.GetSettings().FirstFieldCaption, txt_FirstField, lbl_FirstField, m_oTemplate.GetLanguage());
		ShowSecondFieldRow = InitializeField(a_oField.GetSecondaryPair(), m_oTemplate.GetSettings().SecondFieldCaption, txt_SecondField, lbl_SecondField, m_oTemplate.GetLanguage());
		ShowThirdFieldRow = InitializeField(a_oField.GetTertiaryPair(), m_oTemplate.GetSettings().ThirdFieldCaption, txt_ThirdField, lbl_ThirdField, m_oTemplate.GetLanguage());

		ctl_CertificatePicker.SetCertificates(a_oCertificateCollection);
		// Deferred to Shown so that the first action is built with the form already visible.
		// RestoreValue writes only into controls whose Visible is true, and WinForms reports
		// Visible as false while the parent form is not shown.
		Shown += new EventHandler((object oSender, EventArgs oArgs) =>
		{
			cmb_SigningTypes_SelectedIndexChanged(null, null);
			RestoreUserInput();
		});
		cb_VerifySignature.Click += new EventHandler(cb_VerifySignature_Click);

		// ScaleFallbackMode.None means the designer size is kept; any other mode may grow the
		// capture area toward a share of the screen.
		if (a_oScale.GetFallbackMode() != ScaleFallbackMode.None)
		{
			ApplyScale(a_oScale, a_rcScreen);
		}
		InitializeForm();
	}

	#endregion

	#region table layout rows

	/// <summary>
	/// A row counts as visible when its RowStyle height is above zero; the row indices match the
	/// positions used by InitializeComponent.
	/// </summary>
	private bool IsRowVisible(int a_iRow)
	{
		return tlp_Base.RowStyles[a_iRow].Height > 0f;
	}

	/// <summary>
	/// Toggles a row between 25 and 0 pixels of absolute height and grows or shrinks the form by
	/// the same 25; calling it with the current state does nothing, so the form height is not
	/// changed twice.
	/// </summary>
	private void SetRowVisible(int a_iRow, bool a_bVisible)
	{
		if (a_bVisible != IsRowVisible(a_iRow))
		{
			if (a_bVisible)
			{
				tlp_Base.RowStyles[a_iRow].SizeType = SizeType.Absolute;
				tlp_Base.RowStyles[a_iRow].Height = 25f;
				this.Height += 25;
			}
			else
			{
				tlp_Base.RowStyles[a_iRow].SizeType = SizeType.Absolute;
				tlp_Base.RowStyles[a_iRow].Height = 0f;
				this.Height -= 25;
			}
		}
	}

	/// <summary>
	/// Row 0 holds the signer name label and box; rows 1 to 6 below hold option, contact, reason
	/// and the three extra fields in that order.
	/// </summary>
	private bool ShowSignerNameRow
	{
		get { return IsRowVisible(0); }
		set { SetRowVisible(0, value); }
	}

	private bool ShowOptionRow
	{
		get { return IsRowVisible(1); }
		set { SetRowVisible(1, value); }
	}

	private bool ShowContactRow
	{
		get { return IsRowVisible(2); }
		set { SetRowVisible(2, value); }
	}

	private bool ShowReasonRow
	{
		get { return IsRowVisible(3); }
		set { SetRowVisible(3, value); }
	}

	private bool ShowFirstFieldRow
	{
		get { return IsRowVisible(4); }
		set { SetRowVisible(4, value); }
	}

	private bool ShowSecondFieldRow
	{
		get { return IsRowVisible(5); }
		set { SetRowVisible(5, value); }
	}

	private bool ShowThirdFieldRow
	{
		get { return IsRowVisible(6); }
		set { SetRowVisible(6, value); }
	}

	#endregion

	#region Message

	/// <summary>
	/// Builds the hint appended to the tablet info text while capture is running, as prefix,
	/// translated hint, then suffix.
	/// </summary>
	private string GetCaptureHint()
	{
		return StringResolver.GetString(-378112835) +
			Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107579)) +
			StringResolver.GetString(-378112842);
	}

	/// <summary>
	/// The field's own contents text, when present, takes precedence over the translated default;
	/// the three info methods below follow the same rule for their own default text.
	/// </summary>
	private string GetStampInfoText()
	{
		if (!string.IsNullOrEmpty(CurrentDocument().GetContents()))
		{
			return CurrentDocument().GetContents();
		}
		return Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107562));
	}

	private string GetCertificateInfoText()
	{
		if (!string.IsNullOrEmpty(CurrentDocument().GetContents()))
		{
			return CurrentDocument().GetContents();
		}
		return Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107524));
	}

	private string GetTabletInfoText()
	{
		if (!string.IsNullOrEmpty(CurrentDocument().GetContents()))
		{
			return CurrentDocument().GetContents();
		}
		return Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107639));
	}

	private string GetVerifyInfoText()
	{
		if (!string.IsNullOrEmpty(CurrentDocument().GetContents()))
		{
			return CurrentDocument().GetContents();
		}
		return Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107628));
	}

	#endregion

	#region Member Methods

	/// <summary>
	/// Returns the captured pad session, or null when no capture has finished since the last method
	/// change.
	/// </summary>
	public SignatureSnapshot CurrentSession()
	{
		return m_oSession;
	}

	private void SetCurrentSession(SignatureSnapshot a_oSession)
	{
		m_oSession = a_oSession;
	}

	public SignatureFieldModel CurrentDocument()
	{
		return m_oDocument;
	}

	private void SetCurrentDocument(SignatureFieldModel a_oDocument)
	{
		m_oDocument = a_oDocument;
	}

	public SignMethod GetSignMethod()
	{
		return m_eSignMethod;
	}

	public X509Certificate2 GetCertificate()
	{
		return m_oCertificate;
	}

	public string GetSignerName()
	{
		return txt_SignerName.Text;
	}

	public string GetReason()
	{
		return txt_Reason.Text;
	}

	public string GetOption()
	{
		return cmb_Option.Text;
	}

	public string GetContact()
	{
		return txt_Contact.Text;
	}

	public Image GetStamp()
	{
		return m_oSignImage;
	}

	/// <summary>
	/// Caption and text are read from the label and box at call time, so the caption is the
	/// translated one set by InitializeField.
	/// </summary>
	public KeyValuePair<string, string> GetFirstField()
	{
		return new KeyValuePair<string, string>(lbl_FirstField.Text, txt_FirstField.Text);
	}

	public KeyValuePair<string, string> GetSecondField()
	{
		return new KeyValuePair<string, string>(lbl_SecondField.Text, txt_SecondField.Text);
	}

	public KeyValuePair<string, string> GetThirdField()
	{
		return new KeyValuePair<string, string>(lbl_ThirdField.Text, txt_ThirdField.Text);
	}

	/// <summary>
	/// The lock flag is fixed in the constructor; the setter is private and only used there.
	/// </summary>
	public bool IsFieldsLocked()
	{
		return m_bFieldsLocked;
	}

	private void SetFieldsLocked(bool a_bLocked)
	{
		m_bFieldsLocked = a_bLocked;
	}

	#endregion // member functions

	#region Utility methods

	/// <summary>
	/// Opens the signature pad once; returns true at once if a manager already exists. On success
	/// the device control is fitted into pnl_Device but kept hidden until capture starts, and its
	/// timeouts and error event are wired to this dialog. Any exception is shown to the user,
	/// logged, leaves m_oPadManager null and returns false.
	/// </summary>
	private bool InitializePad(Color a_clrInk)
	{
		if (m_oPadManager == null)
		{
			try
			{
				m_oPadManager = SignaturePadManager.InitializeSession(a_clrInk);
				if (m_oPadManager?.GetDeviceControl() != null)
				{
					DeviceControlBase oDevice = m_oPadManager.GetDeviceControl();
					// Only one of the two connection-opening extension interfaces is tried per
					// device; a device implementing neither is used without an explicit open call.
					IDeviceImplementationSignotecExtension oSignotec = oDevice as IDeviceImplementationSignotecExtension;
					if (oSignotec != null)
					{
						oSignotec.SignotecPadOpenConnection();
					}
					else
					{
						IDeviceImplementationViewSonicPadExtension oViewSonic = oDevice as IDeviceImplementationViewSonicPadExtension;
						if (oViewSonic != null)
						{
							oViewSonic.ViewSonicPadOpenConnection(default(IntPtr?), default(int?), default(int?), default(uint?));
						}
					}
				}
				// For this pad type the next signature is set to document mode with the manager's
				// bitmap and bounds; the same call is repeated before every capture and after each
				// one.
				if (SignaturePadManager.IsStepOverSignPad())
				{
					(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(
						SignaturePadManager.GetSignatureBitmap(),
						SignaturePadManager.GetSignatureBounds(),
						string.Empty);
				}
				m_oPadManager.FitDeviceControl(pnl_Device, false);
				((Control)m_oPadManager.GetDeviceControl()).Visible = false;
				// When the pad's finish timeout expires, the capture is completed exactly as if
				// the sign area had been pressed.
				m_oPadManager.GetDeviceControl().SignatureFinishedTimeoutReached += new TimeoutEvent((object oSender) =>
				{
					ExternalPerform_Sign(null, null);
				});
				m_oPadManager.GetDeviceControl().NoUserInteractionTimeoutReached += new TimeoutEvent(DeviceTimeoutHandler);
				m_oPadManager.GetDeviceControl().DeviceCommunicationError += new DeviceCommunicationErrorEvent(DeviceCommunicationError);
			}
			catch (Exception oEx)
			{
				MessageBoxes.Show(
					this,
					Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378104787)),
					Translator.Translate(StringResolver.GetString(-378134101)),
					MessageBoxButtons.OK,
					MessageBoxIcon.Hand);
				LOG.Error(StringResolver.GetString(-378107592), oEx);
				m_oPadManager = null;
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Grows the capture area so that the form reaches a percentage of the screen size; it never
	/// shrinks. For example, a 1920-pixel-wide screen at 50 percent gives 960, and a 462-pixel form
	/// grows by 498. A zero percentage leaves that axis unchanged. Integer division truncates, so
	/// 1366 at 33 percent gives 450.
	/// </summary>
	private void ApplyScale(ScaleSettings a_oScale, Rectangle a_rcScreen)
	{
		Size oSize = Size;
		int iGrowX = 0;
		int iGrowY = 0;
		if (a_oScale.GetWidthPercent() != 0)
		{
			int iWidth = a_rcScreen.Width * a_oScale.GetWidthPercent() / 100;
			if (iWidth > oSize.Width)
			{
				iGrowX = iWidth - oSize.Width;
			}
		}
		if (a_oScale.GetHeightPercent() != 0)
		{
			int iHeight = a_rcScreen.Height * a_oScale.GetHeightPercent() / 100;
			if (iHeight > oSize.Height)
			{
				iGrowY = iHeight - oSize.Height;
			}
		}
		pnl_Capture.Width += iGrowX;
		// The capture panel sits in layout row 8, so the row height is set to the panel's new
		// height or the extra space would be clipped.
		tlp_Base.RowStyles[8].Height = (pnl_Capture.Height += iGrowY);
		pnl_Device.Size = new Size(pnl_Device.Width + iGrowX, pnl_Device.Height + iGrowY);
		// The capture buttons are moved by the growth amounts so that they stay at the
		// bottom-right corner of the enlarged panel.
		flp_CaptureButtons.SetBounds(
			flp_CaptureButtons.Bounds.X + iGrowX,
			flp_CaptureButtons.Bounds.Y + iGrowY,
			flp_CaptureButtons.Bounds.Width,
			flp_CaptureButtons.Bounds.Height);
	}

	/// <summary>
	/// Fills one extra field row and returns whether the row should be shown. A missing caption
	/// falls back to the template caption. The box is editable only when the row is visible and no
	/// value was preset, so a preset value stays fixed. The caption is translated in the template
	/// language when one is given, and an unknown language tag throws.
	/// </summary>
	private bool InitializeField(
		KeyValuePair<string, string> a_oPair,
		string a_sDefaultCaption,
		TextBox a_oTextBox,
		Label a_oLabel,
		string a_sLanguage)
	{
		string sCaption = a_oPair.Key ?? string.Empty;
		if (string.IsNullOrEmpty(sCaption))
		{
			sCaption = a_sDefaultCaption ?? string.Empty;
		}
		string sValue = a_oPair.Value ?? string.Empty;
		bool bVisible = !string.IsNullOrEmpty(sCaption) || !string.IsNullOrEmpty(sValue);
		a_oTextBox.Text = sValue;
		a_oTextBox.Enabled = bVisible && a_oTextBox.Text.Length == 0;

		LanguageDescriptor oLanguage = Translator.GetCurrentLanguage();
		if (!string.IsNullOrEmpty(a_sLanguage))
		{
			if (!Translator.IsLanguageAvailable(a_sLanguage))
			{
				throw new ApplicationException("LanguageConfig tag \"" + a_sLanguage + "\" does not exist");
			}
			oLanguage = Translator.FindLanguage(a_sLanguage);
		}
		sCaption = Translator.TranslateQualified(sCaption, oLanguage);
		a_oLabel.Text = sCaption;
		return bVisible;
	}

	/// <summary>
	/// A field label always wins as signer name. Otherwise the configured default signer is used,
	/// and for methods that allow a stamp but not a certificate, the configured stamp certificate's
	/// simple name replaces it. If that certificate is not in the store the name is cleared and a
	/// warning is logged; an empty stamp certificate setting leaves the default signer.
	/// </summary>
	private void SetDefaultSignerName(SignMethod a_eSignMethod)
	{
		if (string.IsNullOrEmpty(CurrentDocument().GetLabel()))
		{
			txt_SignerName.Text = !string.IsNullOrEmpty(AppConfiguration.GlobalConfig.GetClientSettings().DefaultSigner().Value)
				? AppConfiguration.GlobalConfig.GetDefaultSigner()
				: string.Empty;
			if (SignHelper.IsActionAllowed(a_eSignMethod, SignAction.Stamp) &&
				!SignHelper.IsActionAllowed(a_eSignMethod, SignAction.Certificate))
			{
				string sCertificate = AppConfiguration.GlobalConfig.GetStampCertificate();
				if (sCertificate.Length > 0)
				{
					StoreLocation eLocation;
					X509Certificate2 oCert = CertificateManager.FindCertificateFromMyStore(sCertificate, out eLocation);
					if (oCert == null)
					{
						txt_SignerName.Text = string.Empty;
						LOG.Warn(StringResolver.GetString(-378107464) + sCertificate + StringResolver.GetString(-378118318));
					}
					else
					{
						txt_SignerName.Text = oCert.GetNameInfo(X509NameType.SimpleName, false);
					}
				}
			}
		}
		else
		{
			txt_SignerName.Text = CurrentDocument().GetLabel();
		}
	}

	/// <summary>
	/// Returns the dialog to the state before any action: pickers hidden and reloaded, certificate,
	/// session and image cleared, and the index back to 0. The picker handlers are detached while
	/// reloading, so that no selection change reaches them then, and are re-attached once
	/// afterwards, so that each handler stays subscribed once.
	/// </summary>
	private void ResetActions()
	{
		ctl_CertificatePicker.RemoveSelectionChangedHandler(new EventHandler<ValueEventArgs<X509Certificate2>>(ctl_CertificatePicker_SelectionChanged));
		ctl_ImagePicker.RemoveSelectionHandler(new EventHandler<ValueEventArgs<KeyValuePair<string, Image>>>(ctl_ImagePicker_SelectionChanged));
		ctl_CertificatePicker.Visible = false;
		btn_StartSigning.Enabled = false;
		btn_StartSigning.Visible = false;
		cb_VerifySignature.Visible = false;
		ctl_ImagePicker.Visible = false;
		ctl_ImagePicker.Reload();
		ctl_CertificatePicker.RefreshCertificates();
		m_oCertificate = null;
		SetCurrentSession(null);
		m_oSignImage = null;
		pnl_Status.Visible = false;
		btn_ShowSignDialog.Visible = false;
		m_iActionIndex = 0;
		m_aryActions = null;
		ctl_CertificatePicker.AddSelectionChangedHandler(new EventHandler<ValueEventArgs<X509Certificate2>>(ctl_CertificatePicker_SelectionChanged));
		ctl_ImagePicker.AddSelectionHandler(new EventHandler<ValueEventArgs<KeyValuePair<string, Image>>>(ctl_ImagePicker_SelectionChanged));
	}

	/// <summary>
	/// For example, with two actions, index 1 is the last; callers must only use it after
	/// m_aryActions has been assigned.
	/// </summary>
	private bool IsLastAction()
	{
		return m_iActionIndex == m_aryActions.Length - 1;
	}

	/// <summary>
	/// Shows the UI for the action at m_iActionIndex, hiding the parts used by the other actions.
	/// Certificate and stamp actions keep the start button hidden and rely on the picker selection
	/// handlers to enable Next or OK. Any action value not handled here is logged and thrown.
	/// </summary>
	private void ShowCurrentAction()
	{
		SignAction eAction = m_aryActions[m_iActionIndex];
		btn_StartSigning.Text = Translator.Translate(StringResolver.GetString(-378106246));
		pnl_Device.Padding = new Padding(0);
		if (AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().DisableImageBrowsing().Value_AsBool)
		{
			ctl_ImagePicker.DisableBrowse();
		}
		switch (eAction)
		{
			case SignAction.Certificate:
				lbl_Info.Text = GetCertificateInfoText();
				ctl_CertificatePicker.Visible = true;
				btn_StartSigning.Enabled = false;
				btn_StartSigning.Visible = false;
				cb_VerifySignature.Visible = false;
				ctl_ImagePicker.Visible = false;
				ctl_CertificatePicker.BringToFront();
				string sThumbprint = string.Empty;
				// The last used certificate thumbprint is preselected only when remembering input
				// is allowed; otherwise an empty thumbprint is passed.
				if (!AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().DoNotRememberInput().Value_AsBool)
				{
					sThumbprint = AppConfiguration.UserConfig.GetClientSettings().GetLastInput().CertificateThumbprint().Value;
				}
				ctl_CertificatePicker.SelectCertificateByThumbprint(sThumbprint);
				break;
			case SignAction.Stamp:
				lbl_Info.Text = GetStampInfoText();
				ctl_CertificatePicker.Visible = false;
				btn_StartSigning.Enabled = false;
				btn_StartSigning.Visible = false;
				cb_VerifySignature.Visible = false;
				ctl_ImagePicker.Visible = true;
				ctl_ImagePicker.BringToFront();
				ctl_ImagePicker.SelectFirst();
				break;
			// The tablet case uses m_oPadManager, which InitializePad created when the method
			// allowed tablet capture.
			case SignAction.Tablet:
				lbl_Info.Text = GetTabletInfoText();
				if (SignaturePadManager.IsStepOverSignPad())
				{
					(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(
						SignaturePadManager.GetSignatureBitmap(),
						SignaturePadManager.GetSignatureBounds(),
						string.Empty);
				}
				m_oPadManager.FitDeviceControl(pnl_Device, false);
				ctl_CertificatePicker.Visible = false;
				btn_StartSigning.Enabled = true;
				btn_StartSigning.Visible = true;
				// The verify checkbox is shown only when verification is enabled globally; its
				// checked state is later read by ExternalPerform_Sign and btn_StartSigning_Click.
				cb_VerifySignature.Visible = AppConfiguration.GlobalConfig.IsVerificationEnabled();
				ctl_ImagePicker.Visible = false;
				break;
			default:
				LOG.Error(StringResolver.GetString(-378107887) + eAction.ToString());
				throw new Exception(StringResolver.GetString(-378107887) + eAction.ToString());
		}
	}

	/// <summary>
	/// Advances without a bounds check; btn_Next is enabled only while the current action is not
	/// the last one.
	/// </summary>
	private void NextAction()
	{
		m_iActionIndex++;
		ShowCurrentAction();
	}

	/// <summary>
	/// Puts a tablet-screen pad back on its idle screen, then redraws the current action so the
	/// user can start over.
	/// </summary>
	private void AbortCapture()
	{
		if (m_oPadManager != null && m_oPadManager.IsTabletSignPad())
		{
			m_oPadManager.ShowIdleInformation();
		}
		lbl_Info.Text = GetTabletInfoText();
		ResetCapture();
	}

	private void ResetCapture()
	{
		txt_SignerName.ReadOnly = IsFieldsLocked();
		ShowCurrentAction();
	}

	/// <summary>
	/// Called after a capture attempt. The start button is re-enabled with different text so the
	/// capture can be repeated. An accepted result enables OK on the last action or Next otherwise;
	/// a rejected one disables both.
	/// </summary>
	private void FinishCapture(bool a_bAccepted)
	{
		txt_SignerName.ReadOnly = IsFieldsLocked();
		btn_StartSigning.Enabled = true;
		btn_StartSigning.Text = Translator.Translate(StringResolver.GetString(-378107032));
		if (a_bAccepted)
		{
			if (IsLastAction())
			{
				btn_Ok.Enabled = true;
				btn_Next.Enabled = false;
			}
			else
			{
				btn_Ok.Enabled = false;
				btn_Next.Enabled = true;
			}
		}
		else
		{
			btn_Ok.Enabled = false;
			btn_Next.Enabled = false;
		}
	}

	/// <summary>
	/// Parses the verification result of a captured session and updates the status panel. Returns 2
	/// when the result is timestamped (status OK, name box disabled), 1 when it is long-term or
	/// when any error occurs (name box enabled, and for long-term the sign-dialog button unless
	/// hidden by config), and 0 otherwise.
	/// </summary>
	private int VerifySignature(string a_sSignerName, SignatureSnapshot a_oSession)
	{
		pnl_Status.Visible = false;
		btn_ShowSignDialog.Visible = false;
		lbl_Status.Text = string.Empty;
		lbl_Status.ForeColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378107707), SkinDocument.Red);
		pic_StatusIcon.BackgroundImage = m_oImgNOK;
		try
		{
			DocumentInfo oResult = null;
			Exception oError = null;
			// The parse runs on a worker thread while ShowWaitDialog blocks. The worker invokes HideWaitDialog
			// back onto the UI thread, so oResult and oError are read only after the busy state
			// ends.
			ShowWaitDialog(string.Empty, new MethodInvoker(() =>
			{
				try
				{
					new Thread(() =>
					{
						try
						{
							oResult = SignHelper.ParseVerifyResult(a_sSignerName, a_oSession.GetXmlDocument());
						}
						catch (Exception oEx)
						{
							oError = oEx;
						}
						Invoke(new MethodInvoker(HideWaitDialog));
					}).Start();
				}
				catch (Exception oEx)
				{
					oError = oEx;
					HideWaitDialog();
				}
			}));
			if (oError != null)
			{
				throw new ApplicationException(StringResolver.GetString(-378107110), oError);
			}
			// A document returned by the parser replaces the session's XML, so later readers of
			// the session see the updated document.
			if (oResult.GetDocument() != null)
			{
				a_oSession.SetXmlDocument(oResult.GetDocument());
			}
			pic_StatusIcon.BackgroundImage = oResult.GetIsTimestamped() ? m_oImgOK : m_oImgNOK;
			lbl_Status.Text = oResult.GetIdentifier();
			pnl_Status.Visible = true;
			if (oResult.GetIsTimestamped())
			{
				lbl_Status.ForeColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378106938), SkinDocument.Ink);
				txt_SignerName.Enabled = false;
				return 2;
			}
			txt_SignerName.Enabled = true;
			if (oResult.GetIsLongTerm())
			{
				btn_ShowSignDialog.Visible = !AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().HideSignDialogButton().Value_AsBool;
				return 1;
			}
			return 0;
		}
		catch (Exception oEx)
		{
			LOG.Error(StringResolver.GetString(-378106903), oEx);
			lbl_Status.Text = Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378106984));
			pnl_Status.Visible = true;
			txt_SignerName.Enabled = true;
			return 1;
		}
	}

	#endregion // Utility methods

	#region user input persistence

	/// <summary>
	/// Saves the trimmed text of a visible, enabled control, or clears the node for hidden or
	/// disabled ones; the three-argument form with true always saves.
	/// </summary>
	private void StoreValue(Control a_oControl, ConfigNode a_oNode)
	{
		StoreValue(a_oControl, a_oNode, false);
	}

	private void StoreValue(Control a_oControl, ConfigNode a_oNode, bool a_bAlways)
	{
		if (a_oControl != null && a_oNode != null)
		{
			if (a_bAlways || a_oControl.Visible && a_oControl.Enabled)
			{
				a_oNode.Value = a_oControl.Text.Trim();
			}
			else
			{
				a_oNode.Value = string.Empty;
			}
		}
	}

	/// <summary>
	/// Writes a saved value back only into controls the user can edit, so preset field values are
	/// not overwritten.
	/// </summary>
	private void RestoreValue(Control a_oControl, ConfigNode a_oNode)
	{
		if (a_oControl != null && a_oNode != null)
		{
			if (a_oControl.Visible && a_oControl.Enabled)
			{
				a_oControl.Text = a_oNode.Value.Trim();
			}
		}
	}

	/// <summary>
	/// The signer name is restored only when it is not locked and nothing was filled in from the
	/// field label or configuration.
	/// </summary>
	private void RestoreUserInput()
	{
		if (!AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().DoNotRememberInput().Value_AsBool)
		{
			RestoreValue(txt_FirstField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().FirstField());
			RestoreValue(txt_SecondField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().SecondField());
			RestoreValue(txt_ThirdField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().ThirdField());
			RestoreValue(txt_Contact, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Contact());
			RestoreValue(txt_Reason, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Reason());
			RestoreValue(cmb_Option, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Option());
			if (!IsFieldsLocked() && txt_SignerName.Text.Length == 0)
			{
				RestoreValue(txt_SignerName, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().SignerName());
			}
		}
	}

	/// <summary>
	/// The signer name is saved even while its box is disabled by verification, but only when the
	/// name is not locked. Saving to disk happens here, each time the dialog closes.
	/// </summary>
	private void StoreUserInput()
	{
		if (!AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().DoNotRememberInput().Value_AsBool)
		{
			StoreValue(txt_FirstField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().FirstField());
			StoreValue(txt_SecondField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().SecondField());
			StoreValue(txt_ThirdField, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().ThirdField());
			StoreValue(txt_Contact, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Contact());
			StoreValue(txt_Reason, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Reason());
			StoreValue(cmb_Option, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().Option());
			if (!IsFieldsLocked())
			{
				StoreValue(txt_SignerName, AppConfiguration.UserConfig.GetClientSettings().GetLastInput().SignerName(), true);
			}
			AppConfiguration.SaveUserConfig();
		}
	}

	#endregion

	#region onscreen keyboard
	/// <summary>
	/// Return triggers OK only when OK is enabled. Escape cancels a running capture when the pad is
	/// not idle; otherwise it closes the dialog with Cancel.
	/// </summary>
	protected override void HandlePageKeys(Keys k, Control c, ref bool bHandled)
	{
		try
		{
			if (c == null) c = this;
			if (k == Keys.Return && btn_Ok.Enabled)
			{
				btn_Ok_Click(btn_Ok, EventArgs.Empty);
			}
			else if (k == Keys.Escape)
			{
				if (m_oPadManager != null && m_oPadManager.GetDeviceControl().State != States.Idle)
				{
					m_oPadManager.GetDeviceControl().PerformCancel();
					AbortCapture();
				}
				else
				{
					// cancel sign in dialog
					DialogResult = DialogResult.Cancel;
					Close();
				}
			}
		}
		catch (Exception err)
		{
			LOG.Error("Could not process alpha dialog key", err);
			SignHelper.ShowMessageSafe(this, StringResolver.GetString(-378107321) + err.Message + StringResolver.GetString(-378107285));
		}
	}
	#endregion

	#region Event handling

	#region External events

	/// <summary>
	/// Saves user input first, then marks the dialog as closing and detaches the communication
	/// error handler. If the pad is still busy, the capture is finished under the shared lock; for
	/// the pad type with a confirmation dialog, that dialog is turned off first. Errors are logged
	/// and do not stop the close.
	/// </summary>
	private void this_FormClosing(object sender, FormClosingEventArgs e)
	{
		StoreUserInput();
		try
		{
			m_bIsClosing = true;
			if (m_oPadManager != null && m_oPadManager.GetDeviceControl() != null)
			{
				m_oPadManager.GetDeviceControl().DeviceCommunicationError -= new DeviceCommunicationErrorEvent(DeviceCommunicationError);
				lock (m_oLockAbortDialog)
				{
					if (m_oPadManager.GetDeviceControl().State != States.Idle)
					{
						if (m_oPadManager.GetDeviceControl() is StepOverSignPadDeviceControl)
						{
							(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverConfigureSignConfirmDialog(false, 0);
						}
						// NOTE: When we are here, external devices are
						// running. Hence the capture must be finished.
						m_oPadManager.FinishSignatureCapture();
					}
				}
			}
		}
		catch (Exception oEx)
		{
			LOG.Error("Error in this_FormClosing", oEx);
		}
	}
	#endregion External events

	#region Internal events

	/// <summary>
	/// While a captured session exists, checking the box disables OK and unchecking enables it
	/// again.
	/// </summary>
	private void cb_VerifySignature_Click(object sender, EventArgs e)
	{
		if (CurrentSession() != null)
		{
			btn_Ok.Enabled = !cb_VerifySignature.Checked;
		}
	}

	/// <summary>
	/// Raised only for user selections, after SelectedIndexChanged; it refills the signer name from
	/// defaults only if the box is empty.
	/// </summary>
	private void cmb_SigningTypes_SelectionChangeCommitted(object sender, EventArgs e)
	{
		SignMethodItem oItem = (SignMethodItem)cmb_SigningTypes.SelectedItem;
		SignMethod eSignMethod = oItem.SignMethod;
		if (string.IsNullOrEmpty(txt_SignerName.Text))
		{
			SetDefaultSignerName(eSignMethod);
		}
	}

	/// <summary>
	/// Rebuilds everything for the newly selected method. If the method allows tablet capture and
	/// the pad cannot be opened, the dialog is hidden and the action list stays null. Otherwise the
	/// allowed actions are loaded and the first one is shown.
	/// </summary>
	private void cmb_SigningTypes_SelectedIndexChanged(object sender, EventArgs e)
	{
		btn_Ok.Enabled = false;
		btn_Next.Visible = true;
		btn_Next.Enabled = false;
		ResetActions();
		m_eSignMethod = ((SignMethodItem)cmb_SigningTypes.SelectedItem).SignMethod;
		if (SignHelper.IsActionAllowed(m_eSignMethod, SignAction.Tablet))
		{
			if (!InitializePad(m_clrInk))
			{
				this.Hide();
				return;
			}
		}
		m_aryActions = SignHelper.GetAllowedActions(m_eSignMethod);
		ShowCurrentAction();
	}

	/// <summary>
	/// Next is disabled again right away; the new action's picker selection or capture result
	/// re-enables Next or OK.
	/// </summary>
	private void btn_Next_Click(object sender, EventArgs e)
	{
		NextAction();
		btn_Next.Enabled = false;
	}

	/// <summary>
	/// Stores the selection and remembers its formatted thumbprint unless remembering input is off.
	/// On the last action a selection enables OK and hides Next; otherwise it enables Next. A null
	/// selection disables the button that applies.
	/// </summary>
	private void ctl_CertificatePicker_SelectionChanged(object sender, ValueEventArgs<X509Certificate2> e)
	{
		m_oCertificate = e.GetPayload();
		if (!AppConfiguration.GlobalConfig.GetClientSettings().GetDialogSettings().DoNotRememberInput().Value_AsBool)
		{
			AppConfiguration.UserConfig.GetClientSettings().GetLastInput().CertificateThumbprint().Value =
				m_oCertificate != null ? CertificateManager.FormatThumb(m_oCertificate.Thumbprint) : string.Empty;
		}
		if (IsLastAction())
		{
			btn_Ok.Enabled = m_oCertificate != null;
			btn_Next.Visible = !btn_Ok.Enabled;
		}
		else
		{
			btn_Next.Enabled = m_oCertificate != null;
		}
		if (m_bSignerNameFromCertificate)
		{
			txt_SignerName.Text = m_oCertificate != null ? m_oCertificate.GetNameInfo(X509NameType.SimpleName, false) : string.Empty;
		}
	}

	/// <summary>
	/// On the last action a selected image enables OK and hides Next; on earlier actions it enables
	/// Next. A null image disables them.
	/// </summary>
	private void ctl_ImagePicker_SelectionChanged(object sender, ValueEventArgs<KeyValuePair<string, Image>> e)
	{
		if (IsLastAction())
		{
			m_oSignImage = e.GetPayload().Value;
			btn_Ok.Enabled = e.GetPayload().Value != null;
			btn_Next.Visible = !btn_Ok.Enabled;
		}
		else
		{
			m_oSignImage = e.GetPayload().Value;
			btn_Next.Enabled = e.GetPayload().Value != null;
		}
	}

	/// <summary>
	/// Re-evaluated each time the name box loses focus, so typing a name stops certificate choices
	/// from overwriting it, and clearing the box lets them fill it again.
	/// </summary>
	private void txt_SignerName_LostFocus(object sender, EventArgs e)
	{
		m_bSignerNameFromCertificate = txt_SignerName.Text.Length < 1 || m_oTemplate.IsRightToLeft();
	}

	#endregion // Internal events

	#region DeviceCommunicationState
	/// <summary>
	/// When raised off the UI thread while the dialog is visible, the modal error is marshalled
	/// with Invoke and the dialog then closes in ModalException. Otherwise the same message is
	/// shown directly and the dialog stays open.
	/// </summary>
	private void DeviceCommunicationError(
		object a_oSender,
		Exception a_oException)
	{
		LOG.Error("Hardware Error", a_oException);
		if (this.Visible && this.InvokeRequired)
		{
			// we MUST display a modal dialog mentioning
			// the device or maybe the complete system has a problem
			this.Invoke(new MethodInvoker(ModalException));
		}
		else
		{
			MessageBoxes.Show(
				this,
				Translator.Translate(StringResolver.GetString(-378132412)),
				StringResolver.GetString(-378132321),
				MessageBoxButtons.OK,
				MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Aborts the capture and shows the timeout in the status panel. GetSignTimeout is in
	/// milliseconds and is converted with integer division, so 30000 shows as 30 and 1500 as 1.
	/// </summary>
	private void DeviceTimeoutHandler(object oSender)
	{
		AbortCapture();
		pic_StatusIcon.BackgroundImage = m_oImgNOK;
		lbl_Status.Text = Translator.Translate(
			StringResolver.GetString(-378104802),
			StringResolver.GetString(-378107841),
			new string[] { (m_oPadManager.GetSignTimeout() / 1000u).ToString() });
		lbl_Status.ForeColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378107707), SkinDocument.Red);
		pnl_Status.Visible = true;
	}

	#region external device buttons
	/// <summary>
	/// The pad-area handlers below first return the pad to its signature image, then map the
	/// pressed area to the matching dialog action.
	/// </summary>
	private void ExternalAbort_Cancel(object oSender, ClickableArea oArea)
	{
		m_oPadManager.ShowSignatureImage();
		AbortCapture();
	}

	private void ExternalPerform_Retry(object oSender, ClickableArea oArea)
	{
		m_oPadManager.ShowSignatureImage();
		btn_StartSigning_Click(btn_StartSigning, EventArgs.Empty);
	}

	private void ExternalPerform_RotateInformation(object oSender, ClickableArea oArea)
	{
		m_oPadManager.ShowSignatureImage();
		RotateDevice(null, EventArgs.Empty);
	}

	/// <summary>
	/// Completes a pad capture, raised by the sign area or the finish timeout. The capture is
	/// finished under the shared lock, and nothing more happens if the dialog started closing. For
	/// the pad type with a confirmation dialog, Repeat restarts signing and any result other than
	/// Ok cancels. A session is stored and counts as captured when biometric data is not required
	/// or the session has an XML document. A failed capture is reported and reset; otherwise the
	/// signature is verified when requested, and accepted results finish the capture.
	/// </summary>
	private void ExternalPerform_Sign(object oSender, ClickableArea oArea)
	{
		m_oPadManager.ShowSignatureImage();
		bool bCaptured = false;
		bool bAccepted;
		try
		{
			int iResult;
			lock (m_oLockAbortDialog)
			{
				iResult = m_oPadManager.FinishSignatureCapture();
			}
			if (m_bIsClosing)
			{
				return;
			}
			if (m_oPadManager.GetDeviceControl() is StepOverSignPadDeviceControl &&
				m_oPadManager.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm)
			{
				switch ((m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverLastSignConfirmDialogResult)
				{
					case UserClicked.Ok:
						break;
					case UserClicked.Repeat:
						ExternalPerform_Retry(null, null);
						return;
					default:
						ExternalAbort_Cancel(null, null);
						return;
				}
			}
			if (SignaturePadManager.IsStepOverSignPad())
			{
				(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(
					SignaturePadManager.GetSignatureBitmap(),
					SignaturePadManager.GetSignatureBounds(),
					string.Empty);
			}
			// A missing setting is treated as required; only an explicit false value lets a
			// session without XML count as captured.
			bool bRequireBiometricData =
				AppConfiguration.GlobalConfig?.GetClientSettings()?.RequireBiometricData() == null ||
				AppConfiguration.GlobalConfig.GetClientSettings().RequireBiometricData().Value_AsBool;
			SetCurrentSession(SignatureSnapshot.Capture(m_oPadManager.GetDeviceControl(), iResult));
			bCaptured = !bRequireBiometricData || CurrentSession().GetXmlDocument() != null;
		}
		catch (Exception oEx)
		{
			LOG.Error(StringResolver.GetString(-378107666), oEx);
			bCaptured = false;
		}

		if (!bCaptured)
		{
			LOG.Error(StringResolver.GetString(-378107761));
			MessageBoxes.Show(
				this,
				Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107739)),
				Translator.Translate(StringResolver.GetString(-378134101)),
				MessageBoxButtons.OK,
				MessageBoxIcon.Hand);
			ResetCapture();
		}
		else
		{
			bAccepted = false;
			lbl_Info.Text = GetVerifyInfoText();
			try
			{
				this.Cursor = Cursors.WaitCursor;
				if (cb_VerifySignature.Checked)
				{
					BioAuthConfirmEnum eConfirmMode = SignaturePadManager.GetActiveInstance().GetBioAuthConfirmMode();
					// Result 0 either shows retry and cancel areas on the pad, when that confirm
					// mode is set, or rejects the capture. Result 1 returns the pad to idle and
					// leaves OK and Next unchanged. Result 2 accepts.
					switch (VerifySignature(txt_SignerName.Text, CurrentSession()))
					{
						case 0:
							if (eConfirmMode == BioAuthConfirmEnum.retryCancelOnTablet)
							{
								ClickableAreaPair oAreas = m_oPadManager.GetRetryCancelLayout();
								oAreas.GetFirstArea().AreaClicked += new AreaClickedEvent(ExternalPerform_Retry);
								oAreas.GetSecondArea().AreaClicked += new AreaClickedEvent(ExternalAbort_Cancel);
								// The rendered retry and cancel image is disposed as soon as the
								// pad has been told to wait for confirmation.
								using (Image oImage = m_oPadManager.RenderDeviceImage(ScreenImageKind.retryCancelImage, StringResolver.GetString(-378107060)))
								{
									m_oPadManager.GetDeviceControl().PerformStartWaitingForConfirmation(oImage, oAreas.GetAreas());
								}
								btn_StartSigning.Text = Translator.Translate(StringResolver.GetString(-378107032));
								btn_StartSigning.Enabled = true;
							}
							else
							{
								FinishCapture(false);
							}
							break;
						case 1:
							m_oPadManager.ShowIdleInformation();
							break;
						case 2:
							bAccepted = true;
							break;
					}
				}
				else
				{
					bAccepted = true;
				}
			}
			finally
			{
				this.Cursor = Cursors.Default;
			}
			if (bAccepted)
			{
				m_oPadManager.ShowThankYouInformation();
				FinishCapture(true);
			}
		}
	}
	#endregion

	#endregion // DeviceCommunicationState

	#region Sign process request

	/// <summary>
	/// Starts a pad capture. Verification needs a signer name, so an empty name with the box
	/// checked shows a message and stops. The device control is made visible and prepared for a new
	/// signature. Then either a layout with sign, retry and cancel areas (plus rotate and skip when
	/// present) is started, or signing runs with sign and confirm timeouts. Any failure hides the
	/// device, is reported and re-enables the start button.
	/// </summary>
	private void btn_StartSigning_Click(object sender, EventArgs e)
	{
		if (cb_VerifySignature.Checked && txt_SignerName.Text.Length == 0)
		{
			MessageBoxes.Show(
				this,
				Translator.Translate(StringResolver.GetString(-378104802), StringResolver.GetString(-378107016)),
				Translator.Translate(StringResolver.GetString(-378087181)),
				MessageBoxButtons.OK,
				MessageBoxIcon.Asterisk);
			return;
		}
		try
		{
			btn_Ok.Enabled = false;
			btn_Next.Enabled = false;
			pnl_Status.Visible = false;
			btn_ShowSignDialog.Visible = false;
			btn_StartSigning.Enabled = false;
			txt_SignerName.ReadOnly = true;
			// The info label gets the capture hint appended for as long as the pad is capturing.
			lbl_Info.Text = GetTabletInfoText() + GetCaptureHint();
			((Control)m_oPadManager.GetDeviceControl()).Visible = true;
			((Control)m_oPadManager.GetDeviceControl()).BringToFront();
			if (SignaturePadManager.IsStepOverSignPad())
			{
				(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDocMode(
					SignaturePadManager.GetSignatureBitmap(),
					SignaturePadManager.GetSignatureBounds(),
					string.Empty);
			}
			else
			{
				if (m_oPadManager.GetDeviceControl() is StepOverSignPadDeviceControl)
				{
					(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverSetNextSignatureDefaultMode();
				}
				// For pads other than the document-mode type, any capture still running is
				// cancelled before a new one starts.
				m_oPadManager.GetDeviceControl().PerformCancel();
			}

			// Only this rendered overlay is owned here and disposed in the finally block; a
			// background from GetBackgroundImage takes precedence over it and is not disposed.
			Image oBackground = null;
			try
			{
				ClickableAreaSet oAreas;
				if (m_oPadManager.IsTabletSignPad())
				{
					// The confirm screen with a skip area is used only when the dialog's Skip
					// button is visible.
					ScreenImageKind eConfirmKind = btn_Skip.Visible ? ScreenImageKind.signConfirmSkipImage : ScreenImageKind.signConfirmImage;
					oBackground = m_oPadManager.RenderImageOverlay(
						m_oPadManager.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm ? eConfirmKind : ScreenImageKind.signImage,
						GetTabletInfoText(),
						null);
				}
				oAreas = null;
				// Pads that are a GX device, or tablet-screen pads waiting for confirmation, get
				// clickable sign, retry and cancel areas; all others go to the timeout-driven
				// branch.
				if (m_oPadManager.IsGxDevice() ||
					m_oPadManager.IsTabletSignPad() && m_oPadManager.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm)
				{
					oAreas = m_oPadManager.CreateSignLayout(btn_Skip.Visible);
					oAreas.GetFirstArea().AreaClicked += new AreaClickedEvent(ExternalPerform_Sign);
					oAreas.GetSecondArea().AreaClicked += new AreaClickedEvent(ExternalPerform_Retry);
					oAreas.GetThirdArea().AreaClicked += new AreaClickedEvent(ExternalAbort_Cancel);
					if (oAreas.GetFourthArea() != null)
					{
						oAreas.GetFourthArea().AreaClicked += new AreaClickedEvent(ExternalPerform_RotateInformation);
					}
					if (oAreas.GetFifthArea() != null)
					{
						// A fifth area acts as the Skip button and closes the dialog with Ignore.
						oAreas.GetFifthArea().AreaClicked += new AreaClickedEvent((object oSender, ClickableArea oArea) =>
						{
							m_oPadManager.ShowSignatureImage();
							btn_Skip_Click(null, null);
						});
					}
					m_oPadManager.StartSigning(
						SignaturePadManager.GetBackgroundImage() ?? oBackground,
						oAreas != null ? oAreas.GetAllAreas() : null,
						SignaturePadManager.CreateHashBinding(GetPendingRequest().GetPayload().PdfFile.Data));
				}
				else
				{
					if (m_oPadManager.IsTabletSignPad())
					{
						// On the timeout branch only the fourth area (rotation) is passed to the
						// device, and only for tablet-screen pads.
						oAreas = m_oPadManager.CreateSignTimeoutLayout();
						if (oAreas.GetFourthArea() != null)
						{
							oAreas.GetFourthArea().AreaClicked += new AreaClickedEvent(ExternalPerform_RotateInformation);
						}
					}
					if (m_oPadManager.GetDeviceControl() is StepOverSignPadDeviceControl)
					{
						// The pad's own confirmation dialog is turned on only in waitForConfirm
						// mode, with a value of 60 passed as its second argument.
						bool bWaitForConfirm = m_oPadManager.GetSignConfirmation() == SignConfirmationEnum.waitForConfirm;
						(m_oPadManager.GetDeviceControl() as StepOverSignPadDeviceControl).StepOverConfigureSignConfirmDialog(bWaitForConfirm, 60);
					}
					m_oPadManager.StartSigningWithTimeouts(
						SignaturePadManager.GetBackgroundImage() ?? oBackground,
						oAreas != null ? new ClickableArea[] { oAreas.GetFourthArea() } : null,
						m_oPadManager.GetSignTimeout(),
						m_oPadManager.GetConfirmTimeout(),
						SignaturePadManager.CreateHashBinding(GetPendingRequest().GetPayload().PdfFile.Data));
				}
			}
			finally
			{
				if (oBackground != null)
				{
					oBackground.Dispose();
				}
			}
		}
		catch (Exception oEx)
		{
			LOG.Error(StringResolver.GetString(-378132076), oEx);
			MessageBoxes.Show(
				this,
				Translator.Translate(StringResolver.GetString(-378132412)),
				Translator.Translate(StringResolver.GetString(-378134101)),
				MessageBoxButtons.OK,
				MessageBoxIcon.Hand);
			((Control)m_oPadManager.GetDeviceControl()).Visible = false;
			btn_StartSigning.Enabled = true;
			btn_Next.Enabled = false;
			txt_SignerName.ReadOnly = IsFieldsLocked();
		}
	}

	private void btn_Cancel_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Cancel;
		Close();
	}

	/// <summary>
	/// Reads the method and certificate back from the controls so the public getters match the
	/// final UI state; unlike Cancel and Skip it does not call Close itself.
	/// </summary>
	private void btn_Ok_Click(object sender, EventArgs e)
	{
		m_eSignMethod = ((SignMethodItem)cmb_SigningTypes.SelectedItem).SignMethod;
		m_oCertificate = ctl_CertificatePicker.GetSelectedCertificate();
		DialogResult = DialogResult.OK;
	}

	/// <summary>
	/// After the external sign dialog the start button is re-enabled so the capture can be
	/// repeated.
	/// </summary>
	private void btn_ShowSignDialog_Click(object sender, EventArgs e)
	{
		SignHelper.ShowSignDialog(this, txt_SignerName.Text);
		btn_StartSigning.Enabled = true;
	}

	/// <summary>
	/// Ignore as the result tells the caller the field was skipped, as opposed to Cancel.
	/// </summary>
	private void btn_Skip_Click(object sender, EventArgs e)
	{
		DialogResult = DialogResult.Ignore;
		Close();
	}

	/// <summary>
	/// Turns the pad by a half turn (0 and 180 degrees swap, 90 and 270 swap) and restarts signing
	/// so that the new orientation is used.
	/// </summary>
	private void RotateDevice(object sender, EventArgs e)
	{
		switch (m_oPadManager.GetDeviceControl().AbsoluteClockwiseRotation)
		{
			case ClockwiseRotation.NoRotation:
				m_oPadManager.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By180Degrees;
				break;
			case ClockwiseRotation.By90Degrees:
				m_oPadManager.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By270Degrees;
				break;
			case ClockwiseRotation.By180Degrees:
				m_oPadManager.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.NoRotation;
				break;
			case ClockwiseRotation.By270Degrees:
				m_oPadManager.GetDeviceControl().AbsoluteClockwiseRotation = ClockwiseRotation.By90Degrees;
				break;
		}
		btn_StartSigning_Click(null, null);
	}

	#endregion Sign process request

	#region TextBox maximum number of lines
	/// <summary>
	/// Attached only to the multiline contact box. Once the text already splits into more than 10
	/// lines (10 line breaks give 11 parts), printable keys are swallowed while control keys such
	/// as Backspace still work. Pasted text is not limited here.
	/// </summary>
	private void this_KeyPressEventHandler(object oSender, KeyPressEventArgs oKeyPressEventArgs)
	{
		if ((oSender != null) &&
			(oSender is TextBox))
		{
			TextBox oTextBox = oSender as TextBox;

			if (oTextBox.Text.Split(new string[] { Environment.NewLine }, StringSplitOptions.None).Length > 10)
			{
				if (!Char.IsControl(oKeyPressEventArgs.KeyChar))
				{
					oKeyPressEventArgs.Handled = true;
				}
			}
		}
	}
	#endregion TextBox maximum number of lines

	#endregion // Event handling

	/// <summary>
	/// Only the components container is disposed here; the child controls are released by the base
	/// class.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (disposing && (m_Container != null))
		{
			m_Container.Dispose();
		}

		base.Dispose(disposing);
	}

	#region Designer

	/// <summary>
	/// Builds the layout grid tlp_Base with 11 rows: rows 0 to 6 are the optional input rows
	/// indexed by the Show*Row properties, 7 is the signing type, 8 is the capture panel that
	/// ApplyScale enlarges, 9 is the info and status panel, and 10 holds the dialog buttons. Both
	/// button panels flow right to left, so the first control added appears rightmost.
	/// </summary>
	private void InitializeComponent()
	{
		this.pnl_Capture = new ImagePanel();
		this.flp_CaptureButtons = new StyledFlowPanel();
		this.btn_Next = new ThemedButton.PrimaryStyle();
		this.btn_StartSigning = new ThemedButton.MutedStyle();
		this.cb_VerifySignature = new FlatCheckBox();
		this.pnl_Device = new ImagePanel();
		this.ctl_CertificatePicker = new CertificatePickerControl();
		this.ctl_ImagePicker = new ImagePicker();
		this.cmb_Option = new ComboBox2();
		this.txt_Reason = new BorderedTextBox();
		this.lbl_Reason = new HoverImageLabel();
		this.lbl_Option = new HoverImageLabel();
		this.cmb_SigningTypes = new ComboBox2();
		this.lbl_SigningType = new HoverImageLabel();
		this.txt_SignerName = new BorderedTextBox();
		this.lbl_SignerName = new HoverImageLabel();
		this.pnl_Status = new ImagePanel();
		this.lbl_Status = new HoverImageLabel();
		this.pic_StatusIcon = new ImagePanel();
		this.lbl_Info = new HoverImageLabel();
		this.pnl_Info = new ImagePanel();
		this.tlp_Base = new ColumnLayout();
		this.flp_DialogButtons = new StyledFlowPanel();
		this.btn_Ok = new ThemedButton.PrimaryStyle();
		this.btn_Cancel = new ThemedButton.GhostStyle();
		this.btn_Skip = new ThemedButton.MutedStyle();
		this.btn_ShowSignDialog = new ThemedButton.MutedStyle();
		this.txt_ThirdField = new BorderedTextBox();
		this.txt_SecondField = new BorderedTextBox();
		this.txt_FirstField = new BorderedTextBox();
		this.txt_Contact = new BorderedTextBox();
		this.lbl_ThirdField = new HoverImageLabel();
		this.lbl_SecondField = new HoverImageLabel();
		this.lbl_FirstField = new HoverImageLabel();
		this.lbl_Contact = new HoverImageLabel();
		this.pnl_Capture.SuspendLayout();
		this.flp_CaptureButtons.SuspendLayout();
		this.pnl_Device.SuspendLayout();
		this.pnl_Status.SuspendLayout();
		this.pnl_Info.SuspendLayout();
		this.tlp_Base.SuspendLayout();
		this.flp_DialogButtons.SuspendLayout();
		this.SuspendLayout();
		// 
		// pnl_Capture
		// 
		this.pnl_Capture.BackColor = SkinDocument.White;
		this.pnl_Capture.SetBackColorKey(StringResolver.GetString(-378126756));
		this.pnl_Capture.SetImageKey(string.Empty);
		this.tlp_Base.SetColumnSpan(this.pnl_Capture, 2);
		this.pnl_Capture.Controls.Add(this.flp_CaptureButtons);
		this.pnl_Capture.Controls.Add(this.cb_VerifySignature);
		this.pnl_Capture.Controls.Add(this.pnl_Device);
		this.pnl_Capture.Dock = DockStyle.Fill;
		this.pnl_Capture.ForeColor = SkinDocument.Ink;
		this.pnl_Capture.SetForeColorKey(StringResolver.GetString(-378126767));
		this.pnl_Capture.Location = new Point(3, 228);
		this.pnl_Capture.Name = StringResolver.GetString(-378107383);
		this.pnl_Capture.Size = new Size(396, 239);
		this.pnl_Capture.TabIndex = 16;
		// 
		// flp_CaptureButtons
		// 
		this.flp_CaptureButtons.BackColor = SkinDocument.White;
		this.flp_CaptureButtons.SetBackColorName(StringResolver.GetString(-378126756));
		this.flp_CaptureButtons.SetBackgroundImagePath(string.Empty);
		this.flp_CaptureButtons.Controls.Add(this.btn_Next);
		this.flp_CaptureButtons.Controls.Add(this.btn_StartSigning);
		this.flp_CaptureButtons.FlowDirection = FlowDirection.RightToLeft;
		this.flp_CaptureButtons.ForeColor = SkinDocument.Ink;
		this.flp_CaptureButtons.SetForeColorName(StringResolver.GetString(-378126767));
		this.flp_CaptureButtons.Location = new Point(128, 207);
		this.flp_CaptureButtons.Name = StringResolver.GetString(-378107372);
		this.flp_CaptureButtons.Size = new Size(257, 31);
		this.flp_CaptureButtons.TabIndex = 9001;
		// 
		// btn_Next
		// 
		this.btn_Next.Anchor = AnchorStyles.None;
		this.btn_Next.AutoSize = true;
		this.btn_Next.Location = new Point(174, 3);
		this.btn_Next.Name = StringResolver.GetString(-378107358);
		this.btn_Next.Size = new Size(80, 23);
		this.btn_Next.TabIndex = 20;
		this.btn_Next.Text = StringResolver.GetString(-378107344);
		this.btn_Next.UseVisualStyleBackColor = false;
		this.btn_Next.Click += new EventHandler(this.btn_Next_Click);
		// 
		// btn_StartSigning
		// 
		this.btn_StartSigning.Anchor = AnchorStyles.None;
		this.btn_StartSigning.AutoSize = true;
		this.btn_StartSigning.Location = new Point(88, 3);
		this.btn_StartSigning.Name = StringResolver.GetString(-378107189);
		this.btn_StartSigning.Size = new Size(80, 23);
		this.btn_StartSigning.TabIndex = 21;
		this.btn_StartSigning.Text = StringResolver.GetString(-378107175);
		this.btn_StartSigning.UseVisualStyleBackColor = false;
		this.btn_StartSigning.Click += new EventHandler(this.btn_StartSigning_Click);
		// 
		// cb_VerifySignature
		// 
		this.cb_VerifySignature.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
		this.cb_VerifySignature.AutoSize = true;
		this.cb_VerifySignature.BackColor = SkinDocument.White;
		this.cb_VerifySignature.SetBackColorKey(StringResolver.GetString(-378126756));
		this.cb_VerifySignature.Enabled = false;
		this.cb_VerifySignature.ForeColor = SkinDocument.Ink;
		this.cb_VerifySignature.SetForeColorKey(StringResolver.GetString(-378126767));
		this.cb_VerifySignature.Location = new Point(8, 215);
		this.cb_VerifySignature.Name = StringResolver.GetString(-378107156);
		this.cb_VerifySignature.Size = new Size(86, 17);
		this.cb_VerifySignature.TabIndex = 17;
		this.cb_VerifySignature.Text = StringResolver.GetString(-378130476);
		this.cb_VerifySignature.UseVisualStyleBackColor = false;
		// 
		// pnl_Device
		// 
		this.pnl_Device.BackColor = SkinDocument.OffWhite;
		this.pnl_Device.SetBackColorKey(StringResolver.GetString(-378107142));
		this.pnl_Device.SetImageKey(string.Empty);
		this.pnl_Device.Controls.Add(this.ctl_CertificatePicker);
		this.pnl_Device.Controls.Add(this.ctl_ImagePicker);
		this.pnl_Device.ForeColor = SkinDocument.Ink;
		this.pnl_Device.SetForeColorKey(StringResolver.GetString(-378126767));
		this.pnl_Device.Location = new Point(8, 12);
		this.pnl_Device.Name = StringResolver.GetString(-378107263);
		this.pnl_Device.Size = new Size(377, 189);
		this.pnl_Device.TabIndex = 16;
		// 
		// ctl_CertificatePicker
		// 
		this.ctl_CertificatePicker.BackColor = SkinDocument.White;
		this.ctl_CertificatePicker.SetBackColorName(StringResolver.GetString(-378126756));
		this.ctl_CertificatePicker.SetCertificates(null);
		this.ctl_CertificatePicker.Dock = DockStyle.Fill;
		this.ctl_CertificatePicker.ForeColor = SkinDocument.Ink;
		this.ctl_CertificatePicker.SetForeColorName(StringResolver.GetString(-378126767));
		this.ctl_CertificatePicker.Location = new Point(0, 0);
		this.ctl_CertificatePicker.Name = StringResolver.GetString(-378107227);
		this.ctl_CertificatePicker.Size = new Size(377, 189);
		this.ctl_CertificatePicker.TabIndex = 16;
		// 
		// ctl_ImagePicker
		// 
		this.ctl_ImagePicker.SetBackColors(SkinDocument.White);
		this.ctl_ImagePicker.SetBackColorName(StringResolver.GetString(-378126756));
		this.ctl_ImagePicker.Dock = DockStyle.Fill;
		this.ctl_ImagePicker.ForeColor = SkinDocument.Ink;
		this.ctl_ImagePicker.SetForeColorName(StringResolver.GetString(-378126767));
		this.ctl_ImagePicker.SetListBackColor(SkinDocument.LightGray);
		this.ctl_ImagePicker.Location = new Point(0, 0);
		this.ctl_ImagePicker.Name = StringResolver.GetString(-378096306);
		this.ctl_ImagePicker.Size = new Size(377, 189);
		this.ctl_ImagePicker.TabIndex = 16;
		// 
		// cmb_Option
		// 
		this.cmb_Option.BackColor = SkinDocument.White;
		this.cmb_Option.SetBackColorName(StringResolver.GetString(-378126756));
		this.cmb_Option.Dock = DockStyle.Fill;
		this.cmb_Option.ForeColor = SkinDocument.Ink;
		this.cmb_Option.SetForeColorName(StringResolver.GetString(-378126767));
		this.cmb_Option.FormattingEnabled = true;
		this.cmb_Option.Location = new Point(78, 28);
		this.cmb_Option.Name = StringResolver.GetString(-378096295);
		this.cmb_Option.Size = new Size(321, 21);
		this.cmb_Option.TabIndex = 3;
		// 
		// txt_Reason
		// 
		this.txt_Reason.BackColor = SkinDocument.White;
		this.txt_Reason.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_Reason.Dock = DockStyle.Fill;
		this.txt_Reason.ForeColor = SkinDocument.Ink;
		this.txt_Reason.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_Reason.Location = new Point(78, 103);
		this.txt_Reason.MaxLength = 150;
		this.txt_Reason.Name = StringResolver.GetString(-378096282);
		this.txt_Reason.Size = new Size(321, 20);
		this.txt_Reason.TabIndex = 7;
		// 
		// lbl_Reason
		// 
		this.lbl_Reason.Anchor = AnchorStyles.Left;
		this.lbl_Reason.AutoSize = true;
		this.lbl_Reason.BackColor = SkinDocument.White;
		this.lbl_Reason.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_Reason.ForeColor = SkinDocument.Ink;
		this.lbl_Reason.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_Reason.Location = new Point(3, 106);
		this.lbl_Reason.Name = StringResolver.GetString(-378096372);
		this.lbl_Reason.Size = new Size(48, 13);
		this.lbl_Reason.TabIndex = 6;
		this.lbl_Reason.Text = StringResolver.GetString(-378096354);
		// 
		// lbl_Option
		// 
		this.lbl_Option.Anchor = AnchorStyles.Left;
		this.lbl_Option.AutoSize = true;
		this.lbl_Option.BackColor = SkinDocument.White;
		this.lbl_Option.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_Option.ForeColor = SkinDocument.Ink;
		this.lbl_Option.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_Option.Location = new Point(3, 31);
		this.lbl_Option.Name = StringResolver.GetString(-378096339);
		this.lbl_Option.Size = new Size(44, 13);
		this.lbl_Option.TabIndex = 2;
		this.lbl_Option.Text = StringResolver.GetString(-378096323);
		// 
		// cmb_SigningTypes
		// 
		this.cmb_SigningTypes.BackColor = SkinDocument.White;
		this.cmb_SigningTypes.SetBackColorName(StringResolver.GetString(-378126756));
		this.cmb_SigningTypes.DisplayMember = StringResolver.GetString(-378119826);
		this.cmb_SigningTypes.Dock = DockStyle.Fill;
		this.cmb_SigningTypes.DropDownStyle = ComboBoxStyle.DropDownList;
		this.cmb_SigningTypes.ForeColor = SkinDocument.Ink;
		this.cmb_SigningTypes.SetForeColorName(StringResolver.GetString(-378126767));
		this.cmb_SigningTypes.Location = new Point(78, 203);
		this.cmb_SigningTypes.Name = StringResolver.GetString(-378130570);
		this.cmb_SigningTypes.Size = new Size(321, 21);
		this.cmb_SigningTypes.TabIndex = 15;
		this.cmb_SigningTypes.ValueMember = StringResolver.GetString(-378130685);
		// 
		// lbl_SigningType
		// 
		this.lbl_SigningType.Anchor = AnchorStyles.Left;
		this.lbl_SigningType.AutoSize = true;
		this.lbl_SigningType.BackColor = SkinDocument.White;
		this.lbl_SigningType.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_SigningType.ForeColor = SkinDocument.Ink;
		this.lbl_SigningType.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_SigningType.Location = new Point(3, 206);
		this.lbl_SigningType.Name = StringResolver.GetString(-378130644);
		this.lbl_SigningType.Size = new Size(43, 13);
		this.lbl_SigningType.TabIndex = 14;
		this.lbl_SigningType.Text = StringResolver.GetString(-378130628);
		// 
		// txt_SignerName
		// 
		this.txt_SignerName.BackColor = SkinDocument.White;
		this.txt_SignerName.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_SignerName.Dock = DockStyle.Fill;
		this.txt_SignerName.ForeColor = SkinDocument.Ink;
		this.txt_SignerName.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_SignerName.Location = new Point(78, 3);
		this.txt_SignerName.Name = StringResolver.GetString(-378088213);
		this.txt_SignerName.Size = new Size(321, 20);
		this.txt_SignerName.TabIndex = 1;
		// 
		// lbl_SignerName
		// 
		this.lbl_SignerName.Anchor = AnchorStyles.Left;
		this.lbl_SignerName.AutoSize = true;
		this.lbl_SignerName.BackColor = SkinDocument.White;
		this.lbl_SignerName.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_SignerName.ForeColor = SkinDocument.Ink;
		this.lbl_SignerName.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_SignerName.Location = new Point(3, 6);
		this.lbl_SignerName.Name = StringResolver.GetString(-378130607);
		this.lbl_SignerName.Size = new Size(37, 13);
		this.lbl_SignerName.TabIndex = 0;
		this.lbl_SignerName.Text = StringResolver.GetString(-378130591);
		// 
		// pnl_Status
		// 
		this.pnl_Status.BackColor = SkinDocument.White;
		this.pnl_Status.SetBackColorKey(StringResolver.GetString(-378126756));
		this.pnl_Status.SetImageKey(string.Empty);
		this.pnl_Status.Controls.Add(this.lbl_Status);
		this.pnl_Status.Controls.Add(this.pic_StatusIcon);
		this.pnl_Status.Dock = DockStyle.Fill;
		this.pnl_Status.ForeColor = SkinDocument.Ink;
		this.pnl_Status.SetForeColorKey(StringResolver.GetString(-378126767));
		this.pnl_Status.Location = new Point(0, 0);
		this.pnl_Status.Name = StringResolver.GetString(-378096334);
		this.pnl_Status.Size = new Size(402, 40);
		this.pnl_Status.TabIndex = 9002;
		this.pnl_Status.Visible = false;
		// 
		// lbl_Status
		// 
		this.lbl_Status.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
		this.lbl_Status.AutoEllipsis = true;
		this.lbl_Status.BackColor = SkinDocument.White;
		this.lbl_Status.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_Status.Font = new Font(StringResolver.GetString(-378131058), 11.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.lbl_Status.ForeColor = SkinDocument.Ink;
		this.lbl_Status.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_Status.Location = new Point(37, 0);
		this.lbl_Status.Name = StringResolver.GetString(-378096170);
		this.lbl_Status.Size = new Size(365, 41);
		this.lbl_Status.TabIndex = 9000;
		this.lbl_Status.Text = StringResolver.GetString(-378096136);
		this.lbl_Status.TextAlign = ContentAlignment.MiddleLeft;
		// 
		// pic_StatusIcon
		// 
		this.pic_StatusIcon.Anchor = AnchorStyles.Left;
		this.pic_StatusIcon.BackColor = SkinDocument.White;
		this.pic_StatusIcon.SetBackColorKey(StringResolver.GetString(-378126756));
		this.pic_StatusIcon.SetImageKey(string.Empty);
		this.pic_StatusIcon.BackgroundImageLayout = ImageLayout.Center;
		this.pic_StatusIcon.ForeColor = SkinDocument.Ink;
		this.pic_StatusIcon.SetForeColorKey(StringResolver.GetString(-378126767));
		this.pic_StatusIcon.Location = new Point(6, 8);
		this.pic_StatusIcon.Name = StringResolver.GetString(-378096228);
		this.pic_StatusIcon.Size = new Size(25, 23);
		this.pic_StatusIcon.TabIndex = 13;
		// 
		// lbl_Info
		// 
		this.lbl_Info.AutoEllipsis = true;
		this.lbl_Info.BackColor = SkinDocument.White;
		this.lbl_Info.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_Info.Dock = DockStyle.Fill;
		this.lbl_Info.Font = new Font(StringResolver.GetString(-378131058), 11.25f, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
		this.lbl_Info.ForeColor = SkinDocument.Ink;
		this.lbl_Info.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_Info.Location = new Point(0, 0);
		this.lbl_Info.Margin = new Padding(0);
		this.lbl_Info.Name = StringResolver.GetString(-378130548);
		this.lbl_Info.Size = new Size(402, 40);
		this.lbl_Info.TabIndex = 9001;
		this.lbl_Info.TextAlign = ContentAlignment.MiddleLeft;
		// 
		// pnl_Info
		// 
		this.pnl_Info.BackColor = SkinDocument.White;
		this.pnl_Info.SetBackColorKey(StringResolver.GetString(-378126756));
		this.pnl_Info.SetImageKey(string.Empty);
		this.tlp_Base.SetColumnSpan(this.pnl_Info, 2);
		this.pnl_Info.Controls.Add(this.pnl_Status);
		this.pnl_Info.Controls.Add(this.lbl_Info);
		this.pnl_Info.Dock = DockStyle.Fill;
		this.pnl_Info.ForeColor = SkinDocument.Ink;
		this.pnl_Info.SetForeColorKey(StringResolver.GetString(-378126767));
		this.pnl_Info.Location = new Point(0, 470);
		this.pnl_Info.Margin = new Padding(0);
		this.pnl_Info.Name = StringResolver.GetString(-378096222);
		this.pnl_Info.Size = new Size(402, 40);
		this.pnl_Info.TabIndex = 1;
		// 
		// tlp_Base
		// 
		this.tlp_Base.AutoSize = true;
		this.tlp_Base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.tlp_Base.BackColor = SkinDocument.White;
		this.tlp_Base.SetBackColorName(StringResolver.GetString(-378126756));
		this.tlp_Base.ColumnCount = 2;
		this.tlp_Base.ColumnStyles.Add(new ColumnStyle());
		this.tlp_Base.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
		this.tlp_Base.Controls.Add(this.flp_DialogButtons, 0, 10);
		this.tlp_Base.Controls.Add(this.pnl_Capture, 0, 8);
		this.tlp_Base.Controls.Add(this.cmb_SigningTypes, 1, 7);
		this.tlp_Base.Controls.Add(this.txt_ThirdField, 1, 6);
		this.tlp_Base.Controls.Add(this.txt_SecondField, 1, 5);
		this.tlp_Base.Controls.Add(this.txt_FirstField, 1, 4);
		this.tlp_Base.Controls.Add(this.txt_Reason, 1, 3);
		this.tlp_Base.Controls.Add(this.txt_Contact, 1, 2);
		this.tlp_Base.Controls.Add(this.cmb_Option, 1, 1);
		this.tlp_Base.Controls.Add(this.txt_SignerName, 1, 0);
		this.tlp_Base.Controls.Add(this.lbl_SigningType, 0, 7);
		this.tlp_Base.Controls.Add(this.lbl_ThirdField, 0, 6);
		this.tlp_Base.Controls.Add(this.lbl_SecondField, 0, 5);
		this.tlp_Base.Controls.Add(this.lbl_FirstField, 0, 4);
		this.tlp_Base.Controls.Add(this.lbl_Reason, 0, 3);
		this.tlp_Base.Controls.Add(this.lbl_Contact, 0, 2);
		this.tlp_Base.Controls.Add(this.lbl_Option, 0, 1);
		this.tlp_Base.Controls.Add(this.lbl_SignerName, 0, 0);
		this.tlp_Base.Controls.Add(this.pnl_Info, 0, 9);
		this.tlp_Base.Dock = DockStyle.Fill;
		this.tlp_Base.ForeColor = SkinDocument.Ink;
		this.tlp_Base.SetForeColorName(StringResolver.GetString(-378126767));
		this.tlp_Base.Location = new Point(30, 0);
		this.tlp_Base.Margin = new Padding(0);
		this.tlp_Base.Name = StringResolver.GetString(-378118068);
		this.tlp_Base.RowCount = 11;
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 50f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 25f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 245f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 40f));
		this.tlp_Base.RowStyles.Add(new RowStyle(SizeType.Absolute, 35f));
		this.tlp_Base.Size = new Size(402, 547);
		this.tlp_Base.TabIndex = 9;
		// 
		// flp_DialogButtons
		// 
		this.flp_DialogButtons.BackColor = SkinDocument.White;
		this.flp_DialogButtons.SetBackColorName(StringResolver.GetString(-378126756));
		this.flp_DialogButtons.SetBackgroundImagePath(string.Empty);
		this.tlp_Base.SetColumnSpan(this.flp_DialogButtons, 2);
		this.flp_DialogButtons.Controls.Add(this.btn_Ok);
		this.flp_DialogButtons.Controls.Add(this.btn_Cancel);
		this.flp_DialogButtons.Controls.Add(this.btn_Skip);
		this.flp_DialogButtons.Controls.Add(this.btn_ShowSignDialog);
		this.flp_DialogButtons.Dock = DockStyle.Fill;
		this.flp_DialogButtons.FlowDirection = FlowDirection.RightToLeft;
		this.flp_DialogButtons.ForeColor = SkinDocument.Ink;
		this.flp_DialogButtons.SetForeColorName(StringResolver.GetString(-378126767));
		this.flp_DialogButtons.Location = new Point(0, 510);
		this.flp_DialogButtons.Margin = new Padding(0);
		this.flp_DialogButtons.Name = StringResolver.GetString(-378130983);
		this.flp_DialogButtons.Size = new Size(402, 37);
		this.flp_DialogButtons.TabIndex = 25;
		// 
		// btn_Ok
		// 
		this.btn_Ok.Anchor = AnchorStyles.None;
		this.btn_Ok.Location = new Point(319, 3);
		this.btn_Ok.Name = StringResolver.GetString(-378130718);
		this.btn_Ok.Size = new Size(80, 23);
		this.btn_Ok.TabIndex = 17;
		this.btn_Ok.Text = StringResolver.GetString(-378096568);
		this.btn_Ok.UseVisualStyleBackColor = false;
		this.btn_Ok.Click += new EventHandler(this.btn_Ok_Click);
		// 
		// btn_Cancel
		// 
		this.btn_Cancel.Anchor = AnchorStyles.None;
		this.btn_Cancel.Location = new Point(233, 3);
		this.btn_Cancel.Name = StringResolver.GetString(-378130916);
		this.btn_Cancel.Size = new Size(80, 23);
		this.btn_Cancel.TabIndex = 16;
		this.btn_Cancel.Text = StringResolver.GetString(-378096575);
		this.btn_Cancel.UseVisualStyleBackColor = false;
		this.btn_Cancel.Click += new EventHandler(this.btn_Cancel_Click);
		// 
		// btn_Skip
		// 
		this.btn_Skip.Anchor = AnchorStyles.None;
		this.btn_Skip.AutoSize = true;
		this.btn_Skip.Location = new Point(147, 3);
		this.btn_Skip.Name = StringResolver.GetString(-378096554);
		this.btn_Skip.Size = new Size(80, 23);
		this.btn_Skip.TabIndex = 18;
		this.btn_Skip.Text = StringResolver.GetString(-378096540);
		this.btn_Skip.UseVisualStyleBackColor = false;
		this.btn_Skip.Click += new EventHandler(this.btn_Skip_Click);
		// 
		// btn_ShowSignDialog
		// 
		this.btn_ShowSignDialog.Anchor = AnchorStyles.None;
		this.btn_ShowSignDialog.AutoSize = true;
		this.btn_ShowSignDialog.Location = new Point(61, 3);
		this.btn_ShowSignDialog.Name = StringResolver.GetString(-378096513);
		this.btn_ShowSignDialog.Size = new Size(80, 23);
		this.btn_ShowSignDialog.TabIndex = 19;
		this.btn_ShowSignDialog.Text = StringResolver.GetString(-378096634);
		this.btn_ShowSignDialog.UseVisualStyleBackColor = false;
		this.btn_ShowSignDialog.Click += new EventHandler(this.btn_ShowSignDialog_Click);
		// 
		// txt_ThirdField
		// 
		this.txt_ThirdField.BackColor = SkinDocument.White;
		this.txt_ThirdField.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_ThirdField.Dock = DockStyle.Fill;
		this.txt_ThirdField.ForeColor = SkinDocument.Ink;
		this.txt_ThirdField.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_ThirdField.Location = new Point(78, 178);
		this.txt_ThirdField.MaxLength = 150;
		this.txt_ThirdField.Name = StringResolver.GetString(-378096617);
		this.txt_ThirdField.Size = new Size(321, 20);
		this.txt_ThirdField.TabIndex = 13;
		this.txt_ThirdField.Text = StringResolver.GetString(-378096579);
		// 
		// txt_SecondField
		// 
		this.txt_SecondField.BackColor = SkinDocument.White;
		this.txt_SecondField.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_SecondField.Dock = DockStyle.Fill;
		this.txt_SecondField.ForeColor = SkinDocument.Ink;
		this.txt_SecondField.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_SecondField.Location = new Point(78, 153);
		this.txt_SecondField.MaxLength = 150;
		this.txt_SecondField.Name = StringResolver.GetString(-378096589);
		this.txt_SecondField.Size = new Size(321, 20);
		this.txt_SecondField.TabIndex = 11;
		this.txt_SecondField.Text = StringResolver.GetString(-378096423);
		// 
		// txt_FirstField
		// 
		this.txt_FirstField.BackColor = SkinDocument.White;
		this.txt_FirstField.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_FirstField.Dock = DockStyle.Fill;
		this.txt_FirstField.ForeColor = SkinDocument.Ink;
		this.txt_FirstField.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_FirstField.Location = new Point(78, 128);
		this.txt_FirstField.MaxLength = 150;
		this.txt_FirstField.Name = StringResolver.GetString(-378096401);
		this.txt_FirstField.Size = new Size(321, 20);
		this.txt_FirstField.TabIndex = 9;
		this.txt_FirstField.Text = StringResolver.GetString(-378096395);
		// 
		// txt_Contact
		// 
		this.txt_Contact.BackColor = SkinDocument.White;
		this.txt_Contact.SetBackColorKey(StringResolver.GetString(-378126756));
		this.txt_Contact.Dock = DockStyle.Fill;
		this.txt_Contact.ForeColor = SkinDocument.Ink;
		this.txt_Contact.SetForeColorKey(StringResolver.GetString(-378126767));
		this.txt_Contact.Location = new Point(78, 53);
		this.txt_Contact.MaxLength = 500;
		this.txt_Contact.Multiline = true;
		this.txt_Contact.Name = StringResolver.GetString(-378096501);
		this.txt_Contact.Size = new Size(321, 44);
		this.txt_Contact.TabIndex = 5;
		this.txt_Contact.KeyPress += new KeyPressEventHandler(this.this_KeyPressEventHandler);
		// 
		// lbl_ThirdField
		// 
		this.lbl_ThirdField.Anchor = AnchorStyles.Left;
		this.lbl_ThirdField.AutoSize = true;
		this.lbl_ThirdField.BackColor = SkinDocument.White;
		this.lbl_ThirdField.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_ThirdField.ForeColor = SkinDocument.Ink;
		this.lbl_ThirdField.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_ThirdField.Location = new Point(3, 181);
		this.lbl_ThirdField.Name = StringResolver.GetString(-378096492);
		this.lbl_ThirdField.Size = new Size(69, 13);
		this.lbl_ThirdField.TabIndex = 12;
		this.lbl_ThirdField.Text = StringResolver.GetString(-378096480);
		// 
		// lbl_SecondField
		// 
		this.lbl_SecondField.Anchor = AnchorStyles.Left;
		this.lbl_SecondField.AutoSize = true;
		this.lbl_SecondField.BackColor = SkinDocument.White;
		this.lbl_SecondField.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_SecondField.ForeColor = SkinDocument.Ink;
		this.lbl_SecondField.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_SecondField.Location = new Point(3, 156);
		this.lbl_SecondField.Name = StringResolver.GetString(-378096462);
		this.lbl_SecondField.Size = new Size(69, 13);
		this.lbl_SecondField.TabIndex = 10;
		this.lbl_SecondField.Text = StringResolver.GetString(-378095778);
		// 
		// lbl_FirstField
		// 
		this.lbl_FirstField.Anchor = AnchorStyles.Left;
		this.lbl_FirstField.AutoSize = true;
		this.lbl_FirstField.BackColor = SkinDocument.White;
		this.lbl_FirstField.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_FirstField.ForeColor = SkinDocument.Ink;
		this.lbl_FirstField.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_FirstField.Location = new Point(3, 131);
		this.lbl_FirstField.Name = StringResolver.GetString(-378095768);
		this.lbl_FirstField.Size = new Size(69, 13);
		this.lbl_FirstField.TabIndex = 8;
		this.lbl_FirstField.Text = StringResolver.GetString(-378109245);
		// 
		// lbl_Contact
		// 
		this.lbl_Contact.AutoSize = true;
		this.lbl_Contact.BackColor = SkinDocument.White;
		this.lbl_Contact.SetBackColorName(StringResolver.GetString(-378126756));
		this.lbl_Contact.ForeColor = SkinDocument.Ink;
		this.lbl_Contact.SetForeColorName(StringResolver.GetString(-378126767));
		this.lbl_Contact.Location = new Point(3, 53);
		this.lbl_Contact.Margin = new Padding(3, 3, 3, 0);
		this.lbl_Contact.Name = StringResolver.GetString(-378095756);
		this.lbl_Contact.Size = new Size(49, 13);
		this.lbl_Contact.TabIndex = 4;
		this.lbl_Contact.Text = StringResolver.GetString(-378095867);
		// 
		// SignatureDialog
		// 
		this.AutoScaleDimensions = new SizeF(6f, 13f);
		this.AutoScaleMode = AutoScaleMode.Font;
		this.AutoSize = true;
		this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
		this.BackColor = SkinDocument.White;
		this.BackgroundImageLayout = ImageLayout.None;
		this.ClientSize = new Size(462, 547);
		this.ControlBox = false;
		this.Controls.Add(this.tlp_Base);
		this.ForeColor = SkinDocument.Ink;
		this.FormBorderStyle = FormBorderStyle.None;
		this.MaximizeBox = false;
		this.MinimizeBox = false;
		this.Name = StringResolver.GetString(-378104802);
		this.Padding = new Padding(30, 0, 30, 0);
		this.ShowIcon = false;
		this.ShowInTaskbar = false;
		this.Text = StringResolver.GetString(-378107175);
		this.pnl_Capture.ResumeLayout(false);
		this.pnl_Capture.PerformLayout();
		this.flp_CaptureButtons.ResumeLayout(false);
		this.flp_CaptureButtons.PerformLayout();
		this.pnl_Device.ResumeLayout(false);
		this.pnl_Status.ResumeLayout(false);
		this.pnl_Info.ResumeLayout(false);
		this.tlp_Base.ResumeLayout(false);
		this.tlp_Base.PerformLayout();
		this.flp_DialogButtons.ResumeLayout(false);
		this.flp_DialogButtons.PerformLayout();
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	#endregion

	/// <summary>
	/// Marshalled onto the UI thread by DeviceCommunicationError; the dialog closes after the error
	/// message, so signing cannot go on with a failed device.
	/// </summary>
	private void ModalException()
	{
		MessageBoxes.Show(
			this,
			Translator.Translate(StringResolver.GetString(-378132412)),
			StringResolver.GetString(-378132321),
			MessageBoxButtons.OK,
			MessageBoxIcon.Hand);
		Close();
	}
}
