/*
 * Stores named values whose names must come from a fixed list. Every read and write checks the
 * name first and throws TemplateException for any name outside the list. Unset names read as null,
 * and Clone copies the entries into a new instance.
 */
using System.Collections.Generic;

internal sealed class ComponentKind : System.ICloneable
{
    private readonly Dictionary<string, object> values = new Dictionary<string, object>();

    public ComponentKind()
    { }

    /// <summary>
    /// Names accepted by IsValidName; Array.IndexOf compares strings exactly and case-sensitively.
    /// </summary>
    private static readonly string[] allowedNames = new string[]
        {
            StringResolver.GetString(-378111003), StringResolver.GetString(-378117285), StringResolver.GetString(-378110987),
            StringResolver.GetString(-378117278), StringResolver.GetString(-378122827), StringResolver.GetString(-378117364),
            StringResolver.GetString(-378123176), StringResolver.GetString(-378117352), StringResolver.GetString(-378111745),
            StringResolver.GetString(-378117338), StringResolver.GetString(-378123153), StringResolver.GetString(-378117326),
            StringResolver.GetString(-378123167), StringResolver.GetString(-378117181), StringResolver.GetString(-378123141),
            StringResolver.GetString(-378117140), StringResolver.GetString(-378117123), StringResolver.GetString(-378111761)
        };
    private static void ValidateName(string paramName)
    {
        if (!IsValidName(paramName))
        {
            throw new TemplateException(StringResolver.GetString(-378117136) + paramName + StringResolver.GetString(-378117247));
        }
    }

    public static bool IsValidName(string paramName)
    {
        int paramIndex = System.Array.IndexOf(allowedNames, paramName);
        return paramIndex >= 0 && paramIndex < allowedNames.Length;
    }

    /// <summary>
    /// Adds the key or overwrites it; storing null keeps the key, but HasValue then reports false.
    /// </summary>
    public void SetValue(string paramName, object value)
    {
        ValidateName(paramName);
        if (!values.ContainsKey(paramName))
        {
            values.Add(paramName, null);
        }
        values[paramName] = value;
    }

    /// <summary>
    /// Null and empty strings count as unset, while any other value, such as 0 or false, counts as
    /// set.
    /// </summary>
    public bool HasValue(string paramName)
    {
        object objectValue = GetValue(paramName);
        if (objectValue == null)
        {
            return false;
        }
        else if (objectValue is string)
        {
            return !string.IsNullOrEmpty(objectValue as string);
        }
        else
        {
            return true;
        }
    }

    public object GetValue(string paramName)
    {
        ValidateName(paramName);
        if (!values.ContainsKey(paramName))
        {
            return null;
        }
        return values[paramName];
    }

    /// <summary>
    /// A missing or null value reads as an empty string rather than null.
    /// </summary>
    public string GetValueAsString(string paramName)
    {
        object objectValue = GetValue(paramName);
        if (objectValue == null)
        {
            return string.Empty;
        }
        return objectValue.ToString();
    }

    /// <summary>
    /// Only the dictionary is new; the stored objects are shared by reference with the clone.
    /// </summary>
    public object Clone()
    {
        ComponentKind clone = new ComponentKind();
        foreach (KeyValuePair<string, object> entry in values)
        {
            clone.values.Add(entry.Key, entry.Value);
        }
        return clone;
    }
}
