/*
 * Handles hub requests about a client's lifecycle: it reports server and client details, and it
 * takes or gives up the application-wide lock for one connection. Each public method runs its body
 * through the inherited Run wrapper under the caller's method name. Every lock method enters a
 * monitor on ApplicationLock.Instance before touching it, so work on that shared singleton does
 * not interleave with other code locking the same object. Any ApplicationLock.LockException
 * becomes a CodedException that keeps the original as its inner exception.
 */
using System;
using System.Linq;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;

namespace quateza.DeviceService.HubLogic
{
    /// <summary>
    /// Bound to one connection, whose ConnectionId identifies the lock owner in every lock call.
    /// </summary>
    public class LifecycleLogic : BaseLogic<BaseEventParameter_v1>
    {
        public LifecycleLogic(string connectionId) : base(SignatureLog.LifecycleLogicName, connectionId) {}

        /// <summary>
        /// The Run overload used here takes no parameter object, unlike the lock methods, and the
        /// client description is only logged.
        /// </summary>
        public ClientInformationResult_v1 GetInformation_v1(string methodName, GetInformationParameter_v1 parameter)
        {
            return Run(methodName, () =>
            {
                LogInfo("Client: " + parameter.InformationAboutClient);

                if (ProcessLauncher.GetRemoteChannel() != null)
                {
                    // With a remote channel, the protocol level is the channel's level capped at
                    // 22: a channel reporting 25 yields 22, one reporting 18 yields 18. Machine
                    // name and client OS also come from the channel.
                    return new ClientInformationResult_v1()
                    {
                        ConnectionId = ConnectionId,
                        ProtocolLevel = Math.Min(22, ProcessLauncher.GetRemoteChannel().GetProtocolLevel()),
                        MachineNameForLicensing = ProcessLauncher.GetRemoteChannel().GetMachineName(),
                        RemoteChannelInUse = true,
                        ServerOperatingSystem = AppSettings.OsDescription,
                        ClientOperatingSystem = ProcessLauncher.GetRemoteChannel().GetClientOperatingSystem(),
                        Version = AppSettings.AssemblyVersion
                    };
                }
                // Without a remote channel, the fixed level 22 and the local machine name are
                // reported, and the client OS is the server's own OS description.
                return new ClientInformationResult_v1()
                {
                    ConnectionId = ConnectionId,
                    ProtocolLevel = 22,
                    MachineNameForLicensing = AppSettings.MachineName,
                    RemoteChannelInUse = false,
                    ServerOperatingSystem = AppSettings.OsDescription,
                    ClientOperatingSystem = AppSettings.OsDescription,
                    Version = AppSettings.AssemblyVersion
                };
            });
        }

        /// <summary>
        /// Calls Acquire with no ownership check first, so what happens on a repeated call depends
        /// entirely on ApplicationLock.
        /// </summary>
        public BaseResult_v1 AcquireLock_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                try
                {
                    lock (ApplicationLock.Instance)
                    {
                        ApplicationLock.Instance.Acquire(ConnectionId);
                    }
                }
                catch (ApplicationLock.LockException ex)
                {
                    // The message is a resolved prefix followed by the lock exception's text, and
                    // the inner exception is kept for diagnosis.
                    throw new CodedException(StringResolver.Resolve(-135340068), StringResolver.Resolve(-135340114) + ex.Message, ex);
                }

                return Success();
            });
        }

        public BaseResult_v1 ReleaseLock_v1(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                try
                {
                    lock (ApplicationLock.Instance)
                    {
                        ReleaseLock(methodName);
                    }
                }
                catch (ApplicationLock.LockException ex)
                {
                    throw new CodedException(StringResolver.Resolve(-135346264), StringResolver.Resolve(-135340539) + ex.Message, ex);
                }

                return Success();
            });
        }

        /// <summary>
        /// Idempotent variant: a connection that already holds the lock gets a log entry and
        /// Success instead of a second Acquire.
        /// </summary>
        public BaseResult_v1 AcquireLock_v2(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                try
                {
                    lock (ApplicationLock.Instance)
                    {
                        // The ownership check and the Acquire sit inside the same monitor, so no
                        // other thread locking this instance can act between them.
                        if (ApplicationLock.Instance.IsLockedByInstance(ConnectionId))
                        {
                            LogInfo(methodName + StringResolver.Resolve(-135340060) + ConnectionId);
                        }
                        else
                        {
                            ApplicationLock.Instance.Acquire(ConnectionId);
                        }
                    }
                }
                catch (ApplicationLock.LockException ex)
                {
                    throw new CodedException(StringResolver.Resolve(-135340068), StringResolver.Resolve(-135340114) + ex.Message, ex);
                }

                return Success();
            });
        }

        /// <summary>
        /// Variant that skips the release, and with it the device cancellation, when the
        /// parameterless IsLockedByInstance check returns false, logging instead.
        /// </summary>
        public BaseResult_v1 ReleaseLock_v2(string methodName, AccessTokenParameter_v1 parameter)
        {
            return Run(methodName, parameter, () =>
            {
                try
                {
                    lock (ApplicationLock.Instance)
                    {
                        if (!ApplicationLock.Instance.IsLockedByInstance())
                        {
                            LogInfo(methodName + " LIFECYCLE MANAGER NOT LOCKED");
                        }
                        else
                        {
                            ReleaseLock(methodName);
                        }
                    }
                }
                catch (ApplicationLock.LockException ex)
                {
                    throw new CodedException(StringResolver.Resolve(-135346264), StringResolver.Resolve(-135340539) + ex.Message, ex);
                }

                return Success();
            });
        }

        /// <summary>
        /// Shared by both release variants, and always called while the monitor on
        /// ApplicationLock.Instance is held.
        /// </summary>
        private void ReleaseLock(string methodName)
        {
            // Release runs first; if it throws a LockException, the cancellation below never runs
            // and the caller wraps the exception.
            ApplicationLock.Instance.Release(ConnectionId, false);
            LogInfo(methodName + " LifecycleManager.ReleaseLock(ConnectionId): ");
            // Cancels every device through ExecuteCodeInvoked, flagged as Automatic, after the
            // lock is already given up.
            ExecuteCodeInvoked(() => SignatureDeviceManager.CancelAllDevices(), StringResolver.Resolve(-135346507), InvocationFlags.Automatic);
            LogInfo(methodName + " CheckForTimeouts");
        }
    }
}
