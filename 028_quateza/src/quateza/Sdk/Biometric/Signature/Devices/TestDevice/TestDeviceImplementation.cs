/*
 * Simulates a signature device by replaying a signature stored in an embedded XML resource. The
 * constructor loads the recorded container and flips each packet's Y against the recorded
 * signature-area height. DoConnectionOpen reports the recorded device's properties. Starting a
 * signing session spawns a thread that, after a short delay, pushes all recorded packets into the
 * event-driven base class in one call. Clickable-area mapping, information images and confirmation
 * are not supported and throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;
using quateza.Sdk.Utilities.Conversion;

namespace quateza.Sdk.Biometric.Signature.Devices.TestDevice
{
	public class TestDeviceImplementation : DeviceImplementationEventDriven
	{
		private readonly SignatureDataContainer signatureDataContainer;

		public TestDeviceImplementation(DeviceControl deviceControl) : base(deviceControl, Size.Empty, false)
		{
			this.signatureDataContainer = SignatureDataContainer.FromXmlDocument(SdkResources.GetXml("TopazSignature.xml"));

			foreach (var signaturePacket in this.signatureDataContainer.SignaturePackets)
			{
				// Flips the vertical axis in place: with a height of 200, Y 30 becomes 170. This
				// runs once per instance, so every replay uses the already flipped values.
				signaturePacket.Y = this.signatureDataContainer.DeviceInformation.SignatureArea.Size.Height - signaturePacket.Y;
			}
		}

		public override string UniqueDeviceTypeIdentifier
		{
			get { return "TEST_DEVICE"; }
		}

		public override bool IsScreenDevice
		{
			get { return false; }
		}

		public override string FriendlyName
		{
			get { return "TEST_DEVICE"; }
		}

		protected override void DoConnectionOpen(ref DeviceInformation deviceInformation)
		{
			deviceInformation.General.Name = "signPad test device";
			// The reported version is that of the executing assembly, not of any recorded device.
			deviceInformation.General.DeviceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// The area always starts at the origin, while its size is taken from the recording.
			deviceInformation.SignatureArea.Location = new Point(0, 0);
			deviceInformation.SignatureArea.Size = this.signatureDataContainer.DeviceInformation.SignatureArea.Size;

			deviceInformation.PhysicalSizeMetricUnit = this.signatureDataContainer.DeviceInformation.PhysicalSizeMetricUnit;
			deviceInformation.PhysicalSizeInMetricUnit = this.signatureDataContainer.DeviceInformation.PhysicalSizeInMetricUnit;

			deviceInformation.Pressure.Supported = this.signatureDataContainer.DeviceInformation.Pressure.Supported;
			deviceInformation.Pressure.AirmovesSupported = this.signatureDataContainer.DeviceInformation.Pressure.AirmovesSupported;
			deviceInformation.Pressure.Minimum = this.signatureDataContainer.DeviceInformation.Pressure.Minimum;
			deviceInformation.Pressure.Maximum = this.signatureDataContainer.DeviceInformation.Pressure.Maximum;

			deviceInformation.Time.Supported = this.signatureDataContainer.DeviceInformation.Time.Supported;
			deviceInformation.Time.FixedSamplingRate = this.signatureDataContainer.DeviceInformation.Time.FixedSamplingRate;
			deviceInformation.Time.TimeSupportDuringAirmoves = this.signatureDataContainer.DeviceInformation.Time.TimeSupportDuringAirmoves;
		}

		protected override void DoConnectionCloseDevice()
		{
		}

		/// <summary>
		/// No plausibility check is run here. The raw packets are only converted and wrapped
		/// together with the device information and binding.
		/// </summary>
		protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation deviceInformation, List<RawSignaturePacket> packets, IBinding binding)
		{
			var signatureDataContainer = new SignatureDataContainer()
			{
				DeviceInformation = deviceInformation,
				SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(packets, false),
				Binding = binding
			};

			return signatureDataContainer;
		}

		protected override void DoPerformCancel()
		{
		}

		protected override void DoPerformStopSigning()
		{
		}

		/// <summary>
		/// Clickable areas cannot be mapped on this device, so any flow that needs them throws.
		/// </summary>
		protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea)
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformReset()
		{
		}

		protected override void DoPerformShowInformation(Image informationImage)
		{
			throw new NotSupportedException();
		}

		protected override void DoPerformStartSigningInitializeDevice(Image signingBackgroundImage, ref uint noUserInteractionTimeoutInMilliseconds, ref uint signatureFinishedTimeoutInMilliseconds, IBinding binding, DeviceInformation deviceInformation)
		{
			// Returns at once; the packets arrive later from this thread.
			var thread = new Thread(InsertPacketsThread);
			thread.Start();
		}

		protected override void DoPerformStartWaitingForConfirmation(Image confirmationImage, uint noUserInteractionTimeoutInMilliseconds, DeviceInformation deviceInformation)
		{
			throw new NotSupportedException();
		}

		private void InsertPacketsThread()
		{
			Thread.Sleep(250);

			// Just send all packets
			this.AddSignaturePacketsEventDriven(
				new List<SignaturePacket>(this.signatureDataContainer.SignaturePackets).ConvertAll(delegate(SignaturePacket packet)
				{
					// Copies position, pressure and the recorded time into TimerTime. BulkId and
					// DeviceTime keep their defaults, and any clicked area the base reports is
					// discarded.
					return new RawSignaturePacket()
					{
						X = packet.X,
						Y = packet.Y,
						Pressure = packet.Pressure,
						TimerTime = packet.Time
					};
				}).ToArray(), out _);

			// Forces a refresh once every recorded packet has been submitted.
			this.RefreshDeviceControl(true);
		}
	}
}
