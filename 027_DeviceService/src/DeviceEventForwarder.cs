/*
 * Wraps another IDeviceView and passes pen positions, readiness queries, activation and display
 * images through to it, with each call serialised by one lock object. State notifications flow the
 * other way: the constructor subscribes OnStateChanged to the wrapped view, and that method
 * re-raises the event to the handlers registered on this forwarder. Handler registration avoids
 * the lock and swaps the delegate atomically instead.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices;

internal sealed class DeviceEventForwarder : IDeviceView
{
    private readonly IDeviceView _display;
    private DeviceStateHandler _stateHandler;
    private readonly object _syncLock = new object();

    internal DeviceEventForwarder(IDeviceView display)
    {
        _display = display;

        _display.AddStateHandler(OnStateChanged);
    }
    
    /// <inheritdoc />
    public void AddStateHandler(DeviceStateHandler value)
    {
        // Lock-free add: the code builds a combined delegate and publishes it only if
        // _stateHandler still holds the value it read. If another thread changed the field in the
        // meantime, CompareExchange returns that newer value and the loop retries from it.
        var handler = _stateHandler;
        DeviceStateHandler copy;
        
        do
        {
            copy = handler;
            var newValue = (DeviceStateHandler)System.Delegate.Combine(copy, value);
            handler = System.Threading.Interlocked.CompareExchange(ref _stateHandler, newValue, copy);

        } while ((object)handler != (object)copy);
    }
    
    /// <inheritdoc />
    public void RemoveStateHandler(DeviceStateHandler value)
    {
        var handler = _stateHandler;
        DeviceStateHandler copy;
        
        do
        {
            copy = handler;
            // Delegate.Remove yields null once the last handler is gone, and OnStateChanged treats
            // null as having no subscribers.
            var newValue = (DeviceStateHandler)System.Delegate.Remove(copy, value);
            handler = System.Threading.Interlocked.CompareExchange(ref _stateHandler, newValue, copy);

        } while ((object)handler != (object)copy);
    }
    
    /// <inheritdoc />
    public void ReportPenPosition(Point screenCoordinates, bool isAit, DeviceControl deviceControl)
    {
        lock (_syncLock)
        {
            var display = _display;

            if (display == null)
            {
                return;
            }

            display.ReportPenPosition(screenCoordinates, isAit, deviceControl);
        }
    }
    
    /// <inheritdoc />
    public bool IsDeviceReady(DeviceControl deviceControl)
    {
        lock (_syncLock)
        {
            return _display != null && _display.IsDeviceReady(deviceControl);
        }
    }
    
    /// <inheritdoc />
    public void SetDeviceActive(DeviceControl deviceControl, bool value)
    {
        lock (_syncLock)
        {
            var display = _display;

            if (display == null)
            {
                return;
            }

            display.SetDeviceActive(deviceControl, value);
        }
    }
    
    /// <inheritdoc />
    public void ShowDisplayImage(DeviceControl deviceControl, Bitmap image)
    {
        lock (_syncLock)
        {
            var display = _display;

            if (display == null)
            {
                return;
            }

            display.ShowDisplayImage(deviceControl, image);
        }
    }
    
    private void OnStateChanged(DeviceControl deviceControl, bool isAit)
    {
        // Reading the field once into a local means a concurrent removal cannot empty it between
        // the null check and the call.
        var handler = _stateHandler;
        handler?.Invoke(deviceControl, isAit);
    }
}
