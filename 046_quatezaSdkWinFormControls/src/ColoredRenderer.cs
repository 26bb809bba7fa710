/*
 * Paints menu bars, drop-down menus and context menus in configurable colours by overriding the
 * ToolStripRenderer drawing hooks. Each colour is held in a ColorRepresenter seeded from
 * ColorFactory defaults in the constructor. The public properties read and write those holders,
 * and ResetColorToDefault asks every holder to reset. Each OnRender override picks the holder from
 * the runtime type of the strip being drawn: MenuStrip for the bar, ToolStripDropDownMenu or
 * ContextMenuStrip for drop-downs. Text colour also depends on the item's state, with disabled
 * checked before selected or pressed.
 */
namespace quateza.Sdk.WinFormControls
{
	using System.Drawing;
	using System.Windows.Forms;
	using quateza.Sdk.WinFormControls.Tools;

	using quateza.Sdk.WinFormControls.Colors;

	/// <summary>
	/// Keeps two parallel colour sets, one for the top-level bar and one for drop-down items, plus
	/// a single fill for the drop-down image margin.
	/// </summary>
	internal class ColoredRenderer : ToolStripRenderer, IColorToDefault
	{
		// Normal Item
		private readonly ColorRepresenter _itemBg;
		private readonly ColorRepresenter _itemBorder;

		// Normal Bar Item
		private readonly ColorRepresenter _barItemBg;
		private readonly ColorRepresenter _barItemBorder;

		// Highlighted Item
		private readonly ColorRepresenter _highlightedItemBg;
		private readonly ColorRepresenter _highlightedItemBorder;

		// Highlighted Bar Item
		private readonly ColorRepresenter _highlightedBarItemBg;
		private readonly ColorRepresenter _highlightedBarItemBorder;

		// Image bar of a Dropdown menu
		private readonly ColorRepresenter _imgBarItemBg;

		// Text colors of normal items
		private readonly EnabledDisabledActiveColorRepresenter _textItemColor;
		/// <summary>
		/// Each text set holds three colours, and OnRenderItemText picks one of them per item
		/// state.
		/// </summary>
		private readonly EnabledDisabledActiveColorRepresenter _barTextItemColor;

		/// <summary>
		/// Only OnRenderItemText reads this flag, and only for items on a MenuStrip, so drop-down
		/// item text never turns bold.
		/// </summary>
		private bool _menuItemTextUseBold;

		public ColoredRenderer()
		{
			// Highlighted Item
			_highlightedItemBg = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_HIGHLIGHTITEMCOLOR));
			_highlightedItemBorder = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_HIGHLIGHTITEMBORDER));

			// Highlighted Bar Item
			_highlightedBarItemBg = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_HIGHLIGHTITEMCOLOR));
			_highlightedBarItemBorder = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_HIGHLIGHTITEMBORDER));

			// Image bar of a Dropdown menu
			_imgBarItemBg = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_IMAGEBARCOLOR));

			// Normal Item
			_itemBg = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BACKCOLOR));
			_itemBorder = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BORDERCOLOR));

			// Normal Bar Item
			_barItemBg = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_BACKCOLOR));
			_barItemBorder = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_BORDERCOLOR));

			// Text colors of Normal Items
			_textItemColor =
						new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.MEN_TEXT_ENABLED),
																	   ColorFactory.Get(DefaultColors.MEN_TEXT_ACTIVE),
																	   ColorFactory.Get(DefaultColors.MEN_TEXT_DISABLED));
			_barTextItemColor =
					new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_ENABLED),
																   ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_ACTIVE),
																   ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_DISABLED));

			// Text starts non-bold until a caller sets the property.
			MenuItemTextUseBold = false;
		}

		#region Properties

		public Color ContextMenuBackgroundColor
		{
			get { return _itemBg.Color; }
			set { _itemBg.Color = value; }
		}

		public Color ContextMenuBorderColor
		{
			get { return _itemBorder.Color; }
			set { _itemBorder.Color = value; }
		}

		public Color ContextMenuMarginColor
		{
			get { return _highlightedBarItemBg.Color; }
			set { _highlightedBarItemBg.Color = value; }
		}

		public Color MenuBackColor
		{
			get { return _barItemBg.Color; }
			set { _barItemBg.Color = value; }
		}

		public Color MenuBarBorderColor
		{
			get { return _barItemBorder.Color; }
			set { _barItemBorder.Color = value; }
		}

		public Color MenuHighlightItemBorderColor
		{
			get { return _highlightedBarItemBorder.Color; }
			set { _highlightedBarItemBorder.Color = value; }
		}

		public Color MenuHighlightItemColor
		{
			get { return _highlightedItemBg.Color; }
			set { _highlightedItemBg.Color = value; }
		}

		public Color HighlightItemBorderColor
		{
			get { return _highlightedItemBorder.Color; }
			set { _highlightedItemBorder.Color = value; }
		}

		public Color MenuImageBarColor
		{
			get { return _imgBarItemBg.Color; }
			set { _imgBarItemBg.Color = value; }
		}

		public Color MenuBarItemActiveTextColor
		{
			get { return _barTextItemColor.Active; }
			set { _barTextItemColor.Active = value; }
		}

		public Color MenuBarItemEnabledTextColor
		{
			get { return _barTextItemColor.Enabled; }
			set { _barTextItemColor.Enabled = value; }
		}

		public Color MenuBarItemDisabledTextColor
		{
			get { return _barTextItemColor.Disabled; }
			set { _barTextItemColor.Disabled = value; }
		}

		public Color MenuItemActiveTextColor
		{
			get { return _textItemColor.Active; }
			set { _textItemColor.Active = value; }
		}

		public Color MenuItemEnabledTextColor
		{
			get { return _textItemColor.Enabled; }
			set { _textItemColor.Enabled = value; }
		}

		public Color MenuItemDisabledTextColor
		{
			get { return _textItemColor.Disabled; }
			set { _textItemColor.Disabled = value; }
		}

		public bool MenuItemTextUseBold
		{
			get { return _menuItemTextUseBold; }
			set { _menuItemTextUseBold = value; }
		}

		#endregion

		/// <summary>
		/// Setting back to included default colors.
		/// </summary>
		public void ResetColorToDefault()
		{
			// Calls Reset on all eleven colour holders, nine single colours and two text sets; the
			// bold flag is not touched.
			_itemBg.Reset();
			_itemBorder.Reset();
			_highlightedItemBg.Reset();
			_highlightedItemBorder.Reset();
			_imgBarItemBg.Reset();

			_barItemBg.Reset();
			_barItemBorder.Reset();
			_highlightedBarItemBg.Reset();
			_highlightedBarItemBorder.Reset();

			_textItemColor.Reset();
			_barTextItemColor.Reset();
		}

		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			// Bar items and drop-down items take their text colours from separate sets.
			if (e.ToolStrip is MenuStrip)
			{
				// Disabled is tested first, so a disabled item that is hovered or pressed still
				// gets the disabled colour.
				if (!e.Item.Enabled)
				{
					e.TextColor = MenuBarItemDisabledTextColor;
				}
				else if (e.Item.Selected || e.Item.Pressed)
				{
					e.TextColor = MenuBarItemActiveTextColor;
				}
				else
				{
					e.TextColor = MenuBarItemEnabledTextColor;
				}
			}
			else if (!e.Item.Enabled)
			{
				e.TextColor = MenuItemDisabledTextColor;
			}
			else if (e.Item.Selected || e.Item.Pressed)
			{
				e.TextColor = MenuItemActiveTextColor;
			}
			else
			{
				e.TextColor = MenuItemEnabledTextColor;
			}

			if (e.ToolStrip is MenuStrip)
			{
				if (MenuItemTextUseBold)
				{
					// Builds a new font from the current one with Bold OR'd into its style, so
					// existing flags survive; for example Italic becomes Italic | Bold.
					e.TextFont = new System.Drawing.Font(e.TextFont, e.TextFont.Style | System.Drawing.FontStyle.Bold);
				}
			}
			// The base renderer draws the text with the colour and font chosen above.
			base.OnRenderItemText(e);
		}

		protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
		{
			// The fill and border rectangle is computed by the helper from the item's bounds.
			System.Drawing.Rectangle r = e.Item.Bounds.ShrinkedRectZeroOrigin(2);

			// Forcing X to 1 starts the highlight one pixel from the left edge, whatever X the
			// helper returned.
			r.X = 1;

			// Only selected or pressed items get a custom fill and border; other items get nothing
			// painted here before the base call.
			if (e.Item.Selected || e.Item.Pressed)
			{
				if (e.ToolStrip is MenuStrip)
				{
					// Bar items use the bar highlight pair, with the fill drawn first so the
					// border stays visible on top of it.
					using (var backBrush = new System.Drawing.SolidBrush(_highlightedBarItemBg.Color))
					{
						e.Graphics.FillRectangle(backBrush, r);
					}
					using (var borderPen = new System.Drawing.Pen(_highlightedBarItemBorder.Color, 1.0F))
					{
						e.Graphics.DrawRectangle(borderPen, r);
					}
				}
				else if (e.ToolStrip is ContextMenuStrip || e.ToolStrip is ToolStripDropDownMenu)
				{
					// ContextMenuStrip derives from ToolStripDropDownMenu, so both kinds of
					// drop-down use the item highlight pair.
					using (var backBrush = new System.Drawing.SolidBrush(_highlightedItemBg.Color))
					{
						e.Graphics.FillRectangle(backBrush, r);
					}
					using (var borderPen = new System.Drawing.Pen(_highlightedItemBorder.Color, 1.0F))
					{
						e.Graphics.DrawRectangle(borderPen, r);
					}
				}
			}

			// The base handler runs after the custom painting, for every item, highlighted or not.
			base.OnRenderMenuItemBackground(e);
		}

		protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
		{
			// A strip that is neither a MenuStrip nor a drop-down menu gets no background, because
			// the base method is never called here.
			if (e.ToolStrip is MenuStrip)
			{
				using (var brush = new System.Drawing.SolidBrush(_barItemBg.Color))
				{
					e.Graphics.FillRectangle(brush, e.AffectedBounds);
				}
			}
			else if (e.ToolStrip is ToolStripDropDownMenu)
			{
				// Context menus reach this branch as well, since they are ToolStripDropDownMenu
				// instances.
				using (var brush = new System.Drawing.SolidBrush(_itemBg.Color))
				{
					e.Graphics.FillRectangle(brush, e.AffectedBounds);
				}
			}
		}

		protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
		{
			if (e.ToolStrip is ToolStripDropDownMenu)
			{
				// Insets the margin by 2 on the left and top, and shrinks it by 3 in width and 4
				// in height; for example, bounds of (0, 0, 24, 100) become (2, 2, 21, 96).
				var r = new System.Drawing.Rectangle(e.AffectedBounds.X + 2,
													 e.AffectedBounds.Y + 2,
													 e.AffectedBounds.Width - 3,
													 e.AffectedBounds.Height - 4);

				using (var b = new System.Drawing.SolidBrush(_imgBarItemBg.Color))
				{
					e.Graphics.FillRectangle(b, r);
				}
			}
			// The base call runs for every strip type, including those that got no margin fill.
			base.OnRenderImageMargin(e);
		}

		protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
		{
			// GDI+ DrawRectangle with a one-pixel pen covers Width + 1 by Height + 1 pixels, so
			// the border rectangle has to be smaller than the bounds to stay inside them.
			System.Drawing.Rectangle r = e.AffectedBounds.ShrinkedRectKeepOrigin(1);

			// The bar uses its own border colour, and drop-downs and context menus share the item
			// border colour.
			if (e.ToolStrip is MenuStrip)
			{
				using (var borderPen = new System.Drawing.Pen(_barItemBorder.Color, 1.0F))
				{
					e.Graphics.DrawRectangle(borderPen, r);
				}
			}
			else if (e.ToolStrip is ContextMenuStrip || e.ToolStrip is ToolStripDropDownMenu)
			{
				// Strips of any other type get no border, because this override neither draws one
				// nor calls the base method.
				using (var borderPen = new System.Drawing.Pen(_itemBorder.Color, 1.0F))
				{
					e.Graphics.DrawRectangle(borderPen, r);
				}
			}
		}
	}
}
