/// <summary>
/// Run state of a sign-task handler.
/// </summary>
internal enum HandlerState
{
    Idle,
    Starting,
    Running
}
