/*
 * Opens the mail app with a feedback message, URL-escaping the subject and body. The default body
 * leaves blank lines for the player above a block of device, version and level details.
 */
using System;
using UnityEngine;

public static class EmailUtil
{
    const string ADDRESS = "support@wordgame-api.example";
    const string SUBJECT = "Feedback";

    public static void ContactUs(string content)
    {
        Application.OpenURL("mailto:" + ADDRESS + "?subject=" + Uri.EscapeDataString(SUBJECT) + "&body=" + Uri.EscapeDataString(content ?? string.Empty));
    }

    public static string getDefalutContent()
    {
        return "\n\n\n----------\nDevice ID: " + SystemInfo.deviceUniqueIdentifier
            + "\nPlatform: " + Application.platform
            + "\nVersion: " + Application.version
            + "\nLevel: " + Prefs.levelInTotal;
    }
}
