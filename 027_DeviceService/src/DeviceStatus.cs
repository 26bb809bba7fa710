/// <summary>
/// What a pad reports through SignatureDeviceManager's StepOverButtonPressed: the state of its USB
/// accessory or a page button pressed on it.
/// </summary>
public enum DeviceStatus
{
    Closed,
    Opened,
    AttachedForce,
    Detached,
    NextPage,
    PreviousPage,
    ContinueClicked,
    AbortClicked
}
