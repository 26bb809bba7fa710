using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using log4net;
using quateza.client.Classes.Utils;

/// <summary>
/// Provides the skin colors and images of the client UI.
/// </summary>
public sealed class SkinDocument : XmlDocument
{
  private static readonly ILog s_log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

  private static SkinDocument s_inst;

  /// <summary>
  /// The main background color.
  /// </summary>
  public static readonly Color Teal = Color.FromArgb(0, 166, 157);
  /// <summary>
  /// The secondary background color.
  /// </summary>
  public static readonly Color TealLight = Color.FromArgb(51, 184, 177);
  /// <summary>
  /// A lighter variant of the main color in order to use it as a subtle or disabled color.
  /// </summary>
  public static readonly Color TealLighter = Color.FromArgb(128, 211, 206);
  /// <summary>
  /// A ghost color, reserved for hovered or selected blank areas.
  /// </summary>
  public static readonly Color TealPale = Color.FromArgb(204, 237, 235);

  /// <summary>
  /// A color-variation 1 for colorizing the sections / lists / navigation. A little bit darker than the main color.
  /// </summary>
  public static readonly Color TealDark = Color.FromArgb(0, 133, 126);
  /// <summary>
  /// A color-variation 2 for colorizing the sections / lists / navigation. A little bit darker than the main color.
  /// </summary>
  public static readonly Color TealDarker = Color.FromArgb(0, 100, 94);
  /// <summary>
  /// A color-variation 3 for colorizing the sections / lists / navigation. A little bit darker than the main color.
  /// </summary>
  public static readonly Color TealDarkest = Color.FromArgb(0, 66, 63);

  /// <summary>
  /// The main text color.
  /// </summary>
  public static readonly Color SlateDark = Color.FromArgb(53, 54, 74);
  /// <summary>
  /// A darker text color.
  /// </summary>
  public static readonly Color Ink = Color.FromArgb(17, 24, 32);
  /// <summary>
  /// The secondary text color.
  /// </summary>
  public static readonly Color SlateDefault = SlateDark;
  /// <summary>
  /// A lighter variant of the main text color in order to use it as a subtle or disabled color.
  /// </summary>
  public static readonly Color SlateMid = Color.FromArgb(85, 86, 103);
  /// <summary>
  /// A mid gray color.
  /// </summary>
  public static readonly Color SlateGray = Color.FromArgb(148, 148, 159);
  /// <summary>
  /// A ghost color, calculated from the main text color, used for background highlights.
  /// </summary>
  public static readonly Color Silver = Color.FromArgb(205, 205, 210);
  /// <summary>
  /// A lighter ghost color, calculated from the main text color, used for background highlights.
  /// </summary>
  public static readonly Color LightGray = Color.FromArgb(235, 235, 237);
  /// <summary>
  /// The lightest ghost color, calculated from the main text color.
  /// </summary>
  public static readonly Color OffWhite = Color.FromArgb(247, 247, 248);
  /// <summary>
  /// Just a per se white color, for easy customization without change the code.
  /// </summary>
  public static readonly Color White = Color.White;

  /// <summary>
  /// Stands for alert, warning or error actions.
  /// </summary>
  public static readonly Color Red = Color.FromArgb(181, 6, 0);
  /// <summary>
  /// Similar, as the ghost color, great color for highlightning only.
  /// </summary>
  public static readonly Color RedPale = Color.FromArgb(240, 205, 204);
  /// <summary>
  /// A darker version for rollover use.
  /// </summary>
  public static readonly Color RedDark = Color.FromArgb(145, 5, 0);

  /// <summary>
  /// Default skin color dictionary initialization.
  /// </summary>
  private static readonly Dictionary<string, Color> s_colorDict = new Dictionary<string, Color>
  {
    { ClientConstants.SkinColorBackgroundMain, Teal },
    { ClientConstants.SkinColorBackgroundSecondary, TealLight },
    { ClientConstants.SkinColorBackgroundSubtle, TealLighter },
    { ClientConstants.SkinColorBackgroundLight, TealPale },
    { ClientConstants.SkinColorTextMainDark, Ink },
    { ClientConstants.SkinColorTextWhite, White },
    { ClientConstants.SkinColorTextMidgray, SlateGray },
    { ClientConstants.SkinColorTextGhost, Silver },
    { ClientConstants.SkinColorTextGhosthigh, LightGray },
    { ClientConstants.SkinColorTextGhostlow, OffWhite },
    { ClientConstants.SkinColorAlertMain, Red },
    { ClientConstants.SkinColorAlertHighlight, Red },
    { ClientConstants.SkinColorAlertHover, RedPale },
    { ClientConstants.VsNetFrameTabUnselectedText, Color.Transparent },
    { ClientConstants.SkinColorTextGray, Silver },
    { ClientConstants.GlassPaneOpacity, Color.Transparent },
    { ClientConstants.SkinColorSecondaryText, Silver },
    { ClientConstants.SkinColorMassCompUserSelected, Color.Transparent },
    { ClientConstants.SkinColorAlert2, Silver }
  };

  /// <summary>
  /// Loads the default skin.
  /// </summary>
  static SkinDocument()
  {
    // The static constructor loads a built-in default skin, so lookups work before Reload is ever
    // called.
    s_inst = new SkinDocument();
    // With a null XmlResolver, no external DTDs or entities are fetched while the skin XML is
    // parsed.
    s_inst.XmlResolver = null;
    s_inst.LoadXml(ControlState.GetSecondaryText());
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public SkinDocument()
  {
  }

  /// <summary>
  /// Lets the skin be loaded from a file.
  /// </summary>
  /// <exception cref="ApplicationException">thrown when the skin cannot be found / loaded</exception>
  public static void Reload()
  {
    try
    {
      // The skin is built in a local variable and only replaces s_inst after Load succeeds, so a
      // failed reload keeps the previous skin.
      SkinDocument skin = new SkinDocument();
      skin.XmlResolver = null;
      skin.Load(ClientConstants.FileGlobalSkin);
      s_inst = skin;
    }
    catch (Exception ex)
    {
      // Any load failure, such as a missing file or malformed XML, is wrapped in an
      // ApplicationException that names the skin file.
      throw new ApplicationException("Error: Skin file " + ClientConstants.FileGlobalSkin + " could not be found or loaded.", ex);
    }
  }
  
  /// <summary>
  /// A simple method to abstract the image lookup method.
  /// The fallback is returned if the lookup fails, after all we don't want an exception then.
  /// </summary>
  /// <param name="xmlPath"></param>
  /// <param name="fallback"></param>
  /// <returns></returns>
  public static Image GetImageOrDefault(string xmlPath, Image fallback)
  {
    // Every failure is logged and answered with the fallback, so callers never see an exception
    // from here. A null or empty path returns the fallback without touching the skin.
    try { if (String.IsNullOrEmpty(xmlPath)) return fallback; s_log.Debug("Image " + xmlPath + " shall be loaded for UI"); return s_inst.LoadBitmap(xmlPath); }
    catch (Exception ex) { s_log.Error("Failed loading image " + xmlPath, ex); return fallback; }
  }

  public static Color GetColorOrDefault(string valueName, Color fallback)
  {
    // Works like GetImageOrDefault: on any failure, including a bad reference chain inside the
    // skin, the error is logged and the fallback is returned.
    try{ if (String.IsNullOrEmpty(valueName)) return fallback; s_log.Debug("Color " + valueName + " shall be loaded for UI"); return s_inst.LoadColor(valueName); }
    catch (Exception ex) { s_log.Error("Failed loading color " + valueName, ex); return fallback; }
  }

  private static Color GetDefaultColorFromDictionary(string valueName)
  {
    try
    {
      Color value;
      // The key is the skin value with its "xsk" prefix removed. An unknown key ends in an
      // ApplicationException that names the color.
      if (s_colorDict.TryGetValue(valueName, out value)) return value;

      throw new ApplicationException("Internal Error: No value specified in default color dictionary.");
    }
    catch (Exception ex){ throw new ApplicationException("Could not find default fallback value for color " + valueName, ex);}
  }

  #region private methods
  private XmlElement GetSkinValueNode(string xmlPath)
  {
    var node = SelectSingleNode(xmlPath);
    // Each lookup must match exactly one element. A missing node and a non-element match, such as
    // an attribute, are reported as separate errors.
    if (node == null) throw new ApplicationException("Invalid skin file format. Path definition '" + xmlPath + "' could not be found.");
    var element = node as XmlElement;
    if (element == null) throw new ApplicationException("Invalid skin file format. Tag for " + xmlPath + " could not be found.");
    return element;
  }
  #endregion
  
  #region public methods
  /// <summary>
  /// Loads an image from the skin directory
  /// </summary>
  /// <param name="fileName"></param>
  /// <returns></returns>
  /// <exception cref="ApplicationException">thrown when the referenced file does not exist or cannot be read</exception>
  public Bitmap LoadBitmap(string fileName)
  {
    try
    {
      // The whole file is read into memory first, so the skin file itself is closed before the
      // Bitmap is created. The file name is resolved against ClientConstants.DirSkin. The bitmap
      // reads from its memory stream for its whole life, so the stream stays open.
      return new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(ClientConstants.DirSkin,fileName))));
    }
    catch (Exception ex) { throw new ApplicationException("Error reading image " + fileName + " for UI.", ex); }
  }
  /// <summary>
  /// Returns a color.
  /// </summary>
  /// <param name="valueName"></param>
  /// <returns></returns>
  public Color LoadColor(string valueName)
  {
    try
    {
      // The value name is placed inside the XPath predicate as given, e.g. "main" gives
      // /skin/color[@name='main'].
      string sValue = GetSkinValueNode("/skin/color[@name='" + valueName + "']").InnerText;
      s_log.Debug("Color '" + valueName + "' = " + sValue + ".");
      // A "$" prefix makes this color a reference to another skin color: "$main" resolves as
      // LoadColor("main"), and chains are followed recursively.
      if (sValue.StartsWith("$"))
      {
        return LoadColor(sValue.Substring("$".Length));
      }
      else if (sValue.StartsWith("xsk"))
      {
        // An "xsk" prefix takes the built-in default from s_colorDict, e.g. "xskfoo" looks up the
        // key "foo".
        return GetDefaultColorFromDictionary(sValue.Substring("xsk".Length));
      }
      else
        return ColorTranslator.FromHtml(sValue);
    }
    catch (Exception ex) { throw new ApplicationException("Color '" + valueName + "' for UI could not be loaded.", ex); }
  }
  #endregion

  #region helper methods
  /// <summary>
  /// Get a GraphicsPath for a given rectangle.
  /// </summary>
  /// <param name="rectangle"></param>
  /// <returns></returns>
  public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(Rectangle rectangle)
  {
    // All four corners are rounded, with a 4 px radius.
    return CreateRoundedPath(rectangle, 4f, true, true, true, true);
  }

  /// <summary>
  /// Get a GraphicsPath for a given rectangle with given corner attributes.
  /// </summary>
  /// <param name="rectangle"></param>
  /// <param name="cornerRadius"></param>
  /// <param name="topRightRound"></param>
  /// <param name="topLeftRound"></param>
  /// <param name="bottomRightRound"></param>
  /// <param name="bottomLeftRound"></param>
  /// <returns></returns>
  public static System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(Rectangle rectangle, 
    float cornerRadius, bool topRightRound, bool topLeftRound, bool bottomRightRound, bool bottomLeftRound)
  {
    System.Drawing.Drawing2D.GraphicsPath graphPath = new System.Drawing.Drawing2D.GraphicsPath();
    // The arc box is the corner diameter: a radius of 4 gives an 8 x 8 box for each corner arc.
    float arcSize = cornerRadius * 2;
    if (topLeftRound)
    {
      //arc from 180 degree to 270 degree    
      RectangleF arcRect = new RectangleF(Convert.ToSingle(rectangle.Left), Convert.ToSingle(rectangle.Top), arcSize, arcSize);
      // Corners are added clockwise, starting top-left, so that CloseFigure joins the last segment
      // back to the first.
      graphPath.AddArc(arcRect, 180, 90);
    }
    else
    {
      // A square corner is drawn as two line segments in place of the arc, keeping the clockwise
      // path order.
      graphPath.AddLine(rectangle.Left, rectangle.Top + arcSize, rectangle.Left, rectangle.Top);
      graphPath.AddLine(rectangle.Left, rectangle.Top, rectangle.Left + arcSize, rectangle.Top);
    }

    if (topRightRound)
    {
      // The extra -1 on the right and bottom edges keeps the arc inside the last pixel column and
      // row of the rectangle.
      RectangleF arcRect = new RectangleF(Convert.ToSingle(rectangle.Right) - 1 - arcSize, Convert.ToSingle(rectangle.Top), arcSize, arcSize);
      graphPath.AddArc(arcRect, 270, 90);
    }
    else
    {
      graphPath.AddLine(rectangle.Right - arcSize, rectangle.Top, rectangle.Right, rectangle.Top);
      graphPath.AddLine(rectangle.Right, rectangle.Top, rectangle.Right, rectangle.Top + arcSize);
    }

    if (bottomRightRound)
    {
      RectangleF arcRect = new RectangleF(Convert.ToSingle(rectangle.Right) - 1 - arcSize, Convert.ToSingle(rectangle.Bottom) - 1 - arcSize, arcSize, arcSize);
      graphPath.AddArc(arcRect, 0, 90);
    }
    else
    {
      graphPath.AddLine(rectangle.Right, rectangle.Bottom - arcSize, rectangle.Right, rectangle.Bottom);
      graphPath.AddLine(rectangle.Right, rectangle.Bottom, rectangle.Right - arcSize, rectangle.Bottom);
    }

    if (bottomLeftRound)
    {
      RectangleF arcRect = new RectangleF(Convert.ToSingle(rectangle.Left), Convert.ToSingle(rectangle.Bottom) - 1 - arcSize, arcSize, arcSize);
      graphPath.AddArc(arcRect, 90, 90);
    }
    else
    {
      graphPath.AddLine(rectangle.Left + arcSize, rectangle.Bottom, rectangle.Left, rectangle.Bottom);
      graphPath.AddLine(rectangle.Left, rectangle.Bottom, rectangle.Left, rectangle.Bottom - arcSize);
    }

    graphPath.CloseFigure();

    return graphPath;
  }
  #endregion
}
