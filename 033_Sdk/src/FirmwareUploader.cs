/*
 * Writes a byte image to a device stream in 59-byte blocks, each sent as one 65-byte report.
 * Callers set the reporter, stream, data, base address, start block and block count through the
 * setters before calling Upload, which reads all of them and logs through the reporter at start
 * and end.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal sealed class FirmwareUploader
{
	private const int BlockSize = 59;
	private const int ReportLength = 65;
	private const byte UploadReportId = 55;

	private int blockCount;
	private int startBlock;
	private StepOverSignPadHidDevice reporter;
	private FileStream stream;
	private byte[] data;
	private int baseAddress;

	public int GetBlockCount()
	{
		return this.blockCount;
	}

	public void SetBlockCount(int value)
	{
		this.blockCount = value;
	}

	public int GetStartBlock()
	{
		return this.startBlock;
	}

	public void SetStartBlock(int value)
	{
		this.startBlock = value;
	}

	public StepOverSignPadHidDevice GetReporter()
	{
		return this.reporter;
	}

	public void SetReporter(StepOverSignPadHidDevice value)
	{
		this.reporter = value;
	}

	public FileStream GetStream()
	{
		return this.stream;
	}

	public void SetStream(FileStream value)
	{
		this.stream = value;
	}

	public byte[] GetData()
	{
		return this.data;
	}

	public void SetData(byte[] value)
	{
		this.data = value;
	}

	public int GetBaseAddress()
	{
		return this.baseAddress;
	}

	public void SetBaseAddress(int value)
	{
		this.baseAddress = value;
	}

	public void Upload()
	{
		GetReporter().LogMessage("FirmwareUploader", "Upload started");

		for (int block = GetStartBlock(); block < GetStartBlock() + GetBlockCount(); block++)
		{
			int offset = block * BlockSize;
			int address = offset + GetBaseAddress();
			// The last block may be short: with 130 data bytes, block 2 starts at offset 118 and
			// carries 12 bytes instead of 59.
			byte length = offset + BlockSize > GetData().Length ? (byte)(GetData().Length - offset) : (byte)BlockSize;

			// The header is the 24-bit target address, least significant byte first, followed by
			// the payload length.
			var report = new List<byte>(new byte[] { (byte)address, (byte)(address >> 8), (byte)(address >> 16), length });
			var chunk = new byte[length];
			Array.Copy(GetData(), offset, chunk, 0, length);
			report.AddRange(chunk);
			// A zero byte and report id 55 go in front of the header, so the layout is 0, 55,
			// three address bytes, length, and then the payload from index 6.
			report.Insert(0, (byte)0);
			report.Insert(1, UploadReportId);
			// Short blocks are zero-padded so every write is exactly 65 bytes; a full block
			// already reaches 6 + 59 = 65.
			while (report.Count < ReportLength)
				report.Add((byte)0);

			GetStream().Write(report.ToArray(), 0, ReportLength);
			GetStream().Flush();
		}

		GetReporter().LogMessage("FirmwareUploader", "Upload finished");
	}
}
