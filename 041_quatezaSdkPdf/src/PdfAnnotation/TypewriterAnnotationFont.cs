namespace quateza.Sdk.Pdf.PdfAnnotation
{
  using System.Drawing;

  /// <summary>
  /// Contains all font settings needed for a typewriter annotation.
  /// </summary>
  public class TypewriterAnnotationFont
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="TypewriterAnnotationFont"/> class.
    /// </summary>
    /// <param name="textColor">Color of the text.</param>
    /// <param name="fontName">The name of the font (with some variants).</param>
    /// <param name="fontSize">Size of the font.</param>
    /// <param name="fontStyleBold">if set to <c>true</c> a bold version of the font will be used.</param>
    /// <param name="fontStyleItalic">if set to <c>true</c> a italic version of the font will be used.</param>
    public TypewriterAnnotationFont(Color textColor, string fontName, double fontSize, bool fontStyleBold, bool fontStyleItalic)
    {
      // Values are stored as given, without checks. The TextColor alpha becomes the annotation
      // opacity and its RGB becomes hex in DS and DA. FontSize is written with a '.' separator but
      // is truncated to an integer when drawn. A null font name reaches the font lookup unchanged.
      this.TextColor = textColor;
      this.FontName = fontName;
      this.FontSize = fontSize;
      this.FontStyleBold = fontStyleBold;
      this.FontStyleItalic = fontStyleItalic;
    }

    /// <summary>
    /// Gets or sets the color of the text.
    /// </summary>
    /// <value>
    /// The color of the text.
    /// </value>
    public Color TextColor { get; set; }

    /// <summary>
    /// Gets or sets the name of the font.
    /// </summary>
    /// <value>
    /// The name of the font.
    /// </value>
    public string FontName { get; set; }

    /// <summary>
    /// Gets or sets the size of the font.
    /// </summary>
    /// <value>
    /// The size of the font.
    /// </value>
    public double FontSize { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [font style bold].
    /// </summary>
    /// <value>
    /// <c>true</c> if [font style bold]; otherwise, <c>false</c>.
    /// </value>
    public bool FontStyleBold { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether [font style italic].
    /// </summary>
    /// <value>
    /// <c>true</c> if [font style italic]; otherwise, <c>false</c>.
    /// </value>
    public bool FontStyleItalic { get; set; }
  }
}
