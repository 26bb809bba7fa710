/// <summary>
/// Stands in for the missing string resolver: it has no strings of its own and gives back the id as
/// text, so an id reads as its decimal digits wherever the text is used.
/// </summary>
internal static class ResourceStrings
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
