/// <summary>
/// Lookup ids of the devices this service builds itself (mouse, WinTab, tablet PC and the
/// simulated pads that replay a recorded signature). A client names one in DetectedDevice_v1.LookupId.
/// </summary>
internal static class LocalDevices
{
    public static readonly LocalDevice SignotecSigmaLcd = new LocalDevice(nameof(SignotecSigmaLcd));
    public static readonly LocalDevice MicrosoftWindowsTabletPc = new LocalDevice(nameof(MicrosoftWindowsTabletPc));
    public static readonly LocalDevice Wacom_Bamboo_USB = new LocalDevice(nameof(Wacom_Bamboo_USB));
    public static readonly LocalDevice Wacom_PenOnly_USB = new LocalDevice(nameof(Wacom_PenOnly_USB));
    public static readonly LocalDevice GenericWacomPlus = new LocalDevice(nameof(GenericWacomPlus));
    public static readonly LocalDevice PressureProWacomPlus = new LocalDevice(nameof(PressureProWacomPlus));
    public static readonly LocalDevice SignotecSigmaLcdStepOver = new LocalDevice(nameof(SignotecSigmaLcdStepOver));
    public static readonly LocalDevice Mouse = new LocalDevice(nameof(Mouse));
    public static readonly LocalDevice MicrosoftWindowsTablet = new LocalDevice(nameof(MicrosoftWindowsTablet));
    public static readonly LocalDevice SignotecSigmaStepOver = new LocalDevice(nameof(SignotecSigmaStepOver));
}

internal sealed class LocalDevice
{
    public LocalDevice(string lookupId)
    {
        LookupId = lookupId;
    }

    public string LookupId { get; }
}
