namespace quateza.Sdk.Utilities.Properties
{
  /// <summary>
  /// Texts of this assembly's resource file, which is not part of the sources: each text is its
  /// resource name.
  /// </summary>
  internal static class Resources
  {
    internal static string SR_Exception_CheckIfWorking
    {
      get { return "SR_Exception_CheckIfWorking"; }
    }

    internal static string SR_Exception_AlreadyWorking
    {
      get { return "SR_Exception_AlreadyWorking"; }
    }

    internal static string SR_Exception_StartBeforeThread
    {
      get { return "SR_Exception_StartBeforeThread"; }
    }

    internal static string SR_Exception_AbortNotPossible
    {
      get { return "SR_Exception_AbortNotPossible"; }
    }
  }
}
