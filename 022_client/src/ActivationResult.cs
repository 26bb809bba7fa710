/// <summary>
/// Outcome of the product licence check at start.
/// </summary>
internal enum ActivationResult
{
    Trial,
    Licensed,
    Unlicensed
}
