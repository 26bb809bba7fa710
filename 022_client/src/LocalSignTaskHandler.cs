using System;
using System.Threading;

/// <summary>
/// Stand-in for the sign-task channel that takes requests from another program on this machine. That sender is not
/// part of this build, so the channel receives no task: it waits until it is stopped.
/// </summary>
internal sealed class LocalSignTaskHandler : SignTaskHandler
{
    private readonly ManualResetEvent stopped = new ManualResetEvent(false);

    public LocalSignTaskHandler() : base("LocalSignTaskHandler", "Local")
    {
    }

    protected override void Prepare()
    {
        stopped.Reset();
    }

    protected override void Cancel()
    {
        stopped.Set();
    }

    protected override string GetTaskData()
    {
        stopped.WaitOne();
        throw new OperationCanceledException();
    }

    protected override SignTaskMessage ReceiveMessage()
    {
        stopped.WaitOne();
        throw new OperationCanceledException();
    }

    protected override void SendMessage(SignTaskMessage message)
    {
    }

    protected override bool RequiresAcceptance()
    {
        return true;
    }
}
