/*
 * Drives a StepOver HID signature pad for the thread-driven device base class, and adds the
 * StepOver extension features: signing in doc mode, viewing document pages, signing a hash and
 * rotating the display. StepOverSetNextSignatureDocMode stores a page and sign area that the next
 * DoConnectionOpen and DoPerformStartSigningInitializeDeviceBeforeThreadStart read and then clear,
 * so these calls must come in that order. During signing, GetSignaturePacketsFromDevice turns raw
 * reports into 17-byte column blocks and deduplicated pixel coordinates, and
 * FinalizeAndCheckSignature checks the column numbering before it returns the container. Document
 * viewing is a Begin, LoadChunk, End sequence that leaves the connection open and starts a worker
 * thread polling for page buttons. DoConnectionCloseDevice stops that thread and puts the pad into
 * a final mode. Public entry points lock on this, and the worker callbacks take the same lock when
 * they close the connection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.ImageProcessing.Licensing.Tools;
using quateza.Sdk.Licensing;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Enumerations;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
	/// <summary>
	/// Implements both the generic thread-driven device contract and the StepOver-specific
	/// extension interface on one pad.
	/// </summary>
	public class StepOverSignPadDeviceImplementation : DeviceImplementationThreadDriven,
		IDeviceImplementationStepOverExtension
	{
		#region member fields
		/// <summary>
		/// Every command to the pad goes through this HID wrapper, including mode changes, transfer
		/// RAM reads, bitmap uploads and status queries.
		/// </summary>
		private readonly StepOverSignPadHidDevice rDeviceControlInterface;
		private readonly StepOverSignPadDeviceType rDeviceType;
		private readonly StepOverSignPadDescriptor rDeviceDescriptor;

		/// <summary>
		/// Polls for page buttons while a document page is shown. StepOverViewDocPageEnd starts it
		/// and DoConnectionCloseDevice stops it.
		/// </summary>
		private readonly quateza.Sdk.Utilities.WorkerThread rWorkerThread;

		/// <summary>
		/// Holds the 17-byte column blocks of one signature. The first byte of each block is the
		/// column number that FinalizeAndCheckSignature checks. It is recreated at each signing
		/// start.
		/// </summary>
		private List<byte> rEncryptedSignatureData;
		/// <summary>
		/// Read buffer that DoConnectionOpen allocates with a length of the input report length
		/// squared, for example 4096 bytes for 64-byte reports.
		/// </summary>
		private byte[] rTemporarySigningData;
		private StepOverButtons rLastButtonPressed;
		/// <summary>
		/// Document hash taken from the binding at signing start. It is sent as the preliminary
		/// hash and later reused for the confirm dialog on close.
		/// </summary>
		private byte[] rReceivedDocHash = null;
		private Image rStepOverDocPageForDocSign = null;
		private Rectangle rStepOverDocPageSignAreaInPixels = Rectangle.Empty;
		private string rStepOverDocPageInfoText = null;

		/// <summary>
		/// Set by the worker thread when a page button is pressed. DoConnectionCloseDevice then
		/// skips its final mode change if the pad reports Unknown.
		/// </summary>
		private bool rHasClosedConnectionAfterUserClickedButton;
		/// <summary>
		/// Set by StepOverViewDocPageListenEnd. When true, a pad still in DocView mode is put into
		/// Idle instead of Sandbox when the connection closes.
		/// </summary>
		private bool rIdleDeviceAfterDocViewListenEnd;
		private int rLastPageNumber;
		private PadModes rStepOverMode;
		private bool rStepOverLastSignUseDocMode;
		/// <summary>
		/// Maps X to a set of Y values (the int value is always 0), so each lit pixel produces only
		/// one signature packet per signature.
		/// </summary>
		private Dictionary<int, Dictionary<int, int>> rLastUserSignatureBitmapCoordinates;

		private bool rStepOverDisplayConfirmDialog;
		private Point rSignAreaLocationFromLowerLeft;
		/// <summary>
		/// Length announced in StepOverViewDocPageBegin, which StepOverViewDocPageEnd passes on
		/// when it commits the page.
		/// </summary>
		private int rStepOverDocLastRleDataLength;
		private int rStepOverDocTimeoutInSeconds;

		private bool rStepOverDocViewHasEnabledButtons;
		private bool rIsConnectionOpenedForDocView;

		private StepOverSignatureDataContainer rStepOverCurrentSignatureDataContainer;

		/// <summary>
		/// Makes sure that, after a run of filled column blocks, only the first all-empty block is
		/// recorded, and later empty blocks are dropped.
		/// </summary>
		private bool rStepOverSignPreviouslyReported;

		private bool rStepOverDisplaySandwatch;
		private bool rStepOverDisplayRotateButton;
		private UserClicked rStepOverLastSignConfirmDialogResult;

		/// <summary>
		/// Markers passed to TraceMethod at the start and end of each traced method.
		/// </summary>
		private const string BEGIN = "enter";
		private const string END = "exit";
		#endregion

		public StepOverSignPadDeviceImplementation(DeviceControl deviceControl, StepOverSignPadDeviceType deviceType)
			: base(
				deviceControl,
				new StepOverSignPadDescriptor(deviceType).ScreenSize,
				true, 1, 10)
		{
			// The descriptor is built again here, since the base constructor call above already
			// needed its ScreenSize before fields could be set.
			this.rDeviceType = deviceType;
			this.rDeviceDescriptor = new StepOverSignPadDescriptor(this.rDeviceType);
			this.rDeviceControlInterface = new StepOverSignPadHidDevice(this.rDeviceType);
			this.rStepOverMode = quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.PadModes.Signature;

			this.rStepOverDisplaySandwatch = true;
			this.rStepOverDisplayRotateButton = true;

			// Cancel is the starting value, so the confirm result reads Cancel until a connection
			// close sets it to something else.
			this.SetStepOverSignConfirmDialogResult(UserClicked.Cancel);

			// LoopMethod polls the pad, and the two cancel callbacks close the connection and
			// report either the button or the error.
			this.rWorkerThread = new quateza.Sdk.Utilities.WorkerThread()
			{
				LoopMethod = this.CheckForPageButtonPressed,
				BeforeThreadStart = () =>
				{
					// Clears any button left over from an earlier doc view, so a new view cannot
					// report a stale press.
					this.rLastButtonPressed = StepOverButtons.None;
				},
				AfterCancelFromInside = this.WorkerThreadAfterCancelFromInside,
				AfterCancelFromError = this.WorkerThreadAfterCancelFromError
			};
		}

		public override string UniqueDeviceTypeIdentifier
		{
			get { return this.rDeviceControlInterface.GetDeviceTypeIdentifier(); }
		}

		public override bool IsScreenDevice
		{
			get { return false; }
		}

		public override string FriendlyName
		{
			get { return this.rDeviceControlInterface.GetDeviceFriendlyName(); }
		}

		public bool StepOverDisplaySandwatch
		{
			get { return rStepOverDisplaySandwatch; }
			set { rStepOverDisplaySandwatch = value; }
		}

		public bool StepOverDisplayRotateButton
		{
			get { return rStepOverDisplayRotateButton; }
			set { rStepOverDisplayRotateButton = value; }
		}

		public UserClicked StepOverLastSignConfirmDialogResult
		{
			get { return rStepOverLastSignConfirmDialogResult; }
		}

		private void SetStepOverSignConfirmDialogResult(UserClicked stepOverSignConfirmDialogResult)
		{
			this.rStepOverLastSignConfirmDialogResult = stepOverSignConfirmDialogResult;
		}

		public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

		/// <summary>
		/// Only clears the flag. A stored page stays but is ignored, because signing in doc mode
		/// needs the flag to be set.
		/// </summary>
		public void StepOverSetNextSignatureDefaultMode()
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				this.rStepOverLastSignUseDocMode = false;
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
			}
		}

		/// <summary>
		/// Sets the next signature to be signed in doc mode, displaying the given page on the device.
		/// The next call to StartSigning() uses this page.
		/// </summary>
		/// <param name="docPage">Displayed doc page to be signed.</param>
		/// <param name="docPageSignAreaInPixelsUpperLeft">signature area to be highlighted within docPage. Coordinates are relative to top left point of docPage</param>
		/// <param name="text">info text displayed on the device</param>
		public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft,
			string text)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					if (!rDeviceDescriptor.IsExtendedFeatureSetDevice)
					{
						throw new NotSupportedException(string.Format(@"Device {0} is not an extended feature set device. It does not support signatures in doc mode", this.rDeviceType));
					}

					// Clears earlier doc settings before validating, so a rejected call leaves the
					// default mode in place rather than a stale page.
					this.rStepOverLastSignUseDocMode = false;
					this.rStepOverDocPageForDocSign = null;
					this.rStepOverDocPageInfoText = null;
					this.rStepOverDocPageSignAreaInPixels = Rectangle.Empty;

					if (docPage == null)
					{
						throw new ArgumentNullException("docPage");
					}

					// Queries device information while ExpectedImageSize is still empty, before
					// the size comparison further down uses it.
					if (ExpectedImageSize == Size.Empty)
					{
						this.PerformGetDeviceInformation();
					}

					if (docPageSignAreaInPixelsUpperLeft == Rectangle.Empty)
					{
						throw new ArgumentException("'docPageSignAreaInPixels' may not be 'Empty'",
							"docPageSignAreaInPixelsUpperLeft");
					}

					// The sign area must lie fully inside the page and have a positive size. For
					// example, on an 800x600 page an area at X 700 with width 200 has Right 900
					// and is rejected.
					if (
						docPageSignAreaInPixelsUpperLeft.Top < 0 ||
						docPageSignAreaInPixelsUpperLeft.Top > docPage.Height ||
						docPageSignAreaInPixelsUpperLeft.Bottom < 0 ||
						docPageSignAreaInPixelsUpperLeft.Bottom > docPage.Height ||
						docPageSignAreaInPixelsUpperLeft.Left < 0 ||
						docPageSignAreaInPixelsUpperLeft.Left > docPage.Width ||
						docPageSignAreaInPixelsUpperLeft.Right < 0 ||
						docPageSignAreaInPixelsUpperLeft.Right > docPage.Width ||
						docPageSignAreaInPixelsUpperLeft.Width <= 0 ||
						docPageSignAreaInPixelsUpperLeft.Height <= 0)
					{
						throw new ArgumentException("signAreaSizeInPixels doesn't fit into docPage", "docPageSignAreaInPixelsUpperLeft");
					}

					// The area also has to fit within the device's signing size, which is checked
					// separately from fitting on the page.
					if (docPageSignAreaInPixelsUpperLeft.Width > this.ExpectedImageSize.Width ||
					    docPageSignAreaInPixelsUpperLeft.Height > this.ExpectedImageSize.Height)
					{
						throw new ArgumentException(
							"docPageSignAreaInPixelsUpperLeft.Width/Height may not be larger than the sign size of the device",
							"docPageSignAreaInPixelsUpperLeft");
					}

					// These four values are set only after every check has passed.
					// DoConnectionOpen scales the area, and signing start consumes the flag.
					this.rStepOverLastSignUseDocMode = true;
					this.rStepOverDocPageForDocSign = docPage;
					this.rStepOverDocPageInfoText = text;
					this.rStepOverDocPageSignAreaInPixels = docPageSignAreaInPixelsUpperLeft;

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Pixel size that pages sent through StepOverViewDocPage* are shown in on the pad.
		/// </summary>
		public Size StepOverDocViewImageSize
		{
			get { return this.rDeviceDescriptor.DocViewScreenSize; }
		}

		/// <summary>
		/// These settings are read only in DoConnectionCloseDevice, where they decide whether the
		/// pad waits for the user to confirm a finished signature.
		/// </summary>
		public void StepOverConfigureSignConfirmDialog(bool show, int timeoutInSeconds)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				this.rStepOverDisplayConfirmDialog = show;
				this.rStepOverDocTimeoutInSeconds = timeoutInSeconds;
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
			}
		}

		/// <summary>
		/// First step of a page upload. It opens the connection, sets buttons and page text, and
		/// announces the data length. StepOverViewDocPageLoadChunk and StepOverViewDocPageEnd must
		/// follow, and the connection stays open between the calls.
		/// </summary>
		public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber,
			bool enableZoomInButton,
			bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					this.EnsureIdle();

					if (rleDataLength <= 0)
					{
						throw new ArgumentException("rleDataLength must be greater than 0");
					}
					
					// Only the start-signing flag is kept. StepOverViewDocPageEnd sends it as the
					// parameter of WaitEnterExit mode.
					this.rStepOverDocViewHasEnabledButtons = enableStartSigningButton;
					this.rStepOverDocLastRleDataLength = rleDataLength;
					this.rLastPageNumber = pageNumber;

					// For example, page 1 of 3 enables only Next, page 3 of 3 enables only
					// Previous, and page 0 enables neither. All of them are off when
					// enablePageButtons is false.
					bool prevEnabled = (pageNumber <= totalPageNumber && pageNumber > 1) && enablePageButtons;
					bool nextEnabled = (pageNumber < totalPageNumber && pageNumber > 0) && enablePageButtons;

					if (ExpectedImageSize == Size.Empty)
					{
						this.PerformGetDeviceInformation();
					}

					if (!rDeviceDescriptor.IsExtendedFeatureSetDevice)
					{
						throw new NotSupportedException(string.Format(@"Device {0} is not an extended feature set device. It does not support signatures in doc mode", this.rDeviceType));
					}

					// On success the connection is left open for the chunks that follow. Any
					// device error below closes it again before rethrowing.
					this.ConnectionOpen();

					try
					{
						this.rDeviceControlInterface.SetModeWithParameter(PadModes.Sandbox, CalculateSandwatchEnableByte());
						this.rDeviceControlInterface.SendOrientationRaw(StepOverDisplayRotateButton);
						this.rDeviceControlInterface.SetButtonEnabled(StepOverButtons.NextPage, nextEnabled);
						this.rDeviceControlInterface.SetButtonEnabled(StepOverButtons.PreviousPage, prevEnabled);
						this.rDeviceControlInterface.SetButtonEnabled(StepOverButtons.ZoomIn, enableZoomInButton);
						this.rDeviceControlInterface.SetButtonEnabled(StepOverButtons.ZoomOut, enableZoomOutButton);
						this.rDeviceControlInterface.SetPageNumber(string.Format("Page {0} of {1}", pageNumber, totalPageNumber));
						this.rDeviceControlInterface.CopyRamToBufferAt((uint) rleDataLength);
						// StepOverViewDocPageLoadChunk and StepOverViewDocPageEnd check this flag,
						// so they refuse to run unless Begin finished.
						this.rIsConnectionOpenedForDocView = true;
						this.State = States.Busy;
					}
					catch
					{
						this.ConnectionClose();
						throw;
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Sends one slice of the page data at the given byte offset. A failed send closes the
		/// connection and clears the flag, so later chunks and End throw instead of writing to a
		/// closed device.
		/// </summary>
		public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);

				try
				{
					if (!this.rIsConnectionOpenedForDocView)
					{
						throw new StepOverSignPadException("Connection is not open");
					}

					try
					{
						this.rDeviceControlInterface.SendDataParallel(data, offset);
					}
					catch
					{
						this.rIsConnectionOpenedForDocView = false;
						this.ConnectionClose();
						throw;
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}	
		}

		/// <summary>
		/// Commits the uploaded page, switches the pad to WaitEnterExit and starts the
		/// button-polling worker. The finally block clears the doc view flag whether this succeeds
		/// or not, so no further chunks are accepted. On success the connection stays open for the
		/// worker.
		/// </summary>
		public void StepOverViewDocPageEnd()
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					if (!this.rIsConnectionOpenedForDocView)
					{
						throw new StepOverSignPadException("Connection is not open");
					}

					try
					{
						try
						{
							this.rDeviceControlInterface.SendElementBitmap(DisplayElement.PdfPage,
								(uint) this.rStepOverDocLastRleDataLength);
							// some time to complete file write process before terminating connection
							Thread.Sleep(200);

							this.rDeviceControlInterface.SetModeWithParameter(PadModes.WaitEnterExit,
								(byte) (this.rStepOverDocViewHasEnabledButtons ? 1 : 0));

							// StepOverViewDocPageListenEnd only closes the connection while this
							// state is set.
							this.State = States.PerformingConfirmation;

							// The worker keeps polling on the still-open connection until a button
							// press, an error or a connection close stops it.
							this.rWorkerThread.Start(ThreadPriority.AboveNormal, true);
						}
						catch
						{
							this.ConnectionClose();
							throw;
						}
					}
					finally
					{
						this.rIsConnectionOpenedForDocView = false;
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Single-call form of the upload sequence: it converts the whole image and sends it as one
		/// chunk at offset 0. The nested calls take the same lock again, which is allowed because
		/// Monitor locks are re-entrant.
		/// </summary>
		public void StepOverViewDocPage(Image docPage, int pageNumber, int totalPageNumber, bool enableZoomInButton,
			bool enableZoomOutButton, bool enablePageButtons, bool enableStartSigningButton)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					this.EnsureIdle();

					if (docPage == null)
					{
						throw new ArgumentNullException("docPage");
					}

					byte[] encryptedData;
					// Works on a copy, so the watermark drawn for an unlicensed SDK never changes
					// the caller's image.
					using (Bitmap bitmap = new Bitmap(docPage))
					{
						if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
						{
							UnlicensedWatermarkRenderer.RenderUnlicensedText(bitmap, Color.Red);
						}
						encryptedData = StepOverImage.CopyToStepOverImage(bitmap);
					}

					this.StepOverViewDocPageBegin(encryptedData.Length, pageNumber, totalPageNumber, enableZoomInButton,
						enableZoomOutButton, enablePageButtons, enableStartSigningButton);
					this.StepOverViewDocPageLoadChunk(0, encryptedData);
					this.StepOverViewDocPageEnd();

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Ends page viewing by closing the connection, but only if a page is still on show. The
		/// idleDevice flag is read by DoConnectionCloseDevice to choose between Idle and Sandbox.
		/// </summary>
		public void StepOverViewDocPageListenEnd(bool idleDevice)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					if (this.State == States.PerformingConfirmation)
					{
						this.rIdleDeviceAfterDocViewListenEnd = idleDevice;
						this.ConnectionClose();
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);

				// Rebuilding from XML gives a separate DeviceInformation object, so replacing its
				// physical size leaves the object returned by PerformGetDeviceInformation as it
				// was.
				var info = DeviceInformation.FromXmlString(this.PerformGetDeviceInformation().ToXmlDocument().OuterXml);
				info.PhysicalSizeInMetricUnit = this.rDeviceDescriptor.FullScreenSizeInPoints;
				
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);

				return info;
			}
		}

		/// <summary>
		/// Has the pad sign a 32-byte hash. The pad is set to the mode last chosen at signing start
		/// (Signature or DocSign), the method waits for the user, and the connection is always
		/// closed afterwards.
		/// </summary>
		public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					this.EnsureIdle();

					// Only 32 bytes are accepted here, although CheckStepOverDocHash on the next
					// step would also allow 48 or 64.
					if (hash.Length != 32)
					{
						throw new ArgumentException("must have a value of 32 bytes", "hash");
					}

					this.CheckStepOverDocHash(hash);

					this.ConnectionOpen();

					UserClicked retVal;
					try
					{
						this.rDeviceControlInterface.SetMode(this.rStepOverMode);
						retVal = this.WaitForUserConfirmation(hash, out signedHash, timeoutInSeconds, true);
					}
					finally
					{
						this.ConnectionClose();
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);

					return retVal;
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Opens a connection just for the rotation command and always closes it again, even if the
		/// command throws.
		/// </summary>
		public void StepOverSetRotation(bool rotate180)
		{
			lock (this)
			{
				this.TraceMethod(MethodBase.GetCurrentMethod().Name, BEGIN);
				try
				{
					this.EnsureIdle();

					this.ConnectionOpen();
					try
					{
						this.rDeviceControlInterface.SetOrientation(rotate180);
					}
					finally
					{
						this.ConnectionClose();
					}

					this.TraceMethod(MethodBase.GetCurrentMethod().Name, END);
				}
				catch (Exception e)
				{
					this.TraceMethod(MethodBase.GetCurrentMethod().Name, e.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Worker loop body. Any button other than None or Rotate is recorded and reported as true
		/// through waitForPress, and every other result reports false.
		/// </summary>
		private void CheckForPageButtonPressed(out bool waitForPress)
		{
			StepOverButtons button = (StepOverButtons)this.rDeviceControlInterface.GetStatus(StatusQuery.GetButtonClick);

			if (button != StepOverButtons.None && button != StepOverButtons.Rotate)
			{
				this.rLastButtonPressed = button;
				this.rHasClosedConnectionAfterUserClickedButton = true;
				waitForPress = true;
			}
			else
			{
				waitForPress = false;
			}
		}

		/// <summary>
		/// Closes the connection under the lock, then raises the page button event outside it with
		/// the page number from the last StepOverViewDocPageBegin.
		/// </summary>
		private void WorkerThreadAfterCancelFromInside()
		{
			lock (this)
			{
				this.ConnectionClose();
			}

			// The connection close above does not clear rLastButtonPressed, so the button recorded
			// by the worker is still there to report.
			if (this.rLastButtonPressed != StepOverButtons.None && this.rLastButtonPressed != StepOverButtons.Rotate)
			{
				this.OnStepOverPageButtonClicked(this.rLastButtonPressed, this.rLastPageNumber);
			}
		}

		/// <summary>
		/// A failed poll closes the connection and forwards the exception, if one was given, as a
		/// communication error.
		/// </summary>
		private void WorkerThreadAfterCancelFromError(Exception exception)
		{
			lock (this)
			{
				this.ConnectionClose();
			}

			if (exception != null)
			{
				this.OnDeviceCommunicationError(exception);
			}
		}

		/// <summary>
		/// Decodes one read into packets. Each report carries a 17-byte column block at bytes 2 to
		/// 18, a little-endian pixel counter at bytes 19 and 20, a length at byte 21 and RLE-packed
		/// pixel bytes from byte 22. Every decoded byte lights up to 8 vertically stacked pixels.
		/// </summary>
		protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
		{
			List<RawSignaturePacket> signaturePacketCollection = new List<RawSignaturePacket>();
			if (this.State == States.PerformingSigning)
			{
				int usedBytes;
				try
				{
					usedBytes = this.rDeviceControlInterface.ReadPacket(this.rTemporarySigningData);
				}
				catch (StepOverHandleClosedException)
				{
					// A closed handle during reading is treated as no new data, not as an error.
					return signaturePacketCollection;
				}

				if (usedBytes <= 0)
				{
					return signaturePacketCollection;
				}

				// Shifts the data one byte to the right and puts 0 at index 0, so report
				// boundaries fall on multiples of the report length. For example, 127 used bytes
				// with 64-byte reports gives (127+1)/64 = 2 reports.
				Array.Copy(this.rTemporarySigningData, 0, this.rTemporarySigningData, 1,
					this.rTemporarySigningData.Length - 1);
				this.rTemporarySigningData[0] = 0;

				for (int j = 0; j < (usedBytes + 1)/this.rDeviceControlInterface.GetInputReportLength(); j++)
				{
					bool anyColumnFilled;
					byte[] stepOverPacket = new byte[this.rDeviceControlInterface.GetInputReportLength()];
					Array.Copy(this.rTemporarySigningData, j*this.rDeviceControlInterface.GetInputReportLength(), stepOverPacket,
						0, this.rDeviceControlInterface.GetInputReportLength());

					byte[] signatureBitmapColumns = new byte[17];
					Array.Copy(stepOverPacket, 2, signatureBitmapColumns, 0, 17);

					anyColumnFilled = false;
					// Starts at 1 because byte 0 of the block is its column number, which says
					// nothing about whether the block holds ink.
					for (int i = 1; i < signatureBitmapColumns.Length; i++)
					{
						if (signatureBitmapColumns[i] != 0)
						{
							anyColumnFilled = true;
							break;
						}
					}

					// A filled block is always stored and adds a timestamped placeholder packet.
					// An empty block is stored only as the first one after filled data.
					if (anyColumnFilled)
					{
						this.rStepOverSignPreviouslyReported = false;
						this.rEncryptedSignatureData.AddRange(signatureBitmapColumns);
						signaturePacketCollection.Add(StepOverSignaturePacket.CreateDummyPacket(this.GetTimestamp()));
					}
					else if (!this.rStepOverSignPreviouslyReported)
					{
						this.rEncryptedSignatureData.AddRange(signatureBitmapColumns);
						this.rStepOverSignPreviouslyReported = true;
					}

					// The rendering size is taken once per signature, on the first report. For
					// NaturaSignPadStandard2, a non-positive size reported by the pad is replaced
					// by a fixed 690x184.
					if (this.rStepOverCurrentSignatureDataContainer.RenderingSize == Size.Empty)
					{
						this.rStepOverCurrentSignatureDataContainer.RenderingSize = this.rDeviceControlInterface.GetBitmapSize();

						if (this.rStepOverCurrentSignatureDataContainer.RenderingSize.Width <= 0 || this.rStepOverCurrentSignatureDataContainer.RenderingSize.Height <= 0)
						{
							if (rDeviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2)
							{
								this.rStepOverCurrentSignatureDataContainer.RenderingSize = new Size(690, 184);
							}
						}

						// The realtime renderer's canvas is created at the same size as the pixel
						// coordinates produced below.
						if (this.DeviceControl != null && this.DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer)
						{
							StepOverBitmapRealtimeSignatureRenderer bitmapRealtimeSignatureRenderer = (StepOverBitmapRealtimeSignatureRenderer) this.DeviceControl.RealtimeSignatureRenderer;
							bitmapRealtimeSignatureRenderer.CreateSignatureImage(this.rStepOverCurrentSignatureDataContainer.RenderingSize.Width, this.rStepOverCurrentSignatureDataContainer.RenderingSize.Height);
						}
					}

					ushort coordinateCounter = (ushort)((stepOverPacket[20] << 8) | stepOverPacket[19]);
					byte[] signatureBitmapLeds = new byte[stepOverPacket[21]];
					Array.Copy(stepOverPacket, 22, signatureBitmapLeds, 0, signatureBitmapLeds.Length);
					signatureBitmapLeds = UncompressRle(signatureBitmapLeds);

					for (int i = 0; i < signatureBitmapLeds.Length; i++)
					{
						// The counter walks the bitmap column by column in 8-pixel bands. With
						// width 690 and counter 1385, X is 1385 % 690 = 5 and Y is (1385 / 690) *
						// 8 = 16, so bit 3 lights pixel (5, 19).
						int currentCoordinateX = coordinateCounter%this.rStepOverCurrentSignatureDataContainer.RenderingSize.Width;
						int currentCoordinateY =
							(coordinateCounter/this.rStepOverCurrentSignatureDataContainer.RenderingSize.Width)*8;

						for (int b = 0; b < 8; b++)
						{
							int currentCoordinateY2 = currentCoordinateY + b;
							if ((signatureBitmapLeds[i] & (1 << b)) != 0 &&
							    currentCoordinateX >= 0 &&
							    currentCoordinateY2 >= 0 &&
							    currentCoordinateY2 < this.rStepOverCurrentSignatureDataContainer.RenderingSize.Height)
							{
								// Only the first time a pixel is lit creates a packet. Repeats of
								// the same pixel in later reports are ignored.
								if (!this.rLastUserSignatureBitmapCoordinates.ContainsKey(currentCoordinateX))
								{
									this.rLastUserSignatureBitmapCoordinates.Add(currentCoordinateX, new Dictionary<int, int>());
								}

								if (!this.rLastUserSignatureBitmapCoordinates[currentCoordinateX].ContainsKey(currentCoordinateY2))
								{
									this.rLastUserSignatureBitmapCoordinates[currentCoordinateX].Add(currentCoordinateY2, 0);
									signaturePacketCollection.Add(
										StepOverSignaturePacket.Create(currentCoordinateX, currentCoordinateY2, this.GetTimestamp()));
								}
							}
						}

						++coordinateCounter;
					}
				}
			}
			else if (this.State == States.PerformingConfirmation)
			{
				// Confirmation capture is not decoded by this implementation.
				throw new NotImplementedException();
			}

			return signaturePacketCollection;
		}

		/// <summary>
		/// Prepares the pad before the capture thread starts. In order, it resets the per-signature
		/// state, reads the public key and notary info, builds the encrypted device container,
		/// checks the document hash, uploads the displays, sets the sign rectangle and mode, sends
		/// the preliminary hash and finally reads the symmetric key.
		/// </summary>
		protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage,
			uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding, DeviceInformation deviceInformation)
		{
			// Decoded pixels are drawn only through StepOverBitmapRealtimeSignatureRenderer, so
			// any other renderer type is rejected before the pad is touched. A null renderer is
			// allowed.
			if (this.DeviceControl != null && this.DeviceControl.RealtimeSignatureRenderer != null && !(this.DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer))
			{
				throw new StepOverSignPadException("A realtime signature renderer of type StepOverBitmapRealtimeSignatureRenderer is required for Step Over");
			}

			this.SetStepOverSignConfirmDialogResult(UserClicked.Cancel);

			bool isDocSign = this.rStepOverLastSignUseDocMode && this.rStepOverDocPageForDocSign != null &&
			                 this.rDeviceDescriptor.IsExtendedFeatureSetDevice;

			// The doc mode setting is used up here, so each StepOverSetNextSignatureDocMode call
			// applies to just one signing.
			this.rStepOverLastSignUseDocMode = false;

			this.rLastUserSignatureBitmapCoordinates = new Dictionary<int, Dictionary<int, int>>();
			this.rEncryptedSignatureData = new List<byte>();
			this.rStepOverCurrentSignatureDataContainer = new StepOverSignatureDataContainer();

			// Each transfer RAM read follows the same steps: clear the RAM, copy the chosen source
			// into it, then read it back.
			this.rDeviceControlInterface.ClearTransferRam();
			this.rDeviceControlInterface.CopyDataToTransferRam(TransferSource.PublicKey);
			this.rStepOverCurrentSignatureDataContainer.EncryptionPublicKey = this.rDeviceControlInterface.ReadTransferRam();

			this.rDeviceControlInterface.ClearTransferRam();
			this.rDeviceControlInterface.CopyDataToTransferRam(TransferSource.NotaryInformation);
			byte[] notaryInfoBytes = this.rDeviceControlInterface.ReadTransferRam();
			if (notaryInfoBytes != null && notaryInfoBytes.Length > 0)
			{
				// Skips a UTF-8 byte order mark (EF BB BF). For example, 5 bytes that start with
				// the mark are decoded as 2 bytes taken from offset 3.
				bool hasBom = notaryInfoBytes.Length >= 3 &&
				              notaryInfoBytes[0] == 0xef &&
				              notaryInfoBytes[1] == 0xbb &&
				              notaryInfoBytes[2] == 0xbf;

				this.rStepOverCurrentSignatureDataContainer.NotaryInfo = Encoding.UTF8.GetString(notaryInfoBytes,
					(hasBom ? 3 : 0),
					notaryInfoBytes.Length - (hasBom ? 3 : 0));
			}
			else
			{
				this.rStepOverCurrentSignatureDataContainer.NotaryInfo = string.Empty;
			}

			// The device information is copied through XML before its size is changed. The
			// container gets a single placeholder packet at (0, 0) with pressure 1, and is then
			// encrypted.
			SignatureDataContainer signatureDataContainer = new SignatureDataContainer
			{
				DeviceInformation = DeviceInformation.FromXmlString(deviceInformation.ToXmlDocument().OuterXml)
			};
			signatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit = rDeviceDescriptor.FullScreenSizeInPoints;
			signatureDataContainer.Binding = binding;
			signatureDataContainer.SignaturePackets = new[] {new SignaturePacket {X = 0, Y = 0, Pressure = 1}};

			this.rStepOverCurrentSignatureDataContainer.EncryptedSignatureDataContainer =
				signatureDataContainer.Encrypt();
			this.rStepOverCurrentSignatureDataContainer.RenderingSize = Size.Empty;
			this.rStepOverCurrentSignatureDataContainer.SignatureAreaLocationInPointsFromLowerLeft =
				this.rSignAreaLocationFromLowerLeft;
			// In doc mode DoConnectionOpen has already scaled this size down to the sign area, so
			// the container records the area's size and not the full screen.
			this.rStepOverCurrentSignatureDataContainer.SignatureAreaSizeInPoints = deviceInformation.PhysicalSizeInMetricUnit;

			this.rReceivedDocHash =
				StepOverSignatureDataContainer.ExtractDocumentHash(signatureDataContainer.Binding);
			// A binding without a 32, 48 or 64-byte hash throws here, before anything is shown on
			// the pad.
			this.CheckStepOverDocHash(this.rReceivedDocHash);

			// Doc mode shows the stored page, so an extra background image is rejected rather than
			// being silently ignored.
			if (isDocSign && signingBackgroundImage != null)
			{
				throw new ArgumentException("A signing background image cannot be used for a signature in doc mode",
					"signingBackgroundImage");
			}

			this.rDeviceControlInterface.SendOrientationRaw(StepOverDisplayRotateButton);

			// Display uploads happen only when the pad supports at least one of the sign
			// background, foreground or input elements.
			if (isDocSign || signingBackgroundImage != null)
			{
				if (this.rDeviceDescriptor.DeviceTypeSupportsSignBg ||
				    this.rDeviceDescriptor.DeviceTypeSupportsSignFg || this.rDeviceDescriptor.DeviceTypeSupportsSignInput)
				{
					if (this.rDeviceDescriptor.IsExtendedFeatureSetDevice)
					{
						rDeviceControlInterface.SetModeWithParameter(PadModes.Sandbox, CalculateSandwatchEnableByte());
					}

					if (isDocSign)
					{
						// bitmap for display and sign center

						rDeviceControlInterface.SetButtonEnabled(StepOverButtons.NextPage, false);
						rDeviceControlInterface.SetButtonEnabled(StepOverButtons.PreviousPage, false);
						rDeviceControlInterface.SetButtonEnabled(StepOverButtons.ZoomIn, false);
						rDeviceControlInterface.SetButtonEnabled(StepOverButtons.ZoomOut, false);
						rDeviceControlInterface.SetPageNumber(this.rStepOverDocPageInfoText ?? string.Empty);

						using (Bitmap stepOverDisplayImage = new Bitmap(this.rStepOverDocPageForDocSign))
						{
							if (!SdkLicense.IsLicensed(Licensing.Components.LicensedComponent.DeviceSdk))
							{
								using (Graphics g = ComponentRendererUtils.CreateHighQualityGraphics(stepOverDisplayImage))
								{
									// signature placeholder
									UnlicensedWatermarkRenderer.RenderUnlicensedText(g, this.rStepOverDocPageSignAreaInPixels.Location, this.rStepOverDocPageSignAreaInPixels.Size, Color.Red);
								}
							}
							this.SendAndSaveToBackground(DisplayElement.PdfPage, stepOverDisplayImage);
						}
					}
					else
					{
						// A 1x1 bitmap is sent as the foreground element.
						if (this.rDeviceDescriptor.DeviceTypeSupportsSignFg)
						{
							// generic bitmap (fg)
							using (Bitmap bitmap = new Bitmap(1, 1))
							{
								this.SendAndSaveToBackground(DisplayElement.SignInfoFg, bitmap);
							}
						}

						if (this.rDeviceDescriptor.DeviceTypeSupportsSignBg || this.rDeviceDescriptor.DeviceTypeSupportsSignInput)
						{
							// signature displayed in sign center
							using (Bitmap bitmap = new Bitmap(signingBackgroundImage))
							{
								// Splits the background image vertically. For example, a height of
								// 300 with a sign input height of 200 sends rows 0 to 99 as
								// SignInfoBg and rows 100 to 299 as SignInput. If only SignInput
								// is supported, h stays 0 and the input part starts at the top.
								int h = 0;
								if (this.rDeviceDescriptor.DeviceTypeSupportsSignBg)
								{
									// may be 0 height (only signature area)
									h = signingBackgroundImage.Height - this.rDeviceDescriptor.DeviceTypeSignInputHeight;

									using (Bitmap infoPart = bitmap.Clone(new Rectangle(0, 0, signingBackgroundImage.Width, h),
											bitmap.PixelFormat))
									{
										this.SendAndSaveToBackground(DisplayElement.SignInfoBg, infoPart);
									}
								}

								// sign area
								if (this.rDeviceDescriptor.DeviceTypeSupportsSignInput)
								{
									using (Bitmap inputPart = bitmap.Clone(new Rectangle(0, h, signingBackgroundImage.Width,
										this.rDeviceDescriptor.DeviceTypeSignInputHeight), bitmap.PixelFormat))
									{
										this.SendAndSaveToBackground(DisplayElement.SignInput, inputPart);
									}
								}
							}
						}
					}
				}
			}

			if (isDocSign)
			{
				rDeviceControlInterface.SetSignatureRectangle(rStepOverDocPageSignAreaInPixels);
				// The chosen mode is kept in rStepOverMode, which StepOverSignHash also uses
				// later. Outside doc mode the sign rectangle is all zeros.
				rStepOverMode = quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.PadModes.DocSign;
			}
			else
			{
				rDeviceControlInterface.SetSignatureRectangle(new Rectangle(0, 0, 0, 0));
				rStepOverMode = quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types.PadModes.Signature;
			}

			this.rDeviceControlInterface.SetMode(this.rStepOverMode);

			this.rDeviceControlInterface.SetPreliminaryDocumentHash(this.rReceivedDocHash);

			Thread.Sleep(10);

			// The symmetric key is read last, after the mode and the preliminary hash have been
			// set on the pad.
			this.rDeviceControlInterface.ClearTransferRam();
			this.rDeviceControlInterface.CopyDataToTransferRam(TransferSource.SymmetricKey);
			this.rStepOverCurrentSignatureDataContainer.EncryptedAESKey = this.rDeviceControlInterface.ReadTransferRam();
		}

		protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage,
			uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds,
			IBinding binding, DeviceInformation deviceInformation)
		{
		}

		protected override void DoInitializeDeviceInThreadStart()
		{ }

		/// <summary>
		/// Uploads one display element in the same three steps as the doc view methods: announce
		/// the length, send the data at offset 0, then commit it under the element identifier.
		/// </summary>
		private void SendAndSaveToBackground(DisplayElement dataDownloadIdentifier, Bitmap image)
		{
			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), BEGIN);

			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), @"Before CopyToStepOverImage");
			byte[] dataToSend = StepOverImage.CopyToStepOverImage(image);
			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), @"After CopyToStepOverImage");
			this.rDeviceControlInterface.CopyRamToBufferAt((uint)dataToSend.Length);
			this.rDeviceControlInterface.SendDataParallel(dataToSend, 0);
			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), @"After BeginDataDownload()");

			Thread.Sleep(10);
			this.rDeviceControlInterface.SendElementBitmap(dataDownloadIdentifier, (uint)dataToSend.Length);

			// some time to complete file write process before terminating connection
			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), @"After DataDownload for param");
			Thread.Sleep(200);

			this.TraceMethod(string.Format("SendAndSaveToBackground {0}", dataDownloadIdentifier), END);
		}

		protected override void DoPerformStartWaitingForConfirmationDevice(Image confirmationImage,
			uint noUserInteractionTimeoutInMilliseconds)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Accepts only hashes of 32, 48 or 64 bytes, and throws on null.
		/// </summary>
		private void CheckStepOverDocHash(byte[] hash)
		{
			if (hash == null)
			{
				throw new ArgumentNullException("hash");
			}

			if (hash.Length != 32 && hash.Length != 48 &&
			    hash.Length != 64)
			{
				throw new ArgumentException("hash must be 32, 48 or 64 bytes in length", "hash");
			}
		}

		/// <summary>
		/// Stops the worker, waits for the user to confirm if a signature was captured and the
		/// dialog is enabled, then puts the pad into Sandbox or Idle. SdkNativeException is only
		/// traced, so that CloseConnections still runs after a device error.
		/// </summary>
		protected override void DoConnectionCloseDevice()
		{
			// Cleared first so that no chunk or End call can use the connection while it is being
			// torn down.
			this.rIsConnectionOpenedForDocView = false;

			this.rWorkerThread.Stop(1000);

			try
			{
				byte status = this.rDeviceControlInterface.GetStatus(StatusQuery.CheckStatus);

				// Ok is the default result when no dialog runs.
				this.SetStepOverSignConfirmDialogResult(UserClicked.Ok);

				if ((PadModes)status == PadModes.Signature || (PadModes)status == PadModes.DocSign)
				{
					if (this.rStepOverDisplayConfirmDialog)
					{
						if (this.rEncryptedSignatureData != null && this.rEncryptedSignatureData.Count > 0)
						{
							// Cancel stays if waiting for the user's answer fails.
							this.SetStepOverSignConfirmDialogResult(UserClicked.Cancel);
							byte[] ignored;
							// With no received hash, a 32-byte array is sent instead. Passing
							// false means no signed data is read back.
							this.SetStepOverSignConfirmDialogResult(this.WaitForUserConfirmation(this.rReceivedDocHash ?? new byte[32], out ignored,
								this.rStepOverDocTimeoutInSeconds, false));
						}
					}
				}

				// The mode change is skipped only when the pad reports Unknown and a page button
				// press led to this close.
				if (((PadModes)status != PadModes.Unknown) || (!this.rHasClosedConnectionAfterUserClickedButton))
				{
					// Sandbox follows DocSign, DocView (unless idling was requested) and status 0
					// on an extended device. Every other status goes to Idle, except Configuration
					// and CustomerLogo, which are left unchanged.
					if ((PadModes)status == PadModes.DocSign ||
					    (((PadModes)status == PadModes.DocView && !this.rIdleDeviceAfterDocViewListenEnd) ||
					     ((status == 0x00) && this.rDeviceDescriptor.IsExtendedFeatureSetDevice)))
					{
						this.rDeviceControlInterface.SetModeWithParameter(PadModes.Sandbox, this.CalculateSandwatchEnableByte());
					}
					else
					{
						// disable input peripheral
						if (((PadModes)status != PadModes.Configuration) && ((PadModes)status != PadModes.CustomerLogo))
						{
							this.rDeviceControlInterface.SetMode(PadModes.Idle);
						}
					}
				}
			}
			catch (SdkNativeException e)
			{
				this.TraceMethod("DoConnectionCloseDevice", e.ToString());
			}

			this.rDeviceControlInterface.CloseConnections();
		}

		/// <summary>
		/// Sends the final hash, then polls the pad every 200 ms until the user answers. With a
		/// positive timeout the pad is put into Sandbox and Nothing is returned once that many
		/// seconds pass, and zero or less waits without limit. Signed data is read only for Ok when
		/// expectSignature is true.
		/// </summary>
		private UserClicked WaitForUserConfirmation(byte[] hashDataToSend, out byte[] signedHash, int timeoutInSeconds, bool expectSignature)
		{
			UserClicked retVal = UserClicked.Nothing;

			this.rDeviceControlInterface.SetFinalDocumentHash(hashDataToSend);
			signedHash = null;

			DateTime beginTime = DateTime.Now;

			while (retVal == UserClicked.Nothing)
			{
				if (timeoutInSeconds > 0)
				{
					if (DateTime.Now.Subtract(beginTime).TotalSeconds > timeoutInSeconds)
					{
						// timed out => switch to state SANDBOX
						this.rDeviceControlInterface.SetModeWithParameter(PadModes.Sandbox, 0x01);
						break;
					}
				}

				Thread.Sleep(200);
				retVal = this.rDeviceControlInterface.GetUserInput();
			}

			if (retVal == UserClicked.Ok && expectSignature)
			{
				this.rDeviceControlInterface.ClearTransferRam();
				this.rDeviceControlInterface.CopyDataToTransferRam(TransferSource.SignatureData);

				signedHash = this.rDeviceControlInterface.ReadTransferRam();
			}

			return retVal;
		}

		/// <summary>
		/// Resets the per-connection flags, picks the first detected pad of the configured type
		/// when no settings were given, opens it and fills in the device information. In doc mode
		/// it also scales the stored pixel sign area into points.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			this.rIsConnectionOpenedForDocView = false;
			this.rHasClosedConnectionAfterUserClickedButton = false;
			this.rIdleDeviceAfterDocViewListenEnd = false;
			if (this.ConnectionSettings == null)
			{
				DetectedDevice[] detectedStepOverDevices = DeviceDetector.DetectStepOverSignPadHidDevice(this.rDeviceType);
				if (detectedStepOverDevices.Length > 0)
				{
					this.ConnectionSettings = detectedStepOverDevices[0].ConnectionSettings;
				}
				else
				{
					throw new NoStepOverSignPadConnectedException();
				}
			}

			if (!(this.ConnectionSettings is HidConnectionSettings))
			{
				throw new StepOverSignPadException("Cannot open StepOverSignPadDevice. Invalid ConnectionSettings. Given Type '"
					+ this.ConnectionSettings.GetType().Name + "' isn't a compatible HidConnectionSettings class");
			}

			// This pad cannot be rotated through the base class, so any rotation other than
			// NoRotation is rejected.
			if (this.AbsoluteClockwiseRotation != ClockwiseRotation.NoRotation)
			{
				throw new StepOverSignPadException("Cannot rotate the device");
			}

			this.rDeviceControlInterface.Open((HidConnectionSettings)this.ConnectionSettings);

			this.rTemporarySigningData = new byte[this.rDeviceControlInterface.GetInputReportLength()*this.rDeviceControlInterface.GetInputReportLength()];

			deviceInformation.General.DeviceVersion = this.rDeviceControlInterface.GetVersionInfo();
			deviceInformation.General.DeviceIdentifier = this.rDeviceControlInterface.ReadUsbSerialNumber();
			deviceInformation.Pressure.Supported = true;
			deviceInformation.Pressure.AirmovesSupported = this.rDeviceDescriptor.AirmovesSupported;
			deviceInformation.Time.Supported = true;
			deviceInformation.Time.FixedSamplingRate = true;
			deviceInformation.Time.TimeSupportDuringAirmoves = true;
			deviceInformation.Time.SamplingRatePointsPerSecond = 500;

			// The type check needs an open connection, so it runs after opening. A wrong pad then
			// throws with its connection still open.
			if (this.rDeviceControlInterface.GetDeviceType() != this.rDeviceType)
			{
				throw new WrongStepOverSignPadTypeException(this.rDeviceType, this.rDeviceControlInterface.GetDeviceType());
			}

			this.rSignAreaLocationFromLowerLeft = new Point(0, 0);
			deviceInformation.PhysicalSizeMetricUnit = quateza.Sdk.Utilities.Conversion.MetricUnits.Points;
			deviceInformation.PhysicalSizeInMetricUnit = this.rDeviceDescriptor.PhysicalSizeInPoints;
			deviceInformation.Pressure.Maximum = this.rDeviceDescriptor.GetMaxPressure(deviceInformation.General.DeviceVersion);

			deviceInformation.SignatureArea = new SignatureArea(new Point(0, 0), this.rDeviceDescriptor.FullScreenSignatureArea);

			// Flips the pixel area to a lower-left origin and scales it to points. With
			// ExpectedImageSize 800x400, an area at Left 200 with Bottom 300, Width 200 and Height
			// 100, and a full screen of 400x240 points, both the location and the size come out as
			// (100, 60).
			if (this.rStepOverLastSignUseDocMode)
			{
				double percentageX = (double)this.rStepOverDocPageSignAreaInPixels.Left/(double)this.ExpectedImageSize.Width;
				double percentageY = (double)(this.ExpectedImageSize.Height - this.rStepOverDocPageSignAreaInPixels.Bottom)/
				                     (double)this.ExpectedImageSize.Height;

				this.rSignAreaLocationFromLowerLeft =
					new Point(
						(int) Math.Ceiling(this.rDeviceDescriptor.FullScreenSizeInPoints.Width*percentageX),
						(int) Math.Ceiling(this.rDeviceDescriptor.FullScreenSizeInPoints.Height*percentageY));

				percentageX = (double)this.rStepOverDocPageSignAreaInPixels.Width/(double)this.ExpectedImageSize.Width;
				percentageY = (double)this.rStepOverDocPageSignAreaInPixels.Height/(double)this.ExpectedImageSize.Height;

				deviceInformation.PhysicalSizeInMetricUnit = new Size(
					(int)Math.Ceiling(this.rDeviceDescriptor.FullScreenSizeInPoints.Width * percentageX),
					(int)Math.Ceiling(this.rDeviceDescriptor.FullScreenSizeInPoints.Height * percentageY));
			}

			deviceInformation.General.Name = "Step Over " + this.rDeviceType.ToString();
		}

		/// <summary>
		/// Turns the pixel set into RenderingPixels, then checks the stored column blocks. Blocks
		/// whose bytes 1 to 16 are all zero are skipped. A non-empty block that comes straight
		/// after an empty one resets the reference number, so gaps across empty runs are not
		/// counted.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation,
			List<RawSignaturePacket> packets, IBinding binding)
		{
			this.rStepOverCurrentSignatureDataContainer.RawSignaturePackets = packets;

			List<Point> points = new List<Point>();
			foreach (KeyValuePair<int, Dictionary<int, int>> keyValuePair in this.rLastUserSignatureBitmapCoordinates)
			{
				foreach (KeyValuePair<int, int> dictionaryPair in this.rLastUserSignatureBitmapCoordinates[keyValuePair.Key])
				{
					points.Add(new Point(keyValuePair.Key, dictionaryPair.Key));
				}
			}

			this.rStepOverCurrentSignatureDataContainer.RenderingPixels = points.ToArray();

			// checking for inconsistencies (timeout and "jumps")

			byte[] columnPacket = new byte[17];

			byte oldColNum = 0;
			bool packetIsEmpty = true;

			//Count for sum of mismatching columns
			int colNumMismatch = 0;

			for (int i = 0; i < this.rEncryptedSignatureData.Count; i += 17)
			{
				// Every item added is a 17-byte block, so Count is always a multiple of 17 and
				// each copy reads one whole block.
				this.rEncryptedSignatureData.CopyTo(i, columnPacket, 0, 17);

				byte newColNum = columnPacket[0];

				if (i == 0)
				{
					oldColNum = newColNum;
				}

				for (int p = 1; p < columnPacket.Length; p++)
				{
					if (columnPacket[p] != 0)
					{
						if (packetIsEmpty)
						{
							oldColNum = newColNum;
						}

						packetIsEmpty = false;
						break;
					}
					if (p == columnPacket.Length - 1)
					{
						packetIsEmpty = true;
					}
				}

				if (!packetIsEmpty)
				{
					int mismatch = 0;

					// A backward step counts as a wrap: old 250 and new 3 gives 255 - 250 + 3 = 8.
					// A forward jump counts its size: old 10 and new 15 gives 5. Equal or
					// consecutive numbers count as 0.
					if (newColNum < oldColNum)
					{
						mismatch = 255 - oldColNum + newColNum;
						colNumMismatch += mismatch;
					}
					else if (newColNum > oldColNum + 1)
					{
						mismatch = newColNum - oldColNum;
						colNumMismatch += mismatch;
					}

					// A single jump of more than 20 columns rejects the signature at once.
					if (mismatch > 20)
					{
						throw new SignatureDataIsInconsistentException(this.rStepOverCurrentSignatureDataContainer,
							string.Format("Sign data is corrupt!\npacketnumber too old: {0}\nlast packetnumber: {1}", oldColNum,
								newColNum));
					}

					oldColNum = newColNum;
				}
			}

			// The total mismatch may be at most 20% of the block count, rounded up. For example,
			// 100 blocks allow up to 20.
			if (colNumMismatch > (int)Math.Ceiling(((this.rEncryptedSignatureData.Count/17d)*0.2)))
			{
				throw new SignatureDataIsInconsistentException(this.rStepOverCurrentSignatureDataContainer,
					"Sign data is corrupt!\nmismatching colNum(%): " + colNumMismatch);
			}

			this.rStepOverCurrentSignatureDataContainer.EncryptedSignatureData = this.rEncryptedSignatureData.ToArray();

			return this.rStepOverCurrentSignatureDataContainer;
		}

		/// <summary>
		/// If the status check already returns 0x01, nothing is sent. Otherwise the pad is put into
		/// Idle.
		/// </summary>
		protected override void DoPerformCancelDevice()
		{
			if (this.rDeviceControlInterface.GetStatus(StatusQuery.CheckStatus) == 0x01)
			{ // already canceled?
				return;
			}

			this.rDeviceControlInterface.SetMode(PadModes.Idle);
		}

		/// <summary>
		/// Nothing is done here, because stopping the worker is handled when the connection closes.
		/// </summary>
		protected override void DoPerformStopSigningDevice()
		{
			// WorkerThread is stopped by DoConnectionCloseDevice()
		}

		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation,
			ClickableArea clickableArea)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// The byte is inverted: showing the sandwatch sends 0, and hiding it sends 1.
		/// </summary>
		private byte CalculateSandwatchEnableByte()
		{
			return (byte)(this.StepOverDisplaySandwatch ? 0 : 1);
		}
		protected override void DoPerformReset()
		{
			this.rDeviceControlInterface.Reset();
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Raised from the worker callback. Handler exceptions are swallowed, so a failing
		/// subscriber cannot break the worker's cancel path.
		/// </summary>
		protected void OnStepOverPageButtonClicked(StepOverButtons button, int pageNumber)
		{
			try
			{
				var handler = this.StepOverPageButtonClicked;
				if (handler != null)
				{
				    handler(this.SenderForEvents, button, pageNumber);
				}
			}
			catch
			{ }
		}

		/// <summary>
		/// A zero byte is followed by a count and expands to that many zeros, and every other byte
		/// is copied as it is. For example, [5, 0, 3, 7] becomes [5, 0, 0, 0, 7], and [0, 0]
		/// produces nothing.
		/// </summary>
		private byte[] UncompressRle(byte[] valuesCompressed)
		{
			List<byte> outList = new List<byte>();
			for (int d = 0; d < valuesCompressed.Length; d++)
			{
				if (valuesCompressed[d] == 0)
				{
					for (int j = 0; j < valuesCompressed[d + 1]; j++)
					{
						outList.Add(0);
					}
					d++;
				}
				else
				{
					outList.Add(valuesCompressed[d]);
				}
			}
			return outList.ToArray();
		}

		/// <summary>
		/// The signature counts as finished only if at least one pixel was decoded during this
		/// signing.
		/// </summary>
		protected override bool CanRaiseSigFinish()
		{
			return this.rLastUserSignatureBitmapCoordinates.Count > 0;
		}
	}
}
