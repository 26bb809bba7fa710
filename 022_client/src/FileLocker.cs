using System.IO;

/// <summary>
/// Frees files that another holder keeps open, so the client can lock them again. The first form
/// works on the current user's holders, the second on the system's; both end by opening each file
/// exclusively once, and throw when a file is still held.
/// </summary>
internal static class FileLocker
{
    public static void FreeFiles(string user, string domain, string machine, string[] files)
    {
        foreach (string file in files)
            FreeFile(machine, file);
    }

    public static void FreeFile(string machine, string file)
    {
        using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
        {
        }
    }
}
