using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Timers;
using quatevio.Sdk.Log4Net;
using Quatevio.Ssp.Common.Log;

namespace Quatevio.Ssp.Common
{
    /// <summary>
    /// Watches a specified directory <see cref="BaseDirectoryPathToWatch"/>
    /// Executes callback code when sub directories of the specified directory are added or removed
    /// </summary>
    public class CachedDirectory
    {
        private static readonly IQuatevioLog log = QuatevioLogCollector.Create(nameof(CachedDirectory));

        /// <summary>
        /// Timer fires once per second; AutoReset is turned off below so a slow scan cannot overlap
        /// the next tick.
        /// </summary>
        private readonly Timer timer = new Timer(1000);

        private readonly object timerLocker = new object();
        private readonly string _baseDirectoryPathToWatch;

        private readonly DirectoryModifiedDelegate _directoryModifiedDelegate;
        private readonly DirectoryDeletedDelegate _directoryDeletedDelegate;
        private readonly List<String> _subDirectories = new List<String>();

        /// <summary>
        /// Callback method
        /// </summary>
        /// <param name="cachedDirectory">The sender</param>
        /// <param name="modifiedDirectoryBase">The directory that was modified, also returned as absolute path</param>
        public delegate void DirectoryModifiedDelegate(CachedDirectory cachedDirectory, String modifiedDirectoryBase);

        /// <summary>
        /// Callback method
        /// </summary>
        /// <param name="cachedDirectory">The sender</param>
        /// <param name="deletedDirectory">The deleted directory, returned as absolute path</param>
        public delegate void DirectoryDeletedDelegate(CachedDirectory cachedDirectory, String deletedDirectory);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="directoryModifiedDelegate">Callback method called when new sub directories are detected</param>
        /// <param name="directoryDeletedDelegate">Callback method called when sub directories are deleted</param>
        /// <param name="baseDirectoryPathToWatch">The entire directory is monitored for changes, relative paths are allowed</param>
        public CachedDirectory(DirectoryModifiedDelegate directoryModifiedDelegate, DirectoryDeletedDelegate directoryDeletedDelegate,
            string baseDirectoryPathToWatch)
        {
            this._directoryModifiedDelegate = directoryModifiedDelegate;
            this._directoryDeletedDelegate = directoryDeletedDelegate;

            log.DebugDelayed(QuatevioSspCommonLogMessage.WatchingDirectory(baseDirectoryPathToWatch));

            // The path is made absolute once here, so callbacks and SubDirectories always carry
            // absolute paths even when a relative path was passed in.
            this._baseDirectoryPathToWatch = Path.GetFullPath(baseDirectoryPathToWatch);

            // This checks the path as given, not the absolute form; both resolve to the same
            // folder while the working directory stays unchanged.
            if (Directory.Exists(baseDirectoryPathToWatch))
            {
                // The first scan runs synchronously, so every subdirectory that already exists
                // raises the modified callback before the constructor returns.
                this.CheckSubDirectories();
            }

            this.timer.AutoReset = false ;

            // Stop, scan, then Start in finally: the timer is restarted even when the scan throws,
            // so one failure never ends the watching.
            this.timer.Elapsed += (sender, args) =>
            {
                try
                {
                    this.timer.Stop();
                    this.CheckSubDirectories();
                }
                catch (Exception ex)
                {
                    log.Warn(QuatevioSspCommonLogMessage.ErrorWhileCheckingSubdirectories, ex);
                }
                finally
                {
                    this.timer.Start();
                }
            };

            this.timer.Start();
        }

        /// <summary>
        /// Returns the given directory as absolute path
        /// </summary>
        public string BaseDirectoryPathToWatch => this._baseDirectoryPathToWatch;

        /// <summary>
        /// Returns the cached list of sub directories
        /// Access is synchronized
        /// </summary>
        public List<String> SubDirectories
        {
            get
            {
                lock (this.timerLocker)
                {
                    // Returns a copy made under the lock, so callers can enumerate it while the
                    // timer rewrites the cached list.
                    return new List<string>(this._subDirectories);
                }
            }
        }

        /// <summary>
        /// Compares the folder listing with the cache case-insensitively. New entries raise the
        /// modified callback and missing ones raise the deleted callback, both while the lock is
        /// held, so a callback that blocks also blocks SubDirectories.
        /// </summary>
        private void CheckSubDirectories()
        {
            lock (this.timerLocker)
            {
                if (Directory.Exists(this.BaseDirectoryPathToWatch))
                {
                    // Snapshot of the cache before this scan; entries added in the loop below must
                    // not be tested for deletion.
                    List<string> existing = this._subDirectories.ToList();
                    List<String> foundDirs = Directory.EnumerateDirectories(this.BaseDirectoryPathToWatch).ToList();
                    foreach (string foundDir in foundDirs)
                    {
                        if (this._subDirectories.Any(s =>
                            s.Equals(foundDir, StringComparison.InvariantCultureIgnoreCase)) == false)
                        {
                            this._directoryModifiedDelegate?.Invoke(this, foundDir);

                            // The lowercase entry is short-lived, because the cache is replaced
                            // with foundDirs in their original casing at the end of the scan.
                            this._subDirectories.Add(foundDir.ToLowerInvariant());
                        }
                    }

                    foreach (string dir in existing)
                    {
                        if (foundDirs.Any(s => s.Equals(dir, StringComparison.InvariantCultureIgnoreCase)) == false)
                        {
                            this._directoryDeletedDelegate?.Invoke(this, dir);
                        }
                    }

                    this._subDirectories.Clear();
                    // After the rebuild the cache matches disk exactly, so each directory raises
                    // each event once per appearance or disappearance.
                    this._subDirectories.AddRange(foundDirs);
                }
                else
                {
                    // if there are some still saved directories, crete the delete event for each of them
                    foreach (var dir in this._subDirectories.ToList())
                    {
                        this._directoryDeletedDelegate?.Invoke(this, dir);
                    }

                    this._subDirectories.Clear();
                }
            }
        }
    }
}
