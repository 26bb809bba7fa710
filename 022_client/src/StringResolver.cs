/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -378141659 reads "-378141659" wherever the text is used.
/// </summary>
internal static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
