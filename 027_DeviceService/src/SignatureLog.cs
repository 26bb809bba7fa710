/*
 * Writes signature-service log lines tagged with a logic name and a connection id through one
 * shared log4net logger. The public logic-name strings are resolved once, when the class is first
 * used.
 */
using log4net;
using System;

internal static class SignatureLog
{
    /// <summary>
    /// These are public mutable statics, so any code can change the tag that later calls pass in.
    /// </summary>
    public static string DeviceLogicName = StringResolver.Resolve(-135342920);
    public static string LifecycleLogicName = StringResolver.Resolve(-135342968);
    public static string LocalResourcesLogicName = StringResolver.Resolve(-135342953);
    public static string SmartCardLogicName = StringResolver.Resolve(-135342977);
    public static string PdfLogicName = StringResolver.Resolve(-135343030);

    private static readonly ILog _log = LogManager.GetLogger(StringResolver.Resolve(-135343009));

    /// <summary>
    /// The three level methods share one format and pass arguments in the order hubLogicName,
    /// connectionId, message, so placeholder order decides where each appears.
    /// </summary>
    public static void DebugLog(string hubLogicName, string message, string connectionId)
    {
        _log.DebugFormat(
            StringResolver.Resolve(-135346631),
            hubLogicName,
            connectionId,
            message);
    }
    public static void InfoLog(string hubLogicName, string message, string connectionId)
    {
        _log.InfoFormat(
            StringResolver.Resolve(-135346631),
            hubLogicName,
            connectionId,
            message);
    }
    public static void WarnLog(string hubLogicName, string message, string connectionId)
    {
        _log.WarnFormat(
            StringResolver.Resolve(-135346631),
            hubLogicName,
            connectionId,
            message);
    }

    public static void ErrorLog(
        string hubLogicName,
        string message,
        string connectionId,
        Exception exc)
    {
        // Unlike the level methods, the error text is built by concatenation, so the parts always
        // appear in the order logic name, connection id, message. The exception is passed to
        // log4net separately.
        _log.Error(
            StringResolver.Resolve(-135339704) + hubLogicName +
            StringResolver.Resolve(-135337900) + connectionId +
            StringResolver.Resolve(-135346686) + message,
            exc);
    }
}
