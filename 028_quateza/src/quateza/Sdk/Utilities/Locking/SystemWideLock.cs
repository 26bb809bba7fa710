/*
 * Provides a named lock that holds across processes by keeping a lock file open with no sharing.
 * Within one process it also holds across instances, through two static dictionaries keyed by
 * Name. Acquire creates the file and records both the open stream and the acquiring instance.
 * Release disposes the stream, which deletes the file, and clears that instance's flag. Every read
 * or write of the shared dictionaries and flags happens under a lock on lockFiles.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

#endregion

namespace quateza.Sdk.Utilities.Locking
{
    public class SystemWideLock
    {
        /// <summary>
        /// Open lock-file streams per lock name, with an entry present while this process holds
        /// that name; the dictionary also serves as the monitor object for all shared state.
        /// </summary>
        private static readonly Dictionary<string, FileStream> lockFiles = new Dictionary<string, FileStream>();

        /// <summary>
        /// The instance that acquired each held name, so Release called on any instance with the
        /// same Name can reset the acquiring instance's flag.
        /// </summary>
        private static readonly Dictionary<string, SystemWideLock> lockInstances = new Dictionary<string, SystemWideLock>();

        #region Constructors

        public SystemWideLock(DefaultLocks lockType)
            : this()
        {
            // The enum member's name becomes the lock name, and so also the lock file's name.
            Name = lockType.ToString();
        }

        public SystemWideLock()
        {
            SdkLogging.Log("Initializing SystemWideLock", null);
            // Falls back to the temp path when the local application data folder does not exist,
            // and throws DirectoryNotFoundException when neither exists.
            BasePath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            SdkLogging.Log("Base directory: " + BasePath, null);

            if (!Directory.Exists(BasePath))
            {
                BasePath = Path.GetTempPath();
                SdkLogging.Log("Base directory does not exist; trying temp-path: " + BasePath, null);
                if (!Directory.Exists(BasePath))
                {
                    throw new DirectoryNotFoundException("Not even TEMP was accessible: Application data " + Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + ", " + BasePath);
                }
            }

            Name = "DefaultLock";
            this.acquired = false;
        }

        #endregion

        #region Members

        private bool acquired;

        private string basePath;

        private string name;

        #endregion

        #region Properties

        public string BasePath
        {
            get
            {
                return this.basePath;
            }
            set
            {
                this.basePath = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public bool AcquiredFromProcess
        {
            get
            {
                lock (lockFiles)
                {
                    return lockFiles.ContainsKey(Name);
                }
            }
        }

        public bool AcquiredFromInstance
        {
            get
            {
                lock (lockFiles)
                {
                    return this.acquired;
                }
            }
        }

        #endregion

        #region functions

        /// <summary>
        /// Name must be set before this call and left unchanged until Release, because the
        /// dictionary keys and the file path both come from it. Returns false when this process
        /// already holds the name, or when opening the file throws IOException, as it does while
        /// another process keeps the same file open.
        /// </summary>
        public bool Acquire()
        {
            lock (lockFiles)
            {
                if (lockFiles.ContainsKey(Name))
                {
                    return false;
                }

                try
                {
                    var path = Path.Combine(BasePath, Name) + ".lock";
                    // FileShare.None keeps other processes from opening the file, and
                    // DeleteOnClose removes the file when the stream is disposed in Release.
                    var newLockFile = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, FileOptions.DeleteOnClose);
                    var dataToWrite = System.Text.Encoding.UTF8.GetBytes("herewearekeeping");
                    newLockFile.Write(dataToWrite, 0, dataToWrite.Length);
                    newLockFile.Flush();
                    lockFiles.Add(Name, newLockFile);
                }
                catch (IOException)
                {
                    return false;
                }

                this.acquired = true;
                lockInstances.Add(Name, this);
                return true;
            }
        }

        /// <summary>
        /// Does nothing when no stream is recorded for Name. Any instance with the same Name can
        /// release the lock. The finally block removes the dictionary entry even if disposing the
        /// stream throws, so a later Acquire is not blocked by a leftover entry.
        /// </summary>
        public void Release()
        {
            lock (lockFiles)
            {
                if (!lockFiles.ContainsKey(Name))
                {
                    return;
                }

                if (lockInstances.ContainsKey(Name))
                {
                    lockInstances[Name].acquired = false;
                    lockInstances.Remove(Name);
                }

                try
                {
                    lockFiles[Name].Dispose();
                }
                finally
                {
                    lockFiles.Remove(Name);
                }
            }
        }

        #endregion
    }
}
