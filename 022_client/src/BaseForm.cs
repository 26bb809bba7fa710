/*
 * Serves as the base window for dialogs. It holds the request passed at construction, applies skin
 * colours once, maps Escape and Return to configurable dialog results, and offers overlay and
 * wait-dialog helpers. InitializeForm calls Execute for the form's own colours and then walks
 * every child control, calling Execute on those that implement IExecutable. Key handling runs the
 * Escape and Return checks first, then the HandlePageKeys hook, then standard dialog-key
 * processing if the hook did not consume the key.
 */
using System.Windows.Forms;

internal class BaseForm : Form, IExecutable
{
    /// <summary>
    /// Set only by the constructor and returned unchanged by all three getters.
    /// </summary>
    private PendingRequest pendingRequest;
    /// <summary>
    /// Null means no wait overlay is showing; the show methods use this to keep at most one overlay
    /// per form.
    /// </summary>
    private OverlayForm waitDialog;
    public BaseForm()
      : this(default(PendingRequest))
    { }

    /// <summary>
    /// Starts true and is cleared by Execute, so the skin colours are applied on the first call
    /// only.
    /// </summary>
    private bool isFirstPaintEvent = true;

    public BaseForm(PendingRequest applicationInfo)
    {
        StartPosition = FormStartPosition.CenterParent;

        // Escape and Return start disabled: the results are preset to OK and Cancel, but the
        // has-flags stay false until a derived form enables them, and the exempt-control lists
        // start empty.
        SetAcceptControls(new System.Collections.Generic.List<Control>());
        SetAcceptResult(DialogResult.OK);
        SetHasAcceptResult(false);

        SetCancelControls(new System.Collections.Generic.List<Control>());
        SetCancelResult(DialogResult.Cancel);
        SetHasCancelResult(false);

        // Any exception from the language lookup falls back to left-to-right layout instead of
        // failing construction.
        try
        {
            RightToLeft = (Translator.GetCurrentLanguage().Rtl ? RightToLeft.Yes : RightToLeft.No);
        }
        catch
        {
            RightToLeft = RightToLeft.No;
        }

        RightToLeftLayout = RightToLeft == RightToLeft.Yes;

        SetPendingRequest(applicationInfo);
    }

    public PendingRequest GetPendingRequest() => pendingRequest;
    // the names the forms call it by
    public PendingRequest GetCurrentSession() => pendingRequest;
    public PendingRequest GetSession() => pendingRequest;
    private void SetPendingRequest(PendingRequest pApplicationInfo) => pendingRequest = pApplicationInfo;

    protected void InitializeForm()
    {
        // Layout is suspended so colour and child updates do not cause repeated layout passes;
        // ResumeLayout(true) performs one layout at the end.
        SuspendLayout();

        Execute();

        ApplyUIToAllChilds();

        ResumeLayout(true);
    }

    public System.Drawing.Rectangle AbsoluteControlArea(Control control)
    {
        // Both corners are converted to screen coordinates, so a control at screen point (100, 50)
        // sized 80 by 20 gives (100, 50, 80, 20).
        System.Drawing.Point p1 = control.PointToScreen(new System.Drawing.Point(0, 0));
        System.Drawing.Point p2 = control.PointToScreen(new System.Drawing.Point(control.Width, control.Height));

        return new System.Drawing.Rectangle(p1.X, p1.Y, p2.X - p1.X, p2.Y - p1.Y);
    }

    public bool HaveFocus(System.Collections.Generic.IEnumerable<Control> c)
    {
        foreach (Control cc in c)
        {
            if (cc.Focused)
            {
                return true;
            }
        }
        return false;
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        // Escape closes with the cancel result only when enabled and no control in the cancel list
        // has focus, which leaves Escape to those controls.
        if (HasCancelResult() && keyData == Keys.Escape && !HaveFocus(GetCancelControls()))
        {
            DialogResult = GetCancelResult();
            Close();
        }
        if (HasAcceptResult() && keyData == Keys.Return && !HaveFocus(GetAcceptControls()))
        {
            DialogResult = GetAcceptResult();
            Close();
        }
        // The key still reaches HandlePageKeys and the base handler after a close above; true is
        // returned only when the hook sets processed.
        bool processed = false;
        HandlePageKeys(keyData, ActiveControl, ref processed);
        if (!processed)
        {
            return base.ProcessDialogKey(keyData);
        }
        return true;
    }

    /// <summary>
    /// Override to handle page keys for the focused control; set consumed to true to skip the base
    /// dialog-key processing.
    /// </summary>
    protected virtual void HandlePageKeys(Keys key, Control control, ref bool consumed)
    { }

    private bool hasCancelResult;
    public bool HasCancelResult()
    {
        return hasCancelResult;
    }

    public void SetHasCancelResult(bool pHasCancelResult)
    {
        hasCancelResult = pHasCancelResult;
    }

    private DialogResult cancelResult;
    public DialogResult GetCancelResult()
    {
        return cancelResult;
    }

    public void SetCancelResult(DialogResult pCancelResult)
    {
        cancelResult = pCancelResult;
    }

    private System.Collections.Generic.List<Control> cancelControls;
    public System.Collections.Generic.List<Control> GetCancelControls()
    {
        return cancelControls;
    }

    private void SetCancelControls(System.Collections.Generic.List<Control> pCancelControls)
    {
        cancelControls = pCancelControls;
    }

    private bool hasAcceptResult;
    public bool HasAcceptResult()
    {
        return hasAcceptResult;
    }

    public void SetHasAcceptResult(bool pHasAcceptResult)
    {
        hasAcceptResult = pHasAcceptResult;
    }

    private DialogResult acceptResult;
    public DialogResult GetAcceptResult()
    {
        return acceptResult;
    }

    public void SetAcceptResult(DialogResult pAcceptResult)
    {
        acceptResult = pAcceptResult;
    }

    private System.Collections.Generic.List<Control> acceptControls;
    public System.Collections.Generic.List<Control> GetAcceptControls()
    {
        return acceptControls;
    }

    private void SetAcceptControls(System.Collections.Generic.List<Control> pAcceptControls)
    {
        acceptControls = pAcceptControls;
    }

    #region IExecutable Members
    /// <summary>
    /// Execute runs before base painting in both paint handlers, so the colours are in place on the
    /// first paint even when InitializeForm was never called.
    /// </summary>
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
        if (!isFirstPaintEvent)
        {
            return;
        }

        BackColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126756), SkinDocument.White);
        ForeColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126767), SkinDocument.Ink);

        isFirstPaintEvent = false;
    }
    #endregion

    public void ApplyUIToAllChilds()
    {
        ApplyUIToAllChilds(Controls);
    }

    /// <summary>
    /// Recurses depth first and calls Execute on descendants before their parent, so in a panel
    /// holding a button the button is styled first; null collections and entries are skipped.
    /// </summary>
    private void ApplyUIToAllChilds(Control.ControlCollection controlCollection)
    {
        if (controlCollection == null)
        {
            return;
        }
        foreach (Control child in controlCollection)
        {
            if (child == null)
            {
                continue;
            }
            else
            {
                ApplyUIToAllChilds(child.Controls);

                IExecutable ia = child as IExecutable;
                if (ia != null)
                {
                    ia.Execute();
                }
            }
        }
    }

    public DialogResult ShowDialogThreadSafe(Form parent)
    {
        // Off the parent's thread, the dialog is shown on that thread through a blocking Invoke,
        // and the result captured by the delegate is returned; Cancel is only the initial value.
        Form me = parent;
        if (me.InvokeRequired)
        {
            DialogResult result = DialogResult.Cancel;
            me.Invoke(new MethodInvoker(delegate () { result = ShowDialog(me); }));
            return result;
        }
        else
        {
            return ShowDialog(me);
        }
    }

    public DialogResult ShowWithOverlayThreadSafe(Form parent)
    {
        Form me = parent;
        if (me.InvokeRequired)
        {
            DialogResult result = DialogResult.Cancel;
            me.Invoke(new MethodInvoker(delegate () { result = ShowWithOverlay(me); }));
            return result;
        }
        else
        {
            return ShowWithOverlay(me);
        }
    }

    public System.Drawing.Rectangle GetMaximumBoundsIncludingShadow(System.Drawing.Rectangle baseRect)
    {
        // Centres this form in baseRect and widens it by five pixels on every side: baseRect (0,
        // 0, 800, 600) with a 400 by 300 form gives (195, 145, 410, 310).
        return new System.Drawing.Rectangle(
            baseRect.X + ((baseRect.Width - Width) / 2) - 5,
            baseRect.Y + ((baseRect.Height - Height) / 2) - 5,
            Width + 10, Height + 10);
    }

    public DialogResult ShowWithOverlay(Form parent)
    {
        // The overlay form is disposed as soon as ShowOverlay returns.
        using (ModalOverlayForm transparency = new ModalOverlayForm())
        {
            return transparency.ShowOverlay(parent, this);
        }
    }

    public DialogResult ShowWithOverlay(Form parent, System.Drawing.Rectangle outerRectangle)
    {
        using (ModalOverlayForm transparency = new ModalOverlayForm())
        {
            return transparency.ShowOverlay(parent, outerRectangle, this);
        }
    }

    /// <summary>
    /// Drops the reference after hiding so a later ShowWaitDialog can create a new overlay.
    /// </summary>
    protected void HideWaitDialog()
    {
        if (waitDialog != null)
        {
            waitDialog.Hide();
            waitDialog = null;
        }
    }

    protected void ShowWaitDialog(string message)
    {
        // A call while an overlay is showing is ignored, message included; HideWaitDialog must run
        // first.
        if (waitDialog == null)
        {
            waitDialog = new OverlayForm(message);
            waitDialog.ShowOver(this);
        }
    }

    protected void ShowWaitDialog(string message, MethodInvoker cancelCallback)
    {
        if (waitDialog == null)
        {
            waitDialog = new OverlayForm(message);
            waitDialog.ShowOverWithCallback(this, cancelCallback);
        }
    }
}
