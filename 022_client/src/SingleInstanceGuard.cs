using quateza.Sdk.Utilities.Locking;

internal static class SingleInstanceGuard
{
    private static readonly object syncRoot = new object();

    /// <summary>
    /// A single lock shared by the whole system; isHeld tracks only whether this process acquired
    /// it.
    /// </summary>
    private static readonly SystemWideLock accessLock = new SystemWideLock(DefaultLocks.SandCAccessLevel);

    private static bool isHeld = false;

    // returns: true if this instance of the Offline Client has the system-wide ACCESS level lock
    public static bool IsHeld()
    {
        lock (syncRoot)
        {
            return isHeld;
        }
    }

    // returns: true if we have ACCESS level lock or managed to acquire it else false
    public static bool TryAcquire()
    {
        lock (syncRoot)
        {
            // When acquiring fails, isHeld is left unchanged.
            if (accessLock.Acquire())
            {
                isHeld = true;
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    // on release of the ACCESS level lock
    public static void Release()
    {
        lock (syncRoot)
        {
            // isHeld is cleared only if Release returns normally.
            accessLock.Release();
            isHeld = false;
        }
    }
}
