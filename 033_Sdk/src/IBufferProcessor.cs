/// <summary>
/// A session with a Wacom STU pad: tells whether it is ready, prepares it and transforms the data
/// sent to the pad (plain or encrypted).
/// </summary>
internal interface IBufferProcessor
{
    bool IsReady();

    void Flush();

    byte[] Transform(byte[] message);
}
