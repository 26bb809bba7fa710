/*
 * Shared base for hub logic classes, keyed by an event-parameter type. Each public operation goes
 * through Run, which logs begin and end, optionally validates an access token, runs the work
 * either directly or marshalled onto the main form's UI thread, and turns any exception into a
 * failed result carrying an error code. Cache and image operations also require the connection to
 * own the application lock, and CleanupSession releases that lock and cancels devices. Events are
 * raised through a static event, so every instance with the same T shares one subscriber list.
 */
using System;
using System.Diagnostics;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using log4net;
using Newtonsoft.Json;
using quateza.DeviceService.DataTypes.EventParameters;
using quateza.DeviceService.DataTypes.Parameters;
using quateza.DeviceService.DataTypes.Results;
using quateza.DeviceService.DataTypes.Types;
using quateza.DeviceService.Helpers;
using quateza.Sdk;
using quateza.Sdk.Common;
using quateza.Sdk.Licensing;
using quateza.Sdk.Licensing.Components;

namespace quateza.DeviceService.HubLogic
{
    public abstract class BaseLogic<T> where T : BaseEventParameter_v1
    {
        public delegate void ParameterEventHandler( T p0 );

        /// <summary>
        /// Because the event is static inside a generic class, there is one event per closed type
        /// T, shared by all instances that use that T.
        /// </summary>
        public static event ParameterEventHandler Event;

        protected static readonly ILog Log = LogManager.GetLogger( typeof( BaseLogic<T> ) );

        private readonly string _name;

        protected BaseLogic( string name, string connectionId )
        {
            _name = name;
            ConnectionId = connectionId;
        }

        protected void FireEventInternal( T eventParameter )
        {
            FireEventInternal( eventParameter, true );
        }

        /// <summary>
        /// With setConnectionId true, the parameter's ReceiverConnectionId is overwritten with the
        /// current lock owner. A null parameter skips that step but is still raised, and with no
        /// subscribers nothing happens.
        /// </summary>
        protected void FireEventInternal( T eventParameter, bool setConnectionId )
        {
            if ( setConnectionId && eventParameter != null )
                eventParameter.ReceiverConnectionId = ApplicationLock.Instance.GetOwner();

            Event?.Invoke( eventParameter );
        }

        public BaseResult_v1 FireEvent_v1( string methodName, T eventParameter )
        {
            return Run( methodName, () =>
            {
                // Passes false so the receiver id supplied by the caller is kept rather than
                // replaced by the lock owner.
                FireEventInternal( eventParameter, false );

                return Success();
            } );
        }

        protected string ConnectionId { get; }

        protected void LogDebug( string message )
        {
            LogDebug( message, ConnectionId );
        }

        protected void LogDebug( string message, string connectionId )
        {
            Log.DebugFormat( LogHelper.MessageFormat, _name, connectionId, message );
        }

        protected void LogInfo( string message )
        {
            LogInfo( message, ConnectionId );
        }

        protected void LogInfo( string message, string connectionId )
        {
            Log.InfoFormat( LogHelper.MessageFormat, _name, connectionId, message );
        }

        protected void LogWarn( string message )
        {
            LogWarn( message, ConnectionId );
        }

        protected void LogWarn( string message, string connectionId )
        {
            Log.WarnFormat( LogHelper.MessageFormat, _name, connectionId, message );
        }

        protected void LogWarn( string message, Exception innerException )
        {
            LogWarn( message, ConnectionId, innerException );
        }

        protected void LogWarn( string message, string connectionId, Exception innerException )
        {
            Log.Warn( LogHelper.MessagePrefix + _name + LogHelper.ClientIdInfix + connectionId + LogHelper.MessageInfix + message, innerException );
        }

        protected void LogError( string message, Exception innerException )
        {
            LogError( message, ConnectionId, innerException );
        }

        protected void LogError( string message, string connectionId, Exception innerException )
        {
            Log.Error( LogHelper.MessagePrefix + _name + LogHelper.ClientIdInfix + connectionId + LogHelper.MessageInfix + message, innerException );
        }

        public static T0 Success<T0>( T0 result ) where T0 : BaseResult_v1
        {
            result.Success = true;

            return result;
        }

        public static BaseResult_v1 Success()
        {
            return new BaseResult_v1 { Success = true };
        }

        /// <summary>
        /// Replaces any earlier error on the result; additionalInformation defaults to an empty
        /// string.
        /// </summary>
        public static T0 Fail<T0>( T0 result, string errorCode, string additionalInformation = "" ) where T0 : BaseResult_v1
        {
            result.Success = false;
            result.Error = new ErrorDescriptor_v1
            {
                Code = errorCode,
                AdditionalInformation = additionalInformation
            };

            return result;
        }

        protected T0 RunInvoked<T0>( string logName, Func<T0> performer ) where T0 : BaseResult_v1, new()
        {
            return Run( logName, null, false, true, performer );
        }

        protected T0 RunInvoked<T0>( string logName, AccessTokenParameter_v1 token, Func<T0> performer ) where T0 : BaseResult_v1, new()
        {
            return Run( logName, token, true, true, performer );
        }

        protected T0 Run<T0>( string logName, Func<T0> performer ) where T0 : BaseResult_v1, new()
        {
            return Run( logName, null, false, false, performer );
        }

        protected T0 Run<T0>( string logName, AccessTokenParameter_v1 token, Func<T0> performer ) where T0 : BaseResult_v1, new()
        {
            return Run( logName, token, true, false, performer );
        }

        /// <summary>
        /// Every Run and RunInvoked overload ends here. checkToken decides whether the token is
        /// validated, and invoke chooses Automatic rather than NeverInvoke marshalling.
        /// </summary>
        private T0 Run<T0>( string logName, AccessTokenParameter_v1 token, bool checkToken, bool invoke, Func<T0> performer ) where T0 : BaseResult_v1, new()
        {
            try
            {
                LogDebug( logName + ".begin" );

                // The token check runs on the calling thread before any marshalling, and a failure
                // skips the performer entirely.
                if ( checkToken )
                    DecodeAccessToken( token );

                // The performer's result passes through Success, so the returned object has
                // Success set to true. The log identifier becomes logName plus .end, which gives
                // debug lines such as Save.end.begin or Save.end.invoke.
                var result = ExecuteCodeInvoked( () => Success( performer() ), logName + ".end", invoke ? InvocationFlags.Automatic : InvocationFlags.NeverInvoke );

                LogDebug( logName + ".ok" );

                return result;
            }
            catch ( Exception e )
            {
                // Exceptions raised on the UI thread arrive wrapped in MarshalledException.
                // Unwrapping them lets a CodedException thrown there still supply its own code and
                // message.
                if ( e is MarshalledException )
                    e = ( e as MarshalledException ).GetInnerException();

                var errorCode = ErrorCodes.E001UnknownError;

                if ( e is CodedException )
                    errorCode = ( e as CodedException ).GetCode();

                LogError( logName + ".error: " + errorCode, e );

                // A fresh T0 is created, so anything the performer built before failing is
                // discarded, and the exception message becomes AdditionalInformation. For example,
                // a bad Base64 string in CacheData_v1 throws a non-coded exception and yields
                // E001UnknownError.
                return Fail( Activator.CreateInstance<T0>(), errorCode, e.Message );
            }
        }

        protected void ExecuteCodeInvoked( Action performer, string logIdentifier, InvocationFlags mode )
        {
            ExecuteCodeInvoked( () => { performer(); return (object) null; }, logIdentifier, mode );
        }

        /// <summary>
        /// Runs performer either on the calling thread or synchronously on the main form's thread,
        /// depending on mode, and returns its result; the Action overload gets null back and
        /// ignores it.
        /// </summary>
        protected T0 ExecuteCodeInvoked<T0>( Func<T0> performer, string logIdentifier, InvocationFlags mode )
        {
            var result = default( T0 );

            switch ( mode )
            {
                case InvocationFlags.ByArgument:
                // ByArgument always marshals. Automatic marshals only while the main form is
                // visible and is being called from another thread; otherwise it drops to default.
                // NeverInvoke always runs directly. A nested Automatic call that is already on the
                // UI thread therefore runs directly, because InvokeRequired is false.
                case InvocationFlags.Automatic when Program.GetMainForm().Visible && Program.GetMainForm().InvokeRequired:

                    Log.Debug( logIdentifier + ".invoke" );

                    Exception exception = null;

                    // Invoke blocks until the delegate has run on the UI thread. Exceptions are
                    // caught there and kept so they can be rethrown on this thread after Invoke
                    // returns.
                    Program.GetMainForm().Invoke( (MethodInvoker) ( () =>
                    {
                        try
                        {
                            result = performer();
                        }
                        catch ( Exception e )
                        {
                            exception = e;
                        }
                    } ) );

                    // Wrapping marks the exception as coming from the UI thread; Run unwraps it
                    // before choosing the error code.
                    if ( exception != null )
                        throw new MarshalledException( exception );

                    break;

                default:
                    Log.Debug( logIdentifier + ".begin" );

                    result = performer();
                    break;
            }

            return result;
        }

        /// <summary>
        /// Converts the lock's own failure into error E006, so Run reports a specific code instead
        /// of the unknown error.
        /// </summary>
        protected void EnsureIsLocked()
        {
            try
            {
                ApplicationLock.Instance.EnsureOwned( ConnectionId );
            }
            catch ( ApplicationLock.LockException exception )
            {
                throw new CodedException( ErrorCodes.E006SessionLockedByOtherClient, "The session is locked by another client: " + exception.Message, exception );
            }
        }

        private void DecodeAccessToken( AccessTokenParameter_v1 accessToken )
        {
            try
            {
                // Every failure in this method, including a missing token or any exception from
                // deserializing it, is rethrown below as E009.
                if ( string.IsNullOrWhiteSpace( accessToken?.AccessToken ) )
                    throw new ApplicationException( "Call requires an access token" );

                var data = LicenseToken.Deserialize( accessToken.AccessToken );

                // The token must carry a key equal to the hash computed from this connection's id,
                // which binds the token to the connection.
                if ( !LicenseToken.ComputeHash2( ConnectionId ).Equals( data.LicenseKey ) )
                    throw new ApplicationException( "Call require to have a connection to default channel" );

                var isLicensed = SdkLicense.IsLicensed( LicensedComponent.AcBiometric );

                // The license state changes only when the token's IsEnabled flag disagrees with
                // the current AcBiometric license. A disabled token resets licenses, and an
                // enabled one sets the component license.
                if ( isLicensed != data.IsEnabled )
                {
                    if ( !data.IsEnabled )
                    {
                        SdkLicense.ResetLicenses();
                    }
                    else
                    {
                        SdkLicense.SetLicense(
                            LicensedComponent.AcBiometric,
                            "LICENSE_NAME_PLACEHOLDER",
                            "LICENSE_KEY_PLACEHOLDER"
                        );
                    }
                }
            }
            catch ( Exception e )
            {
                // Wrapping in CodedException gives Run the E009 code, and the original exception
                // stays as the inner exception.
                throw new CodedException( ErrorCodes.E009AccessTokenNotValid, $"Provided access token is not valid: '{accessToken}'. Exception: {e.Message}", e );
            }
        }

        public BaseResult_v1 CleanupSession_v1( string methodName, CleanupSessionParameter_v1 parameter )
        {
            return RunInvoked( methodName, () =>
            {
                // Locking on the shared ApplicationLock instance serializes cleanups across
                // connections.
                lock ( ApplicationLock.Instance )
                {
                    // When a lock is reported as held but not for this connection, cleanup is
                    // skipped and still reported as success, which leaves the other client's
                    // session intact.
                    if ( ApplicationLock.Instance.IsLockedByInstance() && !ApplicationLock.Instance.IsLockedByInstance( ConnectionId ) )
                    {
                        LogInfo( "skipping as session is still locked" );

                        return Success();
                    }

                    ApplicationLock.Instance.AddRecentItem( ConnectionId );

                    // The lock is released when the caller disables the connection check or when
                    // this connection holds the lock. Otherwise only the recent-item record and
                    // the flush below run.
                    if ( !parameter.CheckConnectionId || ApplicationLock.Instance.IsLockedByInstance( ConnectionId ) )
                    {
                        LogInfo( "disposing " + parameter.Reason + " ..." );

                        ApplicationLock.Instance.Release( ConnectionId, true );

                        LogInfo( "disposing " + parameter.Reason + " ... OK" );

                        // If the outer RunInvoked has already moved onto the UI thread,
                        // InvokeRequired is false here and the cancel runs directly.
                        ExecuteCodeInvoked( () =>
                        {
                            SignatureDeviceManager.CancelAllDevices();
                        }, "closeOpenSafeDialogsAndSetReady", InvocationFlags.Automatic );

                        LogInfo( "disposing completed" );
                    }

                    LogInfo( "cleaning temporary data " + parameter.Reason + " ..." );

                    // Pending removals are flushed on every path that reaches here, whether or not
                    // the lock was released.
                    ResourceStore.Instance.FlushPendingRemovals();

                    return Success();
                }
            } );
        }

        public BaseResult_v1 CacheData_v1( string methodName, CacheDataParameter_v1 parameter )
        {
            return Run( methodName, parameter, () =>
            {
                EnsureIsLocked();

                // Invalid Base64 throws before anything is saved and ends as a failed result from
                // Run.
                ResourceStore.Instance.Save( parameter.Name, Convert.FromBase64String( parameter.Base64Data ), parameter.SessionOnly );

                return Success();
            } );
        }

        public BaseResult_v1 RemoveCachedData_v1( string methodName, RemoveCachedDataParameter_v1 parameter )
        {
            return Run( methodName, parameter, () =>
            {
                EnsureIsLocked();

                ResourceStore.Instance.Remove( parameter.Name );

                return Success();
            } );
        }

        public ResourceStateResult_v1 GetCachedDataInfo_v1( string methodName, GetCachedDataInfoParameter_v1 parameter )
        {
            return Run( methodName, parameter, () =>
            {
                EnsureIsLocked();

                return Success( ResourceStore.Instance.GetResourceState( parameter.Name, parameter.HashAlgorithm ) );
            } );
        }

        public StringResult_v1 GetCachedData_v1( string methodName, RemoveCachedDataParameter_v1 parameter )
        {
            return Run( methodName, parameter, () =>
            {
                EnsureIsLocked();

                return Success( new StringResult_v1
                {
                    Result = Convert.ToBase64String( ResourceStore.Instance.Load( parameter.Name ) )
                } );
            } );
        }

        public BaseResult_v1 CreateImage_v1( string methodName, CreateImageParameter_v1 parameter )
        {
            return Run( methodName, parameter, () =>
            {
                EnsureIsLocked();

                using ( var image = parameter.CreateBitmap() )
                using ( var memoryStream = new MemoryStream() )
                {
                    // The bitmap is stored as PNG bytes under TargetCacheName, and both the bitmap
                    // and the stream are disposed afterwards.
                    image.Save( memoryStream, ImageFormat.Png );

                    ResourceStore.Instance.Save( parameter.TargetCacheName, memoryStream.ToArray(), parameter.TargetCacheSessionOnly );
                }

                return Success();
            } );
        }

        /// <summary>
        /// Selects how ExecuteCodeInvoked runs a performer: Automatic marshals only when needed,
        /// ByArgument always marshals, and NeverInvoke never does.
        /// </summary>
        protected enum InvocationFlags
        {
            Automatic = 0,
            ByArgument = 1,
            NeverInvoke = 2
        }

        /// <summary>
        /// Carries an exception caught on the UI thread back to the caller's thread, so Run can
        /// recover the original.
        /// </summary>
        private sealed class MarshalledException : ApplicationException
        {
            private readonly Exception _exception;

            public MarshalledException( Exception exception ) : base( "Exception during invoking" )
            {
                _exception = exception;
            }

            public Exception GetInnerException()
            {
                return _exception;
            }
        }
    }
}
