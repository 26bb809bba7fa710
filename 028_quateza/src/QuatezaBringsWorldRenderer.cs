/*
 * Paints menu strips, drop-down menus and context menus with colors held by the renderer rather
 * than system colors. Each color lives in a ColorRepresenter seeded from a ColorFactory default,
 * and the public properties read and write those colors directly. Drawing then depends on strip
 * type and item state. Selected or pressed items in drop-downs get a filled, bordered highlight,
 * text color follows disabled, highlighted or enabled state, and the image margin gets its own
 * fill. Borders and backgrounds are painted only for the strip types each override checks.
 * ResetColorToDefault calls Reset on every representer.
 */
using System.Windows.Forms;
using System.Drawing;
using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

/// <summary>
/// Scheme for rendering colors avoiding system dependencies.
/// </summary>
sealed class QuatezaBringsWorldRenderer : ToolStripRenderer, IColorToDefault
{
	#region private fields

	readonly ColorRepresenter _background;
	readonly ColorRepresenter _borderColor;
	readonly ColorRepresenter _imageBackground;
	readonly ColorRepresenter _background2;
	readonly ColorRepresenter _border2;
	/// <summary>
	/// One object holds the active, enabled and disabled text colors that OnRenderItemText chooses
	/// between.
	/// </summary>
	readonly EnabledDisabledActiveColorRepresenter _text;

	#endregion

	#region public accessors

	public Color ContextMenuStripBackColor
	{
		get { return _background.Color; }
		set { _background.Color = value; }
	}

	public Color ContextMenuStripBorderColor
	{
		get { return _borderColor.Color; }
		set { _borderColor.Color = value; }
	}

	public Color ContextMenuStripImageBarColor
	{
		get { return _imageBackground.Color; }
		set { _imageBackground.Color = value; }
	}

	public Color ContextMenuStripButtonHighlightBackColor
	{
		get { return _background2.Color; }
		set { _background2.Color = value; }
	}

	public Color ContextMenuStripButtonHighlightBorderColor
	{
		get { return _border2.Color; }
		set { _border2.Color = value; }
	}

	public Color ContextMenuStripTextColorHighlight
	{
		get { return _text.Active; }
		set { _text.Active = value; }
	}

	public Color ContextMenuStripTextColorEnabled
	{
		get { return _text.Enabled; }
		set { _text.Enabled = value; }
	}

	public Color ContextMenuStripTextColorDisabled
	{
		get { return _text.Disabled; }
		set { _text.Disabled = value; }
	}

	#endregion

	/// <summary>
	/// Creates an instance of QuatezaBringsWorldRenderer
	/// </summary>
	public QuatezaBringsWorldRenderer()
	{
		_background2 = new ColorRepresenter(ColorFactory.Get(DefaultColors.CTX_HIGHLIGHTITEMCOLOR));
		_border2 = new ColorRepresenter(ColorFactory.Get(DefaultColors.CTX_HIGHLIGHTITEMBORDER));
		_background = new ColorRepresenter(ColorFactory.Get(DefaultColors.CTX_BACKCOLOR));
		_borderColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.CTX_BORDERCOLOR));
		_imageBackground = new ColorRepresenter(ColorFactory.Get(DefaultColors.CTX_IMAGEBARCOLOR));
		_text = new EnabledDisabledActiveColorRepresenter(
			ColorFactory.Get(DefaultColors.CTX_TEXT_ENABLED), 
			ColorFactory.Get(DefaultColors.CTX_TEXT_ACTIVE),
			ColorFactory.Get(DefaultColors.CTX_TEXT_DISABLED));
	}


	protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
	{
		// The rectangle is built at origin zero, shrunk by 2, and then moved to X = 1.
		var rc = WinFormTools.ShrinkedRectZeroOrigin(e.Item.Bounds, 2);
		rc.X = 1;

		// ContextMenuStrip derives from ToolStripDropDownMenu, so the inner check passes for every
		// drop-down menu. Top-level MenuStrip items get no custom highlight.
		if (e.Item.Selected || e.Item.Pressed)
		{
			if (((e.ToolStrip is ContextMenuStrip) || (e.ToolStrip is ToolStripDropDownMenu)))
			{
				using (Brush b = new SolidBrush(_background2.Color))
				{
					//fill the inner area
					e.Graphics.FillRectangle(b, rc);
				}
				//draw border
				using (Pen p = new Pen(_border2.Color, 1f))
				{
					// The border is drawn after the fill so it stays visible on top of it.
					e.Graphics.DrawRectangle(p, rc);
				}
			}
		}
		// The base renderer runs afterwards for every item, highlighted or not.
		base.OnRenderMenuItemBackground(e);
	}

	/// <summary>Sets the text color of the specified item before it is drawn.</summary>
	/// <param name="e">the item text render arguments</param>
	protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
	{
		// Set text colors.
		if (!e.Item.Enabled)
		{
			// Enabled is tested first, so a disabled item that is selected still gets the disabled
			// color.
			e.TextColor = ContextMenuStripTextColorDisabled;
		}
		else if (e.Item.Selected || e.Item.Pressed)
		{
			e.TextColor = ContextMenuStripTextColorHighlight;
		}
		else
		{
			e.TextColor = ContextMenuStripTextColorEnabled;
		}
		base.OnRenderItemText(e);
	}

	protected override void OnRenderImageMargin(ToolStripRenderEventArgs e)
	{
		var t = e.ToolStrip;
		if (t is ToolStripDropDownMenu)
		{
			// Insets the margin 2 pixels at the left and top and trims the width by 3 and the
			// height by 4. For example, bounds (0,0,25,100) give (2,2,22,96).
			var r = new Rectangle(e.AffectedBounds.X + 2, e.AffectedBounds.Y + 2, e.AffectedBounds.Width - 3,
			                      e.AffectedBounds.Height - 4);
			using (Brush b = new SolidBrush(_imageBackground.Color))
			{
				e.Graphics.FillRectangle(b, r);
			}
		}
		base.OnRenderImageMargin(e);
	}

	protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
	{

		// The rectangle is computed even when the MenuStrip check below returns early.
		var rc = WinFormTools.ShrinkedRectKeepOrigin(e.AffectedBounds, 1);

		//don't draw the border for main menu strip
		if ((e.ToolStrip is MenuStrip))
			return;

		// No base call follows, so strip types other than these get no border drawn at all.
		if (((e.ToolStrip is ContextMenuStrip) || (e.ToolStrip is ToolStripDropDownMenu)))
		{
			using (Pen p = new Pen(_borderColor.Color, 1f))
			{
				e.Graphics.DrawRectangle(p, rc);
			}
		}
	}

	/// <summary>
	/// Base is not called, so strip types other than MenuStrip and drop-down menus get no
	/// background painted here.
	/// </summary>
	protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e)
	{
		//paint a clean default background only, for the main menu and context menu
		if ((e.ToolStrip is MenuStrip) || (e.ToolStrip is ToolStripDropDownMenu))
		{
			using (Brush b = new SolidBrush(ContextMenuStripBackColor))
			{
				e.Graphics.FillRectangle(b, e.AffectedBounds);
			}
		}
	}

	#region IColorToDefault Members

	/// <summary>
	/// Calls Reset on all six representers, including the combined text colors.
	/// </summary>
	public void ResetColorToDefault()
	{
		_background.Reset();
		_borderColor.Reset();
		_imageBackground.Reset();
		_background2.Reset();
		_border2.Reset();
		_text.Reset();
	}

	#endregion
}
