/*
 * Static helpers for pen signature packet lists: they clone lists, check a recording for
 * plausibility, repair timer and device timestamps, and split packets into strokes and back. A
 * stroke is a run of packets with Pressure above zero, and any packet with Pressure zero or below
 * ends it; the stroke checks and stroke conversions all use this rule. CheckSignaturePlausibility
 * calls CalculateStrokeLength at each stroke start and collects StrokeTimeSegment totals to judge
 * lost time. The repair methods work on lists made by Clone and return them. The useDeviceTime
 * flag chooses which of the two packet clocks the timing code reads.
 */
using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

public static class SignatureDataProcessing
{
	/// <summary>
	/// Returns a new list holding packet.Clone() of each entry, in order; a null argument gives an
	/// empty list rather than an exception.
	/// </summary>
	public static IList<RawSignaturePacket> Clone(IList<RawSignaturePacket> rawSignaturePackets)
	{
		List<RawSignaturePacket> list = new List<RawSignaturePacket>();
		if (rawSignaturePackets == null)
		{
			return list;
		}
		foreach (RawSignaturePacket rawSignaturePacket in rawSignaturePackets)
		{
			list.Add(rawSignaturePacket.Clone());
		}
		return list;
	}

	/// <summary>
	/// Duration of the stroke that starts at index 0, on the clock chosen by useDeviceTime; the
	/// first packet must be pressed or ApplicationException is thrown.
	/// </summary>
	public static long GetStrokeLength(IList<RawSignaturePacket> stroke, bool useDeviceTime)
	{
		return CalculateStrokeLength(stroke, 0, useDeviceTime);
	}

	/// <summary>
	/// Walks forward from startIndex while Pressure stays above zero and returns the last pressed
	/// packet's time minus the first one's. Example: pressed packets at 100, 110 and 125 followed
	/// by a pen-up give 25; a lone pressed packet gives 0. Packets after the first pen-up are
	/// ignored even if pressed again.
	/// </summary>
	private static long CalculateStrokeLength(IList<RawSignaturePacket> packets, int startIndex, bool useDeviceTime)
	{
		RawSignaturePacket first = packets[startIndex];
		if (first.Pressure <= 0)
		{
			throw new ApplicationException("trying to calculate strok length of non stroke");
		}
		RawSignaturePacket last = first;
		for (int index = startIndex + 1; index < packets.Count; index++)
		{
			if (packets[index].Pressure <= 0)
			{
				break;
			}
			last = packets[index];
		}
		return last.GetTime(useDeviceTime) - first.GetTime(useDeviceTime);
	}

	public static void CheckSignaturePlausibility(DeviceInformation deviceInformation, IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime)
	{
		// Uses a limit of 9 repeated timestamps and the default packet loss parameters.
		CheckSignaturePlausibility(deviceInformation, rawSignaturePackets, useDeviceTime, 9, PacketLossDetectionParameter.CreateDefault());
	}

	/// <summary>
	/// Checks everything in one pass and throws SignaturePlausibilityException with a specific
	/// error code at the first failure. Timestamps must never descend on the chosen clock. X must
	/// lie within Left..Right and Y within Bottom..Top, inclusive, and pressure within the device
	/// range. No in-stroke gap may exceed the stroke's allowed maximum, and no timestamp may repeat
	/// more than maxIdenticalTimestamps times in a row. After the pass it checks the lost-time
	/// ratio of every stroke and of all strokes summed.
	/// </summary>
	public static void CheckSignaturePlausibility(DeviceInformation deviceInformation, IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime, int maxIdenticalTimestamps, PacketLossDetectionParameter packetLoss)
	{
		if (deviceInformation == null)
		{
			throw new ArgumentNullException("deviceInformation");
		}
		if (rawSignaturePackets == null)
		{
			throw new ArgumentNullException("rawSignaturePackets");
		}
		RawSignaturePacket previousPacket = null;
		// packetIndex is the index of the current packet, used in error messages and as the stroke start
		// passed to CalculateStrokeLength.
		int packetIndex = 0;
		List<StrokeTimeSegment> strokeSegments = new List<StrokeTimeSegment>();
		int identicalTimestampCount = 0;
		StrokeTimeSegment currentStroke = null;
		long maxGap = 0L;
		foreach (RawSignaturePacket packet in rawSignaturePackets)
		{
			// A stroke starts when a pressed packet opens the list or follows a pen-up. Its whole
			// duration is measured ahead from packetIndex so that maxGap can scale with it before
			// the stroke's packets are examined.
			if (previousPacket == null || previousPacket.Pressure <= 0)
			{
				if (packet.Pressure > 0)
				{
					StrokeTimeSegment newStroke = new StrokeTimeSegment();
					newStroke.StrokeDuration = CalculateStrokeLength(rawSignaturePackets, packetIndex, useDeviceTime);
					newStroke.LostTime = 0L;
					currentStroke = newStroke;
					strokeSegments.Add(currentStroke);
					maxGap = packetLoss.GetMaxGap(currentStroke.StrokeDuration);
				}
			}
			if (previousPacket != null)
			{
				if (!useDeviceTime && previousPacket.TimerTime > packet.TimerTime)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, string.Format("The Timer time descends from {0} to {1} in packet {2}!", previousPacket.TimerTime, packet.TimerTime, packetIndex));
				}
				if (useDeviceTime && previousPacket.DeviceTime > packet.DeviceTime)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, $"The Device time descends from {previousPacket.DeviceTime} to {packet.DeviceTime} in packet {packetIndex}!");
				}
			}
			if (packet.X < deviceInformation.SignatureArea.Left || packet.X > deviceInformation.SignatureArea.Right || packet.Y < deviceInformation.SignatureArea.Bottom || packet.Y > deviceInformation.SignatureArea.Top)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorLocationOutOfBounds, $"Location is out of bounds (Signature Area: Left={deviceInformation.SignatureArea.Left} Right={deviceInformation.SignatureArea.Right} Bottom={deviceInformation.SignatureArea.Bottom} Top={deviceInformation.SignatureArea.Top} ; Actual Location: X={packet.X} Y={packet.Y}) in packet {packetIndex}!");
			}
			if ((float)packet.Pressure < deviceInformation.Pressure.Minimum || (float)packet.Pressure > deviceInformation.Pressure.Maximum)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorPressureOutOfBounds, $"Pressure is out of bounds (Pressure Area: Min={deviceInformation.Pressure.Minimum} Max={deviceInformation.Pressure.Maximum} ; Actual Pressure: P={packet.Pressure}) in packet {packetIndex}!");
			}
			// The first packet has no predecessor, so the gap and repeat checks begin with the
			// second packet; the index still advances so it keeps matching the packet's position.
			if (previousPacket == null)
			{
				packetIndex++;
				previousPacket = packet;
				continue;
			}
			// Gaps are only judged between two pressed packets of a stroke lasting at least
			// MinimumStrokeLength. Gaps across pen-ups and in shorter strokes are neither counted
			// as lost nor limited.
			if (previousPacket.Pressure > 0 && packet.Pressure > 0 && currentStroke != null && currentStroke.StrokeDuration >= packetLoss.MinimumStrokeLength)
			{
				long gap = packet.GetTime(useDeviceTime) - previousPacket.GetTime(useDeviceTime);
				// A gap at or above GapThreshold counts fully as lost time, while a gap above
				// maxGap rejects the signature outright. Example: in a stroke of duration 200 with
				// threshold 20, gaps of 30 and 20 add 50 lost time, a loss ratio of 0.25.
				if (gap >= packetLoss.GapThreshold)
				{
					currentStroke.LostTime += gap;
				}
				if (gap > maxGap)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorGapDetected, $"stroke {strokeSegments.Count - 1}, packet {packetIndex}, time {packet.GetTime(useDeviceTime)} , maxgap {maxGap}, last packet time {previousPacket.GetTime(useDeviceTime)}");
				}
			}
			// identicalTimestampCount counts repeats, not packets: with a limit of 9, the tenth repeat after the
			// first occurrence throws.
			if (packet.GetTime(useDeviceTime) == previousPacket.GetTime(useDeviceTime))
			{
				identicalTimestampCount++;
				if (identicalTimestampCount > maxIdenticalTimestamps)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorBulkDetected, $"stroke {strokeSegments.Count - 1}, packet {packetIndex}, time {packet.GetTime(useDeviceTime)}, multiples {identicalTimestampCount}");
				}
			}
			else
			{
				identicalTimestampCount = 0;
			}
			packetIndex++;
			previousPacket = packet;
		}
		// Every stroke is tested, not just one. A one-packet stroke has duration 0 and lost time
		// 0, so its ratio is 0/0, which is NaN in double arithmetic; any comparison with NaN is
		// false, so such a stroke never fails here.
		for (int i = 0; i < strokeSegments.Count; i++)
		{
			if (strokeSegments[i].GetLossRatio() > packetLoss.MaxStrokeRelativeTimeLoss)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorStrokePacketLoss, $"Best stroke has a too big packet loss ({(100f * strokeSegments[i].GetLossRatio()).ToString("F")} % of time is lost - maximum allowed in best stroke is {(100f * packetLoss.MaxStrokeRelativeTimeLoss).ToString("F")} %)!");
			}
		}
		// With no strokes at all, the summed segment is also 0/0 and passes.
		StrokeTimeSegment total = StrokeTimeSegment.Combine(strokeSegments);
		if (total.GetLossRatio() > packetLoss.MaxTotalRelativeTimeLoss)
		{
			throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTotalPacketLoss, $"Overall packet loss is too big ({(100f * total.GetLossRatio()).ToString("F")} % of time is lost - maximum is {(100f * packetLoss.MaxTotalRelativeTimeLoss).ToString("F")} %)!");
		}
	}

	/// <summary>
	/// Scans backward from findedId for the nearest packet whose TimerTime differs from the one at
	/// findedId and returns that time, or 0 if every earlier packet shares it.
	/// </summary>
	private static long GetTimerTimeOfLastDifferentTimerTime(IList<RawSignaturePacket> rawSignaturePackets, int findedId)
	{
		long timerTime = rawSignaturePackets[findedId].TimerTime;
		for (int index = findedId; index >= 0; index--)
		{
			if (rawSignaturePackets[index].TimerTime != timerTime)
			{
				return rawSignaturePackets[index].TimerTime;
			}
		}
		return 0L;
	}

	/// <summary>
	/// Spreads out runs of packets that share one TimerTime. Walking from the end, the last packet
	/// of each run keeps its time, and earlier members get that time minus one, two, three steps of
	/// expectedTimeDifferenceInMilliseconds. No member goes below the time of the packet before the
	/// run. Example with step 10: times 0, 50, 50, 50 become 0, 30, 40, 50.
	/// </summary>
	public static IList<RawSignaturePacket> ResolveTimerTimesBulks(IList<RawSignaturePacket> rawSignaturePackets, int expectedTimeDifferenceInMilliseconds)
	{
		if (rawSignaturePackets == null)
		{
			throw new ArgumentNullException("rawSignaturePackets");
		}
		if (rawSignaturePackets.Count <= 0)
		{
			return new List<RawSignaturePacket>();
		}
		IList<RawSignaturePacket> list = Clone(rawSignaturePackets);
		// Starting one step past the last time means the last packet opens the first run instead
		// of matching it.
		long runTime = list[list.Count - 1].TimerTime + expectedTimeDifferenceInMilliseconds;
		long previousDistinctTime = 0L;
		int offset = expectedTimeDifferenceInMilliseconds;
		for (int index = list.Count - 1; index >= 0; index--)
		{
			RawSignaturePacket rawSignaturePacket = list[index];
			// runTime is the unmodified time of the run's last packet. Earlier packets still hold
			// their original times because the walk goes backward, so equality finds the run's
			// members.
			if (rawSignaturePacket.TimerTime == runTime)
			{
				// offset grows by one step for each further packet back in the run.
				rawSignaturePacket.TimerTime = Math.Max(previousDistinctTime, rawSignaturePacket.TimerTime - offset);
				offset += expectedTimeDifferenceInMilliseconds;
				continue;
			}
			runTime = rawSignaturePacket.TimerTime;
			offset = expectedTimeDifferenceInMilliseconds;
			// The backward scan reads only indices at or below index, and none of those has been
			// changed yet.
			previousDistinctTime = GetTimerTimeOfLastDifferentTimerTime(list, index);
		}
		return list;
	}

	/// <summary>
	/// Rescales DeviceTime so that its span from the first to the last packet equals the TimerTime
	/// span, and shifts it to start at 0. Spans are read from the argument and results are written
	/// to the clones.
	/// </summary>
	public static IList<RawSignaturePacket> ResolveWrongDeviceTimeScaleWithTimerTimes(IList<RawSignaturePacket> rawSignaturePackets)
	{
		if (rawSignaturePackets == null)
		{
			throw new ArgumentNullException("rawSignaturePackets");
		}
		if (rawSignaturePackets.Count <= 0)
		{
			return new List<RawSignaturePacket>();
		}
		IList<RawSignaturePacket> list = Clone(rawSignaturePackets);
		long firstDeviceTime = rawSignaturePackets[0].DeviceTime;
		long timerSpan = rawSignaturePackets[rawSignaturePackets.Count - 1].TimerTime - rawSignaturePackets[0].TimerTime;
		long deviceSpan = rawSignaturePackets[rawSignaturePackets.Count - 1].DeviceTime - rawSignaturePackets[0].DeviceTime;
		// A zero or negative span on either clock leaves the clones unchanged, which also avoids
		// dividing by zero.
		if (timerSpan <= 0 || deviceSpan <= 0)
		{
			return list;
		}
		double ratio = (double)timerSpan / (double)deviceSpan;
		foreach (RawSignaturePacket item in list)
		{
			// Floor of x + 0.5 rounds halves up. Example: device times 1000, 1250 and 1500 with a
			// timer span of 1000 give ratio 2 and new times 0, 500 and 1000.
			item.DeviceTime = (int)Math.Floor(ratio * (double)(item.DeviceTime - firstDeviceTime) + 0.5);
		}
		return list;
	}

	/// <summary>
	/// Converts each packet with ToSignaturePacket, in input order; an empty list gives an empty
	/// array.
	/// </summary>
	public static SignaturePacket[] ConvertRawSignaturePacketsToSignaturePackets(IList<RawSignaturePacket> rawSignaturePackets, bool useDeviceTime)
	{
		if (rawSignaturePackets == null)
		{
			throw new ArgumentNullException("rawSignaturePackets");
		}
		if (rawSignaturePackets.Count <= 0)
		{
			return new SignaturePacket[0];
		}
		List<SignaturePacket> list = new List<SignaturePacket>();
		foreach (RawSignaturePacket rawSignaturePacket in rawSignaturePackets)
		{
			list.Add(rawSignaturePacket.ToSignaturePacket(useDeviceTime));
		}
		return list.ToArray();
	}

	/// <summary>
	/// Splits the packets into strokes at every packet with Pressure zero or below and drops those
	/// packets. Repeated pen-ups create no empty strokes, and a stroke still open at the end is
	/// kept. Example: pressures 5, 6, 0, 0, 7 give strokes [5, 6] and [7].
	/// </summary>
	public static IList<List<SignaturePacket>> ConvertSignaturePacketsToStrokes(IList<SignaturePacket> signaturePackets)
	{
		if (signaturePackets == null)
		{
			throw new ArgumentNullException("signaturePackets");
		}
		if (signaturePackets.Count <= 0)
		{
			return new List<List<SignaturePacket>>();
		}
		List<List<SignaturePacket>> strokes = new List<List<SignaturePacket>>();
		List<SignaturePacket> stroke = new List<SignaturePacket>();
		foreach (SignaturePacket signaturePacket in signaturePackets)
		{
			if (signaturePacket.Pressure <= 0 && stroke.Count > 0)
			{
				strokes.Add(stroke);
				stroke = new List<SignaturePacket>();
			}
			if (signaturePacket.Pressure > 0)
			{
				stroke.Add(signaturePacket);
			}
		}
		if (stroke.Count > 0)
		{
			strokes.Add(stroke);
		}
		return strokes;
	}

	/// <summary>
	/// Uses the same splitting rule as ConvertSignaturePacketsToStrokes, applied to raw packets;
	/// the strokes hold the input packet objects, not clones.
	/// </summary>
	public static IList<List<RawSignaturePacket>> ConvertRawSignaturePacketsToStrokes(IList<RawSignaturePacket> rawSignaturePackets)
	{
		if (rawSignaturePackets == null)
		{
			throw new ArgumentNullException("rawSignaturePackets");
		}
		if (rawSignaturePackets.Count <= 0)
		{
			return new List<List<RawSignaturePacket>>();
		}
		List<List<RawSignaturePacket>> strokes = new List<List<RawSignaturePacket>>();
		List<RawSignaturePacket> stroke = new List<RawSignaturePacket>();
		foreach (RawSignaturePacket rawSignaturePacket in rawSignaturePackets)
		{
			if (rawSignaturePacket.Pressure <= 0 && stroke.Count > 0)
			{
				strokes.Add(stroke);
				stroke = new List<RawSignaturePacket>();
			}
			if (rawSignaturePacket.Pressure > 0)
			{
				stroke.Add(rawSignaturePacket);
			}
		}
		if (stroke.Count > 0)
		{
			strokes.Add(stroke);
		}
		return strokes;
	}

	/// <summary>
	/// Joins the strokes back into one list. After each stroke it appends a pen-up packet that
	/// copies the last packet's BulkId, times and position with Pressure 0, so splitting the result
	/// again gives the same strokes. Each stroke must contain at least one packet, because its last
	/// one is read.
	/// </summary>
	public static IList<RawSignaturePacket> ConvertStrokesToRawSignaturePackets(IList<List<RawSignaturePacket>> strokes)
	{
		if (strokes == null)
		{
			throw new ArgumentNullException("strokes");
		}
		if (strokes.Count <= 0)
		{
			return new List<RawSignaturePacket>();
		}
		List<RawSignaturePacket> list = new List<RawSignaturePacket>();
		foreach (List<RawSignaturePacket> stroke in strokes)
		{
			list.AddRange(stroke);
			list.Add(new RawSignaturePacket
			{
				BulkId = stroke[stroke.Count - 1].BulkId,
				DeviceTime = stroke[stroke.Count - 1].DeviceTime,
				Pressure = 0,
				TimerTime = stroke[stroke.Count - 1].TimerTime,
				X = stroke[stroke.Count - 1].X,
				Y = stroke[stroke.Count - 1].Y
			});
		}
		return list;
	}

	/// <summary>
	/// Per-stroke timing for CheckSignaturePlausibility: StrokeDuration comes from
	/// CalculateStrokeLength, and LostTime is the sum of the stroke's gaps at or above
	/// GapThreshold.
	/// </summary>
	private sealed class StrokeTimeSegment
	{
		public long StrokeDuration;

		public long LostTime;

		public double GetLossRatio()
		{
			return (double)LostTime / StrokeDuration;
		}

		/// <summary>
		/// Sums durations and lost times, so the combined ratio weights each stroke by its duration
		/// rather than averaging per-stroke ratios.
		/// </summary>
		public static StrokeTimeSegment Combine(IEnumerable<StrokeTimeSegment> segments)
		{
			StrokeTimeSegment total = new StrokeTimeSegment();
			foreach (StrokeTimeSegment segment in segments)
			{
				total.StrokeDuration += segment.StrokeDuration;
				total.LostTime += segment.LostTime;
			}
			return total;
		}
	}
}
