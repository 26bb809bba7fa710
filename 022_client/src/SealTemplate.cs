/*
 * Loads a seal graphic template from an XML node into lookup tables and renders it into a bitmap
 * for a signature. The constructor and SetXml both run _TemplateInit. It rebuilds the named color
 * and font tables and then the settings, frame, border, text, DPI and layout values, and it wraps
 * each section's failure in a TemplateException. RenderSeal trims the requested data with those
 * settings and builds a CompositeImage at the template DPI. It then adds one text component per
 * matching layout item in ascending Position order.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.Component.Types;
using quateza.Sdk.Utilities.Types;
using quateza.Sdk.Utilities.Xml;
using System.Windows.Forms.VisualStyles;
using quateza.Sdk.Localization.MultiLanguage;

internal sealed partial class SealTemplate
{
    /// <summary>
    /// This is the caller's node itself, not a copy; SetXml rewrites its inner XML, so the change
    /// is visible to anyone else holding the node.
    /// </summary>
    private readonly XmlNode mTemplateRoot;

    /// <summary>
    /// Both tables are keyed by each entry's Name attribute, and other template parts refer to
    /// colors and fonts only through these keys.
    /// </summary>
    private Dictionary<string, Font> mSignNoteFontList;
    private Dictionary<string, Color> mSignNoteColorList;

    private Color mSignNoteBackgroundFillColor;
    private Color mSignNoteBorderColor;
    private float mSignNoteBorderThickness;

    private Color mSignNoteTextColor;
    private float mSignNoteTextOutline;

    private int mSignNoteDpi;

    /// <summary>
    /// Layout items are keyed by their Position attribute. SortedList keeps the keys ascending, so
    /// RenderSeal adds lower positions first, and a repeated Position fails on Add.
    /// </summary>
    private SortedList<int, XmlNode> mSignNoteLayout;

    /// <summary>
    /// The constructor leaves IsLoaded false even when initialization succeeds; only SetXml sets it
    /// true. A null node throws before anything is read.
    /// </summary>
    public SealTemplate(XmlNode templateRoot)
    {
        _TemplateLoaded_Set(false);
        if (templateRoot == null)
            throw new ArgumentNullException("templateRoot");

        mTemplateRoot = templateRoot;

        _TemplateInit();
    }

    /// <summary>
    /// Parses a new document from the node's serialized XML, so edits to the result don't reach the
    /// template until they are passed to SetXml.
    /// </summary>
    public XmlDocument GetXmlCopy()
    {
        return quateza.Sdk.Utilities.Xml.SafeXmlDocument.FromString(mTemplateRoot.OuterXml, false);
    }
    /// <summary>
    /// Only the children of the incoming root are copied. The kept root's own attributes, such as
    /// the language attribute read as the seal name, stay as they were. If _TemplateInit throws,
    /// the root already holds the new content and IsLoaded keeps its previous value.
    /// </summary>
    public void SetXml(XmlDocument xml)
    {
        if (xml.DocumentElement.Name != "NoteGraphicsTemplate")
            throw new ApplicationException("Note graphic template has an unknown root node.");

        mTemplateRoot.InnerXml = xml.DocumentElement.InnerXml;

        _TemplateInit();
        _TemplateLoaded_Set(true);
    }

    private bool _TemplateLoaded;
    public bool IsLoaded() { return _TemplateLoaded; }
    private void _TemplateLoaded_Set(bool loaded) { _TemplateLoaded = loaded; }

    private float _OffsetX;
    public float GetOffsetX() { return _OffsetX; }
    private void _OffsetX_Set(float offset) { _OffsetX = offset; }

    private float _OffsetY;
    public float GetOffsetY() { return _OffsetY; }
    private void _OffsetY_Set(float offset) { _OffsetY = offset; }

    private string _TemplateLanguage;
    public string GetLanguage() { return _TemplateLanguage; }
    private void _TemplateLanguage_Set(string language) { _TemplateLanguage = language; }

    private string _SealName;
    public string GetSealName() { return _SealName; }
    private void _SealName_Set(string sealName) { _SealName = sealName; }

    private RequestTrimmer _Settings;
    public RequestTrimmer GetSettings()
    {
        return _Settings;
    }
    private void _Settings_Set(RequestTrimmer settings)
    {
        _Settings = settings;
    }

    private bool _RightToLeft;
    public bool IsRightToLeft() { return _RightToLeft; }
    private void _RightToLeft_Set(bool rightToLeft) { _RightToLeft = rightToLeft; }

    public Color GetForegroundColor()
    {
        return mSignNoteTextColor;
    }

    /// <summary>
    /// Returns true as soon as any table color has alpha below 255, for example a Color entry with
    /// alpha 128. Frame, border and text colors are table entries too, so they count.
    /// </summary>
    public bool HasTransparentColor()
    {
        foreach (KeyValuePair<string, Color> item in mSignNoteColorList)
        {
            if (item.Value.A < 255)
                return true;
        }
        return false;
    }

    #region Init

    /// <summary>
    /// The tables are replaced rather than cleared, so a second run starts empty. Colors must load
    /// before the frame, border and text steps, because those resolve names through
    /// _convertFromStringToColor.
    /// </summary>
    private void _TemplateInit()
    {
        mSignNoteFontList = new Dictionary<string, Font>();
        mSignNoteLayout = new SortedList<int, XmlNode>();
        mSignNoteColorList = new Dictionary<string, Color>();

        // seal name
        try
        {
            // The seal name comes from the root's language attribute, which is separate from the
            // SignNote Language value that _LocalizeText uses.
            _SealName_Set(XmlAttributeHelper.GetAttribute(mTemplateRoot, "language"));
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading language from graphic template.", ex);
        }

        // settings
        try
        {
            // Each RequestTrimmer flag or value is read from one SigningInfo attribute; RenderSeal
            // later passes the requested data through TrimRequest with these settings.
            RequestTrimmer prop = new RequestTrimmer();

            prop.IncludeFifthGroup = XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "BackgroundColor", "0");
            prop.IncludeFourthGroup = XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "BorderColor", "0");
            prop.IncludeThirdGroup = XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "TextColor", "0");
            prop.IncludeFirstGroup = XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "TextOutline", "0");
            prop.IncludeSecondGroup = XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "OverlayTranslation", "0");
            prop.PrimaryValue = XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "OverlayRotation", string.Empty);
            prop.SecondaryValue = XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "SignHere", string.Empty);
            prop.TertiaryValue = XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SigningInfo"), "FilePath", string.Empty);

            _Settings_Set(prop);
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading signing info properties from graphic template.", ex);
        }

        // template color list
        try
        {
            foreach (XmlNode node in mTemplateRoot.SelectNodes("SignNoteColors/Color"))
            {
                Color value = XmlAttributeHelper.GetColor(node);
                string key = XmlAttributeHelper.GetAttribute(node, "Name");
                // Dictionary.Add throws on a repeated Name, and the catch below turns that into a
                // TemplateException.
                mSignNoteColorList.Add(key, value);
            }
            // This TemplateException is itself caught below and wrapped, so callers see "Error
            // reading colors..." with the empty-list message as the inner exception.
            if (mSignNoteColorList.Count <= 0)
                throw new TemplateException("No colors found in SignNoteColors");
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading colors from graphic template.", ex);
        }

        // template font list
        try
        {
            foreach (XmlNode node in mTemplateRoot.SelectNodes("SignNoteFonts/Font"))
            {
                Font value = XmlAttributeHelper.GetFont(node);
                string key = XmlAttributeHelper.GetAttribute(node, "Name");
                mSignNoteFontList.Add(key, value);
            }
            if (mSignNoteFontList.Count <= 0)
                throw new TemplateException("No fonts found in SignNoteFonts");
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading fonts from graphic template.", ex);
        }

        // layout
        try
        {
            // The union selects only the SignXor, PenPressure and CertificateInformation children
            // of SignNoteLayout, so any other element there is ignored.
            foreach (XmlNode node in mTemplateRoot.SelectNodes("SignNoteLayout/SignXor|SignNoteLayout/PenPressure|SignNoteLayout/CertificateInformation"))
            {
                int pos = XmlAttributeHelper.GetIntAttribute(node, "Position");
                mSignNoteLayout.Add(pos, node);
            }
            if (mSignNoteLayout.Count <= 0)
                throw new TemplateException("No items found in the note layout");
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading layout from graphic template.", ex);
        }

        // SignNoteFrame
        try
        {
            // Frame, border and text colors are names looked up in the color table. A name missing
            // from SignNoteColors fails here, with the "Can't find color" message as the inner
            // exception.
            mSignNoteBackgroundFillColor = _convertFromStringToColor(XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SignNoteFrame"), "Color"));
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading BackgroundFillColor from graphic template.", ex);
        }
        try
        {
            // A failure in either the border color or the border width is reported with the
            // BorderWidth message.
            mSignNoteBorderColor = _convertFromStringToColor(XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SignNoteBorder"), "Color"));
            mSignNoteBorderThickness = XmlAttributeHelper.GetFloatAttribute(mTemplateRoot.SelectSingleNode("SignNoteBorder"), "BorderWidth", "0");
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading BorderWidth from graphic template.", ex);
        }

        // SignNoteText
        try
        {
            mSignNoteTextColor = _convertFromStringToColor(XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SignNoteText"), "Color"));
            // The default here is "0", so a missing BorderWidth on SignNoteText means no text
            // outline.
            mSignNoteTextOutline = XmlAttributeHelper.GetFloatAttribute(mTemplateRoot.SelectSingleNode("SignNoteText"), "BorderWidth", "0");
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading SignNoteText from graphic template.", ex);
        }

        // template DPI
        try
        {
            // XScale and YScale are stored as the offsets that GetOffsetX and GetOffsetY return.
            mSignNoteDpi = XmlAttributeHelper.GetIntAttribute(mTemplateRoot.SelectSingleNode("SignNote"), "Dpi", "96");
            _OffsetX_Set(XmlAttributeHelper.GetFloatAttribute(mTemplateRoot.SelectSingleNode("SignNote"), "XScale", "0"));
            _OffsetY_Set(XmlAttributeHelper.GetFloatAttribute(mTemplateRoot.SelectSingleNode("SignNote"), "YScale", "0"));
            _TemplateLanguage_Set(XmlAttributeHelper.GetAttribute(mTemplateRoot.SelectSingleNode("SignNote"), "Language", string.Empty));
            // RenderSeal applies its own rightToLeft argument, not this value.
            _RightToLeft_Set(XmlAttributeHelper.GetBoolAttribute(mTemplateRoot.SelectSingleNode("SignNote"), "RightToLeft", "0"));
        }
        catch (Exception ex)
        {
            throw new TemplateException("Error reading DPI from graphic template.", ex);
        }
    }

    /// <summary>
    /// The key is checked first, so a missing name yields a TemplateException that names it rather
    /// than a KeyNotFoundException.
    /// </summary>
    private Color _convertFromStringToColor(string colorKey)
    {
        if (!mSignNoteColorList.ContainsKey(colorKey))
            throw new TemplateException("Can't find color [" + colorKey + "] in graphic template.");
        return mSignNoteColorList[colorKey];
    }

    private Font _convertFromStringToFont(string fontKey)
    {
        if (!mSignNoteFontList.ContainsKey(fontKey))
            throw new TemplateException("Can't find font [" + fontKey + "] in graphic template.");
        return mSignNoteFontList[fontKey];
    }

    /// <summary>
    /// Translates with the template's Language when one is set and otherwise with the current
    /// language, so a seal can be rendered in a language other than the current one.
    /// </summary>
    private string _LocalizeText(string hash)
    {

        LanguageDescriptor languageInfo = Translator.GetCurrentLanguage();
        if (!String.IsNullOrEmpty(GetLanguage()))
        {
            languageInfo = Translator.FindLanguage(GetLanguage());
        }
        return Translator.TranslateQualified(hash, languageInfo);
    }

    /// <summary>
    /// Plain text passes through unchanged, while text starting with "#i" in any case names one
    /// certificate field. For example, "#i Thumbprint" is trimmed to "Thumbprint" and returns the
    /// thumbprint. "#iSubject.O" on the subject "CN=Example, O=Org" splits at ", " and at "=" and
    /// returns "Org".
    /// </summary>
    private string _LocalizeDynamicItem(string textTag, X509Certificate2 signingCertificate)
    {
        try
        {
            if (!textTag.StartsWith("#i", StringComparison.InvariantCultureIgnoreCase))
                return textTag;

            textTag = textTag.Substring("#i".Length).Trim();
            if (textTag.Equals("SerialNumber", StringComparison.InvariantCultureIgnoreCase))
                return signingCertificate.SerialNumber;
            else if (textTag.Equals("SubjectSimpleName", StringComparison.InvariantCultureIgnoreCase))
                return signingCertificate.GetNameInfo(X509NameType.SimpleName, false);
            else if (textTag.Equals("Thumbprint", StringComparison.InvariantCultureIgnoreCase))
                return signingCertificate.Thumbprint;
            else if (textTag.StartsWith("Subject.", StringComparison.InvariantCultureIgnoreCase))
            {
                textTag = textTag.Substring("Subject.".Length);
                foreach (string s in signingCertificate.Subject.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string name = s.Split(new string[] { "=" }, StringSplitOptions.None)[0].Trim();
                    if (name.Equals(textTag, StringComparison.InvariantCultureIgnoreCase))
                        return s.Split(new string[] { "=" }, StringSplitOptions.None)[1].Trim();
                }

                // A Subject. item with no matching name in the subject yields empty text rather
                // than an error.
                return string.Empty;
            }
            else
                throw new ApplicationException("Unknown dynamic text item ["+textTag+"].");
        }
        catch (Exception ex)
        {
            // Unknown items and certificate errors are wrapped here. Past the prefix check,
            // textTag has had "#i" stripped, so the message shows the bare item name.
            throw new ApplicationException("Cannot localize dynamic item ["+textTag+"].", ex);
        }
    }
#endregion

    /// <summary>
    /// Trims the requested data with the template settings and sizes the image through FromPdfUnits
    /// at the template DPI. Each layout item whose filter matches the trimmed data then adds a
    /// component. Any failure for an item is rethrown as a TemplateException that holds that item's
    /// XML.
    /// </summary>
    public Bitmap RenderSeal(SizeD size, bool rightToLeft, ComponentKind format, string signedAt, X509Certificate2 signingCertificate)
    {
        ComponentKind dataFormat = GetSettings().TrimRequest(format);

        var ci = CompositeImage.FromPdfUnits((float)size.Width, (float)size.Height, mSignNoteDpi);

        ci.BorderRoundingBottomLeft = false;
        ci.BorderRoundingBottomRight = false;
        ci.BorderRoundingTopLeft = false;
        ci.BorderRoundingTopRight = false;
        ci.BorderRoundingRadiusInPoints = 5f;

        // general (whole image) styling
        ci.BackColor = mSignNoteBackgroundFillColor;
        ci.BorderColor = mSignNoteBorderColor;
        ci.BorderThicknessInPoints = mSignNoteBorderThickness;

        // The numeric casts map each WinForms alignment to the SDK member with the same underlying
        // value, so both enums must agree on Center.
        ci.HAlign = (quateza.Sdk.Utilities.Enumerations.HorizontalAlignment)System.Windows.Forms.HorizontalAlignment.Center;
        ci.VAlign = (quateza.Sdk.Utilities.Enumerations.VerticalAlignment)VerticalAlignment.Center;

        ci.RightToLeft = rightToLeft;

        var components = new List<PlacedComponent>();
        foreach (KeyValuePair<int, XmlNode> kvp in mSignNoteLayout)
        {
            XmlNode node = kvp.Value;
            try
            {
                // Every item covers the whole note inset by its Margin on each side. For example,
                // a size of 200×100 with Margin 5 gives a rectangle at (5, 5) of 190×90.
                float debugTextMargin = XmlAttributeHelper.GetFloatAttribute(node, "Margin", "0");
                RectangleF rect = new RectangleF(
                    debugTextMargin, debugTextMargin,
                    (float)size.Width - 2 * debugTextMargin,
                    (float)size.Height - 2 * debugTextMargin);

                if (XmlAttributeHelper.MatchesFilter(node, dataFormat))
                {
                    // The item's first child decides its kind: a ComponentKind name,
                    // SignatureRepresentation or DomainKeyRepresentation.
                    XmlNode content = node.FirstChild;
                    if (content == null)
                        throw new TemplateException("No content found in Layout [" + node.OuterXml + "].");

                    if (ComponentKind.IsValidName(content.Name))
                    {
                        AbstractSealGraphicComponent component = _GenerateTextComponent(content.Name, content, rightToLeft, dataFormat, signedAt, true);
                        // A null component means the data has no value for that parameter, so the
                        // item is skipped.
                        if (component != null)
                            components.Add(PlacedComponent.CreateAbsolute(rect, component));
                    }
                    else if (content.Name == "SignatureRepresentation")
                    {
                        AbstractSealGraphicComponent component = _GenerateSignatureRepresentationComponent(content, rightToLeft, dataFormat, signedAt, signingCertificate);
                        components.Add(PlacedComponent.CreateAbsolute(rect, component));
                    }
                    else if (content.Name == "DomainKeyRepresentation")
                    {
                        AbstractSealGraphicComponent component = _GenerateDomainKeyRepresentationComponent(content, rightToLeft, true, signingCertificate);
                        components.Add(PlacedComponent.CreateAbsolute(rect, component));
                    }
                    else
                        throw new TemplateException("Unknown content node: [" + content.Name + "] in Layout [" + node.OuterXml + "].");
                }
            }
            catch (Exception ex)
            {
                // TemplateExceptions thrown above are wrapped again here, so the inner exception
                // holds the specific cause.
                throw new TemplateException("Error generating component for layout node [" + node.OuterXml + "].", ex);
            }
        }

        ci.Childs = components.ToArray();

        return ci.Generate();
    }

    // A text item shows the value of its parameter; without a value it is left out.
    private AbstractSealGraphicComponent _GenerateTextComponent(string paramName, XmlNode content, bool rightToLeft, ComponentKind dataFormat, string signedAt, bool multiLine)
    {
        if (!dataFormat.HasValue(paramName))
            return null;
        return _CreateText(content, dataFormat.GetValueAsString(paramName), rightToLeft, multiLine);
    }

    // The signature item shows the signatory text given by the caller.
    private AbstractSealGraphicComponent _GenerateSignatureRepresentationComponent(XmlNode content, bool rightToLeft, ComponentKind dataFormat, string signedAt, X509Certificate2 signingCertificate)
    {
        // A null signedAt becomes empty text, so unlike a text item this component is added even
        // without a value.
        return _CreateText(content, signedAt ?? string.Empty, rightToLeft, true);
    }

    // The domain key item shows its text with the certificate items ("#i...") filled in.
    private AbstractSealGraphicComponent _GenerateDomainKeyRepresentationComponent(XmlNode content, bool rightToLeft, bool multiLine, X509Certificate2 signingCertificate)
    {
        // The element's whole InnerText is the tag, so one field is substituted for it, and text
        // without the prefix is shown as written.
        return _CreateText(content, _LocalizeDynamicItem(content.InnerText, signingCertificate), rightToLeft, multiLine);
    }

    private TextComponent _CreateText(XmlNode content, string text, bool rightToLeft, bool multiLine)
    {
        System.Windows.Forms.HorizontalAlignment hAlign;
        VerticalAlignment vAlign;
        XmlAttributeHelper.GetAlignments(content, out hAlign, out vAlign);
        // Color is optional, and an empty attribute falls back to the SignNoteText color. Font
        // must name an entry in the font table, or a TemplateException is thrown.
        string color = XmlAttributeHelper.GetAttribute(content, "Color", string.Empty);
        return new TextComponent()
        {
            Text = text,
            Font = _convertFromStringToFont(XmlAttributeHelper.GetAttribute(content, "Font")),
            Color = color.Length > 0 ? _convertFromStringToColor(color) : mSignNoteTextColor,
            MultiLine = multiLine,
            HAlign = (quateza.Sdk.Utilities.Enumerations.HorizontalAlignment)hAlign,
            VAlign = (quateza.Sdk.Utilities.Enumerations.VerticalAlignment)vAlign,
            RightToLeft = rightToLeft
        };
    }
}
