/// <summary>
/// Control that lets the user pick a color and a level
/// </summary>
internal sealed class ColorPickerControl : System.Windows.Forms.UserControl, IExecutable {
	/// <summary>
	/// Holds the BackColor of the chosen swatch. It is changed only by SetSelectedColor, which also
	/// raises selectedColorChanged.
	/// </summary>
	private System.Drawing.Color selectedColor;
	/// <summary>
	/// Holds the level of the chosen indicator: 1, 3 or 5 for the three indicators built in
	/// InitializeComponent.
	/// </summary>
	private int level;
	/// <summary>
	/// Holds the enum value of the chosen swatch, kept next to selectedColor. Setting it raises no
	/// event.
	/// </summary>
	private ColorSwatch.SwatchColor selectedShade;
	private ColumnLayout pnlLayout;
	private ColorSwatch swatchRed;
	private ColorSwatch swatchGray;
	private ColorSwatch swatchYellow;
	private ColorSwatch swatchGreen;
	private ColorSwatch swatchBlue;
	private ColorSwatch swatchBlack;
	private LevelIndicator levelMedium;
	private LevelIndicator levelLow;
	private LevelIndicator levelHigh;
	private HoverImageLabel lblColor;
	private HoverImageLabel lblLevel;
	private HoverImageLabel lblSeparator;
	private System.ComponentModel.IContainer components = null;

	/// <summary>
	/// Raised by SetSelectedColor and SetLevel with EventArgs.Empty. Outside code subscribes only
	/// through the Add and Remove methods below.
	/// </summary>
	private event System.EventHandler selectedColorChanged;
	private event System.EventHandler selectedLevelChanged;

	public ColorPickerControl() {
		this.InitializeComponent();

		// Red and the medium level are the starting choice. These calls run before any handler can
		// be added, so the events fire with no listeners. The shade, the highlight and the active
		// flag are set here by hand because no click handler is involved.
		this.SetSelectedColor(this.swatchRed.BackColor);
		this.SetSelectedShade(this.swatchRed.GetShade());
		this.swatchRed.SetHighlighted(true);
		this.SetLevel(this.levelMedium.GetLevel());
		this.levelMedium.SetActive(true);

		// Replaces the designer text of both labels with translated text at run time.
		this.lblLevel.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378096773));
		this.lblColor.Text = Translator.Translate(StringResolver.GetString(-378140970), StringResolver.GetString(-378096889));
	}

	public void AddSelectedColorChanged(System.EventHandler handler) {
		this.selectedColorChanged += handler;
	}

	public void RemoveSelectedColorChanged(System.EventHandler handler) {
		this.selectedColorChanged -= handler;
	}

	public void AddSelectedLevelChanged(System.EventHandler handler) {
		this.selectedLevelChanged += handler;
	}

	public void RemoveSelectedLevelChanged(System.EventHandler handler) {
		this.selectedLevelChanged -= handler;
	}

	public System.Drawing.Color GetSelectedColor() {
		return this.selectedColor;
	}

	private void SetSelectedColor(System.Drawing.Color color) {
		this.selectedColor = color;
		// The null-conditional invoke does nothing when no handler is attached.
		this.selectedColorChanged?.Invoke(this, System.EventArgs.Empty);
	}

	public ColorSwatch.SwatchColor GetSelectedShade() {
		return this.selectedShade;
	}

	/// <summary>
	/// Raises no event, so callers that change both values set the shade first, as swatch_Click
	/// does.
	/// </summary>
	private void SetSelectedShade(ColorSwatch.SwatchColor shade) {
		this.selectedShade = shade;
	}

	public int GetLevel() {
		return this.level;
	}

	private void SetLevel(int value) {
		this.level = value;
		this.selectedLevelChanged?.Invoke(this, System.EventArgs.Empty);
	}

	/// <summary>
	/// Shared Click handler of all six swatches; senders that are not a ColorSwatch are ignored.
	/// </summary>
	private void swatch_Click(object sender, System.EventArgs e) {
		ColorSwatch currentSwatch = sender as ColorSwatch;

		if (currentSwatch == null) {
			return;
		}

		// The shade is set before the color because SetSelectedColor fires selectedColorChanged,
		// and a handler that calls GetSelectedShade then sees the new shade.
		this.SetSelectedShade(currentSwatch.GetShade());
		this.SetSelectedColor(currentSwatch.BackColor);

		// Only swatches inside pnlLayout are visited. The clicked one ends up highlighted and
		// every other one is cleared.
		foreach (System.Windows.Forms.Control c in this.pnlLayout.Controls) {
			ColorSwatch s = c as ColorSwatch;

			if (s == null) {
				continue;
			}

			s.SetHighlighted(c == sender);
		}

		// show the selected color on the level indicators
		this.levelLow.SetActiveColor(this.GetSelectedColor());
		this.levelMedium.SetActiveColor(this.GetSelectedColor());
		this.levelHigh.SetActiveColor(this.GetSelectedColor());
	}

	/// <summary>
	/// Shared Click handler of the three level indicators. It makes the clicked indicator the only
	/// active one and leaves the selected color unchanged.
	/// </summary>
	private void levelIndicator_Click(object sender, System.EventArgs e) {
		LevelIndicator currentIndicator = sender as LevelIndicator;

		if (currentIndicator == null) {
			return;
		}

		this.SetLevel(currentIndicator.GetLevel());

		foreach (System.Windows.Forms.Control c in this.pnlLayout.Controls) {
			LevelIndicator l = c as LevelIndicator;

			if (l == null) {
				continue;
			}

			l.SetActive(c == sender);
		}
	}

	public void Execute() {
		this.pnlLayout.Execute();
	}

	protected override void Dispose(bool disposing) {
		// components stays null unless something assigns it, so it is disposed only then. Child
		// controls are released through base.Dispose.
		if (disposing && (this.components != null)) {
			this.components.Dispose();
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Builds a 5-column, 8-row grid: a 100 px label column, a 10 px gap, then three equal columns.
	/// Swatches sit in rows 1 and 2 and level indicators in row 6, with a 2 px separator in row 4.
	/// Every swatch and indicator is wired to the shared click handlers here.
	/// </summary>
	private void InitializeComponent() {
		this.pnlLayout = new ColumnLayout();
		this.levelLow = new LevelIndicator();
		this.swatchGray = new ColorSwatch();
		this.swatchRed = new ColorSwatch();
		this.swatchGreen = new ColorSwatch();
		this.swatchYellow = new ColorSwatch();
		this.swatchBlack = new ColorSwatch();
		this.swatchBlue = new ColorSwatch();
		this.lblColor = new HoverImageLabel();
		this.lblLevel = new HoverImageLabel();
		this.levelHigh = new LevelIndicator();
		this.levelMedium = new LevelIndicator();
		this.lblSeparator = new HoverImageLabel();
		this.pnlLayout.SuspendLayout();
		this.SuspendLayout();
		//
		// pnlLayout
		//
		this.pnlLayout.AutoSize = true;
		this.pnlLayout.BackColor = SkinDocument.LightGray;
		this.pnlLayout.SetBackColorName(StringResolver.GetString(-378126365));
		this.pnlLayout.ColumnCount = 5;
		this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
		this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
		this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 34F));
		this.pnlLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33F));
		this.pnlLayout.Controls.Add(this.levelLow, 2, 6);
		this.pnlLayout.Controls.Add(this.swatchGray, 4, 2);
		this.pnlLayout.Controls.Add(this.swatchRed, 2, 1);
		this.pnlLayout.Controls.Add(this.swatchGreen, 2, 2);
		this.pnlLayout.Controls.Add(this.swatchYellow, 3, 1);
		this.pnlLayout.Controls.Add(this.swatchBlack, 3, 2);
		this.pnlLayout.Controls.Add(this.swatchBlue, 4, 1);
		this.pnlLayout.Controls.Add(this.lblColor, 0, 1);
		this.pnlLayout.Controls.Add(this.lblLevel, 0, 6);
		this.pnlLayout.Controls.Add(this.levelHigh, 4, 6);
		this.pnlLayout.Controls.Add(this.levelMedium, 3, 6);
		this.pnlLayout.Controls.Add(this.lblSeparator, 0, 4);
		this.pnlLayout.Dock = System.Windows.Forms.DockStyle.Fill;
		this.pnlLayout.ForeColor = SkinDocument.Ink;
		this.pnlLayout.SetForeColorName(StringResolver.GetString(-378126767));
		this.pnlLayout.Location = new System.Drawing.Point(0, 0);
		this.pnlLayout.Name = StringResolver.GetString(-378096877);
		this.pnlLayout.RowCount = 8;
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.pnlLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 10F));
		this.pnlLayout.Size = new System.Drawing.Size(356, 142);
		this.pnlLayout.TabIndex = 0;
		//
		// levelLow
		//
		this.levelLow.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.levelLow.SetActiveColor(System.Drawing.Color.Red);
		this.levelLow.SetActive(false);
		this.levelLow.Location = new System.Drawing.Point(136, 98);
		this.levelLow.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
		this.levelLow.Name = StringResolver.GetString(-378096861);
		this.levelLow.Size = new System.Drawing.Size(29, 30);
		this.levelLow.TabIndex = 12;
		this.levelLow.SetLevel(1);
		this.levelLow.Click += new System.EventHandler(this.levelIndicator_Click);
		//
		// swatchGray
		//
		this.swatchGray.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchGray.BackColor = System.Drawing.Color.Gray;
		this.swatchGray.SetShade(ColorSwatch.SwatchColor.Gray);
		this.swatchGray.SetHighlighted(false);
		this.swatchGray.Location = new System.Drawing.Point(300, 49);
		this.swatchGray.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
		this.swatchGray.Name = StringResolver.GetString(-378096843);
		this.swatchGray.Size = new System.Drawing.Size(30, 30);
		this.swatchGray.TabIndex = 1;
		this.swatchGray.Click += new System.EventHandler(this.swatch_Click);
		//
		// swatchRed
		//
		this.swatchRed.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchRed.BackColor = System.Drawing.Color.Red;
		this.swatchRed.SetShade(ColorSwatch.SwatchColor.Red);
		this.swatchRed.SetHighlighted(false);
		this.swatchRed.Location = new System.Drawing.Point(136, 13);
		this.swatchRed.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
		this.swatchRed.Name = StringResolver.GetString(-378096689);
		this.swatchRed.Size = new System.Drawing.Size(29, 30);
		this.swatchRed.TabIndex = 0;
		this.swatchRed.Click += new System.EventHandler(this.swatch_Click);
		//
		// swatchGreen
		//
		this.swatchGreen.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchGreen.BackColor = System.Drawing.Color.LimeGreen;
		this.swatchGreen.SetShade(ColorSwatch.SwatchColor.Green);
		this.swatchGreen.SetHighlighted(false);
		this.swatchGreen.Location = new System.Drawing.Point(135, 49);
		this.swatchGreen.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
		this.swatchGreen.Name = StringResolver.GetString(-378096703);
		this.swatchGreen.Size = new System.Drawing.Size(30, 30);
		this.swatchGreen.TabIndex = 3;
		this.swatchGreen.Click += new System.EventHandler(this.swatch_Click);
		//
		// swatchYellow
		//
		this.swatchYellow.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchYellow.BackColor = System.Drawing.Color.Yellow;
		this.swatchYellow.SetShade(ColorSwatch.SwatchColor.Yellow);
		this.swatchYellow.SetHighlighted(false);
		this.swatchYellow.Location = new System.Drawing.Point(217, 13);
		this.swatchYellow.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
		this.swatchYellow.Name = StringResolver.GetString(-378096677);
		this.swatchYellow.Size = new System.Drawing.Size(30, 30);
		this.swatchYellow.TabIndex = 2;
		this.swatchYellow.Click += new System.EventHandler(this.swatch_Click);
		//
		// swatchBlack
		//
		this.swatchBlack.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchBlack.BackColor = System.Drawing.Color.Black;
		this.swatchBlack.SetShade(ColorSwatch.SwatchColor.Black);
		this.swatchBlack.SetHighlighted(false);
		this.swatchBlack.Location = new System.Drawing.Point(217, 49);
		this.swatchBlack.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
		this.swatchBlack.Name = StringResolver.GetString(-378096659);
		this.swatchBlack.Size = new System.Drawing.Size(30, 30);
		this.swatchBlack.TabIndex = 9;
		this.swatchBlack.Click += new System.EventHandler(this.swatch_Click);
		//
		// swatchBlue
		//
		this.swatchBlue.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.swatchBlue.BackColor = System.Drawing.Color.Blue;
		this.swatchBlue.SetShade(ColorSwatch.SwatchColor.Blue);
		this.swatchBlue.SetHighlighted(false);
		this.swatchBlue.Location = new System.Drawing.Point(300, 13);
		this.swatchBlue.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
		this.swatchBlue.Name = StringResolver.GetString(-378096665);
		this.swatchBlue.Size = new System.Drawing.Size(30, 30);
		this.swatchBlue.TabIndex = 5;
		this.swatchBlue.Click += new System.EventHandler(this.swatch_Click);
		//
		// lblColor
		//
		this.lblColor.BackColor = SkinDocument.LightGray;
		this.lblColor.SetBackColorName(StringResolver.GetString(-378126365));
		this.lblColor.Dock = System.Windows.Forms.DockStyle.Fill;
		this.lblColor.ForeColor = SkinDocument.Ink;
		this.lblColor.SetForeColorName(StringResolver.GetString(-378126434));
		this.lblColor.Location = new System.Drawing.Point(3, 10);
		this.lblColor.Name = StringResolver.GetString(-378108999);
		this.pnlLayout.SetRowSpan(this.lblColor, 2);
		this.lblColor.Size = new System.Drawing.Size(94, 72);
		this.lblColor.TabIndex = 13;
		this.lblColor.Text = StringResolver.GetString(-378096647);
		this.lblColor.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.lblColor.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		//
		// lblLevel
		//
		this.lblLevel.BackColor = SkinDocument.LightGray;
		this.lblLevel.SetBackColorName(StringResolver.GetString(-378126365));
		this.lblLevel.Dock = System.Windows.Forms.DockStyle.Fill;
		this.lblLevel.ForeColor = SkinDocument.Ink;
		this.lblLevel.SetForeColorName(StringResolver.GetString(-378126434));
		this.lblLevel.Location = new System.Drawing.Point(3, 95);
		this.lblLevel.Name = StringResolver.GetString(-378096753);
		this.lblLevel.Size = new System.Drawing.Size(94, 36);
		this.lblLevel.TabIndex = 14;
		this.lblLevel.Text = StringResolver.GetString(-378096738);
		this.lblLevel.Font = new System.Drawing.Font(StringResolver.GetString(-378131058), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.lblLevel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		//
		// levelHigh
		//
		this.levelHigh.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.levelHigh.SetActiveColor(System.Drawing.Color.Red);
		this.levelHigh.SetActive(false);
		this.levelHigh.Location = new System.Drawing.Point(300, 98);
		this.levelHigh.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
		this.levelHigh.Name = StringResolver.GetString(-378096724);
		this.levelHigh.Size = new System.Drawing.Size(30, 30);
		this.levelHigh.TabIndex = 11;
		this.levelHigh.SetLevel(5);
		this.levelHigh.Click += new System.EventHandler(this.levelIndicator_Click);
		//
		// levelMedium
		//
		this.levelMedium.Anchor = System.Windows.Forms.AnchorStyles.None;
		this.levelMedium.SetActiveColor(System.Drawing.Color.Red);
		this.levelMedium.SetActive(false);
		this.levelMedium.Location = new System.Drawing.Point(218, 98);
		this.levelMedium.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
		this.levelMedium.Name = StringResolver.GetString(-378096730);
		this.levelMedium.Size = new System.Drawing.Size(30, 30);
		this.levelMedium.TabIndex = 10;
		this.levelMedium.SetLevel(3);
		this.levelMedium.Click += new System.EventHandler(this.levelIndicator_Click);
		//
		// lblSeparator
		//
		this.lblSeparator.BackColor = SkinDocument.LightGray;
		this.lblSeparator.SetBackColorName(StringResolver.GetString(-378080410));
		this.pnlLayout.SetColumnSpan(this.lblSeparator, 5);
		this.lblSeparator.Dock = System.Windows.Forms.DockStyle.Fill;
		this.lblSeparator.ForeColor = SkinDocument.Ink;
		this.lblSeparator.SetForeColorName(StringResolver.GetString(-378126767));
		this.lblSeparator.Location = new System.Drawing.Point(0, 88);
		this.lblSeparator.Margin = new System.Windows.Forms.Padding(0);
		this.lblSeparator.Name = StringResolver.GetString(-378096712);
		this.lblSeparator.Size = new System.Drawing.Size(356, 2);
		this.lblSeparator.TabIndex = 15;
		//
		// ColorPickerControl
		//
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.pnlLayout);
		this.Margin = new System.Windows.Forms.Padding(0);
		this.Name = StringResolver.GetString(-378097084);
		this.Size = new System.Drawing.Size(356, 142);
		this.pnlLayout.ResumeLayout(false);
		this.ResumeLayout(false);
		this.PerformLayout();
	}

	/// <summary>
	/// A clickable field filled with one of the selectable colors
	/// </summary>
	internal sealed class ColorSwatch : System.Windows.Forms.Panel {
		/// <summary>
		/// The colors a swatch can show
		/// </summary>
		public enum SwatchColor {
			/// <summary>
			/// SetShade maps each member to one fixed BackColor, with Green drawn as LimeGreen.
			/// </summary>
			Black,
			Blue,
			Green,
			Gray,
			Red,
			Yellow
		}

		/// <summary>
		/// Read once from the skin in the constructor, with fixed fallbacks, so a later skin change
		/// does not reach an existing swatch.
		/// </summary>
		private readonly System.Drawing.Color backgroundColor;
		private readonly System.Drawing.Color borderColor;
		/// <summary>
		/// Chooses the border pen width in OnPaint: 3 px when set, otherwise 1 px.
		/// </summary>
		private bool highlighted;
		private SwatchColor shade = SwatchColor.Red;

		/// <summary>
		/// SetShade(Red) gives a new swatch a red BackColor until InitializeComponent sets its own
		/// shade.
		/// </summary>
		public ColorSwatch() {
			this.SetShade(SwatchColor.Red);
			this.backgroundColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126365), SkinDocument.LightGray);
			this.borderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378097501), SkinDocument.SlateGray);
			this.highlighted = false;
		}

		public SwatchColor GetShade() {
			return this.shade;
		}

		/// <summary>
		/// Stores the value first. A value outside the six members keeps that shade but leaves
		/// BackColor unchanged.
		/// </summary>
		public void SetShade(SwatchColor value) {
			this.shade = value;

			switch (value) {
				case SwatchColor.Black:
					this.BackColor = System.Drawing.Color.Black;
					break;
				case SwatchColor.Blue:
					this.BackColor = System.Drawing.Color.Blue;
					break;
				case SwatchColor.Green:
					this.BackColor = System.Drawing.Color.LimeGreen;
					break;
				case SwatchColor.Gray:
					this.BackColor = System.Drawing.Color.Gray;
					break;
				case SwatchColor.Red:
					this.BackColor = System.Drawing.Color.Red;
					break;
				case SwatchColor.Yellow:
					this.BackColor = System.Drawing.Color.Yellow;
					break;
			}
		}

		public bool IsHighlighted() {
			return this.highlighted;
		}

		/// <summary>
		/// Refresh repaints at once, so the border width changes immediately.
		/// </summary>
		public void SetHighlighted(bool value) {
			this.highlighted = value;
			this.Refresh();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			// Clears to the skin background, fills the clip area with BackColor, then draws the
			// frame on top.
			e.Graphics.Clear(this.backgroundColor);
			e.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

			using (System.Drawing.SolidBrush fill = new System.Drawing.SolidBrush(this.BackColor)) {
				e.Graphics.FillRectangle(fill, e.ClipRectangle);
			}

			using (System.Drawing.Pen border = new System.Drawing.Pen(this.borderColor, this.highlighted ? 3f : 1f)) {
				// Shrinking by the pen width keeps the right and bottom edges inside the control. For
				// a 30x30 swatch the frame of a swatch that is not highlighted is 29x29.
				System.Drawing.Rectangle frame = new System.Drawing.Rectangle(this.ClientRectangle.X, this.ClientRectangle.Y, this.ClientRectangle.Width - (int)border.Width, this.ClientRectangle.Height - (int)border.Width);
				e.Graphics.DrawRectangle(border, frame);
			}
		}
	}

	/// <summary>
	/// A clickable bar whose height shows a level
	/// </summary>
	internal sealed class LevelIndicator : System.Windows.Forms.Panel {
		/// <summary>
		/// These colors are read once from the skin in the constructor, each with a fixed fallback.
		/// </summary>
		private readonly System.Drawing.Color borderColor;
		private readonly System.Drawing.Color inactiveColor;
		private readonly System.Drawing.Color backgroundColor;
		/// <summary>
		/// Drives the bar height in OnPaint at 5 px per unit. It is 0 until SetLevel is called.
		/// </summary>
		private int level;
		private bool active;
		/// <summary>
		/// Red by default, matching the swatch selected at start; swatch_Click replaces it.
		/// </summary>
		private System.Drawing.Color activeColor = System.Drawing.Color.Red;

		public LevelIndicator() {
			this.inactiveColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378096812), SkinDocument.Silver);
			this.backgroundColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378126365), SkinDocument.LightGray);
			this.borderColor = SkinDocument.GetColorOrDefault(StringResolver.GetString(-378097501), SkinDocument.SlateGray);
			this.active = false;
		}

		public System.Drawing.Color GetActiveColor() {
			return this.activeColor;
		}

		public void SetActiveColor(System.Drawing.Color color) {
			this.activeColor = color;
			this.Refresh();
		}

		public int GetLevel() {
			return this.level;
		}

		/// <summary>
		/// Does not repaint, so the new height shows on the next paint.
		/// </summary>
		public void SetLevel(int value) {
			this.level = value;
		}

		public bool IsActive() {
			return this.active;
		}

		public void SetActive(bool value) {
			this.active = value;
			this.Refresh();
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e) {
			// Example: level 3 gives a 15 px bar, which in a 30 px tall indicator runs from y 15
			// to the bottom. Level 1 gives 5 px and level 5 gives 25 px.
			int barHeight = this.GetLevel() * 5;

			using (System.Drawing.Brush background = new System.Drawing.SolidBrush(this.backgroundColor)) {
				e.Graphics.FillRectangle(background, e.ClipRectangle);
			}

			// Only the active indicator uses the selected color; the others use the inactive skin
			// color.
			using (System.Drawing.Brush bar = new System.Drawing.SolidBrush(this.IsActive() ? this.activeColor : this.inactiveColor)) {
				e.Graphics.FillRectangle(bar, new System.Drawing.Rectangle(0, this.Height - barHeight, this.Width, barHeight));
			}

			using (System.Drawing.Pen border = new System.Drawing.Pen(this.borderColor, 1f)) {
				// The frame follows the bar rather than the whole control. It is 1 px smaller in
				// width and height so its right and bottom edges stay inside.
				System.Drawing.Rectangle frame = new System.Drawing.Rectangle(this.ClientRectangle.X, this.Height - barHeight, this.ClientRectangle.Width - (int)border.Width, barHeight - (int)border.Width);
				e.Graphics.DrawRectangle(border, frame);
			}
		}
	}
}
