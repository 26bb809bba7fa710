/*
 * Holds identifying details and the active revision and sequence of one ink tablet. ToString
 * builds a single text from looked-up fixed strings and the fields. Matches compares everything
 * except Tablet.
 */
using System;

internal sealed class DeviceInfo
{
    public int Sequence;
    public int Revision;
    public bool IsActive;
    public MSINKAUTLib.IInkTablet Tablet;
    public string Label = string.Empty;
    public string Description = string.Empty;
    public string Name = string.Empty;
    public string Location = string.Empty;

    public DeviceInfo()
    {
    }

    public override string ToString()
    {
        string[] parts = new string[11];
        // Null Name, Location, Label or Description prints as empty text; the revision and
        // sequence are shown only while IsActive is true.
        parts[0] = StringLookup.GetString(-1542801639);
        parts[1] = Name ?? string.Empty;
        parts[2] = StringLookup.GetString(-1542801561);
        parts[3] = Location ?? string.Empty;
        parts[4] = StringLookup.GetString(-1542801545);
        parts[5] = Label ?? string.Empty;
        parts[6] = StringLookup.GetString(-1542801596);
        parts[7] = Description ?? string.Empty;
        parts[8] = StringLookup.GetString(-1542801573);
        parts[9] = IsActive ? string.Format(StringLookup.GetString(-1542801735), Revision, Sequence) : StringLookup.GetString(-1542801748);
        parts[10] = StringLookup.GetString(-1542801785);
        return string.Concat(parts);
    }

    public bool Matches(DeviceInfo other)
    {
        if (other == null)
            return false;

        // Equality is ordinal and case-sensitive through string.Equals, and other is compared
        // field by field against this instance.
        return other.Name.Equals(Name)
            && other.Location.Equals(Location)
            && other.Label.Equals(Label)
            && other.Description.Equals(Description)
            && other.IsActive == IsActive
            && other.Revision == Revision
            && other.Sequence == Sequence;
    }
}
