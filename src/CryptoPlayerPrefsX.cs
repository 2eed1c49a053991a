/*
 * Stores a string array through CPlayerPrefs as its count, a bar, and the items joined by a
 * control character; for example, ["a","b"] becomes "2|" followed by a, the separator and b.
 */
using System;

namespace ZKWCryptoPlayerPrefs
{
    internal class Namespace { }
}

public static class CryptoPlayerPrefsX
{
    const char SEP = '\u001f';

    public static void SetStringArray(string key, string[] values)
    {
        CPlayerPrefs.SetString(key, values.Length + "|" + string.Join(SEP.ToString(), values));
    }

    public static string[] GetStringArray(string key)
    {
        string s = CPlayerPrefs.GetString(key, null);
        int bar = s == null ? -1 : s.IndexOf('|');
        if (bar < 0) return null;
        // A zero count returns an empty array, since splitting the empty remainder would give one
        // blank item.
        if (s.Substring(0, bar) == "0") return new string[0];
        return s.Substring(bar + 1).Split(SEP);
    }
}
