using System;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    /// <summary>
    /// Checks the complexity of signatures.
    /// </summary>
    public class SignatureComplexityCheck
    {
        /// <summary>
        /// Construcor for the SignatureComplexityCheck class.
        /// </summary>
        /// <param name="signatureDataContainer">The signature data container for which the complexity shall be calculated.</param>
        public SignatureComplexityCheck(SignatureDataContainer signatureDataContainer)
        {
            if (signatureDataContainer == null)
                throw new ArgumentNullException("signatureDataContainer");

            if (signatureDataContainer.SignaturePackets == null || signatureDataContainer.SignaturePackets.Length == 0)
            {
                throw new ArgumentNullException("signatureDataContainer.SignaturePackets");
            }

            // The packets are copied through an XML round trip, because CalculateComplexity
            // overwrites their Time values and must not change the caller's container.
            this._SignaturePackets = quateza.Sdk.Biometric.Signature.Types.Signature.SignatureDataContainer.FromXmlDocument(signatureDataContainer.ToXmlDocument()).SignaturePackets;
        }


        /// <summary>
        /// Calculated complexity values for signature
        /// </summary>
        public  Complexity   LastCalculatedComplexityObject { get; private set; }    

        /// <summary>
        /// Level of complexity dentected last time GetComplexity() was called.
        /// </summary>
        public int ComplexityLevel{ get; private set; }

        /// <summary>
        /// verifies whether the last signature that was checked with the GetComplexity() 
        /// function is more complex than a certain complexity level threshold.
        /// </summary>
        /// <param name="level">
        /// Benchmark auf dem die GetComplexity-Funktion aufbaut
        /// </param>
        /// <returns>
        /// True if the calculated complexity level is at least the given level.
        /// </returns>
        public bool IsComplex(int level)
        {
            // Each call recalculates the level through GetComplexity and overwrites
            // LastCalculatedComplexityObject and ComplexityLevel.
            return (GetComplexity() >= level);
        }

        /// <summary>
        /// Berechnung der Komplexität einer Unterschrift
        /// </summary>
        /// <return>
        /// 2: Signature of moderate complexity
        /// 3: Signature of high complexity
        /// 4: Signature of very high complexity
        /// 5: Advanced Signature of very high complexity
        /// Otherwise the previously calculated level is returned (initially 0).
        /// </return>
        public int GetComplexity()
        {
            // CalculateComplexity rewrites the packet times to a 10 ms grid, so the real times are
            // put back afterwards for the next call to read.
            var times = Array.ConvertAll(_SignaturePackets, p => p.Time);
            LastCalculatedComplexityObject = CalculateComplexity();
            for (var k = 0; k < times.Length; k++)
            {
                _SignaturePackets[k].Time = times[k];
            }

            var SimpleSignature = true; // assume signature is simple

            // transform value into range (1-5)
            var transformedValue = LastCalculatedComplexityObject.Time * 5 / 1274.0 + LastCalculatedComplexityObject.Length * 5 / 15856.0 + LastCalculatedComplexityObject.AngleDif * 3 / 100.0;

            int integer = (int)(transformedValue / 5) + 1;
            transformedValue = (integer > 5 ? 5 : integer);

            // The benchmarks are tried in rising order, so the highest passing trial sets
            // ComplexityLevel. If none passes, the previous value stays in place.
            for (var trial = 2; trial <= 5; trial++)
            {
                switch (trial)
                {
                    case 2:
                        {   // Benchmark 2 (moderate complexity)
                            // A transformed level below 2 sets the flag false, but the rule below
                            // may still set it true.
                            if (transformedValue < 2) SimpleSignature = false;

                            // einmaliges Absetzen - ein oder mehrere Sharps
                            if (LastCalculatedComplexityObject.NumPenDown == 1 && LastCalculatedComplexityObject.Sharps > 1)
                            {
                                // Länge * Zeit
                                if (LastCalculatedComplexityObject.Length > 6000 || LastCalculatedComplexityObject.Time > 500)
                                {
                                    SimpleSignature = true;
                                }
                            }
                            break;
                        }
                    case 3:
                        {   // Benchmark 3 (signature of high complexity)
                            if (transformedValue < 3) SimpleSignature = false;

                            if (LastCalculatedComplexityObject.AngleDif > 43 && LastCalculatedComplexityObject.Sharps > 1 && LastCalculatedComplexityObject.Time > 600)
                            {
                                SimpleSignature = true;
                            }
                            break;
                        }
                    case 4:
                        {   // Benchmark 4 (very high complexity)
                            // From level 4 on, the flag is reset so that only the explicit rules
                            // can pass the trial.
                            SimpleSignature = false;

                            ///  Zeit und 1 sharp >= 90 * 10
                            if (LastCalculatedComplexityObject.Sharps > 2)
                            {
                                if (LastCalculatedComplexityObject.Time > 900 ||
                                    LastCalculatedComplexityObject.Time > 400 && LastCalculatedComplexityObject.MaxSpeed > 450)
                                {
                                    if (LastCalculatedComplexityObject.AngleDif > 45)
                                    {
                                        SimpleSignature = true;
                                    }
                                }
                            }

                            /// Ausnahme z.B 4,4,9999,9999,0,4,7875,12565,579,31298,231,5,17
                            if (LastCalculatedComplexityObject.Sharps > 1 &&
                                LastCalculatedComplexityObject.Time > 1000 && LastCalculatedComplexityObject.MaxSpeed > 700)
                            {
                                SimpleSignature = true;
                            }

                            break;
                        }
                    case 5:
                        {   // Benchmark 5 (advanced complexity)
                            SimpleSignature = false;
                            if (LastCalculatedComplexityObject.NumPenDown > 1 && LastCalculatedComplexityObject.Sharps > 3)
                            {
                                if (LastCalculatedComplexityObject.Length > 10000 || LastCalculatedComplexityObject.Time > 1000)
                                {
                                    SimpleSignature = true;
                                }
                            }

                            if (LastCalculatedComplexityObject.NumPenDown == 1 && LastCalculatedComplexityObject.Sharps > 4)
                            {
                                if (LastCalculatedComplexityObject.Length > 10000 || LastCalculatedComplexityObject.Time > 1000)
                                {
                                    SimpleSignature = true;
                                }
                            }
                            break;
                        }
                }
                if (SimpleSignature)
                {
                    ComplexityLevel = trial;
                }
            }

            return ComplexityLevel;
        }

        /// <summary>
        /// This is a private copy. CalculateComplexity rewrites its timestamps to a 10 ms grid,
        /// and GetComplexity restores them after each run.
        /// </summary>
        private readonly SignaturePacket[] _SignaturePackets;

        /// <summary>
        /// Calculates the complexity values of a signature.
        /// </summary>
        /// <returns>The calculated complexity values.</returns>
        private Complexity CalculateComplexity()
        {
            int i, j;

            // Three or fewer packets return these defaults, with MinSpeed 9999 and NumPenDown 1.
            var complexity = new Complexity(0, 0, 0, 0, 0, 0, 0, 9999, 1, 0);
            if (_SignaturePackets.Length <= 2) return complexity;

            SignaturePacket p0, p1, j0;
            var found = true;

            var firstLoop = true;
            var penUp = false;
            double speed;
            var xtime = 999.0;
            var old_angle = 0;
            var startTime = _SignaturePackets[0].Time;

            i = 2;
            p0 = _SignaturePackets[0];
            p1 = _SignaturePackets[0];
            j0 = _SignaturePackets[1];

            /// average speed
            var sampleCount = 0;
            while (true)                       // all _SignaturePackets
            {
                int new_angle;
                if (found)
                {
                    // A pen lift is counted when the stored point has zero pressure and the next
                    // one does not; every other step counts as a jump.
                    penUp = (p0.Pressure == 0 && p1.Pressure != 0);
                    p0 = p1;
                    if (penUp) complexity.NumPenDown++;
                    else complexity.Jumps++;
                    found = false;
                }
                p1 = j0; j0 = _SignaturePackets[i]; i++;
                // The loop stops before the last packet is processed as p1, so the final segment
                // is never measured.
                if (i == _SignaturePackets.Length) { break; }
                complexity.Time = p1.Time;
                sampleCount++;
                var dif = new Vector2D(p0.X, p0.Y, p1.X, p1.Y);
                var len = dif.GetLength();
                // Speed is taken only between two pressed samples with distinct times, which
                // avoids dividing by zero. The result is length per time unit times 10.
                if (p1.Time != p0.Time && p1.Pressure != 0 && p0.Pressure != 0)
                {
                    speed = ((double)len / (p1.Time - p0.Time)) * 10;

                    /// speedRange
                    if (speed > complexity.MaxSpeed) complexity.MaxSpeed = speed;
                    if (speed < complexity.MinSpeed) complexity.MinSpeed = speed;
                }

                // Steps of 15 or more units count as a move, which advances p0 and adds to the
                // angle change; shorter steps keep the old anchor.
                if (len >= 15d)
                    found = true;
                complexity.Length += len;                          /// Count Length

                if (found)
                {
                    if (penUp) complexity.Length += len;
                    /// Angle_Dif
                    new_angle = dif.GetSectorIndex(0f, 20);
                    if (!firstLoop)
                    {
                        var aDif = Math.Abs(new_angle - old_angle);
                        // The direction is one of 20 sectors. The difference is wrapped around 19
                        // so that neighbouring sectors across the wrap count as close.
                        aDif = Math.Min(aDif, Math.Abs((new_angle + 20 - 1) - old_angle));
                        aDif = Math.Min(aDif, Math.Abs(old_angle + 20 - 1 - new_angle));
                        complexity.AngleDif += aDif;
                    }
                    firstLoop = false;
                    old_angle = new_angle;
                }
            }

            complexity.SpeedDelta = complexity.MaxSpeed - complexity.MinSpeed;

            if (0 == sampleCount)
            {
                complexity.AverageSpeed = 9999;
            }
            else
            {
                // Length is averaged over the number of steps, so this value is distance per
                // sample and not per unit of time.
                complexity.AverageSpeed = complexity.Length / sampleCount;
            }

            // Time becomes the span from the first sample to the last processed one.
            complexity.Time -= startTime;
            // normalize the packet's timestamps
            {
                var newTime = 0;
                for (i = 0; i != _SignaturePackets.Length; i++)
                {
                    // The timestamps are replaced with 0, 10, 20 and so on, so one sample equals
                    // 10 ms in the sharp search below. This also ensures time differences are
                    // never zero.
                    _SignaturePackets[i].Time = newTime; newTime += 10;
                }
            }
            i--; var maxTime = _SignaturePackets[i].Time;
            i = 0;
            p1 = _SignaturePackets[i]; i++;
            // Two or three packets leave no triple to test, so the partial result is returned.
            if (i == _SignaturePackets.Length) { return complexity; }
            j0 = _SignaturePackets[i]; i++;
            if (i == _SignaturePackets.Length) { return complexity; }
            while (true)
            {
                // search for sharps inside the signature:
                // A,B,C and p0,p1,j1
                p0 = p1; p1 = j0; j0 = _SignaturePackets[i]; i++;
                if (i == _SignaturePackets.Length) { break; }
                // A sharp is only looked for among three consecutive pressed samples.
                if (p0.Pressure == 0) continue;
                if (p1.Pressure == 0) continue;
                if (j0.Pressure == 0) continue;
                var dif = new Vector2D(p0.X, p0.Y, p1.X, p1.Y);
                var len = dif.GetLength();
                dif = new Vector2D(p1.X, p1.Y, j0.X, j0.Y);
                var lenNEW = dif.GetLength();

                speed = ((double)len / (p1.Time - p0.Time)) * 10;
                var speed2 = ((double)lenNEW / (j0.Time - p1.Time)) * 10;
                // A sharp is a local speed minimum: slower than the previous step, slower than the
                // next, and slower than the average.
                if (xtime > speed)
                {
                    if (speed < speed2)
                    {
                        if (speed < complexity.AverageSpeed)
                        {
                            // sharp found
                            j = i;
                            // Enough samples must exist about 100 ms on each side, that is 10 grid
                            // steps, for the comparison speeds to be taken.
                            if (p1.Time > 100 && (p1.Time + 100) < maxTime)
                            {
                                for (var k = 0; k < 5; k++)
                                {
                                    j--; if (j == 0) { j++; j++; k = 10; }
                                    // lower: 100 msec earlier
                                }
                                var A = _SignaturePackets[j]; j++;  // A
                                var B = _SignaturePackets[j];
                                j = i;
                                dif = new Vector2D(A.X, A.Y, B.X, B.Y);
                                len = dif.GetLength();
                                var  speed3 = ((double)len / (B.Time - A.Time)) * 10;

                                // check if we have at least one signature sample 100 msec later than jab:
                                for (var k = 0; k < 6; k++)
                                {
                                    j++; if (j == _SignaturePackets.Length) { j--; j--; j--; k = 10; }
                                    // upper: 100 msec later than jab.
                                }
                                j--; var C = _SignaturePackets[j];
                                j++; var D = _SignaturePackets[j];
                                dif = new Vector2D(C.X,C.Y,D.X,D.Y );
                                len = dif.GetLength();
                                var speed4 = ((double) len / (D.Time - C.Time)) * 10;

                                /// p1 is a sharp but is it big enough; look at speed3 and speed4:
                                if (((speed3 - speed) > (complexity.SpeedDelta / (double) (10))) && ((speed4 - speed) > (complexity.SpeedDelta / (double) (10))))
                                {
                                    complexity.Sharps++;
                                    // After a counted sharp, the search skips about six samples,
                                    // so one slow spot is not counted again.
                                    for (var k = 0; k < 6; k++)
                                    {

                                        i++;
                                        if (i == _SignaturePackets.Length)
                                        {
                                            i--; 
                                            i--;
                                            i--;
                                            break;
                                        }
                                    }
                                    i--;
                                    p0 = _SignaturePackets[i];
                                    i++;
                                }
                            }
                        }
                    }
                }
                xtime = speed; // for the next round
            }
            return complexity;
        }
    }

}
