using System;
using System.Linq;
using quateza.Sdk.Utilities.Compression;
using quateza.Sdk.Utilities.Encoding;
using quateza.Sdk.Utilities.Locking;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions;
using Xunit;

namespace quateza.Sdk.Utilities.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void ALockNameIsHeldOnceUntilReleased()
        {
            var name = "test" + Guid.NewGuid().ToString("N");
            var first = new SystemWideLock { Name = name };
            var second = new SystemWideLock { Name = name };
            Assert.True(first.Acquire());
            Assert.False(second.Acquire());
            Assert.True(second.AcquiredFromProcess);
            second.Release();
            Assert.False(first.AcquiredFromInstance);
            Assert.True(second.Acquire());
            second.Release();
        }

        [Fact]
        public void StopEndsAWorkerThatAsksWhetherToStop()
        {
            var worker = new WorkerThread();
            worker.LoopMethod = (out bool cancel) => { System.Threading.Thread.Sleep(1); cancel = worker.IsCancelFromOutsideRequested(); };
            worker.Start(System.Threading.ThreadPriority.Normal, true);
            worker.Stop(2000);
            Assert.False(worker.Working());
        }

        [Fact]
        public void DataSurvivesZlibCompressionAndRunsAreEncoded()
        {
            var data = System.Text.Encoding.ASCII.GetBytes(new string('a', 300) + "bcd" + new string('e', 70));
            var zlib = CompressionUtility.CompressZLibCompatible(data);
            Assert.Equal(0x78, zlib[0]);
            Assert.True(zlib.Length < data.Length);
            Assert.Equal(data, CompressionUtility.Uncompress(zlib));
            Assert.Equal(data, CompressionUtility.Uncompress(CompressionUtility.Compress(data)));
            Assert.Equal(new byte[] { 0x84, 97, 1, 98 }, RunLengthEncoding.Encode(System.Text.Encoding.ASCII.GetBytes("aaaab")));
        }

        [Fact]
        public void OneByteIsEncodedAsALiteral()
        {
            Assert.Equal(new byte[] { 1, 7 }, RunLengthEncoding.Encode(new byte[] { 7 }));
        }

        [Fact]
        public void StpValuesAndMessagesRoundTrip()
        {
            var int32 = new SignedInt32DataType(42).ToBytes();
            Assert.Equal(new byte[] { 1, 0, 42, 0, 0, 0 }, int32);
            Assert.Equal(42, DataType.FromBytes(int32, 0).GetValue());

            var message = new Message(new DataType[] { new Utf8StringDataType("ä"), new BoolDataType(true), new ZlibCompressedByteArrayDataType(new byte[500]), new VoidDataType() }, Message.MessageMethod);
            var parsed = new Message(message.ToBytes(), 0, Message.MessageMethod);
            Assert.Equal(new object[] { "ä", true, new byte[500], null }, parsed.Content.Select(c => c.GetValue()));
        }

        [Fact]
        public void Asn1ElementsEndWithTheirContentAndMayBeEmpty()
        {
            // a SEQUENCE holding an INTEGER, followed by a NULL that is not part of it
            var sequence = new Asn1(new byte[] { 0x30, 0x03, 0x02, 0x01, 0x05, 0x05, 0x00 });
            Assert.Equal(1, sequence.Count);
            Assert.Equal(new byte[] { 5 }, sequence[0].Value);
            Assert.Empty(new Asn1(0x05, null).Value);
            Assert.True(new Asn1(0x05, null).CompareValue(new byte[0]));
        }

        [Fact]
        public void Asn1SavedOverALongerFileLeavesOnlyItsEncoding()
        {
            var path = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllBytes(path, new byte[10]);
            new Asn1(0x02, new byte[] { 5 }).SaveToFile(path);
            Assert.Equal(new byte[] { 0x02, 0x01, 0x05 }, System.IO.File.ReadAllBytes(path));
            System.IO.File.Delete(path);
        }

        [Fact]
        public void UnknownOrUnexpectedStpTypesAreRefused()
        {
            Assert.Throws<SignificantTransportProtocolException>(() => DataType.FromBytes(new byte[] { 11, 0 }, 0));
            Assert.Throws<ArgumentException>(() => new SignedInt32DataType(new BoolDataType(true).ToBytes(), 0));
            var message = new Message(new DataType[] { new SignedInt32DataType(1) }, Message.MessageEvent).ToBytes();
            Assert.Throws<SignificantTransportProtocolMessageParseException>(() => new Message(message.Take(message.Length - 2).ToArray(), 0, Message.MessageEvent));
        }
    }
}
