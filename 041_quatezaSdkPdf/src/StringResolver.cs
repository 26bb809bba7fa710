/// <summary>
/// Stands in for the missing second string resolver: it has no strings of its own and gives back
/// the id as text, so 97612890 reads "97612890" wherever the text is used.
/// </summary>
internal static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
