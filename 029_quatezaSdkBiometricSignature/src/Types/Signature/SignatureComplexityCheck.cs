/*
 * Scores how complex a captured signature is on a scale of 1 to 5. The constructor keeps the
 * packets taken from a container rebuilt from the caller's XML, and GetComplexity hands them to a
 * private overload that gathers metrics in two passes: path length, timing, speeds, pen-downs and
 * angle changes first, then sharp corners. The public method stores the resulting Complexity
 * object and turns it into a level using a weighted score plus separate rules for each level.
 * Because the private pass rewrites each packet's Time, the public method saves those values
 * beforehand and restores them afterwards. IsComplex and both properties reflect only the most
 * recent GetComplexity call.
 */
using System;

// ReSharper disable once CheckNamespace
namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Signature Complexity Checker
    /// </summary>
    public class SignatureComplexityCheck
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureComplexityCheck" /> class.
        /// </summary>
        /// <param name="signatureDataContainer">The signature data container.</param>
        /// <exception cref="ArgumentNullException">Argument ist null</exception>
        public SignatureComplexityCheck(SignatureDataContainer signatureDataContainer)
        {
            if (signatureDataContainer == null)
            {
                throw new ArgumentNullException(Sdk.Xyres.Message.BiometricSignatureComplexityCheckSigDataNull);
            }
            // An empty packet array is rejected here as well, so the metric passes below never
            // start on an empty array.
            if (signatureDataContainer.SignaturePackets == null || signatureDataContainer.SignaturePackets.Length == 0)
            {
                throw new ArgumentNullException(Sdk.Xyres.Message.BiometricSignatureComplexityCheckSigPacketsNull);
            }
            // Copy signature data container data
            var copy = SignatureDataContainer.FromXmlDocument(signatureDataContainer.ToXmlDocument());
            // Only the packets of the rebuilt container are kept; device information is not needed
            // for scoring.
            signaturePackets = copy.SignaturePackets;
        }

        #region Fields

        /// <summary>
        /// Shared by every GetComplexity call; the private overload temporarily overwrites each
        /// packet's Time, and the public one puts the values back.
        /// </summary>
        private readonly SignaturePacket[] signaturePackets;
        /// <summary>
        /// Holds the metrics from the last GetComplexity call, or null if it has not run yet.
        /// </summary>
        private Complexity lastCalculatedComplexityObject;
        /// <summary>
        /// Stays 0 until GetComplexity has run; afterwards it always lies between 1 and 5.
        /// </summary>
        private int complexityLevel;

        #endregion Fields

        /// <summary>
        /// Gets the last calculated complexity values.
        /// </summary>
        /// <value>The last calculated complexity object.</value>
        public Complexity LastCalculatedComplexityObject { get { return lastCalculatedComplexityObject; } }
        private void SetLastCalculatedComplexityObject(Complexity value)
        {
            lastCalculatedComplexityObject = value;
        }

        /// <summary>
        /// Gets the last calculated complexity level.
        /// </summary>
        /// <value>The complexity level.</value>
        public int ComplexityLevel { get { return complexityLevel; } }
        private void SetComplexityLevel(int value)
        {
            complexityLevel = value;
        }

        /// <summary>
        /// Determines if the signature is complex enough on the specified complexity level.
        /// </summary>
        /// <param name="level">The complexity level.</param>
        /// <returns><c>true</c> if the requested complexity is met, otherwise <c>false</c>.</returns>
        public bool IsComplex(int level)
        {
            // The metrics are recalculated on every call, and the stored object and level are
            // overwritten as a side effect.
            return GetComplexity() >= level;
        }

        /// <summary>
        /// Gets the complexity.
        /// </summary>
        /// <returns>
        /// A numeric value from 1 - 5 that specifies the complexity.
        /// </returns>
        public int GetComplexity()
        {
            // The private overload replaces each Time with 0, 10, 20 and so on, so the real
            // timestamps are saved first and written back by the loop below.
            var times = Array.ConvertAll(signaturePackets, p => p.Time);
            SetLastCalculatedComplexityObject(GetComplexity(signaturePackets));
            for (var i = 0; i < times.Length; i++)
            {
                signaturePackets[i].Time = times[i];
            }
            bool complex = true;

            // Weighted score from duration, path length and angle change; for example, Time 637,
            // Length 7928 and AngleDif 50 give 2.5 + 2.5 + 1.5 = 6.5.
            double max = LastCalculatedComplexityObject.Time * 5 / 1274.0 + LastCalculatedComplexityObject.Length * 5 / 15856.0 + LastCalculatedComplexityObject.AngleDif * 3 / 100.0;

            // The score is truncated, then integer-divided by 5, and 1 is added, so 6.5 becomes 6
            // / 5 + 1 = 2; a score of 25 or more would give 6, which is capped next.
            int wert = ((int)max / 5) + 1;

            max = (wert > 5) ? 5 : wert;

            // Levels are tried in rising order, and ComplexityLevel takes each level whose test
            // leaves complex true, so the result is the highest level passed. Levels 2 and 3 only
            // clear complex when the band is too low, so a pass can carry over from the level
            // below. Levels 4 and 5 start from false and depend only on their own tests. If no
            // level passes, ComplexityLevel is 1.
            SetComplexityLevel(1);
            for (var t = 2; t <= 5; t++)
            {
                switch (t)
                {
                    case 2:
                        // The banded score is only used by levels 2 and 3; below 2 it removes the
                        // pass that complex carries over from level 1.
                        if (max < 2)
                        {
                            complex = false;
                        }

                        // A single-stroke signature with more than one sharp corner passes level 2
                        // regardless of the band, as long as it is either long or slow enough.
                        if (LastCalculatedComplexityObject.NumPenDown == 1 && LastCalculatedComplexityObject.Sharps > 1)
                        {
                            if (LastCalculatedComplexityObject.Length > 6000 || LastCalculatedComplexityObject.Time > 500)
                            {
                                complex = true;
                            }
                        }

                        break;

                    case 3:
                        if (max < 3)
                        {
                            complex = false;
                        }

                        // The band test can be overridden by enough angle change and corners
                        // together with a duration above 600.
                        if (LastCalculatedComplexityObject.AngleDif > 43 && LastCalculatedComplexityObject.Sharps > 1 && LastCalculatedComplexityObject.Time > 600)
                        {
                            complex = true;
                        }
                        break;

                    case 4:
                        complex = false;

                        // Passes when there are more than two sharps, enough time or speed, and an
                        // angle change above 45; the next test offers a second route with fewer
                        // sharps but higher time and speed.
                        if ((double)LastCalculatedComplexityObject.Sharps > 2 && ((double)LastCalculatedComplexityObject.Time > 900 || (LastCalculatedComplexityObject.Time > 400 && LastCalculatedComplexityObject.MaxSpeed > 450)))
                        {
                            if (LastCalculatedComplexityObject.AngleDif > 45)
                            {
                                complex = true;
                            }
                        }

                        if ((double)LastCalculatedComplexityObject.Sharps > 1 && (double)LastCalculatedComplexityObject.Time > 1000 && (double)LastCalculatedComplexityObject.MaxSpeed > 700)
                        {
                            complex = true;
                        }
                        break;

                    case 5:
                        complex = false;

                        // Signatures with several pen-downs need more than three sharps, while
                        // single-stroke ones need more than four; both also require length above
                        // 10000 or time above 1000.
                        if (LastCalculatedComplexityObject.NumPenDown > 1 && (double)LastCalculatedComplexityObject.Sharps > 3)
                        {
                            if (LastCalculatedComplexityObject.Length > 10000 || LastCalculatedComplexityObject.Time > 1000)
                            {
                                complex = true;
                            }
                        }

                        if (LastCalculatedComplexityObject.NumPenDown == 1 && (double)LastCalculatedComplexityObject.Sharps > 4)
                        {
                            if (LastCalculatedComplexityObject.Length > 10000 || LastCalculatedComplexityObject.Time > 1000)
                            {
                                complex = true;
                            }
                        }
                        break;
                }

                if (complex)
                {
                    SetComplexityLevel(t);
                }
            }
            return this.ComplexityLevel;
        }

        private Complexity GetComplexity(SignaturePacket[] originalSigPacket)
        {
            // These values are returned unchanged for two or fewer packets, because the scan below
            // needs at least three.
            var ret = new Complexity(0, 0, 0, 0, 0, 0, 0, 9999, 1, (byte)0);
            if (originalSigPacket.Length <= 2)
            {
                return ret;
            }
            int nr;
            SignaturePacket s1, s2 = new SignaturePacket();
            int startTime;
            double currLength, maxSpeed = 999.0, currSpeed;

            bool beginNextLine = true;
            bool firstAngle = true;

            // s1 is the anchor of the current line, s2 the point being measured and p3 a
            // one-packet lookahead; the last packet only ever serves as lookahead.
            s1 = originalSigPacket[0];
            s2 = originalSigPacket[0];
            var p3 = originalSigPacket[1];
            startTime = s2.Time;
            nr = 2;
            int lastSum = 0;
            int lastAngle = 0;
            bool newPenDown = false;


            // With exactly three packets the loop exits on its first pass, so no segment is
            // measured.
            while (true)
            {
                if (beginNextLine)
                {
                    // On the very first pass s1 and s2 are the same packet, so this is false and
                    // the start counts as a jump rather than a pen-down.
                    newPenDown = s1.Pressure == 0 && (s2.Pressure != 0);
                    s1 = s2;


                    if (newPenDown)
                    {
                        ret.NumPenDown++;
                    }
                    else
                    {
                        ret.Jumps++;
                    }
                    beginNextLine = false;
                }

                s2 = p3;
                p3 = originalSigPacket[nr];

                nr++;

                // Leaving here means ret.Time holds the Time of the last measured s2, not that of
                // the final packet.
                if (nr == originalSigPacket.Length)
                {
                    break;
                }

                ret.Time = s2.Time;

                // Counts measured steps; it becomes the divisor for AverageSpeed.
                lastSum++;
                var z = new Vector(s1.X, s1.Y, s2.X, s2.Y);
                {
                    currLength = z.Length();

                    // Speed is only taken between two pressed points with different timestamps,
                    // which also avoids dividing by zero.
                    if ((s2.Time != s1.Time) && (s2.Pressure != 0) && (s1.Pressure != 0))
                    {
                        currSpeed = currLength / ((double)(s2.Time - s1.Time)) * (10);

                        // max speed
                        if (currSpeed > ret.MaxSpeed)
                        {
                            ret.MaxSpeed = currSpeed;
                        }

                        // min speed
                        if (currSpeed < ret.MinSpeed)
                        {
                            ret.MinSpeed = currSpeed;
                        }
                    }

                    // The anchor stays in place until a point is at least 15 units away; that
                    // point then becomes the next anchor.
                    if (currLength >= 15)
                    {
                        beginNextLine = true;
                    }

                    // Every step adds the distance from the anchor, not from the previous point.
                    ret.Length += currLength;

                    if (beginNextLine)
                    {
                        if (newPenDown)
                        {
                            // add length when new PenDown
                            ret.Length += currLength;
                        }

                        // angle change
                        int sum = z.GetSector(0, 20);

                        // The first closed line only sets lastAngle; changes are counted from the
                        // second one onward.
                        if (!firstAngle)
                        {
                            // number angle changes
                            int wert = Math.Abs(sum - lastAngle);
                            // The two shifted comparisons let sectors wrap around; with sum 0 and
                            // lastAngle 19 the candidates are 19, 0 and 38, so the change counted
                            // is 0.
                            wert = Math.Min(wert, Math.Abs(sum + 20 - 1 - lastAngle));
                            wert = Math.Min(wert, Math.Abs(lastAngle + 20 - 1 - sum));
                            ret.AngleDif += wert;
                        }

                        firstAngle = false;
                        lastAngle = sum;
                    }
                }
            }
            ret.SpeedDelta = ret.MaxSpeed - ret.MinSpeed;

            if (lastSum == 0)
            {
                ret.AverageSpeed = 9999.0;
            }
            else
            {
                // This is length per step rather than per time unit, yet the second pass compares
                // it with speeds.
                ret.AverageSpeed = ret.Length / lastSum;
            }
            // Turns the last measured timestamp into a duration measured from the first packet.
            ret.Time -= startTime;

            // make times unique
            nr = 0;
            startTime = 0;
            // Evenly spaced times mean that each speed in the second pass, length / 10 * 10,
            // simply equals the segment length.
            for (; nr != originalSigPacket.Length; nr++)
            {
                originalSigPacket[nr].Time = startTime;
                startTime += 10;
            }
            nr--;
            // lastTime equals (packet count - 1) * 10 and marks the end of the uniform timeline.
            int lastTime = originalSigPacket[nr].Time;

            nr = 0;
            s2 = originalSigPacket[nr];
            nr++;
            if (nr == originalSigPacket.Length)
            {
                return ret;
            }
            p3 = originalSigPacket[nr];
            nr++;
            if (nr == originalSigPacket.Length)
            {
                return ret;
            }

            while (true)
            {
                s1 = s2;
                s2 = p3;
                p3 = originalSigPacket[nr];

                nr++;

                if (nr == originalSigPacket.Length)
                {
                    break;
                }

                // Corners are only searched where s1, s2 and p3 are all pressed.
                if (s1.Pressure != 0)
                {
                    if (s2.Pressure != 0)
                    {
                        if (p3.Pressure != 0)
                        {
                            // check speed
                            var z = new Vector(s1.X, s1.Y, s2.X, s2.Y);
                            {
                                currLength = z.Length();
                            }
                            var z2 = new Vector(s2.X, s2.Y, p3.X, p3.Y);
                            {

                                var currLength2 = z2.Length();
                                currSpeed = currLength / ((double)(s2.Time - s1.Time)) * (10);
                                double currSpeed2 = currLength2 / ((double)(p3.Time - s2.Time)) * (10);
                                // s2 is a candidate corner when its incoming speed is below the
                                // previous step's speed, below the outgoing speed and below the
                                // average.
                                if ((maxSpeed > currSpeed) && (currSpeed < currSpeed2) && (currSpeed < (ret.AverageSpeed)))
                                {
                                    // sharp
                                    var nr2 = nr;

                                    // On the uniform timeline this skips any corner within about
                                    // ten packets of either end, which keeps the look-back and
                                    // look-ahead indexes below in range.
                                    if (s2.Time > 100 && (s2.Time + 100) < lastTime)
                                    {
                                        // Steps back to three packets before s2, stopping early if
                                        // index 0 is reached.
                                        for (var t = 0; t < 5; t++)
                                        {
                                            nr2--;
                                            if (nr2 == 0)
                                            {
                                                nr2++;
                                                nr2++;
                                                t = 10;
                                            }
                                        }

                                        var sp1 = originalSigPacket[nr2];

                                        nr2++;

                                        var sp2 = originalSigPacket[nr2];

                                        nr2 = nr;

                                        z = new Vector(sp1.X, sp1.Y, sp2.X, sp2.Y);
                                        {
                                            currLength = z.Length();
                                        }

                                        double currSpeed3 = currLength / ((double)(sp2.Time - sp1.Time)) * 10;

                                        // Moves forward six packets from nr, so sp3 and sp4 end up
                                        // seven and eight packets after s2, unless the end of the
                                        // array is hit first.
                                        for (var t = 0; t < 6; t++)
                                        {
                                            nr2++;
                                            if (nr2 == originalSigPacket.Length)
                                            {
                                                nr2--;
                                                nr2--;
                                                nr2--;
                                                t = 10;
                                            }
                                        }

                                        nr2--;

                                        var sp3 = originalSigPacket[nr2];

                                        nr2++;

                                        var sp4 = originalSigPacket[nr2];

                                        z = new Vector(sp3.X, sp3.Y, sp4.X, sp4.Y);
                                        {
                                            currLength = z.Length();
                                        }

                                        double currSpeed4 = currLength / ((double)(sp4.Time - sp3.Time)) * 10;

                                        // A sharp requires the speed both before and after the
                                        // corner to exceed the corner speed by more than a tenth
                                        // of SpeedDelta, which comes from the first pass using
                                        // real timestamps.
                                        if (((currSpeed3 - currSpeed) > ((ret.SpeedDelta) / 10) && (currSpeed4 - currSpeed) > (ret.SpeedDelta / 10)))
                                        {
                                            ret.Sharps++;

                                            // After a sharp, the search moves about five packets
                                            // ahead so the same corner is not counted again.
                                            for (var t = 0; t < 6; t++)
                                            {
                                                nr++;
                                                if (nr == originalSigPacket.Length)
                                                {
                                                    nr--;
                                                    nr--;
                                                    nr--;
                                                    t = 10;
                                                }
                                            }
                                            nr--;
                                            s1 = originalSigPacket[nr];
                                            nr++;
                                        }
                                    }
                                }
                                // Holds this step's incoming speed for the next comparison; it
                                // starts at 999 and is only updated when all three points are
                                // pressed.
                                maxSpeed = currSpeed;
                            }
                        }
                    }
                }
            }

            return ret;
        }
    }
}
