/*
 * Simulated signature device with a fixed 800 by 480 size that reports itself as not a screen
 * device. When signing starts or confirmation is awaited, it schedules a call two seconds later,
 * on a task continuation, that reports a visibility change to SignatureDeviceManager carrying the
 * stopLoop flag given to the constructor.
 */
using System.Drawing;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;

internal sealed class SimulatedDevice : SignatureDeviceBase
{
    private readonly bool _StopLoop;

    public SimulatedDevice(string deviceName, bool throwOnInconsistent, DeviceControl control, bool stopLoop) : base(deviceName, throwOnInconsistent, control, new Size(800, 480), true)
    {
        _StopLoop = stopLoop;
    }

    public override bool IsScreenDevice => false;

    protected override void DoPerformShowInformation(Image image) { }
    protected override void DoPerformStartWaitingForConfirmation(Image image, uint signatureCaptureTime, DeviceInformation deviceInformation) {
        PrimarilyStopAfterExceptionIfDemanded();
    }
    protected override Rectangle DoMapClickableAreaToDeviceCoordinates(DeviceInformation deviceInformation, ClickableArea clickableArea) {
        return clickableArea?.Area ?? Rectangle.Empty;
    }
    protected override void DoPerformStartSigningInitializeDevice(Image image, ref uint width, ref uint height, IBinding converter, DeviceInformation deviceInformation) 
    {
        PrimarilyStopAfterExceptionIfDemanded();
    }

    void PrimarilyStopAfterExceptionIfDemanded()
    {
        // Returns at once, and the continuation runs on the thread pool after 2000 ms, so the
        // caller is not blocked and each call schedules its own notification.
        System.Threading.Tasks.Task.Delay(2000).ContinueWith(PrimarilyStopAfterExceptionIfDemanded2);
    }

    void PrimarilyStopAfterExceptionIfDemanded2(System.Threading.Tasks.Task previousTask)
    {
        SignatureDeviceManager.NotifyVisibilityChanged(_StopLoop, null);
    }

};
