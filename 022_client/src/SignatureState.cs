/// <summary>
/// What the remote side answered to a sign task.
/// </summary>
internal enum SignatureState
{
    Unknown,
    Accepted,
    Rejected
}
