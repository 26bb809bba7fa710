/*
 * In-memory key/value cache with sliding expiration. Add, Update, AddOrGet and Get reset an
 * entry's expiration to now plus CacheDurationInSeconds. A one-shot System.Timers.Timer sweeps out
 * expired entries and re-arms itself afterwards. One lock guards the dictionary, the timer
 * interval changes and each sweep, so all public operations are serialised. Expired entries stay
 * visible until the next sweep removes them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quatevio.Ssp.Common.Log;
using quatevio.Sdk.Log4Net;

namespace Quatevio.Ssp.Common
{
    public class ObjectCache<T, TV>
    {
        /// <summary>
        /// Guards _cache and timer reconfiguration. Callbacks such as AddOrGet's addMethod run
        /// while it is held.
        /// </summary>
        private readonly object _padLock = new object();

        private readonly IQuatevioLog _log;

        private int _cacheDurationInSeconds;
        /// <summary>
        /// Not locked. A new duration affects only entries added or touched after the change.
        /// </summary>
        public int CacheDurationInSeconds
        {
            get => _cacheDurationInSeconds;
            set => _cacheDurationInSeconds = value;
        }

        private int _pollingIntervall;
        /// <summary>
        /// Setting the interval restarts the timer, so the next sweep comes a full new interval
        /// from now, not from the last sweep.
        /// </summary>
        public int PollingIntervallInMs
        {
            get => _pollingIntervall;
            set
            {
                lock (_padLock)
                {
                    _pollingIntervall = value;
                    if (_cacheCleanUpTimer != null)
                    {
                        _cacheCleanUpTimer.Stop();
                        _cacheCleanUpTimer.Interval = _pollingIntervall;
                        _cacheCleanUpTimer.Start();
                    }
                }
            }
        }

        private readonly Dictionary<T, CacheEntry<T, TV>> _cache = new Dictionary<T, CacheEntry<T, TV>>();
        private readonly System.Timers.Timer _cacheCleanUpTimer;
        /// <summary>
        /// AutoReset is false, so the timer is stopped while a sweep runs and is re-armed in
        /// finally. Sweeps never overlap, and an exception still leads to the next sweep.
        /// </summary>
        private void CleanUpCache(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                _cacheCleanUpTimer.Stop();
                lock (_padLock)
                {
                    var now = DateTimeOffset.UtcNow;

                    // The matches are copied with ToList because removing from a Dictionary while
                    // it is being enumerated would throw.
                    var entriesToRemove = _cache.Where(kvp => kvp.Value.Expiration < now).ToList();
                    if (entriesToRemove.Any())
                    {
                        _log.DebugDelayed(QuatevioSspCommonLogMessage.CleaningUpCache);
                        foreach (var entry in entriesToRemove)
                        {
                            _log.DebugDelayed(QuatevioSspCommonLogMessage.RemovingEntry(entry.Key.ToString()));
                            _cache.Remove(entry.Key);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                _log.Error(QuatevioSspCommonLogMessage.ErrorWhileCleaningUpCache, ex);
            }
            finally
            {
                // The interval is re-read on each sweep, so a value set during the sweep applies
                // to the next one.
                _cacheCleanUpTimer.Interval = PollingIntervallInMs;
                _cacheCleanUpTimer.Start();
            }
        }

        public ObjectCache()
        {
            try
            {
                _log = QuatevioLogCollector.Create($"ObjectCache<{typeof(T).Name}, {typeof(TV).Name}>");
            }
            catch(Exception ex)
            {
                // This is the fallback if building the generic name fails. The second logger then
                // records the first failure.
                _log = QuatevioLogCollector.Create(nameof(ObjectCache<T,TV>));
                _log.Warn(QuatevioSspCommonLogMessage.ErrorWhileInstanciatingLogger, ex);
            }

            // Defaults: a sweep every 30000 ms, and entries live 300 s after their last touch.
            _pollingIntervall = 30 * 1000;
            CacheDurationInSeconds = 5 * 60;

            _cacheCleanUpTimer = new System.Timers.Timer();
            _cacheCleanUpTimer.Elapsed += CleanUpCache;

            _cacheCleanUpTimer.AutoReset = false;
            _cacheCleanUpTimer.Interval = PollingIntervallInMs;
            _cacheCleanUpTimer.Start();
        }

        /// <summary>
        /// An existing entry with the same key is replaced, including its creation time.
        /// </summary>
        public CacheEntry<T, TV> Add(T key, TV value)
        {
            var entry = new CacheEntry<T, TV>()
            {
                Key = key,
                Value = value,
            };
            return AddToCache(entry);
        }

        private CacheEntry<T, TV> AddToCache(CacheEntry<T, TV> entry)
        {
            var key = entry.Key;

            lock (_padLock)
            {
                var now = DateTimeOffset.UtcNow;

                entry.SetCreationDateTime(now);
                entry.SetModificationDateTime(now);
                // Example: added at 12:00:00 UTC with the default 300 s, the entry expires at
                // 12:05:00, unless a later Get, Update or AddOrGet pushes that time back.
                entry.SetExpiration(now.AddSeconds(CacheDurationInSeconds));

                _log.DebugDelayed(QuatevioSspCommonLogMessage.AddingEntry(entry.Key.ToString(), entry.Expiration));

                if (_cache.ContainsKey(key))
                {
                    _cache[key] = entry;
                }
                else
                {
                    _cache.Add(key, entry);
                }
            }

            return entry;
        }

        /// <summary>
        /// This throws QuatevioKeyNotFoundException for an absent key instead of adding it. The
        /// creation time is left unchanged.
        /// </summary>
        public CacheEntry<T, TV> Update(T key, TV value)
        {
            lock (_padLock)
            {
                if (_cache.TryGetValue(key, out var entry))
                {
                    var now = DateTimeOffset.UtcNow;
                    entry.Value = value;
                    entry.SetExpiration(now.AddSeconds(CacheDurationInSeconds));
                    entry.SetModificationDateTime(now);
                    return entry;
                }
                else
                {
                    throw new QuatevioException.QuatevioKeyNotFoundException(CommonExceptionLogMessage.KeyNotFound(key.ToString()));
                }
            }
        }

        /// <summary>
        /// addMethod runs while the lock is held, so a slow factory blocks every other cache call.
        /// A null addMethod stores default(TV). AddToCache takes the same lock again, which works
        /// because Monitor locks are re-entrant.
        /// </summary>
        public CacheEntry<T, TV> AddOrGet(T key, Func<T, TV> addMethod)
        {
            lock (_padLock)
            {
                if (_cache.TryGetValue(key, out var entry))
                {
                    var now = DateTimeOffset.UtcNow;
                    entry.SetExpiration(now.AddSeconds(CacheDurationInSeconds));
                    entry.SetModificationDateTime(now);
                    return entry;
                }
                else
                {
                    entry = new CacheEntry<T, TV>()
                    {
                        Key = key,
                        Value = addMethod == null ? default(TV) : addMethod(key)
                    };

                    AddToCache(entry);
                    return entry;
                }
            }
        }

        /// <summary>
        /// The finally block removes the key in both cases. A missing key returns default(TV), the
        /// same as a stored default value.
        /// </summary>
        public TV Remove(T key)
        {
            lock (_padLock)
            {
                try
                {
                    if (_cache.TryGetValue(key, out var entry))
                    {
                        return entry.Value;
                    }

                    return default(TV);
                }
                finally
                {
                    _cache.Remove(key);
                }
            }
        }

        /// <summary>
        /// Expiration is not checked here. An entry past its expiration that has not yet been swept
        /// is still returned, and its life is extended.
        /// </summary>
        public TV Get(T key)
        {
            lock (_padLock)
            {
                if (_cache.TryGetValue(key, out var entry))
                {
                    var now = DateTimeOffset.UtcNow;
                    entry.SetExpiration(now.AddSeconds(CacheDurationInSeconds));
                    entry.SetModificationDateTime(now);
                    return entry.Value;
                }

                return default(TV);
            }
        }

        public long Count
        {
            get
            {
                lock (_padLock)
                {
                    return _cache.Count;
                }
            }
        }
    }
}
