/*
 * Provides a base for a floating, tinted panel that the user moves by dragging its body and
 * resizes by dragging a corner grip, with a SignatureFieldModel kept in Tag as its payload. The
 * constructor builds a tinted background bitmap, wires the mouse handlers and adds close and grip
 * buttons. Mouse-down sets isDragging or isResizing, mouse-move applies the cursor delta since
 * lastCursorPosition to Location or Size, and mouse-up clears both flags and runs the close
 * validators. Subclasses supply the image names for the close, grip and pressed icons and react to
 * a finished resize through OnResizeCompleted.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

abstract class ResizableDragPanel : UserControl
{
    /// <summary>
    /// Used by the mouse-up and close handlers to record the exceptions they catch, so those
    /// exceptions do not escape the WinForms event.
    /// </summary>
    private static readonly ILog Log = LogManager.GetLogger(StringResolver.GetString(-378127656));

    #region Private Fields
    /// <summary>
    /// Set once by the constructor and read only through GetEdgeWidth; nothing in this class uses
    /// it for layout.
    /// </summary>
    private int edgeWidth = 0;
    private int edgeHeight = 0;
    /// <summary>
    /// Set once by the constructor and only reported through IsFlat.
    /// </summary>
    private bool isFlat = false;
    /// <summary>
    /// Stays (-1, -1) until SetBoundsAndShow or SetSavedLocation stores a real position.
    /// </summary>
    private Point savedLocation = new Point(-1, -1);

    #endregion

    #region Control Styling

    /// <summary>
    /// Filled over the whole background after any image is drawn, so the image shows through only
    /// as far as this color's alpha allows.
    /// </summary>
    private readonly Color tintColor;
    /// <summary>
    /// Fills the square behind the corner icon in OnPaint.
    /// </summary>
    private readonly Color buttonBackColor;
    /// <summary>
    /// Built once in the constructor and put back as soon as a drag or resize moves, replacing any
    /// image set by SetBackgroundImage.
    /// </summary>
    private readonly Image defaultBackground;
    private readonly Image overlayImage;
    /// <summary>
    /// OnPaint and the button-area getters read its size, so the name must resolve to an image or
    /// those calls throw.
    /// </summary>
    private readonly Image iconImage;
    /// <summary>
    /// Drawn instead of iconImage while isDragging is true.
    /// </summary>
    private readonly Image pressedIconImage;
    /// <summary>
    /// Chooses whether OnPaint puts the icon in the bottom-left or the top-left corner.
    /// </summary>
    private readonly bool iconAtBottom;
    /// <summary>
    /// Screen coordinates from Cursor.Position; each move handler takes the delta from it and then
    /// overwrites it, so every event applies only the movement since the previous one.
    /// </summary>
    private Point lastCursorPosition;
    /// <summary>
    /// At most one is true after a mouse-down, because the body's handler clears isResizing and the
    /// grip's handler clears isDragging.
    /// </summary>
    private bool isResizing, isDragging;
    private HoverImageLabel closeButton;
    private HoverImageLabel gripButton;

    public int GetEdgeWidth() => edgeWidth;
    private void SetEdgeWidth(int value) => edgeWidth = value;
    public int GetEdgeHeight() => edgeHeight;
    private void SetEdgeHeight(int value) => edgeHeight = value;
    public bool IsFlat() => isFlat;
    private void SetFlat(bool value) => isFlat = value;

    /// <summary>
    /// Returns the tallest of grip, icon and close button plus 4; for example, a grip of 24, an
    /// icon of 16 and a close button of 20 give 28.
    /// </summary>
    public int GetButtonAreaHeight()
    {
        return Math.Max(Math.Max(gripButton.Height, iconImage.Height), closeButton.Height) + 4;
    }

    public int GetButtonAreaWidth()
    {
        return Math.Max(Math.Max(gripButton.Width, iconImage.Width), closeButton.Width) + 4;
    }

    public void SetCloseButtonVisible(bool visible)
    {
        closeButton.Visible = visible;
    }

    #endregion

    #region Event

    //Called when close button pressed
    private void OnCloseClicked()
    {
        // Raised only when at least one handler is attached; the payload is null if Tag holds no
        // SignatureFieldModel.
        if (closeClicked != null)
        {
            closeClicked(this, new ValueEventArgs<SignatureFieldModel>(GetPayload()));
        }
    }
    /// <summary>
    /// Handlers attached through AddCloseClicked; raised when the close button is clicked.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.EventHandler<ValueEventArgs<SignatureFieldModel>> closeClicked;
    /// <summary>
    /// Handlers attached through AddDoubleClicked; raised by PanelMouseDoubleClick.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private System.EventHandler<ValueEventArgs<SignatureFieldModel>> doubleClicked;
    #endregion

    /// <summary>
    /// GetPressedImageName is an abstract call made from this base constructor, so the subclass
    /// override runs before the subclass constructor body and must not rely on fields that
    /// constructor sets.
    /// </summary>
    protected ResizableDragPanel(Color tintColor, Color buttonBackColor, Image overlayImage, bool flat, int edgeWidth, int edgeHeight, bool iconAtBottom)
    {
        this.iconAtBottom = iconAtBottom;

        this.iconImage = SkinDocument.GetImageOrDefault(StringResolver.GetString(-378127824), null);
        this.pressedIconImage = SkinDocument.GetImageOrDefault(this.GetPressedImageName(), null);


        this.tintColor = tintColor;
        this.buttonBackColor = buttonBackColor;
        this.overlayImage = overlayImage;


        // With an overlay, the background is the overlay at its own size with the tint filled over
        // it.
        if (this.overlayImage != null)
        {
            this.defaultBackground = new Bitmap(this.overlayImage.Width, this.overlayImage.Height);
            using (Graphics replaceGraphic = Graphics.FromImage(this.defaultBackground))
            {
                replaceGraphic.DrawImage(this.overlayImage, 0, 0, this.overlayImage.Width, this.overlayImage.Height);

                using (SolidBrush clientBrush = new SolidBrush(this.tintColor))
                {
                    replaceGraphic.FillRectangle(clientBrush, 0, 0, this.overlayImage.Width, this.overlayImage.Height);
                }
            }
        }
        else
        {
            // Without an overlay, a single white pixel is tinted, and the stretch layout scales it
            // to cover the whole panel.
            this.defaultBackground = new Bitmap(1, 1);
            using (Graphics replaceGraphic = Graphics.FromImage(this.defaultBackground))
            {
                replaceGraphic.Clear(SkinDocument.White);

                using (SolidBrush clientBrush = new SolidBrush(this.tintColor))
                {
                    replaceGraphic.FillRectangle(clientBrush, 0, 0, this.defaultBackground.Width, this.defaultBackground.Height);
                }
            }
        }

        // Stretch layout makes the overlay-sized or 1x1 bitmap fill whatever size the panel takes.
        this.ApplyDefaultBackground();
        this.SetFlat(flat);

        this.SetEdgeWidth(edgeWidth);
        this.SetEdgeHeight(edgeHeight);



        this.MouseMove += this.PanelMouseMove;
        this.MouseUp += this.PanelMouseUp;

        // A body press starts a drag only for the left button, always cancels a resize and records
        // the cursor as the reference point for PanelMouseMove.
        this.MouseDown += (object sender, MouseEventArgs e) =>
        {
            this.isResizing = false;
            this.isDragging = (e.Button == MouseButtons.Left);
            this.lastCursorPosition = Cursor.Position;
        };
        this.MouseDoubleClick += this.PanelMouseDoubleClick;

        //Init things
        this.Visible = false;
        // The panel stays hidden after construction until SetBoundsAndShow makes it visible.
        this.InitializeButtons();
    }
    /// <summary>
    /// Validators attached through AddCloseValidator and invoked by ConfirmClose.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
    private ResizableDragPanel.CloseRequestHandler closeValidators;
    /// <summary>
    /// Combines the handler with a snapshot of the field and publishes the result only if the field
    /// still equals that snapshot; otherwise it retries with the newer value, so concurrent adds
    /// and removes do not lose each other's handlers. The other add and remove methods use the same
    /// loop.
    /// </summary>
    public void AddCloseClicked(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> expected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.closeClicked;

        do
        {
            expected = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<SignatureFieldModel>>>(ref this.closeClicked, updated, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Delegate.Remove drops the last matching occurrence, leaves the list unchanged for an unknown
    /// handler and yields null once the last handler is removed.
    /// </summary>
    public void RemoveCloseClicked(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> expected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.closeClicked;

        do
        {
            expected = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<SignatureFieldModel>>>(ref this.closeClicked, updated, expected);
        }
        while (current != expected);
    }

    private Control parentControl;

    protected abstract string GetCloseImageName();
    protected abstract string GetGripImageName();

    /// <summary>
    /// The button is sized to its image plus 8 in each direction, so centered layout leaves a
    /// 4-pixel margin; a 16x16 image gives a 24x24 button. The image must resolve, since its size
    /// is read.
    /// </summary>
    protected HoverImageLabel CreateImageButton(string name, string imageName, string hoverImageName)
    {
        HoverImageLabel button = new HoverImageLabel
        {
            Margin = new Padding(0),
            Padding = new Padding(0),
            BackColor = Color.Transparent
        };


        button.SetBackColorName(StringResolver.GetString(-378127642));
        button.BackgroundImage = SkinDocument.GetImageOrDefault(imageName, null);
        button.BackgroundImageLayout = ImageLayout.Center;


        button.Name = name;

        // A hover image is set only when a name is given.
        if (!string.IsNullOrEmpty(hoverImageName))
        {
            button.SetHoverImage(SkinDocument.GetImageOrDefault(hoverImageName, null));
        }

        //calculates outer bounds
        button.Size = new Size(button.BackgroundImage.Size.Width + 8, button.BackgroundImage.Size.Height + 8);
        return button;
    }

    //Adds close and resize buttons
    private void InitializeButtons()
    {
        // Buttons are positioned against a fixed 587x318 size and anchored to the right and bottom
        // edges, so later Bounds changes carry them along; a 24-wide close button starts at x =
        // 563.
        base.SuspendLayout();
        base.Size = new Size(587, 318);
        // The subclass's close image name is passed as the hover image, while the normal image
        // comes from a fixed name; the grip button below follows the same pattern.
        this.closeButton = this.CreateImageButton(StringResolver.GetString(-378127731), StringResolver.GetString(-378127720), this.GetCloseImageName());
        this.closeButton.Anchor = (AnchorStyles.Top | AnchorStyles.Right);
        this.closeButton.Location = new Point(this.Size.Width - this.closeButton.Width, 0);
        this.closeButton.Click += this.CloseButtonClick;
        base.Controls.Add(this.closeButton);

        this.gripButton = this.CreateImageButton(StringResolver.GetString(-378127705), StringResolver.GetString(-378127694), this.GetGripImageName());
        this.gripButton.Cursor = Cursors.SizeNWSE;
        this.gripButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
        this.gripButton.Location = new Point(this.Size.Width - this.gripButton.Width, this.Size.Height - this.gripButton.Height);
        this.gripButton.MouseDown += this.GripMouseDown;
        this.gripButton.MouseMove += this.GripMouseMove;
        this.gripButton.MouseUp += this.GripMouseUp;
        base.Controls.Add(this.gripButton);
        // Layout is resumed without forcing an immediate layout pass.
        base.ResumeLayout(false);
    }

    //Sets replace image + cursor
    private void ApplyDefaultBackground()
    {
        // Restores the hand cursor together with the default background.
        this.Cursor = Cursors.Hand;
        this.BackgroundImage = this.defaultBackground;
        this.BackgroundImageLayout = ImageLayout.Stretch;
    }

    /// <summary>
    /// Sets the background image, overlaid and tinted
    /// </summary>
    /// <param name="image"></param>
    public void SetBackgroundImage(Bitmap image)
    {
        // Builds a new bitmap at the source image's size: white first, so transparent areas come
        // out white, then the image, then the overlay stretched to that size, then the tint over
        // all of it.
        Bitmap bitmap = new Bitmap(image.Width, image.Height);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.Clear(SkinDocument.White);
            graphics.DrawImage(image, 0, 0, bitmap.Width, bitmap.Height);

            if (this.overlayImage != null)
            {
                graphics.DrawImage(this.overlayImage, 0, 0, bitmap.Width, bitmap.Height);
            }
            using (SolidBrush solidBrush = new SolidBrush(this.tintColor))
            {
                graphics.FillRectangle(solidBrush, 0, 0, bitmap.Width, bitmap.Height);
            }
        }
        this.BackgroundImage = bitmap;
    }
    /// <summary>
    /// Paints a square 8 pixels larger than the icon and draws the icon inset by 4; with a height
    /// of 100 and a 16-pixel icon at the bottom, the square starts at y = 76 and the icon at y =
    /// 80.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        Rectangle rectangle = new Rectangle(0, 0, this.Bounds.Width, this.Bounds.Height);
        Rectangle rect = new Rectangle(0, this.iconAtBottom ? (rectangle.Height - this.iconImage.Height - 8) : 0, this.iconImage.Width + 8, this.iconImage.Height + 8);
        using (SolidBrush solidBrush = new SolidBrush(this.buttonBackColor))
        {
            e.Graphics.FillRectangle(solidBrush, rect);
        }
        Rectangle destRect = new Rectangle(4, this.iconAtBottom ? (rectangle.Height - this.iconImage.Height - 4) : 4, this.iconImage.Width, this.iconImage.Height);
        e.Graphics.DrawImage(this.isDragging ? this.pressedIconImage : this.iconImage, destRect);
    }

    /// <summary>
    /// Same compare-and-swap loop as AddCloseClicked, applied to doubleClicked.
    /// </summary>
    public void AddDoubleClicked(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> expected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.doubleClicked;
        do
        {
            expected = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<SignatureFieldModel>>>(ref this.doubleClicked, updated, expected);
        }
        while (current != expected);
    }

    public void RemoveDoubleClicked(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        EventHandler<ValueEventArgs<SignatureFieldModel>> expected;
        EventHandler<ValueEventArgs<SignatureFieldModel>> current = this.doubleClicked;
        do
        {
            expected = current;
            EventHandler<ValueEventArgs<SignatureFieldModel>> updated = (EventHandler<ValueEventArgs<SignatureFieldModel>>)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<System.EventHandler<ValueEventArgs<SignatureFieldModel>>>(ref this.doubleClicked, updated, expected);
        }
        while (current != expected);
    }
    #region Event
    /// <summary>
    /// Same compare-and-swap loop, applied to the close validators.
    /// </summary>
    public void AddCloseValidator(ResizableDragPanel.CloseRequestHandler handler)
    {
        ResizableDragPanel.CloseRequestHandler expected;
        ResizableDragPanel.CloseRequestHandler current = this.closeValidators;

        do
        {
            expected = current;
            ResizableDragPanel.CloseRequestHandler updated = (ResizableDragPanel.CloseRequestHandler)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<ResizableDragPanel.CloseRequestHandler>(ref this.closeValidators, updated, expected);
        }
        while (current != expected);
    }
    public void RemoveCloseValidator(ResizableDragPanel.CloseRequestHandler handler)
    {
        ResizableDragPanel.CloseRequestHandler expected;
        ResizableDragPanel.CloseRequestHandler current = this.closeValidators;

        do
        {
            expected = current;
            ResizableDragPanel.CloseRequestHandler updated = (ResizableDragPanel.CloseRequestHandler)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange<ResizableDragPanel.CloseRequestHandler>(ref this.closeValidators, updated, expected);
        }
        while (current != expected);
    }
    /// <summary>
    /// Returns true when no validator is attached; with several validators, the multicast call
    /// returns only the last one's result.
    /// </summary>
    protected bool ConfirmClose(bool resized)
    {
        if (this.closeValidators != null)
        {
            return this.closeValidators(this, resized, this.GetPayload());
        }
        else return true;
    }
    #endregion
    /// <summary>
    /// Sets the bounds, stores the location, resets dragging and resizing and shows the panel
    /// </summary>
    /// <param name="bounds"></param>
    public void SetBoundsAndShow(Rectangle bounds)
    {
        // The location is stored after Bounds is set, so the saved position equals the new one,
        // and both flags are cleared so a drag or resize from before the panel was hidden does not
        // carry on.
        this.Bounds = bounds;
        this.SetSavedLocation(this.Location);
        this.isResizing = false;
        this.isDragging = false;
        this.Visible = true;
    }
    public Point GetSavedLocation() => savedLocation;
    public void SetSavedLocation(Point location) => savedLocation = location;
    /// <summary>
    /// Returns null when Tag is unset or holds another type.
    /// </summary>
    public SignatureFieldModel GetPayload() => Tag as SignatureFieldModel;
    public void SetPayload(SignatureFieldModel field) => Tag = field;
    public Control GetParentControl() => parentControl;
    /// <summary>
    /// Detaches from the previous parent before attaching to the new one, ignoring any exception
    /// from the removal; a null parent only detaches, and passing the current parent removes and
    /// re-adds the panel.
    /// </summary>
    public void SetParentControl(Control parent)
    {
        if (parentControl != null)
        {
            try
            {
                GetParentControl().Controls.Remove(this);
            }
            catch (Exception)
            {
            }
        }

        parentControl = parent;
        if (parentControl != null)
        {
            parentControl.Controls.Add(this);
        }
    }
    //Whether the window is being edited
    public bool IsInteracting() => isResizing || isDragging;
    /// <summary>
    /// Acts only if a resize was in progress: it clears both flags, runs the validators with
    /// resized set to true and then notifies the subclass, and any exception from these steps is
    /// logged.
    /// </summary>
    private void GripMouseUp(object sender, MouseEventArgs e)
    {
        try
        {
            if (this.isResizing)
            {
                this.isResizing = false;
                this.isDragging = false;
                ConfirmClose(true);
                this.OnResizeCompleted();
            }
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378133158), ex);
        }
    }

    /// <summary>
    /// Runs on every body mouse-up, even without a drag, and always passes resized as false to the
    /// validators.
    /// </summary>
    private void PanelMouseUp(object sender, MouseEventArgs e)
    {
        try
        {
            this.isResizing = false;
            this.isDragging = false;
            ConfirmClose(false);
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378133247), ex);
        }
    }
    /// <summary>
    /// Close button pressed
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CloseButtonClick(object sender, EventArgs e)
    {
        try
        {
            OnCloseClicked();
        }
        catch (Exception ex)
        {
            Log.Error(StringResolver.GetString(-378133193), ex);
        }
    }
    //If changing bounds (bottom right corner)
    private void GripMouseDown(object sender, MouseEventArgs e)
    {
        // Only the left button starts a resize, and any drag is cancelled.
        this.isResizing = (e.Button == MouseButtons.Left);
        this.isDragging = false;
        this.lastCursorPosition = Cursor.Position;
    }
    //If changing bounds (bottom right corner drag)
    private void GripMouseMove(object sender, MouseEventArgs e)
    {
        // Screen coordinates are used because the grip moves as the panel grows, so positions
        // relative to the grip would shift under the cursor.
        if ((e.Button == MouseButtons.Left) && this.isResizing)
        {
            // The background is reassigned only when it differs, so a repaint is not triggered on
            // every move.
            if (!(this.BackgroundImage == this.defaultBackground))
            {
                this.BackgroundImage = this.defaultBackground;
            }
            // A cursor move from (100, 200) to (110, 195) widens the panel by 10 and makes it 5
            // shorter.
            Point point = new Point(Cursor.Position.X - this.lastCursorPosition.X, Cursor.Position.Y - this.lastCursorPosition.Y);
            this.lastCursorPosition = Cursor.Position;
            this.Width += point.X;
            this.Height += point.Y;
        }
    }

    //If moving (just moving)
    private void PanelMouseMove(object sender, MouseEventArgs e)
    {
        // The screen delta is added directly to Location, which is in the parent's coordinates.
        if ((e.Button == MouseButtons.Left) && this.isDragging)
        {
            if (!(this.BackgroundImage == this.defaultBackground))
            {
                this.BackgroundImage = this.defaultBackground;
            }
            Point point = new Point(Cursor.Position.X - this.lastCursorPosition.X, Cursor.Position.Y - this.lastCursorPosition.Y);
            this.lastCursorPosition = Cursor.Position;
            this.Location = new Point(this.Location.X + point.X, this.Location.Y + point.Y);
        }
    }

    private void PanelMouseDoubleClick(object sender, EventArgs e)
    {
        // The cursor is converted into the parent's coordinates to match Bounds, so a parent
        // control must be set before a double click or this call throws.
        Point point = this.GetParentControl().PointToClient(Cursor.Position);
        if (this.Bounds.Contains(point))
        {
            if (this.doubleClicked != null)
            {
                this.doubleClicked(this, new ValueEventArgs<SignatureFieldModel>(this.GetPayload()));
            }
        }
    }

    /// <summary>
    /// Signature of the validators called by ConfirmClose; resized is true from the grip's mouse-up
    /// and false from the body's.
    /// </summary>
    public delegate bool CloseRequestHandler(object sender, bool resized, SignatureFieldModel field);
    protected abstract string GetPressedImageName();

    /// <summary>
    /// Called after a grip resize ends, once the validators have run.
    /// </summary>
    protected abstract void OnResizeCompleted();
}
