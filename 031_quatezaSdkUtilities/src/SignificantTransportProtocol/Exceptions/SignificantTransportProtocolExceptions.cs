namespace quateza.Sdk.Utilities.SignificantTransportProtocol.Exceptions
{
  using System;

  public class SignificantTransportProtocolException : ApplicationException
  {
    public SignificantTransportProtocolException(string message)
      : base(message)
    {
    }

    public SignificantTransportProtocolException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }

  public class SignificantTransportProtocolMessageParseException : SignificantTransportProtocolException
  {
    public SignificantTransportProtocolMessageParseException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
