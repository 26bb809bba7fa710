/*
 * Shared base for the EnSign pad implementations, which receive pen samples through callbacks and
 * pass them to the event-driven base. HandleDigitInput maps each sample from pad coordinates to
 * the screen. Samples inside the on-screen control become signature packets relative to the
 * control. Samples outside move the system cursor and send left-button down and up events, and
 * leaving the control adds a zero-pressure packet at the last position inside it. Operations the
 * pad lacks throw NotSupportedException, cancel and stop-signing do nothing, and subclasses
 * provide opening and closing of the connection.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices.EnSignDevice.Native;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Native;

namespace quateza.Sdk.Biometric.Signature.Devices.EnSignDevice
{
	public abstract class AbstractEnSignDeviceImplemantation : DeviceImplementationEventDriven, IDeviceImplementationEnSignExtension
	{
		protected const Int32 MOUSEEVENTF_LEFTDOWN = 0x02;
		protected const Int32 MOUSEEVENTF_LEFTUP = 0x04;

		/// <summary>
		/// Static, so it is shared by every instance; it guards _deviceIsOpen.
		/// </summary>
		protected static readonly object s_DeviceLock = new object();
		protected bool _deviceIsOpen;
		protected string _deviceName;
		protected string _deviceSerial;

		protected string _deviceVersion;
		protected Size _signatureAreaSize;
		protected Size _physicalSize;

		public DeviceControl Control;
		/// <summary>
		/// Size of the pad's coordinate space, used as the divisor when scaling to ScreenRectangle.
		/// </summary>
		protected Size ContextSignatureArea;
		protected IntPtr CtrlHandle;
		protected bool Inside;
		/// <summary>
		/// Lets the code detect the transition from pen-down to pen-up, so the refresh with true
		/// happens once per lift.
		/// </summary>
		protected bool LastPacketHadPressure;
		/// <summary>
		/// LocationForAirmove and TimeForAirmove hold the last inside sample, reused for the
		/// zero-pressure packet sent when the pen leaves the control.
		/// </summary>
		protected Point LocationForAirmove;
		/// <summary>
		/// Makes sure only one left-down event is sent while the pen stays pressed outside the
		/// control.
		/// </summary>
		protected bool MousePressedOutside;
		protected Rectangle ScreenRectangle;
		protected long TimeForAirmove;

		protected AbstractEnSignDeviceImplemantation(DeviceControl deviceControl)
			: base(deviceControl, Size.Empty, false)
		{
			// A null control is rejected with ArgumentException.
			this.Control = deviceControl ?? throw new ArgumentException("Invalid deviceControl");
		}

		public override bool IsScreenDevice => true;

		public bool EnSignPadConnectionIsOpen()
		{
			lock (s_DeviceLock)
			{
				return _deviceIsOpen;
			}
		}

		[DllImport("user32.dll", EntryPoint = "mouse_event", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		protected static extern void mouse_event(uint dwFlags, uint dx, uint dy, uint cButtons, IntPtr dwExtraInfo);

		protected override void DoPerformCancel()
		{
		}

		protected override void DoPerformStopSigning()
		{
		}

		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformReset()
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The packet's time comes from GetTimestamp and its DeviceTime is 0, not the timestamp
		/// parameter. Any exception is swallowed, so a failing sample is dropped without breaking
		/// the callback.
		/// </summary>
		protected void HandleDigitInput(
			UInt32 id,
			Int32 x,
			Int32 y,
			ENTD_PENSTATUS status,
			Int32 pressure,
			Int64 timestamp
			)
		{
			try
			{
				RawSignaturePacket packet = new RawSignaturePacket();
				packet.X = x;
				packet.Y = y;
				packet.Pressure = (Int16)pressure;
				packet.BulkId = GetBulkId();
				packet.DeviceTime = 0;
				packet.TimerTime = GetTimestamp();

				int xIn = packet.X;
				int yIn = packet.Y;
				// Example: pad 1000x600 and ScreenRectangle at (0,0) sized 1920x1080. x=500 gives
				// screenX = 0 + 0.5*1920 = 960.
				int screenX = ScreenRectangle.X + ((int)(((double)xIn / this.ContextSignatureArea.Width) * this.ScreenRectangle.Width));
				int screenY = ScreenRectangle.Y + ((int)(((double)yIn / this.ContextSignatureArea.Height) * this.ScreenRectangle.Height));
				// The control's top-left corner is converted to screen coordinates; its size comes
				// from Control.Size.
				Rectangle ctrlAreaInScreen = new Rectangle(
					User32.ThreadSavePointToScreen(this.CtrlHandle, new Point(0, 0)),
					this.Control.Size);
				// The control's offset is converted into pad units and rounded up. With the
				// control at screen x=192, leftCase = ceil(1000/1920*192) = 100, so x=500 becomes
				// packet.X = 400.
				int leftCase = (int)Math.Ceiling((this.ContextSignatureArea.Width / (double)this.ScreenRectangle.Width) * (ctrlAreaInScreen.X - this.ScreenRectangle.X));
				int topCase = (int)Math.Ceiling((this.ContextSignatureArea.Height / (double)this.ScreenRectangle.Height) * (ctrlAreaInScreen.Y - this.ScreenRectangle.Y));
				packet.X = xIn - leftCase;
				packet.Y = yIn - topCase;

				// The test uses screen coordinates, while the packet keeps its control-relative
				// pad coordinates.
				if (ctrlAreaInScreen.Contains(screenX, screenY))
				{
					Inside = true;
					LocationForAirmove.X = packet.X;
					LocationForAirmove.Y = packet.Y;
					TimeForAirmove = packet.TimerTime;
					MousePressedOutside = false;
					AddSignaturePacketsEventDriven(new[] { packet }, out _);
				}
				else
				{
					// Outside the control the cursor follows the pen. Left-down is sent once, on
					// the first pressured sample; left-up is sent on every sample without
					// pressure.
					Cursor.Position = new Point(screenX, screenY);
					if (packet.Pressure > 0)
					{
						if (!MousePressedOutside)
						{
							mouse_event(MOUSEEVENTF_LEFTDOWN, (UInt32)Cursor.Position.X, (UInt32)Cursor.Position.Y, 0, IntPtr.Zero);
							MousePressedOutside = true;
						}
					}
					else
					{
						MousePressedOutside = false;
						mouse_event(MOUSEEVENTF_LEFTUP, (UInt32)Cursor.Position.X, (UInt32)Cursor.Position.Y, 0, IntPtr.Zero);
					}
					// On the first outside sample after being inside, a zero-pressure packet at
					// the last inside position ends the stroke. This happens only when both
					// coordinates are positive.
					if (Inside && LocationForAirmove.X > 0 && LocationForAirmove.Y > 0)
					{
						Inside = false;
						RawSignaturePacket airmove = new RawSignaturePacket
						{
							X = LocationForAirmove.X,
							Y = LocationForAirmove.Y,
							BulkId = GetBulkId(),
							DeviceTime = 0,
							Pressure = 0,
							TimerTime = TimeForAirmove
						};
						AddSignaturePacketsEventDriven(new[] { airmove }, out _);
					}
				}

				// The control is refreshed with false while there is pressure, and with true once
				// when the pen lifts after pressure.
				if (pressure > 0)
				{
					RefreshDeviceControl(false);
				}
				else if (this.LastPacketHadPressure)
				{
					RefreshDeviceControl(true);
				}
				this.LastPacketHadPressure = pressure > 0;
			}
			catch
			{
				// do not propagate exceptions
			}
		}

		public abstract void EnSignPadOpenConnection();
		public abstract void EnSignPadCloseConnection();
	}
}
