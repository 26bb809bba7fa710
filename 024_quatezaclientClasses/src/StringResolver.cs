/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -746575833 reads "-746575833" wherever the text is used.
/// </summary>
internal static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
