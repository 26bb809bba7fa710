/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -1542809609 reads "-1542809609" wherever the text is used.
/// </summary>
internal static class StringLookup
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
