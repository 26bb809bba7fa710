/*
 * Holds one pen sample (x, y, time offset and pressure) parsed from the four comma-separated
 * fields of a Centerm packet match.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
  public struct CentermSignaturePacket
  {
    private int _x;
    private int _y;
    private int _timeOffset;
    private short _pressure;

    public int X
    {
      get { return _x; }
      set { _x = value; }
    }

    public int Y
    {
      get { return _y; }
      set { _y = value; }
    }

    public int TimeOffset
    {
      get { return _timeOffset; }
      set { _timeOffset = value; }
    }

    public short Pressure
    {
      get { return _pressure; }
      set { _pressure = value; }
    }

    /// <summary>
    /// An unparsed x, y or pressure stays 0, while an unparsed time offset becomes 1. The all-zero
    /// default packet is what CentermSignatureStroke filters out.
    /// </summary>
    public static CentermSignaturePacket FromSignatureString(string centermSignaturePacketString)
    {
      var packet = new CentermSignaturePacket();
      
      if (!string.IsNullOrEmpty(centermSignaturePacketString))
      {
        var signaturePacketParts = centermSignaturePacketString.Split(',');

        int x;
        if (int.TryParse(signaturePacketParts[0], out x))
        {
          packet.X = x;
        }

        int y;
        if (int.TryParse(signaturePacketParts[1], out y))
        {
          packet.Y = y;
        }

        int deltaTime;
        packet.TimeOffset = int.TryParse(signaturePacketParts[2], out deltaTime) ? deltaTime : 1;

        short pressure;
        // The fourth part loses its last character before it is parsed as a short, so "5121" is
        // read as 512.
        if (short.TryParse(signaturePacketParts[3].Substring(0, signaturePacketParts[3].Length-1), out pressure))
        {
          packet.Pressure = pressure;
        }
      }
      
      return packet;
    }
  }
}
