/*
 * Manages a USB link to an Android device used as an open accessory. TryOpenAccessory records
 * connection settings, and when the given path is not an accessory-mode path it first asks the
 * device to switch into accessory mode. InitializeDevice must come after it: it opens WinUSB
 * handles, finds the accessory interface, sets up the bulk pipes, starts a worker thread that runs
 * ReadLoop, then exchanges public keys and fetches device information. Outgoing messages carry a
 * 12-byte header holding request id, type id and payload length, which SendAccessoryData writes
 * and ReadLoop parses before raising dataReceived. ExchangeAccessoryDataAsync pairs a reply with
 * its request by id, and syncRoot guards the shared connection state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32.SafeHandles;
using quateza.Sdk;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection;
using quateza.Sdk.Biometric.Signature.Devices.AndroidUsbDevice.Native.Connection.Data;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Native;
using quateza.Sdk.Utilities.Native.Exceptions;

internal sealed partial class AccessoryConnection
{
	/// <summary>
	/// Non-null once an accessory path has been accepted. TryOpenAccessory refuses to run while it
	/// is set, and Disconnect clears it.
	/// </summary>
	private HidConnectionSettings hidConnectionSettings;

	private SafeFileHandle deviceHandle;

	/// <summary>
	/// Comes from WinUsb_Initialize. It may equal interfaceHandle when the accessory interface is
	/// the first one, which Disconnect checks so the handle is freed only once.
	/// </summary>
	private IntPtr winUsbHandle = IntPtr.Zero;

	private IntPtr interfaceHandle = IntPtr.Zero;

	private WINUSB_PIPE_INFORMATION? readPipe;

	private WINUSB_PIPE_INFORMATION? writePipe;

	/// <summary>
	/// A multicast delegate that AddDataHandler and RemoveDataHandler change without a lock.
	/// ReadLoop invokes it on the worker thread.
	/// </summary>
	private EventHandler<KeyValuePair<int, AbstractAccessoryData>> dataReceived;

	private readonly object syncRoot = new object();

	private readonly WorkerThread workerThread;

	private readonly UsbEncryption encryption;

	private string deviceName;

	private string serialNumber;

	/// <summary>
	/// Cycles through 1 to 999 via NextRequestId.
	/// </summary>
	private int requestCounter;

	/// <summary>
	/// Holds bytes kept between ReadLoop calls until a full frame has arrived. It is null when
	/// nothing is pending.
	/// </summary>
	private byte[] receiveBuffer;

	public AccessoryConnection()
	{
		encryption = new UsbEncryption();
		workerThread = new WorkerThread();
		// The worker thread calls ReadLoop on each iteration, but the thread is only started by
		// InitializeDevice.
		workerThread.LoopMethod += ReadLoop;
	}

	/// <summary>
	/// The compare-exchange loop retries whenever another thread changed dataReceived between the
	/// read and the swap, so no concurrent subscription is lost.
	/// </summary>
	public void AddDataHandler(EventHandler<KeyValuePair<int, AbstractAccessoryData>> handler)
	{
		EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler = dataReceived;
		EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<KeyValuePair<int, AbstractAccessoryData>> value = (EventHandler<KeyValuePair<int, AbstractAccessoryData>>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref dataReceived, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Uses the same lock-free retry loop as AddDataHandler, removing instead of combining.
	/// </summary>
	public void RemoveDataHandler(EventHandler<KeyValuePair<int, AbstractAccessoryData>> handler)
	{
		EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler = dataReceived;
		EventHandler<KeyValuePair<int, AbstractAccessoryData>> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<KeyValuePair<int, AbstractAccessoryData>> value = (EventHandler<KeyValuePair<int, AbstractAccessoryData>>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref dataReceived, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public string GetDeviceName()
	{
		return deviceName;
	}

	private void SetDeviceName(string value)
	{
		deviceName = value;
	}

	public string GetSerialNumber()
	{
		return serialNumber;
	}

	private void SetSerialNumber(string value)
	{
		serialNumber = value;
	}

	/// <summary>
	/// Requires recorded settings, a valid open file handle, both WinUSB handles and both pipes.
	/// </summary>
	public bool IsConnected()
	{
		if (hidConnectionSettings != null && deviceHandle != null && !deviceHandle.IsInvalid && !deviceHandle.IsClosed && winUsbHandle != IntPtr.Zero && interfaceHandle != IntPtr.Zero && readPipe.HasValue)
		{
			return writePipe.HasValue;
		}
		return false;
	}

	/// <summary>
	/// Returns false for null settings or when a path is already recorded. On a successful mode
	/// switch, settings is replaced through the ref with the newly detected accessory path.
	/// </summary>
	public bool TryOpenAccessory(ref HidConnectionSettings settings)
	{
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			if (settings == null || hidConnectionSettings != null)
			{
				return false;
			}
			bool isAccessoryMode = WellKnownAndroidUsbDevice.AreHidConnectionSettingsForAccessoryMode(settings.HidPath);
			bool accessoryDetected = DeviceDetector.DetectAndroidUsbDeviceInAccessoryMode() != null;
			// Continues only when exactly one of the two holds: the path is an accessory-mode
			// path, or an accessory-mode device is currently detected.
			if (isAccessoryMode == accessoryDetected)
			{
				return false;
			}
			if (!isAccessoryMode)
			{
				SafeFileHandle safeFileHandle = null;
				IntPtr accessoryWinUsbHandle = IntPtr.Zero;
				try
				{
					safeFileHandle = Hid.CreateHandleForDeviceAccess(settings.HidPath);
					WinUsb.WinUsb_Initialize(safeFileHandle, out accessoryWinUsbHandle);
					// The identification strings are sent over the temporary handle before the
					// device is asked to start in accessory mode.
					AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Manufacturer, "Quateza");
					AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.ModelName, "QuateZa Android Open Accessory");
					AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Description, "QuateZa Android Open Accessory Driver for Windows");
					AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Version, "1.0.0.0");
					AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.Uri, "http://quateza.com/products/androidtablet");
					// If the assembly version cannot be read, this fallback is used. The finally
					// block sends the serial-number identifier either way.
					string version = "0.0.0.0";
					try
					{
						version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
					}
					catch
					{
					}
					finally
					{
						AndroidOpenAccessoryProtocol.SetAndroidOpenAccessoryIdentifier(accessoryWinUsbHandle, AndroidOpenAccessoryProtocol.AndroidOpenAccessoryIdentifierType.SerialNumber, version);
					}
					bool started = AndroidOpenAccessoryProtocol.AskDeviceToStartInAccessoryMode(accessoryWinUsbHandle);
					if (started)
					{
						// Attempt starts at -1 and is compared before its post-increment, so the
						// check passes for -1, 0, 1, 2 and 3. That gives up to five polls 150 ms
						// apart, and the loop stops early once detection returns settings.
						int attempt = -1;
						while (hidConnectionSettings == null && attempt++ <= 3)
						{
							Thread.Sleep(150);
							hidConnectionSettings = DeviceDetector.DetectAndroidUsbDeviceInAccessoryMode();
						}
						// Settings may become null here if no accessory appeared, yet the method
						// still returns the value of started.
						settings = hidConnectionSettings;
					}
					return started;
				}
				catch (Exception ex)
				{
					throw new AccessoryException("Cannot detect android open accessory device \"" + settings?.HidPath + "\".", ex);
				}
				finally
				{
					// The temporary handles used for the mode switch are released whether the
					// switch succeeded or threw.
					safeFileHandle?.Dispose();
					if (accessoryWinUsbHandle != IntPtr.Zero)
					{
						WinUsb.WinUsb_Free(accessoryWinUsbHandle);
					}
				}
			}
			// When the path is already in accessory mode, it is simply recorded and nothing is
			// sent to the device.
			hidConnectionSettings = settings;
			return true;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public void InitializeDevice(ref DeviceInformation deviceInformation)
	{
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			// A path must already be recorded by TryOpenAccessory. If the link is already open,
			// the handle setup is skipped and only the key exchange and information request run.
			if (hidConnectionSettings == null)
			{
				throw new AccessoryException("Device is not connected, call Connect(ref TransportProtocolHidPath a) prior to usage.");
			}
			if (!IsConnected())
			{
				try
				{
					deviceHandle = Hid.CreateHandleForDeviceAccess(hidConnectionSettings.HidPath);
					WinUsb.WinUsb_Initialize(deviceHandle, out winUsbHandle);
					// 1033 is the US English language id used for descriptor strings.
					WinUsb.WinUsb_GetDescriptor(winUsbHandle, 0, out var configurationDescriptor, out var _, 1033);
					// The first interface is reached through winUsbHandle itself. Each later one
					// comes from WinUsb_GetAssociatedInterface on the previous handle.
					IntPtr currentInterfaceHandle = winUsbHandle;
					USB_INTERFACE_DESCRIPTOR interfaceDescriptor = default(USB_INTERFACE_DESCRIPTOR);
					for (int i = 0; i < configurationDescriptor.bNumInterfaces; i++)
					{
						if (i > 0)
						{
							WinUsb.WinUsb_GetAssociatedInterface(currentInterfaceHandle, 0, out currentInterfaceHandle);
						}
						WinUsb.WinUsb_QueryInterfaceSettings(currentInterfaceHandle, 0, out interfaceDescriptor);
						// The accessory interface is vendor-specific, with class and subclass
						// 0xFF, and has a string descriptor named AndroidAccessoryInterface.
						if (interfaceDescriptor.bInterfaceClass == byte.MaxValue && interfaceDescriptor.bInterfaceSubClass == byte.MaxValue && interfaceDescriptor.iInterface > 0)
						{
							string interfaceName = WinUsb.WinUsb_GetDescriptor(winUsbHandle, interfaceDescriptor.iInterface, 1033);
							if (interfaceName != null && interfaceName.Equals("AndroidAccessoryInterface", StringComparison.InvariantCultureIgnoreCase))
							{
								break;
							}
						}
						// Reaching the last interface without a match throws. With zero interfaces
						// the loop never runs and the handle stays winUsbHandle.
						if (i == configurationDescriptor.bNumInterfaces - 1)
						{
							throw new AccessoryException("Cannot find accessory interface description from device.");
						}
					}
					interfaceHandle = currentInterfaceHandle;
					WINUSB_SETUP_PACKET setupPacket = default(WINUSB_SETUP_PACKET);
					setupPacket.RequestType = 0;
					// Request type 0 with request 9 is the standard USB SET_CONFIGURATION request,
					// here given the configuration value from the descriptor.
					setupPacket.Request = 9;
					setupPacket.Value = configurationDescriptor.bConfigurationValue;
					setupPacket.Index = interfaceDescriptor.bInterfaceNumber;
					setupPacket.Length = 1;
					WINUSB_SETUP_PACKET request = setupPacket;
					uint lengthTransferred = 0u;
					WinUsb.WinUsb_ControlTransfer(interfaceHandle, request, new byte[0], 0u, ref lengthTransferred, IntPtr.Zero);
					WINUSB_PIPE_INFORMATION[] pipes = new WINUSB_PIPE_INFORMATION[interfaceDescriptor.bNumEndpoints];
					for (byte b = 0; b < interfaceDescriptor.bNumEndpoints; b++)
					{
						WinUsb.WinUsb_QueryPipe(interfaceHandle, 0, b, out var information);
						pipes[b] = information;
						if (information.PipeType != quateza.Sdk.Utilities.Native.USBD_PIPE_TYPE.UsbdPipeTypeBulk)
						{
							continue;
						}
						// Bit 7 of the endpoint address marks an IN endpoint, so that pipe becomes
						// the read pipe.
						bool isInPipe = (information.PipeId & 0x80) != 0;
						WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.RESET_PIPE_ON_RESUME, 1);
						if (isInPipe)
						{
							readPipe = information;
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.AUTO_CLEAR_STALL, 0);
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.IGNORE_SHORT_PACKETS, 0);
							// Partial reads are allowed so that ReadLoop receives whatever
							// arrived, up to its 16384-byte buffer, and reassembles frames itself.
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.ALLOW_PARTIAL_READS, 1);
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.AUTO_FLUSH, 0);
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.RAW_IO, 0);
							WinUsb.WinUsb_FlushPipe(interfaceHandle, information.PipeId);
						}
						else
						{
							writePipe = information;
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.SHORT_PACKET_TERMINATE, 0);
							// A write that takes longer than 1250 ms fails instead of blocking
							// while syncRoot is held.
							WinUsb.WinUsb_SetPipePolicy(interfaceHandle, information.PipeId, WINUSB_PIPE_POLICY.PIPE_TRANSFER_TIMEOUT, 1250u);
						}
						// Only bulk pipes are configured and reset. Other endpoints are recorded
						// in pipes but not used.
						WinUsb.WinUsb_ResetPipe(interfaceHandle, information.PipeId);
					}
					// The cancel handlers are attached before Start so that errors from the first
					// read are seen.
					workerThread.AfterCancelFromInside += OnCancelFromInside;
					workerThread.AfterCancelFromError += OnCancelFromError;
					workerThread.Start(ThreadPriority.Normal, runAsBackgroundThread: true);
				}
				catch (Exception ex)
				{
					// Disconnect releases whatever part of the setup succeeded before the error is
					// wrapped and rethrown.
					Disconnect();
					throw new AccessoryException("Cannot connect to device.", ex);
				}
			}
			// Sends the local public key coordinates and discards the request id. The device's key
			// arrives later through ReadLoop.
			SendAccessoryData(new ExchangeEncryptionPublicKeyAccessoryData(encryption?.GetPublicKey().Q.AffineXCoord.GetEncoded(), encryption?.GetPublicKey().Q.AffineYCoord.GetEncoded()), out int? _);
			// Blocks synchronously while holding syncRoot. The reply itself is delivered by
			// ReadLoop on the worker thread.
			deviceInformation = GetDeviceInformationAsync().ConfigureAwait(continueOnCapturedContext: false).GetAwaiter().GetResult();
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public void Disconnect()
	{
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			// A failure while stopping the worker is swallowed so that cleanup always continues.
			// Stop is given 1000 ms.
			try
			{
				workerThread.AfterCancelFromInside -= OnCancelFromInside;
				workerThread.AfterCancelFromError -= OnCancelFromError;
				workerThread.Stop(1000);
			}
			catch
			{
			}
			SetSerialNumber(null);
			SetDeviceName(null);
			hidConnectionSettings = null;
			deviceHandle?.Dispose();
			// This is computed before winUsbHandle is zeroed, since afterwards the two handles
			// could no longer be compared.
			bool sameHandle = winUsbHandle == interfaceHandle;
			if (winUsbHandle != IntPtr.Zero)
			{
				WinUsb.WinUsb_Free(winUsbHandle);
				winUsbHandle = IntPtr.Zero;
			}
			if (!sameHandle && interfaceHandle != IntPtr.Zero)
			{
				WinUsb.WinUsb_Free(interfaceHandle);
				interfaceHandle = IntPtr.Zero;
			}
			else
			{
				interfaceHandle = IntPtr.Zero;
			}
			readPipe = null;
			writePipe = null;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	/// <summary>
	/// Values run from 1 to 999 and never 0. After 999 the counter reaches 1000 and is reset to 1.
	/// Monitor is reentrant, so calling this from SendAccessoryData while holding syncRoot does not
	/// block.
	/// </summary>
	private int NextRequestId()
	{
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			requestCounter++;
			if (requestCounter >= 1000)
			{
				requestCounter = 1;
			}
			return requestCounter;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public bool SendAccessoryData<TAccessoryData>(TAccessoryData accessoryData, out int? accessoryId) where TAccessoryData : AbstractAccessoryData
	{
		object obj = syncRoot;
		bool lockTaken = false;
		try
		{
			Monitor.Enter(obj, ref lockTaken);
			if (accessoryData != null && IsConnected())
			{
				if (writePipe.HasValue)
				{
					accessoryId = NextRequestId();
					byte[] payload = accessoryData.ToBytes();
					// Each field is written low byte first. For example, id 5, type 3 and a
					// 20-byte payload give 05 00 00 00 03 00 00 00 14 00 00 00.
					byte[] header = new byte[12];
					for (int i = 0; i < 4; i++)
					{
						header[i] = (byte)((long)accessoryId >> i * 8);
						header[i + 4] = (byte)(accessoryData.TypeId >> i * 8);
						header[i + 8] = (byte)(payload.Length >> i * 8);
					}
					byte[] packet = header.Concat(payload).ToArray();
					bool result = false;
					uint lpNumberOfBytesWritten = 0u;
					try
					{
						result = WinUsb.WinUsb_WritePipe(interfaceHandle, writePipe.Value.PipeId, packet, (uint)packet.Length, out lpNumberOfBytesWritten, IntPtr.Zero);
					}
					catch (SdkNativeException ex)
					{
						throw new AccessoryException("Android accessory request cannot be pushed.", ex);
					}
					// A failed or short write throws, so a normal return is always true.
					if (!result || (ulong)lpNumberOfBytesWritten < (ulong)packet.Length)
					{
						throw new AccessoryException("Android accessory request was not transferred completely.");
					}
					// The write pipe is reset after every completed send.
					WinUsb.WinUsb_ResetPipe(interfaceHandle, writePipe.Value.PipeId);
					return result;
				}
				accessoryId = null;
				return false;
			}
			// Null data or a closed link returns false with a null id, without throwing.
			accessoryId = null;
			return false;
		}
		finally
		{
			if (lockTaken)
			{
				Monitor.Exit(obj);
			}
		}
	}

	public async Task<TAccessoryReadData> ExchangeAccessoryDataAsync<TAccessoryReadData, TAccessorySendData>(TAccessorySendData sendData, CancellationToken? cancellationToken) where TAccessoryReadData : AbstractAccessoryData where TAccessorySendData : AbstractAccessoryData
	{
		// A failed send yields null instead of an exception.
		if (!SendAccessoryData(sendData, out int? accessoryId))
		{
			return null;
		}
		TaskCompletionSource<TAccessoryReadData> completionSource = new TaskCompletionSource<TAccessoryReadData>();
		// The 5000 ms timeout cancels the wait only when the caller passes no token. If the caller
		// does pass one, the timeout is checked only when a message arrives.
		CancellationTokenSource timeoutSource = new CancellationTokenSource(5000);
		(cancellationToken ?? timeoutSource.Token).Register(() => completionSource.TrySetCanceled(), false);
		EventHandler<KeyValuePair<int, AbstractAccessoryData>> dataHandler = (sender, data) =>
		{
			if (timeoutSource.Token.IsCancellationRequested || (cancellationToken.HasValue && cancellationToken.Value.IsCancellationRequested))
			{
				completionSource.TrySetCanceled();
			}
			// Replies with another request id are ignored, as are replies whose data is not
			// TAccessoryReadData.
			if (accessoryId.HasValue && accessoryId.Value != data.Key)
			{
				return;
			}
			TAccessoryReadData readData = data.Value as TAccessoryReadData;
			if (readData != null)
			{
				completionSource.TrySetResult(readData);
			}
		};
		AddDataHandler(dataHandler);
		// The continuation removes the handler in every outcome, then turns cancellation or a
		// fault into an AccessoryException.
		return await completionSource.Task.ContinueWith(task =>
		{
			RemoveDataHandler(dataHandler);
			if (task.IsCanceled)
			{
				throw new AccessoryException("Android accessory request was interrupted.");
			}
			if (task.IsFaulted || task.Exception != null)
			{
				throw new AccessoryException("Android accessory request was canceled with error.", task.Exception);
			}
			return task.Result;
		}).ConfigureAwait(continueOnCapturedContext: false);
	}

	/// <summary>
	/// Does one pipe read per call, returning quietly if the link is down or the read fails.
	/// </summary>
	private void ReadLoop(out bool cancel)
	{
		cancel = false;
		if (!IsConnected() || !readPipe.HasValue)
		{
			return;
		}
		byte[] readBuffer = new byte[16384];
		if (!WinUsb.WinUsb_ReadPipe(interfaceHandle, readPipe.Value.PipeId, readBuffer, (uint)readBuffer.Length, out var lpNumberOfBytesRead, IntPtr.Zero))
		{
			return;
		}
		byte[] receivedBytes = new byte[(int)lpNumberOfBytesRead];
		Array.Copy(readBuffer, 0L, receivedBytes, 0L, (long)lpNumberOfBytesRead);
		// A read shorter than 12 bytes is kept only when nothing is pending. Otherwise it is not
		// appended to the buffer.
		if (lpNumberOfBytesRead < 12)
		{
			if (receiveBuffer == null)
			{
				receiveBuffer = receivedBytes;
			}
		}
		else
		{
			receiveBuffer = ((receiveBuffer != null) ? receiveBuffer.Concat(receivedBytes).ToArray() : receivedBytes);
		}
		if (receiveBuffer == null || receiveBuffer.Length < 12)
		{
			return;
		}
		// The payload length is read from bytes 8 to 11. A negative value discards the buffer and
		// throws.
		int payloadLength = BitConverter.ToInt32(receiveBuffer, 8);
		if (payloadLength < 0)
		{
			receiveBuffer = null;
			throw new AccessoryException("Android accessory payload length could not be interpreted correctly.");
		}
		// Until a whole frame is buffered, the method returns and waits for later reads. For
		// example, 40 buffered bytes with length 20 yield one 32-byte frame and leave 8 bytes for
		// the next call. At most one frame is parsed per call.
		if (receiveBuffer.Length - 12 >= payloadLength)
		{
			int requestId = BitConverter.ToInt32(receiveBuffer, 0);
			AccessoryType accessoryType = (AccessoryType)BitConverter.ToInt32(receiveBuffer, 4);
			byte[] payload = new byte[payloadLength];
			Array.Copy(receiveBuffer, 12, payload, 0, payloadLength);
			if (receiveBuffer.Length - 12 == payloadLength)
			{
				receiveBuffer = null;
			}
			else
			{
				byte[] remainder = new byte[receiveBuffer.Length - 12 - payloadLength];
				Array.Copy(receiveBuffer, 12 + payloadLength, remainder, 0, remainder.Length);
				receiveBuffer = remainder;
			}
			AbstractAccessoryData abstractAccessoryData;
			switch (accessoryType)
			{
			// The device's public key is passed to encryption before the message is dispatched, so
			// later encrypted packets can be decrypted.
			case AccessoryType.ExchangeEncryptionPublicKeyAccessoryData:
			{
				ExchangeEncryptionPublicKeyAccessoryData exchangeEncryptionPublicKeyAccessoryData = new ExchangeEncryptionPublicKeyAccessoryData(payload);
				encryption?.ExchangePublicKey(exchangeEncryptionPublicKeyAccessoryData.EncryptionPublicKeyEllipticCurveX, exchangeEncryptionPublicKeyAccessoryData.EncryptionPublicKeyEllipticCurveY);
				abstractAccessoryData = exchangeEncryptionPublicKeyAccessoryData;
				break;
			}
			case AccessoryType.DeviceInformationAccessoryData:
				abstractAccessoryData = new DeviceInformationAccessoryData(payload);
				break;
			case AccessoryType.EncryptedSignaturePacketAccessoryData:
			{
				EncryptedSignaturePacketAccessoryData encryptedSignaturePacketAccessoryData = new EncryptedSignaturePacketAccessoryData(payload);
				try
				{
					byte[] decryptedPacket = encryption?.Decrypt(encryptedSignaturePacketAccessoryData.EncryptedSignaturePacket);
					// Decrypted output longer than the original packet length is cut to that
					// length.
					if (decryptedPacket != null && decryptedPacket.Length > encryptedSignaturePacketAccessoryData.OriginalSignaturePacketByteLength)
					{
						decryptedPacket = decryptedPacket.Take(encryptedSignaturePacketAccessoryData.OriginalSignaturePacketByteLength).ToArray();
					}
					encryptedSignaturePacketAccessoryData.DecryptedSignaturePacket = new SignaturePacket(decryptedPacket);
				}
				catch
				{
					// A failed decryption still dispatches the message, with
					// DecryptedSignaturePacket set to null.
					encryptedSignaturePacketAccessoryData.DecryptedSignaturePacket = null;
				}
				abstractAccessoryData = encryptedSignaturePacketAccessoryData;
				break;
			}
			case AccessoryType.ClickableAreaClickedAccessoryData:
				abstractAccessoryData = new ClickableAreaClickedAccessoryData(payload);
				break;
			// An unknown type throws after the frame has already been removed from the buffer.
			default:
				throw new AccessoryException("Android accessory type could not be interpreted correctly.");
			}
			// Handlers run on the worker thread, keyed by the request id taken from the frame.
			dataReceived?.Invoke(this, new KeyValuePair<int, AbstractAccessoryData>(requestId, abstractAccessoryData));
		}
	}

	private void OnCancelFromInside()
	{
	}

	/// <summary>
	/// Rethrows the worker's error as an AccessoryException unless the stop was requested from
	/// outside, as Disconnect does through Stop.
	/// </summary>
	private void OnCancelFromError(Exception exception)
	{
		if (!workerThread.IsCancelFromOutsideRequested())
		{
			throw new AccessoryException("Connection interrupted while receiving.", exception);
		}
	}
}
