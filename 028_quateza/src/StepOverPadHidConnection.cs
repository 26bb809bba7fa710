/*
 * Drives a signature pad over one or more HID device paths. Open resolves the selected path plus
 * any sibling collection paths, then opens a handle and an asynchronous FileStream for each, and
 * every later call works on those two lists. Commands go out as 65-byte feature reports through
 * SendCommand, and most are followed by EvaluateStatusBuffer, which reads the matching feature
 * report back and throws if the echoed type differs or the error byte is nonzero. Query methods
 * parse fixed little-endian fields from that status report, while input reports and parallel block
 * writes use the FileStreams. CloseHandles empties both lists, after which CheckDeviceConnection
 * makes every guarded call throw IOException.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading;
using System.Drawing;
using System.IO;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Utilities.Native;

/// <summary>
/// Nearly every member locks on the instance; Monitor locks are reentrant, so public methods that
/// call SendCommand, ReadFeatureReport or GetStatus inside their own lock do not deadlock.
/// </summary>
internal sealed class StepOverPadHidConnection
{
    //Base report length for communication
    private const int BASE_REPORT_LENGTH = 65;

    //Command control packet
    private const byte COMMAND_CONTROL_CODE = 0;

    /// <summary>
    /// Fixed at construction; it selects the identifier and friendly-name entries and decides
    /// whether FindDevicePaths looks for sibling interfaces.
    /// </summary>
    private readonly StepOverSignPadDeviceType m_deviceType;
    /// <summary>
    /// Kept parallel to m_deviceSfHandles, one entry per path from FindDevicePaths in the same
    /// order, so index 0 always belongs to the path passed to Open. An empty list is what
    /// CheckDeviceConnection treats as a lost connection.
    /// </summary>
    private readonly List<FileStream> m_deviceStreams;
    /// <summary>
    /// Feature reports, flushing and buffer-count calls go through these raw handles, while reads
    /// and parallel block writes use the matching FileStreams.
    /// </summary>
    private readonly List<SafeFileHandle> m_deviceSfHandles;
    private HidConnectionSettings m_connectionSettings;
    /// <summary>
    /// Input report byte length taken from the HID capabilities during Open. With several paths the
    /// last one opened wins, and the value stays 0 until Open has run.
    /// </summary>
    private ushort m_hidBufferMaxLength;

    public StepOverPadHidConnection(StepOverSignPadDeviceType deviceType)
    {
        m_deviceSfHandles = new List<SafeFileHandle>();
        m_deviceStreams = new List<FileStream>();
        m_deviceType = deviceType;
    }

    /// <summary>
    /// Also passed to Open as the buffer size of each FileStream.
    /// </summary>
    public ushort GetInputReportLength()
    {
        return m_hidBufferMaxLength;
    }

    private void SetHidBufferMaxLength(ushort value)
    {
        m_hidBufferMaxLength = value;
    }

    /// <summary>
    /// Maps the device type to its WellKnownDevices entry. Standard2 maps to the firmware 1.x
    /// entry, and an unmapped type returns the literal "Error" instead of throwing.
    /// </summary>
    public string GetUniqueDeviceTypeIdentifier()
    {
        switch (m_deviceType)
        {
            case StepOverSignPadDeviceType.NaturaSignPadMobile:
                return WellKnownDevices.StepOverMobile.
                    UniqueDeviceTypeIdentifier;
            case StepOverSignPadDeviceType.NaturaSignPadColour:
                return WellKnownDevices.StepOverColor.
                    UniqueDeviceTypeIdentifier;
            case StepOverSignPadDeviceType.NaturaSignPadComfort:
                return WellKnownDevices.StepOverComfort.
                    UniqueDeviceTypeIdentifier;
            case StepOverSignPadDeviceType.NaturaSignPadFlawless:
                return WellKnownDevices.StepOverFlawless.
                    UniqueDeviceTypeIdentifier;
            case StepOverSignPadDeviceType.NaturaSignPadStandard2:
                return WellKnownDevices.StepOverStandard2_Firmware_1X.
                    UniqueDeviceTypeIdentifier;
            case StepOverSignPadDeviceType.DuraSignPadBrilliance:
                return WellKnownDevices.StepOverDuraSignBrilliance.
                    UniqueDeviceTypeIdentifier;
            default:
                return "Error";
        }
    }

    /// <summary>
    /// Same mapping as GetUniqueDeviceTypeIdentifier, but returns the friendly name, with "Error"
    /// for an unmapped type.
    /// </summary>
    public string GetFriendlyName()
    {
        switch (m_deviceType)
        {
            case StepOverSignPadDeviceType.NaturaSignPadMobile:
                return WellKnownDevices.StepOverMobile.
                    FriendlyName;
            case StepOverSignPadDeviceType.NaturaSignPadColour:
                return WellKnownDevices.StepOverColor.
                    FriendlyName;
            case StepOverSignPadDeviceType.NaturaSignPadComfort:
                return WellKnownDevices.StepOverComfort.
                    FriendlyName;
            case StepOverSignPadDeviceType.NaturaSignPadFlawless:
                return WellKnownDevices.StepOverFlawless.
                    FriendlyName;
            case StepOverSignPadDeviceType.NaturaSignPadStandard2:
                return WellKnownDevices.StepOverStandard2_Firmware_1X.
                    FriendlyName;
            case StepOverSignPadDeviceType.DuraSignPadBrilliance:
                return WellKnownDevices.StepOverDuraSignBrilliance.
                    FriendlyName;
            default:
                return "Error";
        }
    }

    /// <summary>
    /// Tests only the stream list, not the handle list. Open fills both lists together and
    /// CloseHandles clears both, so in normal use their counts match.
    /// </summary>
    private void CheckDeviceConnection()
    {
        if ((m_deviceStreams == null) || (m_deviceStreams.Count <= 0))
        {
            throw new IOException("HID connection to device lost.");
        }
    }

    /// <summary>
    /// Empties pending input: it first flushes the driver queue on every handle, then reads and
    /// discards reports from stream 0 into packet.
    /// </summary>
    public void DrainInputReports(Byte[] packet)
    {
        lock (this)
        {
            CheckDeviceConnection();

            //Flush cache
            foreach (SafeFileHandle sfh in m_deviceSfHandles)
            {
                Hid.HidD_FlushQueue(sfh);
            }

            try
            {
                //loop to read packets
                for (int counter = 0; counter < GetNumInputBuffers(); ++counter)
                {
                    // A read that returns zero or a negative count means nothing more is waiting,
                    // so draining stops early.
                    if (ReadReport(packet) <= 0)
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Returns the buffer name that SendImageHeader writes into its 20-byte name field. Every name
    /// here has at most 10 characters, and an unlisted area throws NotSupportedException.
    /// </summary>
    public string GetBufferName(DisplayArea type)
    {
        switch (type)
        {
            case DisplayArea.PdfPage:
                return "PDF-Page";
            case DisplayArea.SignInfoBg:
                return "SignInfoBg";
            case DisplayArea.SignInfoFg:
                return "SignInfoFg";
            case DisplayArea.SignInput:
                return "SignInput";
            case DisplayArea.Window:
                return "Window";
            default:
                //unknown string id
                throw new NotSupportedException(type.ToString());
        }
    }

    /// <summary>
    /// Polls the mode-status byte every 200 ms. After 60 mismatching polls, about 12 seconds, it
    /// throws with both the requested mode and a freshly read current mode.
    /// </summary>
    private void WaitForPadToSwitchMode(PadModes mode)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            int counter = 0;
            // Each check is a full GetStatus round trip: a GetStatus command followed by a
            // feature-report read.
            while ((byte) mode != GetStatus(PadQuery.ModeStatus))
            {
                //Wait 0.2 sec
                Thread.Sleep(200);

                //inc counter
                counter++;

                //throw exception
                if (counter == 60)
                {
                    throw new StepOverSignPadModeSwitchException(mode,
                        (PadModes)GetStatus(PadQuery.ModeStatus));
                }
            }

            //Wait 0.2sec for safety
            Thread.Sleep(200);
        }
    }

    /// <summary>
    /// Reads one input report from the first stream only; the return value is whatever
    /// Hid.GetPacketReport reports, and DrainInputReports treats values of 0 or below as "no more
    /// data".
    /// </summary>
    public int ReadReport(byte[] packet)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            return Hid.GetPacketReport(m_deviceStreams[0], packet);
        }
    }

    /// <summary>
    /// Builds the list of paths to open. The given settings always come first, which is why index 0
    /// of both lists means the selected device throughout this class.
    /// </summary>
    private HidConnectionSettings[] FindDevicePaths(HidConnectionSettings settings)
    {
        var paths = new List<HidConnectionSettings> {settings};

        //return list if not dural sign base
        if ((m_deviceType == StepOverSignPadDeviceType.NaturaSignPadMobile) ||
            (m_deviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2))
        {
            return paths.ToArray();
        }

        // Matches a collection suffix such as "&col01#". Both this pattern and the PID pattern are
        // case-sensitive, so a path with uppercase "&COL" or "&PID" returns only the single given
        // path.
        const string HID_REGEX = "&col[0-9][0-9]#";
        var hidRegex = new Regex(HID_REGEX);

        const string PID_REGEX =
            "&pid_[a-zA-Z0-9]{4}"; //matches "&pid_0001" (just as an example, the last chars are variable)
        var pidRegex = new Regex(PID_REGEX);

        // Without both a collection suffix and a PID fragment there is nothing to match siblings
        // against, so only the original path is returned.
        if (!hidRegex.IsMatch(settings.HidPath) ||
            (!pidRegex.IsMatch(settings.HidPath)))
        {
            return paths.ToArray();
        }

        string hidRegexStringMatch = hidRegex.Match(
            settings.HidPath).ToString();

        // The exact PID fragment found, for example "&pid_0001", which every sibling path must
        // also contain.
        string
            pidRegexStringMatch = pidRegex.Match(settings.HidPath)
                .ToString();

        // Enumerates connected device paths. The predicate lowercases each candidate and keeps
        // those containing "vid_05fe", a collection suffix and the same PID fragment, and drops
        // the exact original path so it is not added twice. The order of the added entries is
        // whatever the enumeration yields.
        foreach (var item in SetupApi.FindDevicePathsForConnectedDevices(
                     //matching criteria - we're searching for "vid_05fe", but NOT for the matched hidpath itself
                     path => path.ToLowerInvariant().Contains("vid_05fe") &&
                             (((hidRegex.IsMatch(path.ToLowerInvariant()) &&
                                path.ToLowerInvariant().Contains(pidRegexStringMatch)) &&
                               (!path.Equals(settings.HidPath))))))
        {
            //add setting
            paths.Add(item);
        }

        return paths.ToArray();
    }

    /// <summary>
    /// Opens every path from FindDevicePaths and sets up a handle, capabilities and stream for
    /// each. Entries are appended to both lists and nothing here clears them first, so existing
    /// entries from an earlier Open stay in front.
    /// </summary>
    public void Open(HidConnectionSettings hidSettings)
    {
        lock (this)
        {
            LogMessage("HID Connect", "Registered");
            try
            {
                //set requested device
                m_connectionSettings = hidSettings;

                //Is there a HID device connected for which we have a path?
                if (m_connectionSettings == null)
                {
                    // A null setting is rejected before any handle is created, and the outer catch
                    // still runs CloseHandles on this path.
                    throw new NotSupportedException(
                        "Please select a valid device type. Therefor use Quateza.Sdk.Biometric.Signature." +
                        "Devices.Detector.DeviceDetector.FindDevices() and the members available in " +
                        "Quateza.Sdk.Biometric.Signature.Devices.Detector.WellKnownDevices.");
                }

                //its possible to support more than one interface with 1..N paths ...
                HidConnectionSettings[] hidSettingsList = FindDevicePaths(
                    m_connectionSettings);

                // The handle is added to the list before capabilities are read and before its
                // stream is created. That way CloseHandles in the outer catch also disposes a
                // handle whose later setup failed.
                for (int i = 0; i < hidSettingsList.Length; i++)
                {
                    SafeFileHandle sfHandle;
                    try
                    {
                        //try to connect
                        //a device raises an exception if the device path is invalid
                        sfHandle = Hid.CreateHandleForDeviceAccess(
                            hidSettingsList[i].HidPath);
                    }
                    catch(Exception ex)
                    {
                        // A failed open is wrapped with the path in the message, then passes
                        // through the outer catch, which closes whatever handles and streams were
                        // already opened for earlier paths.
                        throw new StepOverSignPadException(
                            "No device file found with path " +
                            hidSettingsList[i].HidPath +
                            ". Please reconnect SignPad.", ex);
                    }

                    //add handle to list
                    m_deviceSfHandles.Add(sfHandle);

                    //get buffer
                    Hid.HidD_GetPreparsedData(sfHandle, out var preparsedData);
                    // The preparsed data is freed in finally, so it is released even when
                    // HidP_GetCaps throws.
                    try
                    {
                        //Fill the capabilities structure
                        Hid.HidCaps capabilities;
                        Hid.HidP_GetCaps(
                            preparsedData, out capabilities);

                        //store information
                        SetHidBufferMaxLength(
                            capabilities.InputReportByteLength);
                    }
                    finally
                    {
                        Hid.HidD_FreePreparsedData(ref preparsedData);
                    }

                    //create new file stream
                    var fs = new FileStream(sfHandle,
                        FileAccess.ReadWrite,
                        GetInputReportLength(),
                        true);

                    //add new filestream to buffer
                    m_deviceStreams.Add(fs);

                    //The maximum number of input reports that can be stored in HidD_GetInputReport
                    Hid.HidD_SetNumInputBuffers(sfHandle, 125);
                }

                LogMessage("HID Connect", "Complete");
            }
            catch (Exception e)
            {
                //close device
                CloseHandles();

                // Logging and rethrowing after CloseHandles leaves the object with empty lists, so
                // later calls fail in CheckDeviceConnection instead of using a half-opened set.
                LogMessage("HID Connect", e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Asks the driver for the queue size of the first handle only. A false return becomes
    /// IOException, so callers never get a stale or zero value by mistake.
    /// </summary>
    public int GetNumInputBuffers()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            //get value
            int numHidBuffer = 0;
            if (Hid.HidD_GetNumInputBuffers(m_deviceSfHandles[0],
                    ref numHidBuffer))
            {
                return numHidBuffer;
            }
            //get value fails
            throw new IOException("Could not read HID buffer count.");
        }
    }

    /// <summary>
    /// Tells the pad to reload a named display buffer at an address. The report body is 29 bytes:
    /// four zero bytes, the address as four little-endian bytes, the buffer name as one byte per
    /// character padded with zeros to 20 bytes, and a trailing 0x01.
    /// </summary>
    public void SendImageHeader(DisplayArea type,
        uint address)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("Sending Bitmap",
                "Registered");

            try
            {
                var writeBuffer = new List<byte>(new byte[]{
                    0x0, 0x0, 0x0, 0x0,
                    (byte) address, (byte) (address >> 8),
                    (byte) (address >> 16),
                    (byte) (address >> 24)
                });

                // Example: DisplayArea.PdfPage gives "PDF-Page", 8 bytes, so the loop below
                // appends 12 zeros to fill the 20-byte field.
                string s = GetBufferName(type);

                foreach (char t in s)
                {
                    writeBuffer.Add((byte) t);
                }

                for (int i = 0; i < (20 - s.Length); i++)
                {
                    writeBuffer.Add((byte) 0x0);
                }

                // Final byte of the report body; it comes after the fixed 20-byte name field.
                writeBuffer.Add((byte) 0x1);

                SendCommand(ReportType.ReloadBitmapFromBuffer,
                    writeBuffer.ToArray(), 0);
                EvaluateStatusBuffer(
                    ReportType.ReloadBitmapFromBuffer, 0);

                LogMessage("Sending Bitmap",
                    "Complete");
            }
            catch (Exception e)
            {
                LogMessage("Sending Bitmap",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Joins tag and message around a string fetched from StringResourceCache. It takes no lock, so
    /// another thread can call it while one of the locked methods is running.
    /// </summary>
    internal void LogMessage(string tag, string message)
    {
        SdkLogging.Log(tag + StringResourceCache.GetCachedString(-1440282701) + message, null);
    }

    /// <summary>
    /// Sends a reserved zero byte followed by the 32-bit address, low byte first. For example,
    /// 0x00012345 is sent as 45 23 01 00.
    /// </summary>
    public void CopyRamToBuffer(uint address)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.CopyRamToBuffer,
                new[]
                {
                    (byte) COMMAND_CONTROL_CODE, //wReserved
                    (byte) address, (byte) (address >> 8),
                    (byte) (address >> 16), (byte) (address >> 24) //addL, addH
                }, 0);
            EvaluateStatusBuffer(
                ReportType.CopyRamToBuffer, 0);
        }
    }

    /// <summary>
    /// Sends five zero bytes followed by the PIN, one byte per character. Each char is cast to
    /// byte, so only the low 8 bits of a character are sent.
    /// </summary>
    public void UnlockWithPassword(String pin)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            var writeBuffer = new List<byte>
            {
                0x0, 0x0, 0x0, 0x0, 0x0
            };

            writeBuffer.AddRange(Array.ConvertAll(
                pin.ToCharArray(), s => (byte) s));

            SendCommand(ReportType.Unlock,
                writeBuffer.ToArray(), 0);

            EvaluateStatusBuffer(ReportType.Unlock, 0);
        }
    }

    /// <summary>
    /// Sends only the section number as the body, then reads the status report; any device error
    /// code comes back as StepOverSignPadException.
    /// </summary>
    public void EraseFlash(byte memSection)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.EraseFlash, new[]
            {
                memSection
            }, 0);
            EvaluateStatusBuffer(ReportType.EraseFlash, 0);
        }
    }

    /// <summary>
    /// Writes into the pad's transfer RAM in chunks that each carry their own offset and length,
    /// and checks the status report after every chunk, so a failure stops the upload at that chunk.
    /// </summary>
    public void WriteTransferRam(byte[] mems)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            // Five header bytes plus 58 data bytes fill the 63 parameter bytes that fit in a
            // 65-byte report after the control and type bytes.
            const int MAX_TRANSFERRAM_PACKET_LENGTH = 58;

            //write bitmap to transfer ram
            //mem size can be larger than 58 - need to split it
            for (int offset = 0; offset < mems.Length;
                 offset += MAX_TRANSFERRAM_PACKET_LENGTH)
            {
                // Example: 130 bytes go out as chunks at offsets 0, 58 and 116, with lengths 58,
                // 58 and 14. An empty array sends nothing at all.
                int segLen = Math.Min(mems.Length - offset,
                    MAX_TRANSFERRAM_PACKET_LENGTH);

                var writeBuffer = new List<byte>();
                // Header layout: a zero byte, then the offset and the chunk length, each as two
                // bytes with the low byte first.
                writeBuffer.AddRange(new byte[]
                {
                    0x0, (byte) offset, (byte) (offset >> 8),
                    (byte) segLen, (byte) (segLen >> 8)
                });
                var buffer = new byte[segLen];
                Array.Copy(mems, offset, buffer, 0,
                    buffer.Length);

                writeBuffer.AddRange(buffer);

                SendCommand(
                    ReportType.WriteTransferRam,
                    writeBuffer.ToArray(), 0);

                EvaluateStatusBuffer(
                    ReportType.WriteTransferRam, 0);
            }
        }
    }

    /// <summary>
    /// Body is the content type followed by address and size as four bytes each from
    /// BitConverter.GetBytes, which uses the machine's byte order; on little-endian hosts this
    /// matches the low-byte-first fields used elsewhere in this class.
    /// </summary>
    public void CopyTransferRamToFlash(byte contentType, int address, int size)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            var writeBuffer = new List<byte>();
            writeBuffer.AddRange(new byte[] {contentType});
            writeBuffer.AddRange(BitConverter.GetBytes(address));
            writeBuffer.AddRange(BitConverter.GetBytes(size));

            SendCommand(
                ReportType.CopyTransferRamtoFlash,
                writeBuffer.ToArray(), 0);

            EvaluateStatusBuffer(
                ReportType.CopyTransferRamtoFlash, 0);
        }
    }

    /// <summary>
    /// Splits data into 59-byte packets and writes them concurrently over streams 0, 2, 3 and 4
    /// through BlockWriter threads, holding the instance lock until all of them finish. At least
    /// five opened paths are needed whenever the later indices get packets.
    /// </summary>
    public void SendDataInParallel(byte[] data,
        int addr)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("SendBitmapFromTemplate",
                $"Start sending logo to device(offset: {data.Length}, flash-addr: {addr})");

            try
            {
                // Stream indices used for the parallel writes; index 1 is not used.
                var indices = new[]
                {
                    0, 2, 3, 4
                };

                var nrPacksPerStream = new int[indices.Length];
                // Deals the packet count out round-robin. Example: 300 bytes is ceil(300/59) = 6
                // packets, split 2, 2, 1, 1 across the four streams, and a 59-byte payload gives
                // 1, 0, 0, 0.
                for (
                    int total =
                        (int) Math.Ceiling(data.Length / 59.0),
                    i = 0;
                    i < total;
                    ++i)
                {
                    nrPacksPerStream[i % nrPacksPerStream.Length]++;
                }

                var threads = new List<Thread>();

                //initialize flash address index
                int flashIndex = 0;
                for (int i = 0; i < indices.Length; ++i)
                {
                    // Streams with no packets get no thread, so small payloads use only the first
                    // one or two streams.
                    if (nrPacksPerStream[i] <= 0)
                    {
                        continue;
                    }

                    var thread = new BlockWriter();

                    //set needed data for communication
                    thread.SetBlockCount(flashIndex);
                    thread.SetLogger(this);
                    thread.SetPayload(data);
                    // Each thread owns one FileStream for its whole run; this method's lock does
                    // not cover the writers' own stream calls.
                    thread.SetOutputStream(m_deviceStreams[indices[i]]);
                    thread.SetBlockIndex(nrPacksPerStream[i]);
                    thread.SetPayloadOffset(addr);

                    //get flash buffer count
                    flashIndex += thread.GetBlockIndex();

                    LogMessage("SendBitmapFromTemplate",
                        $"Thread(flash-index: {thread.GetBlockIndex()}, number-of-packages: {thread.GetBlockCount()}) launched using fs {indices[i]}");

                    //create thread
                    var tt = new Thread(thread.WriteBlocks);

                    //start
                    tt.Start();

                    //add thread to list
                    threads.Add(tt);
                }

                //wait for all transmissions to finish
                for (; ; )
                {
                    bool alive = false;
                    foreach (var t in threads)
                    {
                        if (t.IsAlive)
                        {
                            alive = true;
                            break;
                        }
                    }

                    if (!alive)
                    {
                        break;
                    }

                    Thread.Sleep(1);
                }

                LogMessage("SendBitmapFromTemplate",
                    "Complete");
            }
            catch (Exception e)
            {
                LogMessage("SendBitmapFromTemplate", e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Sends at most 17 characters, one byte each, followed by a terminating zero byte, for at most
    /// 18 bytes in the body.
    /// </summary>
    public void SetPageNumberString(string customString)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("Set Page Number Custom String",
                "Registered");

            try
            {
                //truncate if too long
                if (customString.Length > 17)
                {
                    customString = customString.Substring(0,
                        17);
                }

                var writeBuffer = new List<byte>();

                foreach (char c in customString)
                {
                    writeBuffer.Add((byte) c);
                }

                writeBuffer.Add((byte) '\0'); //finish with '0'

                SendCommand(
                    ReportType.SetPageNumberString,
                    writeBuffer.ToArray(), 0);
                EvaluateStatusBuffer(
                    ReportType.SetPageNumberString, 0);

                LogMessage(
                    "Set Page Number Custom String",
                    "Complete");
            }
            catch (Exception e)
            {
                LogMessage(
                    "Set Page Number Custom String",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Sends a reserved zero byte and the 16-bit size, low byte first; for example, 600 is sent as
    /// 58 02.
    /// </summary>
    public void SetTransferRamValidBytes(ushort size)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(
                ReportType.TransferRamSetValidBytes,
                new[]
                {
                    (byte) COMMAND_CONTROL_CODE, //wReserved
                    (byte) size, (byte) (size >> 8) //size
                }, 0);
            EvaluateStatusBuffer(
                ReportType.TransferRamSetValidBytes, 0);
        }
    }

    /// <summary>
    /// Reads the free-space figure back from the status report after checking that the command
    /// succeeded.
    /// </summary>
    public uint GetRamFreeSpace()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("GetFreeSpaceInUserFlashMemory",
                "Registered");

            try
            {
                SendCommand(ReportType.RamFreeSpace,
                    new byte[0], //no parameters
                    0);
                EvaluateStatusBuffer(
                    ReportType.RamFreeSpace, 0);

                //receive status buffer
                byte[] statusBuffer = ReadFeatureReport(
                    ReportType.RamFreeSpace, 0);

                LogMessage("GetFreeSpaceInUserFlashMemory",
                    "Complete");

                // Bytes 3 to 6 form a little-endian 32-bit value. For example, 00 10 00 00 gives
                // 0x1000, which is 4096.
                return
                    ((uint) statusBuffer[6] << 0x18) |
                    ((uint) statusBuffer[5] << 0x10) |
                    ((uint) statusBuffer[4] << 8) |
                    statusBuffer[3];
            }
            catch (Exception e)
            {
                LogMessage("GetFreeSpaceInUserFlashMemory",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Body is the button id byte followed by 1 to enable the button or 0 to disable it, and the
    /// status report is checked afterwards.
    /// </summary>
    public void SetButtonEnabled(
        StepOverButtons button,
        Boolean enable)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(
                ReportType.SetButtonEnabledState,
                new[]
                {
                    (byte) button, //button (btn-id)
                    (byte) ((enable) ? 0x1 : 0x0)
                    //(de)activate button (enable)

                }, 0);
            EvaluateStatusBuffer(
                ReportType.SetButtonEnabledState, 0);
        }
    }

    /// <summary>
    /// Each of X, Y, Width and Height is sent as 16 bits, low byte first, giving 8 bytes. Higher
    /// bits and negative values are not range-checked; only their low 16 bits go out.
    /// </summary>
    public void CreateSignatureRectangle(
        Rectangle signatureRectangle)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(
                ReportType.CreateSignatureRectangle,
                new[]
                {
                    (byte) signatureRectangle.X,
                    (byte) (signatureRectangle.X >> 8),
                    //x-coordinate of the upper left corner of the rectangle. This parameter is relative to the origin of the bitmap. 
                    (byte) signatureRectangle.Y,
                    (byte) (signatureRectangle.Y >> 8),
                    //y-coordinate of the upper left corner of the rectangle. This parameter is relative to the origin of the bitmap. 
                    (byte) signatureRectangle.Width,
                    (byte) (signatureRectangle.Width >> 8),
                    //width of the rectangle. This parameter is relative to the origin of the bitmap.
                    (byte) signatureRectangle.Height,
                    (byte) (signatureRectangle.Height >> 8)
                    //height of the rectangle. This parameter is relative to the origin of the bitmap.
                }, 0);
            EvaluateStatusBuffer(
                ReportType.CreateSignatureRectangle, 0);
        }
    }

    /// <summary>
    /// Reads raw bytes from the first stream directly and can return fewer bytes than data.Length.
    /// </summary>
    public int ReadFromStream(byte[] data)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            int bytesRead = m_deviceStreams[0].Read(data, 0,
                data.Length);

            return bytesRead;
        }
    }

    /// <summary>
    /// Returns byte 3 of the feature report cast to UserClicked. The status byte at index 2 is not
    /// checked here, so any device error code is ignored.
    /// </summary>
    public UserClicked GetUserInput()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.GetUserInput,
                new byte[0], 0);
            byte[] statusBuffer = ReadFeatureReport(
                ReportType.GetUserInput, 0);
            return (UserClicked) statusBuffer[3];
        }
    }

    /// <summary>
    /// Every call makes a fresh round trip: a GetStatus command, then a feature-report read. index
    /// selects a byte of the returned report, so an index outside the report throws
    /// IndexOutOfRangeException.
    /// </summary>
    public byte GetStatus(byte index)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.GetStatus,
                new byte[0], 0);
            return ReadFeatureReport(ReportType.GetStatus, 0)[index];
        }
    }

    /// <summary>
    /// The PadQuery value is used directly as the byte offset into the status report.
    /// </summary>
    public byte GetStatus(PadQuery index)
    {
        return GetStatus((byte) index);
    }

    /// <summary>
    /// Body is five zero bytes followed by the hash bytes. No status report is read back
    /// afterwards, so a device-side error does not surface here.
    /// </summary>
    public void SetPreliminaryDocumentHash(
        byte[] hash)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage(
                "Overwrite Preliminary Document Hash",
                "Registered");

            try
            {
                var buffer_hash = new List<byte>(new byte[5]);
                buffer_hash.AddRange(hash);

                SendCommand(
                    ReportType.SetPreliminaryDocumentHash,
                    buffer_hash.ToArray(), 0);

                LogMessage(
                    "Overwrite Preliminary Document Hash",
                    "Complete");
            }
            catch (Exception e)
            {
                LogMessage(
                    "Overwrite Preliminary Document Hash",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Same layout as the preliminary hash, five zero bytes then the hash, under a different report
    /// type and again without reading the status back.
    /// </summary>
    public void SetFinalDocumentHash(byte[] hash)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("Overwrite Final Document Hash",
                "Registered");

            try
            {
                var buffer_hash = new List<byte>(new byte[5]);
                buffer_hash.AddRange(hash);

                SendCommand(
                    ReportType.SetFinalDocumentHash,
                    buffer_hash.ToArray(), 0);

                LogMessage(
                    "Overwrite Final Document Hash",
                    "Complete");
            }
            catch (Exception e)
            {
                LogMessage(
                    "Overwrite Final Document Hash",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Width comes from bytes 3 and 4 and height from bytes 5 and 6, both low byte first. For
    /// example, bytes 20 03 E0 01 give 800 by 480.
    /// </summary>
    public Size GetBitmapSize()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("Get Bitmap Parameter",
                "Registered");

            try
            {
                SendCommand(
                    ReportType.ReadBitmapParameter,
                    new byte[0], 0);

                byte[] statusBuffer =
                    ReadFeatureReport(
                        ReportType.ReadBitmapParameter, 0);
                var size = new Size(
                    (statusBuffer[4] << 8) + statusBuffer[3],
                    (statusBuffer[6] << 8) + statusBuffer[5]);

                LogMessage("Get Bitmap Parameter",
                    "Complete");

                return size;
            }
            catch (Exception e)
            {
                LogMessage("Get Bitmap Parameter",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Two-byte body, the mode followed by the secondary mode byte; the status report is checked
    /// afterwards. WaitForPadToSwitchMode is what confirms the switch.
    /// </summary>
    private void SendPadModeToDevice(PadModes mode, byte mode2)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.Mode, new[]
            {
                (byte) mode, //switch mode
                mode2 //swich to primary or test mode
            }, 0);
            EvaluateStatusBuffer(ReportType.Mode, 0);
        }
    }

    /// <summary>
    /// One-byte variant of the mode command; its status check only confirms that the command was
    /// accepted, not that the mode has changed.
    /// </summary>
    private void SendPadModeToDevice(PadModes mode)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            //send mode
            SendCommand(ReportType.Mode, new[]
            {
                (byte) mode //switch mode
            }, 0);

            EvaluateStatusBuffer(ReportType.Mode, 0);
        }
    }
    

    /// <summary>
    /// Sends the mode, then blocks under the lock until the pad reports it, which takes at least
    /// 200 ms and up to about 12 seconds before a mode-switch exception.
    /// </summary>
    public void SwitchMode(PadModes mode)
    {
        lock (this)
        {
            SendPadModeToDevice(mode);
            WaitForPadToSwitchMode(mode);
        }
    }

    /// <summary>
    /// Same as the one-argument form, but sends the secondary mode byte too; waiting compares only
    /// the primary mode.
    /// </summary>
    public void SwitchMode(PadModes mode,
        byte mode2)
    {
        lock (this)
        {
            SendPadModeToDevice(mode, mode2);
            WaitForPadToSwitchMode(mode);
        }
    }

    /// <summary>
    /// Starts a transfer-RAM read with a reserved zero byte and a 16-bit length, low byte first. It
    /// reads no status report, because ReadTransferRamData reads the data reports that follow.
    /// </summary>
    private void StartTransferBufferReceiving(ushort length)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.ReadTransferRam,
                new[]
                {
                    (byte) COMMAND_CONTROL_CODE, //wReserved
                    (byte) length, (byte) (length >> 8) //lenL, lenH
                }, 0);
        }
    }

    /// <summary>
    /// Sends the command with an empty body and reads no status report back.
    /// </summary>
    public void ClearTransferRam()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(ReportType.ClearTransferRam,
                new byte[0], 0);
        }
    }

    /// <summary>
    /// The PadCommand value is sent as the single body byte; no status report is read back here.
    /// </summary>
    public void CopyDataToTransferRam(PadCommand bitmapType)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            SendCommand(
                ReportType.CopyDataToTransferRam,
                new[]
                {
                    (byte) bitmapType //type of data to copy (buffer_data)
                }, 0);
        }
    }

    /// <summary>
    /// After a successful status check it reads the same report type again for the data. The length
    /// is in bytes 5 and 6, and the characters start at byte 7, one byte each.
    /// </summary>
    public string GetUsbSerialNumber()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("GetDeviceSerialNumber", "Registered");
            try
            {
                SendCommand(
                    ReportType.ReadUsbSerialNumber,
                    new byte[0], 0);
                EvaluateStatusBuffer(
                    ReportType.ReadUsbSerialNumber, 0);

                byte[] statusBuffer = ReadFeatureReport(
                    ReportType.ReadUsbSerialNumber, 0);

                //get string length
                ushort stringLength = (ushort) ((statusBuffer[6] << 8) |
                                                statusBuffer[5]);

                //get serial number
                var sb = new System.Text.StringBuilder();
                // Example: a length of 8 takes bytes 7 to 14. A length that runs past the end of
                // the report throws IndexOutOfRangeException and is logged and rethrown.
                for (int counter = 0; counter < stringLength; counter++)
                {
                    sb.Append((char) statusBuffer[7 + counter]);
                }

                LogMessage("GetDeviceSerialNumber", "Complete");

                return sb.ToString();
            }
            catch (Exception e)
            {
                LogMessage("GetDeviceSerialNumber",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Collects transfer-RAM contents chunk by chunk. Each feature report has its valid byte count
    /// in bytes 5 and 6 and data from byte 7, and a count of zero marks the end.
    /// </summary>
    public byte[] ReadTransferRamData()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            // A requested length of 0 is what this class sends to start the read. The loop below
            // relies on the pad eventually returning a report whose count is zero.
            StartTransferBufferReceiving(0);
            var transferBuffer = new List<byte>();
            byte[] statusBuffer;
            for (;;)
            {
                statusBuffer = ReadFeatureReport(
                    ReportType.ReadTransferRam, 0);

                var validLenBytes =
                    (ushort) ((statusBuffer[6] << 8) |
                              statusBuffer[5]);

                // Ends the loop; an empty transfer RAM yields an empty array on the first read.
                if (validLenBytes == 0)
                {
                    break;
                }

                for (int i = 0; i < validLenBytes; i++)
                {
                    transferBuffer.Add(
                        statusBuffer[7 + i]);
                }
            }

            return transferBuffer.ToArray();
        }
    }

    /// <summary>
    /// Parses four little-endian 32-bit fields and up to three description characters from the
    /// version report.
    /// </summary>
    public string GetVersionInfo()
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage("GetFirmwareVersion", "Registered");
            try
            {
                SendCommand(ReportType.ReadVersion,
                    new byte[0], 0);
                EvaluateStatusBuffer(
                    ReportType.ReadVersion, 0);

                byte[] statusBuffer = ReadFeatureReport(
                    ReportType.ReadVersion, 0);

                //get data
                var major = (statusBuffer[8] << 0x18) |
                            (statusBuffer[7] << 0x10) |
                            (statusBuffer[6] << 8) |
                            statusBuffer[5];

                var minor = (statusBuffer[12] << 0x18) |
                            (statusBuffer[11] << 0x10) |
                            (statusBuffer[10] << 8) |
                            statusBuffer[9];

                var lib = (statusBuffer[16] << 0x18) |
                          (statusBuffer[15] << 0x10) |
                          (statusBuffer[14] << 8) |
                          statusBuffer[13];

                var build = (statusBuffer[20] << 0x18) |
                            (statusBuffer[19] << 0x10) |
                            (statusBuffer[18] << 8) |
                            statusBuffer[17];

                var desc = new System.Text.StringBuilder();
                char[] chars =
                {
                    (char) statusBuffer[21],
                    (char) statusBuffer[22],
                    (char) statusBuffer[23]
                };

                // Description characters come from bytes 21 to 23 and stop at the first zero byte,
                // so "A\0x" becomes "A".
                foreach (char c in chars)
                {
                    if (c == 0)
                    {
                        break;
                    }

                    desc.Append(c);
                }

                LogMessage("GetFirmwareVersion", "Complete");

                return
                    $"Major: {major}, Minor: {minor}, Description: {desc}, Version: {lib}, Build: {build}";
            }
            catch (Exception e)
            {
                LogMessage("GetFirmwareVersion",
                    e.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Reads the feature report for reportType. Byte 1 must echo the type and byte 2 is the error
    /// code: 0 means success, and anything else throws with the ReportErrors name of that code.
    /// </summary>
    private void EvaluateStatusBuffer(ReportType reportType, int index)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            //receive status buffer
            byte[] statusBuffer = ReadFeatureReport(reportType, index);
            // A mismatched echo means the report answered a different command, so the error byte
            // is not trusted at all.
            if (statusBuffer[1] != (byte) reportType)
            {
                throw new StepOverSignPadException(
                    "Receiving report status failed due to report values.");
            }

            if (statusBuffer[2] == 0)
            {
                //everything is cool
                return;
            }

            //exception
            throw new StepOverSignPadException(
                ((ReportErrors) statusBuffer[2])
                .ToString());
        }
    }

    /// <summary>
    /// Reads the StreamingMode status byte and sends SetOrientation only when it differs from the
    /// wanted 0 or 1, so a repeated call sends nothing. No status report is checked after the
    /// command.
    /// </summary>
    public void SetOrientation(bool enable)
    {
        lock (this)
        {
            byte state = enable ? (byte) 1 : (byte) 0;

            if (GetStatus(PadQuery.StreamingMode) != state)
            {
                SendCommand(
                    ReportType.SetOrientation, new[]
                    {
                        state
                    }, 0);
            }

            // The 50 ms pause runs whether or not a command was sent.
            Thread.Sleep(50);
        }
    }

    /// <summary>
    /// Holds no lock of its own; SendCommand takes the lock and checks the connection itself.
    /// </summary>
    public void SendOrientationFlag(bool isPositive)
    {
        SendCommand(ReportType.SetBitmapIsPositive, 
            new []{ isPositive ? (byte)0x01 : (byte)0x00 }, 0);
    }
    
    /// <summary>
    /// Sends an empty-bodied reset and does not read a status report or close the handles.
    /// </summary>
    public void ResetDevice()
    {
        SendCommand(ReportType.Reset, new byte[0], 0);
    }

    /// <summary>
    /// Disposes the streams before the raw handles that they wrap, then empties both lists. It is
    /// safe to call repeatedly, because empty lists make the loops do nothing.
    /// </summary>
    public void CloseHandles()
    {
        lock (this)
        {
            //close streams
            foreach (FileStream fs in m_deviceStreams)
            {
                fs.Dispose();
            }

            m_deviceStreams.Clear();

            //close handles
            foreach (SafeFileHandle sfh in m_deviceSfHandles)
            {
                sfh.Dispose();
            }

            m_deviceSfHandles.Clear();
        }
    }

    public StepOverSignPadDeviceType GetDeviceType()
    {
        return m_deviceType;
    }

    /// <summary>
    /// Builds a 65-byte request made of the control byte, the report type and zero padding, and
    /// gets the report through the first handle. deviceStreamIdx appears only in the log text.
    /// </summary>
    public byte[] ReadFeatureReport(ReportType reportType,
        int deviceStreamIdx)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage(string.Format(
                    "Receive data from device with reportType {0} on device with index {1}!", reportType,
                    deviceStreamIdx),
                "Registered");

            try
            {
                // This checks the handle list directly, because CheckDeviceConnection looks only
                // at the streams. A closed first handle fails here with StepOverSignPadException,
                // not with IOException.
                if ((m_deviceSfHandles.Count <= 0) ||
                    m_deviceSfHandles[0].IsClosed)
                {
                    throw new StepOverSignPadException(
                        "HID connection to device lost.");
                }

                //build message
                var writeData = new List<byte>
                {
                    (byte)COMMAND_CONTROL_CODE,
                    (byte)reportType
                };

                //initialize buffer to send to device
                for (int i = writeData.Count; i < BASE_REPORT_LENGTH; i++)
                {
                    writeData.Add((byte)0);
                }

                //send to message to SignPad device
                byte[] statusBuffer = Hid.GetFeatureReport(
                    m_deviceSfHandles[0],
                    writeData.ToArray());

                LogMessage(
                    string.Format(
                        "Received data from device with reportType {0} on device with " +
                        "index {1}! Result length was {2}", reportType,
                        deviceStreamIdx, statusBuffer.Length), "Complete");

                return statusBuffer;
            }
            catch (Exception ex)
            {
                LogMessage(
                    string.Format(
                        "Receive data from device with reportType {0} on device with index {1}!",
                        reportType, deviceStreamIdx), ex.ToString());

                //exception
                throw;
            }
        }
    }

    /// <summary>
    /// Sends [control byte, report type, body] zero-padded to 65 bytes as a feature report on the
    /// handle at deviceStreamIdx. Every caller in this class passes 0.
    /// </summary>
    public void SendCommand(ReportType reportType,
        byte[] buffer, int deviceStreamIdx)
    {
        lock (this)
        {
            //check connection
            CheckDeviceConnection();

            LogMessage(string.Format(
                    "Send data to device with reportType {0} on device with index {1}! Result length was {2}", reportType,
                    deviceStreamIdx, buffer.Length),
                "Registered");

            try
            {
                //build message
                var writeData = new List<byte>
                {
                    (byte)COMMAND_CONTROL_CODE,
                    (byte) reportType
                };

                //do we have buffer data?
                if (buffer.Length > 0)
                {
                    writeData.AddRange(buffer);
                }

                //initialize buffer to send to device
                for (int i = writeData.Count; i < BASE_REPORT_LENGTH; i++)
                {
                    writeData.Add((byte)0);
                }

                // The true/false return of HidD_SetFeature is not checked. Command failures are
                // detected by the separate EvaluateStatusBuffer read that most callers do
                // afterwards.
                Hid.HidD_SetFeature(m_deviceSfHandles[deviceStreamIdx],
                    writeData.ToArray(), writeData.Count);
                
                LogMessage(
                    string.Format(
                        "Send data to device with reportType {0} on device with " +
                        "index {1}! Complete",
                        reportType, deviceStreamIdx), "Complete");
            }
            catch (Exception ex)
            {
                LogMessage(
                    string.Format(
                        "Send data to device with reportType {0} on device with " +
                        "index {1}! Complete",
                        reportType, deviceStreamIdx), ex.ToString());

                //exception
                throw;
            }
        }
    }
}
