/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -703110485 reads "-703110485" wherever the text is used.
/// </summary>
internal static class ResourceStrings
{
    public static string Get(int id)
    {
        return id.ToString();
    }
}
