/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -118735271 reads "-118735271" wherever the text is used.
/// </summary>
internal static class ResourceStrings
{
    public static string LookupString(int id)
    {
        return id.ToString();
    }
}
