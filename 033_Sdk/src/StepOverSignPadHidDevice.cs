/*
 * Drives a signature pad over the Windows HID API. It opens one or more device paths, then talks
 * to the pad by sending 65-byte feature reports and reading feature reports back, and it reads
 * input reports through a FileStream. Every public operation locks on the instance and requires at
 * least one open stream. Each one builds a command payload with multi-byte fields in little-endian
 * order, sends it through SendCommand and, for most commands, then reads an acknowledgement
 * through CheckResponse or data through ReadResponse. Open must run first, and CloseConnections
 * disposes everything and returns the object to the uninitialized state. Bulk writes are split
 * into fixed-size blocks: either acknowledged one at a time through transfer RAM, or spread over
 * several device streams on worker threads.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Utilities.Native;

using HidCaps = quateza.Sdk.Biometric.Utilities.Native.Hid.HidCaps;

/// <summary>
/// Methods synchronize on the instance itself through Monitor, which is re-entrant, so a locked
/// public method can call the other locked helpers on the same thread without deadlocking.
/// </summary>
internal sealed class StepOverSignPadHidDevice
{
 private readonly StepOverSignPadDeviceType deviceType;
 /// <summary>
 /// Streams and handles are filled together in Open, so index i of both lists refers to the same
 /// device path. Index 0 is the path passed to Open, and it carries all feature-report reads.
 /// </summary>
 private readonly List<FileStream> streams;
 private readonly List<SafeFileHandle> handles;
 /// <summary>
 /// Holds the settings last passed to Open; they are read only while building the list of paths to
 /// open.
 /// </summary>
 private HidConnectionSettings connectionSettings;
 /// <summary>
 /// Open sets this from each device's capabilities before creating that device's stream, so each
 /// stream is buffered with its own device's length, but the field afterwards keeps only the value
 /// from the last path opened.
 /// </summary>
 private ushort inputReportLength;
 /// <summary>
 /// Both lists start empty, so every method guarded by EnsureInitialized throws until Open
 /// succeeds.
 /// </summary>
 public StepOverSignPadHidDevice(StepOverSignPadDeviceType deviceType)
 {
   this.handles = new List<SafeFileHandle>();
   this.streams = new List<FileStream>();
   this.deviceType = deviceType;
 }
 public ushort GetInputReportLength()
 {
   return this.inputReportLength;
 }
 private void SetInputReportLength(ushort length) => this.inputReportLength = length;
 /// <summary>
 /// Maps the pad model to its identifier from WellKnownDevices; any model not listed here yields an
 /// empty string rather than an exception.
 /// </summary>
 public string GetDeviceTypeIdentifier()
 {
   switch (this.deviceType)
   {
     case StepOverSignPadDeviceType.NaturaSignPadMobile:
       return WellKnownDevices.StepOverMobile.UniqueDeviceTypeIdentifier;
     case StepOverSignPadDeviceType.NaturaSignPadColour:
       return WellKnownDevices.StepOverColor.UniqueDeviceTypeIdentifier;
     case StepOverSignPadDeviceType.NaturaSignPadComfort:
       return WellKnownDevices.StepOverComfort.UniqueDeviceTypeIdentifier;
     case StepOverSignPadDeviceType.NaturaSignPadFlawless:
       return WellKnownDevices.StepOverFlawless.UniqueDeviceTypeIdentifier;
     case StepOverSignPadDeviceType.NaturaSignPadStandard2:
       return WellKnownDevices.StepOverStandard2_Firmware_1X.UniqueDeviceTypeIdentifier;
     case StepOverSignPadDeviceType.DuraSignPadBrilliance:
       return WellKnownDevices.StepOverDuraSignBrilliance.UniqueDeviceTypeIdentifier;
     default:
       return "";
   }
 }
 /// <summary>
 /// Same mapping as GetDeviceTypeIdentifier but for the display name, again with an empty string
 /// for unlisted models.
 /// </summary>
 public string GetDeviceFriendlyName()
 {
   switch (this.deviceType)
   {
     case StepOverSignPadDeviceType.NaturaSignPadMobile:
       return WellKnownDevices.StepOverMobile.FriendlyName;
     case StepOverSignPadDeviceType.NaturaSignPadColour:
       return WellKnownDevices.StepOverColor.FriendlyName;
     case StepOverSignPadDeviceType.NaturaSignPadComfort:
       return WellKnownDevices.StepOverComfort.FriendlyName;
     case StepOverSignPadDeviceType.NaturaSignPadFlawless:
       return WellKnownDevices.StepOverFlawless.FriendlyName;
     case StepOverSignPadDeviceType.NaturaSignPadStandard2:
       return WellKnownDevices.StepOverStandard2_Firmware_1X.FriendlyName;
     case StepOverSignPadDeviceType.DuraSignPadBrilliance:
       return WellKnownDevices.StepOverDuraSignBrilliance.FriendlyName;
     default:
       return "";
   }
 }
 /// <summary>
 /// A non-empty stream list is the only test for an opened device. After CloseConnections, or a
 /// failed Open, the lists are cleared, so every guarded method throws IOException.
 /// </summary>
 private void EnsureInitialized()
 {
   if (this.streams != null && this.streams.Count > 0)
     return;
   throw new IOException("StepOverSignPad not initialized.");
 }
 /// <summary>
 /// Discards pending input. It flushes the HID input queue of every handle, then reads up to the
 /// driver's buffer count of packets from the primary stream, stopping at the first read that
 /// returns zero or less. Any exception raised during those reads is swallowed, so only the flush
 /// or the initialization check can make this method fail.
 /// </summary>
 public void DrainInputReports(byte[] buffer)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     foreach (SafeFileHandle safeHandle in this.handles)
       Hid.HidD_FlushQueue(safeHandle);
     try
     {
       // GetNumInputBuffers is queried again on every loop test, each time as a separate driver
       // call.
       for (int index = 0; index < this.GetNumInputBuffers(); ++index)
       {
         if (this.ReadPacket(buffer) <= 0)
           break;
       }
     }
     catch (Exception)
     {
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// These are the ASCII names that SendElementBitmap writes into its 20-byte name field; the
 /// longest, "signinfo_bg", uses 11 of those bytes. Any other element throws NotSupportedException.
 /// </summary>
 public string GetElementName(DisplayElement element)
 {
   switch (element)
   {
     case DisplayElement.PdfPage:
       return "pdf_page";
     case DisplayElement.SignInfoBg:
       return "signinfo_bg";
     case DisplayElement.SignInfoFg:
       return "signinfo_fg";
     case DisplayElement.SignInput:
       return "signinput";
     case DisplayElement.Window:
       return "window";
     default:
       throw new NotSupportedException(element.ToString());
   }
 }
 /// <summary>
 /// Polls status byte 12 every 200 ms until it equals the mode value. After 60 unsuccessful polls,
 /// about 12 seconds of sleeping plus the status round trips, it throws
 /// StepOverSignPadModeSwitchException with the requested mode and a freshly read status. After a
 /// match it pauses a further 200 ms before returning.
 /// </summary>
 private void WaitForMode(PadModes mode)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     int pollCount = 0;
     while ((int) this.GetStatusByte((byte) 12) != (int) (byte) mode)
     {
       Thread.Sleep(200);
       ++pollCount;
       if (pollCount == 60)
         throw new StepOverSignPadModeSwitchException(mode, (PadModes) this.GetStatusByte((byte) 12));
     }
     Thread.Sleep(200);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Reads one input report from the primary stream through Hid.GetPacketReport and returns that
 /// call's result, which DrainInputReports treats as "nothing read" when it is zero or less.
 /// </summary>
 public int ReadPacket(byte[] buffer)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     return Hid.GetPacketReport(this.streams[0], buffer);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Builds the list of device paths to open, with the given settings always first. Mobile and
 /// Standard2 models, and paths lacking either a VID_0 or a PID_ part, get only that single entry.
 /// Otherwise each other connected path that contains "vid_04d8" and the same VID and PID fragments
 /// is appended, in the order SetupApi returns them.
 /// </summary>
 private HidConnectionSettings[] GetConnectionSettings(HidConnectionSettings settings)
 {
   List<HidConnectionSettings> hidConnectionSettingsList = new List<HidConnectionSettings>(new HidConnectionSettings[1]
   {
     settings
   });
   if (this.deviceType == StepOverSignPadDeviceType.NaturaSignPadMobile || this.deviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2)
     return hidConnectionSettingsList.ToArray();
   // The VID pattern needs a 0 right after the underscore, so a path containing VID_1ABC does not
   // match and falls back to the single entry.
   Regex regex1 = new Regex("VID_0[A-Fa-f0-9]*", RegexOptions.IgnoreCase);
   Regex regex2 = new Regex("PID_[A-Fa-f0-9]*", RegexOptions.IgnoreCase);
   if (!regex1.IsMatch(settings.HidPath) || !regex2.IsMatch(settings.HidPath))
     return hidConnectionSettingsList.ToArray();
   // Each fragment runs to the end of its hex digits; "VID_04D8&PID_1234" yields "vid_04d8" and
   // "pid_1234", lowercased to match the lowercased candidate paths below.
   string vendorPathFilter = regex1.Match(settings.HidPath).ToString().ToLowerInvariant();
   string productPathFilter = regex2.Match(settings.HidPath).ToString().ToLowerInvariant();
   // The lowercased path is searched for the lowercased match text.
   Predicate<string> pathPredicate = new Predicate<string>(path => path.ToLowerInvariant().Contains("vid_04d8") && !path.Equals(settings.HidPath) && path.ToLowerInvariant().Contains(vendorPathFilter) && path.ToLowerInvariant().Contains(productPathFilter));
   // Matches come after the primary entry, so in Open their handles and streams take indexes 1 and
   // up.
   foreach (HidConnectionSettings connectedDevice in SetupApi.FindDevicePathsForConnectedDevices(pathPredicate))
     hidConnectionSettingsList.Add(connectedDevice);
   return hidConnectionSettingsList.ToArray();
 }
 /// <summary>
 /// Opens every path from GetConnectionSettings in order. For each path it creates a handle, reads
 /// the HID capabilities to size the stream, wraps the handle in an asynchronous FileStream and
 /// asks the driver for 125 input buffers. Any failure, including a null settings object, closes
 /// everything opened so far, logs and rethrows. The lists are not cleared first, so calling Open
 /// again without CloseConnections appends to the devices already held.
 /// </summary>
 public void Open(HidConnectionSettings settings)
 {
   int index;
   SafeFileHandle deviceAccess;
   HidConnectionSettings[] connectionSettingsArray;
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.LogMessage("Connect", "begin");
     try
     {
       this.connectionSettings = settings;
       if (this.connectionSettings == null)
         throw new NotSupportedException("StepOverSignPad IntPtr is null.");
       connectionSettingsArray = this.GetConnectionSettings(this.connectionSettings);
       for (index = 0; index < connectionSettingsArray.Length; ++index)
       {
         try
         {
           deviceAccess = Hid.CreateHandleForDeviceAccess(connectionSettingsArray[index].HidPath);
         }
         catch (Exception ex)
         {
           // A failure to open a path is rewrapped with that path in the message; the outer catch
           // then closes any devices already opened.
           throw new StepOverSignPadException("Cannot create SafeFileHandle, the StepOverSignPad is maybe not connected. Path: " + connectionSettingsArray[index].HidPath + ".", ex);
         }
         // The handle joins the list before any later step can throw, so CloseConnections disposes
         // it if capabilities or stream creation fail.
         this.handles.Add(deviceAccess);
         IntPtr PreparsedData;
         // The preparsed data is freed in the finally block even when reading the capabilities
         // throws.
         Hid.HidD_GetPreparsedData(deviceAccess, out PreparsedData);
         try
         {
           HidCaps Capabilities;
           Hid.HidP_GetCaps(PreparsedData, out Capabilities);
           this.SetInputReportLength(Capabilities.InputReportByteLength);
         }
         finally
         {
           Hid.HidD_FreePreparsedData(ref PreparsedData);
         }
         // The stream buffer is sized to one input report of this device, and the stream is added
         // right after its handle, so both lists grow in step.
         FileStream stream = new FileStream(deviceAccess, FileAccess.ReadWrite, (int) this.GetInputReportLength(), true);
         this.streams.Add(stream);
         // Requests 125 queued input reports for this handle; DrainInputReports later reads the
         // count back through GetNumInputBuffers.
         Hid.HidD_SetNumInputBuffers(deviceAccess, 125);
       }
       this.LogMessage("Connect", "end");
     }
     catch (Exception ex)
     {
       this.CloseConnections();
       this.LogMessage("Connect", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Asks the driver how many input buffers the primary handle has; a false return from
 /// HidD_GetNumInputBuffers becomes an IOException.
 /// </summary>
 public int GetNumInputBuffers()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     int BuffersCount = 0;
     if (Hid.HidD_GetNumInputBuffers(this.handles[0], ref BuffersCount))
       return BuffersCount;
     throw new IOException("Cannot get NumInputBuffers.");
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Tells the pad to reload a display element from its buffer, and checks the acknowledgement
 /// before returning. The 29-byte payload is four zero bytes, the 32-bit address in little-endian
 /// order, the element name padded with zeros to 20 bytes, and a final 1. For example, Window at
 /// 0x00012345 gives 00 00 00 00 45 23 01 00, then "window" plus 14 zeros, then 01.
 /// </summary>
 public void SendElementBitmap(DisplayElement element, uint address)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("CreateBitmapReloadBuffer", "begin");
     try
     {
       List<byte> commandData = new List<byte>(new byte[8]
       {
         (byte) 0,
         (byte) 0,
         (byte) 0,
         (byte) 0,
         (byte) address,
         (byte) (address >> 8),
         (byte) (address >> 16),
         (byte) (address >> 24)
       });
       string elementName = this.GetElementName(element);
       foreach (byte nameByte in elementName)
         commandData.Add(nameByte);
       for (int index = 0; index < 20 - elementName.Length; ++index)
         commandData.Add((byte) 0);
       commandData.Add((byte) 1);
       this.SendCommand(PadCommand.ReloadBitmapFromBuffer, commandData.ToArray(), 0);
       this.CheckResponse(PadCommand.ReloadBitmapFromBuffer, 0);
       this.LogMessage("CreateBitmapReloadBuffer", "end");
     }
     catch (Exception ex)
     {
       this.LogMessage("CreateBitmapReloadBuffer", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Joins operation and message as "operation: message" and passes no exception to SdkLogging.
 /// </summary>
 internal void LogMessage(string operation, string message) => SdkLogging.Log(operation + ": " + message, (Exception) null);
 /// <summary>
 /// The payload is a zero byte followed by the address in little-endian order, so 0x1000 becomes 00
 /// 00 10 00 00; the pad's reply is checked with CheckResponse.
 /// </summary>
 public void CopyRamToBufferAt(uint address)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.CopyRamToBuffer, new byte[5]
     {
       (byte) 0,
       (byte) address,
       (byte) (address >> 8),
       (byte) (address >> 16),
       (byte) (address >> 24)
     }, 0);
     this.CheckResponse(PadCommand.CopyRamToBuffer, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The payload is five zero bytes followed by the code, one byte per character, and the reply is
 /// checked. The cast keeps only the low 8 bits of each char, and the 65-byte report has room for
 /// 58 code characters after the header.
 /// </summary>
 public void Unlock(string code)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     List<byte> byteList = new List<byte>()
     {
       (byte) 0,
       (byte) 0,
       (byte) 0,
       (byte) 0,
       (byte) 0
     };
     char[] chArray = code.ToCharArray();
     byteList.AddRange(Array.ConvertAll<char, byte>(chArray, c => (byte) c));
     this.SendCommand(PadCommand.Unlock, byteList.ToArray(), 0);
     this.CheckResponse(PadCommand.Unlock, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends a one-byte payload naming the sector, then requires the reply to echo the command with a
 /// zero error code.
 /// </summary>
 public void EraseFlash(byte sector)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.EraseFlash, new byte[1]{ sector }, 0);
     this.CheckResponse(PadCommand.EraseFlash, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Writes data into the pad's transfer RAM in chunks of up to 58 bytes, each acknowledged before
 /// the next is sent. Each chunk's header is a zero byte, the 16-bit offset and the 16-bit chunk
 /// length, both little-endian. Five header bytes, 58 data bytes and the two bytes SendCommand
 /// prepends fill the 65-byte report exactly. For 130 bytes, the chunks are 58 at offset 0, 58 at
 /// 58 and 14 at 116; empty data sends nothing.
 /// </summary>
 public void WriteTransferRamChunked(byte[] data)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     for (int startIndex = 0; startIndex < data.Length; startIndex += 58)
     {
       int length = Math.Min(data.Length - startIndex, 58);
       List<byte> commandData = new List<byte>();
       commandData.AddRange(new byte[5]
       {
         (byte) 0,
         (byte) startIndex,
         (byte) (startIndex >> 8),
         (byte) length,
         (byte) (length >> 8)
       });
       byte[] destinationArray = new byte[length];
       Array.Copy(data, startIndex, destinationArray, 0, destinationArray.Length);
       commandData.AddRange(destinationArray);
       this.SendCommand(PadCommand.WriteTransferRam, commandData.ToArray(), 0);
       this.CheckResponse(PadCommand.WriteTransferRam, 0);
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The nine-byte payload is the sector byte, then the offset and the length, each as 32 bits
 /// little-endian; the reply is checked with CheckResponse.
 /// </summary>
 public void CopyTransferRamToFlash(byte sector, int offset, int length)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.CopyTransferRamtoFlash, new byte[9]
     {
       sector,
       (byte) offset,
       (byte) (offset >> 8),
       (byte) (offset >> 16),
       (byte) (offset >> 24),
       (byte) length,
       (byte) (length >> 8),
       (byte) (length >> 16),
       (byte) (length >> 24)
     }, 0);
     this.CheckResponse(PadCommand.CopyTransferRamtoFlash, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Splits data into 59-byte blocks and uploads them in parallel over the streams at indexes 0, 2,
 /// 3 and 4, each on its own thread. Stream 2 is needed from two blocks on, stream 3 from three and
 /// stream 4 from four. The instance lock is held for the whole upload, so no other device call can
 /// run until every thread has ended.
 /// </summary>
 public void SendDataParallel(byte[] data, int address)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("WriteFlash", string.Format("DataLength: {0}, Address: {1}", data.Length, address));
     try
     {
       int[] streamIndexes = new int[4]{ 0, 2, 3, 4 };
       int[] blockCounts = new int[streamIndexes.Length];
       // For example, 300 bytes give ceil(300 / 59) = 6 blocks, dealt round-robin as counts 2, 2,
       // 1, 1. Empty data gives zero blocks, so no thread starts and the method returns at once.
       int blockCount = (int) Math.Ceiling((double) data.Length / 59.0);
       for (int index = 0; index < blockCount; ++index)
         ++blockCounts[index % blockCounts.Length];
       List<Thread> threadList = new List<Thread>();
       int startBlock = 0;
       for (int index1 = 0; index1 < streamIndexes.Length; ++index1)
       {
         if (blockCounts[index1] > 0)
         {
           FirmwareUploader uploader = new FirmwareUploader();
           uploader.SetStartBlock(startBlock);
           uploader.SetReporter(this);
           uploader.SetData(data);
           uploader.SetStream(this.streams[streamIndexes[index1]]);
           uploader.SetBlockCount(blockCounts[index1]);
           uploader.SetBaseAddress(address);
           // Counts are dealt round-robin, but each uploader gets a contiguous run; startBlock
           // advances by each count, so in the example the runs start at blocks 0, 2, 4 and 5.
           startBlock += uploader.GetBlockCount();
           this.LogMessage("WriteFlash", string.Format("SegmentLength: {0}, NumOfPackets: {1}, DeviceId: {2}", uploader.GetBlockCount(), uploader.GetStartBlock(), streamIndexes[index1]));
           Thread thread = new Thread(new ThreadStart(uploader.Upload));
           thread.Start();
           threadList.Add(thread);
         }
       }
       // Scans the threads on each pass, sleeping 1 ms while any is alive; the loop leaves only
       // once all uploaders have finished.
       do
       {
         bool anyAlive = false;
         foreach (Thread thread in threadList)
         {
           if (thread.IsAlive)
           {
             anyAlive = true;
             break;
           }
         }
         if (anyAlive)
           Thread.Sleep(1);
         else
           break;
       }
       while (true);
       this.LogMessage("WriteFlash", "end");
     }
     catch (Exception ex)
     {
       this.LogMessage("WriteFlash", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The page text is cut to 17 characters and sent one byte per character with a zero terminator,
 /// so at most 18 bytes. For example, "3/12" sends 33 2F 31 32 00.
 /// </summary>
 public void SetPageNumber(string pageNumber)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("SetPageNumberString", "begin");
     try
     {
       if (pageNumber.Length > 17)
         pageNumber = pageNumber.Substring(0, 17);
       List<byte> commandData = new List<byte>();
       foreach (char ch in pageNumber)
         commandData.Add((byte) ch);
       commandData.Add((byte) 0);
       this.SendCommand(PadCommand.SetPageNumberString, commandData.ToArray(), 0);
       this.CheckResponse(PadCommand.SetPageNumberString, 0);
       this.LogMessage("SetPageNumberString", "end");
     }
     catch (Exception ex)
     {
       this.LogMessage("SetPageNumberString", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The payload is a zero byte followed by the count little-endian, so 300 becomes 00 2C 01; the
 /// reply is then checked.
 /// </summary>
 public void SetTransferRamValidBytes(ushort validBytes)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.TransferRamSetValidBytes, new byte[3]
     {
       (byte) 0,
       (byte) validBytes,
       (byte) (validBytes >> 8)
     }, 0);
     this.CheckResponse(PadCommand.TransferRamSetValidBytes, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Two feature reads follow the command. CheckResponse consumes the first to verify the echo and
 /// error code, then ReadResponse fetches a second whose bytes 3 to 6 hold the free space
 /// little-endian; 00 10 00 00 gives 4096.
 /// </summary>
 public uint GetRamFreeSpace()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("GetFreeBytesInRam", "begin");
     try
     {
       this.SendCommand(PadCommand.RamFreeSpace, new byte[0], 0);
       this.CheckResponse(PadCommand.RamFreeSpace, 0);
       byte[] response = this.ReadResponse(PadCommand.RamFreeSpace, 0);
       this.LogMessage("GetFreeBytesInRam", "end");
       return (uint) response[6] << 24 | (uint) response[5] << 16 | (uint) response[4] << 8 | (uint) response[3];
     }
     catch (Exception ex)
     {
       this.LogMessage("GetFreeBytesInRam", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The two-byte payload is the button value and 1 for enabled or 0 for disabled, acknowledged
 /// through CheckResponse.
 /// </summary>
 public void SetButtonEnabled(StepOverButtons button, bool enabled)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.SetButtonEnabledState, new byte[2]
     {
       (byte) button,
       (byte) (enabled ? 1 : 0)
     }, 0);
     this.CheckResponse(PadCommand.SetButtonEnabledState, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// X, Y, Width and Height are each sent as 16 bits little-endian, so only their low 16 bits
 /// survive; a Width of 640 becomes 80 02.
 /// </summary>
 public void SetSignatureRectangle(Rectangle rectangle)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.CreateSignatureRectangle, new byte[8]
     {
       (byte) rectangle.X,
       (byte) (rectangle.X >> 8),
       (byte) rectangle.Y,
       (byte) (rectangle.Y >> 8),
       (byte) rectangle.Width,
       (byte) (rectangle.Width >> 8),
       (byte) rectangle.Height,
       (byte) (rectangle.Height >> 8)
     }, 0);
     this.CheckResponse(PadCommand.CreateSignatureRectangle, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Reads straight from the primary stream into the whole buffer and returns the count
 /// FileStream.Read reports, bypassing GetPacketReport.
 /// </summary>
 public int ReadFromDevice(byte[] buffer)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     return this.streams[0].Read(buffer, 0, buffer.Length);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the request and reads a single feature report without CheckResponse, so no echo or error
 /// byte is verified. Byte 3 of that report is returned as the UserClicked value.
 /// </summary>
 public UserClicked GetUserInput()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.GetUserInput, new byte[0], 0);
     return (UserClicked) this.ReadResponse(PadCommand.GetUserInput, 0)[3];
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Typed wrapper that forwards the query's numeric value as the status index.
 /// </summary>
 public byte GetStatus(StatusQuery query) => this.GetStatusByte((byte) query);
 /// <summary>
 /// Each call sends a fresh GetStatus command and reads a whole feature report, then returns the
 /// byte at index, so reading several status bytes costs one round trip each. An index past the
 /// report's end throws IndexOutOfRangeException.
 /// </summary>
 public byte GetStatusByte(byte index)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.GetStatus, new byte[0], 0);
     return this.ReadResponse(PadCommand.GetStatus, 0)[(int) index];
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// The payload is five zero bytes followed by the hash; unlike most commands here, no reply is
 /// read afterwards.
 /// </summary>
 public void SetPreliminaryDocumentHash(byte[] hash)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("SetDocumentHash", "begin");
     try
     {
       List<byte> byteList = new List<byte>(new byte[5]);
       byteList.AddRange(hash);
       this.SendCommand(PadCommand.SetPreliminaryDocumentHash, byteList.ToArray(), 0);
       this.LogMessage("SetDocumentHash", "end");
     }
     catch (Exception ex)
     {
       this.LogMessage("SetDocumentHash", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Same layout as SetPreliminaryDocumentHash, five zero bytes then the hash, sent under the
 /// final-hash command, again without reading a reply.
 /// </summary>
 public void SetFinalDocumentHash(byte[] hash)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("SetFinalDocumentHash", "begin");
     try
     {
       List<byte> byteList = new List<byte>(new byte[5]);
       byteList.AddRange(hash);
       this.SendCommand(PadCommand.SetFinalDocumentHash, byteList.ToArray(), 0);
       this.LogMessage("SetFinalDocumentHash", "end");
     }
     catch (Exception ex)
     {
       this.LogMessage("SetFinalDocumentHash", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Reads one feature report after the command: the width comes from bytes 3 and 4, the height from
 /// bytes 5 and 6, both little-endian. For example, 20 03 E0 01 gives 800 by 480.
 /// </summary>
 public Size GetBitmapSize()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("ReadBitmapParameter", "begin");
     try
     {
       this.SendCommand(PadCommand.ReadBitmapParameter, new byte[0], 0);
       byte[] response = this.ReadResponse(PadCommand.ReadBitmapParameter, 0);
       this.LogMessage("ReadBitmapParameter", "end");
       return new Size((int) response[4] << 8 | (int) response[3], (int) response[6] << 8 | (int) response[5]);
     }
     catch (Exception ex)
     {
       this.LogMessage("ReadBitmapParameter", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the mode and its parameter as two bytes and checks the acknowledgement;
 /// SetModeWithParameter follows it with WaitForMode.
 /// </summary>
 private void SendMode(PadModes mode, byte parameter)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.Mode, new byte[2]
     {
       (byte) mode,
       parameter
     }, 0);
     this.CheckResponse(PadCommand.Mode, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// One-byte form of the mode command, used by SetMode before it waits for the status to change.
 /// </summary>
 private void SendMode(PadModes mode)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.Mode, new byte[1]{ (byte) mode }, 0);
     this.CheckResponse(PadCommand.Mode, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the mode, then blocks in WaitForMode until status byte 12 reports it or the retry limit
 /// throws. The lock is held for the whole wait, so other threads cannot reach the device
 /// meanwhile.
 /// </summary>
 public void SetMode(PadModes mode)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.SendMode(mode);
     this.WaitForMode(mode);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Same as SetMode but with an extra parameter byte, and the same blocking wait for the status to
 /// report the mode.
 /// </summary>
 public void SetModeWithParameter(PadModes mode, byte parameter)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.SendMode(mode, parameter);
     this.WaitForMode(mode);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Starts a transfer-RAM read at the given offset, sent as a zero byte and the offset
 /// little-endian, without reading a reply; ReadTransferRam collects the data.
 /// </summary>
 private void RequestTransferRamRead(ushort offset)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.ReadTransferRam, new byte[3]
     {
       (byte) 0,
       (byte) offset,
       (byte) (offset >> 8)
     }, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the clear command with an empty payload and reads no reply.
 /// </summary>
 public void ClearTransferRam()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.ClearTransferRam, new byte[0], 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the source as a single payload byte and reads no reply.
 /// </summary>
 public void CopyDataToTransferRam(TransferSource source)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.SendCommand(PadCommand.CopyDataToTransferRam, new byte[1]
     {
       (byte) source
     }, 0);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// After the acknowledgement read, a second feature report holds the serial length at bytes 5 and
 /// 6 little-endian and the characters from byte 7, one byte per char. For example, a length of 04
 /// 00 reads bytes 7 to 10. A length reaching past the report throws IndexOutOfRangeException.
 /// </summary>
 public string ReadUsbSerialNumber()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage("GetUsbSerialNumber", "begin");
     try
     {
       this.SendCommand(PadCommand.ReadUsbSerialNumber, new byte[0], 0);
       this.CheckResponse(PadCommand.ReadUsbSerialNumber, 0);
       byte[] response = this.ReadResponse(PadCommand.ReadUsbSerialNumber, 0);
       ushort serialLength = (ushort) ((uint) response[6] << 8 | (uint) response[5]);
       StringBuilder stringBuilder = new StringBuilder();
       for (int index = 0; (int) index < (int) serialLength; ++index)
         stringBuilder.Append((char) response[7 + index]);
       this.LogMessage("GetUsbSerialNumber", "end");
       return stringBuilder.ToString();
     }
     catch (Exception ex)
     {
       this.LogMessage("GetUsbSerialNumber", ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Requests a read from offset 0, then reads feature reports until one carries a byte count of
 /// zero in bytes 5 and 6. From each report it appends that many bytes starting at index 7, so
 /// counts of 58, 20 and then 0 give 78 bytes. An immediate zero count returns an empty array.
 /// </summary>
 public byte[] ReadTransferRam()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.RequestTransferRamRead((ushort) 0);
     List<byte> byteList = new List<byte>();
     while (true)
     {
       byte[] response = this.ReadResponse(PadCommand.ReadTransferRam, 0);
       ushort byteCount = (ushort) ((uint) response[6] << 8 | (uint) response[5]);
       if (byteCount == (ushort) 0)
         break;
       for (int index = 0; (int) index < (int) byteCount; ++index)
         byteList.Add(response[7 + index]);
     }
     return byteList.ToArray();
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// After the acknowledgement read, decodes four little-endian 32-bit values at bytes 5 to 8, 9 to
 /// 12, 13 to 16 and 17 to 20, plus up to three characters from bytes 21 to 23, stopping at the
 /// first zero. The two hash values are printed as eight hex digits, so a value of 0xABCD appears
 /// as 0x0000ABCD.
 /// </summary>
 public string GetVersionInfo()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage(nameof (GetVersionInfo), "begin");
     try
     {
       PadCommand command = PadCommand.ReadVersion;
       this.SendCommand(command, new byte[0], 0);
       this.CheckResponse(command, 0);
       byte[] response = this.ReadResponse(command, 0);
       int firstBuild = (int) response[8] << 24 | (int) response[7] << 16 | (int) response[6] << 8 | (int) response[5];
       int secondBuild = (int) response[12] << 24 | (int) response[11] << 16 | (int) response[10] << 8 | (int) response[9];
       int firstHash = (int) response[16] << 24 | (int) response[15] << 16 | (int) response[14] << 8 | (int) response[13];
       int secondHash = (int) response[20] << 24 | (int) response[19] << 16 | (int) response[18] << 8 | (int) response[17];
       char[] chArray = new char[3]
       {
         (char) response[21],
         (char) response[22],
         (char) response[23]
       };
       StringBuilder stringBuilder = new StringBuilder();
       for (int index = 0; index < chArray.Length; ++index)
       {
         char ch = chArray[index];
         if ((int) ch != 0)
           stringBuilder.Append(ch);
         else
           break;
       }
       this.LogMessage(nameof (GetVersionInfo), "end");
       return string.Format("Build: {0}, {1}, {2}, Hash: 0x{3:X8}, 0x{4:X8}", firstBuild, secondBuild, stringBuilder, firstHash, secondHash);
     }
     catch (Exception ex)
     {
       this.LogMessage(nameof (GetVersionInfo), ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Reads one feature report for the command and requires byte 1 to echo the command code and byte
 /// 2 to be zero. A nonzero byte 2 becomes a StepOverSignPadException whose message is that value's
 /// ErrorCode name, or its number when the enum does not define it.
 /// </summary>
 private void CheckResponse(PadCommand command, int deviceIndex)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     byte[] response = this.ReadResponse(command, deviceIndex);
     if ((int) response[1] != (int) (byte) command)
       throw new StepOverSignPadException("Wrong receive report id received.");
     if ((int) response[2] != 0)
       throw new StepOverSignPadException(((ErrorCode) response[2]).ToString());
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Reads status byte 13 and sends the orientation command only when that byte differs from 1 for
 /// true or 0 for false, so repeating the current orientation sends nothing. It then sleeps 50 ms
 /// either way and reads no reply.
 /// </summary>
 public void SetOrientation(bool orientation)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     byte value = orientation ? (byte) 1 : (byte) 0;
     if ((int) this.GetStatusByte((byte) 13) != (int) value)
       this.SendCommand(PadCommand.SetOrientation, new byte[1]{ value }, 0);
     Thread.Sleep(50);
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Sends the value 13, cast to PadCommand, as the command code with the orientation byte. It skips
 /// the status comparison and the pause used by SetOrientation.
 /// </summary>
 public void SendOrientationRaw(bool orientation) => this.SendCommand((PadCommand) 13, new byte[1]
 {
   orientation ? (byte) 1 : (byte) 0
 }, 0);
 /// <summary>
 /// Sends the reset command with an empty payload and reads no reply; the locking and
 /// initialization check happen inside SendCommand.
 /// </summary>
 public void Reset() => this.SendCommand(PadCommand.Reset, new byte[0], 0);
 /// <summary>
 /// Disposes every stream, then every handle, and clears both lists. It does not check
 /// initialization, so it can run after a partial Open or more than once.
 /// </summary>
 public void CloseConnections()
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     foreach (IDisposable disposable in this.streams)
       disposable.Dispose();
     this.streams.Clear();
     foreach (IDisposable disposable in this.handles)
       disposable.Dispose();
     this.handles.Clear();
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 public StepOverSignPadDeviceType GetDeviceType()
 {
   return this.deviceType;
 }
 /// <summary>
 /// Issues a HID get-feature request on the primary handle and returns the report the device fills
 /// in. The 65-byte request buffer holds report ID 0 at byte 0 and the command at byte 1.
 /// deviceIndex appears only in the log text, and an empty handle list or a closed primary handle
 /// throws StepOverSignPadException.
 /// </summary>
 public byte[] ReadResponse(PadCommand command, int deviceIndex)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage(string.Format("Request {0:X}/{0}, deviceId {1}", command, deviceIndex), "begin");
     try
     {
       if (this.handles.Count <= 0 || this.handles[0].IsClosed)
         throw new StepOverSignPadException("Device is not connected.");
       List<byte> report = new List<byte>() { (byte) 0, (byte) command };
       int count = report.Count;
       for (int index = 0; index < 65 - count; ++index)
         report.Add((byte) 0);
       byte[] featureReport = Hid.GetFeatureReport(this.handles[0], report.ToArray());
       this.LogMessage(string.Format("Request {0:X}/{0}, deviceId {1}, length {2}", command, deviceIndex, featureReport.Length), "end");
       return featureReport;
     }
     catch (Exception ex)
     {
       this.LogMessage(string.Format("Request {0:X}/{0}, deviceId {1}", command, deviceIndex), ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
 /// <summary>
 /// Builds the set-feature report as report ID 0, the command byte and the payload, zero-padded to
 /// 65 bytes, and sends it on the handle at deviceIndex. For example, a 2-byte payload gives 4
 /// bytes plus 61 zeros. A payload over 63 bytes gets no padding, and the report grows past 65
 /// bytes.
 /// </summary>
 public void SendCommand(PadCommand command, byte[] data, int deviceIndex)
 {
   StepOverSignPadHidDevice syncRoot = this;
   bool lockTaken = false;
   try
   {
     Monitor.Enter(syncRoot, ref lockTaken);
     this.EnsureInitialized();
     this.LogMessage(string.Format("Send report {0:X}/{0}, deviceId {1}, length {2}", command, deviceIndex, data.Length), "begin");
     try
     {
       List<byte> report = new List<byte>() { (byte) 0, (byte) command };
       report.AddRange(data);
       int count = report.Count;
       for (int index = 0; index < 65 - count; ++index)
         report.Add((byte) 0);
       Hid.HidD_SetFeature(this.handles[deviceIndex], report.ToArray(), report.Count);
       this.LogMessage(string.Format("Send report {0:X}/{0}, deviceId {1}", command, deviceIndex), "end");
     }
     catch (Exception ex)
     {
       this.LogMessage(string.Format("Send report {0:X}/{0}, deviceId {1}", command, deviceIndex), ex.ToString());
       throw;
     }
   }
   finally
   {
     if (lockTaken)
       Monitor.Exit(syncRoot);
   }
 }
}
