/// <summary>
/// Supplies level and gold-reason labels as strings: the constants name reasons for a gold gain,
/// and getCurrentLevel gives the current section's id from Bravivio.Utils in normal state (or
/// Prefs.levelInTotal when that lookup throws), otherwise "challenge_" plus the challenge level
/// plus one, so level 4 gives "challenge_5".
/// </summary>
public static class StatisticsUtil
{
    public const string GOLD_INCREASE_PASS = "Pass";
    public const string GOLD_INCREASE_CHALLENGE_WIN = "Challenge_Win";
    public const string GOLD_INCREASE_CHALLENGE_WIN_VIDEO = "Pass_Video";
    public const string GOLD_INCREASE_INBOX_INVITE_FIREND = "Inbox_Invite_Friend";
    public const string GOLD_INCREASE_INBOX_OPERATION_REWARD = "Inbox_Operation_Reward";

    public static string currentLevel
    {
        get
        {
            try
            {
                return Bravivio.Utils.getSubSection(Prefs.currentWorld, Prefs.currentSubWorld, Prefs.currentLevel).id;
            }
            catch (System.Exception)
            {
                return Prefs.levelInTotal.ToString();
            }
        }
    }

    public static string getCurrentLevel()
    {
        return MainController.isNormalState() ? currentLevel : "challenge_" + (Prefs.getChallengeLevel() + 1);
    }
}
