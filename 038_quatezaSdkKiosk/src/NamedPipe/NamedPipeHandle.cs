/*
 * Abstract pipe endpoint that offers blocking Read, Write and Close of whole byte messages, plus a
 * shared trace helper logged under the NamedPipe category.
 */
namespace quateza.Sdk.Kiosk.NamedPipe
{
    public abstract class NamedPipeHandle
    {
        protected NamedPipeHandle() { }

        public static void TraceMessage(string message)
        {
            TraceLog.Log("NamedPipe", "NamedPipe", message);
        }
        public abstract void Close();

        public abstract byte[] Read();

        public abstract void Write(byte[] bytes);
    }
}
