using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Win32.SafeHandles;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.WacomSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Utilities.Native;

/// <summary>
/// Connection to a Wacom signature pad via HID and, for some models, WinUSB.
/// </summary>
internal sealed class WacomSignPadHidDevice
{
    /// <summary>
    /// Device interface class GUID used to look up the interface path of the sibling device.
    /// </summary>
    private static Guid GuidDevinterfaceHid = new Guid(StringResourceCache.GetCachedString(-1440387935));

    /// <summary>
    /// The wspad device type.
    /// </summary>
    private readonly WacomSignPadDeviceType deviceType;

    /// <summary>
    /// Protocol implementation chosen by the device type.
    /// </summary>
    private readonly IWacomProtocol backend;

    /// <summary>
    /// Settings describes the wacm device
    /// </summary>
    private HidConnectionSettings settings;

    /// <summary>
    /// handle to connect and allow the communication in read and write modus vie file IO connection
    /// </summary>
    private SafeFileHandle fileHandle;

    /// <summary>
    /// Filestream with write and read access to the wacom tablet
    /// </summary>
    private FileStream fileStream;

    /// <summary>
    /// communication handle to read / write data via the winusb access
    /// </summary>
    private SafeFileHandle interfacePathHandle;

    /// <summary>
    /// Ptr to handle to connect and allow the communication in read / write vie win usb access
    /// </summary>
    private IntPtr winUsbHandle;

    /// <summary>
    /// Flag whether the device reported the ready state.
    /// </summary>
    private bool isReady;

    /// <summary>
    /// Sequence number taken from the clock during initialization.
    /// </summary>
    private int sequenceNumber;

    /// <summary>
    /// Length of the largest input report, in bytes.
    /// </summary>
    private ushort inputReportLength;

    /// <summary>
    /// Initializes a new instance of the <see cref="WacomSignPadHidDevice"/> class.
    /// </summary>
    /// <param name="devType">type of the device wacom connection channel assigned</param>
    public WacomSignPadHidDevice(WacomSignPadDeviceType devType)
    {
        // The device type fixes both the protocol backend and whether a WinUSB pipe is opened in
        // Connect.
        this.deviceType = devType;

        // Only the STU-430, 530 and 540 get the key exchange backend; every other type, including
        // unlisted ones, falls back to the basic protocol.
        if (devType == WacomSignPadDeviceType.Stu430 || devType == WacomSignPadDeviceType.Stu530
            || devType == WacomSignPadDeviceType.Stu540)
        {
            this.backend = new SignPadKeyExchange(this);
        }
        else
        {
            this.backend = new BasicStuProtocol(this);
        }
    }

    /// <summary>
    /// Accessor to check if the device is ready
    /// </summary>
    /// <returns>flag if the device is ready</returns>
    public bool IsReady()
    {
        return this.isReady;
    }

    /// <summary>
    /// sets the ready state
    /// </summary>
    /// <param name="ready">flag is ready</param>
    private void SetReady(bool ready)
    {
        this.isReady = ready;
    }

    /// <summary>
    /// Accessor to get the sequence number
    /// </summary>
    /// <returns>sequence number</returns>
    public int GetSequenceNumber()
    {
        return this.sequenceNumber;
    }

    /// <summary>
    /// sets the sequence number
    /// </summary>
    /// <param name="number">incoming sequence number</param>
    private void SetSequenceNumber(int number)
    {
        this.sequenceNumber = number;
    }

    /// <summary>
    /// Gets the unique device type identifier string.
    /// </summary>
    /// <returns>The unique device type identifier string.</returns>
    public string GetUniqueDeviceTypeIdentifier()
    {
        switch (deviceType)
        {
            case WacomSignPadDeviceType.Stu300: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu300.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu500: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu500.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu430: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu430.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu530: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu530.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu520: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu520.UniqueDeviceTypeIdentifier;
            case WacomSignPadDeviceType.Stu540: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu540.UniqueDeviceTypeIdentifier;
        }
        // Any type not listed falls through to a cached default identifier.
        return StringResourceCache.GetCachedString(-1440415112);
    }

    /// <summary>
    /// Gets the device type friendly name.
    /// </summary>
    /// <returns>The device type friendly name.</returns>
    public string GetFriendlyName()
    {
        switch (deviceType)
        {
            case WacomSignPadDeviceType.Stu300: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu300.FriendlyName;
            case WacomSignPadDeviceType.Stu500: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu500.FriendlyName;
            case WacomSignPadDeviceType.Stu430: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu430.FriendlyName;
            case WacomSignPadDeviceType.Stu530: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu530.FriendlyName;
            case WacomSignPadDeviceType.Stu520: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu520.FriendlyName;
            case WacomSignPadDeviceType.Stu540: return quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.WacomStu540.FriendlyName;
        }
        return StringResourceCache.GetCachedString(-1440387938);
    }

    /// <summary>
    /// Gets the length of the largest input report.
    /// </summary>
    /// <returns>The input report length in bytes.</returns>
    public ushort GetInputReportLength()
    {
        return this.inputReportLength;
    }

    /// <summary>
    /// sets the length of the largest input report
    /// </summary>
    /// <param name="length">input report length in bytes</param>
    private void SetInputReportLength(ushort length)
    {
        this.inputReportLength = length;
    }

    /// <summary>
    /// Checks whether the protocol implementation is connected.
    /// </summary>
    /// <returns>flag if the protocol is connected</returns>
    public bool IsProtocolConnected()
    {
        if (this.backend == null)
        {
            return false;
        }

        return this.backend.IsConnected();
    }

    /// <summary>
    /// Internal check about the existing interface object
    /// </summary>
    private void CheckFileHandle()
    {
        // A null handle and a closed handle raise the same message; an invalid handle has its own.
        if (this.fileHandle == null)
        {
            throw new WacomHandleClosedException(StringResourceCache.GetCachedString(-1440414188));
        }

        if (this.fileHandle.IsInvalid)
        {
            throw new WacomHandleClosedException(StringResourceCache.GetCachedString(-1440414135));
        }

        if (this.fileHandle.IsClosed)
        {
            throw new WacomHandleClosedException(StringResourceCache.GetCachedString(-1440414188));
        }
    }

    /// <summary>
    /// Reads a 32-bit value from the device.
    /// </summary>
    /// <returns>The value read.</returns>
    public uint ReadUInt32Register()
    {
        lock (this)
        {
            this.CheckFileHandle();
            byte[] featureReport = this.GetFeatureReport(ReportId.DeviceCapability, 4);
            // The capability report is 5 bytes with the report ID at index 0; bytes 1 to 4 are
            // little-endian, so 01 02 03 04 gives 0x04030201.
            return (uint)((featureReport[4] << 24) + (featureReport[3] << 16) + (featureReport[2] << 8) + featureReport[1]);
        }
    }

    /// <summary>
    /// Writes a 32-bit value to the device.
    /// </summary>
    /// <param name="configCode">
    /// The value to write.
    /// </param>
    public void WriteUInt32Register(uint configCode)
    {
        lock (this)
        {
            this.CheckFileHandle();
            // Split least significant byte first, the same order ReadUInt32Register joins them in.
            byte[] data = new byte[4];
            data[0] = (byte)configCode;
            data[1] = (byte)(configCode >> 8);
            data[2] = (byte)(configCode >> 16);
            data[3] = (byte)(configCode >> 24);

            this.SetFeatureReport(ReportId.DeviceCapability, data);
        }
    }

    /// <summary>
    /// Opens the device and collects its communication interfaces
    /// </summary>
    /// <param name="connectionSettings">connection info object</param>
    /// <returns>the capability report of the device</returns>
    public byte[] Connect(HidConnectionSettings connectionSettings)
    {
        lock (this)
        {
            this.settings = connectionSettings;
            // The settings are assigned before the null check, so a failed call still leaves the
            // field null.
            if (this.settings == null)
            {
                throw new NotSupportedException(StringResourceCache.GetCachedString(-1440413779));
            }

            // open device for reading/writing:
            try
            {
                this.fileHandle = Hid.CreateHandleForDeviceAccess(this.settings.HidPath);
            }
            catch (Exception err)
            {
                throw new WacomSTUxException(
                    StringResourceCache.GetCachedString(-1440413819) + this.settings.HidPath + StringResourceCache.GetCachedString(-1440402813),
                    err);
            }

            IntPtr lpData;

            // The preparsed data must be freed in the finally block, even when reading the caps
            // fails.
            Hid.HidD_GetPreparsedData(this.fileHandle, out lpData);
            try
            {
                Hid.HidP_GetCaps(lpData, out Hid.HidCaps hidCaps);

                // get the length of the largest input report, in bytes:
                this.SetInputReportLength(hidCaps.InputReportByteLength);
            }
            finally
            {
                Hid.HidD_FreePreparsedData(ref lpData);
            }

            // The stream buffer is sized to the largest input report, so Connect must read the
            // caps before creating the stream.
            this.fileStream = new FileStream(
                this.fileHandle,
                FileAccess.ReadWrite,
                (int)this.GetInputReportLength(),
                true);

            // Set the number of input buffers.
            // Make this value large enough to trap all report responses. Else the thread will block,
            // waiting for calls to FileStream.BeginRead to complete.
            Hid.HidD_SetNumInputBuffers(this.fileHandle, 50);

            // The STU-520, 530 and 540 also need a WinUSB handle on the sibling device node, which
            // WriteData uses for bulk writes.
            if (this.deviceType == WacomSignPadDeviceType.Stu520 || this.deviceType == WacomSignPadDeviceType.Stu530
                || this.deviceType == WacomSignPadDeviceType.Stu540)
            {
                uint siblingDevice;
                CfgMgr32.CM_Get_Sibling(out siblingDevice, connectionSettings.UsbDeviceHandle, 0);

                string usbHid;
                // Both config manager lookups use a 256-byte native buffer that is released in
                // finally, even if the call fails.
                var buffer = Marshal.AllocHGlobal(256);
                try
                {
                    CfgMgr32.CM_Get_Device_ID(siblingDevice, buffer, 256, 0);
                    usbHid = Marshal.PtrToStringAuto(buffer);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }

                string interfacePath;
                buffer = Marshal.AllocHGlobal(256);
                try
                {
                    CfgMgr32.CM_Get_Device_Interface_List(ref GuidDevinterfaceHid, usbHid, buffer, 256, 0);
                    interfacePath = Marshal.PtrToStringAuto(buffer);
                }
                finally
                {
                    Marshal.FreeHGlobal(buffer);
                }

                try
                {
                    this.interfacePathHandle = Hid.CreateHandleForDeviceAccess(interfacePath);
                    WinUsb.WinUsb_Initialize(this.interfacePathHandle, out this.winUsbHandle);
                    // Pipe 1 is reset right after opening so the first bulk write starts on a
                    // clean pipe.
                    WinUsb.WinUsb_ResetPipe(this.winUsbHandle, 1);
                }
                catch (Exception e)
                {
                    throw new WacomSTUxException(
                        StringResourceCache.GetCachedString(-1440387870) + interfacePath + StringResourceCache.GetCachedString(-1440402813),
                        e);
                }
            }
            else
            {
                // The other types never set a WinUSB handle, so WriteData always falls back to
                // feature reports for them.
                this.interfacePathHandle = null;
            }

            // leave any pending operation and session first:
            this.AbortPendingOperation();

            // A pending operation is aborted before any running session is ended, so the device is
            // left idle before the status check below.
            this.FinishSession();

            // wait out the busy call:
            byte[] deviceStatus = this.GetFeatureReport(ReportId.DeviceStatus, 4);
            if (this.deviceType == WacomSignPadDeviceType.Stu430 || this.deviceType == WacomSignPadDeviceType.Stu530
                || this.deviceType == WacomSignPadDeviceType.Stu540)
            {
                // On the STU-430, 530 and 540, status 4 means busy. The device is polled every
                // millisecond with no upper limit, so a device stuck at 4 blocks Connect.
                while (deviceStatus[1] == 4)
                {
                    deviceStatus = this.GetFeatureReport(ReportId.DeviceStatus, 4);
                    System.Threading.Thread.Sleep(1);
                }
            }

            // Any status other than 0 (idle) at this point makes Connect fail.
            if (deviceStatus[1] != 0)
            {
                throw new WacomSTUxException(
                    string.Format(StringResourceCache.GetCachedString(-1440387888), deviceStatus[1]));
            }

            if (this.deviceType == WacomSignPadDeviceType.Stu540)
            {
                // The STU-540 gets an all-zero 13-byte setup report before its capabilities are
                // read.
                this.SetFeatureReport(ReportId.Stu540Setup, new byte[13]);
            }

            // query the capability report:
            return this.GetFeatureReport(ReportId.Capability, 17);
        }
    }

    /// <summary>
    /// closes the hid device to free them in a securely way.
    /// </summary>
    public void Disconnect()
    {
        lock (this)
        {
            // Throws if Connect never succeeded, so Disconnect cannot run twice.
            this.CheckFileHandle();
            this.AbortPendingOperation();
            this.FinishSession();

            if (this.fileStream != null)
            {
                this.fileStream.Dispose();
                this.fileStream = null;
            }

            if (this.fileHandle != null)
            {
                this.fileHandle.Dispose();
                this.fileHandle = null;
            }

            // The WinUSB handle is freed before the interface handle it was made from is disposed.
            if (!this.winUsbHandle.Equals(IntPtr.Zero))
            {
                WinUsb.WinUsb_Free(this.winUsbHandle);
                this.winUsbHandle = IntPtr.Zero;
            }

            if (this.interfacePathHandle != null)
            {
                this.interfacePathHandle.Dispose();
                this.interfacePathHandle = null;
            }
        }
    }

    /// <summary>
    /// Accessor for internal device type 
    /// </summary>
    /// <returns>device type being tracked </returns>
    public WacomSignPadDeviceType GetDeviceType()
    {
        return this.deviceType;
    }

    /// <summary>
    /// Submits a report requesting device data.
    /// </summary>
    /// <param name="reportId">
    /// The report ID identifying the required device data.
    /// </param>
    /// <param name="dataLength">
    /// The length, in bytes, of the report (excluding the report ID byte).
    /// </param>
    /// <returns>
    /// An array of the report data returned by the device.
    /// </returns>
    public byte[] GetFeatureReport(ReportId reportId, int dataLength)
    {
        lock (this)
        {
            this.CheckFileHandle();

            // Always false here, since CheckFileHandle has already rejected a closed handle.
            if (this.fileHandle.IsClosed)
            {
                throw new WacomSTUxException(StringResourceCache.GetCachedString(-1440413710));
            }

            // Add 1 byte for the report ID:
            var reportData = new List<byte> { (byte)reportId };

            for (int i = 0; i < dataLength; i++)
            {
                reportData.Add(0x00);
            }

            // Send the Get request:
            return Hid.GetFeatureReport(this.fileHandle, reportData.ToArray());
        }
    }

    /// <summary>
    /// Retrieves one packet report into the line buffer.
    /// </summary>
    /// <param name="buffer">
    /// Buffer to store the input report.
    /// </param>
    /// <returns>
    /// The number of available bytes to read.
    /// </returns>
    public int ReadPacket(byte[] buffer)
    {
        lock (this)
        {
            this.CheckFileHandle();
            return Hid.GetPacketReport(this.fileStream, buffer);
        }
    }

    /// <summary>
    /// Send a specific data package towards the STU device
    /// </summary>
    /// <param name="reportId">internal STU device specific package identifier</param>
    /// <param name="data">payload being send out</param>
    public void SetFeatureReport(ReportId reportId, byte[] data)
    {
        lock (this)
        {
            this.CheckFileHandle();

            // Add 1 byte for the report ID:
            var reportData = new List<byte> { (byte)reportId };

            // Copy the report data to the buffer:
            reportData.AddRange(data);

            // Send the Set request:
            Hid.HidD_SetFeature(this.fileHandle, reportData.ToArray(), reportData.Count);
        }
    }

    /// <summary>
    /// Writes data to the device, via the WinUSB pipe when available, else in feature report packets
    /// </summary>
    /// <param name="data">Pacakge being sent</param>
    /// <param name="isForceFeatureMode">flag is in feature mode</param>
    public void WriteData(byte[] data, bool isForceFeatureMode)
    {
        lock (this)
        {
            this.CheckFileHandle();
            // The WinUSB pipe sends the whole payload in one write. The written count is not
            // checked, and the pipe is reset after every write.
            if (this.winUsbHandle != IntPtr.Zero && !isForceFeatureMode)
            {
                uint pcWritten;
                WinUsb.WinUsb_WritePipe(this.winUsbHandle, 1, data, (uint)data.Length, out pcWritten, IntPtr.Zero);
                WinUsb.WinUsb_ResetPipe(this.winUsbHandle, 1);
                return;
            }

            // The feature path splits the data into 253-byte chunks, each in a 256-byte packet.
            // Bytes 0 and 1 hold the chunk length little-endian, and the rest is zero padding. For
            // example, 600 bytes go as 253, 253 and 94.
            for (var i = 0; i < data.Length; i += 253)
            {
                var size = data.Length - i < 253
                               ? data.Length - i
                               : 253;
                var packet = new byte[256];
                packet[0] = (byte)size;
                packet[1] = (byte)(size >> 8);
                Array.Copy(data, i, packet, 2, size);
                this.SetFeatureReport(ReportId.WriteScreenPackage, packet);
            }
        }
    }

    /// <summary>
    /// Accessor for requesting the size of the buffer.
    /// </summary>
    /// <returns>
    /// The size of the input buffer.
    /// </returns>
    public int GetNumInputBuffers()
    {
        lock (this)
        {
            this.CheckFileHandle();

            var numBuffers = 0;
            if (!Hid.HidD_GetNumInputBuffers(this.fileHandle, ref numBuffers))
            {
                throw new IOException(StringResourceCache.GetCachedString(-1440413912));
            }

            return numBuffers;
        }
    }

    /// <summary>
    /// Empties the STU's read input report queue.
    /// </summary>
    /// <param name="buffer">
    /// The input report buffer.
    /// </param>
    public void FlushInput(byte[] buffer)
    {
        lock (this)
        {
            this.CheckFileHandle();

            // Reset the queue.
            Hid.HidD_FlushQueue(this.fileHandle);

            // Reading out the rubbish.
            try
            {
                // Reads at most as many packets as there are input buffers, rechecking the count
                // on every pass, and stops at the first empty read.
                for (var i = 0; i < this.GetNumInputBuffers(); i++)
                {
                    var status = this.ReadPacket(buffer);

                    if (status <= 0)
                        // Nothing left to read.
                        break;
                }
            }
            catch (Exception)
            {
                // drop the error - we are trying to stay silent here.
            }
        }
    }

    /// <summary>
    /// Runs the protocol handshake and sends the current time to the device.
    /// </summary>
    public void Initialize()
    {
        System.DateTime startDate = default(System.DateTime);

        try
        {
            this.backend.Handshake();
            startDate = DateTime.Now;

            // Ticks are truncated to their low 32 bits, so the sequence number can be negative and
            // is not a millisecond count.
            var milSec = (int)startDate.Ticks;

            this.SetSequenceNumber(milSec);
            // Little-endian, the same layout as WriteUInt32Register.
            var buf = new[] { (byte)this.GetSequenceNumber(), (byte)(this.GetSequenceNumber() >> 8), (byte)(this.GetSequenceNumber() >> 16), (byte)(this.GetSequenceNumber() >> 24) };

            this.SetFeatureReport(ReportId.IntegrationSetTime, buf);
            byte[] act = this.GetFeatureReport(ReportId.DeviceStatus, 4);

            // Ready only when the device reports status 2 (session running) after the time is set.
            // Any exception leaves it not ready, and the error is logged rather than thrown.
            this.SetReady(act[1] == 2);
            System.Threading.Thread.Sleep(50);
        }
        catch (Exception err)
        {
            SdkLogging.Log(string.Format(StringResourceCache.GetCachedString(-1440388092), GetType().FullName, err), null);
            this.SetReady(false);
        }
    }

    /// <summary>
    /// Passes data through the protocol implementation.
    /// </summary>
    /// <param name="challenge">data to transform</param>
    /// <returns>transformed data</returns>
    public byte[] TransformData(byte[] challenge)
    {
        if (challenge == null)
        {
            throw new ArgumentNullException(StringResourceCache.GetCachedString(-1440388029));
        }

        if (challenge.Length == 0)
        {
            throw new ArgumentException(StringResourceCache.GetCachedString(-1440388008), StringResourceCache.GetCachedString(-1440387655));
        }

        // Transform needs a successful Initialize; FinishSession always clears the ready flag
        // again.
        if (!this.IsReady() || this.backend == null)
        {
            throw new WacomSTUxException(StringResourceCache.GetCachedString(-1440387658));
        }

        return this.backend.TransformData(challenge);
    }

    /// <summary>
    /// Resets the device if it reports a pending operation.
    /// </summary>
    public void AbortPendingOperation()
    {
        try
        {
            // Status 1 marks a pending operation. A software reset is sent only then, and all
            // errors are logged, never thrown.
            if (this.GetFeatureReport(ReportId.DeviceStatus, 4)[1] == 1)
            {
                var reportData = new byte[1];
                this.SetFeatureReport(ReportId.SoftwareReset, reportData);
                if (!this.WaitForReady())
                {
                    SdkLogging.Log(this.GetType().FullName + StringResourceCache.GetCachedString(-1440387609), null);
                }
            }
        }
        catch (Exception err)
        {
            SdkLogging.Log(string.Format(StringResourceCache.GetCachedString(-1440387628), GetType().FullName, err), null);
        }
    }

    /// <summary>
    /// Waits until the device reports the idle state.
    /// </summary>
    /// <returns>device is idle</returns>
    public bool WaitForReady()
    {
        // Polls status up to 10000 times, about 1 ms apart, so the wait is at least 10 seconds
        // before giving up.
        for (int i = 10000; i > 0; i--)
        {
            if (this.GetFeatureReport(ReportId.DeviceStatus, 4)[1] == 0)
            {
                return true;
            }

            System.Threading.Thread.Sleep(1);
        }

        return false;
    }

    /// <summary>
    /// Ends a running session on the device.
    /// </summary>
    public void FinishSession()
    {
        try
        {
            // Only status 2 (session running) is reset. The ready flag and sequence number are
            // cleared in all cases, even on error.
            if (this.GetFeatureReport(ReportId.DeviceStatus, 4)[1] == 2)
            {
                var reportData = new byte[1];
                this.SetFeatureReport(ReportId.IntegrationReset, reportData);
                if (!this.WaitForReady())
                {
                    SdkLogging.Log(this.GetType().FullName + StringResourceCache.GetCachedString(-1440387735), null);
                }
            }
        }
        catch (Exception err)
        {
            SdkLogging.Log(string.Format(StringResourceCache.GetCachedString(-1440387628), GetType().FullName, err), null);
        }
        finally
        {
            this.SetReady(false);
            this.SetSequenceNumber(0);
        }
    }
}
