/// <summary>
/// Feature report ids of the Wacom STU protocol. The report id values are not part of these sources;
/// the members are numbered in order.
/// </summary>
internal enum Command : byte
{
    Status = 1,
    GetStatus,
    ClearScreen,
    GetCapability,
    GetInformation,
    GetReport,
    GetUint32,
    SetUint32,
    ReportControlData,
    ReportEncryptionStatus,
    WriteDataWithInk,
    WriteToEncryptionRam,
    DevicePublicKey,
    HostPublicKey,
    DhPrime,
    DhBase
}
