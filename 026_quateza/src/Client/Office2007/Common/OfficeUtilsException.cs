/*
 * Exception carrying a single error code from OfficeUtils, with the code's enum name used as the
 * message text.
 */
using System;

namespace quateza.Client.Office2007.Common {
  public class OfficeUtilsException : Exception
  {
    public enum Error
    {
        FailedCreateDirectory
    }
    /// <summary>
    /// Lets catch blocks branch on the failure kind instead of parsing the message.
    /// </summary>
    public Error ErrorCode { get; private set; }
    public OfficeUtilsException(Error error) : base(error.ToString() ) {
      ErrorCode = error;
    }
    public OfficeUtilsException(Error error, Exception innerException) : base(error.ToString(), innerException) {
      ErrorCode = error;
    }
  }

}
