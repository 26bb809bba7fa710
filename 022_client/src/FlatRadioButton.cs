/*
 * A flat, hand-cursor radio button whose back and fore colors are given as skin color names. The
 * setters mark the colors dirty and repaint. Execute runs at the start of both paint handlers and,
 * only while dirty, resolves the names through SkinDocument with white and ink fallbacks.
 */
using System.Windows.Forms;

public sealed class FlatRadioButton : RadioButton, IExecutable
{
	private string backColorName;
	private string foreColorName;
	private bool colorsDirty = true;

	public FlatRadioButton()
	{
		FlatStyle = FlatStyle.Flat;
		Cursor = Cursors.Hand;
	}

	public string GetBackColorName() => backColorName;

	public void SetBackColorName(string colorName)
	{
		backColorName = colorName ?? string.Empty;
		colorsDirty = true;
		Refresh();
	}

	public string GetForeColorName() => foreColorName;

	public void SetForeColorName(string colorName)
	{
		foreColorName = colorName ?? string.Empty;
		colorsDirty = true;
		Refresh();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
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
		if (!colorsDirty)
		{
			return;
		}
		BackColor = SkinDocument.GetColorOrDefault(GetBackColorName(), SkinDocument.White);
		ForeColor = SkinDocument.GetColorOrDefault(GetForeColorName(), SkinDocument.Ink);
		colorsDirty = false;
	}
}
