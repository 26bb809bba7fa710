/*
 * Starts the client executable named by AppConfig with a Base64-encoded file path, optionally
 * followed by extra arguments, and builds output file names that do not collide within a folder.
 * The two-argument RunProcess forwards with empty extra arguments.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

public static class ProcessLauncher
{
    public static void RunProcess(string outputFilename, string fullOutputFilename)
    {
        RunProcess(outputFilename, fullOutputFilename, string.Empty);
    }

    public static void RunProcess(string outputFilename, string fullOutputFilename, string extraArgs)
    {
        if (string.IsNullOrEmpty(outputFilename)) { throw new Exception(ResourceStrings.Get(-703109798)); }

        // Existence is checked for outputFilename, while the value placed on the command line is
        // fullOutputFilename; both must be non-empty.
        if (!File.Exists(outputFilename))
        {
            throw new Exception(ResourceStrings.Get(-703109762) + outputFilename + ResourceStrings.Get(-703109663));
        }

        if (string.IsNullOrEmpty(fullOutputFilename)) { throw new Exception(ResourceStrings.Get(-703109780)); }

        // Null becomes empty and surrounding whitespace is trimmed, so "  -v " is appended as "-v"
        // after a ResourceStrings separator, and a blank value appends nothing.
        if (extraArgs == null) { extraArgs = string.Empty; }
        extraArgs = extraArgs.Trim();

        ProcessStartInfo psInfo = new ProcessStartInfo();

        psInfo.FileName = AppConfig.GetClientFilename();

        psInfo.Arguments = ResourceStrings.Get(-703109884) +
                           Convert.ToBase64String(Encoding.UTF8.GetBytes(fullOutputFilename)) +
                           ResourceStrings.Get(-703109833);

        if (!string.IsNullOrEmpty(extraArgs))
        {
            psInfo.Arguments = psInfo.Arguments + ResourceStrings.Get(-703109825) + extraArgs;
        }

        Process.Start(psInfo);
    }

    public static string GenerateUniquePath(string sourceFilename, string destinationFolder)
    {
        if (string.IsNullOrEmpty(sourceFilename)) { throw new Exception(ResourceStrings.Get(-703109849)); }

        if (string.IsNullOrEmpty(destinationFolder))
        {
            throw new Exception(ResourceStrings.Get(-703110436));
        }

        string filename = Path.GetFileNameWithoutExtension(sourceFilename);
        string fullFilename = Path.Combine(destinationFolder, filename) + ResourceStrings.Get(-703110403);

        // Each retry inserts a fresh GUID before the suffix, and the loop stops once no file with
        // that name exists.
        while (File.Exists(fullFilename))
        {
            fullFilename = Path.Combine(destinationFolder, Path.GetFileNameWithoutExtension(filename)) +
                           ResourceStrings.Get(-703110430) + Guid.NewGuid() + ResourceStrings.Get(-703110403);
        }

        return fullFilename;
    }
}
