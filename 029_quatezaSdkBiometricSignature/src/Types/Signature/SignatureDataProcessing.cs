using System;
using System.Collections.Generic;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Utilities.Conversion;
using quateza.Sdk.Utilities.SignificantTransportProtocol.Content;

namespace quateza.Sdk.Biometric.Signature.Types.Signature;

/// <summary>
/// Static helpers that validate, repair and reshape captured pen samples; a sample with pressure
/// above zero is pen-down, and each maximal run of such samples is one stroke.
/// </summary>
public static class SignatureDataProcessing
{
	/// <summary>
	/// Returns a new list of per-item clones, or an empty list for null input, so callers can edit
	/// the result without touching the source packets.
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

	public static long GetStrokeLength(IList<RawSignaturePacket> stroke, bool useDeviceTime)
	{
		return CalculateStrokeLength(stroke, 0, useDeviceTime);
	}

	/// <summary>
	/// Duration of the stroke starting at startIndex, from its first sample to the last consecutive
	/// pen-down one; a single-sample stroke yields 0. Throws if the start sample is not pen-down.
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
		CheckSignaturePlausibility(deviceInformation, rawSignaturePackets, useDeviceTime, 9, PacketLossDetectionParameter.CreateDefault());
	}

	/// <summary>
	/// Throws SignaturePlausibilityException on the first failed rule: time going backwards,
	/// position outside SignatureArea (Y is bounded by Bottom below and Top above), pressure
	/// outside the device range, a gap inside a stroke larger than its allowed maximum, more than
	/// maxIdenticalTimestamps repeats of one time in a row, or too much lost time per stroke or
	/// overall.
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
		RawSignaturePacket rawSignaturePacket = null;
		// num is the index of the current packet, used in error messages and as the stroke start
		// passed to CalculateStrokeLength.
		int num = 0;
		List<StrokeTimeSegment> list = new List<StrokeTimeSegment>();
		int num2 = 0;
		StrokeTimeSegment packetLossCalculationHelper = null;
		long num3 = 0L;
		foreach (RawSignaturePacket rawSignaturePacket2 in rawSignaturePackets)
		{
			// A stroke begins at the first packet, or right after a pen-up, when the current
			// packet is pen-down; its duration is computed ahead of time so the allowed gap can
			// scale with it.
			if (rawSignaturePacket == null || rawSignaturePacket.Pressure <= 0)
			{
				if (rawSignaturePacket2.Pressure > 0)
				{
					StrokeTimeSegment packetLossCalculationHelper2 = new StrokeTimeSegment();
					packetLossCalculationHelper2.StrokeDuration = CalculateStrokeLength(rawSignaturePackets, num, useDeviceTime);
					packetLossCalculationHelper2.LostTime = 0L;
					packetLossCalculationHelper = packetLossCalculationHelper2;
					list.Add(packetLossCalculationHelper);
					num3 = packetLoss.GetMaxGap(packetLossCalculationHelper.StrokeDuration);
				}
			}
			if (rawSignaturePacket != null)
			{
				if (!useDeviceTime && rawSignaturePacket.TimerTime > rawSignaturePacket2.TimerTime)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, string.Format("The Timer time descends from {0} to {1} in packet {2}!", rawSignaturePacket.TimerTime, rawSignaturePacket2.TimerTime, num));
				}
				if (useDeviceTime && rawSignaturePacket.DeviceTime > rawSignaturePacket2.DeviceTime)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTimeDescending, $"The Device time descends from {rawSignaturePacket.DeviceTime} to {rawSignaturePacket2.DeviceTime} in packet {num}!");
				}
			}
			if (rawSignaturePacket2.X < deviceInformation.SignatureArea.Left || rawSignaturePacket2.X > deviceInformation.SignatureArea.Right || rawSignaturePacket2.Y < deviceInformation.SignatureArea.Bottom || rawSignaturePacket2.Y > deviceInformation.SignatureArea.Top)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorLocationOutOfBounds, $"Location is out of bounds (Signature Area: Left={deviceInformation.SignatureArea.Left} Right={deviceInformation.SignatureArea.Right} Bottom={deviceInformation.SignatureArea.Bottom} Top={deviceInformation.SignatureArea.Top} ; Actual Location: X={rawSignaturePacket2.X} Y={rawSignaturePacket2.Y}) in packet {num}!");
			}
			if ((float)rawSignaturePacket2.Pressure < deviceInformation.Pressure.Minimum || (float)rawSignaturePacket2.Pressure > deviceInformation.Pressure.Maximum)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorPressureOutOfBounds, $"Pressure is out of bounds (Pressure Area: Min={deviceInformation.Pressure.Minimum} Max={deviceInformation.Pressure.Maximum} ; Actual Pressure: P={rawSignaturePacket2.Pressure}) in packet {num}!");
			}
			// The first packet has no predecessor, so the gap and repeated-time checks are skipped
			// for it.
			if (rawSignaturePacket == null)
			{
				num++;
				rawSignaturePacket = rawSignaturePacket2;
				continue;
			}
			// Gaps are measured only between two pen-down packets of a stroke at least
			// MinimumStrokeLength long; shorter strokes are never checked for gaps or charged lost
			// time.
			if (rawSignaturePacket.Pressure > 0 && rawSignaturePacket2.Pressure > 0 && packetLossCalculationHelper != null && packetLossCalculationHelper.StrokeDuration >= packetLoss.MinimumStrokeLength)
			{
				long num4 = rawSignaturePacket2.GetTime(useDeviceTime) - rawSignaturePacket.GetTime(useDeviceTime);
				// A gap at or above GapThreshold is charged in full as lost time; for example,
				// with a threshold of 20, gaps of 30 and 25 add 55.
				if (num4 >= packetLoss.GapThreshold)
				{
					packetLossCalculationHelper.LostTime += num4;
				}
				if (num4 > num3)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorGapDetected, $"stroke {list.Count - 1}, packet {num}, time {rawSignaturePacket2.GetTime(useDeviceTime)} , maxgap {num3}, last packet time {rawSignaturePacket.GetTime(useDeviceTime)}");
				}
			}
			// num2 counts repeats, not packets: with a limit of 9, the tenth repeat after the
			// first occurrence throws.
			if (rawSignaturePacket2.GetTime(useDeviceTime) == rawSignaturePacket.GetTime(useDeviceTime))
			{
				num2++;
				if (num2 > maxIdenticalTimestamps)
				{
					throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorBulkDetected, $"stroke {list.Count - 1}, packet {num}, time {rawSignaturePacket2.GetTime(useDeviceTime)}, multiples {num2}");
				}
			}
			else
			{
				num2 = 0;
			}
			num++;
			rawSignaturePacket = rawSignaturePacket2;
		}
		// Strokes that were never gap-checked keep LostTime 0, but a stroke with duration 0 gives
		// 0/0 = NaN, and NaN never compares greater, so such a stroke passes this check.
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].GetLossRatio() > packetLoss.MaxStrokeRelativeTimeLoss)
			{
				throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorStrokePacketLoss, $"Best stroke has a too big packet loss ({(100f * list[i].GetLossRatio()).ToString("F")} % of time is lost - maximum allowed in best stroke is {(100f * packetLoss.MaxStrokeRelativeTimeLoss).ToString("F")} %)!");
			}
		}
		StrokeTimeSegment packetLossCalculationHelper3 = StrokeTimeSegment.Combine(list);
		if (packetLossCalculationHelper3.GetLossRatio() > packetLoss.MaxTotalRelativeTimeLoss)
		{
			throw new SignaturePlausibilityException(SignaturePlausibilityException.SignaturePlausibilityErrorCodes.ErrorTotalPacketLoss, $"Overall packet loss is too big ({(100f * packetLossCalculationHelper3.GetLossRatio()).ToString("F")} % of time is lost - maximum is {(100f * packetLoss.MaxTotalRelativeTimeLoss).ToString("F")} %)!");
		}
	}

	/// <summary>
	/// Walks back from findedId and returns the TimerTime of the nearest earlier packet whose time
	/// differs, or 0 when every packet up to index 0 shares it.
	/// </summary>
	private static long GetTimerTimeOfLastDifferentTimerTime(IList<RawSignaturePacket> rawSignaturePackets, int findedId)
	{
		long timerTime = rawSignaturePackets[findedId].TimerTime;
		for (int num = findedId; num >= 0; num--)
		{
			if (rawSignaturePackets[num].TimerTime != timerTime)
			{
				return rawSignaturePackets[num].TimerTime;
			}
		}
		return 0L;
	}

	/// <summary>
	/// Spreads runs of equal TimerTime backwards in steps of expectedTimeDifferenceInMilliseconds,
	/// so the last packet of a run keeps its time. Example with step 10 and times 100,100,100: the
	/// result is 80,90,100. Each time is clamped so it never drops below the previous distinct
	/// time.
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
		// Starts one step past the last time so the last packet never matches and always begins a
		// new run.
		long num = list[list.Count - 1].TimerTime + expectedTimeDifferenceInMilliseconds;
		long num2 = 0L;
		int num3 = expectedTimeDifferenceInMilliseconds;
		for (int num4 = list.Count - 1; num4 >= 0; num4--)
		{
			RawSignaturePacket rawSignaturePacket = list[num4];
			if (rawSignaturePacket.TimerTime == num)
			{
				// num3 grows by one step for each further packet back in the run.
				rawSignaturePacket.TimerTime = Math.Max(num2, rawSignaturePacket.TimerTime - num3);
				num3 += expectedTimeDifferenceInMilliseconds;
				continue;
			}
			num = rawSignaturePacket.TimerTime;
			num3 = expectedTimeDifferenceInMilliseconds;
			num2 = GetTimerTimeOfLastDifferentTimerTime(list, num4);
		}
		return list;
	}

	/// <summary>
	/// Rescales DeviceTime so it spans the same range as TimerTime and starts at 0. Example: device
	/// 0..2000 and timer 1000..2000 give a ratio of 0.5, so device time 1000 becomes 500. Input is
	/// left unscaled when either span is not positive.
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
		// Reads the spans from the original list; the clones hold the same values.
		long num = rawSignaturePackets[0].DeviceTime;
		long num2 = rawSignaturePackets[rawSignaturePackets.Count - 1].TimerTime - rawSignaturePackets[0].TimerTime;
		long num3 = rawSignaturePackets[rawSignaturePackets.Count - 1].DeviceTime - rawSignaturePackets[0].DeviceTime;
		if (num2 <= 0 || num3 <= 0)
		{
			return list;
		}
		double num4 = (double)num2 / (double)num3;
		foreach (RawSignaturePacket item in list)
		{
			// Adding 0.5 and taking Floor rounds halves upward.
			item.DeviceTime = (int)Math.Floor(num4 * (double)(item.DeviceTime - num) + 0.5);
		}
		return list;
	}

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
	/// Pen-up samples only close the current stroke and are dropped, so consecutive pen-ups never
	/// produce empty strokes.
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
		List<List<SignaturePacket>> list = new List<List<SignaturePacket>>();
		List<SignaturePacket> list2 = new List<SignaturePacket>();
		foreach (SignaturePacket signaturePacket in signaturePackets)
		{
			if (signaturePacket.Pressure <= 0 && list2.Count > 0)
			{
				list.Add(list2);
				list2 = new List<SignaturePacket>();
			}
			if (signaturePacket.Pressure > 0)
			{
				list2.Add(signaturePacket);
			}
		}
		if (list2.Count > 0)
		{
			list.Add(list2);
		}
		return list;
	}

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
		List<List<RawSignaturePacket>> list = new List<List<RawSignaturePacket>>();
		List<RawSignaturePacket> list2 = new List<RawSignaturePacket>();
		foreach (RawSignaturePacket rawSignaturePacket in rawSignaturePackets)
		{
			if (rawSignaturePacket.Pressure <= 0 && list2.Count > 0)
			{
				list.Add(list2);
				list2 = new List<RawSignaturePacket>();
			}
			if (rawSignaturePacket.Pressure > 0)
			{
				list2.Add(rawSignaturePacket);
			}
		}
		if (list2.Count > 0)
		{
			list.Add(list2);
		}
		return list;
	}

	/// <summary>
	/// Inverse of stroke splitting: after each stroke, a pen-up copy of its last sample is appended
	/// so a later split sees the stroke end. Each stroke must not be empty, because its last
	/// element is read.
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
	/// Per-stroke time total and the part of it attributed to gaps.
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
		/// Sums durations and lost time, so the overall ratio is weighted by stroke duration, not
		/// averaged per stroke.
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
