using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;
using quatevio.Plugin.EmailPluginBase.EventHook;

namespace Examples
{
    // quatevio.Plugin.EmailPluginBase: a webhook event written and read with DataContractJsonSerializer; the flow
    // and sent ids travel under the mail header names.
    public static class PluginEmailPluginBase
    {
        [DataContract]
        private class Opened : AbstractEmailWebHookEventResponse
        {
            public override bool IsDroppedEventActuallyBounced() => false;
        }

        public static int Run(string[] args)
        {
            var serializer = new DataContractJsonSerializer(typeof(Opened));
            var json = new MemoryStream();
            serializer.WriteObject(json, new Opened { Email = "b@x", FlowId = "42", SawId = "7" });
            Console.WriteLine(Encoding.UTF8.GetString(json.ToArray()));
            json.Position = 0;
            Console.WriteLine("read back flow id: " + ((Opened)serializer.ReadObject(json)).FlowId);
            return 0;
        }
    }
}
