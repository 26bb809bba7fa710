/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -1464082558 reads "-1464082558" wherever the text is used.
/// </summary>
internal static class StringResources
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
