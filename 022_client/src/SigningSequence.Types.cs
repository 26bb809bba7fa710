internal sealed partial class SigningSequence
{
  /// <summary>
  /// Which fields the sequence steps through, and in which order.
  /// </summary>
  public enum FieldScope
  {
      All,
      Mandatory,
      Optional,
      Local,
      GlobalRowFirst,
      GlobalColumnFirst
  }

  internal sealed partial class StateEventArgs
  {
    /// <summary>
    /// Where the sequence stands.
    /// </summary>
    public enum StateKind
    {
        Progress,
        Finished,
        Aborted
    }
  }
}
