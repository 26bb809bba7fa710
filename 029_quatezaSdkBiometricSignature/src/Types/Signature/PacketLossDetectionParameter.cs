/*
 * Holds thresholds for judging packet loss in strokes; CreateDefault sets a 40 gap threshold, a
 * 100 minimum stroke length and relative limits of 0.4 per gap, 0.2 in total and 0.4 per stroke.
 */
using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class PacketLossDetectionParameter
    {
        public int GapThreshold;
        public int MinimumStrokeLength;
        public double MaxGapRelativeTimeLoss;
        public int MaxGapAbsoluteTimeLoss;
        public double MaxTotalRelativeTimeLoss;
        public double MaxStrokeRelativeTimeLoss;

        public static PacketLossDetectionParameter CreateDefault()
        {
            var p = new PacketLossDetectionParameter();

            p.MinimumStrokeLength = 100;
            p.GapThreshold = 40;

            p.MaxGapRelativeTimeLoss = 0.4;
            p.MaxGapAbsoluteTimeLoss = 100;
            p.MaxTotalRelativeTimeLoss = 0.2;
            p.MaxStrokeRelativeTimeLoss = 0.4;

            return p;
        }

        /// <summary>
        /// Caps the allowed gap at the smaller of the absolute limit and the stroke length times
        /// the relative limit, truncated: with the defaults, stroke length 1000 gives min(100, 400)
        /// = 100, and 149 gives min(100, 59) = 59.
        /// </summary>
        public long GetMaxGap(long strokeLength)
        {
            return Math.Min(this.MaxGapAbsoluteTimeLoss, (int)(strokeLength * this.MaxGapRelativeTimeLoss));
        }
    }
}
