/*
 * Provides one shared overlay panel that marks a signature field on screen, with a menu button
 * that opens a FieldPanelController context menu. GetInstance creates the panel lazily. It sizes
 * the panel from the active signature pad's physical size when that can be read and uses the
 * default size otherwise. The static query methods and Hide check the instance first, so they
 * never create it. Show binds a field, places the panel and decides from the static permissions
 * whether the close button appears. SetControlType must set those permissions before the first
 * GetInstance for the menu to receive them.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using log4net;
using quateza.client.Classes.Utils.Extensions;
using quateza.Sdk.Biometric.Signature.Types.Device;

internal sealed class SignatureOverlay : ResizableDragPanel
{
	private SignatureOverlay(bool useDefaultSize, int physicalWidth, int physicalHeight) : base(SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126687), SkinDocument.Teal).ToColorWithFixedAlpha(60), Color.Transparent, null, useDefaultSize, physicalWidth, physicalHeight, true)
	{
		this.DoubleBuffered = true;
		this.borderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128019), SkinDocument.SlateGray);
		this.activeBorderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378128081), SkinDocument.TealDarker);
		// Form size, pad size and pad location are read from the menu button, so these calls must
		// follow InitializeComponent, which creates it.
		this.InitializeComponent();
		this.SetFormSize(new Size(this.Size.Width, this.Size.Height));
		this.SetPadSize(new Size(this.menuButton.Size.Width, this.menuButton.Size.Height));
		this.SetPadLocation(new Point(this.menuButton.Location.X, this.menuButton.Location.Y));
		// The context menu is attached last; ApplyPermissions, which GetInstance calls after
		// construction, depends on it.
		base.ContextMenuStrip = new FieldPanelController(this);
	}

	public static SignatureOverlay GetInstance()
	{
		if (SignatureOverlay.instance == null)
		{
			SignaturePadManager wacomSdk = SignaturePadManager.GetActiveInstance();
			// Three cases get the default size: no pad manager or device control, a screen device,
			// or IsStepOverSignPad reporting true. Only the remaining case asks the device for its
			// physical size, and a failure there is logged and also falls back to the default.
			if (wacomSdk == null || wacomSdk.GetDeviceControl() == null)
			{
				SignatureOverlay.instance = new SignatureOverlay(true, 0, 0);
			}
			else if (wacomSdk.HasScreenDevice() || SignaturePadManager.IsStepOverSignPad())
			{
				SignatureOverlay.instance = new SignatureOverlay(true, 0, 0);
			}
			else
			{
				try
				{
					DeviceInformation deviceInformation = wacomSdk.GetDeviceControl().PerformGetDeviceInformation();
					SignatureOverlay.instance = new SignatureOverlay(false, deviceInformation.PhysicalSizeInMetricUnit.Width, deviceInformation.PhysicalSizeInMetricUnit.Height);
				}
				catch (Exception ex)
				{
					SignatureOverlay.Log.Error(StringResolver.GetString(-378132998), ex);
					SignatureOverlay.instance = new SignatureOverlay(true, 0, 0);
				}
			}
			// Permissions reach the menu only here, once, when the panel is created; a later
			// SetControlType does not update the existing menu, though Show reads the static field
			// directly.
			SignatureOverlay.instance.ApplyPermissions();
		}
		return SignatureOverlay.instance;
	}

	public static Rectangle GetBounds()
	{
		if (SignatureOverlay.instance == null)
		{
			return Rectangle.Empty;
		}
		return SignatureOverlay.GetInstance().Bounds;
	}

	public static bool IsVisible()
	{
		if (SignatureOverlay.instance == null)
		{
			return false;
		}
		return SignatureOverlay.GetInstance().Visible;
	}

	public static new void Hide()
	{
		if (SignatureOverlay.instance != null)
		{
			SignatureOverlay.GetInstance().Visible = false;
		}
	}

	public static void Show(Rectangle bounds, SignatureFieldModel field)
	{
		SignatureOverlay.GetInstance().SetPayload(field);
		SignatureOverlay.GetInstance().SetBoundsAndShow(bounds);
		SignatureOverlay.GetInstance().Focus();
		SignatureOverlay.GetInstance().BringToFront();
		SignatureOverlay.GetInstance().Visible = true;
		// Example: a field that is already signed never gets the close button, even with delete
		// permission.
		SignatureOverlay.GetInstance().SetCloseButtonVisible(field != null && SignatureOverlay.permissions.GetControlEnabled(ControlEnablementManager.ControlType.DeleteSigfield) && !field.IsSigned());
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		// Width and height are reduced by one so the 2-pixel inset pen stays inside the panel; at
		// the designer size of 587 by 318 the rectangle is 586 by 317.
		Rectangle rect = new Rectangle(0, 0, this.Bounds.Width - 1, this.Bounds.Height - 1);
		if (this.GetPayload() != null)
		{
			// The active color is used only while the shared overlay is visible and bound to the
			// same field as this panel. Required fields get a solid line and other fields a dashed
			// one. Without a field no border is drawn, but the watermark always is.
			using (Pen pen = new Pen(SignatureOverlay.IsVisible() && SignatureOverlay.GetInstance().GetPayload() == this.GetPayload() ? this.activeBorderColor : this.borderColor, 2f))
			{
				pen.DashStyle = (this.GetPayload().IsFieldRequired() ? DashStyle.Solid : DashStyle.Dash);
				pen.Alignment = PenAlignment.Inset;
				e.Graphics.DrawRectangle(pen, rect);
			}
		}
		WatermarkRenderer.DrawWatermark(e.Graphics, rect);
	}

	private void InitializeComponent()
	{
		this.SuspendLayout();
		this.Size = new Size(587, 318);
		this.menuButton = this.CreateImageButton(StringResolver.GetString(-378133078), StringResolver.GetString(-378133068), StringResolver.GetString(-378133416));
		this.menuButton.Anchor = (AnchorStyles.Top | AnchorStyles.Left);
		this.menuButton.Location = new Point(0, 0);
		this.menuButton.Click += new EventHandler(this.MenuButton_Click);
		base.Controls.Add(this.menuButton);
		base.Name = StringResolver.GetString(-378133016);
		this.ResumeLayout(false);
	}

	public Size GetFormSize()
	{
		return this.formSize;
	}

	private void SetFormSize(Size size)
	{
		this.formSize = size;
	}

	public Size GetPadSize()
	{
		return this.padSize;
	}

	private void SetPadSize(Size size)
	{
		this.padSize = size;
	}

	public Point GetPadLocation()
	{
		return this.padLocation;
	}

	private void SetPadLocation(Point location)
	{
		this.padLocation = location;
	}

	public FieldPanelController GetContextMenu()
	{
		return base.ContextMenuStrip as FieldPanelController;
	}

	public static void SetControlType(ControlEnablementManager manager)
	{
		SignatureOverlay.permissions = manager;
	}

	private void ApplyPermissions()
	{
		this.GetContextMenu().SetPermissions(SignatureOverlay.permissions);
	}

	private void MenuButton_Click(object sender, EventArgs e)
	{
		MouseEventArgs mouseEventArgs = e as MouseEventArgs;
		// A mouse click opens the menu at the pointer; any other activation opens it at the
		// button's bottom-right corner.
		this.GetContextMenu().Show(this.menuButton, (mouseEventArgs != null) ? mouseEventArgs.Location : new Point(this.menuButton.Size.Width, this.menuButton.Size.Height));
	}

	protected override void OnResizeCompleted()
	{
	}

	protected override string GetCloseImageName()
	{
		return StringResolver.GetString(-378133382);
	}

	protected override string GetGripImageName()
	{
		return StringResolver.GetString(-378133478);
	}

	protected override string GetPressedImageName()
	{
		return StringResolver.GetString(-378133452);
	}

	private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378133016));

	private static SignatureOverlay instance = null;

	private HoverImageLabel menuButton = null;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Size formSize;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Size padSize;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Point padLocation;

	private readonly Color borderColor;

	private readonly Color activeBorderColor;

	private static ControlEnablementManager permissions;
}
