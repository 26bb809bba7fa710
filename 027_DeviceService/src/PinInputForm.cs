/*
 * Builds a borderless, rounded PIN-entry dialog with a header, a prompt, a masked text box, an
 * optional message line and OK/Cancel buttons, all stacked in one column by a manual layout pass.
 * The constructor builds the controls, fills in translated texts, can centre the dialog over a
 * given rectangle, and then applies an optional definition that may recolour the dialog, restyle
 * the buttons and widen the side bar. Typing turns the OK button and the Enter-to-accept behaviour
 * on or off. Callers read the entered value through GetPin once the dialog has closed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using log4net;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.DataTypes.Types.PinInput;
using ButtonBase = quateza.Sdk.WinFormControls.Buttons.ButtonBase;

public sealed class PinInputForm : BorderedDialog
{
  /// <summary>
  /// Fixed client width in pixels that LayoutControls fits every row into; the dialog height comes
  /// from the rows stacked below one another.
  /// </summary>
  private const int FormWidth = 325;
  /// <summary>
  /// Win32 window class style that makes the system draw a drop shadow under the window;
  /// CreateParams adds it.
  /// </summary>
  private const int CS_DROPSHADOW = 0x20000;

  private static readonly ILog Logger = LogManager.GetLogger(StringResolver.Resolve(-135334722));

  private System.ComponentModel.IContainer components;
  private Label m_labelHeader;
  private Label m_labelPrompt;
  private BorderedTextBox m_pinEntryControl;
  private Label m_labelMessage;
  private FlowLayoutPanel m_flowLayoutPanelConfirmationButtons;
  private ButtonBase.ConfirmButton extButtonOk;
  private ButtonBase.CancelButton extButtonCancel;
  /// <summary>
  /// Default border colours used for the PIN box when the message line is shown; a definition can
  /// replace both before the constructor applies them.
  /// </summary>
  private Color m_errorColor = Palette.Red;
  private Color m_errorColorHighlight = Palette.RedDark;

  public PinInputForm(bool showMessageLabel = false, string textId = null, PinInputFormDefinition_v1 definition = null, Rectangle_v1 relativeRectangle = null)
  {
    // The side-bar width has to be set before InitializeComponents, because LayoutControls reads
    // GetFillWidth to find the left edge of every control.
    SetFillWidth(0);
    SetCornerRadius(10.0f);
    SetBorderWidth(1);
    InitializeComponents();
    // Enter starts out not accepting because the OK button starts disabled;
    // ExtButtonOk_EnabledChanged keeps the two in step from then on.
    SetAcceptOnEnter(false);
    SetAcceptResult(DialogResult.OK);
    SetCancelOnEscape(true);
    SetCancelResult(DialogResult.Cancel);

    Icon = AppSettings.AppIcon;
    // The translated title goes to both the window caption and the header label, which replaces
    // the placeholder texts set in InitializeComponents.
    this.Text = m_labelHeader.Text = AppSettings.TranslateWithLocale(textId, StringResolver.Resolve(-135334722), StringResolver.Resolve(-135334771), Array.Empty<object>());
    m_labelPrompt.Text = AppSettings.TranslateWithLocale(textId, StringResolver.Resolve(-135334722), StringResolver.Resolve(-135334762), Array.Empty<object>());
    extButtonCancel.Text = AppSettings.TranslateWithLocale(textId, StringResolver.Resolve(-135334722), StringResolver.Resolve(-135334816), Array.Empty<object>());
    extButtonOk.Text = AppSettings.TranslateWithLocale(textId, StringResolver.Resolve(-135334722), StringResolver.Resolve(-135334835), Array.Empty<object>());
    m_labelMessage.Text = AppSettings.TranslateWithLocale(textId, StringResolver.Resolve(-135334722), StringResolver.Resolve(-135334826), Array.Empty<object>());

    // Only visibility changes here, so the message row keeps its reserved height in the layout
    // whether it is shown or not.
    m_labelMessage.Visible = showMessageLabel;

    m_pinEntryControl.Text = string.Empty;
    extButtonOk.Enabled = false;

    // calculate the location for the pin input form, if a relative rectangle is given
    if (relativeRectangle != null)
    {
      // Centres the dialog on the rectangle; for example, a rectangle at (100,100) of 800x600 and
      // a 325x225 dialog give 100 + (800-325)/2 = 337.5, which the int cast below turns into 337.
      double target_x = relativeRectangle.LocationFromUpperLeft.X + (relativeRectangle.Size.Width - this.Width) / 2d;
      double target_y = relativeRectangle.LocationFromUpperLeft.Y + (relativeRectangle.Size.Height - this.Height) / 2d;

      Rectangle? workArea = DisplayInfos.GetWorkingArea();
      if (workArea.HasValue)
      {
        // Clamps the dialog into the work area by taking Max against the left edge and then Min
        // against the right edge minus the width; because Min runs last, it wins if the dialog is
        // wider than the work area.
        target_x = Math.Min(Math.Max(workArea.Value.Left, target_x), workArea.Value.Right - this.Width);
        target_y = Math.Min(Math.Max(workArea.Value.Top, target_y), workArea.Value.Bottom - this.Height);
      }

      // Manual start position is needed, or the form would ignore Location when it is shown.
      this.StartPosition = FormStartPosition.Manual;
      this.Location = new Point((int)target_x, (int)target_y);
    }

    // This runs before the error colours are applied below, so ErrorColor and ErrorColorHighlight
    // from the definition take effect there.
    CustomizeLookAndFeel(definition);

    if (showMessageLabel)
    {
      // When the message is shown, these error colours replace any PIN border colours the
      // definition set just before.
      m_pinEntryControl.SetIdleBorderColor(m_errorColor);
      m_pinEntryControl.SetFocusBorderColor(m_errorColorHighlight);
    }
  }


  /// <summary>
  /// Gets the PIN input.
  /// </summary>
  internal string GetPin()
  {
    // After Cancel this returns an empty string, because the cancel handler clears the box before
    // closing.
    return m_pinEntryControl?.Text;
  }

  /// <summary>
  /// Applies each setting the definition gives; a null or unparsable colour and a negative width or
  /// radius leave the current value as it is, and a null definition changes nothing.
  /// </summary>
  private void CustomizeLookAndFeel(PinInputFormDefinition_v1 definition)
  {
    if (definition != null)
    {
      Logger.Info(StringResolver.Resolve(-135334851));

      this.MapButton(extButtonOk, definition.AcceptButton);
      this.MapButton(extButtonCancel, definition.CancelButton);

      Color frameColor;
      if (definition.PinInputBorderColor != null && ImageHelper.TryParseColor(definition.PinInputBorderColor, out frameColor))
      {
        m_pinEntryControl.SetIdleBorderColor(frameColor);
      }
      Color frameHighlightColor;
      if (definition.PinInputBorderColorHighlight != null && ImageHelper.TryParseColor(definition.PinInputBorderColorHighlight, out frameHighlightColor))
      {
        m_pinEntryControl.SetFocusBorderColor(frameHighlightColor);
      }
      Color headerTextColor;
      if (definition.HeaderTextColor != null && ImageHelper.TryParseColor(definition.HeaderTextColor, out headerTextColor))
      {
        m_labelHeader.ForeColor = headerTextColor;
      }
      Color textColor;
      if (definition.TextColor != null && ImageHelper.TryParseColor(definition.TextColor, out textColor))
      {
        m_labelPrompt.ForeColor = textColor;
      }
      Color errorColor;
      if (definition.ErrorColor != null && ImageHelper.TryParseColor(definition.ErrorColor, out errorColor))
      {
        m_errorColor = errorColor;
      }
      Color errorColorHighlight;
      if (definition.ErrorColorHighlight != null && ImageHelper.TryParseColor(definition.ErrorColorHighlight, out errorColorHighlight))
      {
        m_errorColorHighlight = errorColorHighlight;
      }

      Color borderColor;
      if (definition.BorderColor != null && ImageHelper.TryParseColor(definition.BorderColor, out borderColor))
      {
        SetBorderColor(borderColor);
      }
      
      if (definition.BorderWidth >= 0)
      {
        SetBorderWidth(definition.BorderWidth);
      }
      if (definition.BorderRoundingRadius >= 0)
      {
        SetCornerRadius(definition.BorderRoundingRadius);
      }

      Color sideBarColor;
      if (definition.SideBarColor != null && ImageHelper.TryParseColor(definition.SideBarColor, out sideBarColor))
      {
        SetFillColor(sideBarColor);
      }
      // A side-bar width of 0 is accepted and collapses the bar; any new width moves every
      // control, so LayoutControls has to run again to shift the column and recompute its width.
      if (definition.SideBarWidth >= 0)
      {
        SetFillWidth(definition.SideBarWidth);
        LayoutControls();
      }
    }
  }

  /// <summary>
  /// Copies each parseable colour, a non-negative rounding radius and a font from the button
  /// definition onto the button; anything missing or invalid keeps the button's current look.
  /// </summary>
  private void MapButton(ButtonBase button, Button_v1 buttonDefinition)
  {
    if (button != null && buttonDefinition != null)
    {
      Color color;

      // back colours
      if (buttonDefinition.BackColorEnabled != null && ImageHelper.TryParseColor(buttonDefinition.BackColorEnabled, out color))
      {
        button.SetBackColorEnabled(color);
      }

      if (buttonDefinition.BackColorDisabled != null && ImageHelper.TryParseColor(buttonDefinition.BackColorDisabled, out color))
      {
        button.SetBackColorDisabled(color);
      }

      if (buttonDefinition.BackColorHighlight != null && ImageHelper.TryParseColor(buttonDefinition.BackColorHighlight, out color))
      {
        button.SetBackColorHighlight(color);
      }

      if (buttonDefinition.BorderRoundingRadius >= 0.0)
      {
        button.SetRoundingRadius(buttonDefinition.BorderRoundingRadius);
      }

      // border colours
      if (buttonDefinition.BorderColorEnabled != null && ImageHelper.TryParseColor(buttonDefinition.BorderColorEnabled, out color))
      {
        button.SetBorderColorEnabled(color);
      }

      if (buttonDefinition.BorderColorDisabled != null && ImageHelper.TryParseColor(buttonDefinition.BorderColorDisabled, out color))
      {
        button.SetBorderColorDisabled(color);
      }

      if (buttonDefinition.BorderColorHighlight != null && ImageHelper.TryParseColor(buttonDefinition.BorderColorHighlight, out color))
      {
        button.SetBorderColorHighlight(color);
      }

      if (buttonDefinition.BorderColorFocused != null && ImageHelper.TryParseColor(buttonDefinition.BorderColorFocused, out color))
      {
        button.SetBorderColorFocused(color);
      }

      // text colours
      if (buttonDefinition.TextColorEnabled != null && ImageHelper.TryParseColor(buttonDefinition.TextColorEnabled, out color))
      {
        button.SetTextColorEnabled(color);
      }

      if (buttonDefinition.TextColorDisabled != null && ImageHelper.TryParseColor(buttonDefinition.TextColorDisabled, out color))
      {
        button.SetTextColorDisabled(color);
      }

      if (buttonDefinition.TextColorHighlight != null && ImageHelper.TryParseColor(buttonDefinition.TextColorHighlight, out color))
      {
        button.SetTextColorHighlight(color);
      }

      // CreateFont is only called when a font definition exists; if it yields null, the button
      // keeps its font.
      Font font = buttonDefinition.Font?.CreateFont();
      if (font != null)
      {
        button.Font = font;
      }
    }
  }

  protected override void OnActivated(EventArgs e)
  {
    base.OnActivated(e);
    // Moves focus to the PIN box each time the dialog is activated, so the user can type straight
    // away.
    m_pinEntryControl.Focus();
  }

  private void ExtButtonOk_Click(object sender, EventArgs e)
  {
    // Setting DialogResult on a form shown modally closes it, so no Close call is needed here.
    DialogResult = DialogResult.OK;
  }

  private void ExtButtonOk_EnabledChanged(object sender, EventArgs e)
  {
    // Enter only accepts the dialog while OK is enabled, so an empty or blank PIN cannot be
    // submitted from the keyboard.
    SetAcceptOnEnter(extButtonOk.Enabled);
  }

  private void ExtButtonCancel_Click(object sender, EventArgs e)
  {
    // Clears the box so that GetPin returns an empty string after a cancel instead of the text
    // that was typed.
    m_pinEntryControl.Text = string.Empty;
    DialogResult = DialogResult.Cancel;
    Close();
  }

  private void pinInput_TextChanged(object sender, EventArgs e)
  {
    // Text made only of whitespace counts as empty and keeps OK disabled.
    bool is_empty = string.IsNullOrWhiteSpace(m_pinEntryControl.Text);
    extButtonOk.Enabled = !is_empty;
  }

  private void UpdateRegion()
  {
    // Clips the window to a rounded rectangle of the current size and corner radius; it has to be
    // rebuilt whenever the size changes, or the corners would no longer match.
    this.Region = new Region(RoundedRectangles.CreateRoundedPath(new Rectangle(0, 0, this.Width, this.Height), GetCornerRadius(), true));
  }

  protected override void OnResize(EventArgs e)
  {
    base.OnResize(e);
    UpdateRegion();
    // Refresh repaints the whole window so the border and side bar are drawn against the new
    // region.
    this.Refresh();
  }

  protected override void OnLocationChanged(EventArgs e)
  {
    base.OnLocationChanged(e);
    UpdateRegion();
    this.Refresh();
  }

  protected override void OnSizeChanged(EventArgs e)
  {
    base.OnSizeChanged(e);
    UpdateRegion();
    this.Refresh();
  }

  protected override void OnScroll(ScrollEventArgs se)
  {
    base.OnScroll(se);
    UpdateRegion();
    this.Refresh();
  }

  protected override void Dispose(bool disposing)
  {
    if (disposing)
    {
      components?.Dispose();
    }

    // The handlers are detached after the base has disposed the controls; the field references
    // stay valid, so the unsubscribes still reach the same objects.
    base.Dispose(disposing);

    // detach events
    m_pinEntryControl.TextChanged -= pinInput_TextChanged;
    extButtonOk.Click -= ExtButtonOk_Click;
    extButtonOk.EnabledChanged -= ExtButtonOk_EnabledChanged;
    extButtonCancel.Click -= ExtButtonCancel_Click;
  }

  private void InitializeComponents()
  {
    m_labelHeader = new Label();
    m_labelPrompt = new Label();
    m_labelMessage = new Label();
    m_pinEntryControl = new BorderedTextBox();
    extButtonOk = new ButtonBase.ConfirmButton();
    extButtonCancel = new ButtonBase.CancelButton();
    m_flowLayoutPanelConfirmationButtons = new FlowLayoutPanel();
    m_flowLayoutPanelConfirmationButtons.SuspendLayout();
    // Layout is suspended while the controls are configured and resumed at the end, so no layout
    // pass runs on half-built controls.
    this.SuspendLayout();

    // header
    m_labelHeader.AutoSize = false;
    m_labelHeader.Font = new Font(StringResolver.Resolve(-135336218), 14f);
    m_labelHeader.ForeColor = Palette.Slate;
    m_labelHeader.BackColor = Palette.White;
    m_labelHeader.Name = StringResolver.Resolve(-135334409);
    // MaximumSize is still at its default here; LayoutControls sets the real size and maximum size
    // for these labels later.
    m_labelHeader.Size = m_labelHeader.MaximumSize;
    m_labelHeader.TabIndex = 0;
    m_labelHeader.Text = StringResolver.Resolve(-135334457);
    m_labelHeader.TextAlign = ContentAlignment.MiddleCenter;

    // prompt
    m_labelPrompt.AutoSize = false;
    m_labelPrompt.Font = new Font(StringResolver.Resolve(-135336218), 10f);
    m_labelPrompt.ForeColor = Palette.Ink;
    m_labelPrompt.BackColor = Palette.White;
    m_labelPrompt.Name = StringResolver.Resolve(-135334443);
    m_labelPrompt.Size = m_labelPrompt.MaximumSize;
    m_labelPrompt.TabIndex = 0;
    m_labelPrompt.Text = StringResolver.Resolve(-135334494);
    m_labelPrompt.TextAlign = ContentAlignment.MiddleLeft;

    // pin entry
    m_pinEntryControl.Name = StringResolver.Resolve(-135334520);
    m_pinEntryControl.Font = new Font(StringResolver.Resolve(-135336218), 10f);
    m_pinEntryControl.ForeColor = Palette.Ink;
    m_pinEntryControl.TabIndex = 1;
    m_pinEntryControl.TextChanged += pinInput_TextChanged;
    // Masks the entered characters so the PIN does not show on screen.
    m_pinEntryControl.PasswordChar = '•';

    // message
    m_labelMessage.AutoSize = false;
    m_labelMessage.Font = new Font(StringResolver.Resolve(-135336218), 8f);
    m_labelMessage.ForeColor = Palette.Red;
    m_labelMessage.BackColor = Palette.White;
    m_labelMessage.Name = StringResolver.Resolve(-135334503);
    m_labelMessage.Size = m_labelMessage.MaximumSize;
    m_labelMessage.TabIndex = 0;
    m_labelMessage.Text = StringResolver.Resolve(-135334552);
    m_labelMessage.TextAlign = ContentAlignment.MiddleCenter;

    // ok button
    extButtonOk.Anchor = AnchorStyles.None;
    extButtonOk.Name = StringResolver.Resolve(-135334587);
    extButtonOk.Size = new Size(105, 36);
    extButtonOk.Padding = new Padding(0, 2, 0, 2);
    // OK gets a higher tab index than Cancel, so Tab reaches Cancel before OK after the PIN box.
    extButtonOk.TabIndex = 3;
    extButtonOk.Text = StringResolver.Resolve(-135334571);
    extButtonOk.Font = new Font(StringResolver.Resolve(-135336218), 10f);
    extButtonOk.UseVisualStyleBackColor = true;
    extButtonOk.SetRoundingRadius(4d);
    extButtonOk.Click += ExtButtonOk_Click;
    extButtonOk.EnabledChanged += ExtButtonOk_EnabledChanged;

    // cancel button
    extButtonCancel.Anchor = AnchorStyles.None;
    extButtonCancel.Name = StringResolver.Resolve(-135334620);
    extButtonCancel.Size = new Size(extButtonOk.Size.Width, extButtonOk.Size.Height);
    extButtonCancel.Padding = new Padding(0, 2, 0, 2);
    extButtonCancel.TabIndex = 2;
    extButtonCancel.Text = StringResolver.Resolve(-135334604);
    extButtonCancel.Font = new Font(StringResolver.Resolve(-135336218), 10f);
    extButtonCancel.UseVisualStyleBackColor = true;
    extButtonCancel.SetRoundingRadius(4d);
    extButtonCancel.Click += ExtButtonCancel_Click;

    // confirmation buttons
    m_flowLayoutPanelConfirmationButtons.Controls.Add(extButtonOk);
    m_flowLayoutPanelConfirmationButtons.Controls.Add(extButtonCancel);
    m_flowLayoutPanelConfirmationButtons.FlowDirection = FlowDirection.RightToLeft;
    m_flowLayoutPanelConfirmationButtons.Name = StringResolver.Resolve(-135334649);
    m_flowLayoutPanelConfirmationButtons.BackColor = Palette.White;
    m_flowLayoutPanelConfirmationButtons.TabIndex = 0;

    // Positions the controls and sets ClientSize before they are added to the form, using the
    // side-bar width set in the constructor.
    LayoutControls();

    // form
    this.AutoScaleDimensions = new SizeF(6f, 13f);
    this.AutoScaleMode = AutoScaleMode.Font;
    this.BackColor = Palette.White;
    this.ForeColor = Palette.Ink;
    this.Controls.Add(m_flowLayoutPanelConfirmationButtons);
    this.Controls.Add(m_labelMessage);
    this.Controls.Add(m_pinEntryControl);
    this.Controls.Add(m_labelPrompt);
    this.Controls.Add(m_labelHeader);
    FormBorderStyle = FormBorderStyle.None;
    SizeGripStyle = SizeGripStyle.Hide;
    ControlBox = false;
    MaximizeBox = false;
    MinimizeBox = false;
    this.Name = StringResolver.Resolve(-135334722);
    this.Text = StringResolver.Resolve(-135334722);
    m_flowLayoutPanelConfirmationButtons.ResumeLayout(false);
    m_flowLayoutPanelConfirmationButtons.PerformLayout();
    this.ResumeLayout(false);
    this.PerformLayout();
  }

  /// <summary>
  /// Stacks the rows top-down with 10 px gaps inside 20 px padding; with no side bar, left = 20 and
  /// width = 325 - 20 - 20 = 285, and top runs 20, 60, 110, 140, 165, then 205 after the 36 + 4 px
  /// button row, giving a 325x225 client area.
  /// </summary>
  private void LayoutControls()
  {
    int top = 0;
    this.Padding = new Padding(20);
    // The side bar sits to the left of the padding, so a wider bar pushes the column right and
    // narrows it by the same amount; for example, a 50 px bar gives left 70 and width 235.
    int left = GetFillWidth() + this.Padding.Left;
    int width = FormWidth - this.Padding.Right - left;
    top += this.Padding.Top;

    m_labelHeader.Location = new Point(left, top);
    m_labelHeader.Size = m_labelHeader.MaximumSize = new Size(width, 30);
    top += m_labelHeader.MaximumSize.Height + 10;

    m_labelPrompt.Location = new Point(left, top);
    m_labelPrompt.Size = m_labelPrompt.MaximumSize = new Size(width, 40);
    top += m_labelPrompt.MaximumSize.Height + 10;

    m_pinEntryControl.Location = new Point(left, top);
    m_pinEntryControl.Size = new Size(width, 20);
    // Uses the box's actual Height instead of the requested 20, so a control that forces its own
    // height still pushes the rows below it down.
    top += m_pinEntryControl.Height + 10;

    m_labelMessage.Location = new Point(left, top);
    m_labelMessage.Size = m_labelMessage.MaximumSize = new Size(width, 15);
    top += m_labelMessage.MaximumSize.Height + 10;

    m_flowLayoutPanelConfirmationButtons.Location = new Point(left, top);
    // The panel is as tall as a button plus its vertical padding, so the buttons fit without
    // wrapping or clipping.
    m_flowLayoutPanelConfirmationButtons.Size = new Size(width, extButtonOk.Size.Height + extButtonOk.Padding.Vertical);
    top += m_flowLayoutPanelConfirmationButtons.Height + this.Padding.Bottom;

    // Only the height depends on the content; the width always stays FormWidth.
    ClientSize = new Size(FormWidth, top);
  }

  protected override CreateParams CreateParams
  {
    get
    {
      // Takes the base parameters and adds one bit, so the styles set by the base class are kept.
      CreateParams result = base.CreateParams;
      // Add the Window Shadow.
      result.ClassStyle |= CS_DROPSHADOW;
      return result;
    }
  }
}
