/*
 * Drives a HID-connected signature pad for two jobs: showing document pages with navigation
 * buttons, and capturing a signature that the pad encrypts itself. A page is shown through Begin,
 * LoadChunk and End. End starts the worker thread, whose loop polls the pressed button; on a page
 * button it closes the connection and raises StepOverPageButtonClicked with the page number stored
 * in Begin. Signing uses the overrides: DoConnectionOpen fills the device information, the start
 * method rebuilds the buffers and sends images and hashes, GetSignaturePacketsFromDevice decodes
 * reports into pixels and 17-byte vectors, and FinalizeAndCheckSignature checks the vectors before
 * returning the container. Public methods serialize on lock(this).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Threading;
using quateza.Sdk.Biometric.Signature.Devices.Detector;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Exceptions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Extensions;
using quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice.Types;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Rendering;
using quateza.Sdk.Biometric.Signature.Rendering.StepOver;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Connection;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;
using quateza.Sdk.Licensing.Tools;
using quateza.Sdk.Resources;
using quateza.Sdk.Utilities;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.Exceptions;
using quateza.Sdk.Utilities.ImageProcessing;
using quateza.Sdk.Utilities.ImageProcessing.CompositeImageEngine.ComponentRenderer.Types;
using quateza.Sdk.Utilities.Native.Exceptions;

namespace quateza.Sdk.Biometric.Signature.Devices.StepOverSignPadDevice
{
	public class StepOverSignPadDeviceImplementation : DeviceImplementationThreadDriven, IDeviceImplementationStepOverExtension
	{
		#region private members

		/// <summary>
		/// The HID link that every pad command goes through; DoConnectionCloseDevice closes its
		/// handles at the end of each session.
		/// </summary>
		private readonly StepOverPadHidConnection _stepOverSignPad;
		private readonly StepOverSignPadDeviceType _deviceType;
		/// <summary>
		/// Per-type constants: screen sizes in pixels and points, which display layers exist, and
		/// whether the extended doc-view commands are available.
		/// </summary>
		private readonly StepOverSignPadDescriptor _stepOverSignPadDescriptor;
		/// <summary>
		/// Wired in the constructor, started only by StepOverViewDocPageEnd and stopped in
		/// DoConnectionCloseDevice.
		/// </summary>
		private readonly WorkerThread _workingThread;

		/// <summary>
		/// Concatenated 17-byte vectors taken from the reports, so its count is always a multiple
		/// of 17; FinalizeAndCheckSignature walks it in 17-byte steps and stores it as the
		/// encrypted data.
		/// </summary>
		private List<byte> _signatureBytes;
		/// <summary>
		/// Receive buffer sized in DoConnectionOpen to the input report length squared;
		/// GetSignaturePacketsFromDevice shifts it by one byte after each read.
		/// </summary>
		private byte[] _lastBytes;
		private StepOverButtons _lastStepOverButton;
		/// <summary>
		/// Hash taken from the binding at signing start; DoConnectionCloseDevice sends it again
		/// when the confirm dialog is shown.
		/// </summary>
		private byte[] _agreedUponDocumentHash;
		private Image _docViewImage;
		/// <summary>
		/// Sign area in page pixels from StepOverSetNextSignatureDocMode; used for the signature
		/// rectangle, for the watermark, and for the point offset and size computed in
		/// DoConnectionOpen.
		/// </summary>
		private Rectangle _updatedSignAreaRect;
		private string _docViewText;
		bool _lastStepOverButtonWasRotation = false;
		/// <summary>
		/// Set by StepOverViewDocPageListenEnd and cleared on each open; when true,
		/// DoConnectionCloseDevice switches a pad that is in DocView mode to Unknown instead of
		/// back to DocView.
		/// </summary>
		private bool _stepOverRequestedIdleAfterConfirmation;
		private int _lastStepOverViewPageNumber;
		/// <summary>
		/// Mode chosen at signing start (DocSign with a doc page, otherwise Signature);
		/// StepOverSignHash switches the pad back to it.
		/// </summary>
		private PadModes _currentPadMode;
		/// <summary>
		/// One-shot flag: a valid StepOverSetNextSignatureDocMode call sets it, and the next
		/// signing start clears it after reading it.
		/// </summary>
		private bool _stepOverSetNextSignatureMode = false;
		/// <summary>
		/// Set of drawn pixels keyed by x and then y (the int value is unused); a pixel produces a
		/// packet only the first time it appears.
		/// </summary>
		private Dictionary<int, Dictionary<int, int>> _devicePointsDrawn;
		private bool _stepOverSignConfirmDialogShow;

		/// <summary>
		/// Lower-left corner of the sign area in points, measured from the bottom edge; it is zero
		/// unless doc mode is pending when the connection opens.
		/// </summary>
		private Point _doubleClickStepOverSignPadOffset;

		private int _stepOverSignConfirmDialogTimeoutInSeconds;
		private int _stepOverViewPageRleDataLength;
		private bool _stepOverViewPageStartSigningButtonEnabled;
		private bool _stepOverViewPageIsDownloadRunning;
		private quateza.Sdk.Biometric.Signature.Types.Signature.StepOverSignatureDataContainer _container;
		/// <summary>
		/// True after an air-move vector has been stored, so only the first of a run of air-move
		/// vectors is kept; an ink vector clears it.
		/// </summary>
		private bool _stepOverSignatureEndCheck;
		private bool _sleepMode;
		private bool _useSignConfirmDialog;

		// last return value of dialog result of the user
		private UserClicked _stepOverLastSignConfirmDialogResult;

		/// <summary>
		/// The base receives the screen size from a second descriptor built for the same type.
		/// Defaults are Signature mode, both display flags on, and Cancel as the last dialog result
		/// until a session changes it.
		/// </summary>
		public StepOverSignPadDeviceImplementation(DeviceControl deviceControl, StepOverSignPadDeviceType deviceType)
			: base(deviceControl, new StepOverSignPadDescriptor(deviceType).ScreenSize, true)
		{
			_deviceType = deviceType;
			_stepOverSignPadDescriptor = new StepOverSignPadDescriptor(_deviceType);
			_stepOverSignPad = new StepOverPadHidConnection(_deviceType);

			_currentPadMode = PadModes.Signature;
			StepOverDisplaySandwatch = true;
			StepOverDisplayRotateButton = true;
			SetLastStepOverSignConfirmDialogResult(UserClicked.Cancel);

			// Worker callbacks: the loop polls buttons, BeforeThreadStart clears the last button,
			// a stop from inside closes the connection and reports the button, and an error closes
			// the connection and then raises the communication error.
			_workingThread = new WorkerThread
				{
					LoopMethod = ThreadSigningLoop,
					BeforeThreadStart = BeforeThreadSigningStart,
					AfterCancelFromInside = ThreadAfterCancelFromInside,
					AfterCancelFromError = error =>
						{
							// The connection is closed under the lock, but the error event is
							// raised only after the lock is released, so other threads waiting on
							// the lock are not held up while the handler runs.
							lock (this)
							{
								ConnectionClose();
							}
							if (error != null)
								OnDeviceCommunicationError(error);
						}
				};
		}

		#endregion

		#region Implementation of DeviceImplementation

		public override string UniqueDeviceTypeIdentifier { get { return _stepOverSignPad.GetUniqueDeviceTypeIdentifier(); } }

		public override bool IsScreenDevice { get { return false; } }

		public override string FriendlyName { get { return _stepOverSignPad.GetFriendlyName(); } }

		#endregion

		#region Implementation of IDeviceImplementationStepOverExtension
		

		/// <summary>
		/// Stored in _sleepMode; BuildClockString turns it into the byte passed with each switch to
		/// DocView: true gives 0, false gives 1.
		/// </summary>
		public bool StepOverDisplaySandwatch
		{
			get { return _sleepMode; }
			set { _sleepMode = value; }
		}

		/// <summary>
		/// Stored in _useSignConfirmDialog and sent to the pad with SendOrientationFlag before a
		/// page is displayed and before signing.
		/// </summary>
		public bool StepOverDisplayRotateButton
		{
			get { return _useSignConfirmDialog; }
			set { _useSignConfirmDialog = value; }
		}

		/// <summary>
		/// Set to Cancel at construction and at each signing start. It becomes Ok, or the user's
		/// answer, when DoConnectionCloseDevice manages to read the pad status.
		/// </summary>
		public UserClicked StepOverLastSignConfirmDialogResult
		{
			get { return _stepOverLastSignConfirmDialogResult; }
		}

		private void SetLastStepOverSignConfirmDialogResult(UserClicked stepOverLastSignConfirmDialogResult)
		{
			_stepOverLastSignConfirmDialogResult = stepOverLastSignConfirmDialogResult;
		}

		/// <summary>
		/// Raised from the worker thread after a page button ends a page display, with the page
		/// number of that display.
		/// </summary>
		public event StepOverPageButtonClickedEventHandler StepOverPageButtonClicked;

		/// <summary>
		/// Drops a pending doc-sign setup so the next signing uses the plain signature mode.
		/// </summary>
		public void StepOverSetNextSignatureDefaultMode()
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);

				this._stepOverSetNextSignatureMode = false;

				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
			}
		}

		/// <summary>
		/// Validates and stores a document page so that the next signing start shows it with a
		/// signature rectangle; that one signing consumes the setting.
		/// </summary>
		public void StepOverSetNextSignatureDocMode(Bitmap docPage, Rectangle docPageSignAreaInPixelsUpperLeft,
													string text)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					if (!_stepOverSignPadDescriptor.IsExtendedFeatureSetDevice)
						throw new NotSupportedException(String.Format(SdkStringConstants.OnlyAvailableOn, _deviceType));

					// reset members
					_docViewImage = null;
					_docViewText = null;
					_updatedSignAreaRect = Rectangle.Empty;

					// The flag stays off while the arguments are checked, so any failure below
					// leaves doc mode disabled rather than keeping an earlier page.
					_stepOverSetNextSignatureMode = false;
					if (docPage == null)
						throw new ArgumentNullException(@"docPage");
					// ExpectedImageSize is needed for the size check below and later for the
					// relative offsets computed in DoConnectionOpen.
					if (this.ExpectedImageSize == Size.Empty)
						// call device info to recieve absolute image size
						PerformGetDeviceInformation();

					if (docPageSignAreaInPixelsUpperLeft == Rectangle.Empty)
						throw new ArgumentException(@"sign area not set", @"docPageSignAreaInPixelsUpperLeft");
					// The area must lie inside the page and have a positive size; on a 1000x800
					// page, a rectangle starting at x 900 with width 200 fails because its Right
					// is 1100.
					if (docPageSignAreaInPixelsUpperLeft.Top < 0
						|| docPageSignAreaInPixelsUpperLeft.Top > docPage.Height
						|| docPageSignAreaInPixelsUpperLeft.Bottom < 0
						|| docPageSignAreaInPixelsUpperLeft.Bottom > docPage.Height
						|| docPageSignAreaInPixelsUpperLeft.Left < 0
						|| docPageSignAreaInPixelsUpperLeft.Left > docPage.Width
						|| docPageSignAreaInPixelsUpperLeft.Right < 0
						|| docPageSignAreaInPixelsUpperLeft.Right > docPage.Width
						|| docPageSignAreaInPixelsUpperLeft.Width <= 0
						|| docPageSignAreaInPixelsUpperLeft.Height <= 0)
						throw new ArgumentException(@"sign area is invalid or not in range",
													@"docPageSignAreaInPixels");
					// The area must also fit within the pad's display size, while the page itself
					// may be larger.
					if (docPageSignAreaInPixelsUpperLeft.Width > this.ExpectedImageSize.Width
						|| docPageSignAreaInPixelsUpperLeft.Height > this.ExpectedImageSize.Height)
						throw new ArgumentException(@"sign area bigger than display area",
													@"docPageSignAreaInPixels");

					// seems valid config
					_stepOverSetNextSignatureMode = true;
					_docViewImage = docPage;
					_docViewText = text;
					_updatedSignAreaRect = docPageSignAreaInPixelsUpperLeft;

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}

		public Size StepOverDocViewImageSize
		{
			get { return _stepOverSignPadDescriptor.DocViewScreenSize; }
		}

		public void StepOverConfigureSignConfirmDialog(bool show, Int32 timeoutInSeconds)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);

				_stepOverSignConfirmDialogShow = show;
				_stepOverSignConfirmDialogTimeoutInSeconds = timeoutInSeconds;

				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
			}
		}

		/// <summary>
		/// Starts a page download: it switches the pad to DocView, sets the buttons and the page
		/// counter, and announces the data length. The connection stays open for LoadChunk and End.
		/// </summary>
		public void StepOverViewDocPageBegin(int rleDataLength, int pageNumber, int totalPageNumber,
											 bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons,
											 bool enableStartSigningButton)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					EnsureIdle();

					if (rleDataLength <= 0)
						throw new ArgumentException(@"length of rle data is not bigger than 0");

					_stepOverViewPageStartSigningButtonEnabled = enableStartSigningButton;

					_stepOverViewPageRleDataLength = rleDataLength;
					_lastStepOverViewPageNumber = pageNumber;
					// Previous needs a page above 1 and next needs a page below the total: page 1
					// of 3 enables only next, page 3 of 3 only previous, and page 0 neither.
					var enablePreviousPageButton = (pageNumber <= totalPageNumber && pageNumber > 1) && enablePageButtons;
					var enableNextPageButton = (pageNumber < totalPageNumber && pageNumber > 0) && enablePageButtons;

					if (this.ExpectedImageSize == Size.Empty)
						// call device info to recieve absolute image size
						PerformGetDeviceInformation();

					if (!_stepOverSignPadDescriptor.IsExtendedFeatureSetDevice)
						throw new NotSupportedException(String.Format(SdkStringConstants.OnlyAvailableOn, _deviceType));

					// On any device error the connection is closed and the error rethrown, so a
					// failed begin leaves no session open.
					ConnectionOpen();
					try
					{
						_stepOverSignPad.SwitchMode(PadModes.DocView, BuildClockString());
						_stepOverSignPad.SendOrientationFlag(StepOverDisplayRotateButton);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.NextPage, enableNextPageButton);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.PreviousPage, enablePreviousPageButton);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.ZoomIn, enableZoomInButton);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.ZoomOut, enableZoomOutButton);
						_stepOverSignPad.SetPageNumberString(string.Format(SdkStringConstants.StepOverPageCounterPattern, pageNumber, totalPageNumber));

						// start download
						_stepOverSignPad.CopyRamToBuffer((UInt32)rleDataLength);
						_stepOverViewPageIsDownloadRunning = true;

						State = States.Busy;
					}
					catch
					{
						ConnectionClose();
						throw;
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Sends one part of the data at the given offset. It is valid only between Begin and End,
		/// and any send failure ends the session and closes the connection.
		/// </summary>
		public void StepOverViewDocPageLoadChunk(int offset, byte[] data)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					if (!_stepOverViewPageIsDownloadRunning)
						throw new StepOverSignPadException(@"cannot load chunk if there is no session running");
					try
					{
						_stepOverSignPad.SendDataInParallel(data, offset);
					}
					catch
					{
						_stepOverViewPageIsDownloadRunning = false;
						ConnectionClose();
						throw;
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}
		/// <summary>
		/// Finishes the download by sending the header for the page area. It then switches the pad
		/// to the wait-for-confirmation mode, passing the start-signing flag as 1 or 0, and starts
		/// the worker thread to poll buttons. The download flag is cleared whether or not this
		/// succeeds.
		/// </summary>
		public void StepOverViewDocPageEnd()
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					if (!_stepOverViewPageIsDownloadRunning)
						throw new StepOverSignPadException(@"cannot load chunk if there is no session running");
					try
					{
						_stepOverSignPad.SendImageHeader(DisplayArea.PdfPage,
															   (UInt32)_stepOverViewPageRleDataLength);
						Thread.Sleep(200); // update takes some time!
						_stepOverSignPad.SwitchMode(PadModes.ViewPageWaitForConfirmation, (byte)(_stepOverViewPageStartSigningButtonEnabled ? 1 : 0));
						State = States.PerformingConfirmation;
						_workingThread.Start(ThreadPriority.AboveNormal, true);
					}
					catch
					{
						ConnectionClose();
						throw;
					}
					finally
					{
						_stepOverViewPageIsDownloadRunning = false;
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}




		/// <summary>
		/// Converts an image to the pad's RLE format and sends it as a single chunk through Begin,
		/// LoadChunk and End. The nested calls take the same lock again, which works because
		/// Monitor locks are reentrant on the owning thread.
		/// </summary>
		public void StepOverViewDocPage(Image docPage,
										int pageNumber, int totalPageNumber,
										bool enableZoomInButton, bool enableZoomOutButton, bool enablePageButtons,
										bool enableStartSigningButton)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					EnsureIdle();

					if (docPage == null)
						throw new ArgumentNullException(@"docPage");

					byte[] rleData;
					// The watermark for an unlicensed SDK is drawn on this copy, so the caller's
					// image stays unchanged.
					using (var transformedDocPage = new Bitmap(docPage))
					{
						if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
							UnlicensedWatermarkRenderer.RenderUnlicensedText(transformedDocPage, Color.Red);

						rleData = StepOverImage.CopyToStepOverImage(transformedDocPage);
					}

					StepOverViewDocPageBegin(rleData.Length, pageNumber, totalPageNumber, enableZoomInButton,
											enableZoomOutButton, enablePageButtons, enableStartSigningButton);
					StepOverViewDocPageLoadChunk(0, rleData);
					StepOverViewDocPageEnd();

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Ends a page display early. It acts only while the device awaits confirmation; the idle
		/// flag decides in DoConnectionCloseDevice whether the pad returns to DocView or goes to
		/// Unknown.
		/// </summary>
		public void StepOverViewDocPageListenEnd(bool idleDevice)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					if (State == States.PerformingConfirmation)
					{
						_stepOverRequestedIdleAfterConfirmation = idleDevice;
						ConnectionClose();
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Returns device information whose physical size is the full screen in points, since
		/// DoConnectionOpen shrinks that size to the sign area when doc mode is pending.
		/// FromXmlString builds a new object, so changing its size leaves the object from
		/// PerformGetDeviceInformation as it was.
		/// </summary>
		public DeviceInformation StepOverPerformGetDeviceInformationWithFullScreenSize()
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				DeviceInformation returnValue = DeviceInformation.FromXmlString(PerformGetDeviceInformation().ToXmlDocument().OuterXml);
				returnValue.PhysicalSizeInMetricUnit = _stepOverSignPadDescriptor.FullScreenSizeInPoints;

				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);

				return returnValue;
			}
		}

		/// <summary>
		/// Lets the pad sign a 32-byte hash after the user confirms. The pad is switched back to
		/// the mode of the last signing and the hash is sent as the final hash. The signed result
		/// is read only when the user clicks Ok; other results leave signedHash null, and the
		/// opened connection is closed in every case.
		/// </summary>
		public UserClicked StepOverSignHash(byte[] hash, out byte[] signedHash, int timeoutInSeconds)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					EnsureIdle();

					if (hash.Length != 32)
						throw new ArgumentException(@"length of hash is not 256bit", @"hash");
					
					SetAgreedUponHash(hash);

					ConnectionOpen();
					UserClicked ret;
					try
					{
						_stepOverSignPad.SwitchMode(_currentPadMode);
						ret = WaitForUserToSignHash(hash, out signedHash, timeoutInSeconds, true);
					}
					finally
					{
						ConnectionClose();
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
					return ret;
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}

		/// <summary>
		/// Sends the rotation setting over its own short connection; the device must be idle.
		/// </summary>
		public void StepOverSetRotation(bool rotate180)
		{
			lock (this)
			{
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodEnter);
				try
				{
					EnsureIdle();
					ConnectionOpen();
					try
					{
						_stepOverSignPad.SetOrientation(rotate180);
					}
					finally
					{
						ConnectionClose();
					}

					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), TraceMethodTypes.MethodLeave);
				}
				catch (Exception ex)
				{
					TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), ex.ToString());
					throw;
				}
			}
		}

		#endregion

		#region working thread

		/// <summary>
		/// Runs repeatedly on the worker thread while a page is shown. A button other than None or
		/// Rotate is stored, the flag that DoConnectionCloseDevice checks is set, and stop ends the
		/// loop. Rotate or no press keeps it polling.
		/// </summary>
		private void ThreadSigningLoop(out bool stop)
		{
			var stepOverButton = (StepOverButtons)_stepOverSignPad.GetStatus(PadQuery.PressedButton);
			if (stepOverButton != StepOverButtons.None && stepOverButton != StepOverButtons.Rotate)
			{
				_lastStepOverButton = stepOverButton;
				_lastStepOverButtonWasRotation = true;

				stop = true;
			}
			else
			{
				stop = false;
			}
		}

		/// <summary>
		/// Cleared so that a button from an earlier page display is not reported again.
		/// </summary>
		private void BeforeThreadSigningStart()
		{
			_lastStepOverButton = StepOverButtons.None;
		}

		/// <summary>
		/// Called after the loop stops itself. It closes the connection under the lock, then raises
		/// the page event after releasing the lock.
		/// </summary>
		private void ThreadAfterCancelFromInside()
		{
			lock (this)
			{
				ConnectionClose();
			}

			if (_lastStepOverButton != StepOverButtons.None && _lastStepOverButton != StepOverButtons.Rotate)
			{
				OnStepOverPageButtonClicked(_lastStepOverButton, _lastStepOverViewPageNumber);
			}
		}

		#endregion

		#region Implementation of dynamic device

		/// <summary>
		/// Reads one batch of reports while signing and turns it into packets. Each report yields a
		/// 17-byte vector for the encrypted signature and a run-length-coded strip of rendered
		/// pixels. A pixel becomes a packet with the current timestamp only if it was not drawn
		/// before, and each ink vector adds a timer packet.
		/// </summary>
		protected override ICollection<RawSignaturePacket> GetSignaturePacketsFromDevice()
		{
			var signaturePackets = new List<RawSignaturePacket>();
			if (State == States.PerformingSigning)
			{
				Int32 lastSignatureByteArrayLength;
				try
				{
					// A closed handle yields an empty list instead of an error.
					lastSignatureByteArrayLength = _stepOverSignPad.ReadReport(_lastBytes);
				}
				catch (StepOverHandleClosedException)
				{
					return signaturePackets;
				}
				if (lastSignatureByteArrayLength <= 0)
				{
					// nothing to change here
					return signaturePackets;
				}

				// Shifts the buffer right by one byte and puts a zero first, so each chunk starts
				// with the leading byte that the offsets below count; Array.Copy handles the
				// overlapping ranges.
				Array.Copy(_lastBytes, 0, _lastBytes, 1, _lastBytes.Length - 1);
				_lastBytes[0] = 0;

				// The +1 counts the inserted byte; for example, 129 bytes read with a report
				// length of 65 give 130 / 65 = 2 chunks.
				var outerLoop = (lastSignatureByteArrayLength + 1) / _stepOverSignPad.GetInputReportLength();
				for (int i = 0; i < outerLoop; i ++)
				{
					var oldBytes = new Byte[_stepOverSignPad.GetInputReportLength()];
					Array.Copy(_lastBytes, i * _stepOverSignPad.GetInputReportLength(), oldBytes, 0,
								_stepOverSignPad.GetInputReportLength());

					var vectorNegative = new byte[17];
					// The vector is bytes 2 to 18 of the chunk. Its byte 0 is the value
					// FinalizeAndCheckSignature treats as a counter, and bytes 1 to 16 decide
					// between ink and air move.
					Array.Copy(oldBytes, 2, vectorNegative, 0, 17);

					var airMove = true;
					for (int j = 1; j < vectorNegative.Length; j++)
						if (vectorNegative[j] != (byte) 0)
						{
							airMove = false;
							break;
						}

					// Ink vectors are always kept; of consecutive air-move vectors, only the first
					// is kept.
					if (airMove == false)
					{
						_stepOverSignatureEndCheck = false;
						_signatureBytes.AddRange(vectorNegative);

                        signaturePackets.Add(SignaturePacket2.CreateTimerPacket(GetTimestamp()));
					}
					else
					{
						if(_stepOverSignatureEndCheck == false)
						{
                            _signatureBytes.AddRange(vectorNegative);
							_stepOverSignatureEndCheck = true;
						}
					}
					// has signdata container render size been set?
					if (_container.RenderingSize == Size.Empty)
					{
						// The size is read once per signing, on the first chunk, because the start
						// method sets it to Empty.
						_container.SetRenderingSize(_stepOverSignPad.GetBitmapSize());

						// size has not been set, is this a defective 690 device?
						if (_container.RenderingSize.Width <= 0 || _container.RenderingSize.Height <= 0)
						{
							// For this device type, a non-positive reported size is replaced by a
							// fixed 690 x 184.
							if (_deviceType == StepOverSignPadDeviceType.NaturaSignPadStandard2)
								_container.SetRenderingSize(new Size(690, 184));
						}

						// size must be set now
						if (this.DeviceControl != null 
							&& this.DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer)
						{
							// The bitmap renderer gets an image of the same size, so its pixel
							// grid matches the coordinates produced below.
							var renderer = this.DeviceControl.RealtimeSignatureRenderer as StepOverBitmapRealtimeSignatureRenderer;
						    renderer?.CreateSignatureImage(_container.RenderingSize.Width, _container.RenderingSize.Height);
						}
					}

					// Bytes 19 and 20 form a little-endian 16-bit index, byte 21 holds the coded
					// length, and the coded bytes start at 22; for example, 0x2C and 0x01 give
					// 300.
					var timestamp = (UInt16)((oldBytes[20] << 8) | oldBytes[19]);

					var rleData = new byte[oldBytes[21]];
					Array.Copy(oldBytes, 22, rleData, 0, rleData.Length);
					rleData = RleDecode(rleData);

					// Each decoded byte is a column of 8 pixels, with bit n as row y + n. At a
					// width of 690 and index 300, y is 0 and x is 300, so byte 0x05 marks (300,0)
					// and (300,2); the next byte uses index 301. Index 700 would give x 10 and y
					// 8.
					for (int remain = 0; remain < rleData.Length; remain++)
					{
						var y = (timestamp / _container.RenderingSize.Width) * 8;
						var x = timestamp % _container.RenderingSize.Width;
						for (int innerLoop = 0; innerLoop < 8; innerLoop++)
						{
							var realY = y + innerLoop;
							// Rows at or beyond the rendering height are dropped.
							if ((rleData[remain] & (1 << innerLoop)) != 0
								&& x >= 0 && realY >= 0 && realY < _container.RenderingSize.Height)
							{
								if (!_devicePointsDrawn.ContainsKey(x))
									_devicePointsDrawn.Add(x, new Dictionary<int, int>());
								if (!_devicePointsDrawn[x].ContainsKey(realY))
								{
									_devicePointsDrawn[x].Add(realY, 0);

                                    signaturePackets.Add(SignaturePacket2.CreatePacket(x, realY, GetTimestamp()));
								}
							}
						}
						// jump to next 8 pixels
						timestamp += 1;
					}
				}
			}

			return signaturePackets;
		}

		/// <summary>
		/// Prepares the pad before the signing thread starts. A renderer other than the bitmap one
		/// fails, while having none is allowed. The buffers and container are rebuilt. The public
		/// key and notary info are read from transfer RAM, then images, the signature rectangle,
		/// the mode and the preliminary hash are sent, and the encrypted AES key is read last.
		/// </summary>
		protected override void DoPerformStartSigningInitializeDeviceBeforeThreadStart(Image signingBackgroundImage,
																					   uint
																						   noUserInteractionTimeoutInMilliseconds,
																					   uint
																						   signatureFinishedTimeoutInMilliseconds,
																					   IBinding binding,
																					   DeviceInformation
																						   deviceInformation)
		{
			// this device implementation not rendering
			if (this.DeviceControl != null
				&& this.DeviceControl.RealtimeSignatureRenderer != null
				&& !(this.DeviceControl.RealtimeSignatureRenderer is StepOverBitmapRealtimeSignatureRenderer))
				throw new StepOverSignPadException(SdkStringConstants.StepOverSignPadDeviceCanOnlyBeUsedInConjunctionWithStepOverSignPadDeviceRenderer);

			// default return value
			SetLastStepOverSignConfirmDialogResult(UserClicked.Cancel);

			byte[] notaryInfoBytes;

			// Doc mode applies only if a page was set and the device has the extended feature set;
			// the flag is cleared here so it affects this signing only.
			var setDevImage = _stepOverSetNextSignatureMode && _docViewImage != null && _stepOverSignPadDescriptor.IsExtendedFeatureSetDevice;
			// StepOver doc view mode done with consumption, start with next signature
			_stepOverSetNextSignatureMode = false;

			// prepare data
			_devicePointsDrawn = new Dictionary<int, Dictionary<int, int>>();
			_signatureBytes = new List<byte>();
			_container = new StepOverSignatureDataContainer();

			// Each transfer-RAM read follows a clear and a copy command for the requested item.
			_stepOverSignPad.ClearTransferRam();
			_stepOverSignPad.CopyDataToTransferRam(PadCommand.PublicKey);
			_container.SetPublicKey(_stepOverSignPad.ReadTransferRamData());

			_stepOverSignPad.ClearTransferRam();
			_stepOverSignPad.CopyDataToTransferRam(PadCommand.NotaryInfo);
			notaryInfoBytes = _stepOverSignPad.ReadTransferRamData();
			if (notaryInfoBytes != null && notaryInfoBytes.Length != 0) 
			{
				// Strips a UTF-8 byte order mark before decoding; null or empty data gives an
				// empty string.
				var hasBom = notaryInfoBytes.Length >= 3 && notaryInfoBytes[0] == 0xEF && notaryInfoBytes[1] == 0xBB && notaryInfoBytes[2] == 0xBF;

				_container.SetNotaryInfo(Encoding.UTF8.GetString(notaryInfoBytes, hasBom ? 3 : 0,
																notaryInfoBytes.Length -
																(hasBom ? 3 : 0)));
			}
			else
				_container.SetNotaryInfo(string.Empty);

			// The input container holds a copy of the device information made through XML, with
			// the full-screen size, plus the binding and a single packet at 0,0 with pressure 1.
			// Its encrypted form goes into the container.
			var inputContainer = new SignatureDataContainer
			{
				DeviceInformation = DeviceInformation.FromXmlString(deviceInformation.ToXmlDocument().OuterXml)
			};
			inputContainer.DeviceInformation.PhysicalSizeInMetricUnit = _stepOverSignPadDescriptor.FullScreenSizeInPoints;

			inputContainer.Binding = binding;
			inputContainer.SignaturePackets = new[]
				{
					new SignaturePacket
						{
							X = 0,
							Y = 0,
							Pressure = 1
						}
				};
			_container.SetEncryptedContainer(inputContainer.Encrypt());
			// Empty here makes GetSignaturePacketsFromDevice read the size from the pad on its
			// first chunk.
			_container.SetRenderingSize(Size.Empty);
			// The area location comes from DoConnectionOpen and the size from the passed
			// information, which in doc mode is the sign area's share of the screen.
			_container.SetSignatureAreaLocation(_doubleClickStepOverSignPadOffset);
			_container.SetSignatureAreaSize(deviceInformation.PhysicalSizeInMetricUnit);

			// The hash taken from the binding must be 32, 48 or 64 bytes long, or
			// SetAgreedUponHash throws.
			_agreedUponDocumentHash =
				StepOverSignatureDataContainer.ExtractDocumentHash(inputContainer.Binding);
			SetAgreedUponHash(_agreedUponDocumentHash);

			// A doc page and a background image are rejected when used together.
			if (setDevImage && signingBackgroundImage != null)
				throw new ArgumentException(
					"illegal to use with isDocSignMode flag because then there would be two background images in the device",
					@"signingBackgroundImage");

			_stepOverSignPad.SendOrientationFlag(StepOverDisplayRotateButton);

			// Layers are sent only if the type supports at least one of them; extended devices
			// switch to DocView first.
			if (setDevImage || signingBackgroundImage != null)
			{
				if (_stepOverSignPadDescriptor.DeviceTypeSupportsSignBg
					|| _stepOverSignPadDescriptor.DeviceTypeSupportsSignFg
					|| _stepOverSignPadDescriptor.DeviceTypeSupportsSignInput)
				{
					if (_stepOverSignPadDescriptor.IsExtendedFeatureSetDevice)
						_stepOverSignPad.SwitchMode(PadModes.DocView, BuildClockString());

					if (setDevImage)
					{
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.NextPage, false);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.PreviousPage, false);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.ZoomIn, false);
						_stepOverSignPad.SetButtonEnabled(StepOverButtons.ZoomOut, false);
						_stepOverSignPad.SetPageNumberString(_docViewText ?? "");

						// The watermark is drawn on a copy and only inside the sign area.
						using (var docViewImageCopy = new Bitmap(_docViewImage))
						{
							if (!SdkLicense.IsLicensed(LicensedComponent.DeviceSdk))
							{
								using (var g = ComponentRendererUtils.CreateHighQualityGraphics(docViewImageCopy))
								{
									UnlicensedWatermarkRenderer.RenderUnlicensedText(g, _updatedSignAreaRect.Location, _updatedSignAreaRect.Size, Color.Red);
								}
							}

							StepOverSetImageOfAField(DisplayArea.PdfPage, docViewImageCopy);
						}
					}
					else
					{
						/* 'normal' background image (and text field) */
						/* send 1x1 transparency fg image */
						if (_stepOverSignPadDescriptor.DeviceTypeSupportsSignFg)
						{
							// A 1x1 image is sent to the foreground layer before the background
							// and input layers.
							using (var transparencyImage = new Bitmap(1, 1))
								StepOverSetImageOfAField(DisplayArea.SignInfoFg,
														 transparencyImage);
						}

						/* send bg and input field image, too */
						if (_stepOverSignPadDescriptor.DeviceTypeSupportsSignBg
							|| _stepOverSignPadDescriptor.DeviceTypeSupportsSignInput)
						{
							using (var signInputImage = new Bitmap(signingBackgroundImage))
							{
								var offset = 0;

								/* 
								 * if there is a 'normal' background image, send the top part of that (without the input part)
								 * otherwise leave it blank: the image in bg layer stays the same (and so may be undesirable)
								 */
								if (_stepOverSignPadDescriptor.DeviceTypeSupportsSignBg)
								{
									// The background is split at its height minus the input
									// height: with 480 rows and an input height of 120, rows 0 to
									// 359 go to the background layer and rows 360 to 479 to the
									// input layer. Without background support the offset stays 0,
									// and the input layer takes the top rows.
									offset = signingBackgroundImage.Height -
											 _stepOverSignPadDescriptor.DeviceTypeSignInputHeight;
									using (Bitmap bitmap =
										signInputImage.Clone(
											new Rectangle(0, 0, signingBackgroundImage.Width, offset),
											signInputImage.PixelFormat))
										StepOverSetImageOfAField(DisplayArea.SignInfoBg,
																 bitmap);
								}

								if (_stepOverSignPadDescriptor.DeviceTypeSupportsSignInput)
								{
									using (Bitmap bitmap = signInputImage.Clone(
										new Rectangle(0, offset, signingBackgroundImage.Width,
													  _stepOverSignPadDescriptor.DeviceTypeSignInputHeight),
										signInputImage.PixelFormat))
										StepOverSetImageOfAField(DisplayArea.SignInput, bitmap);
								}
							}
						}
					}
				}
			}

			// Doc mode places the signature rectangle at the stored sign area; plain mode sends an
			// empty rectangle.
			if (setDevImage)
			{
				_stepOverSignPad.CreateSignatureRectangle(_updatedSignAreaRect);
				_currentPadMode = PadModes.DocSign;
			}
			else
			{
				_stepOverSignPad.CreateSignatureRectangle(new Rectangle(0, 0, 0, 0));
				_currentPadMode = PadModes.Signature;
			}

			_stepOverSignPad.SwitchMode(_currentPadMode);

			_stepOverSignPad.SetPreliminaryDocumentHash(_agreedUponDocumentHash);
			Thread.Sleep(10);

			_stepOverSignPad.ClearTransferRam();
			_stepOverSignPad.CopyDataToTransferRam(PadCommand.EncryptedAesKey);
			_container.SetEncryptedAesKey(_stepOverSignPad.ReadTransferRamData());
		}

		protected override void DoPerformStartSigningInitializeDeviceAfterThreadStart(Image signingBackgroundImage, uint noUserInteractionTimeoutInMilliseconds, uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
		}

		protected override void DoInitializeDeviceInThreadStart()
		{
		}

		/// <summary>
		/// Sends an image to one display layer: convert to RLE, announce the length, send the data
		/// from offset 0, then send the header naming the layer and length. This is the same order
		/// as the page download, with pauses between the steps.
		/// </summary>
		private void StepOverSetImageOfAField(DisplayArea deviceCommandGraphicsType, Bitmap image)
		{
			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType), TraceMethodTypes.MethodEnter);

			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType), @"ImageToEip712a()");
			var rleData = StepOverImage.CopyToStepOverImage(image);

			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType),  @"graphicSetDataLength()");
			_stepOverSignPad.CopyRamToBuffer((UInt32)rleData.Length);
			_stepOverSignPad.SendDataInParallel(rleData, 0);

			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType), @"graphicSetRleData()");
			Thread.Sleep(10);
			_stepOverSignPad.SendImageHeader(deviceCommandGraphicsType, (UInt32)rleData.Length);

			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType), @"Thread.Sleep()");
			Thread.Sleep(200); // some devices need this little delay

			TraceMethod(string.Format(@"StepOverSetImageOfAField(): {0}", deviceCommandGraphicsType), TraceMethodTypes.MethodLeave);
		}

		/// <summary>
		/// Ends a session. It stops the worker, reads the pad mode, and may ask the user to confirm
		/// a captured signature. It then picks the mode the pad is left in and closes the handles.
		/// The result is Ok unless the confirm dialog runs.
		/// </summary>
		protected override void DoConnectionCloseDevice()
		{
			_stepOverViewPageIsDownloadRunning = false;

			_workingThread.Stop(1000);

			PadModes currentMode;
			try
			{
				currentMode = (PadModes)_stepOverSignPad.GetStatus(PadQuery.Status);
				SetLastStepOverSignConfirmDialogResult(UserClicked.Ok);

				// The dialog runs only in a signing mode, only when configured, and only when
				// vectors were captured; the hash is sent again, but the signed result is not
				// read.
				if ((currentMode == PadModes.DocSign || currentMode == PadModes.Signature)
					&& _stepOverSignConfirmDialogShow && _signatureBytes != null && _signatureBytes.Count > 0)
				{
					// Cancel stays if waiting for the user's answer fails.
					SetLastStepOverSignConfirmDialogResult(UserClicked.Cancel);
					SetLastStepOverSignConfirmDialogResult(
						WaitForUserToSignHash(_agreedUponDocumentHash ?? new byte[32], out _, _stepOverSignConfirmDialogTimeoutInSeconds, false));
				}

				// The pad goes to DocView after doc signing, after page display unless idle was
				// requested, and after plain signing on extended devices. Configuration and
				// CustomerLogo are left alone, and any other mode goes to Unknown. Unknown with
				// the button flag set is left as it is.
				if (currentMode == PadModes.Unknown && _lastStepOverButtonWasRotation)
				{
					// dont do anything, leave state be
                }
                else if (currentMode == PadModes.DocSign ||
                    (currentMode == PadModes.DocView && _stepOverRequestedIdleAfterConfirmation == false) ||
                    (currentMode == PadModes.Signature && _stepOverSignPadDescriptor.IsExtendedFeatureSetDevice == true))
                {
                    _stepOverSignPad.SwitchMode(PadModes.DocView, BuildClockString());
                }
				else if (currentMode != PadModes.Configuration && currentMode != PadModes.CustomerLogo)
				{
					_stepOverSignPad.SwitchMode(PadModes.Unknown);
				}
			}
			catch (SdkNativeException e)
			{
				// Only native errors are traced and swallowed here, so the handles are still
				// closed after them.
				TraceMethod(MethodBase.GetCurrentMethod().GetQualifiedName(), e.ToString());
			}
			_stepOverSignPad.CloseHandles();
		}

		/// <summary>
		/// wait for user to sign data in given timeout (-1 = forever)
		/// </summary>
		private UserClicked WaitForUserToSignHash(byte[] hash, out byte[] sign, int timeoutBackToDevInSeconds, bool sign1080)
		{
			// Polls every 200 ms until the pad reports a click. With a positive timeout such as
			// 30, the pad is switched to DocView once more than 30 seconds have passed and Nothing
			// is returned; zero also waits without limit. The signed hash is read only for Ok when
			// sign1080 is set; otherwise sign stays null.
			var ret = UserClicked.Nothing;

			_stepOverSignPad.SetFinalDocumentHash(hash);
			sign = null;
			DateTime lastTime = DateTime.Now;
			while (ret == UserClicked.Nothing) // TimedOut == no button pressed in time
			{
				// timeout happened? then update dev to sandwatch and return to 'get ready' page - return
				if (timeoutBackToDevInSeconds > 0)
				{
					if (DateTime.Now.Subtract(lastTime).TotalSeconds > timeoutBackToDevInSeconds)
					{
						_stepOverSignPad.SwitchMode(PadModes.DocView, (byte)1);

						break;
					}
				}
				Thread.Sleep(200); // polling intervall
				ret = _stepOverSignPad.GetUserInput();
			}

			if (ret == UserClicked.Ok && sign1080)
			{
				_stepOverSignPad.ClearTransferRam();
				_stepOverSignPad.CopyDataToTransferRam(PadCommand.SignedHash);
				sign = _stepOverSignPad.ReadTransferRamData();
			}
			return ret;
		}

		/// <summary>
		/// Opens the pad and fills the device information. When no settings are set, those of the
		/// first detected pad of this type are used. Only HID settings and North orientation are
		/// accepted, and a pad that reports a different type fails after opening.
		/// </summary>
		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			_stepOverViewPageIsDownloadRunning = false;
			_lastStepOverButtonWasRotation = false;
			_stepOverRequestedIdleAfterConfirmation = false;
			var devInfo = deviceInformation;
			if (ConnectionSettings == null)
			{
				var detectedDevices = DeviceDetector.DetectStepOverSignPadHidDevice(_deviceType);
				if (detectedDevices.Length > 0)
					ConnectionSettings = detectedDevices[0].ConnectionSettings;
				else
					throw new NoStepOverSignPadConnectedException();
			}

			if (!(ConnectionSettings is HidConnectionSettings))
			{
				throw new StepOverSignPadException(@"This Connection Type (" + ConnectionSettings.GetType().Name +
													@") is not supported!");
			}

			if (AbsoluteClockwiseRotation != Orientations.North)
				throw new StepOverSignPadException(
					"DeviceCommand.SetConstraints()/DeviceSetConstraints() not supported in this device");

			_stepOverSignPad.Open(ConnectionSettings as HidConnectionSettings);
			_lastBytes = new byte[_stepOverSignPad.GetInputReportLength() * _stepOverSignPad.GetInputReportLength()];

			devInfo.General.DeviceVersion = _stepOverSignPad.GetVersionInfo();

			devInfo.General.DeviceIdentifier = _stepOverSignPad.GetUsbSerialNumber();

			devInfo.Pressure.Supported = true;
			devInfo.Pressure.AirmovesSupported = _stepOverSignPadDescriptor.AirmovesSupported;
			devInfo.Time.Supported = true;
			devInfo.Time.FixedSamplingRate = true;
			devInfo.Time.TimeSupportDuringAirmoves = true;
			devInfo.Time.SamplingRatePointsPerSecond = 500;

			var deviceType = _stepOverSignPad.GetDeviceType();
			if (deviceType != _deviceType)
				throw new WrongStepOverSignPadTypeException(_deviceType, deviceType);

			_doubleClickStepOverSignPadOffset = new Point(0, 0);

			devInfo.PhysicalSizeMetricUnit = MetricUnits.Points;
			devInfo.PhysicalSizeInMetricUnit = _stepOverSignPadDescriptor.PhysicalSizeInPoints;
			devInfo.Pressure.Maximum = _stepOverSignPadDescriptor.GetMaxPressure(devInfo.General.DeviceVersion);
			devInfo.SignatureArea = new SignatureArea(new Point(0, 0),
				_stepOverSignPadDescriptor.FullScreenSignatureArea);
			// With doc mode pending, the offset and size become the sign area's share of the full
			// screen in points. Take an 800x400 image, a 320x200 point screen, and an area with
			// Left 100, Bottom 300, width 200 and height 100. The offset is (40, 50), measured
			// from the bottom, and the size is (80, 50).
			if (_stepOverSetNextSignatureMode)
			{
				// we need new 'physicalsize' and 'doubleclick'
				// 1. point:
				// calculate relative value from click offset
				var aX = (double)_updatedSignAreaRect.Left / ExpectedImageSize.Width;
				var aY = (double)(ExpectedImageSize.Height - _updatedSignAreaRect.Bottom) / ExpectedImageSize.Height;
				_doubleClickStepOverSignPadOffset =
					new Point((int)Math.Ceiling(_stepOverSignPadDescriptor.FullScreenSizeInPoints.Width * aX),
								(int)Math.Ceiling(_stepOverSignPadDescriptor.FullScreenSizeInPoints.Height * aY));

				// 2. area
				// calculate relative width from sign area and set it
				aX = (double)_updatedSignAreaRect.Width / ExpectedImageSize.Width;
				aY = (double)_updatedSignAreaRect.Height / ExpectedImageSize.Height;
				devInfo.PhysicalSizeInMetricUnit =
					new Size((int)Math.Ceiling(_stepOverSignPadDescriptor.FullScreenSizeInPoints.Width * aX),
							(int)Math.Ceiling(_stepOverSignPadDescriptor.FullScreenSizeInPoints.Height * aY));
			}
			devInfo.General.Name = @"StepOverSignPadDevice-" + _deviceType;
		}

		/// <summary>
		/// Fills the container with the raw packets and the drawn pixels, then checks the counter
		/// byte of each ink vector. Large jumps throw SignatureDataIsInconsistentException;
		/// otherwise the vectors become the encrypted data.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(
			DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			_container.SetRawPackets(packets);

			var convertedPoints = new List<Point>();
			foreach (var x in _devicePointsDrawn)
			{
				foreach (var y in x.Value)
				{
					convertedPoints.Add(new Point(x.Key, y.Key));
				}
			}
			_container.SetRenderingPixels(convertedPoints.ToArray());

			var tmp = new byte[17];

			byte firstS = 0, currS;

			var firstIsAirmove = true;

			var offset = 0;
			for (int id = 0; id < _signatureBytes.Count; id += 17)
			{
				_signatureBytes.CopyTo(id, tmp, 0, 17);
				currS = tmp[0];
				if (id == 0)  // getting timestamp of first element
				{
					firstS = currS;
				}

				// check if vector is airmove - go through vector until you find the first bigger value than 0
				for (int i = 1; i < tmp.Length; i++)
				{
					// A vector counts as ink when any of bytes 1 to 16 is non-zero; the first ink
					// after air moves restarts the comparison from its own counter.
					if (tmp[i] != 0)
					{
						if (firstIsAirmove) // first read was airmove, set it to the first element (which is first in the vector)
							firstS = currS;
						firstIsAirmove = false;
						break;
					}
					else if (i == tmp.Length - 1)
						firstIsAirmove = true;   // goes to last element (only airmove found in vector)
				}

				if (firstIsAirmove == false)
				{
					// A step of 0 or 1 adds nothing. A drop counts as a wrap: 250 followed by 3
					// gives 255 - 250 + 3 = 8. A rise of 2 or more adds the full rise, so 10
					// followed by 15 adds 5. A single jump above 20 throws at once.
					int diff = 0;
					if (currS < firstS)
					{
						diff = 255 - firstS + currS;
						offset += diff;
					}
					else if (currS > firstS + 1)
					{
						diff = currS - firstS;
						offset += diff;
					}

					if (diff > 20)
					{
						throw new SignatureDataIsInconsistentException(_container,
							string.Format(SdkStringConstants.StepOverSignaturePacketsAreDefective, firstS, currS));
					}
					firstS = currS;
				}
			}

			// if we received more than 20% offset then something went wrong
			if (offset > (int)Math.Ceiling(_signatureBytes.Count / 17d * 0.2))
			{
				// Thrown when the summed gaps exceed 20 percent of the vector count, rounded up;
				// 100 vectors allow gaps of up to 20.
				throw new SignatureDataIsInconsistentException(_container,
					SdkStringConstants.StepOverSignatureNeedsCleanUpInV5 + offset);
			}

			_container.SetEncryptedData(_signatureBytes.ToArray());
			return _container;
		}

		/// <summary>
		/// A status value of 1 leaves the pad as it is; any other value switches it to Unknown.
		/// </summary>
		protected override void DoPerformCancelDevice()
		{
			if (_stepOverSignPad.GetStatus(PadQuery.Status) != 1)
				_stepOverSignPad.SwitchMode(PadModes.Unknown);
		}

		protected override void DoPerformStopSigningDevice()
		{
			// DPAD - nothing to do (recording is controlled by device)
		}

		/// <summary>
		/// The byte sent with DocView mode switches: 1 when the sandwatch display is off, 0 when it
		/// is on.
		/// </summary>
		private byte BuildClockString()
		{
			if(StepOverDisplaySandwatch == false)
				return 1;

			return 0;
		}

		protected override void DoPerformReset()
		{
			_stepOverSignPad.ResetDevice();
		}

		#endregion

		#region StepOver area

		/// <summary>
		/// The handler is copied to a local first, so an unsubscribe between the check and the call
		/// cannot make it null; exceptions from handlers are swallowed so the worker callback
		/// completes.
		/// </summary>
		protected void OnStepOverPageButtonClicked(StepOverButtons button, int pageNumber)
		{
			try
			{
				var localHandler = StepOverPageButtonClicked;
				if (localHandler != null)
					localHandler(SenderForEvents, button, pageNumber);
			}
			catch
			{

			}
		}

		#endregion

		#region private helpers

		/// <summary>
		/// Remove the zeros in data (is used in dpad 1.8 and c and mzh4)
		/// </summary>
		private Byte[] RleDecode(Byte[] encodedRleData)
		{
			// A zero is followed by a repeat count, and other bytes are copied as they are: 5, 0,
			// 3, 7 decodes to 5, 0, 0, 0, 7.
			var returnList = new List<Byte>();
			for (var i = 0; i < encodedRleData.Length; i++)
			{
				if (encodedRleData[i] == 0)
				{
					for (var j = 0; j < encodedRleData[i + 1]; j++)
					{
						returnList.Add(0);
					}
					i++;
				}
				else
				{
					returnList.Add(encodedRleData[i]);
				}
			}
			return returnList.ToArray();
		}

		private void SetAgreedUponHash(byte[] hash)
		{
			if (hash == null)
				throw new ArgumentNullException("hash");

			if (hash.Length != 32
				&& hash.Length != 48
				&& hash.Length != 64)
				throw new ArgumentException("illegal (=256bit(32byte)/384bit(48byte)/512bit(64byte)) length of hash", "hash");
		}

		/// <summary>
		/// Finishing is allowed only after at least one pixel has been decoded in this signing.
		/// </summary>
		protected override bool CanRaiseSigFinish()
		{
			return _devicePointsDrawn.Count > 0;
		}

		#endregion
	}
}
