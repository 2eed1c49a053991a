/*
 * Opens today's daily challenge from a button. If the player has not cleared enough levels, a
 * toast names the unlock level and the method returns before playing the button sound.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class ButtonGotoChallenge : MyButton
{
    public int sceneIndex;
    public bool useScreenFader;
    public bool isHome;

    public override void OnButtonClick()
    {
        base.OnButtonClick();
        // Locked while levelInTotal is below dailyChallengeLevel: with an unlock level of 10, a
        // total of 9 shows the toast and 10 goes on.
        if (Prefs.levelInTotal <= CombineDataUtils.getSettingsUserPath().dailyChallengeLevel - 1)
        {
            Toast.instance.ShowMessage(DailyChallenge.CHALLEN_LOCK_TIP + CombineDataUtils.getSettingsUserPath().dailyChallengeLevel, DailyChallenge.UNLOCK_CHALLENGE_TIP_TIME);
            return;
        }
        string date = NetManager.getDayTime();
        Challenge challenge = ChallengeUtil.getWordList().items.Find(x => x.date == date);
        // Analytics are logged and scene 4 loads only when a challenge exists for today's date and
        // the stored challenge level is below its challenge count. Otherwise scene 6 loads.
        if (challenge != null && Prefs.getChallengeLevel() < challenge.challenges.Count)
        {
            //Umeng
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("From", "Home");
            Umeng.Analytics.Event("110", dic);
            //Facebook
            var parameters = new Dictionary<string, object>();
            parameters.Add("From", "Home");
            FacebookUtil.LogAppEvent("dailychallenge_click", null, parameters);
            MainController.setPageType(2);
            CUtils.LoadScene(4, true);
        }
        else
        {
            CUtils.LoadScene(6, true);
        }
        Sound.instance.PlayButton(Sound.Button.Default);
    }
}
