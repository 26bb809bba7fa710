using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using quateza.client.Classes.Pdf.TemplateXml;
using quateza.client.Classes.Utils;
using quateza.Sdk.Utilities.Xml;

/// <summary>
/// The client's configuration: global.config (beside the exe) and user.config (in the user's
/// folder) through the same typed wrapper, the layouts (global and user), and tablet.config. A file
/// that is missing reads as an empty document, so every setting falls back to its default.
/// Layouts are NoteGraphicsTemplate elements under the layouts file's root, named by their
/// "name" attribute, with the default field size in their width and height attributes.
/// </summary>
internal static class AppConfiguration
{
    public static AppConfigFile GlobalConfig;
    public static AppConfigFile UserConfig;
    public static XmlDocument GlobalTablet = SafeXmlDocument.NewInstance(false);
    public static ScaleSettings DisplayScale = new ScaleSettings(ScaleSettings.ScaleMode.setWidth, 100, 100, ScaleFallbackMode.None, 0, 0);

    private static XmlDocument globalLayouts = SafeXmlDocument.NewInstance(false);
    private static XmlDocument userLayouts = SafeXmlDocument.NewInstance(false);

    private static XmlDocument LoadOrEmpty(string path)
    {
        XmlDocument xml = SafeXmlDocument.NewInstance(false);
        if (File.Exists(path))
            xml.Load(path);
        return xml;
    }

    private static AppConfigFile LoadConfig(string path)
    {
        AppConfigFile config = new AppConfigFile(LoadOrEmpty(path));
        config.Reload();
        return config;
    }

    public static void LoadGlobalConfig() => GlobalConfig = LoadConfig(ClientConstants.FileGlobalConfig);

    public static void LoadUserConfig() => UserConfig = LoadConfig(ClientConstants.FileUserConfig);

    public static void LoadGlobalLayouts() => globalLayouts = LoadOrEmpty(ClientConstants.FileGlobalLayouts);

    public static void LoadUserLayouts() => userLayouts = LoadOrEmpty(ClientConstants.FileUserLayouts);

    public static void LoadGlobalTablet() => GlobalTablet = LoadOrEmpty(ClientConstants.FileGlobalTablet);

    public static void SaveUserConfig()
    {
        Directory.CreateDirectory(ClientConstants.DirUserhome);
        UserConfig.Xml.Save(ClientConstants.FileUserConfig);
    }

    public static void SaveUserLayouts()
    {
        Directory.CreateDirectory(ClientConstants.DirUserhome);
        userLayouts.Save(ClientConstants.FileUserLayouts);
    }

    /// <summary>
    /// The shipped layouts, as a new document.
    /// </summary>
    public static XmlDocument CreateDefaultLayouts() => LoadOrEmpty(ClientConstants.FileGlobalLayouts);

    /// <summary>
    /// A user configuration with every setting at its default.
    /// </summary>
    public static XmlDocument CreateDefaultUserConfig() => SafeXmlDocument.FromString("<" + new AppConfigFile(SafeXmlDocument.NewInstance(false)).BaseXPath.TrimStart('/') + "/>", false);

    private static IEnumerable<XmlElement> AllLayouts()
    {
        foreach (XmlDocument layouts in new[] { userLayouts, globalLayouts })
            if (layouts.DocumentElement != null)
                foreach (XmlElement layout in layouts.DocumentElement.SelectNodes("NoteGraphicsTemplate"))
                    yield return layout;
    }

    /// <summary>
    /// The layout of the given name, the user's before the shipped one; null when none has it.
    /// </summary>
    public static SealTemplate FindLayout(string name)
    {
        return new LayoutCatalog(userLayouts).GetLayout(name) ?? new LayoutCatalog(globalLayouts).GetLayout(name);
    }

    /// <summary>
    /// The first layout, the user's before the shipped one; null when there is none.
    /// </summary>
    public static SealTemplate LoadLayout()
    {
        foreach (XmlElement layout in AllLayouts())
            return new SealTemplate(layout);
        return null;
    }

    public static object[] GetAllLayoutNames()
    {
        List<object> names = new List<object>();
        foreach (XmlElement layout in AllLayouts())
            if (!names.Contains(layout.GetAttribute("name")))
                names.Add(layout.GetAttribute("name"));
        return names.ToArray();
    }

    /// <summary>
    /// Default field size (points) per layout name, from the layout's width and height attributes,
    /// as the template parser needs it.
    /// </summary>
    public static List<KeyValuePair<string, SizeF>> GetLayoutSizes()
    {
        List<KeyValuePair<string, SizeF>> sizes = new List<KeyValuePair<string, SizeF>>();
        foreach (XmlElement layout in AllLayouts())
        {
            sizes.Add(new KeyValuePair<string, SizeF>(layout.GetAttribute("name"), new SizeF(
                (float)Conversions.StringToDouble(layout.GetAttribute(TemplateXmlParser.MergeInfoWidth)),
                (float)Conversions.StringToDouble(layout.GetAttribute(TemplateXmlParser.MergeInfoHeight)))));
        }
        return sizes;
    }

    public static string GetVersionString() => Assembly.GetExecutingAssembly().GetName().Version.ToString();
}
