/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so 126538632 reads "126538632" wherever the text is used.
/// </summary>
internal static class ResourceStringDecoder
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
