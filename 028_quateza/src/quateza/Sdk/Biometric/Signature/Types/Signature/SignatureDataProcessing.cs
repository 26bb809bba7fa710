/*
 * Validates and reshapes sequences of raw pen packets, where a packet with Pressure above zero is
 * pen-down and a run of such packets forms a stroke. CheckSignaturePlausibility walks the packets
 * once in order. It rejects descending times, out-of-range positions or pressure, oversized gaps
 * and long runs of equal timestamps. Along the way it builds one PacketLossSegment per stroke,
 * holding a duration from getStrokeLength and the accumulated gap time, and at the end it tests
 * per-stroke and overall loss ratios. The two Resolve methods repair timestamps on a copy made by
 * Clone, and the Convert methods map raw packets to SignaturePacket and split or rejoin strokes on
 * the same pressure rule.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
	/// <summary>
	/// Provides helper methods for checking, correcting and converting raw signature packets.
	/// </summary>
	[Serializable]
	public static class SignatureDataProcessing
	{
		#region Clone

		/// <summary>
		/// Creates a deep copy of this list of RawSignaturePackets.
		/// </summary>
		/// <returns> The copy of this list of RawSignaturePackets. </returns>
		public static IList<RawSignaturePacket> Clone(IList<RawSignaturePacket> rawSignaturePackets)
		{
			// A null input returns an empty list; otherwise each element's own Clone result is
			// added in the same order, so a null element throws NullReferenceException.
			var rawSignaturePacketListClone = new List<RawSignaturePacket>();

			if (null != rawSignaturePackets)
			{
				foreach (var rawSignaturePacket in rawSignaturePackets)
				{
					rawSignaturePacketListClone.Add(rawSignaturePacket.Clone());
				}
			}

			return rawSignaturePacketListClone;
		}
		#endregion

		#region Plausibility

		/// <summary>
		/// Gets the length of a stroke.
		/// </summary>
		/// <param name="stroke">The stroke.</param>
		/// <param name="useDeviceTime">if set to <c>true</c> device time is used, otherwise timer time is used.</param>
		/// <exception cref="System.ApplicationException">The first packet is not part of a stroke.</exception>
		public static long GetStrokeLength(IList<RawSignaturePacket> stroke, bool useDeviceTime)
		{
			return getStrokeLength(stroke, 0, useDeviceTime);
		}

		/// <summary>
		/// Measures a stroke starting at index start by walking forward while Pressure stays above
		/// zero, returning the chosen clock's time of the last pen-down packet minus that of the
		/// first. Times 100, 110, 120 followed by a pen-up packet give 20; a one-packet stroke
		/// gives 0.
		/// </summary>
		static long getStrokeLength(IList<RawSignaturePacket> stroke, int start, bool useDeviceTime)
		{
			var current = stroke[start];

			// The start packet must be pen-down; callers pass the index where a stroke begins.
			if (current.Pressure <= 0)
			{
				throw new ApplicationException("This is not a stroke. Length cannot be calculated");
			}

			var last = current;
			for (var j = start + 1; j < stroke.Count; j++)
			{
				if (stroke[j].Pressure <= 0)
				{
					// The first pen-up packet ends the stroke, so later strokes are not counted.
					break;
				}
				last = stroke[j];
			}
			return last.GetTime(useDeviceTime) - current.GetTime(useDeviceTime);
		}

		/// <summary>
		/// Checks the signature for its plausibility according to the packetloss measurement principle using the default packet loss detection parameters.
		/// </summary>
		/// <param name="useDeviceTime">If this value is set to <c>true</c> device time is used, otherwise timer time is used.</param>
		/// <exception cref="SignaturePlausibilityException">Plausibility is violated</exception>
		public static void CheckSignaturePlausibility(DeviceInformation deviceInformation, IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime)
		{
			// Allows at most nine consecutive repeated timestamps and uses the default detection
			// parameters.
			CheckSignaturePlausibility(deviceInformation, rawSignaturePackets, useDeviceTime, 9, PacketLossDetectionParameter.CreateDefault());
		}

		/// <summary>
		/// Checks the signature for its plausibility according to the packetloss measurement principle. Each stroke is tested against the maximum gap between packets given by the packet loss detection parameters.
		/// </summary>
		/// <param name="useDeviceTime">If this value is set to <c>true</c> device time is used, otherwise timer time is used.</param>
		/// <exception cref="SignaturePlausibilityException">The signature is not plausible.</exception>
		public static void CheckSignaturePlausibility(DeviceInformation deviceInformation, IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime, int maxIdenticalTimestamps, PacketLossDetectionParameter packetLoss)
		{
			if (deviceInformation == null) throw new ArgumentNullException("deviceInformation");
			if (rawSignaturePackets == null) throw new ArgumentNullException("rawSignaturePackets");

			// previewsignaturepacket holds the packet from the previous iteration and is null only
			// before the first one; index is the current packet's position, used by
			// getStrokeLength and in error messages.
			RawSignaturePacket previewsignaturepacket = null;
			var index = 0;

			// The segment of the most recent stroke stays set during the pen-up packets that
			// follow, but the gap check needs both packets pen-down, so those packets add nothing
			// to it.
			SignatureDataProcessing.PacketLossSegment currentStrokeInformation = null;
			var strokeInformationList = new List<SignatureDataProcessing.PacketLossSegment>();
			// Counts consecutive equal times across pen-up and pen-down packets alike; maxgap is
			// the limit for the current stroke.
			var identicalTimestamps = 0;
			var maxgap = 0L;

			foreach (var rawSignaturePacket in rawSignaturePackets)
			{
				// A stroke starts at the first packet or where pen-up turns into pen-down. Its
				// full duration is measured ahead so GetMaxGap can size the allowed gap before any
				// gap in the stroke is seen.
				if ((previewsignaturepacket == null || previewsignaturepacket.Pressure <= 0) && rawSignaturePacket.Pressure > 0)
				{
					currentStrokeInformation = new SignatureDataProcessing.PacketLossSegment
					{
						StrokeDuration = getStrokeLength(rawSignaturePackets, index, useDeviceTime),
						GapTime = 0
					};

					strokeInformationList.Add(currentStrokeInformation);

					maxgap = packetLoss.GetMaxGap(currentStrokeInformation.StrokeDuration);
				}

				if (previewsignaturepacket != null)
				{
					// Equal times pass; only a timestamp strictly earlier than the previous
					// packet's on the selected clock fails.
					if (!useDeviceTime && previewsignaturepacket.TimerTime > rawSignaturePacket.TimerTime)
					{
						throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, string.Format(
							"Packet {0} contains a timestamp {1}ms after the previous packet - timestamps must be ascending (Packet Index {2}).",
							previewsignaturepacket.TimerTime,
							rawSignaturePacket.TimerTime,
							index));
					}
					if (useDeviceTime && previewsignaturepacket.DeviceTime > rawSignaturePacket.DeviceTime)
					{
						throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, string.Format(
							"Packet {0} contains a timestamp {1}ms after the previous packet - timestamps must be ascending (Packet Index {2}).",
							previewsignaturepacket.DeviceTime,
							rawSignaturePacket.DeviceTime,
							index));
					}
				}

				// Y must lie between Bottom and Top, so Top is the larger value; all four edges
				// are inclusive.
				if (rawSignaturePacket.X < deviceInformation.SignatureArea.Left || rawSignaturePacket.X > deviceInformation.SignatureArea.Right ||
						rawSignaturePacket.Y < deviceInformation.SignatureArea.Bottom || rawSignaturePacket.Y > deviceInformation.SignatureArea.Top)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorLocationOutOfBounds, string.Format(
						"Timestamps must be inside the Client Area (Left={0}/Right={1}/Bottom={2}/Top={3}). However a packet was found at Position X={4} Y={5} (Packet Index {6}).",
							deviceInformation.SignatureArea.Left,
							deviceInformation.SignatureArea.Right,
							deviceInformation.SignatureArea.Bottom,
							deviceInformation.SignatureArea.Top,
							rawSignaturePacket.X,
							rawSignaturePacket.Y,
							index));
				}
				// Applies to pen-up packets too, so a Pressure of zero must fall within the
				// device's pressure range.
				if (rawSignaturePacket.Pressure < deviceInformation.Pressure.Minimum || rawSignaturePacket.Pressure > deviceInformation.Pressure.Maximum)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorPressureOutOfBounds, string.Format(
						"Pressure must be between Min={0} and Max={1}. However a packet was found with a pressure of {2} (Packet Index {3}).",
							deviceInformation.Pressure.Minimum,
							deviceInformation.Pressure.Maximum,
							rawSignaturePacket.Pressure,
							index));
				}

				// The first packet has no predecessor, so the gap and repeated-timestamp checks
				// start from the second packet.
				if (previewsignaturepacket == null)
				{
					index++;
					previewsignaturepacket = rawSignaturePacket;
					continue;
				}

				// Gaps are measured only between two consecutive pen-down packets and only in
				// strokes at least MinimumStrokeLength long, so pauses between strokes and very
				// short strokes never fail for gaps.
				if (previewsignaturepacket.Pressure > 0 && rawSignaturePacket.Pressure > 0 && currentStrokeInformation != null && currentStrokeInformation.StrokeDuration >= packetLoss.MinimumStrokeLength)
				{
					var timeDiff = rawSignaturePacket.GetTime(useDeviceTime) - previewsignaturepacket.GetTime(useDeviceTime);
					// Only intervals of at least GapThreshold count as lost time; with a threshold
					// of 20 ms, intervals of 10, 25 and 30 ms add 55 ms to GapTime.
					if (timeDiff >= packetLoss.GapThreshold)
					{
						currentStrokeInformation.GapTime += timeDiff;
					}
					// Any single interval above the stroke's maxgap fails at once, whatever the
					// ratio checks below would find.
					if (timeDiff > maxgap)
					{
						throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorGapDetected, string.Format(
							"A gap in the packet loss detection was found - maximum gap of {0}ms exceeded in stroke {1} (lost={3} packet loss detection algorithm calculated {4}ms for this stroke length of {2}ms). Packet Index {5} stroketime {6}, deviceTimeStroke={7} deviceTimePacket={8}.",
							strokeInformationList.Count - 1,
							index,
							rawSignaturePacket.GetTime(useDeviceTime),
							maxgap,
							previewsignaturepacket.GetTime(useDeviceTime),
							currentStrokeInformation.StrokeDuration,
							currentStrokeInformation.GapTime,
							timeDiff,
							rawSignaturePacket.DeviceTime));
					}
				}
				// With the default limit of nine, the tenth equal pair, meaning eleven packets
				// sharing one time, raises the error.
				if (rawSignaturePacket.GetTime(useDeviceTime) == previewsignaturepacket.GetTime(useDeviceTime))
				{
					identicalTimestamps++;
					if (identicalTimestamps > maxIdenticalTimestamps)
					{
						throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorBulkDetected, string.Format(
							"A bulk in the packet loss detection was found - maximum  of {0}ms exceeded in stroke {1} (lost={3} packet loss detection algorithm calculated {4}ms for this stroke length of {2}ms). Packet Index {5} stroketime {6}.",
							strokeInformationList.Count - 1,
							index,
							rawSignaturePacket.GetTime(useDeviceTime),
							identicalTimestamps,
							maxIdenticalTimestamps,
							previewsignaturepacket.GetTime(useDeviceTime),
							rawSignaturePacket.Pressure));
					}
				}
				else
				{
					// Any change of time resets the run count.
					identicalTimestamps = 0;
				}

				index++;
				previewsignaturepacket = rawSignaturePacket;
			}

			// Each stroke's ratio is GapTime divided by StrokeDuration; a one-packet stroke gives
			// 0/0, which is NaN in double arithmetic and never compares greater, so it passes.
			for (var i = 0; i < strokeInformationList.Count; i++)
			{
				if (strokeInformationList[i].RelativeTimeLoss() > packetLoss.MaxStrokeRelativeTimeLoss)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorStrokePacketLoss, string.Format(
						"The maximum proportional packet loss in one stroke was exceeded ({0} > {1}).",
							strokeInformationList[i].RelativeTimeLoss(),
							packetLoss.MaxStrokeRelativeTimeLoss));
				}
			}
			{
				// Sum adds durations and gaps over all strokes, so the overall ratio is weighted
				// by stroke length: strokes of (1000 ms, 50 ms gap) and (500 ms, 100 ms gap) give
				// 150/1500 = 0.1. With no strokes the ratio is NaN and the check passes.
				var avg = SignatureDataProcessing.PacketLossSegment.Sum(strokeInformationList);
				if (avg.RelativeTimeLoss() > packetLoss.MaxTotalRelativeTimeLoss)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTotalPacketLoss, string.Format(
						"The maximum proportional packet loss was exceeded ({0} > {1}).",
							avg.RelativeTimeLoss(),
							packetLoss.MaxTotalRelativeTimeLoss));
				}
			}
		}

		/// <summary>
		/// Holds one stroke's measured duration and the time lost to intervals at or above the gap
		/// threshold; CheckSignaturePlausibility fills the public fields directly.
		/// </summary>
		sealed class PacketLossSegment
		{
			public long StrokeDuration;
			public long GapTime;
			public double RelativeTimeLoss()
			{
				// Multiplying by 1.0 forces floating-point division, so a zero duration yields NaN
				// or infinity rather than DivideByZeroException.
				return (1.0 * GapTime) / StrokeDuration;
			}

			public static PacketLossSegment Sum(IEnumerable<PacketLossSegment> strokeInformationList)
			{
				var avg = new PacketLossSegment();
				foreach (var currentStrokeInformation in strokeInformationList)
				{
					avg.StrokeDuration += currentStrokeInformation.StrokeDuration;
					avg.GapTime += currentStrokeInformation.GapTime;
				}
				return avg;
			}
		}

		/// <summary>
		/// Scans backward from index to the nearest earlier packet whose TimerTime differs and
		/// returns that time, or 0 when every packet down to the start shares it. For times 10, 20,
		/// 30, 30 and index 3 it returns 20.
		/// </summary>
		static long getMinimumTimerTimeInScanGroup(IList<RawSignaturePacket> rawSignaturePackets, int index)
		{
			var timerTime = rawSignaturePackets[index].TimerTime;
			for (var i = index; i >= 0; i--)
			{
				if (rawSignaturePackets[i].TimerTime != timerTime)
				{
					return rawSignaturePackets[i].TimerTime;
				}
			}
			return 0;
		}

		/// <summary>
		/// Resolves the timer times (ms) if not set correctly so that each sample will have a distance in time to its neighbour samples of 1000ms/x, where x is the scan rate of the device.
		/// </summary>
		/// <param name="rawSignaturePackets"></param>
		/// <param name="expectedTimeDifferenceInMilliseconds"></param>
		public static IList<RawSignaturePacket> ResolveTimerTimesBulks(IList<RawSignaturePacket> rawSignaturePackets, int expectedTimeDifferenceInMilliseconds)
		{
			if (rawSignaturePackets == null) throw new ArgumentNullException("rawSignaturePackets");
			if (rawSignaturePackets.Count <= 0) return new List<RawSignaturePacket>();

			// All edits are made on the list returned by Clone.
			var rawSignaturePacketList = Clone(rawSignaturePackets);
			// Starting one step past the final time ensures the last packet opens a new group in
			// the else branch.
			var lastTimerTime = rawSignaturePacketList[rawSignaturePacketList.Count - 1].TimerTime + expectedTimeDifferenceInMilliseconds;
			var minimumTimerTime = 0L;
			var expectedTimerTime = expectedTimeDifferenceInMilliseconds;
			// Walks backward so the latest packet of each run of equal TimerTimes keeps its time.
			// The earlier ones move back by one, two, three steps and so on, clamped at the
			// preceding distinct time. With a step of 10, times 0, 40, 40, 40 become 0, 20, 30,
			// 40, and times 35, 40, 40, 40 become 35, 35, 35, 40.
			for (var i = rawSignaturePacketList.Count - 1; i >= 0; i--)
			{
				var rawSignaturePacket = rawSignaturePacketList[i];
				if (rawSignaturePacket.TimerTime == lastTimerTime)
				{
					// we have identical times so we need to change them (since defective device)
					rawSignaturePacket.TimerTime = Math.Max(minimumTimerTime, rawSignaturePacket.TimerTime - expectedTimerTime);
					expectedTimerTime += expectedTimeDifferenceInMilliseconds;
				}
				else
				{
					lastTimerTime = rawSignaturePacket.TimerTime;
					expectedTimerTime = expectedTimeDifferenceInMilliseconds;
					// Packets at indexes up to i are not yet changed, so the lower bound comes
					// from the original times.
					minimumTimerTime = getMinimumTimerTimeInScanGroup(rawSignaturePacketList, i);
				}
			}
			return rawSignaturePacketList;
		}

		public static IList<RawSignaturePacket> ResolveWrongDeviceTimeScaleWithTimerTimes(IList<RawSignaturePacket> rawSignaturePackets)
		{
			if (rawSignaturePackets == null) throw new ArgumentNullException("rawSignaturePackets");
			if (rawSignaturePackets.Count <= 0) return new List<RawSignaturePacket>();

			var result = Clone(rawSignaturePackets);

			// The first packet's DeviceTime is the origin, so rescaled device times start at zero.
			var firstRawTimerTime = rawSignaturePackets[0].DeviceTime;
			// Both spans are read from the input list, not from the copy.
			var durationOfTimerTimes = rawSignaturePackets[rawSignaturePackets.Count - 1].TimerTime - rawSignaturePackets[0].TimerTime;
			var durationOfDeviceTimes = rawSignaturePackets[rawSignaturePackets.Count - 1].DeviceTime - rawSignaturePackets[0].DeviceTime;

			// If either clock does not advance from the first to the last packet, the copy is
			// returned unscaled.
			if (durationOfTimerTimes <= 0 || durationOfDeviceTimes <= 0) return result;

			// Timer milliseconds per device-time unit; a timer span of 1000 against a device span
			// of 500 gives 2.
			var byteTimeResolutionInMilliseconds = (double)durationOfTimerTimes / durationOfDeviceTimes;

			foreach (var rawSignaturePacket in result)
			{
				// Floor of the value plus 0.5 rounds halves upward; with ratio 2 and first device
				// time 100, a device time of 300 becomes 400.
				rawSignaturePacket.DeviceTime = (int)Math.Floor(byteTimeResolutionInMilliseconds * (rawSignaturePacket.DeviceTime - firstRawTimerTime) + 0.5);
			}

			return result;
		}

		#endregion

		#region Conversion

		/// <summary>
		/// Converts the raw signature packets to signature packets.
		/// </summary>
		/// <param name="rawSignaturePackets">The raw signature packets.</param>
		/// <param name="useDeviceTime">if set to <c>true</c> the device time copied.</param>
		/// <exception cref="System.ArgumentNullException">rawSignaturePackets</exception>
		public static SignaturePacket[] ConvertRawSignaturePacketsToSignaturePackets(IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime)
		{
			if (rawSignaturePackets == null) throw new ArgumentNullException("rawSignaturePackets");
			if (rawSignaturePackets.Count <= 0) return new SignaturePacket[0];

			var signaturePacketList = new List<SignaturePacket>();
			foreach (var rawSignaturePacket in rawSignaturePackets)
			{
				// Each packet converts in order through its own ToSignaturePacket with the chosen
				// clock.
				signaturePacketList.Add(rawSignaturePacket.ToSignaturePacket(useDeviceTime));
			}
			return signaturePacketList.ToArray();
		}

		/// <summary>
		/// Split the sample set into strokes
		/// </summary>
		/// <param name="signaturePackets"></param>
		public static IList<List<SignaturePacket>> ConvertSignaturePacketsToStrokes(IList<SignaturePacket> signaturePackets)
		{
			// Pen-up packets are dropped and each run of pen-down packets becomes one stroke;
			// repeated pen-ups make no empty strokes. Pressures 0, 5, 6, 0, 0, 7 give strokes [5,
			// 6] and [7].
			if (signaturePackets == null) throw new ArgumentNullException("signaturePackets");
			if (signaturePackets.Count <= 0) return new List<List<SignaturePacket>>();

			var strokeList = new List<List<SignaturePacket>>();
			
			var currentStrokeList = new List<SignaturePacket>();
			foreach (var signaturePacket in signaturePackets)
			{
				if (signaturePacket.Pressure <= 0 && currentStrokeList.Count > 0)
				{
					strokeList.Add(currentStrokeList);
					currentStrokeList = new List<SignaturePacket>();    // start new one
				}
				if (signaturePacket.Pressure > 0)
				{
					currentStrokeList.Add(signaturePacket);
				}
			}

			// Adds a final stroke that has no pen-up packet after it.
			if(currentStrokeList.Count > 0)
			{
				strokeList.Add(currentStrokeList);
			}

			return strokeList;
		}

		/// <summary>
		/// Split the sample set into strokes.
		/// </summary>
		/// <param name="rawSignaturePackets"></param>
		public static IList<List<RawSignaturePacket>> ConvertRawSignaturePacketsToStrokes(IList<RawSignaturePacket> rawSignaturePackets)
		{
			// Uses the same splitting rule as ConvertSignaturePacketsToStrokes; the stroke lists
			// hold the input packet objects themselves.
			if (rawSignaturePackets == null) throw new ArgumentNullException("rawSignaturePackets");
			if (rawSignaturePackets.Count <= 0) return new List<List<RawSignaturePacket>>();

			var strokes = new List<List<RawSignaturePacket>>();
			var currentStroke = new List<RawSignaturePacket>();
			
			foreach (var rawSignaturePacket in rawSignaturePackets)
			{
				if (rawSignaturePacket.Pressure <= 0 && currentStroke.Count > 0)
				{
					strokes.Add(currentStroke);
					currentStroke = new List<RawSignaturePacket>();    // start new one!
				}

				if (rawSignaturePacket.Pressure > 0)
				{
					currentStroke.Add(rawSignaturePacket);
				}
			}
			if(currentStroke.Count > 0)
			{
				strokes.Add(currentStroke);
			}

			return strokes;
		}

		/// <summary>
		/// Converts a list of strokes back to to raw signature packets.
		/// </summary>
		/// <param name="strokes">The strokes.</param>
		/// <exception cref="System.ArgumentNullException">strokes</exception>
		public static IList<RawSignaturePacket> ConvertStrokesToRawSignaturePackets(IList<List<RawSignaturePacket>> strokes)
		{
			// Appends each stroke, then one synthetic pen-up packet, so a round trip through
			// ConvertRawSignaturePacketsToStrokes keeps one pen-up after each stroke but drops
			// leading pen-ups and merges repeated ones.
			if (strokes == null) throw new ArgumentNullException("strokes");
			if (strokes.Count <= 0) return new List<RawSignaturePacket>();

			var rawSignaturePackets = new List<RawSignaturePacket>();

			foreach (var stroke in strokes)
			{
				rawSignaturePackets.AddRange(stroke);
				// Every stroke must be non-empty because its last element is indexed; fields not
				// set here keep their default values.
				rawSignaturePackets.Add(new RawSignaturePacket
				{
					BulkId = stroke[stroke.Count - 1].BulkId,
					DeviceTime = stroke[stroke.Count - 1].DeviceTime,
					Pressure = 0,
					TimerTime = stroke[stroke.Count - 1].TimerTime,
					X = stroke[stroke.Count - 1].X,
					Y = stroke[stroke.Count - 1].Y,
				});
			}
			return rawSignaturePackets;
		}

		#endregion
	}
}
