/*
 * Holds a set of numeric measures supplied by the caller and formats them into one text through
 * ToString; it computes nothing itself.
 */
using System.Text;
using System.Web.Services;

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
    /// Arguments are taken in this order, with average, max and min speed in that sequence. fLen
    /// comes in as a whole number and is stored in the double Length.
    /// </summary>
    public Complexity(long ntime, long nAngleDif, long nSharps, long fLen, long nJumps, double averageSpeed, double maxSpeed, double minSpeed, double speedDelta, int numPenDown)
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
      var sb = new StringBuilder();
      // Each field is appended with its own cached format string, in this fixed order. The
      // separators are only what those format strings contain.
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394179), AngleDif);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394233), Jumps);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394220), Length);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394120), MaxSpeed);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394174), MinSpeed);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440394156), AverageSpeed);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440393806), NumPenDown);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440393830), Sharps);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440393746), SpeedDelta);
      sb.AppendFormat(StringResourceCache.GetCachedString(-1440393738), Time);
      

      return sb.ToString();
    }
  }
}
