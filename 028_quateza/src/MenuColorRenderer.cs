/*
 * Paints menu bars, drop-down menus and context menus for WinForms with configurable colors. Each
 * color lives in a representer object seeded from ColorFactory defaults; the Get/Set pairs read
 * and write those objects, and ResetColorToDefault calls Reset on every one. WinForms calls the
 * protected OnRender overrides while painting, and each one picks a color from the strip kind
 * (MenuStrip versus drop-down) and, for items, from the enabled, selected and pressed state.
 * Colors are read at paint time, so a setter changes what is drawn from the next paint on; nothing
 * here triggers a repaint.
 */
using System.Drawing;
using System.Windows.Forms;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;


internal sealed class MenuColorRenderer : ToolStripRenderer, IColorToDefault
{
	#region member variables
	#region color representers
	/// <summary>
	/// Fill for drop-down menus; ContextMenuStrip derives from ToolStripDropDownMenu, so context
	/// menus use it too.
	/// </summary>
	private readonly ColorRepresenter _mMenu_BackgroundColor;
	private readonly ColorRepresenter _mMenu_BarColor;
	private readonly ColorRepresenter _mMenu_BorderColor;
	private readonly ColorRepresenter _mMenu_BarBorderColor;
	/// <summary>
	/// Fill of a selected or pressed item on a MenuStrip, exposed as GetMenuItemHighlightColor and
	/// SetMenuItemHighlightColor.
	/// </summary>
	private readonly ColorRepresenter _mMenu_BarHighlightItemColor;
	private readonly ColorRepresenter _mMenu_BarHighlightItemBorderColor;
	private readonly ColorRepresenter _mMenu_ImageAreaColor;
	/// <summary>
	/// Fill of a selected or pressed item in a drop-down or context menu, exposed as the
	/// DropDownItemHighlight pair.
	/// </summary>
	private readonly ColorRepresenter _mMenu_HighlightItemColor;
	private readonly ColorRepresenter _mMenu_HighlightItemBorderColor;
	/// <summary>
	/// Text colors for items in drop-downs and any strip that is not a MenuStrip, with enabled,
	/// active and disabled states.
	/// </summary>
	private readonly EnabledDisabledActiveColorRepresenter _mMenu_TextColor;
	/// <summary>
	/// Text colors for top-level items on a MenuStrip, with the same three states.
	/// </summary>
	private readonly EnabledDisabledActiveColorRepresenter _mMenu_BarTextColor;
	#endregion

	/// <summary>
	/// Applies only to MenuStrip text; drop-down text keeps its font.
	/// </summary>
	private bool _mIsBoldFromToplevel;
	#endregion

	#region ctor, default
	/// <summary>
	/// Each representer starts from a ColorFactory default, and ResetColorToDefault hands each one
	/// back to its own Reset.
	/// </summary>
	public MenuColorRenderer()
	{
		_mMenu_HighlightItemColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_HIGHLIGHTITEMCOLOR));
		_mMenu_HighlightItemBorderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_HIGHLIGHTITEMBORDER));
		_mMenu_BarHighlightItemColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_HIGHLIGHTITEMCOLOR));
		_mMenu_BarHighlightItemBorderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_HIGHLIGHTITEMBORDER));
		_mMenu_ImageAreaColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_IMAGEBARCOLOR));
		_mMenu_BackgroundColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BACKCOLOR));
		_mMenu_BorderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BORDERCOLOR));
		_mMenu_BarColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_BACKCOLOR));
		_mMenu_BarBorderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_BORDERCOLOR));
		_mMenu_TextColor = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.MEN_TEXT_ENABLED),
																	ColorFactory.Get(DefaultColors.MEN_TEXT_ACTIVE),
																	ColorFactory.Get(DefaultColors.MEN_TEXT_DISABLED));
		_mMenu_BarTextColor = new EnabledDisabledActiveColorRepresenter(ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_ENABLED),
																	  ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_ACTIVE),
																	  ColorFactory.Get(DefaultColors.MEN_BAR_TEXT_DISABLED));
		// Top-level text starts out not bold.
		SetMenuTextBold(false);
	}
	#endregion

	#region color properties
	public Color GetDropDownBackColor()
	{
		return _mMenu_BackgroundColor.Color;
	}

	public void SetDropDownBackColor(Color value)
	{
		_mMenu_BackgroundColor.Color = value;
	}

	public Color GetDropDownBorderColor()
	{
		return _mMenu_BorderColor.Color;
	}

	public void SetDropDownBorderColor(Color value)
	{
		_mMenu_BorderColor.Color = value;
	}

	public Color GetMenuBarBackColor()
	{
		return _mMenu_BarColor.Color;
	}

	public void SetMenuBarBackColor(Color value)
	{
		_mMenu_BarColor.Color = value;
	}

	public Color GetMenuBarBorderColor()
	{
		return _mMenu_BarBorderColor.Color;
	}

	public void SetMenuBarBorderColor(Color value)
	{
		_mMenu_BarBorderColor.Color = value;
	}

	public Color GetMenuItemHighlightColor()
	{
		return _mMenu_BarHighlightItemColor.Color;
	}

	public void SetMenuItemHighlightColor(Color value)
	{
		_mMenu_BarHighlightItemColor.Color = value;
	}

	public Color GetMenuItemHighlightBorderColor()
	{
		return _mMenu_BarHighlightItemBorderColor.Color;
	}

	public void SetMenuItemHighlightBorderColor(Color value)
	{
		_mMenu_BarHighlightItemBorderColor.Color = value;
	}

	public Color GetImageMarginColor()
	{
		return _mMenu_ImageAreaColor.Color;
	}

	public void SetImageMarginColor(Color value)
	{
		_mMenu_ImageAreaColor.Color = value;
	}

	public Color GetDropDownItemHighlightColor()
	{
		return _mMenu_HighlightItemColor.Color;
	}

	public void SetDropDownItemHighlightColor(Color value)
	{
		_mMenu_HighlightItemColor.Color = value;
	}

	public Color GetDropDownItemHighlightBorderColor()
	{
		return _mMenu_HighlightItemBorderColor.Color;
	}

	public void SetDropDownItemHighlightBorderColor(Color value)
	{
		_mMenu_HighlightItemBorderColor.Color = value;
	}

	public Color GetMenuTextActiveColor()
	{
		return _mMenu_TextColor.Active;
	}

	public void SetMenuTextActiveColor(Color value)
	{
		_mMenu_TextColor.Active = value;
	}

	public Color GetMenuTextEnabledColor()
	{
		return _mMenu_TextColor.Enabled;
	}

	public void SetMenuTextEnabledColor(Color value)
	{
		_mMenu_TextColor.Enabled = value;
	}

	public Color GetMenuTextDisabledColor()
	{
		return _mMenu_TextColor.Disabled;
	}

	public void SetMenuTextDisabledColor(Color value)
	{
		_mMenu_TextColor.Disabled = value;
	}

	public Color GetMenuBarTextActiveColor()
	{
		return _mMenu_BarTextColor.Active;
	}

	public void SetMenuBarTextActiveColor(Color value)
	{
		_mMenu_BarTextColor.Active = value;
	}

	public Color GetMenuBarTextEnabledColor()
	{
		return _mMenu_BarTextColor.Enabled;
	}

	public void SetMenuBarTextEnabledColor(Color value)
	{
		_mMenu_BarTextColor.Enabled = value;
	}

	public Color GetMenuBarTextDisabledColor()
	{
		return _mMenu_BarTextColor.Disabled;
	}

	public void SetMenuBarTextDisabledColor(Color value)
	{
		_mMenu_BarTextColor.Disabled = value;
	}

	public bool GetMenuTextBold()
	{
		return _mIsBoldFromToplevel;
	}

	public void SetMenuTextBold(bool value)
	{
		_mIsBoldFromToplevel = value;
	}
	#endregion

	#region public IColorToDefault
	/// <summary>
	/// Resets all eleven representers; the bold flag is not a color and is left unchanged.
	/// </summary>
	public void ResetColorToDefault()
	{
		_mMenu_BackgroundColor.Reset();
		_mMenu_BarColor.Reset();
		_mMenu_BorderColor.Reset();
		_mMenu_BarBorderColor.Reset();
		_mMenu_ImageAreaColor.Reset();
		_mMenu_HighlightItemColor.Reset();
		_mMenu_BarHighlightItemColor.Reset();
		_mMenu_HighlightItemBorderColor.Reset();
		_mMenu_BarHighlightItemBorderColor.Reset();
		_mMenu_TextColor.Reset();
		_mMenu_BarTextColor.Reset();
	}
	#endregion

	/// <summary>
	/// Disabled takes precedence: a disabled item under the mouse still gets the disabled color,
	/// and selected or pressed gives the active color only when the item is enabled.
	/// </summary>
	protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
	{
		if (e.ToolStrip is MenuStrip)
		{
			e.TextColor = !e.Item.Enabled
				? GetMenuBarTextDisabledColor()
				: e.Item.Selected || e.Item.Pressed
				? GetMenuBarTextActiveColor()
				: GetMenuBarTextEnabledColor();
		}
		else
		{
			e.TextColor = !e.Item.Enabled
				? GetMenuTextDisabledColor()
				: e.Item.Selected || e.Item.Pressed
				? GetMenuTextActiveColor()
				: GetMenuTextEnabledColor();
		}

		if (e.ToolStrip is MenuStrip && GetMenuTextBold())
		{
			// The bold bit is OR'ed onto the existing style, so italic or underline on the item
			// font is kept.
			e.TextFont = new Font(e.TextFont, e.TextFont.Style | FontStyle.Bold);
		}

		// The base call draws the text with the color and font set above.
		base.OnRenderItemText(e);
	}

	/// <summary>
	/// Fills and outlines only selected or pressed items; any other item gets no fill here, and the
	/// base call runs in every case.
	/// </summary>
	protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
	{
		// The rectangle comes from the helper with argument 2, and its X is then forced to 1.
		var newBounds = e.Item.Bounds.ShrinkedRectZeroOrigin(2);
		newBounds.X = 1;

		if (e.Item.Selected || e.Item.Pressed)
		{
			if (e.ToolStrip is MenuStrip)
			{
				using (Brush b = new SolidBrush(GetMenuItemHighlightColor()))
				{
					e.Graphics.FillRectangle(b, newBounds);
				}

				// The outline is drawn after the fill so it stays visible on top of it.
				using (Pen p = new Pen(GetMenuItemHighlightBorderColor(), 1))
				{
					e.Graphics.DrawRectangle(p, newBounds);
				}
			}
			else if ((e.ToolStrip is ContextMenuStrip) || (e.ToolStrip is ToolStripDropDownMenu))
			{
				using (Brush b = new SolidBrush(GetDropDownItemHighlightColor()))
				{
					e.Graphics.FillRectangle(b, newBounds);
				}

				using (Pen p = new Pen(GetDropDownItemHighlightBorderColor(), 1))
				{
					e.Graphics.DrawRectangle(p, newBounds);
				}
			}
		}

		base.OnRenderMenuItemBackground(e);
	}

	/// <summary>
	/// The base background is never drawn, so strips that are neither a MenuStrip nor a
	/// ToolStripDropDownMenu get no background from this renderer.
	/// </summary>
	protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
	{
		if (e.ToolStrip is MenuStrip)
		{
			using (Brush b = new SolidBrush(GetMenuBarBackColor()))
			{
				e.Graphics.FillRectangle(b, e.AffectedBounds);
			}
		}
		else if (e.ToolStrip is ToolStripDropDownMenu)
		{
			using (Brush b = new SolidBrush(GetDropDownBackColor()))
			{
				e.Graphics.FillRectangle(b, e.AffectedBounds);
			}
		}
	}

	protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
	{
		if (e.ToolStrip is ToolStripDropDownMenu)
		{
			// The margin is inset from the affected bounds; bounds (0, 0, 25, 100) give a fill
			// rectangle of (2, 2, 22, 96).
			int r =
				e.AffectedBounds.X + 2, r2 = e.AffectedBounds.Y + 2,	// position
				r3 = e.AffectedBounds.Width - 3, r4 = e.AffectedBounds.Height - 4;	// size
			var newBounds = new Rectangle(r, r2, r3, r4);

			using (Brush b = new SolidBrush(GetImageMarginColor()))
			{
				e.Graphics.FillRectangle(b, newBounds);
			}
		}

		// The base call runs for every strip type, including those that got no fill.
		base.OnRenderImageMargin(e);
	}

	/// <summary>
	/// The border rectangle is shrunk by 1 before drawing, and the base border is never drawn.
	/// </summary>
	protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
	{
		var b = e.AffectedBounds.ShrinkedRectKeepOrigin(1);

		if (e.ToolStrip is MenuStrip)
		{
			using (Pen p = new Pen(GetMenuBarBorderColor(), 1))
			{
				e.Graphics.DrawRectangle(p, b);
			}
		}
		else if ((e.ToolStrip is ContextMenuStrip) || (e.ToolStrip is ToolStripDropDownMenu))
		{
			using (Pen p = new Pen(GetDropDownBorderColor(), 1))
			{
				e.Graphics.DrawRectangle(p, b);
			}
		}
	}
}
