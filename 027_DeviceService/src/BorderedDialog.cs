/*
 * A base form that paints an optional solid strip down its left edge and an inset border, closes
 * itself on Escape or Enter when those keys are enabled, and can be shown modally from any thread.
 * Every visual setter stores its value and calls Refresh, so OnPaint redraws at once.
 * ProcessDialogKey first tries the cancel and accept shortcuts, then gives subclasses a hook
 * through HandleDialogKey before the default behaviour. ShowCenteredDialog switches to the owner's
 * thread when needed and hooks Shown so the dialog activates itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;

public class BorderedDialog : Form
{
    private int _leftOverlayWidth;
    private Color _leftOverlayWidthColor = Palette.Slate;
    private float _borderRadius;
    private int _overlayBorderWidth;
    private Color _overlayBorderColor = Palette.GreyMid;
    private bool _allowCancelWithEscape;
    private DialogResult _cancelResult;
    /// <summary>
    /// These controls block the Escape shortcut while one of them has focus. The list starts empty
    /// in the constructor, and its setter is private, so callers fill the list that
    /// GetCancelBlockingControls returns.
    /// </summary>
    private List<Control> _cancelCheckControls;
    private bool _allowOkWithReturn;
    private DialogResult _okResult;
    private List<Control> _okCheckControls;

    protected BorderedDialog()
    {
        this.SuspendLayout();
        StartPosition = FormStartPosition.CenterParent;
        
        // By default the Enter and Escape shortcuts are off, they would give OK and Cancel, and no
        // control blocks them.
        SetAcceptBlockingControls(new List<Control>());
        SetAcceptResult(DialogResult.OK);
        SetAcceptOnEnter(false);
        
        SetCancelBlockingControls(new List<Control>());
        SetCancelResult(DialogResult.Cancel);
        SetCancelOnEscape(false);
        
        this.ResumeLayout(true);
    }

    public int GetFillWidth()
    {
        return _leftOverlayWidth;
    }

    public void SetFillWidth(int value)
    {
        _leftOverlayWidth = value;
        Refresh();
    }
    
    public Color GetFillColor()
    {
        return _leftOverlayWidthColor;
    }

    public void SetFillColor(Color value)
    {
        _leftOverlayWidthColor = value;
        Refresh();
    }

    public float GetCornerRadius()
    {
        return _borderRadius;
    }

    public void SetCornerRadius(float borderRadius)
    {
        _borderRadius = borderRadius;
        Refresh();
    }

    public int GetBorderWidth()
    {
        return _overlayBorderWidth;
    }

    public void SetBorderWidth(int value)
    {
        _overlayBorderWidth = value;
        Refresh();
    }

    public Color GetBorderColor()
    {
        return _overlayBorderColor;
    }

    public void SetBorderColor(Color value)
    {
        _overlayBorderColor = value;
        Refresh();
    }

    /// <summary>
    /// Focused is true only for a control that itself holds input focus, not for one whose child
    /// has it. An empty list gives false.
    /// </summary>
    public bool AnyControlFocused(IEnumerable<Control> controls)
    {
        return controls.Any(c => c.Focused);
    }

    /// <inheritdoc />
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);

        if (GetFillWidth() > 0)
        {
            using (var brush = new SolidBrush(this.GetFillColor()))
            {
                e.Graphics.FillRectangle(brush, 0, 0, GetFillWidth(), Height);
            }
        }

        // The border is painted only on a form with FormBorderStyle.None, that is, when the system
        // draws no frame.
        if (GetBorderWidth() > 0 && FormBorderStyle == FormBorderStyle.None)
        {
            using (var brush = new SolidBrush(this.GetBorderColor()))
            using (var pen = new Pen(brush, GetBorderWidth()))
            {
                // Inset keeps the stroke inside the outline instead of centring it on the outline.
                pen.Alignment = PenAlignment.Inset;

                if (GetCornerRadius() > 0)
                {
                    e.Graphics.DrawPath(pen, RoundedRectangles.CreateRoundedPath(ClientRectangle, GetCornerRadius(), false));
                }
                else
                {
                    var width = ClientRectangle.X;
                    var height = ClientRectangle.Y;

                    // For a 300 by 200 client area and a 2 pixel border, this gives a 298 by 198
                    // rectangle at the client origin.
                    var outerWidth = ClientRectangle.Width - GetBorderWidth();
                    var outerHeight = ClientRectangle.Height - GetBorderWidth();

                    Rectangle outerRect = new Rectangle(width, height, outerWidth, outerHeight);

                    e.Graphics.DrawRectangle(pen, outerRect);
                }
            }
        }
    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
        // keyData carries modifier flags, so Shift+Escape or Ctrl+Enter do not match these
        // comparisons.
        if (GetCancelOnEscape() && keyData == Keys.Escape)
        {
            if (!AnyControlFocused(GetCancelBlockingControls()))
            {
                this.DialogResult = GetCancelResult();
                Close();
            }
        }

        if (GetAcceptOnEnter() && keyData == Keys.Return)
        {
            if (!AnyControlFocused(GetAcceptBlockingControls()))
            {
                this.DialogResult = GetAcceptResult();
                Close();
            }
        }

        // Execution reaches this point even after a shortcut has closed the form, so
        // HandleDialogKey and the base handler still see the key.
        var result = false;

        // A subclass sets result to true to mark the key as handled, which keeps the base form
        // from processing it.
        this.HandleDialogKey(keyData, this.ActiveControl, ref result);

        if (result)
        {
            return result;
        }
        
        return base.ProcessDialogKey(keyData);
    }

    protected virtual void HandleDialogKey(Keys keyData, Control activeControl, ref bool result)
    {
    }

    public bool GetCancelOnEscape()
    {
        return this._allowCancelWithEscape;
    }

    public void SetCancelOnEscape(bool value)
    {
        _allowCancelWithEscape = value;
    }

    public DialogResult GetCancelResult()
    {
        return this._cancelResult;
    }

    public void SetCancelResult(DialogResult value)
    {
        _cancelResult = value;
    }
    
    public List<Control> GetCancelBlockingControls()
    {
        return _cancelCheckControls;
    }
    
    private void SetCancelBlockingControls(List<Control> value)
    {
        _cancelCheckControls = value;
    }

    public bool GetAcceptOnEnter()
    {
        return _allowOkWithReturn;
    }

    public void SetAcceptOnEnter(bool value)
    {
        _allowOkWithReturn = value;
    }

    public DialogResult GetAcceptResult()
    {
        return _okResult;
    }

    public void SetAcceptResult(DialogResult value)
    {
        _okResult = value;
    }
    
    public List<Control> GetAcceptBlockingControls()
    {
        return _okCheckControls;
    }

    private void SetAcceptBlockingControls(List<Control> value)
    {
        _okCheckControls = value;
    }

    /// <summary>
    /// The <see cref="Form.ShowDialog(IWin32Window)"/> method of Form places the dialog as child of the parameter form.
    /// For a screen share or anything else where two separate Screens are used it is impossible to focus on the
    /// partner Screen than. This method adds a small routine on top of the default routine which brings the
    /// dialog always to front and focus.
    /// </summary>
    public DialogResult ShowCenteredDialog(Form form)
    {
        // When the owner is null, the dialog itself decides whether a thread switch is needed.
        // Invoke blocks until the nested call has returned on the UI thread, so dialogResult then
        // holds its answer; Cancel is only the initial value.
        if ((form ?? this).InvokeRequired)
        {
            var dialogResult = DialogResult.Cancel;
            
            (form ?? this).Invoke(new MethodInvoker(() =>
            {
                dialogResult = ShowCenteredDialog(form);
            }));

            return dialogResult;
        }
        
        // The handler is subscribed before ShowDialog so that the Shown event of this display
        // reaches OnShown.
        Shown += OnShown;
        
        return ShowDialog(form);
    }
    
    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);

        Shown -= OnShown;
    }

    private void OnShown(object sender, EventArgs e)
    {
        Activate();
        BringToFront();
    }
}
