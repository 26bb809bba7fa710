using System.IO;
using System.IO.Pipes;
using System.Text;

/// <summary>
/// Sign-task channel that takes requests from another program on this machine over a local named pipe. The code
/// gives no name: this one is the user's session-pipe name (UserFolder) with "-signtask" added. Each message is a
/// frame of Id, Command and payload length (each an Int32, little-endian) followed by the payload; the first
/// message's payload is the task data (UTF-8). Cancel closes the pipe, which ends a pending wait or read.
/// </summary>
internal sealed class LocalSignTaskHandler : SignTaskHandler
{
    private NamedPipeServerStream pipe;

    public LocalSignTaskHandler() : base("LocalSignTaskHandler", "Local")
    {
    }

    protected override void Prepare()
    {
        pipe = new NamedPipeServerStream(UserFolder.GetUserFolderName() + "-signtask", PipeDirection.InOut, 1);
    }

    protected override void Cancel()
    {
        pipe.Dispose();
    }

    protected override string GetTaskData()
    {
        pipe.WaitForConnection();
        return Encoding.UTF8.GetString(ReceiveMessage().Payload);
    }

    protected override SignTaskMessage ReceiveMessage()
    {
        try
        {
            BinaryReader reader = new BinaryReader(pipe, Encoding.UTF8, true);
            SignTaskMessage message = new SignTaskMessage();
            message.Id = reader.ReadInt32();
            message.Command = reader.ReadInt32();
            message.Payload = reader.ReadBytes(reader.ReadInt32());
            return message;
        }
        catch (EndOfStreamException e)
        {
            throw new SignTaskException("Sender closed the pipe", e);
        }
    }

    protected override void SendMessage(SignTaskMessage message)
    {
        BinaryWriter writer = new BinaryWriter(pipe, Encoding.UTF8, true);
        writer.Write(message.Id);
        writer.Write(message.Command);
        writer.Write(message.Payload.Length);
        writer.Write(message.Payload);
        writer.Flush();
    }

    protected override bool RequiresAcceptance()
    {
        return true;
    }
}
