/*
 * Turns an icon button into a drop-down trigger for an attached ContextMenuStrip. A left press
 * records whether a menu may open, and the matching release then chooses one outcome: show the
 * strip, hide it, or report a plain click. It decides from that press flag, the strip's visibility
 * and the configured hot area, and raises the outcome through the ClickButton event as a
 * MenuButtonclickType. The Menu setter hooks the strip's Closing and Closed events. These stop a
 * click on the button itself from auto-closing the strip before the release handler can hide it,
 * and repaint the button once the strip is gone.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Buttons;

namespace quateza.Sdk.WinFormControls.Menus
{
    public class MenuButton : IconButton
    {
        public enum MenuButtonclickType
        {
            ShowMenu,
            HideMenu,
            ClickOnEnabledControl,
            ClickOnDisabledControl
        }

        /// <summary>
        /// Where the menu is anchored: center uses the button's middle point, while bottom uses its
        /// lower-left corner (0, Height).
        /// </summary>
        public enum MenuOrigin
        {
            center,
            bottom
        }

        /// <summary>
        /// Which part of the button opens the menu. The partial areas are measured back from the
        /// right and bottom edges by MenuEnableAreaSize, as the release handler shows.
        /// </summary>
        public enum MenuClickArea
        {
            fullControl,
            squareBottomLeft,
            sideLeft
        }

        private ContextMenuStrip mContextMenuStrip;
        private MenuOrigin mMenuOrigin;
        private MenuClickArea mMenuClickArea;
        /// <summary>
        /// Side length in pixels of the hot strip or square; the constructor sets it to 15.
        /// </summary>
        private int mMenuEnableAreaSize;
        private bool mMenuEnabled;

        public MenuButton()
            : base()
        {
            MenuEnableArea = MenuClickArea.fullControl;
            MenuViewOrigin = MenuOrigin.center;
            MenuEnableAreaSize = 15;
            EnableMenu = true;
            // The press handler only sets mMenuClicked, and every decision waits for the release.
            MouseDown += (a, e) => MouseClick_Down(a, e);
            MouseUp += (a, e) =>
                {
                    if (e.Button != MouseButtons.Left) return;
                    // A disabled button still reports left releases, as ClickOnDisabledControl,
                    // and never opens the menu.
                    if (!Enabled)
                    {
                        OnClickButton(MenuButtonclickType.ClickOnDisabledControl, e);
                        return;
                    }
                    if (mContextMenuStrip != null)
                    {
                        if ((e.Button == MouseButtons.Left))
                        {
                            // mMenuClicked is true here only if the press was a left press made
                            // while the control was enabled, EnableMenu was true and the strip was
                            // hidden.
                            if (!mContextMenuStrip.Visible && mMenuClicked)
                            {
                                mContextMenuStrip.AutoClose = true;
                                bool showMenu = true;
                                switch (MenuEnableArea)
                                {
                                    case MenuClickArea.fullControl:
                                        break;
                                    // Only releases in the rightmost MenuEnableAreaSize pixels
                                    // open the menu. With Width 100 and size 15, an X of 85 or
                                    // more shows it, while an X of 84 counts as an ordinary click.
                                    case MenuClickArea.sideLeft:
                                        if (e.X < (Width - MenuEnableAreaSize))
                                            showMenu = false;
                                        break;
                                    // Both coordinates must fall in the last MenuEnableAreaSize
                                    // pixels. For a 100 by 40 button with size 15, the hot square
                                    // covers X from 85 up and Y from 25 up.
                                    case MenuClickArea.squareBottomLeft:
                                        if (!((e.X >= (Width - MenuEnableAreaSize)) && (e.Y >= (Height - MenuEnableAreaSize))))
                                            showMenu = false;
                                        break;
                                }
                                if (showMenu)
                                {
                                    // The drop-down opens leftward for right-to-left layouts and
                                    // rightward otherwise.
                                    ToolStripDropDownDirection direction = (RightToLeft == RightToLeft.Yes) ? ToolStripDropDownDirection.Left : ToolStripDropDownDirection.Right;
                                    Point viewPoint = new Point(Width / 2, Height / 2);
                                    switch (MenuViewOrigin)
                                    {
                                        case MenuOrigin.bottom:
                                            viewPoint = new Point(0, Height);
                                            break;
                                    }
                                    // viewPoint is given in this control's client coordinates.
                                    mContextMenuStrip.Show(this, viewPoint, direction);
                                    OnClickButton(MenuButtonclickType.ShowMenu, e);
                                }
                                else
                                {
                                    OnClickButton(MenuButtonclickType.ClickOnEnabledControl, e);
                                }
                            }
                            else
                            {
                                // if second-time-clicked -> close menu
                                if (mContextMenuStrip.Visible)
                                {
                                    // The strip is still open here because the Closing handler
                                    // cancelled its auto-close for a click inside the button.
                                    // Hiding it and repainting drops the highlight image.
                                    mContextMenuStrip.Hide();
                                    Refresh();
                                    OnClickButton(MenuButtonclickType.HideMenu, e);
                                }
                                else
                                {
                                    // Reached when the press was not allowed to open a menu, for
                                    // example with EnableMenu false. The strip is already hidden,
                                    // so this counts as an ordinary click.
                                    mContextMenuStrip.Hide();
                                    Refresh();
                                    OnClickButton(MenuButtonclickType.ClickOnEnabledControl, e);
                                }
                            }
                        }
                        else
                        {
                            OnClickButton(MenuButtonclickType.ClickOnEnabledControl, e);
                        }
                    }
                    else
                    {
                        // Without an attached strip, every enabled left release is a plain click.
                        OnClickButton(MenuButtonclickType.ClickOnEnabledControl, e);
                    }
                };
            // Keeps an attached strip's layout direction in step with later changes to the button;
            // the Menu setter copies it only once, on attach.
            RightToLeftChanged += (a, e) =>
                {
                    if (mContextMenuStrip != null)
                        mContextMenuStrip.RightToLeft = RightToLeft;
                };
        }

        public MenuOrigin MenuViewOrigin
        {
            get { return mMenuOrigin; }
            set { mMenuOrigin = value; }
        }

        public MenuClickArea MenuEnableArea
        {
            get { return mMenuClickArea; }
            set { mMenuClickArea = value; }
        }

        public int MenuEnableAreaSize
        {
            get { return mMenuEnableAreaSize; }
            set { mMenuEnableAreaSize = value; }
        }

        public bool EnableMenu
        {
            get { return mMenuEnabled; }
            set { mMenuEnabled = value; }
        }

        [DefaultValue("")]
        public ContextMenuStrip Menu
        {
            get { return mContextMenuStrip; }
            set
            {
                // The previous strip's handlers are detached so it no longer cancels closes or
                // repaints this button after being replaced. Assigning null just detaches them.
                if (mContextMenuStrip != null)
                {
                    mContextMenuStrip.Closing -= mMenuStrip_Closing;
                    mContextMenuStrip.Closed -= mMenuStrip_Closed;
                }
                mContextMenuStrip = value;
                if (mContextMenuStrip != null)
                {
                    mContextMenuStrip.RightToLeft = (RightToLeft);
                    mContextMenuStrip.Closing += mMenuStrip_Closing;
                    mContextMenuStrip.Closed += mMenuStrip_Closed;
                }
            }
        }

        public delegate void MenuButtonClickHandler(MenuButton sender, MenuButtonClickArgs args);
        public event MenuButtonClickHandler ClickButton;

        /// <summary>
        /// Builds a new args object for each raise, copying button, clicks, position and delta from
        /// the release event. Nothing is raised when no handler is attached.
        /// </summary>
        private void OnClickButton(MenuButtonclickType clickType, MouseEventArgs e)
        {
            if (ClickButton == null)
                return;
            ClickButton(this, new MenuButtonClickArgs(clickType, e));
        }

        /// <summary>
        /// Repaints after the strip closes so that OnPaint stops choosing the highlight image it
        /// uses while the strip is visible.
        /// </summary>
        void mMenuStrip_Closed(object sender, ToolStripDropDownClosedEventArgs e)
        {
            this.Refresh();
        }

        /// <summary>
        /// Converts the button's corners to screen coordinates and compares them with the current
        /// cursor position, inclusive on all four edges.
        /// </summary>
        void mMenuStrip_Closing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            Point thisAbsolutePoint1 = PointToScreen(new Point(0, 0));
            Point thisAbsolutePoint2 = PointToScreen(new Point(Width, Height));
            // Only closes caused by clicking elsewhere in the application are examined; other
            // close reasons go through unchanged.
            if (e.CloseReason == ToolStripDropDownCloseReason.AppClicked)
            {
                // Cancelling keeps the strip open after a click on the button itself. The
                // following MouseUp then finds it visible and hides it with a HideMenu event
                // instead of reopening it.
                if (thisAbsolutePoint1.X <= Cursor.Position.X && thisAbsolutePoint1.Y <= Cursor.Position.Y &&
                    Cursor.Position.X <= thisAbsolutePoint2.X && Cursor.Position.Y <= thisAbsolutePoint2.Y)
                    e.Cancel = true;
            }
        }

        /// <summary>
        /// Reset on every press, so each release uses the state from its own press. The initial
        /// true matters only for a release that has no preceding press on this control.
        /// </summary>
        private bool mMenuClicked = true;
        private void MouseClick_Down(object sender, MouseEventArgs e)
        {
            mMenuClicked = false;
            if (mContextMenuStrip == null)
                return;
            if (!((e.Button == MouseButtons.Left) &&
                Enabled && !mContextMenuStrip.Visible && EnableMenu))
                return;
            mMenuClicked = true;
        }

        /// <summary>
        /// Mouse event data together with the MenuButtonclickType chosen by the release handler.
        /// </summary>
        public class MenuButtonClickArgs : MouseEventArgs
        {
            MenuButtonclickType clickType;
            public MenuButtonClickArgs(MenuButtonclickType clickType, MouseEventArgs e)
                : base(e.Button, e.Clicks, e.X, e.Y, e.Delta)
            {
                SetClickType(clickType);
            }
            public MenuButtonClickArgs(MenuButtonclickType clickType, MouseButtons button, int clicks, int x, int y, int delta)
                : base(button, clicks, x, y, delta)
            {
                SetClickType(clickType);
            }
            public MenuButtonclickType ClickType
            {
                get { return clickType; }
            }

            private void SetClickType(MenuButtonclickType clickType)
            {
                this.clickType = clickType;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle r = new Rectangle(0, 0, Size.Width, Size.Height);
            // fill rect with back color
            if (FillBaseRectWithParentColor && Parent != null)
            {
                using (var b = new SolidBrush(Parent.BackColor))
                    e.Graphics.FillRectangle(b, r);
            }
            // select image, depending on if the control is enabled and the menu is visible/not visible
            Image bi;
            if (Enabled)
            {
                // The highlight image stays while btnEntered is set or while the attached strip is
                // open.
                if (btnEntered || ((mContextMenuStrip != null) && mContextMenuStrip.Visible))
                    bi = HighlightImage;
                else
                    bi = NormalImage;
            }
            else
            {
                bi = DisabledImage;
            }
            // The chosen image is stretched to the full control size, and the icon and text are
            // drawn over it.
            e.Graphics.DrawImage(bi, 0, 0, Width, Height);
            // draw icon and text
            DrawIconText(Icon, Text, e.Graphics, r);
        }
    }
}
