using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using quatevio.Plugin.EmailPluginBase.EventHook;
using Xunit;

namespace quatevio.Plugin.EmailPluginBase.Tests
{
    public class AbstractEmailWebHookEventResponseTests
    {
        [DataContract]
        private class Bounce : AbstractEmailWebHookEventResponse
        {
            public override bool IsDroppedEventActuallyBounced() => true;
        }

        [Fact] // 013-01, 013-02
        public void ReadsTheWebHookEventUnderTheMailHeaderNames()
        {
            var serializer = new DataContractJsonSerializer(typeof(Bounce));
            string json = "{\"email\":\"b@x\",\"X-FLOW-ID\":\"42\",\"X-SAW-SENT-ID\":\"7\",\"X-MS-Exchange-Organization-BypassClutter\":true}";

            var read = (Bounce)serializer.ReadObject(new MemoryStream(Encoding.UTF8.GetBytes(json)));
            var written = new MemoryStream();
            serializer.WriteObject(written, read);

            Assert.Equal(("b@x", "42", "7", true), (read.Email, read.FlowId, read.SawId, read.ByPassClutter));
            Assert.Contains("\"X-FLOW-ID\":\"42\"", Encoding.UTF8.GetString(written.ToArray()));
        }
    }
}
