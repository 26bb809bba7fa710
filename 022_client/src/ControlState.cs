using System.IO;
using System.Reflection;
using System.Text;

/// <summary>
/// The client's own embedded resources: the self-test PDF, the message template and the default
/// skin (022_client/resources, each in its plainest form).
/// </summary>
internal static class ControlState
{
    private static byte[] GetResource(string name)
    {
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("quateza.client.Resources." + name))
        using (MemoryStream copy = new MemoryStream())
        {
            stream.CopyTo(copy);
            return copy.ToArray();
        }
    }

    public static byte[] GetBinaryResource() => GetResource("Test.pdf");

    public static string GetMessageText() => Encoding.UTF8.GetString(GetResource("Message.xml"));

    public static string GetSecondaryText() => Encoding.UTF8.GetString(GetResource("DefaultSkin.xml"));
}
