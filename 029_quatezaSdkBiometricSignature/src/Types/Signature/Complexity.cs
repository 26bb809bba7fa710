using System.Text;

namespace quateza.Sdk.Biometric.Signature.Types.Signature
{
    public class Complexity
    {
        public long AngleDif;
        public double AverageSpeed;
        public long Jumps;
        public double Length;
        public double MaxSpeed;
        public double MinSpeed;
        public int NumPenDown;
        public long Sharps;
        public double SpeedDelta;
        public long Time;

        /// <summary>
        /// fLen is taken as a long and stored in the double Length, so any fractional part is
        /// already gone.
        /// </summary>
        public Complexity(
            long ntime,
            long nAngleDif,
            long nSharps,
            long fLen,
            long nJumps,
            double averageSpeed,
            double maxSpeed,
            double minSpeed,
            double speedDelta,
            int numPenDown)
        {
            Time = ntime;
            AngleDif = nAngleDif;
            Sharps = nSharps;
            Length = fLen;
            Jumps = nJumps;
            AverageSpeed = averageSpeed;
            MinSpeed = minSpeed;
            MaxSpeed = maxSpeed;
            SpeedDelta = speedDelta;
            NumPenDown = numPenDown;
        }

        public override string ToString()
        {
            var output = new StringBuilder();
            output.AppendFormat("AngleDif   : {0,6}\r\n", AngleDif);
            output.AppendFormat("Jumps      : {0,6}\r\n", Jumps);
            output.AppendFormat("Length     : {0,6}\r\n", Length);
            output.AppendFormat("MaxSpeed   : {0,6}\r\n", MaxSpeed);
            output.AppendFormat("MinSpeed   : {0,6}\r\n", MinSpeed);
            output.AppendFormat("AverageSpd : {0,6}\r\n", AverageSpeed);

            output.AppendFormat("NumPenDown : {0,6}\r\n", NumPenDown);
            output.AppendFormat("Sharps     : {0,6}\r\n", Sharps);
            output.AppendFormat("SpeedDelta : {0,6}\r\n", SpeedDelta);
            output.AppendFormat("Time       : {0,6}\r\n", Time);

            return output.ToString();
        }
    }
}
