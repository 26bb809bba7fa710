/*
 * Tracks which id holds a SystemWideLock and refuses ids recorded as recent, through a shared
 * static Instance. Every method takes lock(this), so the owner id, the recent-id list and the
 * system lock are read and changed together. Acquire sets the owner, and Release with assumeLocked
 * false first runs EnsureOwned on the given id.
 */
using System;
using System.Collections.Generic;

using quateza.Sdk.Utilities.Locking;

internal sealed class ApplicationLock
{
    #region Con-/Destructors

    /// <summary>
    /// Holds the id exactly as passed to Acquire, untrimmed and with its case kept; it is null
    /// before any Acquire and after Release.
    /// </summary>
    private string _id;
    private readonly SystemWideLock         _instance  = new SystemWideLock(DefaultLocks.Instance);
    /// <summary>
    /// Holds at most 10 trimmed, lower-case ids, oldest first.
    /// </summary>
    private readonly List<string>           _instances = new List<string>();
    public ApplicationLock() { }

    #endregion

    #region Properties

    public static readonly ApplicationLock Instance = new ApplicationLock();

    #endregion

    #region Link instances

    public void AddRecentItem(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException(StringResolver.Resolve(-135333987), StringResolver.Resolve(-135334019));
        }
        lock (this)
        {
            // Normalizing makes " Dev1 " and "dev1" one entry, matching the form Acquire checks
            // against.
            var normalizedId = id.Trim().ToLowerInvariant();
            if (_instances.Contains(normalizedId))
            {
                return;
            }
            
            // With 10 ids stored, an 11th distinct id removes the entry at index 0 and is
            // appended, so the count stays 10.
            if (_instances.Count >= 10)
            {
                _instances.RemoveAt(0);
            }
            _instances.Add(normalizedId);
        }
    }

    #endregion

    #region Aquire instance

    /// <summary>
    /// Acquires the instance of this system.
    /// </summary>
    /// <param name="id">identifying the instance to hold</param>
    /// <exception cref="ArgumentException">If an argument is not valid</exception>
    /// <exception cref="LockException">If there's a lock threat</exception>
    public void Acquire(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException(StringResolver.Resolve(-135333987), StringResolver.Resolve(-135334032));
        }
        lock (this)
        {
            // A recorded id is refused whatever its spacing or case, because it is normalized the
            // same way before the lookup.
            if (_instances.Contains(id.Trim().ToLowerInvariant()))
            {
                throw new LockException(StringResolver.Resolve(-135337146) + _id + StringResolver.Resolve(-135334073));
            }

            // The checks run in order: a lock already held through this instance gives one
            // message, and being held by the process or failing to acquire gives another.
            if (_instance.AcquiredFromInstance)
            {
                throw new LockException(StringResolver.Resolve(-135334112) + _id + StringResolver.Resolve(-135337146));
            }
            if (_instance.AcquiredFromProcess || !_instance.Acquire())
            {
                throw new LockException(StringResolver.Resolve(-135334139));
            }
            // The owner is set only after the system lock is taken, so a failed Acquire keeps the
            // previous owner.
            _id = id;
        }
    }

    #endregion

    #region Release lock

    public void Release(string id, bool assumeLocked)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException(StringResolver.Resolve(-135333987), StringResolver.Resolve(-135334664));
        }
        lock (this)
        {
            if (!assumeLocked)
            {
                // With assumeLocked true the owner check is skipped, so the lock is released for
                // any non-empty id.
                EnsureOwned(id);
            }
            _instance.Release();
            _id = null;
        }
    }

    #endregion

    #region Dead lock detection

    public string GetOwner()
    {
        lock (this)
        {
            return _id;
        }
    }

    public bool IsLockedByInstance()
    {
        lock (this)
        {
            return _instance.AcquiredFromInstance;
        }
    }

    public bool IsLockedByInstance(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException(StringResolver.Resolve(-135333987), StringResolver.Resolve(-135334705));
        }
        lock (this)
        {
            // Compares exactly and case-sensitively with the id given to Acquire, unlike the
            // normalized recent list.
            return _instance.AcquiredFromInstance && _id.Equals(id);
        }
    }

    public void EnsureOwned(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            throw new ArgumentException(StringResolver.Resolve(-135333987), StringResolver.Resolve(-135334718));
        }
        // C# lock is reentrant, so the nested lock(this) inside IsLockedByInstance on the same
        // thread does not block.
        lock (this)
        {
            if (!IsLockedByInstance(id))
            {
                throw new LockException(StringResolver.Resolve(-135334695) + id + StringResolver.Resolve(-135337146));
            }
        }
    }

    /// <summary>
    /// Used for ownership and acquisition conflicts; empty ids raise ArgumentException instead.
    /// </summary>
    public sealed class LockException : ApplicationException
    {
        public LockException(string message) : base(message) { }
    }

    #endregion
}
