/*
 * Base shape of an email webhook event, whose serialized keys for address, flow id, sent id and
 * clutter bypass come from Constant; concrete event types add the bounce check.
 */
using System.Runtime.Serialization;

namespace quatevio.Plugin.EmailPluginBase.EventHook
{
    [DataContract]
    public abstract class AbstractEmailWebHookEventResponse
    {
        [DataMember(Name = "email")]
        public string Email { get; set; }
        /// <summary>
        /// Without DataMember, this property and the next two are skipped when a DataContract
        /// serializer reads or writes the object.
        /// </summary>
        public EmailWebHookEventType? BaseEvent { get; set; }
        public long BaseTimeStamp { get; set; }
        public string Error { get; set; }
        [DataMember(Name = Constant.EmailHeaderEntityId)]
        public string FlowId { get; set; }
        [DataMember(Name = Constant.SawId)]
        public string SawId { get; set; }
        [DataMember(Name = Constant.ByPassClutterId)]
        public bool ByPassClutter { get; set; }
        public abstract bool IsDroppedEventActuallyBounced();
    }
}
