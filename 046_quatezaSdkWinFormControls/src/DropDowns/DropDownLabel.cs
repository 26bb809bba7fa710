/*
 * A panel that shows text on the left and a triangle selector on the right, opening DropDownItems
 * as a context menu below the control. Mouse events whose X lies past the inner label's right edge
 * count as selector clicks. Mouse down builds the menu, or hides and drops one that is already
 * assigned. Mouse up shows it. Choosing an item raises DropDownItemClicked with its text. With
 * ShowPopupOnTextClick, label presses are forwarded as selector presses.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using quateza.Sdk.WinFormControls.Colors;
using quateza.Sdk.WinFormControls.Tools;

namespace quateza.Sdk.WinFormControls.DropDowns
{
  public class DropDownLabel : Panel, IColorToDefault
  {
    /// <summary>
    /// Arrow fill color, started from ColorFactory's DDL_ARROW value; ResetColorToDefault calls its
    /// Reset.
    /// </summary>
    private readonly ColorRepresenter arrowColor;
    private readonly Label textLabel;
    /// <summary>
    /// Width in pixels of the selector strip to the right of the label.
    /// </summary>
    private int selectorSpacing = 14;
    private bool showPopupOnTextClick;

    public event EventHandler<DrowDownlabelItemClickEventArgs> DropDownItemClicked;

    public DropDownLabel()
      : base()
    {
      arrowColor = new ColorRepresenter(ColorFactory.Get(DefaultColors.DDL_ARROW));

      Size = new System.Drawing.Size(221, 22);
      Margin = new System.Windows.Forms.Padding(0);
      base.Padding = new System.Windows.Forms.Padding(0);

      textLabel = new System.Windows.Forms.Label();
      textLabel.AutoSize = false;
      textLabel.AutoEllipsis = true;
      textLabel.Dock = System.Windows.Forms.DockStyle.None;
      textLabel.Location = new System.Drawing.Point(0, 0);
      // With the default 221x22 size and spacing 14, the label is 207 wide; anchoring on all sides
      // keeps the strip at 14 when the panel resizes.
      textLabel.Size = new System.Drawing.Size(Size.Width - selectorSpacing, Size.Height);
      textLabel.Anchor = AnchorStyles.Top |
          AnchorStyles.Bottom |
          AnchorStyles.Left |
          AnchorStyles.Right;
      textLabel.Name = ResourceStrings.GetString(-2146573819);
      textLabel.TabIndex = 0;
      textLabel.Text = string.Empty;
      textLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      textLabel.Margin = new Padding(0);
      textLabel.Padding = new Padding(0);
      Controls.Add(textLabel);
      Name = ResourceStrings.GetString(-2146573813);

      DropDownItems = new System.Collections.Generic.List<string>();

      textLabel.MouseDown += new MouseEventHandler(OnLabelMouseDown);
      // Mouse up on the label is forwarded the same way as mouse down, so the menu built on press
      // is shown on release.
      textLabel.MouseUp += (object sender, MouseEventArgs e) =>
      {
        if (ShowPopupOnTextClick)
        {
          OnMouseUp(new MouseEventArgs(e.Button, e.Clicks, this.Width + 1, e.Y, e.Delta));
        }
      };

      ShowPopupOnTextClick = false;
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    public bool ShowPopupOnTextClick
    {
      get { return showPopupOnTextClick; }
      set { showPopupOnTextClick = value; }
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    [Browsable(false)]
    public new System.Windows.Forms.Padding Padding
    {
      get { return base.Padding; }
      // Assignments are ignored, so padding stays at zero.
      set { }
    }

    public int SelectorSpacing
    {
      get { return selectorSpacing; }
      set
      {
        selectorSpacing = value;
        var msize = Size;
        // Sizes the label from the panel's current size so the strip matches the new spacing, then
        // repaints the arrow.
        textLabel.Size = new System.Drawing.Size(msize.Width - selectorSpacing, msize.Height);
        Refresh();
      }
    }

    public System.Drawing.Color ArrowColor
    {
      get { return arrowColor.Color; }
      set
      {
        arrowColor.Color = value;
        Refresh();
      }
    }

    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    public override String Text
    {
      get { return textLabel.Text; }
      set
      {
        textLabel.Text = value;
        OnTextChanged(new EventArgs());
        PerformLayout();
      }
    }

    [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design",
    typeof(System.Drawing.Design.UITypeEditor))]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    public System.Collections.Generic.List<string> DropDownItems { get; set; }

    public void ResetColorToDefault()
    {
      arrowColor.Reset();
    }

    protected void OnDropDownItemClicked(DrowDownlabelItemClickEventArgs args)
    {
      EventHandler<DrowDownlabelItemClickEventArgs> tmp = DropDownItemClicked;

      if (tmp != null)
      {
        tmp(this, args);
      }
    }

    private ContextMenuStrip CreateContextMenu(System.Collections.Generic.ICollection<string> items)
    {
      // No menu for a null or empty list, so the selector then does nothing.
      if (items == null || items.Count == 0)
        return null;


      ContextMenuStrip contextMenu = new ContextMenuStrip();
      contextMenu.ForeColor = this.ForeColor;
      contextMenu.BackColor = this.BackColor;
      contextMenu.Font = this.Font;
      contextMenu.ShowImageMargin = false;
      contextMenu.AutoSize = false;
      contextMenu.Width = this.Width;
      // Auto-sizing is off, so the height starts at zero and grows by each item's height, plus 4
      // after the loop.
      contextMenu.Height = 0;

      foreach (string str in items)
      {
        ToolStripMenuItem item = new ToolStripMenuItem(str);
        item.AutoSize = false;
        item.Width = this.Width;
        // Each row is 1.5 times the measured height of a fixed resource string in the control's
        // font, rounded up, so all rows are equally tall whatever their text.
        item.Height = (int)Math.Ceiling(System.Windows.Forms.TextRenderer.MeasureText(ResourceStrings.GetString(-2146573785), this.Font).Height * 1.5);
        item.Click += new EventHandler(OnMenuItemClick);
        contextMenu.Items.Add(item);
        contextMenu.Height += item.Height;
      }
      contextMenu.Height += 4;
      contextMenu.AutoClose = true;
      contextMenu.Closing += new ToolStripDropDownClosingEventHandler(OnContextMenuClosing);
      return contextMenu;
    }

    private void OnMenuItemClick(object sender, System.EventArgs e)
    {
      OnDropDownItemClicked(new DrowDownlabelItemClickEventArgs((sender as ToolStripItem).Text));
    }

    private void OnLabelMouseDown(object sender, MouseEventArgs e)
    {
      if (ShowPopupOnTextClick)
      {
        // X becomes Width + 1, which always exceeds the label's width, so the press is handled as
        // a selector press.
        OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, this.Width + 1, e.Y, e.Delta));
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      // A first selector press creates the menu; a press while one is assigned hides and clears
      // it, toggling the popup.
      if (e.X > textLabel.Width)
      {
        if (this.ContextMenuStrip != null)
        {
          this.ContextMenuStrip.Hide();
          this.ContextMenuStrip = null;
        }
        else
          this.ContextMenuStrip = CreateContextMenu(DropDownItems);
      }

      base.OnMouseDown(e);
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);
      if (e.X > textLabel.Width)
      {
        if (this.ContextMenuStrip != null)
        {
          this.ContextMenuStrip.Show(this, new System.Drawing.Point(0, this.Height));
        }
      }
    }

    private void OnContextMenuClosing(object sender, ToolStripDropDownClosingEventArgs e)
    {
      System.Drawing.Point localMousePosition = PointToClient(Cursor.Position);
      // Left bound of the area that counts as the selector: the whole width when text clicks open
      // the popup, otherwise only the part past the label.
      int m = ShowPopupOnTextClick ? 0 : textLabel.Width;
      // A close caused by clicking back inside that area keeps the menu, so the following
      // OnMouseDown finds it and toggles it closed instead of reopening; any other close clears it
      // so the next press builds a fresh menu.
      if (!(e.CloseReason == ToolStripDropDownCloseReason.AppClicked &&
          localMousePosition.Y >= 0 && localMousePosition.Y < this.Height &&
          localMousePosition.X > m && localMousePosition.X < this.Width))
        this.ContextMenuStrip = null;
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaint(e);

      int selectorWidth = this.Width - textLabel.Width;

      // The triangle's side is two thirds of the strip width. With a 14-wide strip after a
      // 207-wide label at height 22: diff 9, x 209, y 6, giving points (209,6), (218,6) and
      // (213,15).
      int diff = (int)Math.Floor(selectorWidth / 3d * 2);
      int x = textLabel.Width + (int)Math.Floor((selectorWidth - diff) / 2d);
      int y = (int)Math.Floor((this.Height - diff) / 2d);
      System.Drawing.Point Point1 = new System.Drawing.Point(x, y);
      System.Drawing.Point Point2 = new System.Drawing.Point(x + diff, y);
      System.Drawing.Point Point3 = new System.Drawing.Point(x + (diff / 2), y + diff);

      GraphicsPath path = new GraphicsPath();
      path.StartFigure();
      path.CloseFigure();
      // Two lines form a downward triangle; FillPath closes the open figure when filling.
      path.AddLine(Point1, Point2);
      path.AddLine(Point2, Point3);

      using (System.Drawing.Brush fillBrush = new System.Drawing.SolidBrush(ArrowColor))
      {
        e.Graphics.FillPath(fillBrush, path);
      }
    }

    public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
    {
      System.Drawing.Size tmpSize = textLabel.GetPreferredSize(proposedSize);
      // The width fits the full measured text plus the selector strip; the height follows the
      // label's preferred height.
      return new System.Drawing.Size(System.Windows.Forms.TextRenderer.MeasureText(textLabel.Text, textLabel.Font).Width + selectorSpacing, tmpSize.Height);
    }

    public class DrowDownlabelItemClickEventArgs : EventArgs
    {
      private string item;

      public DrowDownlabelItemClickEventArgs(string item)
      {
        SetItem(item);
      }

      public string Item
      {
        get { return item; }
      }

      private void SetItem(string aitem)
      {
        this.item = aitem;
      }
    }
  }
}
