using UnityEngine;

/// <summary>
/// Home page: the daily challenge entry shows its lock below the unlock level and a dot while
/// today's challenge has levels left.
/// </summary>
public class HomeController : BaseController
{
    public GameObject challengeLock;
    public GameObject challengeDot;

    void Start()
    {
        refreshChallenge();
    }

    public void refreshChallenge()
    {
        bool unlocked = Prefs.levelInTotal > CombineDataUtils.getSettingsUserPath().dailyChallengeLevel - 1;
        string date = NetManager.getDayTime();
        Challenge today = ChallengeUtil.getWordList().items.Find(x => x.date == date);
        bool open = unlocked && today != null && Prefs.getChallengeLevel() < today.challenges.Count;
        if (challengeLock != null) challengeLock.SetActive(!unlocked);
        if (challengeDot != null) challengeDot.SetActive(open);
    }
}
