/// <summary>
/// Status bytes that can be queried from a StepOver pad. The byte indexes are not part of these
/// sources; the members are numbered after the mode (12) and the orientation (13) bytes.
/// </summary>
internal enum StatusQuery : byte
{
    CheckStatus = 14,
    GetButtonClick = 15
}
