//-----------------------------------------------------------------
// types	
//-----------------------------------------------------------------

internal sealed class ThemedListView : System.Windows.Forms.ListView, IExecutable
{
	#region class methods
	/// <summary>
	/// Win32 message ids for gaining and losing keyboard focus.
	/// </summary>
	private const int WM_SETFOCUS = 0x0007;
	private const int WM_KILLFOCUS = 0x0008;

	/// <summary>
	/// Skin color names that Execute turns into real colors; null is stored as an empty string.
	/// </summary>
	private string backColorName;
	private string foreColorName;
	private string selectedBackColorName;
	private string selectedForeColorName;
	/// <summary>
	/// Holds Color.Empty until the first Execute resolves it.
	/// </summary>
	private System.Drawing.Color selectedForeColor;
	/// <summary>
	/// Starts true so the first paint resolves all four colors; every name setter sets it again.
	/// </summary>
	protected bool colorsDirty = true;
	private System.Drawing.Color selectedBackColor = SkinDocument.LightGray;

	public ThemedListView()
	{
		// With HideSelection and the focus rewrite in WndProc, the native selection highlight
		// stays hidden, so the item colors set on selection change mark the selection instead.
		this.HideSelection = true;
		// change cursor to "hand" when mouse moving over this list
	    this.Cursor = System.Windows.Forms.Cursors.Hand;
		this.SelectedIndexChanged += new System.EventHandler(this.ListViewSelectedIndexChanged);
		
	}

	~ThemedListView()
	{
		this.SelectedIndexChanged -= new System.EventHandler(this.ListViewSelectedIndexChanged);
	}

	/// <summary>
	/// change text decoration on list item selection
	/// </summary>
	private void ListViewSelectedIndexChanged(object sender, System.EventArgs e)
	{
		// Recolors every item, not only the changed one, so a deselected item gets the plain
		// colors back.
		foreach (System.Windows.Forms.ListViewItem lvi in this.Items)
		{
			lvi.BackColor = lvi.Selected ? this.GetSelectedBackColor() : this.BackColor;
			lvi.ForeColor = lvi.Selected ? this.GetSelectedForeColor() : this.ForeColor;
		}
	}

	/// <summary>
	/// turns a set-focus message into a kill-focus message
	/// </summary>
	protected override void WndProc(ref System.Windows.Forms.Message m)
	{
		// The base handler sees every focus gain as a focus loss, so the list keeps behaving as
		// unfocused.
		if (m.Msg == WM_SETFOCUS)
		{
			m.Msg = WM_KILLFOCUS;
		}
		base.WndProc(ref m);
	}

	/// <summary>
	/// returns the skin color name of the background
	/// </summary>
	public string GetBackColorName()
	{
		return this.backColorName;
	}

	public void SetBackColorName(string value)
	{
		// Marking the colors dirty and refreshing makes the next paint run Execute and pick up the
		// new name.
		this.backColorName = value ?? string.Empty;
		this.colorsDirty = true;
		this.Refresh();
	}

    /// <summary>
    /// returns the skin color name of the text
    /// </summary>
	public string GetForeColorName()
	{
		return this.foreColorName;
	}

	public void SetForeColorName(string value)
	{
		this.foreColorName = value ?? string.Empty;
		this.colorsDirty = true;
		this.Refresh();
	}

    /// <summary>
    /// returns the skin color name of the selection background
    /// </summary>
	public string GetSelectedBackColorName()
	{
		return this.selectedBackColorName;
	}

	public void SetSelectedBackColorName(string value)
	{
		this.selectedBackColorName = value ?? string.Empty;
		this.colorsDirty = true;
		this.Refresh();
	}

	public System.Drawing.Color GetSelectedBackColor()
	{
		return this.selectedBackColor;
	}

	private void SetSelectedBackColor(System.Drawing.Color color)
	{
		this.selectedBackColor = color;
	}

    /// <summary>
    /// returns the skin color name of the selection text
    /// </summary>
	public string GetSelectedForeColorName()
	{
		return this.selectedForeColorName;
	}

	public void SetSelectedForeColorName(string value)
	{
		this.selectedForeColorName = value ?? string.Empty;
		this.colorsDirty = true;
		this.Refresh();
	}

	public System.Drawing.Color GetSelectedForeColor()
	{
		return this.selectedForeColor;
	}

	private void SetSelectedForeColor(System.Drawing.Color color)
	{
		this.selectedForeColor = color;
	}
	#endregion
	#region overridden methods
    protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs pe)
	{
        // Colors are resolved before base painting so the background uses the current skin.
        this.Execute();
		base.OnPaintBackground(pe);
	}
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
    {
        this.Execute();
        base.OnPaint(e);
    }
    public void Execute()
    {
        // Returns at once on every paint while the colors are current.
        if (!(this.colorsDirty))
        {
            return;
        }

        // Each name falls back to a fixed skin color when the skin has no match for it.
        this.BackColor = SkinDocument.GetColorOrDefault(this.GetBackColorName(), SkinDocument.White);
        this.ForeColor = SkinDocument.GetColorOrDefault(this.GetForeColorName(), SkinDocument.Ink);
        this.SetSelectedBackColor(SkinDocument.GetColorOrDefault(this.GetSelectedBackColorName(), SkinDocument.LightGray));
        // Runs after ForeColor is set, so the selected text color falls back to the text color
        // just resolved.
        this.SetSelectedForeColor(SkinDocument.GetColorOrDefault(this.GetSelectedForeColorName(), this.ForeColor));
        // Item colors already assigned are not touched here; they change on the next selection
        // change.
        this.colorsDirty = false;
    }

	#endregion
}
