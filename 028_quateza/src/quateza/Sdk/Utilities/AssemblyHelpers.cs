/*
 * Reads the link time that the linker stores in a PE file's COFF header and converts it to local
 * time.
 */
using System;
using System.IO;
using System.Reflection;
using JetBrains.Annotations;


namespace quateza.Sdk.Utilities
{
    [PublicAPI]
    public static class AssemblyHelpers
    {
        public static DateTime RetrieveLinkerTimestamp(string path)
        {
            // Only the first 2048 bytes are read, so headers located beyond that make the byte
            // overload throw.
            var b = new byte[2048];
            using (var s = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                s.Read(b, 0, 2048);
            }
            return RetrieveLinkerTimestamp(b);
        }

        public static DateTime RetrieveLinkerTimestamp(byte[] assemblyRawBytes)
        {
            // Offset 60 holds e_lfanew, the position of the PE header. The timestamp sits 8 bytes
            // further on, past the 4-byte signature and the Machine and NumberOfSections fields,
            // and counts seconds since 1970 UTC.
            var i = BitConverter.ToInt32(assemblyRawBytes, 60);
            var secondsSince1970 = BitConverter.ToInt32(assemblyRawBytes, i + 8);
            var dt = new DateTime(1970, 1, 1);
            dt = dt.AddSeconds(secondsSince1970);
            dt = TimeZone.CurrentTimeZone.ToLocalTime(dt);
            return dt;
        }

        public static DateTime RetrieveExecutingAssemblyLinkDateTime()
        {
            return RetrieveLinkerTimestamp(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
        }
    }
}
