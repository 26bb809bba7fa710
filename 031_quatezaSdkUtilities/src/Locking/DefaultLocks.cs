namespace quateza.Sdk.Utilities.Locking
{
  /// <summary>
  /// default lock objects that are included in the usage of quateza.Sdk.Utilities.LockManagement.uLockManagement
  /// </summary>
  public enum DefaultLocks
  {
    /// <summary>
    /// generic lock object
    /// </summary>
    GenericLock = 0,
    /// <summary>
    /// lock object for guarding device accesses
    /// </summary>
    DeviceAccessLock = 1,
    /// <summary>
    /// lock object of the signing client's access level
    /// </summary>
    SandCAccessLevel = 2,
    /// <summary>
    /// lock object for a single running instance
    /// </summary>
    Instance = 3
  }
}
