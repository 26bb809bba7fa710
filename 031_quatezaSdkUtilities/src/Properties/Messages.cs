namespace evrodex.sigplus.handwritten.utils
{
  /// <summary>
  /// Texts of the SDK log hook (the resource file they were read from is not part of the sources).
  /// </summary>
  internal static class Messages
  {
    /// <summary>
    /// {0} is the message, {1} the exception (may be empty).
    /// </summary>
    internal static string SDKLogging_Log
    {
      get { return "{0} {1}"; }
    }
  }
}
