/*
 * Names two locks; GenericLock is zero, so it is the default.
 */
namespace quateza.Sdk.Utilities.Locking {
    public enum DefaultLocks {
        GenericLock,
        DeviceAccessLock,
    }
}
