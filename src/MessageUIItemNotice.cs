/*
 * Shows a notice message and, on click, opens its link in the browser with the device id and
 * player progress added as a query string.
 */
using UnityEngine;
using UnityEngine.UI;

public class MessageUIItemNotice : MessageUIItem
{
    public Text content;

    public override void updateUI(MessageManager.Message msg)
    {
        content.text = msg.content;
    }

    public override void onMessageclick(MessageManager.Message msg)
    {
        // Builds, for example, ?deviceId=X&level=12&challenge=30 from the device identifier, the
        // total level and all challenge stars.
        string query = "?deviceId=" + SystemInfo.deviceUniqueIdentifier + "&level=" + Prefs.levelInTotal
            + "&challenge="+ChallengeRecordsManager.GetAllStars();

        string link = (msg as CombineDataInfo.Notice).link + query;
        Application.OpenURL(link);

        FacebookUtil.LogAppEvent("INBOX_Questionnaire_click");

        return;
    }
}
