/// <summary>
/// Texts of the licensing resource file, which is not part of the sources.
/// </summary>
internal static class CommonResources
{
    internal static string UnknownParameterError
    {
        get { return "No date string set"; }
    }

    internal static string InvalidDateFormatError
    {
        get { return "Invalid date-string '"; }
    }

    internal static string RequiredDateFormat
    {
        get { return "' given."; }
    }
}
