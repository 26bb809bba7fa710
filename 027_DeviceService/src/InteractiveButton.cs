using System;
using System.Windows.Forms;

internal abstract class InteractiveButton : Button
{
    protected bool IsPressed;
    protected bool IsHovered;
    private DateTime _enterButtonTime;
    private DateTime _leaveButtonTimeAfterMouseUp;
    
    /// <inheritdoc />
    protected InteractiveButton()
    {
        this.Cursor = Cursors.Hand;
        
        this.EnabledChanged += OnEnabledChanged;
        
        // Called once by hand so the cursor matches Enabled from the start; the handler ignores
        // both arguments.
        OnEnabledChanged(this, null);
        
        this.GotFocus += OnGotFocus;
        this.LostFocus += OnLostFocus;
    }
    
    /// <inheritdoc />
    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        
        this.EnabledChanged -= OnEnabledChanged;
        
        this.GotFocus -= OnGotFocus;
        this.LostFocus -= OnLostFocus;
    }

    private void OnEnabledChanged(object sender, EventArgs e)
    {
        this.Cursor = Enabled ? Cursors.Hand : Cursors.No;
    }

    private void OnGotFocus(object sender, EventArgs e)
    {
        this.Refresh();
    }

    private void OnLostFocus(object sender, EventArgs e)
    {
        this.Refresh();
    }

    /// <inheritdoc />
    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Pressed and hover state change before the base call, and the Refresh after it repaints
        // with the new state.
        IsPressed = true;
        
        // necessary for updating the timestamps that will be checked in OnMouseUp
        _leaveButtonTimeAfterMouseUp = DateTime.Now;
        
        base.OnMouseDown(e);
        
        Refresh();
    }

    /// <inheritdoc />
    protected override void OnMouseEnter(EventArgs e)
    {
        IsHovered = true;
        _enterButtonTime = DateTime.Now;
        
        base.OnMouseEnter(e);
        
        Refresh();
    }

    /// <inheritdoc />
    protected override void OnMouseLeave(EventArgs e)
    {
        IsHovered = false;
        
        base.OnMouseLeave(e);
        
        Refresh();
    }

    /// <inheritdoc />
    protected override void OnMouseUp(MouseEventArgs e)
    {
        IsPressed = false;
        
        // If the user makes a very fast click (no MouseEnter and MouseLeave has been triggered), then he may have clicked outside the control.
        // This could lead to another MouseUp call. In this case we need to make sure that the mouse is still over the button in any case.
        if (_leaveButtonTimeAfterMouseUp.Subtract(_enterButtonTime).TotalMilliseconds <= 10 /* ms */)
        {
            IsHovered = false;
        }
        
        base.OnMouseUp(e);
        
        Refresh();
    }
}
