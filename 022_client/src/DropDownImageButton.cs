using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

/// <summary>
/// A skinned button that opens a context menu when clicked; the menu is shown while the left button
/// is released over it.
/// </summary>
public class DropDownImageButton : StateImageButton
{
    private bool suppressDropDown;

    private bool dropDownBelow;

    public bool GetSuppressDropDown()
    {
        return this.suppressDropDown;
    }

    public void SetSuppressDropDown( bool value)
    {
        this.suppressDropDown = value;
    }

    public bool GetDropDownBelow()
    {
        return this.dropDownBelow;
    }

    public void SetDropDownBelow(bool value)
    {
        this.dropDownBelow = value;
    }

    private bool showOnMouseUp = true;

    public DropDownImageButton()
    {
        this.MouseDown += OnButtonMouseDown;
        this.MouseUp += OnButtonMouseUp;
        base.RightToLeftChanged += OnButtonRightToLeftChanged;
    }

    [System.ComponentModel.DefaultValue("")]
    public ContextMenuStrip DropDownMenu
    {
        get
        {
            return this.dropDownMenu;
        }
        set
        {
            // Handlers are moved from the old menu to the new one, so a replaced menu no longer
            // reacts to this button.
            if (this.dropDownMenu != null)
            {
                this.dropDownMenu.Closing -= OnDropDownMenuClosing;
                this.dropDownMenu.Closed -= OnDropDownMenuClosed;
            }

            this.dropDownMenu = value;
            if (this.dropDownMenu != null)
            {
                // The menu takes on the button's reading direction when it is assigned; later
                // changes are followed in OnButtonRightToLeftChanged.
                this.dropDownMenu.RightToLeft = base.RightToLeft;
                this.dropDownMenu.Closing += OnDropDownMenuClosing;
                this.dropDownMenu.Closed += OnDropDownMenuClosed;
            }
        }
    }

    private void OnDropDownMenuClosed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        // on close refresh to update mouse pressed to non pressed image
        this.Refresh();
    }

    private void OnDropDownMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
    {
        // check if the mouse is in the button region
        Point topLeft = this.PointToScreen(new Point(0, 0));
        Point bottomRight = this.PointToScreen(new Point(this.Width, this.Height));

        if ( (e.CloseReason == ToolStripDropDownCloseReason.AppClicked) &&
            ( topLeft.X <= Cursor.Position.X ) &&
            ( Cursor.Position.X <= bottomRight.X ) &&
            ( topLeft.Y <= Cursor.Position.Y ) &&
            ( Cursor.Position.Y <= bottomRight.Y ) )
        {
            // prevent the context menu from closing -> it will be closed 
            // when the mouse is released over this control
            e.Cancel = true;
        }
    }

    private void OnButtonMouseDown( object sender, MouseEventArgs e)
    {
        // Remembered on mouse down because by mouse up the menu's visible state may already have
        // changed from this same click.
        this.showOnMouseUp = !this.GetSuppressDropDown() && (this.dropDownMenu != null) && (e.Button == MouseButtons.Left) && (this.Enabled) && (!this.dropDownMenu.Visible);
    }

    private void OnButtonMouseUp( object sender, MouseEventArgs e)
    {
        if (!((this.dropDownMenu != null) && (e.Button == MouseButtons.Left) && (this.Enabled)))
        {
            return;
        }

        // if the local flag for 'mouse state change' is not set then it means that the mouse was not down when entering this button
        // in this case we do not want that the contextmenu is displayed after releasing it on this control
        // the only way to dettermine the state of the context-menu is by this flag -> the context menu is closing when clicking on a the button
        // item and at the same time the button shall is visible after releasing the mouse
        if (!this.dropDownMenu.Visible && this.showOnMouseUp)
        {
            // automatically close the context menu
            this.dropDownMenu.AutoClose = true;

            // show context menu
            if (this.GetDropDownBelow())
            {
                // show the menu directly under the button
                ToolStripDropDownDirection belowDirection = this.RightToLeft == RightToLeft.Yes ? ToolStripDropDownDirection.Left : ToolStripDropDownDirection.Right;
                Point belowLocation = new Point(0, this.Height);
                this.dropDownMenu.Show(this, belowLocation, belowDirection);
            }
            else
            {
                // Anchored at the button's bottom-right corner and opening toward the left, or
                // toward the right when RightToLeft is set.
                ToolStripDropDownDirection direction = this.RightToLeft == RightToLeft.Yes ? ToolStripDropDownDirection.Right : ToolStripDropDownDirection.Left;
                Point location = new Point(this.Width, this.Height);
                this.dropDownMenu.Show(this, location, direction);
            }
            
        }
        else
        {
            // close context menu
            this.dropDownMenu.Hide();
            // refresh control for updating visual focus (button down -> back again)
            this.Refresh();
        }
    }

    private void OnButtonRightToLeftChanged( object sender, System.EventArgs e)
    {
        if (this.dropDownMenu != null)
        {
            this.dropDownMenu.RightToLeft = this.RightToLeft;
        }
    }

    protected override Image GetCurrentImage()
    {
        // returns: the image to use for the combobox button, depending on the control and context menu state
        Image image = this.GetNormalImage();
        if (!this.Enabled)
        {
            image = this.GetDisabledImage();
        }
        else if (this.IsPressed || this.IsHovered || ((this.dropDownMenu != null) && this.dropDownMenu.Visible) )
        {
            image = this.GetPressedImage();
        }

        return image;
    }

    private ContextMenuStrip dropDownMenu;
}
