using System;
using Microsoft.Win32.SafeHandles;
using System.IO;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using Native = quateza.Sdk.Biometric.Utilities.Native;

/// <summary>
///  Provides access to a HID device using Windows USB.
/// </summary>
internal sealed class HidConnection
{
	#region Private

	#region Properties


	private HidConnectionSettings _connectionSettings;

	// SafeFileHanlde 
	private SafeFileHandle _safeFileHandle;
	// FileStream, derived from calling CreateFile on the opened file handle ..... 
	private FileStream _writingFileStream;

	private byte[] byteBuffer;
	private byte[] outputBuffer;

	private ushort inputReportByteLength;

	#endregion

	#endregion
	#region Properties

	public byte[] GetInputBuffer()
	{
		return byteBuffer;
	}

	private void SetInputBuffer(byte[] value)
	{
		byteBuffer = value;
	}


	public byte[] GetOutputBuffer()
	{
		return outputBuffer;
	}

	private void SetOutputBuffer(byte[] value)
	{
		outputBuffer = value;
	}

	public ushort GetReportLength() { return inputReportByteLength; }

	private void SetReportLength(ushort value) { inputReportByteLength = value; }

	#endregion

	#region Methods
	/// <summary>
	/// Run before each device access, so using an unopened or closed connection fails with a clear
	/// message.
	/// </summary>
	private void AssertHandles()
	{
		if (_safeFileHandle == null)
			throw new ApplicationException("SafeFileHandle not set. Please call SetConnectionSettings() first.");
		if (_safeFileHandle.IsInvalid)
			throw new ApplicationException("SafeFileHandle is invalid. Please call SetConnectionSettings() first.");
		if (_safeFileHandle.IsClosed)
			throw new ApplicationException("SafeFileHandle is closed. Please call SetConnectionSettings() first.");
	}

	public void Open(HidConnectionSettings connectionSettings)
	{
		lock (this)
		{
			this._connectionSettings = connectionSettings;
			if (this._connectionSettings == null)
				throw new NotSupportedException("HidConnectionSettings not set.");

			// try to open IO-safe handle 
			try
			{
				// If the handle cannot be opened, the method throws, and no buffers or stream are
				// created.
				this._safeFileHandle = Native.Hid.CreateHandleForDeviceAccess(this._connectionSettings.HidPath);
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not access HID-device: " + _connectionSettings.HidPath + " Make sure the device is connected to your workstation.", ex);
			}
			// get Preparsed data
			IntPtr pPreparsedData;
			Native.Hid.HidD_GetPreparsedData(this._safeFileHandle, out pPreparsedData);
			// Report caps
			try
			{
				Native.Hid.HidCaps ddHidCaps;

				Native.Hid.HidP_GetCaps(pPreparsedData, out ddHidCaps);

				SetReportLength(ddHidCaps.InputReportByteLength);
			}
			finally
			{
				// Preparsed data is unmanaged memory and must be freed even when HidP_GetCaps
				// throws.
				Native.Hid.HidD_FreePreparsedData(ref pPreparsedData);
			}

			// wrap IO-safe handle in a FileStream
			this._writingFileStream = new FileStream(this._safeFileHandle, FileAccess.ReadWrite, GetReportLength(), true);

			// The input buffer holds one slot per queued report. With 50 reports of 65 bytes, for
			// example, it is 3250 bytes.
			int inputBufferCount = 50;
			Native.Hid.HidD_SetNumInputBuffers(this._safeFileHandle, inputBufferCount);

			this.SetInputBuffer(new byte[inputBufferCount * this.GetReportLength()]);
			this.SetOutputBuffer(new byte[this.GetReportLength()]);
		}
	}

	/// <summary>
	/// Close IO resources
	/// </summary>
	public void Close()
	{
		lock (this)
		{
			AssertHandles();
			// close writing stream
			if (this._writingFileStream != null)
			{
				_writingFileStream.Dispose();
				_writingFileStream = null;
			}
			if (this._safeFileHandle != null)
			{
				_safeFileHandle.Dispose();
				_safeFileHandle = null;
			}
		}
	}

	public byte[] GetFeatureReport(byte reportId, int featureLength)
	{
		lock (this)
		{
			AssertHandles();
			// AssertHandles has already thrown for a closed handle, so this check never fires.
			if (this._safeFileHandle.IsClosed)
			{
				throw new ApplicationException("_safeFileHandle is not open. Please call SetConnectionSettings() first.");
			}

			// Feature reports start with the report ID followed by featureLength zero bytes, which
			// the device overwrites.
			var outputBuffer = new List<byte> { reportId };
			for (var i = 0; i < featureLength; i++)
				outputBuffer.Add(0);

			return Native.Hid.GetFeatureReport(this._safeFileHandle, outputBuffer.ToArray());
		}
	}

	/// <summary>
	/// Read a USB Input Report for a specific USB controller.
	/// </summary>
	/// <returns></returns>
	public int ReadPacket()
	{
		lock (this)
		{
			AssertHandles();
			return Native.Hid.GetPacketReport(this._writingFileStream, this.GetInputBuffer());
		}
	}

	/// <summary>
	/// Sends a feature report to the HID device.
	/// </summary>
	/// <param name="reportId">The report ID of the report to be sent.</param>
	/// <param name="data">The data to be sent.</param>
	public void SetFeature(byte reportId, byte[] data)
	{
		lock (this)
		{
			AssertHandles();
			var outputReportBytes = new List<byte> { reportId };
			outputReportBytes.AddRange(data);

			Native.Hid.HidD_SetFeature(this._safeFileHandle, outputReportBytes.ToArray(), outputReportBytes.Count);
		}
	}

	/// <summary>
	/// Returns the current "input buffer count" for the specified device.
	/// </summary>
	/// <returns></returns>
	public int GetNumInputBuffers()
	{
		lock (this)
		{
			AssertHandles();
			int buffers = 0;
			if (Native.Hid.HidD_GetNumInputBuffers(this._safeFileHandle, ref buffers))
				return buffers;

			throw new IOException("Could not get number of input buffers!");
		}
	}

	/// <summary>
	/// Read all Input Reports from the device and ignore their content.
	/// </summary>
	public void FlushQueue()
	{
		lock (this)
		{
			AssertHandles();
			Native.Hid.HidD_FlushQueue(this._safeFileHandle);

			// remove remaining pen data from the queue ..... 
			try
			{
				// The buffer count is read again on each pass. The loop stops at the first empty
				// read.
				for (var inputBuffer = 0; inputBuffer < this.GetNumInputBuffers(); inputBuffer++)
				{
					if (this.ReadPacket() <= 0)
						break;
				}
			}
			catch (Exception)
			{
				// do nothing, best effort, e.g. in case the device has just been unplugged
			}
		}
	}
	#endregion Private
}
