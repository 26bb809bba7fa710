/*
 * String keys shared by the email plugin, used as DataMember names so serialized fields carry
 * these exact header names.
 */
namespace quatevio.Plugin.EmailPluginBase
{
    public class Constant
    {
        public const string EmailHeaderEntityId = "X-FLOW-ID";
        public const string SawId = "X-SAW-SENT-ID";
        public const string ByPassClutterId = "X-MS-Exchange-Organization-BypassClutter";
    }
}
