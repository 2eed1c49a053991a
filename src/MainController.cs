using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller of the game page, which plays a level (page type 1) or the daily challenge (2).
/// </summary>
public class MainController : BaseController
{
    public static MainController instance;
    private static int pageType = 1;

    public bool isGameComplete;
    public GameObject normalPage, challengePage;
    public Button[] buttons;
    public GameObject themeRedDot;
    public LevelShareHelper levelShareHelper;
    public WordRegion wordRegion;

    protected override void Awake()
    {
        base.Awake();
        instance = this;
        if (normalPage != null) normalPage.SetActive(isNormalState());
        if (challengePage != null) challengePage.SetActive(!isNormalState());
    }

    // The challenge page loads today's challenge at the player's challenge level.
    void Start()
    {
        if (isNormalState()) return;
        string date = NetManager.getDayTime();
        Prefs.lastEnterChallengeTime = date;
        wordRegion.LoadChallenge(ChallengeUtil.getWordList().items.Find(x => x.date == date).challenges[Prefs.getChallengeLevel()]);
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public static void setPageType(int type)
    {
        pageType = type;
    }

    public static bool isNormalState()
    {
        return pageType != 2;
    }

    public void disableButtons()
    {
        if (buttons == null) return;
        foreach (Button button in buttons)
        {
            if (button != null) button.interactable = false;
        }
    }

    public static void CloseRedDot()
    {
        if (instance != null && instance.themeRedDot != null)
        {
            instance.themeRedDot.SetActive(false);
        }
    }

    /// <summary>
    /// The chapter-clear share: a picture of the finished board with the chapter text.
    /// </summary>
    public static void OnChapterShareClick()
    {
        instance.levelShareHelper.SetIsDailyChallenge(false);
        instance.levelShareHelper.OnShare();
    }
}
