/// <summary>
/// Date and time layout of the texts handed to web clients, e.g. "2024-05-31 13:45:07".
/// </summary>
internal static class CommonFormat
{
    public const string HumanReadableDateTimeFormat = "yyyy-MM-dd HH:mm:ss";
}
