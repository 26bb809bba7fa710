using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using quateza.Sdk.Biometric.Signature.Devices;
using quateza.Sdk.Biometric.Signature.Exceptions;
using quateza.Sdk.Biometric.Signature.Types;
using quateza.Sdk.Biometric.Signature.Types.Binding;
using quateza.Sdk.Biometric.Signature.Types.Device;
using quateza.Sdk.Biometric.Signature.Types.Signature;

/// <summary>
/// <para>
/// A device implementation is a routine that simulates a specific pad. It is the
/// bridge between Sign|Live! and a device.
/// <br/>
/// This implementation mimics a device but instead of generating signature data
/// through touching the screen, it will take already created signature data as source.
/// </para>
/// <para>
/// After a device implementation has been mapped to a device control and Sign|Live!
/// initialization has started, Sign|Live! will try to connect to the simulated device
/// via the device implementation.
/// </para>
/// </summary>
public abstract class SignatureDeviceBase : DeviceImplementationEventDriven
{
    protected readonly SignatureDataContainer SignatureData;
    protected readonly string DeviceName;
    protected readonly bool ThrowOnInconsistent;
    protected readonly bool AutoReplay;

    /// <summary>
    /// The recorded signature is the SDK's sample, the one its test device replays.
    /// </summary>
    protected SignatureDeviceBase(string deviceName, bool throwOnInconsistent, DeviceControl deviceControl, Size expectedImageSize, bool autoReplay)
        : base(deviceControl, expectedImageSize, false)
    {
        DeviceName = deviceName;
        ThrowOnInconsistent = throwOnInconsistent;
        AutoReplay = autoReplay;
        SignatureData = SignatureDataContainer.FromXmlDocument(quateza.Sdk.SdkResources.GetXml("_testSignature.xml"));
    }

    public override string UniqueDeviceTypeIdentifier => DeviceName;

    public override string FriendlyName => DeviceName;

    /// <summary>
    /// Reports the capabilities of the recorded signature so replayed samples fit the reported
    /// area, pressure and timing ranges; the area always starts at the origin.
    /// </summary>
    protected override void DoConnectionOpen(ref DeviceInformation oDeviceInformation)
    {
        // Name and version come from the running type and assembly, not from the recorded data.
        oDeviceInformation.General.Name = GetType().Name;
        oDeviceInformation.General.DeviceVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        
        oDeviceInformation.SignatureArea.Location = new Point(0, 0);
        oDeviceInformation.SignatureArea.Size = SignatureData.DeviceInformation.SignatureArea.Size;
        
        oDeviceInformation.PhysicalSizeMetricUnit = SignatureData.DeviceInformation.PhysicalSizeMetricUnit;
        oDeviceInformation.PhysicalSizeInMetricUnit = SignatureData.DeviceInformation.PhysicalSizeInMetricUnit;

        oDeviceInformation.Pressure.Supported = SignatureData.DeviceInformation.Pressure.Supported;
        oDeviceInformation.Pressure.AirmovesSupported = SignatureData.DeviceInformation.Pressure.AirmovesSupported;
        oDeviceInformation.Pressure.Minimum = SignatureData.DeviceInformation.Pressure.Minimum;
        oDeviceInformation.Pressure.Maximum = SignatureData.DeviceInformation.Pressure.Maximum;
        
        oDeviceInformation.Time.Supported = SignatureData.DeviceInformation.Time.Supported;
        oDeviceInformation.Time.FixedSamplingRate = SignatureData.DeviceInformation.Time.FixedSamplingRate;
        oDeviceInformation.Time.TimeSupportDuringAirmoves = SignatureData.DeviceInformation.Time.TimeSupportDuringAirmoves;
    }
    
    protected override void DoConnectionCloseDevice()
    {
        // nothing to do here
    }

    protected override ISignatureDataContainer FinalizeAndCheckSignature(DeviceInformation oDeviceInformation, List<RawSignaturePacket> oRawSignaturePackets, IBinding signatureBinding)
    {
        // When this flag is set, every signature is rejected and the raw packets are passed along
        // inside the exception.
        if (ThrowOnInconsistent)
        {
            throw new SignatureDataIsInconsistentException(new RawSignatureDataContainer(){ DeviceInformation = oDeviceInformation, SignaturePackets = oRawSignaturePackets.ToArray()}, 
                StringResolver.Resolve(-135348032));
        }
        
        return new SignatureDataContainer()
        {
            DeviceInformation = oDeviceInformation,

            SignaturePackets = SignatureDataProcessing.ConvertRawSignaturePacketsToSignaturePackets(oRawSignaturePackets, false),

            Binding = signatureBinding
        };
    }

    protected override void DoPerformCancel()
    {
        // nothing to do here
    }
    
    protected override void DoPerformStopSigning()
    {
        // nothing to do here
    }

    protected override void DoPerformReset()
    {
        // nothing to do here
    }

    protected override void DoPerformStartSigningInitializeDevice(Image oSignatureBackgroundWhenInTellallMode, ref uint uiBackColor, ref uint uiPenColor, IBinding signatureBinding, DeviceInformation deviceInfo)
    {
        // Without auto replay nothing is fed in, and this method has no other effect.
        if (!AutoReplay)
        {
            return;
        }
        
        // Replay runs on its own thread so this start-signing call returns before any packets
        // arrive.
        var thread = new System.Threading.Thread(SimulateAitThread);
        thread.Start();
    }

    private void SimulateAitThread()
    {
        // The short pause gives the start-signing call time to return; it does not synchronise
        // with it.
        System.Threading.Thread.Sleep(250);
        
        // Copied into a List because ConvertAll is a List method; each stored Time becomes the raw
        // TimerTime.
        var signaturePackets = new List<SignaturePacket>(SignatureData.SignaturePackets);

        AddSignaturePacketsEventDriven(signaturePackets
                .ConvertAll(s => new RawSignaturePacket()
                {
                    X = s.X,
                    Y = s.Y,
                    Pressure = s.Pressure,
                    TimerTime = s.Time
                })
            .ToArray(),
        out ClickableArea _);

        // Refreshes the device control once all packets have been added.
        RefreshDeviceControl(true);
    }
}
