namespace quateza.DeviceService.Helpers
{
    /// <summary>
    /// Layout of the logic classes' log lines: the hub key, the client's connection id and the
    /// message, e.g. "[DeviceHub] [client 1234] DetectDevices_v1.begin".
    /// </summary>
    public static class LogHelper
    {
        public const string MessagePrefix = "[";
        public const string ClientIdInfix = "] [client ";
        public const string MessageInfix = "] ";
        public const string MessageFormat = MessagePrefix + "{0}" + ClientIdInfix + "{1}" + MessageInfix + "{2}";
    }
}
