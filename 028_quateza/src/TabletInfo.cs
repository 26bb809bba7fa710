// ReSharper disable once CheckNamespace
sealed class TabletInfo
{
    public int Level;
    public int Count;
    public bool IsActive;
    public MSINKAUTLib.IInkTablet Tablet;
    /// <summary>
    /// The four text fields start empty rather than null. IsSameAs relies on this when it calls
    /// Equals on the other object's fields.
    /// </summary>
    public string name = string.Empty;
    public string owner = string.Empty;
    public string id = string.Empty;
    public string code = string.Empty;

    /// <summary>
    /// Interleaves six cached label strings (even slots) with the field values (odd slots), turning
    /// null values into empty text. Slot 9 formats Count and Level only when IsActive; otherwise it
    /// shows a fixed string.
    /// </summary>
    public string ToDisplayString()
    {
        var parts = new string[11];
        parts[0] = StringResourceCache.GetCachedString(-1440385384);
        parts[1] = id ?? string.Empty;
        parts[2] = StringResourceCache.GetCachedString(-1440385302);
        parts[3] = code ?? string.Empty;
        parts[4] = StringResourceCache.GetCachedString(-1440385286);
        parts[5] = name ?? string.Empty;
        parts[6] = StringResourceCache.GetCachedString(-1440385333);
        parts[7] = owner ?? string.Empty;
        parts[8] = StringResourceCache.GetCachedString(-1440385314);
        parts[9] = IsActive
            ? string.Format(StringResourceCache.GetCachedString(-1440385501), Count, Level)
            : StringResourceCache.GetCachedString(-1440323615);
        parts[10] = StringResourceCache.GetCachedString(-1440385475);
        return string.Concat(parts);
    }

    /// <summary>
    /// Compares only id, code, name and owner, each case-sensitive and ordinal. Level, Count,
    /// IsActive and Tablet don't affect the result, and a null other gives false.
    /// </summary>
    public bool IsSameAs(TabletInfo other)
    {
        if (other == null)
            return false;

        return other.id.Equals(id)
            && other.code.Equals(code)
            && other.name.Equals(name)
            && other.owner.Equals(owner);
    }
}
