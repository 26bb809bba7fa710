/// <summary>
/// Stands in for the missing string resolver of the web reference: it has no strings of its own and
/// gives back the id as text, so 490466680 reads "490466680" wherever the text is used.
/// </summary>
internal static class SoapActionNames
{
    public static string GetString(int id)
    {
        return id.ToString();
    }
}
