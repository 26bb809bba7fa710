using System.Drawing;

namespace quateza.Sdk.WinFormControls.Menus
{
    /// <summary>
    /// Renderer of QuatezaMenuStrip: the bar and drop-down colours of ColoredRenderer under the
    /// names the menu strip uses (Bar* for the top-level bar, the others for the drop-downs).
    /// </summary>
    internal sealed class QuatezaBringsWorldMenuRenderer : ColoredRenderer
    {
        public bool ForceMenuStripTextBold
        {
            get { return MenuItemTextUseBold; }
            set { MenuItemTextUseBold = value; }
        }

        public Color BackColor
        {
            get { return ContextMenuBackgroundColor; }
            set { ContextMenuBackgroundColor = value; }
        }

        public Color BorderColor
        {
            get { return ContextMenuBorderColor; }
            set { ContextMenuBorderColor = value; }
        }

        public Color BarBackColor
        {
            get { return MenuBackColor; }
            set { MenuBackColor = value; }
        }

        public Color BarBorderColor
        {
            get { return MenuBarBorderColor; }
            set { MenuBarBorderColor = value; }
        }

        public Color BarHighlightItemBackColor
        {
            get { return ContextMenuMarginColor; }
            set { ContextMenuMarginColor = value; }
        }

        public Color BarHighlightItemBorderColor
        {
            get { return MenuHighlightItemBorderColor; }
            set { MenuHighlightItemBorderColor = value; }
        }

        public Color ImageBarColor
        {
            get { return MenuImageBarColor; }
            set { MenuImageBarColor = value; }
        }

        public Color HighlightItemBackColor
        {
            get { return MenuHighlightItemColor; }
            set { MenuHighlightItemColor = value; }
        }

        public Color TextColorHighlight
        {
            get { return MenuItemActiveTextColor; }
            set { MenuItemActiveTextColor = value; }
        }

        public Color TextColorEnabled
        {
            get { return MenuItemEnabledTextColor; }
            set { MenuItemEnabledTextColor = value; }
        }

        public Color TextColorDisabled
        {
            get { return MenuItemDisabledTextColor; }
            set { MenuItemDisabledTextColor = value; }
        }

        public Color BarTextColorHighlight
        {
            get { return MenuBarItemActiveTextColor; }
            set { MenuBarItemActiveTextColor = value; }
        }

        public Color BarTextColorEnabled
        {
            get { return MenuBarItemEnabledTextColor; }
            set { MenuBarItemEnabledTextColor = value; }
        }

        public Color BarTextColorDisabled
        {
            get { return MenuBarItemDisabledTextColor; }
            set { MenuBarItemDisabledTextColor = value; }
        }
    }
}
