namespace quateza.Sdk.Pdf.PdfWatermark
{
  #region [public] {class} PdfWatermarkConfiguration
  #region {example}
  //::PdfWatermarkConfiguration configuration = new PdfWatermarkConfiguration
  //::{
  //::  SizeRelativeToPageSize = 0.7,
  //::  Positioning = PdfWatermarkPosition.BottomLeft,
  //::  PdfSigningWatermark = GetWatermark()
  //::};
  #endregion

  /// <summary>
  ///   Configures the <see cref="PdfWatermark" /> instance during <see cref="Pdf.AddWatermark" />.
  /// </summary>
  /// <remarks>
  ///   <para><em>Pdf Document Watermarks</em> are custom images which can be added to a GIF, TIFF, JPEG,
  ///     BMP or PNG file to specify the size, position and opacity.</para>
  ///   <para>When using the watermark to replace an actual PDF document signature, then some additional
  ///     and restricting rules are necessary, as the watermark image replacement can lead to unexpected
  ///     results, especially for PDF widget signatures.</para>
  ///   <para>If the signing watermark image is inappropriate for the document to replace, then an exception
  ///     will occur.</para>
  ///   <para>The PDF document signatures are replaced strictly row and column-wise, sorted by
  ///     the field name.</para>
  ///   <para>The page size is considered, when replacing PDF signature widgets.</para>
  /// </remarks>
  public class PdfWatermarkConfiguration
  {
    /// <summary>Initializes a new instance of <see cref="PdfWatermarkConfiguration" />.</summary>
    /// <remarks>Initializes <see cref="Positioning" />, <see cref="XInPoints" />, <see cref="YInPoints" />,
    ///   <see cref="Opacity" />, <see cref="SizeRelativeToPageSize" />, <see cref="IsBackground" />,
    ///   <see cref="IsVisibleOnPrint" /> and <see cref="IsVisibleOnScreen" />.</remarks>
    public PdfWatermarkConfiguration()
    {
      // Defaults: centered, opaque, 0.7 size, in front of content, visible on screen and in print.
      Positioning = PdfWatermarkPosition.Center;
      // Point values are stored as given; nothing here checks them against the page size.
      XInPoints = 0.0;
      YInPoints = 0.0;
      // The auto-property setters never clamp, so values outside the documented 0.0 to 1.0 range
      // are stored unchanged.
      Opacity = 1.0f;
      // Shares that unchecked 0.0 to 1.0 range with Opacity.
      SizeRelativeToPageSize = 0.7f;
      // false puts the watermark above page content.
      IsBackground = false;
      // Print and screen visibility are set independently, so both can be false at once.
      IsVisibleOnPrint = true;
      IsVisibleOnScreen = true;
    }


    /// <summary>Gets or sets the position of the watermark relative
    ///          to the top-left corner as a <see cref="PdfWatermarkPosition" /> value.</summary>
    /// <example>
    ///   <code source="PdfWatermarkConfiguration.cs" region="example" lang="CSharp" />
    /// </example>
    /// <remarks>
    ///   <para>Setting this to a value of <see cref="PdfWatermarkPosition.Custom" />, translates a position relative
    ///     to the top-left corner of the PDF as details in the properties <see cref="XInPoints" /> and
    ///     <see cref="YInPoints" />.</para>
    ///   <para>The default value of this property is <see cref="PdfWatermarkPosition.Center" />.</para>
    /// </remarks>
    public PdfWatermarkPosition Positioning { get; set; }


    /// <summary>Gets or sets the x-position in the PDF file of the watermark relative to the top-left corner.</summary>
    /// <remarks>Specify in point units.</remarks>
    public double XInPoints { get; set; }

    /// <summary>Gets or sets the y-position in the PDF file of the watermark relative to the top-left corner.</summary>
    /// <remarks>Specify in point units.</remarks>
    public double YInPoints { get; set; }

    /// <summary>Gets or sets the opacity of the watermark image in range from 0.0 (transparent)
    ///          to 1.0 (opaque).</summary>
    public float Opacity { get; set; }

    /// <summary>Gets or sets the size of the watermark image relative to which dimension of the
    ///          pdf page size is the smaller one, in range 0.0 to 1.0.</summary>
    public float SizeRelativeToPageSize { get; set; }

    /// <summary>Determines whether the watermark image is placed behind the PDF text, images
    ///          and content or above it.</summary>
    /// <remarks>
    ///   <para>When set, all required operations are performed automatically in the background
    ///     to ensure the watermark being drawn correctly below/above any text/signature as configured.</para>
    /// </remarks>
    public bool IsBackground { get; set; }

    /// <summary>Determines whether the watermark image is visible when printing.</summary>
    public bool IsVisibleOnPrint { get; set; }

    /// <summary>Determines whether the watermark image is visible when displaying.</summary>
    public bool IsVisibleOnScreen { get; set; }
  }
  #endregion
}
