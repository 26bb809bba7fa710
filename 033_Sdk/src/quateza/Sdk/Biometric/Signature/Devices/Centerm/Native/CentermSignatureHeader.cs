/*
 * Holds the width, height and pressure limit read from a Centerm signature header. Because the
 * setters are private, values can only be set through FromSignatureString.
 */
namespace quateza.Sdk.Biometric.Signature.Devices.Centerm.Native
{
  public class CentermSignatureHeader
  {
#region Private fields

    /// <summary>
    /// These defaults stay when the header text is empty or a field fails to parse.
    /// </summary>
    private int _width = 1248;
    private int _height = 573;
    private int _pressureLimit = 1024;

#endregion

#region Constructors

    public CentermSignatureHeader()
    {
    }

#endregion

#region Properties

    public int Width
    {
      get { return _width; }
    }

    private void SetWidth(int value)
    {
      _width = value;
    }

    public int Height
    {
      get { return _height; }
    }

    private void SetHeight(int value)
    {
      _height = value;
    }

    public int PressureLimit
    {
      get { return _pressureLimit; }
    }

    private void SetPressureLimit(int value)
    {
      _pressureLimit = value;
    }

#endregion

#region Methods

    /// <summary>
    /// Splits on commas and reads parts 0, 1 and 2 as width, height and pressure limit, so at least
    /// three parts are needed. A part such as "1/2" fails int.TryParse and keeps its default, so
    /// "800,1/2,2048" gives width 800, height 573 and limit 2048.
    /// </summary>
    public static CentermSignatureHeader FromSignatureString(string centermSignatureHeaderString)
    {
      var header = new CentermSignatureHeader();

      if (!string.IsNullOrEmpty(centermSignatureHeaderString))
      {
        var centermSignatureHeaderParts = centermSignatureHeaderString.Split(',');

        int width;
        if (int.TryParse(centermSignatureHeaderParts[0], out width))
        {
          header.SetWidth(width);
        }

        int height;
        if (int.TryParse(centermSignatureHeaderParts[1], out height))
        {
          header.SetHeight(height);
        }

        int pressureLimit;
        // The third field is parsed whole, so "1024" gives 1024.
        if (int.TryParse(centermSignatureHeaderParts[2], out pressureLimit))
        {
          header.SetPressureLimit(pressureLimit);
        }
      }

      return header;
    }

#endregion
  }
}
