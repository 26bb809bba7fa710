/// <summary>
/// Steps of the enrolment dialog.
/// </summary>
internal enum DialogState
{
    Ready,
    Capturing,
    Retry,
    Failed,
    Completed
}
