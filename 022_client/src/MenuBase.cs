using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// Context menu with three fixed items; each click raises its own event carrying the model returned
/// by CreateSelection at click time.
/// </summary>
internal abstract class MenuBase : ActionMenu
{
    protected ToolStripMenuItem FirstMenuItem;
    protected ToolStripMenuItem SecondMenuItem;
    protected ToolStripMenuItem ThirdMenuItem;

    private event EventHandler<ValueEventArgs<SignatureFieldModel>> StartEditing;
    private event EventHandler<ValueEventArgs<SignatureFieldModel>> Clear;
    private event EventHandler<ValueEventArgs<SignatureFieldModel>> ChangeZoom;

	protected MenuBase(System.ComponentModel.IContainer container)
		:
		base(container)
	{
		Initialize();
	}

	protected MenuBase()
		: base()
	{
		Initialize();
	}

    private void Initialize()
    {
        this.FirstMenuItem = new ToolStripMenuItem
        {
            Name = "clearToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_clear")
        };
        // The first item raises StartEditing even though its name and text say clear; the order of
        // these wirings decides which Add*ActionHandler pair each item reaches.
        this.FirstMenuItem.Click += (s, e) => OnStartEditing();
        this.SecondMenuItem = new ToolStripMenuItem
        {
            Name = "commitToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_commit")
        };
        // The second item raises Clear even though its name and text say commit.
        SecondMenuItem.Click += (s, e) => OnClear();
        this.ThirdMenuItem = new ToolStripMenuItem
        {
            Name = "undoToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_undo")
        };
        // The third item raises ChangeZoom even though its name and text say undo.
        this.ThirdMenuItem.Click += (s, e) => OnChangeZoom();

        this.Items.AddRange(new ToolStripItem[]
        {
            FirstMenuItem,  SecondMenuItem, ThirdMenuItem
        });
        this.Name = "contextMenuStrip";

        // Subclasses refresh their state through OnMenuOpening each time the menu opens; the
        // cancel argument is never passed on, so opening cannot be vetoed here.
        this.Opening += (sender, e) => OnOpening(e);
        this.Closing += (sender, e) => OnClosing(e);
    }
	
    private void OnStartEditing()
    {
        DoStartEditing();
    }

    private void OnClear()
    {
        DoClear();
    }

    private void OnChangeZoom()
    {
        DoChangeZoom();
    }

	private void OnClosing(ToolStripDropDownClosingEventArgs e)
    {
    }

	private void OnOpening(System.ComponentModel.CancelEventArgs e)
    {
        OnMenuOpening();
    }

    #region Events
    /// <summary>
    /// Handlers attach only through these methods because the events are private; removing a
    /// handler that was never added does nothing.
    /// </summary>
    public void AddFirstActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        StartEditing += handler;
    }

    public void RemoveFirstActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        StartEditing -= handler;
    }

    public void AddSecondActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        Clear += handler;
    }

    public void RemoveSecondActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        Clear -= handler;
    }

    public void AddThirdActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ChangeZoom += handler;
    }

    public void RemoveThirdActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ChangeZoom -= handler;
    }

    private void DoStartEditing()
    {
        // CreateSelection runs once per click, and it runs even when no handler is attached.
        StartEditing?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }

    private void DoClear()
    {
        Clear?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }

    private void DoChangeZoom()
    {
        ChangeZoom?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }
    #endregion

    /// <summary>
    /// Called before every display of the menu.
    /// </summary>
    protected abstract void OnMenuOpening();
    protected abstract SignatureFieldModel CreateSelection();
}
