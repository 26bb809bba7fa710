using System;
using quateza.Sdk.Utilities.Compression;
using quateza.Sdk.Utilities.Locking;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace Examples
{
    // quateza.Sdk.Utilities: `Utilities [number]` serialises the number as an STP value and reads it
    // back, compresses 1000 bytes zlib-compatibly and takes the machine-wide lock twice.
    public static class Utilities
    {
        public static int Run(string[] args)
        {
            int value = args.Length > 0 ? int.Parse(args[0]) : 42;
            byte[] bytes = new SignedInt32DataType(value).ToBytes();
            Console.WriteLine("STP " + BitConverter.ToString(bytes) + " -> " + DataType.FromBytes(bytes, 0).GetValue());
            byte[] zlib = CompressionUtility.CompressZLibCompatible(new byte[1000]);
            Console.WriteLine("zlib: 1000 -> " + zlib.Length + " bytes -> " + CompressionUtility.Uncompress(zlib).Length + " bytes");
            var first = new SystemWideLock(DefaultLocks.GenericLock);
            Console.WriteLine("lock " + first.Name + ": first acquire " + first.Acquire() + ", second acquire " + new SystemWideLock(DefaultLocks.GenericLock).Acquire());
            first.Release();
            return 0;
        }
    }
}
