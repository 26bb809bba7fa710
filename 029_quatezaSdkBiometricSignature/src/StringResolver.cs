/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so 623811146 reads "623811146" wherever the text is used.
/// </summary>
internal static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
