/*
 * Talks to a Wacom STU signature pad over HID. Commands and status go through feature reports, and
 * pen input arrives through an asynchronous FileStream on the same handle. OpenConnection must run
 * first. It opens the handle, sizes the input stream from the HID capabilities, and on the
 * STU-520/530/540 also opens a WinUsb pipe on a sibling device. It then clears leftover screen or
 * encryption state and returns the capability report. The I/O methods lock on the instance and
 * call IfDisposedThrowException, so they fail before opening and after Close. StartSession sets
 * and EndSession resets the connected flag and timestamp that Transmit depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk;
using static quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Utilities.Native;

/// <summary>
/// Represents internal operations of a Wacom signature pad (STU).
/// </summary>
internal sealed class StuDeviceConnection
{
    private readonly WacomSignPadDeviceType _deviceType;

    /// <summary>
    /// Session object built in the constructor, which receives this connection and handles Flush,
    /// IsReady and Transform for Transmit.
    /// </summary>
    private readonly IBufferProcessor _unitDepedencies;
    private HidConnectionSettings _connectionSettings;
    /// <summary>
    /// Null until OpenConnection and again after Close; the input report stream wraps this same
    /// handle.
    /// </summary>
    private SafeFileHandle _hidHandle;

    /// <summary>
    /// Interface class passed by reference to CM_Get_Device_Interface_List to find the sibling
    /// device's path.
    /// </summary>
    private static Guid HidGuid = new Guid("{4d1e55b2-f16f-11cf-88cb-001111000030}");
    private FileStream _inputReportStream;
    /// <summary>
    /// Opened only for the STU-520/530/540 and null for the other types; disposed in Close.
    /// </summary>
    private SafeFileHandle _deviceHandle;

    /// <summary>
    /// Non-zero only after WinUsb_Initialize succeeded. While it is set, WriteBulkData sends over
    /// the pipe instead of feature reports.
    /// </summary>
    private IntPtr _deviceInterfaceHandle = IntPtr.Zero;

    /// <summary>
    /// Zero when no session is open. StartSession stores the low 32 bits of DateTime.Now.Ticks
    /// here.
    /// </summary>
    private int _connectionTimestamp = 0;
    private ushort _inputReportByteLength = 0;

    /// <summary>
    /// Payload bytes carried by one WriteDataWithInk report, after two length bytes.
    /// </summary>
    private const int DataWithInkMaximumSize = 253;

    public StuDeviceConnection(WacomSignPadDeviceType deviceBaseLinePlatformType)
    {
        _deviceType = deviceBaseLinePlatformType;

        // STU-430/530/540 get the secure session. Every other type, including Unknown and Dummy,
        // gets the plain one.
        if (deviceBaseLinePlatformType == WacomSignPadDeviceType.Stu430 || 
            deviceBaseLinePlatformType == WacomSignPadDeviceType.Stu530 || 
            deviceBaseLinePlatformType == WacomSignPadDeviceType.Stu540)
        {
            _unitDepedencies = new SecureSignPadSession(this);
        }
        else
        {
            _unitDepedencies = new SignPadSession(this);
        }
    }

    /// <summary>
    /// Indicates whether this signature device is connected.
    /// </summary>
    public bool IsConnected()
    {
        return _connected;
    }

    private void SetConnected(bool connected)
    {
        _connected = connected;
    }

    /// <summary>
    /// Gets the current session timestamp.
    /// </summary>
    public int GetLastActivityTick()
    {
        return _connectionTimestamp;
    }

    private void SetConnectionTimestamp(int connectionTimestamp)
    {
        _connectionTimestamp = connectionTimestamp;
    }

    /// <summary>
    /// Gets the unique ID corresponding to this device type.
    /// </summary>
    public string GetUniqueDeviceTypeIdentifier()
    {
        switch (_deviceType)
        {
            // Unknown, Dummy and any unlisted enum value share this branch.
            default:
            case WacomSignPadDeviceType.Unknown:
            case WacomSignPadDeviceType.Dummy:
                return "Not Specified";
            case WacomSignPadDeviceType.Stu300:
                return WacomStu300.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu500:
                return WacomStu500.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu430:
                return WacomStu430.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu530:
                return WacomStu530.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu520:
                return WacomStu520.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu540:
                return WacomStu540.UniqueDeviceTypeIdentifier;
        }
    }

    /// <summary>
    /// Gets the friendly name for this type of device.
    /// </summary>
    public string GetFriendlyName()
    {
        switch (_deviceType)
        {
            default:
            case WacomSignPadDeviceType.Unknown:
            case WacomSignPadDeviceType.Dummy:
                return "Not Specified";
            case WacomSignPadDeviceType.Stu300:
                return WacomStu300.FriendlyName;
            case WacomSignPadDeviceType.Stu500:
                return WacomStu500.FriendlyName;
            case WacomSignPadDeviceType.Stu430:
                return WacomStu430.FriendlyName;
            case WacomSignPadDeviceType.Stu530:
                return WacomStu530.FriendlyName;
            case WacomSignPadDeviceType.Stu520:
                return WacomStu520.FriendlyName;
            case WacomSignPadDeviceType.Stu540:
                return WacomStu540.FriendlyName;
        }
    }

    /// <summary>
    /// Gets the length of an input report for this device.
    /// </summary>
    public ushort GetInputReportLength()
    {
        // Stays zero until OpenConnection reads the HID capabilities.
        return _inputReportByteLength;
    }

    private void SetInputReportByteLength(ushort inputReportByteLength)
    {
        _inputReportByteLength = inputReportByteLength;
    }

    public bool IsProtocolReady()
    {
        if (_unitDepedencies != null)
            return _unitDepedencies.IsReady();

        return false;
    }

    private void IfDisposedThrowException()
    {
        // Null, invalid and closed handles are all treated as a disposed connection.
        if (_hidHandle == null)
            throw new WacomHandleClosedException("Internal error: The communications has already been disposed.");

        if (_hidHandle.IsInvalid)
            throw new WacomHandleClosedException("Internal error: The HID handle is invalid.");

        if (_hidHandle.IsClosed)
            throw new WacomHandleClosedException("Internal error: The communications has already been disposed.");
    }

    /// <summary>Reads a 32-bit field from the display.
    /// </summary>
    /// <returns>The 32-bit value.</returns>
    public uint ReadUInt32()
    {
        lock (this)
        {
            IfDisposedThrowException();

            // The reply keeps the report ID at index 0, and the value sits little-endian in bytes
            // 1 to 4. For example, bytes 0x78, 0x56, 0x34, 0x12 give 0x12345678.
            byte[] data = ReadFeatureReport(Command.GetUint32, 4);

            return (UInt32)((data[4] << 24) + (data[3] << 16) + (data[2] << 8) + data[1]);
        }
    }

    /// <summary>Sends a 32-bit value to the display.
    /// </summary>
    /// <param name="data">The 32-bit value.</param>
    public void WriteUInt32(UInt32 data)
    {
        lock (this)
        {
            IfDisposedThrowException();

            // Low byte first, so 0x12345678 becomes 0x78, 0x56, 0x34, 0x12, matching what
            // ReadUInt32 decodes.
            byte[] dataReport = new byte[] { (byte)(data >> 0), (byte)(data >> 8), (byte)(data >> 16), (byte)(data >> 24) };

            SendFeatureReport(Command.SetUint32, dataReport);
        }
    }

    /// <summary>Connects to the display.
    /// </summary>
    /// <param name="connectionSettings">Connection settings returned from device detection.</param>
    /// <returns>An array containing information about the current state of the display.</returns>
    public byte[] OpenConnection(HidConnectionSettings connectionSettings)
    {
        lock (this)
        {
            // The settings are stored before the null check, so a null argument also clears the
            // previous settings.
            _connectionSettings = connectionSettings;
            if (_connectionSettings == null)
                throw new NotSupportedException("Internal error: Cannot open a device that doesn't have connection settings.");

            try
            {
                SafeFileHandle potentialHidHandle = Hid.CreateHandleForDeviceAccess(_connectionSettings.HidPath);
                _hidHandle = potentialHidHandle;
            }
            catch (Exception ex)
            {
                throw new WacomSTUxException("Internal error: Unable to create hid handle for path \'" + _connectionSettings.HidPath + "\'.", ex);
            }

            IntPtr hidPtrData = IntPtr.Zero;

            // The preparsed data is released in finally even when HidP_GetCaps throws.
            Hid.HidD_GetPreparsedData(_hidHandle, out hidPtrData);
            try
            {
                IntPtr preParsedDataReference = hidPtrData;

                Hid.HidCaps hidCaps;
                Hid.HidP_GetCaps(preParsedDataReference, out hidCaps);

                // The input report length also becomes the FileStream buffer size a few lines
                // below.
                SetInputReportByteLength(hidCaps.InputReportByteLength);
            }
            finally
            {
                Hid.HidD_FreePreparsedData(ref hidPtrData);
            }

            // Create a handle to the file (user device).
            _inputReportStream = new FileStream(_hidHandle, FileAccess.ReadWrite, GetInputReportLength(), true);

            // Set input buffering to 50 Reports. 
            Hid.HidD_SetNumInputBuffers(_hidHandle, 50);

            // For the 520 and 530 and 540 you need to connect to the winUsb service to do things every time you change display modes.
            if ((_deviceType == WacomSignPadDeviceType.Stu520) || (_deviceType == WacomSignPadDeviceType.Stu530) || (_deviceType == WacomSignPadDeviceType.Stu540))
            {
                uint siblingDevInst = 0;
                // The WinUsb interface belongs to the sibling of the USB device node from
                // detection, not to the HID node itself.
                CfgMgr32.CM_Get_Sibling(out siblingDevInst, connectionSettings.UsbDeviceHandle, 0u);

                string winUsbDevId;

                // Both buffers hold MAX_DEVICE_ID_LEN (256) wide characters and are freed straight
                // after the string is copied out.
                IntPtr buffer = Marshal.AllocHGlobal((int)MAX_DEVICE_ID_LEN * sizeof(char));
                try
                {
                    CfgMgr32.CM_Get_Device_ID(siblingDevInst, buffer, MAX_DEVICE_ID_LEN, 0u);
                    winUsbDevId = Marshal.PtrToStringAuto(buffer);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }

                string winUsbPath;
                buffer = Marshal.AllocHGlobal((int)MAX_DEVICE_ID_LEN * sizeof(char));
                try
                {
                    // The interface list can hold several null-separated paths, but
                    // PtrToStringAuto stops at the first null, so only the first path is used.
                    CfgMgr32.CM_Get_Device_Interface_List(ref HidGuid, winUsbDevId, buffer, MAX_DEVICE_ID_LEN, 0u);
                    winUsbPath = Marshal.PtrToStringAuto(buffer);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }

                try
                {
                    _deviceHandle = Hid.CreateHandleForDeviceAccess(winUsbPath);

                    // Connect to the WinUsb service.
                    WinUsb.WinUsb_Initialize(_deviceHandle, out _deviceInterfaceHandle);
                    // Pipe 0x01 is reset right after initialising and again after every bulk write
                    // in WriteBulkData.
                    WinUsb.WinUsb_ResetPipe(_deviceInterfaceHandle, 0x01);
                }
                catch (Exception e)
                {
                    string actualMessage = string.Empty;

                    // An empty path most likely means the sibling or interface lookup found
                    // nothing, so the exception says so.
                    if (string.IsNullOrEmpty(winUsbPath))
                    {
                        actualMessage = "WinUsb Path is null or empty.";
                    }
                    throw new WacomSTUxException("Internal error: Open WinUsb streams failed for path \'" + winUsbPath + "\'." + actualMessage, e);
                }
            }
            else
            {
                _deviceHandle = null;
            }

            // Leftover status 1 is cleared with ClearScreen and status 2 with encryption exit.
            // EndSession also zeroes the connected flag and timestamp.
            ClearPendingStatus();
            EndSession();

            // Byte 1 of the GetStatus reply is the device state, and 0 means idle.
            byte[] stateData = ReadFeatureReport(Command.GetStatus, 4);

            if (_deviceType == WacomSignPadDeviceType.Stu430 || 
                _deviceType == WacomSignPadDeviceType.Stu530 ||
                _deviceType == WacomSignPadDeviceType.Stu540)
            {
                // Wait until not busy.
                while (stateData[1] == 4) // Waiting On First Request
                {
                    stateData = ReadFeatureReport(Command.GetStatus, 4);
                    Thread.Sleep(1);
                }
            }

            // Any non-zero state left here aborts the open with the state value in the message;
            // the handles already opened stay assigned.
            if (stateData[1] != 0)
            {
                throw new WacomSTUxException(String.Format("Internal error: The display is busy (state={0}).", stateData[1]));
            }
            else
            {
                if (_deviceType == WacomSignPadDeviceType.Stu540)
                {
                    // Only the STU-540 gets this 13-byte all-zero ReportControlData report before
                    // the capabilities are read.
                    SendFeatureReport(Command.ReportControlData, new byte[13]);
                }
            }

            // Get the capabilities of the display.
            byte[] data = ReadFeatureReport(Command.GetCapability, 17);

            return data;
        }
    }

    private const UInt32 MAX_DEVICE_ID_LEN = 256u;
    
    /// <summary>Disconnects from the display.
    /// </summary>
    public void Close()
    {
        lock (this)
        {
            // A second Close throws here, because the first one set _hidHandle to null.
            IfDisposedThrowException();

            // Status is cleaned up while the handles are still open, because both calls read and
            // write feature reports.
            ClearPendingStatus();
            EndSession();

            if (_inputReportStream != null)
            {
                // The stream is disposed before the HID handle it wraps.
                _inputReportStream.Dispose();
                _inputReportStream = null;
            }
            if (_hidHandle != null)
            {
                _hidHandle.Dispose();
                _hidHandle = null;
            }
            if (!_deviceInterfaceHandle.Equals(IntPtr.Zero))
            {
                WinUsb.WinUsb_Free(_deviceInterfaceHandle);
                _deviceInterfaceHandle = IntPtr.Zero;
            }
            if (_deviceHandle != null)
            {
                _deviceHandle.Dispose();
                _deviceHandle = null;
            }
        }
    }

    public WacomSignPadDeviceType GetDeviceType()
    {
        return _deviceType;
    }

    /// <summary>Sends a report to the display and reads the response.
    /// </summary>
    /// <param name="cmd">The <see cref="Command"/> to send.</param>
    /// <param name="responseLen">The maximum length expected, excluding the report ID and logical data length.</param>
    /// <returns>The report received from the display.</returns>
    public byte[] ReadFeatureReport(Command cmd, int responseLen)
    {
        lock (this)
        {
            IfDisposedThrowException();

            if (_hidHandle.IsClosed)
            {
                throw new WacomSTUxException("Internal error: HID Handle is closed");
            }

            // The buffer is the command byte followed by responseLen zeros. Its length tells the
            // driver how large the feature report is.
            List<byte> report = new List<byte>();
            report.Add((byte)cmd);

            for (int i = 0; i < responseLen; i++)
            {
                report.Add(0);
            }

            return Hid.GetFeatureReport(_hidHandle, report.ToArray());
        }
    }


    /// <summary>Reads data from the display.
    /// </summary>
    /// <param name="buffer">Preallocated byte buffer.</param>
    /// <returns>Number of bytes read.</returns>
    public int ReadPacketReport(byte[] buffer)
    {
        lock (this)
        {
            IfDisposedThrowException();

            // Fills the caller's buffer from the input stream and returns the byte count that
            // Hid.GetPacketReport reports.
            return Hid.GetPacketReport(_inputReportStream, buffer);
        }
    }

    /// <summary>Sends a report to the display.
    /// </summary>
    /// <param name="cmd">The command to send.</param>
    /// <param name="data">Data to be sent in the report.</param>
    public void SendFeatureReport(Command cmd, byte[] data)
    {
        lock (this)
        {
            IfDisposedThrowException();

            List<byte> report = new List<byte>();
            // The command byte becomes the report ID in front of the payload.
            report.Add((byte)cmd);
            report.AddRange(data);

            Hid.HidD_SetFeature(_hidHandle, report.ToArray(), report.Count);
        }
    }
    
    /// <summary>Sends a presentation report to the display.
    /// </summary>
    /// <param name="data">Data to be sent to the display in the report.</param>
    /// <param name="WakeFromUsbSleep">If set to <c>true</c> and if the display is an STU-500 or later then the data report can wake the display from power saving mode.</param>
    public void WriteBulkData(byte[] data, bool WakeFromUsbSleep)
    {
        lock (this)
        {
            IfDisposedThrowException();

            // The WinUsb pipe is used when it exists and no wake is requested. Otherwise the data
            // goes in feature reports, which can wake the display.
            if (_deviceInterfaceHandle != IntPtr.Zero && WakeFromUsbSleep == false)
            {
                // For the 520 and 530 you have to use a second WinUsb connection to upload ink data to the screen. 
                uint bytesWritten;
                WinUsb.WinUsb_WritePipe(_deviceInterfaceHandle, 0x01, data, (uint)data.Length, out bytesWritten, IntPtr.Zero);
                WinUsb.WinUsb_ResetPipe(_deviceInterfaceHandle, 0x01);
                return;
            }

            // For example, 600 bytes are sent as chunks of 253, 253 and 94. Each chunk has its own
            // two-byte little-endian length.
            for (int offset = 0; offset < data.Length; offset += DataWithInkMaximumSize)
            {
                // Takes the smaller of the remaining bytes and DataWithInkMaximumSize; the rest of
                // the last chunk's report stays zero.
                int chunkSize = ((data.Length - offset) < (DataWithInkMaximumSize)) ? (data.Length - offset) : (DataWithInkMaximumSize);

                // The buffer is 255 bytes: two length bytes plus 253 payload bytes fill 255, and
                // the command byte added by SendFeatureReport brings the report to 256.
                byte[] report = new byte[0xFF];

                report[0] = (byte)chunkSize;
                report[1] = (byte)(chunkSize >> 8);
                Array.Copy(data, offset, report, 2, chunkSize);

                SendFeatureReport(Command.WriteDataWithInk, report);
            }
        }
    }

    /// <summary>Gets the number of reports buffered in the driver.
    /// </summary>
    /// <returns>The number of reports buffered in the driver.</returns>
    public int GetNumInputBuffers()
    {
        lock (this)
        {
            IfDisposedThrowException();

            Int32 numBuffers = 0;
            // A driver failure raises IOException instead of returning a count.
            if (Hid.HidD_GetNumInputBuffers(_hidHandle, ref numBuffers))
                return numBuffers;
            else
                throw new IOException("Internal error: Unable to get buffer count from driver.");
        }
    }

    /// <summary>Flushes the driver's input report queue
    /// </summary>
    public void FlushInputQueue(byte[] buffer)
    {
        lock (this)
        {
            IfDisposedThrowException();
            // The driver queue is flushed first. Then up to the driver's buffer count is read
            // through the stream, stopping early on a read of zero or fewer bytes.
            Hid.HidD_FlushQueue(_hidHandle);

            try
            {
                // GetNumInputBuffers and ReadPacketReport take the same lock again, which Monitor
                // allows on the owning thread.
                for (int i = 0; i < GetNumInputBuffers(); i++)
                {
                    if (this.ReadPacketReport(buffer) <= 0)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while draining ends the flush silently.
                return;
            }
        }
    }

    /// <summary>
    /// True only after StartSession saw status 2; EndSession and any StartSession failure set it
    /// back to false.
    /// </summary>
    private bool _connected = false;

    public void StartSession()
    {
        try
        {
            // StartSession takes no lock of its own, so only each report call inside it is
            // serialised.
            _unitDepedencies.Flush();

            DateTime headTimestamp = DateTime.Now;
            // Casting Ticks to int keeps only the low 32 bits, which can be negative.
            int timestamp = (int)headTimestamp.Ticks;
            SetConnectionTimestamp(timestamp);

            // The timestamp goes out little-endian with GetReport, and the same value stays stored
            // for GetLastActivityTick.
            SendFeatureReport(Command.GetReport, new byte[] { (byte)GetLastActivityTick(), (byte)(GetLastActivityTick() >> 8), (byte)(GetLastActivityTick() >> 16), (byte)(GetLastActivityTick() >> 24) });
            byte[] stateData = ReadFeatureReport(Command.GetStatus, 4);

            // Only status 2 after GetReport counts as a session.
            SetConnected(stateData[1] == 0x02);

            Thread.Sleep(50);
        }
        catch (Exception ex)
        {
            // Errors are logged and leave the connection flagged as not connected instead of being
            // thrown.
            SdkLogging.Log(string.Format("General error occured while executing '{0}.Cancel' -> Error: {1}", this.GetType().FullName, ex), null);
            SetConnected(false);
        }
    }

    public byte[] Transmit(byte[] data)
    {
        if (data == null)
            throw new ArgumentNullException("data");
        // Null and empty input are rejected before the connection check.
        if (data.Length == 0)
            throw new ArgumentException("Internal error: Cannot send empty data, specify atleast one byte within array..", StringLookup.GetString(-1542796004));
        if (!IsConnected() || _unitDepedencies == null)
            throw new WacomSTUxException("Internal error: Cannot send data, not connected.");

        // The session object performs the exchange and produces the returned bytes.
        return _unitDepedencies.Transform(data);
    }

    public void ClearPendingStatus()
    {
        try
        {
            // Status 1 means the screen needs clearing. Other states are left alone here, and any
            // failure is logged and swallowed.
            if (ReadFeatureReport(Command.GetStatus, 4)[1] == 1)
            {
                SendFeatureReport(Command.ClearScreen, new byte[] { 0x00 });

                // A log entry is written only when WaitForReady gives up.
                if (!WaitForReady())
                    SdkLogging.Log(GetType().FullName + " -> Screen cleared", null);
            }
        }
        catch (Exception ex)
        {
            SdkLogging.Log(string.Format("General error occured while executing '{0}.ClearScreen' -> Error: {1}", this.GetType().FullName, ex), null);
            return;
        }
    }

    public bool WaitForReady()
    {
        // Up to 10000 status polls with 1 ms sleeps, so it returns false only after at least about
        // ten seconds.
        int triesLeft = 10000;
        while (triesLeft-- > 0)
        {
            byte[] bytes = ReadFeatureReport(Command.GetStatus, 4);

            if (bytes[1] == 0)
            {
                return true;
            }

            Thread.Sleep(1);
        }
        return false;
    }


    public void EndSession()
    {
        try
        {
            // Status 2 is ended by writing a single zero byte to the encryption RAM command.
            if (ReadFeatureReport(Command.GetStatus, 4)[1] == 2)
            {
                SendFeatureReport(Command.WriteToEncryptionRam, new byte[] { 0 });

                if (!WaitForReady())
                    SdkLogging.Log(GetType().FullName + " -> Exiting encryption mode", null);
            }
        }
        catch (Exception ex)
        {
            SdkLogging.Log(string.Format("General error occured while executing '{0}.SetEncryptionMode' -> Error: {1}", this.GetType().FullName, ex), null);
        }
        finally
        {
            // The connected flag and timestamp are reset in finally, even when the status read or
            // write threw.
            SetConnected(false);
            SetConnectionTimestamp(0);
        }
    }
}
