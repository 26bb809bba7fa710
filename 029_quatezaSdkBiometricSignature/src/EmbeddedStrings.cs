/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so 1456680235 reads "1456680235" wherever the text is used.
/// </summary>
internal static class EmbeddedStrings
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
