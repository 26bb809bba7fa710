/*
 * Pairs a token and creation ticks with the client's SignTaskResult.
 */
namespace quateza.client.Classes.Sop.ServiceTypes
{
    public class SetSignTaskResultParameterObject
    {
        public long creationTicks;
        public SignTaskResult signTaskResult;
        public string token;
    }
}
