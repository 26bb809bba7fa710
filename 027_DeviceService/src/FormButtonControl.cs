/*
 * A custom-styled form button whose behaviour comes from an attached FormButton_v1 definition.
 * Without a definition it reports that it needs no input and is not a retry button.
 */
using quateza.DeviceService.DataTypes.Types;
using quateza.Sdk.WinFormControls.Buttons;
using System.Drawing;

internal sealed class FormButtonControl : ButtonBase
{
    public FormButton_v1 button;

    public FormButtonControl()
    {
    }

    public bool RequiresInput()
    {
        if (button == null)
            return false;

        // Retry buttons count as needing input even when the definition asks for no signature
        // data.
        return button.NeedsSignatureData || button.IsRetryButton;
    }

    public bool IsRetry()
    {
        return button != null && button.IsRetryButton;
    }

    /// <summary>
    /// The colours come from the button definition, so there is no default to go back to.
    /// </summary>
    public override void ResetColorToDefault()
    {
    }

    protected override void OnPaint(System.Windows.Forms.PaintEventArgs pevent)
    {
        PaintStyled(pevent);
    }

    public void FitToText(Graphics g, int availableWidth, int margin)
    {
        int width = availableWidth - (2 * margin);
        // AutoSize is switched off so the size assigned next is not recalculated from the text.
        AutoSize = false;
        SizeF size = g.MeasureString(Text, Font);
        Size = new Size((int)System.Math.Ceiling(size.Width) + 8, System.Math.Max(4, width));
    }
}
