/*
 * Sends a byte payload out as fixed 65-byte reports, one block per report, writing and flushing
 * each report to the output stream before building the next. Each report holds two leading bytes,
 * a three-byte address, a length byte and up to 59 payload bytes, zero-padded when the chunk is
 * short. The setters must supply the payload, offset, block range, stream and logger before
 * WriteBlocks runs. WriteBlocks reads them only through the getters and logs one message before
 * the loop and one after it.
 */
using System;
using System.Collections.Generic;
using System.IO;

// ReSharper disable once CheckNamespace
sealed class BlockWriter
{
    /// <summary>
    /// Sized so that 59 data bytes plus the four-byte header and the two leading bytes fill a
    /// 65-byte report exactly. Only a short final chunk needs padding.
    /// </summary>
    private const int ChunkSize = 59;
    private const int ReportSize = 65;

    private int blockIndex;
    private int blockCount;
    private StepOverPadHidConnection logger;
    private FileStream outputStream;
    private byte[] payload;
    private int payloadOffset;

    public int GetBlockIndex()
    {
        return blockIndex;
    }

    public void SetBlockIndex(int value)
    {
        blockIndex = value;
    }

    public int GetBlockCount()
    {
        return blockCount;
    }

    public void SetBlockCount(int value)
    {
        blockCount = value;
    }

    public StepOverPadHidConnection GetLogger()
    {
        return logger;
    }

    public void SetLogger(StepOverPadHidConnection value)
    {
        logger = value;
    }

    public FileStream GetOutputStream()
    {
        return outputStream;
    }

    public void SetOutputStream(FileStream value)
    {
        outputStream = value;
    }

    public byte[] GetPayload()
    {
        return payload;
    }

    public void SetPayload(byte[] value)
    {
        payload = value;
    }

    public int GetPayloadOffset()
    {
        return payloadOffset;
    }

    public void SetPayloadOffset(int value)
    {
        payloadOffset = value;
    }

    public void WriteBlocks()
    {
        GetLogger().LogMessage(StringResourceCache.GetCachedString(-1440415182), StringResourceCache.GetCachedString(-1440415210));

        // Runs from block GetBlockCount() up to, but not including, GetBlockCount() +
        // GetBlockIndex(). For example, count 2 and index 3 give blocks 2, 3 and 4.
        for (int block = GetBlockCount(); block < GetBlockCount() + GetBlockIndex(); block++)
        {
            int start = block * ChunkSize;
            int address = start + GetPayloadOffset();
            // The final chunk is cut to the bytes that remain. For example, a 130-byte payload at
            // block 2 starts at 118, and 118 + 59 > 130, so its length is 12.
            byte length = start + ChunkSize > GetPayload().Length
                ? (byte)(GetPayload().Length - start)
                : (byte)ChunkSize;

            // The address goes in little-endian order using its low three bytes, so address
            // 0x012345 becomes 45 23 01.
            var report = new List<byte> { (byte)address, (byte)(address >> 8), (byte)(address >> 16), length };

            var chunk = new byte[length];
            Array.Copy(GetPayload(), start, chunk, 0, length);
            report.AddRange(chunk);

            // These inserts go in after the header and data, so the final layout is [0, 55, addr0,
            // addr1, addr2, length, data...].
            report.Insert(0, 0);
            report.Insert(1, 55);

            while (report.Count < ReportSize)
                report.Add(0);

            GetOutputStream().Write(report.ToArray(), 0, ReportSize);
            GetOutputStream().Flush();
        }

        GetLogger().LogMessage(StringResourceCache.GetCachedString(-1440415182), StringResourceCache.GetCachedString(-1440415134));
    }
}
