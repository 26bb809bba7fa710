using System.IO;
using System.Reflection;

/// <summary>
/// Reads texts that ship inside an assembly.
/// </summary>
internal static class ResourceLoader
{
    /// <summary>
    /// Reads the embedded text resource of that name, or returns defaultText when there is none.
    /// </summary>
    public static string ReadText(Assembly assembly, string name, string defaultText)
    {
        using (var stream = assembly.GetManifestResourceStream(name))
        {
            if (stream == null)
            {
                return defaultText;
            }
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }

    /// <summary>
    /// The assembly's copyright text, or defaultText when it carries none.
    /// </summary>
    public static string ReadCopyright(Assembly assembly, string defaultText)
    {
        var attribute = assembly.GetCustomAttribute<AssemblyCopyrightAttribute>();
        return string.IsNullOrEmpty(attribute?.Copyright) ? defaultText : attribute.Copyright;
    }
}
