/*
 * Switches an Android USB device into accessory mode, opens WinUSB handles on it, and exchanges
 * length-prefixed messages over its bulk pipes. Callers run EnsureAccessoryMode first, which
 * stores the connection settings, and then Connect, which finds the interface and its pipes,
 * starts the reading thread and performs the public key exchange. The reading loop rebuilds
 * messages from raw pipe reads, decodes them and raises them to handlers registered through
 * AddDataReceived. SendAndReceiveAsync pairs one send with the first reply carrying the same
 * request id. Disconnect stops the thread and releases every handle, and the connection fields are
 * shared between all of these methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using quateza.Sdk.Biometric;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Utilities.Native;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Native.Exceptions;
using Microsoft.Win32.SafeHandles;
using Resource = quateza.Sdk.Resource;

internal sealed partial class AccessoryConnection
{
  #region Fields (=Mitglieder)

  /// <summary>
  /// What connection settings were used to open the USB during <see cref="EnsureAccessoryMode" />. 
  /// </summary>
  private HidConnectionSettings _hidConnectionSettings;

  /// <summary>
  /// While a connection was done to this USB.
  /// </summary>
  private SafeFileHandle _safeFileHandle;

  /// <summary>
  /// WinUSB handle of the device's first interface.
  /// </summary>
  private IntPtr _deviceHandleControl = IntPtr.Zero;

  /// <summary>
  /// WinUSB handle of the interface that holds the bulk pipes.
  /// </summary>
  private IntPtr _deviceHandleBulk = IntPtr.Zero;

  /// <summary>
  /// Considering <see cref="_deviceHandleBulk" />, this is the <see cref="WINUSB_PIPE_INFORMATION" /> where 
  /// the USB writes data to the host. 
  /// </summary>
  private WINUSB_PIPE_INFORMATION? _pipeInformationAccessoryOut;

  /// <summary>
  /// Considering <see cref="_deviceHandleBulk" />, this is the <see cref="WINUSB_PIPE_INFORMATION" /> where 
  /// the host write data to the USB device.
  /// </summary>
  private WINUSB_PIPE_INFORMATION? _pipeInformationAccessoryIn;

  /// <summary>
  /// See <see cref="GetName2" />.
  /// </summary>
  private string _name;

  /// <summary>
  /// See <see cref="GetDescription" />.
  /// </summary>
  private string _description;

  /// <summary>
  /// Incrementing id, see <see cref="GetIncrementingId" />.
  /// </summary>
  private int _lastIncrementingId;

  /// <summary>
  /// Data read from the accessory, which does not yet form a complete message.
  /// </summary>
  private byte[] _unfinishedReadData;

  /// <summary>
  /// Thread, which contiously tries to read USB data from the signature tablet.
  /// </summary>
  private readonly WorkerThread _workerReadingThread;

  /// <summary>
  /// Taken by EnsureAccessoryMode, Connect, Disconnect, GetIncrementingId and SendAccessoryData.
  /// ReadingThreadLoopMethod does not take it, so incoming data can still be delivered while
  /// Connect holds the lock and waits for the device information.
  /// </summary>
  private readonly object _lockAccessoryData = new object();

  /// <summary>
  /// <see cref="UsbEncryption" />.
  /// </summary>
  private readonly UsbEncryption _usbEncryption;

  /// <summary>
  /// Handlers informed about data received from the accessory, see <see cref="AddDataReceived" />.
  /// </summary>
  private EventHandler<KeyValuePair<int, AbstractAccessoryData>> _readAccessoryData;
  #endregion Fields (=Mitglieder)

  #region Constructors (Konstruktoren)

  /// <summary>
  /// Constructor, see <see cref="AccessoryConnection" />
  /// </summary>
  public AccessoryConnection()
  {
    // The loop method is attached once, here, but the thread only starts in Connect, after the
    // pipes are known.
    _usbEncryption = new UsbEncryption();
    _workerReadingThread = new WorkerThread();
    _workerReadingThread.LoopMethod += ReadingThreadLoopMethod;
  }

  #endregion Constructors (Konstruktoren)

  #region Methods (=Methoden)

  /// <summary>
  /// Adds eventhandler <paramref name="eventHandler" /> to be informed about incoming
  /// <see cref="AbstractAccessoryData" /> from the accessory.
  /// </summary>
  public void AddDataReceived(EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler)
  {
    // Adds without a lock. It reads the current delegate, builds the combined list, and stores it
    // only if the field still holds the value that was read. If another thread changed the field
    // in between, it retries with that newer value.
    EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandlerOld;
    EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandlerTemp = _readAccessoryData;
    do
    {
      eventHandlerOld = eventHandlerTemp;
      var interlockedValue = (EventHandler<KeyValuePair<int, AbstractAccessoryData>>)Delegate.Combine(eventHandlerOld, eventHandler);
      eventHandlerTemp = Interlocked.CompareExchange(ref _readAccessoryData, interlockedValue, eventHandlerOld);
    } while ((object)eventHandlerOld != (object)eventHandlerTemp);
  }

  /// <summary>
  /// Mirrors AddDataReceived but uses Delegate.Remove. Removing a handler that is not in the list
  /// leaves the list as it was.
  /// </summary>
  public void RemoveDataReceived(EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler)
  {
    EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandlerOld;
    EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandlerTemp = _readAccessoryData;
    do
    {
      eventHandlerOld = eventHandlerTemp;
      var interlockedValue = (EventHandler<KeyValuePair<int, AbstractAccessoryData>>)Delegate.Remove(eventHandlerOld, eventHandler);
      eventHandlerTemp = Interlocked.CompareExchange(ref _readAccessoryData, interlockedValue, eventHandlerOld);
    } while ((object)eventHandlerOld != (object)eventHandlerTemp);
  }

  public string GetName2()
  {
    return _name;
  }

  private void SetName(string name)
  {
    _name = name;
  }

  public string GetDescription()
  {
    return _description;
  }

  private void SetDescription(string description)
  {
    _description = description;
  }

  /// <summary>
  /// Requires all eight pieces of state. EnsureAccessoryMode supplies the settings and Connect
  /// supplies the rest, so the result is false between the two calls and after Disconnect.
  /// </summary>
  public bool IsConnected()
  {
    return (null != _hidConnectionSettings &&
      null != _safeFileHandle &&
      !_safeFileHandle.IsInvalid &&
      !_safeFileHandle.IsClosed &&
      _deviceHandleControl != IntPtr.Zero &&
      _deviceHandleBulk != IntPtr.Zero &&
      _pipeInformationAccessoryIn != null &&
      _pipeInformationAccessoryOut != null);
  }

  /// <summary>
  /// Acts only when non-null settings are passed in and none are stored yet; otherwise it returns
  /// false at the end. A path that already belongs to an accessory-mode device is stored as is. Any
  /// other path is sent the accessory identification strings and the start request, and the method
  /// then polls for the device to come back.
  /// </summary>
  public bool EnsureAccessoryMode(ref HidConnectionSettings hidConnectionSettings)
  {
    lock (_lockAccessoryData)
      if (hidConnectionSettings != null && _hidConnectionSettings == null)
      {
        var isAndroidUsbAccessoryDevice = WellKnownAndroidUsbDevice.AreHidConnectionSettingsForAccessoryMode(hidConnectionSettings.HidPath);
        var isDeviceInAccessoryMode = null != DeviceDetector.DetectAndroidUsbDeviceInAccessoryMode();

        // The path must agree with detection. For example, if the path is not an accessory-mode
        // path but an accessory-mode device is already detected, the method returns false and
        // stores nothing.
        if (isAndroidUsbAccessoryDevice != isDeviceInAccessoryMode)
          return false;

        if (!isAndroidUsbAccessoryDevice)
        {
          SafeFileHandle safeFileHandle = null;
          IntPtr tempUsbAccessoryDeviceHandleControl = IntPtr.Zero;

          try
          {
            safeFileHandle = Hid.CreateHandleForDeviceAccess(hidConnectionSettings.HidPath);
            WinUsb.WinUsb_Initialize(safeFileHandle, out tempUsbAccessoryDeviceHandleControl);
            // Each identifier goes over a temporary control handle, and all of them go before the
            // start request. The serial number slot is sent last, in the finally block below.
            AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Manufacturer, Strings.ManufacturerSentToAccessory);
            AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.ModelName, Strings.ModelNameSentToAccessory);
            AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Description, Strings.DescriptionSentToAccessory);
            AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Version, Strings.VersionSentToAccessory);
            AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Uri, Strings.UriSentToAccessory);
            // The configured version string is the fallback. The finally block sends the serial
            // number even if reading the assembly version throws.
            var version = Strings.VersionSentToAccessory;

            try
            {
              version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
            catch
            {
            }
            finally
            {
              AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(tempUsbAccessoryDeviceHandleControl, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.SerialNumber, version);
            }

            var asked = AndroidOpenAccessoryProtocol.AskDeviceToStartInAccessoryMode(tempUsbAccessoryDeviceHandleControl);
            if (asked)
            {
              // Starting at -1 with a post-increment, the test runs for -1, 0, 1, 2 and 3. That
              // gives at most five sleeps of 150 ms, about 750 ms in all, before giving up.
              var loops = -1;

              while (_hidConnectionSettings == null && loops++ <= 3)
              {
                Thread.Sleep(150);
                _hidConnectionSettings = DeviceDetector.DetectAndroidUsbDeviceInAccessoryMode();
              }

              // The ref argument gets the detected settings, which stay null if the device never
              // reappeared. The method still returns true in that case, and Connect then throws
              // because no settings are stored.
              hidConnectionSettings = _hidConnectionSettings;
            }

            return asked;

          }
          catch (Exception ex)
          {
            // Every failure, including one from the identifier requests, is wrapped together with
            // the path that was used.
            throw new AccessoryException(Strings.Exception_UsbDeviceRequestToConnectAccessory1 + hidConnectionSettings?.HidPath + Strings.Exception_UsbDeviceRequestToConnectAccessory2, ex);
          }
          finally
          {
            // The temporary handles are always released, because the device comes back as a new
            // one in accessory mode.
            safeFileHandle?.Dispose();
            if (tempUsbAccessoryDeviceHandleControl != IntPtr.Zero)
              WinUsb.WinUsb_Free(tempUsbAccessoryDeviceHandleControl);
          }
        }

        // Reached only for a path that is already in accessory mode, which is kept without any
        // requests being sent.
        _hidConnectionSettings = hidConnectionSettings;
        return true;
      }

    return false;
  }

  /// <summary>
  /// If a connection already exists, setup is skipped, but the key exchange and the device
  /// information read still run every time.
  /// </summary>
  public void Connect(ref DeviceInformation deviceInformation)
  {
    lock (_lockAccessoryData)
    {
      if (_hidConnectionSettings == null)
        throw new AccessoryException(Strings.Exception_UsbDeviceRequestAccessoryInformationNotConnected);

      if (!IsConnected())
        try
        {
          _safeFileHandle = Hid.CreateHandleForDeviceAccess(_hidConnectionSettings.HidPath);
          WinUsb.WinUsb_Initialize(_safeFileHandle, out _deviceHandleControl);
          // 1033 is the English (United States) language id. Only bNumInterfaces and
          // bConfigurationValue of the result are used below.
          WinUsb.WinUsb_GetDescriptor(_deviceHandleControl, 0x00, out USB_CONFIGURATION_DESCRIPTOR deviceDescriptor, out var descriptorLength, 1033);

          var usbDeviceHandle = _deviceHandleControl;
          var usbInterfaceDescriptor = new USB_INTERFACE_DESCRIPTOR();
          // Interface 0 uses the control handle, and each later interface is opened with
          // GetAssociatedInterface at index interfaceNumber - 1. Before it is replaced, the
          // previous associated handle is freed, but the control handle never is. For example,
          // with three interfaces and a match at interface 1, the handle from associated index 0
          // is kept. With zero interfaces the loop does nothing, and the control handle becomes
          // the bulk handle.
          for (var interfaceNumber = 0; interfaceNumber < deviceDescriptor.bNumInterfaces; interfaceNumber++)
          {
            if (interfaceNumber > 0)
            {
              if (usbDeviceHandle != _deviceHandleControl)
                WinUsb.WinUsb_Free(usbDeviceHandle);
              WinUsb.WinUsb_GetAssociatedInterface(_deviceHandleControl, (byte)(interfaceNumber - 1), out usbDeviceHandle);
            }

            WinUsb.WinUsb_QueryInterfaceSettings(usbDeviceHandle, 0, out usbInterfaceDescriptor);

            // Class and subclass 0xFF mark a vendor-specific interface; only one that has a string
            // descriptor index is looked up by name.
            if (usbInterfaceDescriptor.bInterfaceClass == 0xFF
                && usbInterfaceDescriptor.bInterfaceSubClass == 0xFF
                && usbInterfaceDescriptor.iInterface > 0)
            {
              var interfaceName = WinUsb.WinUsb_GetDescriptor(_deviceHandleControl, usbInterfaceDescriptor.iInterface, 1033);
              if (null != interfaceName
                && interfaceName.Equals(Strings.AdbInterface, StringComparison.InvariantCultureIgnoreCase))
                break;
            }

            // Reached on the last interface only when no match broke out of the loop earlier.
            if (interfaceNumber == deviceDescriptor.bNumInterfaces - 1)
              throw new AccessoryException(Strings.Exception_UsbDeviceRequestAccessoryInformationUsbConnection);
          }

          // This may be the control handle itself when interface 0 matched, and Disconnect relies
          // on that to avoid freeing it twice.
          _deviceHandleBulk = usbDeviceHandle;

          // 0x09 is the USB standard SET_CONFIGURATION request. It carries the configuration value
          // and the matched interface number, with no data buffer.
          var setupPacket = new WINUSB_SETUP_PACKET { Request = 0x09, Value = deviceDescriptor.bConfigurationValue, Index = usbInterfaceDescriptor.bInterfaceNumber, Length = 1 };
          var transferredBytes = UInt32.MinValue;
          WinUsb.WinUsb_ControlTransfer(_deviceHandleBulk, setupPacket, new byte[] { }, UInt32.MinValue, ref transferredBytes, IntPtr.Zero);

          var winPipeUsbInformations = new WINUSB_PIPE_INFORMATION[usbInterfaceDescriptor.bNumEndpoints];
          // Only bulk pipes are kept. Bit 0x80 of the endpoint address marks device-to-host, which
          // is the reading pipe; all other bulk pipes are used for writing. If several bulk pipes
          // share a direction, the last one queried wins.
          for (byte queryPipeIndex = 0; queryPipeIndex < usbInterfaceDescriptor.bNumEndpoints; queryPipeIndex++)
          {
            WinUsb.WinUsb_QueryPipe(_deviceHandleBulk, 0, queryPipeIndex, out var pipeInformation);
            winPipeUsbInformations[queryPipeIndex] = pipeInformation;

            if (USBD_PIPE_TYPE.UsbdPipeTypeBulk == pipeInformation.PipeType)
            {
              var pipeTransferIsNotWriteOnly = (pipeInformation.PipeId & 0x80) != 0;

              // Set on both directions before the direction-specific policies.
              WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.RESET_PIPE_ON_RESUME, (byte)1);

              if (pipeTransferIsNotWriteOnly)
              {
                _pipeInformationAccessoryOut = pipeInformation;
                // Policies for the reading pipe. After they are set, the flush discards data
                // WinUSB already holds for the pipe, so the reassembly buffer starts from a
                // message boundary.
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.AUTO_CLEAR_STALL, (byte)0);
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.IGNORE_SHORT_PACKETS, (byte)0);
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.ALLOW_PARTIAL_READS, (byte)1);
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.AUTO_FLUSH, (byte)0);
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.RAW_IO, (byte)0);
                WinUsb.WinUsb_FlushPipe(_deviceHandleBulk, pipeInformation.PipeId);
              }
              else
              {
                _pipeInformationAccessoryIn = pipeInformation;

                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.SHORT_PACKET_TERMINATE, (byte)0);
                // The timeout is in milliseconds, so a write the device does not accept fails
                // after 1250 ms. No transfer timeout is set on the reading pipe here.
                WinUsb.WinUsb_SetPipePolicy(_deviceHandleBulk, pipeInformation.PipeId, WINUSB_PIPE_POLICY.PIPE_TRANSFER_TIMEOUT, 1250);
              }

              WinUsb.WinUsb_ResetPipe(_deviceHandleBulk, pipeInformation.PipeId);
            }
          }

          // Subscribed on every successful setup and unsubscribed in Disconnect, so repeated
          // connect cycles do not stack handlers.
          _workerReadingThread.AfterCancelFromInside += ReadingThreadCanceledFromInside;
          _workerReadingThread.AfterCancelFromError += ThreadEndedWithError;
          _workerReadingThread.Start(ThreadPriority.Normal, true);
        }
        catch (Exception ex)
        {
          // Frees any partly opened handles, and also clears the settings, so EnsureAccessoryMode
          // has to run again before a retry.
          Disconnect();
          throw new AccessoryException(Strings.Exception_UsbDeviceRequestAccessoryInformation, ex);
        }

      // The task is started before the key is sent, so the reply cannot arrive before anything is
      // waiting for it.
      var deviceInformationTask = ReadDeviceInformationAsync();
      // The local public key is sent as its encoded affine X and Y coordinates, and the request id
      // is discarded. The device's own key comes back through the reading loop, which hands it to
      // _usbEncryption.
      SendAccessoryData(new ExchangeEncryptionPublicKeyAccessoryData(_usbEncryption?.GetPublicKey().Q.AffineXCoord.GetEncoded(), _usbEncryption?.GetPublicKey().Q.AffineYCoord.GetEncoded()), out _);
      // Blocks while the lock is held, which works because the reading thread does not need that
      // lock to deliver data.
      deviceInformation = deviceInformationTask.ConfigureAwait(false).GetAwaiter().GetResult();
    }
  }

  public void Disconnect()
  {
    lock (_lockAccessoryData)
    {
      try
      {
        _workerReadingThread.AfterCancelFromInside -= ReadingThreadCanceledFromInside;
        _workerReadingThread.AfterCancelFromError -= ThreadEndedWithError;
        // Handlers are detached before stopping, so an error raised while stopping is not
        // reported. Errors from stopping are ignored so that the handles below are always
        // released.
        _workerReadingThread.Stop(1000);
      }
      catch
      {
      }

      SetDescription(null);
      SetName(null);
      _hidConnectionSettings = null;
      _safeFileHandle?.Dispose();

      // Compared before either field is cleared. When both fields hold the same handle, it is
      // freed only once.
      var control = _deviceHandleControl == _deviceHandleBulk;
      if (_deviceHandleControl != IntPtr.Zero)
      {
        WinUsb.WinUsb_Free(_deviceHandleControl);
        _deviceHandleControl = IntPtr.Zero;
      }

      if (!control && _deviceHandleBulk != IntPtr.Zero)
      {
        WinUsb.WinUsb_Free(_deviceHandleBulk);
        _deviceHandleBulk = IntPtr.Zero;
      }
      else
      {
        _deviceHandleBulk = IntPtr.Zero;
      }

      _pipeInformationAccessoryOut = null;
      _pipeInformationAccessoryIn = null;
      _unfinishedReadData = null;
    }
  }

  /// <summary>
  /// Incrementing id, used in <see cref="SendAccessoryData" />.
  /// </summary>
  private int GetIncrementingId()
  {
    // Values cycle from 1 to 999. For example, after 999 the increment reaches 1000, which is
    // reset to 1, and 0 is never returned once sending has started.
    lock (_lockAccessoryData)
    {
      _lastIncrementingId++;

      if (_lastIncrementingId >= 1000)
        _lastIncrementingId = 1;

      return _lastIncrementingId;
    }
  }

  /// <summary>
  /// The frame is a 12-byte header followed by the payload. The header holds the request id, the
  /// type id and the payload length, each as four little-endian bytes. For example, id 5, a type
  /// value of 2 and a 3-byte payload give 05 00 00 00 02 00 00 00 03 00 00 00 and then the three
  /// payload bytes. It returns false with a null id only when there is no connection or no data.
  /// </summary>
  public bool SendAccessoryData<TAccessoryData>(TAccessoryData accessoryData, out int? encryptionRequestId) where TAccessoryData : AbstractAccessoryData
  {
    lock (_lockAccessoryData)
      if (IsConnected() && _pipeInformationAccessoryIn != null && accessoryData != null)
      {
        encryptionRequestId = GetIncrementingId();
        var rawBytes = accessoryData.ToBytes();

        var typeLengthContentLength = new byte[12];
        for (byte i = 0; i < 4; i++)
        {
          typeLengthContentLength[i] = (byte)((encryptionRequestId ?? 0) >> (i * 8));
          typeLengthContentLength[i + 4] = (byte)((int)accessoryData.TypeId >> (i * 8));
          typeLengthContentLength[i + 8] = (byte)(rawBytes.Length >> (i * 8));
        }

        var bytesToSend = typeLengthContentLength.Concat(rawBytes).ToArray();
        var result = false;
        var transferred = UInt32.MinValue;

        try
        {
          result = WinUsb.WinUsb_WritePipe(_deviceHandleBulk, _pipeInformationAccessoryIn.Value.PipeId, bytesToSend, (uint)bytesToSend.Length, out transferred, IntPtr.Zero);
        }
        catch (SdkNativeException ex)
        {
          throw new AccessoryException(Strings.Exception_UsbDeviceRequestUnknownError, ex);
        }

        // A failed or short write throws rather than returning false, so callers see false only
        // for the not-connected case.
        if (!result || transferred < bytesToSend.Length)
          throw new AccessoryException(Strings.Exception_UsbDeviceRequestUnknownError);

        // The writing pipe is reset after each successful write.
        WinUsb.WinUsb_ResetPipe(_deviceHandleBulk, _pipeInformationAccessoryIn.Value.PipeId);

        return result;
      }
    encryptionRequestId = null;
    return false;
  }

  /// <summary>
  /// Async waits up to 5s or until accessory replies with <typeparamref name="TAccessoryReadData" />. 
  /// However, regardless of count of <see cref="AbstractAccessoryData" /> received will 
  /// only use the first <typeparamref name="TAccessoryReadData" />. 
  /// </summary>
  public async Task<TAccessoryReadData> SendAndReceiveAsync<TAccessoryReadData, TAccessorySendData>(TAccessorySendData accessoryData, CancellationToken? token) where TAccessoryReadData : AbstractAccessoryData where TAccessorySendData : AbstractAccessoryData
  {
    var taskCompletionSource = new TaskCompletionSource<TAccessoryReadData>();
    // The 5000 ms timeout always applies, even when the caller passes its own token; whichever
    // cancels first ends the wait.
    var timeOutCancellationToken = new CancellationTokenSource(5000);
    var registeredCancellationToken = token ?? timeOutCancellationToken.Token;
    int? dataQueueId = null;

    registeredCancellationToken.Register(() => taskCompletionSource.TrySetCanceled(), false);
    timeOutCancellationToken.Token.Register(() => taskCompletionSource.TrySetCanceled(), false);

    // Registered before sending, so a fast reply is not missed. While dataQueueId is still null,
    // during the send, any message of the expected type is accepted. After that, only messages
    // whose key equals the request id are accepted, and only the first one sets the result.
    EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler = (sender, valuePair) =>
    {
      if (timeOutCancellationToken.Token.IsCancellationRequested || (token != null && token.Value.IsCancellationRequested))
        taskCompletionSource.TrySetCanceled();

      if (null == dataQueueId || valuePair.Key == dataQueueId)
        if (valuePair.Value is TAccessoryReadData readAccessorySimpleData)
          taskCompletionSource.TrySetResult(readAccessorySimpleData);
    };
    AddDataReceived(eventHandler);

    bool sent;
    try
    {
      sent = SendAccessoryData(accessoryData, out dataQueueId);
    }
    catch
    {
      // The handler is removed before a send exception is passed on, so no handler is left behind.
      RemoveDataReceived(eventHandler);
      throw;
    }

    if (sent)
    {
      // The continuation removes the handler whatever the outcome. Cancellation, whether by
      // timeout or by the caller's token, becomes an AccessoryException.
      return await taskCompletionSource.Task.ContinueWith(t =>
      {
        RemoveDataReceived(eventHandler);

        if (t.IsCanceled)
          throw new AccessoryException(Strings.Exception_UsbDeviceRequestCanceled);

        if (t.IsFaulted || t.Exception != null)
          throw new AccessoryException(Strings.Exception_UsbDeviceRequestFaulted, t.Exception);

        return t.Result;
      }).ConfigureAwait(false);
    }
    // Nothing was sent, so the caller gets null instead of an exception.
    RemoveDataReceived(eventHandler);
    return null;
  }

  /// <summary>
  /// Every cycle of <see cref="WorkerThread.LoopMethod" />, we try to read data from 
  /// the accessory, which is either from <see cref="AccessoryType.EncryptedSignaturePacketAccessoryData"/> or Clickable-Area clicked/<see cref="AccessoryType.ClickableAreaClickedAccessoryData"/> 
  /// or <see cref="AccessoryType.ExchangeEncryptionPublicKeyAccessoryData"/> or <see cref="AccessoryType.DeviceInformationAccessoryData"/>. The payload is sent
  /// to the handlers registered with <see cref="AddDataReceived" />.
  /// </summary>
  /// <param name="cancel">Always false.</param>
  private void ReadingThreadLoopMethod(out bool cancel)
  {
    // Never set to true, so this loop method itself never asks to stop; the loop ends through Stop
    // or through an exception.
    cancel = false;
    // Each read asks for at most 0x4000 (16384) bytes. A larger message arrives over several
    // cycles and is joined in _unfinishedReadData.
    var bufferSizeToFewProtectionByte = 0x4000;
    if (IsConnected() && null != _pipeInformationAccessoryOut)
    {
      var buffer = new byte[bufferSizeToFewProtectionByte];
      if (WinUsb.WinUsb_ReadPipe(_deviceHandleBulk, _pipeInformationAccessoryOut.Value.PipeId, buffer, (uint)buffer.Length, out var transferred, IntPtr.Zero))
      {
        var dataRead = new byte[transferred];
        Array.Copy(buffer, 0, dataRead, 0, transferred);
        // New bytes are appended after any bytes left over from earlier reads.
        _unfinishedReadData = null == _unfinishedReadData
          ? dataRead
          : _unfinishedReadData.Concat(dataRead).ToArray();

        // The 12-byte header must be complete first. For example, with 20 bytes buffered and a
        // header length of 10, 22 bytes are needed, so nothing is dispatched until a later read
        // adds more.
        if (null != _unfinishedReadData && _unfinishedReadData.Length >= 3L * sizeof(int))
        {
          var requestId = BitConverter.ToInt32(_unfinishedReadData, 0 * sizeof(int));
          var accessoryType = (AccessoryType)BitConverter.ToInt32(_unfinishedReadData, 1 * sizeof(int));
          var byteLength = BitConverter.ToInt32(_unfinishedReadData, 2 * sizeof(int));
          if (_unfinishedReadData.Length >= 3L * sizeof(int) + byteLength)
          {
            AbstractAccessoryData accessoryData;

            var out1 = new byte[byteLength];
            Array.Copy(_unfinishedReadData, 3L * sizeof(int), out1, 0, byteLength);

            // Exactly one message is removed per cycle. Bytes after it stay buffered and are
            // parsed only after the next successful read appends to them.
            if (_unfinishedReadData.Length == 3L * sizeof(int) + byteLength)
              _unfinishedReadData = null;
            else
            {
              var temp = new byte[_unfinishedReadData.Length - 3L * sizeof(int) - byteLength];
              Array.Copy(_unfinishedReadData, 3L * sizeof(int) + byteLength, temp, 0, temp.Length);
              _unfinishedReadData = temp;
            }

            switch (accessoryType)
            {
              case AccessoryType.DeviceInformationAccessoryData:
                accessoryData = new DeviceInformationAccessoryData(out1);
                break;

              case AccessoryType.EncryptedSignaturePacketAccessoryData:
                var encryptedSignaturePacketAccessoryData = new EncryptedSignaturePacketAccessoryData(out1);
                try
                {
                  // The decrypted bytes are cut back to the original packet length, dropping
                  // anything past it. If decryption or parsing throws, the message is still
                  // delivered, but DecryptedSignaturePacket is null.
                  var temp = _usbEncryption?.Decrypt(encryptedSignaturePacketAccessoryData.EncryptedSignaturePacket);
                  if (temp != null && temp.Length > encryptedSignaturePacketAccessoryData.OriginalSignaturePacketByteLength)
                    temp = temp.Take(encryptedSignaturePacketAccessoryData.OriginalSignaturePacketByteLength).ToArray();

                  encryptedSignaturePacketAccessoryData.DecryptedSignaturePacket = new AndroidSignaturePacket(temp);
                }
                catch
                {
                  encryptedSignaturePacketAccessoryData.DecryptedSignaturePacket = null;
                }

                accessoryData = encryptedSignaturePacketAccessoryData;
                break;

              case AccessoryType.ExchangeEncryptionPublicKeyAccessoryData:
                var exchangeEncryptionPublicKeyAccessoryData = new ExchangeEncryptionPublicKeyAccessoryData(out1);
                // Decryption of later signature packets depends on this key having been received.
                _usbEncryption?.ExchangePublicKey(exchangeEncryptionPublicKeyAccessoryData.EncryptionPublicKeyEllipticCurveX, exchangeEncryptionPublicKeyAccessoryData.EncryptionPublicKeyEllipticCurveY);

                accessoryData = exchangeEncryptionPublicKeyAccessoryData;
                break;

              case AccessoryType.ClickableAreaClickedAccessoryData:
                accessoryData = new ClickableAreaClickedAccessoryData(out1);
                break;
              default:
                // The bytes of the unknown message are already removed from the buffer, and the
                // exception leaves the loop method.
                throw new AccessoryException(Strings.Exception_UsbDeviceRequestUnknownAccessoryTypeReceived);
            }

            // Handlers run synchronously on the reading thread, keyed by the request id from the
            // header, which SendAndReceiveAsync matches against its own id.
            _readAccessoryData?.Invoke(this, new KeyValuePair<int, AbstractAccessoryData>(requestId, accessoryData));
          }
        }
      }
    }
  }

  /// <summary>
  /// If the reading loop was terminated by inside of the task itself, it gets informed with this event entry.
  /// </summary>
  private void ReadingThreadCanceledFromInside()
  {
  }

  /// <summary>
  /// If the reading loop ended with an error and no cancel was requested from outside 
  /// (<see cref="WorkerThread.IsCancelFromOutsideRequested" />), <see cref="AccessoryException" /> is thrown. 
  /// </summary>
  /// <param name="exception">The exception the reading loop ended with.</param>
  private void ThreadEndedWithError(Exception exception)
  {
    // When Stop was requested from outside, the error is dropped instead of being thrown again.
    if (!_workerReadingThread.IsCancelFromOutsideRequested())
      throw new AccessoryException(Resource.StringsWorker.Exception_Thread_ProcessingError, exception);
  }
  #endregion Methods (=Methoden)
}
