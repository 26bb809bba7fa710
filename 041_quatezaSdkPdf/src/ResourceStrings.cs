/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -469347351 reads "-469347351" wherever the text is used.
/// </summary>
internal static class ResourceStrings
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
