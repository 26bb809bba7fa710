using System;
using System.IO;
using System.Reflection;

internal sealed class EmbeddedResources
{
    /// <summary>Opens a resource embedded in this assembly.</summary>
    /// <exception cref="ArgumentException">The resource does not exist.</exception>
    public static Stream OpenResourceStream(string name)
    {
        // The name is appended to a fixed prefix. A null stream means no resource has that full
        // name.
        var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(StringResolver.Resolve(-135335445) + name);
        if (stream == null)
        {
            throw new ArgumentException(StringResolver.Resolve(-135335484) + name + StringResolver.Resolve(-135335467));
        }
        return stream;
    }

    /// <summary>Reads a resource embedded in this assembly as byte-array.</summary>
    public static byte[] ReadResourceBytes(string name)
    {
        using (var stream = OpenResourceStream(name))
        {
            // The buffer is sized from Length, so the stream must be seekable.
            var data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            return data;
        }
    }
}
