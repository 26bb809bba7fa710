using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Movable, resizable text box placed over the page, whose text becomes one typewriter
/// annotation.
/// </summary>
internal sealed class FieldLayout : ResizableDragPanel
{
    private readonly TextBox textBox;

    public FieldLayout(SignatureFieldModel field) : base(Color.Transparent, Color.Transparent, null, true, 0, 0, false)
    {
        SetPayload(field);
        textBox = new TextBox() { Multiline = true, BorderStyle = BorderStyle.None };
        textBox.Location = new Point(0, GetButtonAreaHeight());
        textBox.Size = new Size(Width, Height - GetButtonAreaHeight());
        textBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        Controls.Add(textBox);
    }

    // The text typed into the box.
    public string GetText() => textBox.Text;

    // The font height on screen.
    public int GetTextFontHeight() => textBox.Font.Height;

    // The size of the text area.
    public Size GetTextSize() => textBox.Size;

    // The bounds of the text area in the parent's coordinates.
    public Rectangle GetTextBounds() => new Rectangle(Left + textBox.Left, Top + textBox.Top, textBox.Width, textBox.Height);

    // Puts the cursor into the text area.
    public void FocusText() => textBox.Focus();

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
}
