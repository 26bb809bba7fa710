/*
 * A TreeView that draws its own node text and fills, taking its back, fore and selection colours
 * from skin keys that SkinDocument resolves. Each key setter stores the key, marks the colours
 * stale through _brandRequired and repaints. OnPaint and OnPaintBackground call Execute first,
 * which resolves the keys and clears the flag, so the lookups run only on the first paint after a
 * change. DrawNode then fills each node with either the selection colour or the back colour and
 * draws its text in ForeColor.
 */
using System.Drawing;
using System.Windows.Forms;

using quateza.Sdk.WinFormControls.Tools;

public class ColoredTreeView : TreeView, IExecutable
{
    private string _BackgroundBrand;
    private string _ForegroundBrand;
    private string _SelectionBrand;
    private Color _SelectedTextBackground;

    public ColoredTreeView()
    {
        // OwnerDrawText makes the control raise DrawNode for the text part of each node, while the
        // lines and glyphs are still drawn by the system.
        this.DrawMode = TreeViewDrawMode.OwnerDrawText;
        this.DrawNode += new DrawTreeNodeEventHandler(this.ColoredTreeView_DrawNode);
    }

    public string GetBackColorKey()
    {
        return _BackgroundBrand;
    }

    public void SetBackColorKey(string brand)
    {
        // A null key is stored as empty, so the getter returns null only until a setter has run.
        _BackgroundBrand = brand ?? string.Empty;
		_brandRequired = true;
		this.Refresh();
	}

    public string GetForeColorKey()
    {
        return _ForegroundBrand;
    }

    public void SetForeColorKey(string brand)
    {
        _ForegroundBrand = brand ?? string.Empty;
		_brandRequired = true;
		this.Refresh();
	}

    public string GetHighlightColorKey()
    {
        return _SelectionBrand;
    }

    public void SetHighlightColorKey(string brand)
    {
        _SelectionBrand = brand ?? string.Empty;
		_brandRequired = true;
		this.Refresh();
	}

    public Color GetSelectionColor()
    {
        return _SelectedTextBackground;
    }

    public void SetSelectionColor(Color value)
    {
        _SelectedTextBackground = value;
        RefreshIfVisible();
    }

	protected override void OnPaint(PaintEventArgs pe)
	{
		Execute();
		base.OnPaint(pe);
	}

	protected override void OnPaintBackground(PaintEventArgs pe)
	{
		Execute();
		base.OnPaintBackground(pe);
	}

	/// <summary>
	/// Also public as the IExecutable member, so code outside painting can call it; once the flag
	/// is clear, each call returns at once.
	/// </summary>
	public void Execute()
	{
		if (!_brandRequired)
			return;

		// Cleared first: SetSelectionColor below repaints at once, and that repaint must find the
		// flag clear and return early.
		_brandRequired = false;

		this.BackColor = SkinDocument.GetColorOrDefault(GetBackColorKey(), SkinDocument.White);
		this.ForeColor = SkinDocument.GetColorOrDefault(GetForeColorKey(), SkinDocument.Ink);
		SetSelectionColor(SkinDocument.GetColorOrDefault(GetHighlightColorKey(), SkinDocument.White));
	}

	protected void RefreshIfVisible()
    {
        if (!this.Visible)
            return;

        this.Refresh();
    }

    private void ColoredTreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
    {
        e.DrawDefault = false;

        Rectangle bounds = e.Bounds;

        // Keeps each fill at least 5 pixels wide: a node that reports width 0 still gets a 5-pixel
        // block.
        if (bounds.Width < 5)
        {
            bounds.Width = 5;
        }

        bool IsRightToLeft = this.RightToLeft == System.Windows.Forms.RightToLeft.Yes ||
                             this.RightToLeftLayout;

        if (IsRightToLeft)
        {
            // Mirrors the fill across the control: with Width 200, X 20 and a fill width of 50, X
            // becomes 200 - 20 - 50 - 2 = 128.
            bounds.X = this.Width - bounds.X - bounds.Width - 2;
        }

        Color brushColor = (e.State & TreeNodeStates.Selected) != 0 ? this.GetSelectionColor() : this.BackColor;
        using (Brush backgroundBrush = new SolidBrush(brushColor))
        {
            e.Graphics.FillRectangle(backgroundBrush, bounds);
        }

        TextFormatFlags tff = WinFormTools.CreateTextFormatFlags(HorizontalAlignment.Left,
            System.Windows.Forms.VisualStyles.VerticalAlignment.Center, IsRightToLeft);

        TextRenderer.DrawText(e.Graphics, e.Node.Text, e.Node.TreeView.Font, e.Bounds, this.ForeColor, tff);
    }
    /// <summary>
    /// Starts true so the first paint applies the skin colours even if no key setter has run.
    /// </summary>
    bool _brandRequired = true;
}
