/*
 * Writes a share request as one log line instead of opening a share sheet. Empty parts are left
 * out, and a missing image file is marked.
 */
using UnityEngine;

public static class ShareUtil
{
    public static void ShareNative(string text, string imagePath, string url, string subject)
    {
        string line = "[Share] " + text;
        if (!string.IsNullOrEmpty(url)) line += " " + url;
        if (!string.IsNullOrEmpty(subject)) line += " subject=" + subject;
        if (!string.IsNullOrEmpty(imagePath)) line += " file=" + imagePath + (System.IO.File.Exists(imagePath) ? string.Empty : " (missing)");
        Debug.Log(line);
    }
}
