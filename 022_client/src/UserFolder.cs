/*
 * Returns a fixed prefix followed by the trimmed, lower-cased current user name.
 */
using System;

internal sealed class UserFolder
{
    public static string GetUserFolderName()
    {
        string s = Environment.UserName;
        return StringResolver.GetString(-378136351) + s.Trim().ToLower();
    }
}
