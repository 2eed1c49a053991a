/*
 * Settings menu that shows an inbox dot from MessageManager and logs an open event to Umeng and
 * Facebook. Its buttons send a contact email, open a native share, or replace this dialog with How
 * to Play, Inbox or About Us. Sharing builds text around a fixed tracking link, attaches a JPG
 * copy of a bundled image, and logs share events with From set to "0".
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SettingsDialog : Dialog
{
    public GameObject inboxDot;

    protected override void Start()
    {
        base.Start();

        inboxDot.SetActive(MessageManager.inboxTip);

        //Umeng
        Umeng.Analytics.Event("13");
        FacebookUtil.LogAppEvent("setting", null, null);
    }

    public void OnContactUsClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        EmailUtil.ContactUs(EmailUtil.getDefalutContent());
    }

    public void OnShareClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        string shareURL = GetShareUrl();

        string shareText = "I found a cool free word puzzle game that has more than 1000 levels with cool graphic. Check it out! #Word Zoo " + shareURL;
        ShareUtil.ShareNative(shareText, getShareFilePath("Image/share"), string.Empty, string.Empty);

        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add("From", "0");
        Umeng.Analytics.Event("103", dict);
        Dictionary<string, object> properties = new Dictionary<string, object>();
        properties.Add("From", "0");
        FacebookUtil.LogAppEvent("share", null, properties);
    }

    private string getShareFilePath(string originPath)
    {
        Texture2D originTexture2D = Resources.Load<Texture2D>(originPath);
        // The JPG is written to persistent storage only when the file is missing. Later shares
        // reuse that file, so a changed bundled texture is not picked up while the old file
        // exists.
        string imageFilePath = Application.persistentDataPath + "/setting_share.jpg";
        if (!File.Exists(imageFilePath))
        {
            byte[] bytes = originTexture2D.EncodeToJPG();
            File.WriteAllBytes(imageFilePath, bytes);
        }
        return imageFilePath;
    }

    public void OnHowToPlayClick()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        DialogController.instance.ShowDialog(
        DialogType.HowtoPlay, DialogShow.REPLACE_CURRENT,
        string.Empty);
    }

    public void onInbox()
    {
        // The flag is cleared before opening the inbox, so the dot stays hidden when settings
        // reopen, since Start reads the same flag.
        MessageManager.inboxTip = false;
        inboxDot.SetActive(false);

        DialogController.instance.ShowDialog(
            DialogType.Inbox, DialogShow.REPLACE_CURRENT,
            string.Empty);

        FacebookUtil.LogAppEvent("inbox", null, null);
    }

    public void onAboutUs()
    {
        DialogController.instance.ShowDialog(
            DialogType.AboutUs, DialogShow.REPLACE_CURRENT,
            string.Empty);

        FacebookUtil.LogAppEvent("about", null, null);
    }

    private string GetShareUrl()
    {
        return "https://app.appsflyer.com/com.solvario.wordzoo?pid=share&c=setting";
    }
}
