/// <summary>
/// Records which of five groups and three text values a request should keep, exposes some of them
/// as display properties, and turns a template into a trimmed copy. TrimRequest works on a clone:
/// for each group flag that is false, and each value that is null or empty, it sets two named
/// entries to null. The fields default to false and null, so a fresh instance clears every entry;
/// with only IncludeFirstGroup true and PrimaryValue set, just those two pairs survive.
/// </summary>
internal sealed class RequestTrimmer
{
    public bool IncludeFirstGroup;
    public bool IncludeSecondGroup;
    public bool IncludeFourthGroup;
    public bool IncludeFifthGroup;
    public bool IncludeThirdGroup;
    public string PrimaryValue;
    public string SecondaryValue;
    public string TertiaryValue;


    public RequestTrimmer()
    {
    }

    // The signing dialog shows a row for each group that the seal includes, and a field row
    // for each value that is set, with the value as its caption.
    public bool ShowSignerName { get { return IncludeFirstGroup; } }
    public bool ShowContact { get { return IncludeThirdGroup; } }
    public bool ShowReason { get { return IncludeFourthGroup; } }
    public bool ShowOption { get { return IncludeFifthGroup; } }
    public string FirstFieldCaption { get { return PrimaryValue; } }
    public string SecondFieldCaption { get { return SecondaryValue; } }
    public string ThirdFieldCaption { get { return TertiaryValue; } }

    public ComponentKind TrimRequest(ComponentKind template)
    {
        // The SetValue calls below never touch the template; every change goes to the clone, which
        // is also the return value.
        ComponentKind clone = (ComponentKind)template.Clone();

        if (!IncludeFirstGroup)
        {
            clone.SetValue(StringResolver.GetString(-378111003), null);
            clone.SetValue(StringResolver.GetString(-378117285), null);
        }
        if (!IncludeSecondGroup)
        {
            clone.SetValue(StringResolver.GetString(-378110987), null);
            clone.SetValue(StringResolver.GetString(-378117278), null);
        }
        if (!IncludeThirdGroup)
        {
            clone.SetValue(StringResolver.GetString(-378111745), null);
            clone.SetValue(StringResolver.GetString(-378117338), null);
        }
        if (!IncludeFourthGroup)
        {
            clone.SetValue(StringResolver.GetString(-378122827), null);
            clone.SetValue(StringResolver.GetString(-378117364), null);
        }
        if (!IncludeFifthGroup)
        {
            clone.SetValue(StringResolver.GetString(-378123176), null);
            clone.SetValue(StringResolver.GetString(-378117352), null);
        }
        // A value made only of spaces counts as set, because IsNullOrEmpty does not trim.
        if (string.IsNullOrEmpty(PrimaryValue))
        {
            clone.SetValue(StringResolver.GetString(-378123153), null);
            clone.SetValue(StringResolver.GetString(-378117326), null);
        }
        if (string.IsNullOrEmpty(SecondaryValue))
        {
            clone.SetValue(StringResolver.GetString(-378123167), null);
            clone.SetValue(StringResolver.GetString(-378117181), null);
        }
        if (string.IsNullOrEmpty(TertiaryValue))
        {
            clone.SetValue(StringResolver.GetString(-378123141), null);
            clone.SetValue(StringResolver.GetString(-378117181), null);
        }

        return clone;
    }
}
