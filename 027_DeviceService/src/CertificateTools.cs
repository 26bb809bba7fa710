/*
 * Manages certificates in the local machine Root and personal (My) stores, and runs an external
 * command whose output and exit code are captured. FindBySubject picks certificates by two subject
 * fragments for RemoveTestCertificates, and InstallCertificate puts one password-protected blob
 * into both stores. UninstallCertificate and ReportExitCode build arguments for RunProcess, which
 * runs the process hidden and collects its standard output through OutputCollector. Each store is
 * opened read-write and closed in a finally block, so a failed add or remove still releases it.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Cryptography.X509Certificates;
using System.Text;

internal static class CertificateTools
{
    /// <summary>
    /// Both the subject and each resolved fragment are lowercased, so matching ignores case. A
    /// certificate is kept only when its subject contains both fragments, and an empty store gives
    /// an empty list.
    /// </summary>
    public static List<X509Certificate2> FindBySubject(X509Store store)
    {
        List<X509Certificate2> matches = new List<X509Certificate2>();

        foreach (var certificate in store.Certificates)
        {
            if (certificate.Subject.ToLower().Contains(StringResolver.Resolve(-135337238).ToLower()) &&
                certificate.Subject.ToLower().Contains(StringResolver.Resolve(-135337223).ToLower()))
            {
                matches.Add(certificate);
            }
        }
        return matches;
    }

    public static void ReportExitCode(LogAction log, int number)
    {
        // The exit code and output are only logged, so a failing command does not throw here,
        // unlike UninstallCertificate.
        var result = RunProcess(StringResolver.Resolve(-135337257), string.Format(StringResolver.Resolve(-135337301), number));
        log(string.Format(StringResolver.Resolve(-135337316), result.ExitCode, result.Output));
    }

    public delegate void LogAction(string message);

    /// <summary>
    /// Runs the same match-and-remove pass over Root and then the personal store, logging the match
    /// count for each. Matches are collected into a list before any are removed.
    /// </summary>
    public static void RemoveTestCertificates(LogAction log)
    {
        log(StringResolver.Resolve(-135337404));
        var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        try
        {
            var rootCertificates = FindBySubject(store);
            log(string.Format(StringResolver.Resolve(-135337452), rootCertificates.Count));
            foreach (var certificate in rootCertificates)
            {
                store.Remove(certificate);
            }
        }
        finally
        {
            store.Close();
        }

        log(StringResolver.Resolve(-135336972));
        store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        try
        {
            var personalCertificates = FindBySubject(store);
            log(string.Format(StringResolver.Resolve(-135337452), personalCertificates.Count));
            foreach (var certificate in personalCertificates)
            {
                store.Remove(certificate);
            }
        }
        finally
        {
            store.Close();
        }
    }

    public static void InstallCertificate(LogAction log, int number, byte[] rawData, string password)
    {
        // MachineKeySet puts the private key in the machine key store, and PersistKeySet keeps it
        // there after this object is gone.
        var certificate = new X509Certificate2(rawData, password,
            X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.PersistKeySet);

        log(StringResolver.Resolve(-135337080) + certificate.Thumbprint + StringResolver.Resolve(-135337146));
        var store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        try
        {
            // Only the raw certificate bytes are copied, so the Root entry holds the public
            // certificate without the private key.
            store.Add(new X509Certificate2(certificate.RawData));
        }
        finally
        {
            store.Close();
        }

        log(StringResolver.Resolve(-135337122) + certificate.Thumbprint + StringResolver.Resolve(-135337146));
        store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
        store.Open(OpenFlags.ReadWrite);
        try
        {
            store.Add(certificate);
        }
        finally
        {
            store.Close();
        }
    }

    public static void UninstallCertificate(LogAction log, int number, byte[] rawData, string password)
    {
        var certificate = new X509Certificate2(rawData, password,
            X509KeyStorageFlags.MachineKeySet);
        // The thumbprint is normalized and lowercased before it goes into the command arguments.
        var result = RunProcess(StringResolver.Resolve(-135337257), string.Format(StringResolver.Resolve(-135337216), number, NormalizeThumbprint(certificate.Thumbprint).ToLower()));
        certificate.Reset();
        log(string.Format(StringResolver.Resolve(-135337798), result.ExitCode, result.Output));
        // The output is logged before this check, so a nonzero exit code is both recorded and
        // raised.
        if (result.ExitCode != 0)
        {
            throw new System.ApplicationException(string.Format(StringResolver.Resolve(-135337874), result.ExitCode, result.Output));
        }
    }

    /// <summary>
    /// UseShellExecute must be false for output redirection. Lines arrive through
    /// OutputDataReceived after BeginOutputReadLine, and the parameterless WaitForExit also waits
    /// for those reads, so the builder is complete when it is read.
    /// </summary>
    private static CommandResult RunProcess(string fileName, string arguments)
    {
        var collector = new OutputCollector();
        var startInfo = new ProcessStartInfo(fileName)
        {
            Arguments = arguments,
            UseShellExecute = false,
            CreateNoWindow = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            RedirectStandardOutput = true
        };
        var process = new Process
        {
            StartInfo = startInfo
        };
        // The builder must exist before Start, because the handler appends to it as soon as
        // reading begins.
        collector.Output = new StringBuilder();
        process.OutputDataReceived += collector.OnOutputReceived;
        process.Start();
        process.BeginOutputReadLine();
        process.WaitForExit();
        var result = new CommandResult();
        result.FileName = fileName;
        result.Arguments = arguments;
        result.Output = collector.Output.ToString();
        result.ExitCode = process.ExitCode;
        return result;
    }

    public static string NormalizeThumbprint(string thumbprint)
    {
        if (thumbprint == null)
        {
            throw new System.ArgumentNullException(StringResolver.Resolve(-135337911));
        }
        // Trimming, lowercasing and stripping three resolved substrings let thumbprints written in
        // different forms compare equal.
        thumbprint = thumbprint.Trim().ToLower().Replace(StringResolver.Resolve(-135337892), string.Empty)
            .Replace(StringResolver.Resolve(-135337900), string.Empty)
            .Replace(StringResolver.Resolve(-135337940), string.Empty);
        // Drops one leading character with code 8206, but only when at least one other character
        // follows it.
        if (thumbprint.Length > 1 && thumbprint[0] == 8206)
        {
            thumbprint = thumbprint.Substring(1);
        }
        return thumbprint;
    }

    private sealed class OutputCollector
    {
        public StringBuilder Output;

        public OutputCollector() { }

        internal void OnOutputReceived(object sender, DataReceivedEventArgs e)
        {
            // Lines are joined without breaks, and the final event with null Data adds nothing.
            Output.Append(e.Data);
        }
    }

    private sealed class CommandResult
    {
        public string FileName;

        public string Arguments;

        public int ExitCode;

        public string Output;

        public byte[] Data;

        public CommandResult() { }
    }
}
