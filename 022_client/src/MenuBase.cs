/*
 * An abstract context menu with three fixed items whose clicks become events carrying a
 * SignatureFieldModel. Both constructors run Initialize, which builds the items, adds them in
 * order and hooks Opening to the abstract OnMenuOpening. A click goes from the item handler to a
 * Raise method and then to the matching private event, whose payload comes from the abstract
 * CreateSelection at that moment. Because the events are private, outside code attaches and
 * detaches listeners only through the Add and Remove method pairs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

internal abstract class MenuBase : ActionMenu
{
    /// <summary>
    /// Protected so that subclasses can reach the three items directly.
    /// </summary>
    protected ToolStripMenuItem FirstMenuItem;
    protected ToolStripMenuItem SecondMenuItem;
    protected ToolStripMenuItem ThirdMenuItem;

    private event EventHandler<ValueEventArgs<SignatureFieldModel>> FirstAction;
    private event EventHandler<ValueEventArgs<SignatureFieldModel>> SecondAction;
    private event EventHandler<ValueEventArgs<SignatureFieldModel>> ThirdAction;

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

    /// <summary>
    /// Runs inside the base constructor, before any derived constructor body, so it must not depend
    /// on state a subclass sets there; it calls neither abstract member itself.
    /// </summary>
    private void Initialize()
    {
        this.FirstMenuItem = new ToolStripMenuItem
        {
            Name = "clearToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_clear")
        };
        // The first item raises FirstAction even though its name and text say clear; the order of
        // these wirings decides which Add*ActionHandler pair each item reaches.
        this.FirstMenuItem.Click += (s, e) => OnFirstItemClicked();
        this.SecondMenuItem = new ToolStripMenuItem
        {
            Name = "commitToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_commit")
        };
        // The second item raises SecondAction even though its name and text say commit.
        SecondMenuItem.Click += (s, e) => OnSecondItemClicked();
        this.ThirdMenuItem = new ToolStripMenuItem
        {
            Name = "undoToolStripMenuItem",
            Size = new Size(152, 22),
            Text = Translator.Translate("ui_element_hint_undo")
        };
        // The third item raises ThirdAction even though its name and text say undo.
        this.ThirdMenuItem.Click += (s, e) => OnThirdItemClicked();

        // Added in this order, so the menu lists the first, second and third items from top to
        // bottom.
        this.Items.AddRange(new ToolStripItem[]
        {
            FirstMenuItem,  SecondMenuItem, ThirdMenuItem
        });
        this.Name = "contextMenuStrip";

        this.Opening += (sender, e) => OnOpening(e);
        this.Closing += (sender, e) => OnClosing(e);
    }
	
    private void OnFirstItemClicked()
    {
        RaiseFirstAction();
    }

    private void OnSecondItemClicked()
    {
        RaiseSecondAction();
    }

    private void OnThirdItemClicked()
    {
        RaiseThirdAction();
    }

	private void OnClosing(ToolStripDropDownClosingEventArgs e)
    {
    }

	/// <summary>
	/// Every opening reaches the subclass through OnMenuOpening, but the cancel arguments are not
	/// passed on to it.
	/// </summary>
	private void OnOpening(System.ComponentModel.CancelEventArgs e)
    {
        OnMenuOpening();
    }

    #region Events
    /// <summary>
    /// Plain delegate add and remove: adding the same handler twice makes it run twice per click,
    /// and removing a handler that was never added leaves the event unchanged.
    /// </summary>
    public void AddFirstActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        FirstAction += handler;
    }

    public void RemoveFirstActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        FirstAction -= handler;
    }

    public void AddSecondActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        SecondAction += handler;
    }

    public void RemoveSecondActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        SecondAction -= handler;
    }

    public void AddThirdActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ThirdAction += handler;
    }

    public void RemoveThirdActionHandler(EventHandler<ValueEventArgs<SignatureFieldModel>> handler)
    {
        ThirdAction -= handler;
    }

    private void RaiseFirstAction()
    {
        // When no handler is attached, the null-conditional call does not evaluate its arguments,
        // so CreateSelection runs only when someone listens, and then once per click. All handlers
        // of that click share the same model instance.
        FirstAction?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }

    private void RaiseSecondAction()
    {
        SecondAction?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }

    private void RaiseThirdAction()
    {
        ThirdAction?.Invoke(this, new ValueEventArgs<SignatureFieldModel>(CreateSelection()));
    }
    #endregion

    protected abstract void OnMenuOpening();
    protected abstract SignatureFieldModel CreateSelection();
}
