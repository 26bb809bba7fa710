/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so -135354112 reads "-135354112" wherever the text is used.
/// </summary>
internal static class StringResolver
{
    public static string Resolve(int id)
    {
        return id.ToString();
    }
}
