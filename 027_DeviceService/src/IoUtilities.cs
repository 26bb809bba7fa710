using System;
using System.IO;
using System.Threading;

internal static class IoUtilities
{
    private static readonly object RandomLock = new object();
    private static readonly System.Random Random = new Random();

    /// <summary>
    /// System.Random is not thread-safe, so all draws share one lock.
    /// </summary>
    private static byte[] FillRandom(long length)
    {
        var buffer = new byte[length];
        lock (RandomLock)
        {
            Random.NextBytes(buffer);
        }
        return buffer;
    }

    /// <summary>
    /// ntries is the total number of calls, and 1 or less means a single call. Example: 3 tries
    /// with 100 ms give at most 3 calls and 2 sleeps, then the last exception is rethrown with its
    /// stack. Every exception type is retried.
    /// </summary>
    public static T Retry<T>(int ntries, int delayInMs, Func<T> dg)
    {
        T result;
        do
        {
            --ntries;
            try
            {
                result = dg();
                break;
            }
            catch
            {
                if (ntries <= 0)
                {
                    throw;
                }
                if (delayInMs > 0)
                {
                    Thread.Sleep(delayInMs);
                }
            }
        } while (true);
        return result;
    }

    public static string ResolvePath(string path, string applicationpath)
    {
        // Expanded first, so a variable that yields a rooted path is returned as is.
        path = Environment.ExpandEnvironmentVariables(path);
        if (Path.IsPathRooted(path))
        {
            return path;
        }

        // A relative path needs a base directory.
        if (string.IsNullOrWhiteSpace(applicationpath))
        {
            throw new ArgumentException(StringResolver.Resolve(-135335566) + path + StringResolver.Resolve(-135337146));
        }

        path = Path.Combine(applicationpath, path);
        return path;
    }

    public static bool IsValidAbsolutePath(string path)
    {
        if (string.IsNullOrWhiteSpace(path) ||
            path.IndexOfAny(Path.GetInvalidPathChars()) != -1 ||
            !Path.IsPathRooted(path))
        {
            return false;
        }

        // check root
        var root = Path.GetPathRoot(path);
        if (root.Length <= 2 && root != StringResolver.Resolve(-135335677))
        {
            return false;
        }
        // Roots that do not start with two backslashes are drive roots and pass.
        if (root[0] != '\\' || root[1] != '\\')
        {
            return true;
        }
        // A UNC root must name a server and a share: "\\server\share" passes, "\\server" does not.
        return root.Trim('\\').IndexOf('\\') != -1;
    }

    public static bool FileExists(string fileName, string folder)
    {
        return File.Exists(Path.Combine(folder, fileName));
    }

    /// <summary>
    /// The folder is created when missing, and an existing file is replaced.
    /// </summary>
    public static void WriteAllDataTo(string fileName, string folder, byte[] data)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllBytes(Path.Combine(folder, fileName), data);
    }

    /// <summary>
    /// A missing file throws FileNotFoundException.
    /// </summary>
    public static byte[] ReadAllDataFrom(string fileName, string folder)
    {
        return File.ReadAllBytes(Path.Combine(folder, fileName));
    }

    /// <summary>
    /// The content is overwritten with random bytes before the file is deleted, so cached data
    /// does not stay readable on disk.
    /// </summary>
    public static void DeleteFile(string fileName, string folder)
    {
        var path = Path.Combine(folder, fileName);
        File.WriteAllBytes(path, FillRandom(new FileInfo(path).Length));
        File.Delete(path);
    }

    /// <summary>
    /// Like WriteAllDataTo, but an existing file throws IOException.
    /// </summary>
    public static void CreateFile(string fileName, string folder, byte[] data)
    {
        Directory.CreateDirectory(folder);
        using (var stream = new FileStream(Path.Combine(folder, fileName), FileMode.CreateNew, FileAccess.Write))
        {
            stream.Write(data, 0, data.Length);
        }
    }

    /// <summary>
    /// The path is resolved against applicationpath. A folder lists its files; otherwise the last
    /// part of the path is a search pattern, so "Profiles\*.xml" lists the XML files there.
    /// </summary>
    public static string[] FindFiles(string path, string applicationpath)
    {
        path = ResolvePath(path, applicationpath);
        if (Directory.Exists(path))
        {
            return Directory.GetFiles(path);
        }
        return Directory.GetFiles(Path.GetDirectoryName(path), Path.GetFileName(path));
    }

    public static byte[] GetFileContent(string path, string applicationpath)
    {
        return File.ReadAllBytes(ResolvePath(path, applicationpath));
    }
}
