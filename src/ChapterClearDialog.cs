/*
 * Runs the screen shown after a level is cleared, from the intro animation to the next scene.
 * Start sets the intro playing and calls CheckUnlock, which moves the saved position on to the
 * next level. The box shakes until a tap opens it, then the reward counts up, a Clear stamp shows
 * on a chapter clear, and the buttons animate in. Watching a rewarded video multiplies the reward
 * and runs the button animation again. NextClick flies a ruby to the balance, and
 * onGoldFlyCompleted loads the next scene. Flags such as nextClicked, hasShareClicked and
 * hasEventReported make each action run only once.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Bravivio;
using UnityEngine;
using UnityEngine.UI;


public class ChapterClearDialog : Dialog
{
    public GameObject TitleBg;
    public GameObject LightBg;
    public GameObject Progress;
    public GameObject LevelProgressPanel;
    public GameObject Level;
    public GameObject GiftImage;
    public GameObject VideoButton;
    public GameObject titleGold;
    public GameObject GiftBox;
    public GameObject tip;
    public GameObject ResultPanel;
    public GameObject NextButton;
    public GameObject ShareButton;
    public GameObject ChapterButton;
    public GameObject GoldText;
    public GameObject VideoText;
    public GameObject Explose;
    public GameObject Clear;
    public GameObject Gold;
    public GameObject GoldVideo;
    public GameObject GoldAchor;
    public Sprite giftBoxCapter;
    public Sprite GoldChapter;
    public GameObject ShareText;

    private bool buttonNextClick = true;

    private int numLevels;
    int numSections;
    int numChapter;
    bool isLastLevel;
    int subWorld;
    int level;
    bool isChapterClear;
    bool acceptTouch;
    private ProgressBar progressBar;
    private Text LevelText;
    private bool videoClicked = false;
    private int addGold = 0;
    private float multipleOfExtraRubyReward;
    private bool show = false;

    private GameObject rubyFly;

    private bool nextClicked;
    private bool videoWatched = false;
    private bool hasShareClicked;
    private bool hasEventReported;
    private bool isShareAndContinue;
    private Vector3 originChapterBtnPosition;

    void Awake()
    {
        GetComponent<Canvas>().worldCamera = Camera.main;
        progressBar = Progress.GetComponent<ProgressBar>();
        LevelText = Level.GetComponent<Text>();
    }

    protected override void Start()
    {
        base.Start();
        // The gift image shows only while the current sub-world has not been passed.
        GiftImage.active = !Prefs.IsThisSubWorldPassed();
        multipleOfExtraRubyReward = CombineDataUtils.getSettingsPassedVideo().multipleOfExtraRubyReward;
        VideoText.GetComponent<Text>().text = "Ruby x" + multipleOfExtraRubyReward;

        // show decides whether OnShareAnimEnd reveals the video button. It needs the video setting
        // on, an ad ready, and levelInTotal at least videoRewardLevel - 1 (with videoRewardLevel
        // 5, from level 4 on). Paying users also need videoRewardPayUser set to "ON" in any letter
        // case.
        show = false;
        CombineDataInfo.UserPath userPath = CombineDataUtils.getSettingsUserPath();
        if (CombineDataUtils.getSettingsPassedVideo().appearOrNot == 1 && AdsController.instance.isRewardBaseedVideoReady() && Prefs.levelInTotal >= userPath.videoRewardLevel - 1f) {
            if (CUtils.IsBuyItem()) {
                if (userPath.videoRewardPayUser != null && userPath.videoRewardPayUser.ToUpper().Equals("ON")) {
                    show = true;
                }
                else {
                    show = false;
                }
            }
            else {
                show = true;
            }
        }

        Sequence sequence = DOTween.Sequence();
        sequence.Append(TitleBg.GetComponent<Transform>().DOScale(1, 0.2f));
        sequence.Insert(0, LightBg.GetComponent<Transform>().DOScale(1, 0.2f));
        float delta = -LevelProgressPanel.transform.position.x;
        WinDialog.addProgressAnim(sequence, LevelProgressPanel, progressBar, LevelText);
        sequence.Append(LevelProgressPanel.GetComponent<Transform>().DOScale(Vector3.zero, 0.2f).SetDelay(0.5f));

        // OnStart and OnComplete are chained on the sequence that Append returns, not on the gift
        // box tween. So the box is activated and applause plays when the whole sequence starts,
        // and the shake begins only after the last step ends.
        sequence.Append(GiftBox.GetComponent<Transform>().DOMoveX(0, 0.4f)).OnStart(() =>
        {
            GiftBox.active = true;
            Sound.instance.Play(Sound.Others.applause);
        }).OnComplete(() =>
        {
            DoGiftBoxShake();
        });

        // CheckUnlock must run here, while Prefs still hold the level just cleared. The chapter
        // button's start position is stored before DoNextButtonScalIn moves it, so OnVideoClicked
        // can put it back.
        CheckUnlock();
        originChapterBtnPosition = ChapterButton.transform.localPosition;
        NetNotification.updateNotification();
        ShareText.GetComponent<Text>().text = "Share&Continue";
        // OnApplicationPause reads isShareAndContinue to continue by itself after a share.
        isShareAndContinue = true;
    }

    /// <summary>
    /// Only the first share click counts. hasShareClicked is cleared in OnApplicationPause when the
    /// app resumes, and that then calls NextClick.
    /// </summary>
    public void OnShareClick()
    {
        if (hasShareClicked)
        {
            return;
        }
        hasShareClicked = true;

        Sound.instance.PlayButton(Sound.Button.Default);
        ReportEvent("share and continue");
        MainController.OnChapterShareClick();
    }

    /// <summary>
    /// The JPG is written only when share.jpg does not exist yet. Later calls return the existing
    /// file, even if originPath is different.
    /// </summary>
    private string getShareFilePath(string originPath)
    {
        Texture2D texture = Resources.Load<Texture2D>(originPath);
        string path = Application.persistentDataPath + "/share.jpg";
        if (!System.IO.File.Exists(path))
        {
            byte[] jpgData = texture.EncodeToJPG();
            System.IO.File.WriteAllBytes(path, jpgData);
        }
        return path;
    }

    /// <summary>
    /// Reads the finished position, then advances Prefs to the next one. Example with numLevels 10
    /// and numSections 3: level 4 gives currentLevel 5. Level 9 in subWorld 2 is a chapter clear
    /// and gives level 0, sub-world 0 and currentWorld + 1.
    /// </summary>
    void CheckUnlock()
    {
        numLevels = Utils.GetNumLevels(Prefs.currentWorld, Prefs.currentSubWorld);
        numSections = Utils.GetNumSections(Prefs.currentWorld);
        numChapter = Prefs.currentWorld;
        subWorld = Prefs.currentSubWorld;
        level = Prefs.currentLevel;
        // isLastLevel is read before the Prefs change below, so it refers to the level just
        // finished.
        isLastLevel = Prefs.IsLastLevel();

        if (level == numLevels - 1 && subWorld == numSections - 1)
        {
            isChapterClear = true;
        }
        else
        {
            isChapterClear = false;
        }

        if (isChapterClear)
        {
            GiftBox.GetComponent<Image>().overrideSprite = giftBoxCapter;
            Gold.GetComponent<Image>().overrideSprite = GoldChapter;
            GoldVideo.GetComponent<Image>().overrideSprite = GoldChapter;
        }

        Prefs.currentLevel = (level + 1) % numLevels;
        if (level == numLevels - 1)
        {
            Prefs.currentSubWorld = (subWorld + 1) % numSections;
            if (subWorld == numSections - 1)
            {
                Prefs.currentWorld++;
            }
        }

        // Only clearing the furthest level moves the unlocked position forward to the new current
        // one and posts a sync.
        if (isLastLevel)
        {
            Prefs.unlockedWorld = Prefs.currentWorld;
            Prefs.unlockedSubWorld = Prefs.currentSubWorld;
            Prefs.unlockedLevel = Prefs.currentLevel;
            NetDataSync.post(MainController.instance, null);
        }
    }

    protected override void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
        }
        // acceptTouch is set in OnShakeEnd and cleared in InitParticle, so only one tap opens the
        // box.
        if (Input.GetMouseButtonDown(0) && acceptTouch)
        {
            InitParticle();
        }
    }

    /// <summary>
    /// The chapter button path passes next = false, which sends onGoldFlyCompleted to scene 2.
    /// nextClicked blocks repeat calls, including the call that OnApplicationPause makes.
    /// </summary>
    public void NextClick(bool next = true)
    {
        if (nextClicked)
        {
            return;
        }
        buttonNextClick = next;
        nextClicked = true;

        ReportEvent("continue");

        if (VideoButton != null && VideoButton.GetComponent<Button>() != null) {
            VideoButton.GetComponent<Button>().interactable = false;
        }
        AdsController.showRewardedVideoDialog = true;
        Sound.instance.PlayButton(Sound.Button.Default);

        WorldController.pageFrom ="0";
        // Clears what HandleRewardBasedVideoRewarded stored, because the fly effect now hands over
        // addGold, the doubled amount if a video was watched.
        Prefs.unclaimGold = 0;
        StartCoroutine(ClaimEffect(GoldText, addGold));
    }

    /// <summary>
    /// The punch rotation loops, with OnShakeEnd named as its completion callback. The shake sound
    /// is scheduled for the same 0.4 s delay.
    /// </summary>
    private void DoGiftBoxShake()
    {
        Timer.Schedule(this, 0.4f, PlayShakeSound);

        Hashtable ht = new Hashtable();
        ht.Add("amount", new Vector3(0f, 0f, 15f));
        ht.Add("space", Space.Self);
        ht.Add("time", 0.5f);
        ht.Add("delay", 0.4f);
        ht.Add("loopType", iTween.LoopType.loop);
        ht.Add("oncomplete", "OnShakeEnd");
        ht.Add("oncompletetarget", gameObject);
        iTween.PunchRotation(GiftBox, ht);
    }

    private void DoResultScalIn()
    {
        ResultPanel.SetActive(true);
        // The reward is read with the numChapter, subWorld and level saved before CheckUnlock
        // advanced Prefs. Then GoldValueUpdate counts the text from 0 to addGold over 1 s, and
        // OnGoldAnimEnd follows.
        addGold = Utils.getSubSection(numChapter, subWorld, level).reward;
        iTween.ScaleTo(ResultPanel, iTween.Hash("time", 1f, "easeType", iTween.EaseType.easeOutBack,
            "scale", new Vector3(1f, 1f, 1f)));
        Sound.instance.Play(Sound.Others.AddGold);
        iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", addGold, "easetype", iTween.EaseType.linear,
            "loopType", iTween.LoopType.none, "onupdate", "GoldValueUpdate", "oncomplete", "OnGoldAnimEnd", "time", 1f));
    }

    /// <summary>
    /// On a chapter clear, the Clear stamp scales in first and reaches DoNextButtonScalIn through
    /// OnClearAnimEnd. Otherwise the buttons come in at once.
    /// </summary>
    private void OnGoldAnimEnd()
    {
        if (isChapterClear)
        {
            Clear.SetActive(true);
            iTween.ScaleTo(Clear, iTween.Hash("time", 0.5f, "easeType", iTween.EaseType.easeOutBack,
            "scale", new Vector3(1f, 1f, 1f), "oncomplete", "OnClearAnimEnd", "oncompletetarget", gameObject));
            PlayClearSound();
        }
        else
        {
            DoNextButtonScalIn();
        }
    }

    private void PlayShakeSound()
    {
        Sound.instance.Play(Sound.Others.Shake);
    }

    private void PlayClearSound()
    {
        Sound.instance.Play(Sound.Others.Stamp);
    }

    private void OnClearAnimEnd()
    {
        DoNextButtonScalIn();
    }

    private void GoldValueUpdate(float value)
    {
        GoldText.SetText("" + (int)value);
    }

    /// <summary>
    /// Called after the reward count, after the stamp, and from both video handlers. The target is
    /// always 113 units above the stored origin, so calling it more than once does not move the
    /// chapter button further.
    /// </summary>
    private void DoNextButtonScalIn()
    {
        iTween.ScaleTo(NextButton, iTween.Hash("time", 0.3f, "easeType", iTween.EaseType.easeOutBack,
            "scale", new Vector3(1f, 1f, 1f), "oncomplete", "DoShareButtonScalIn", "oncompletetarget", gameObject));

        iTween.ScaleTo(ShareButton, iTween.Hash("time", 0.3f, "easeType", iTween.EaseType.easeOutBack, "scale", Vector3.one));
        Vector3 pos = originChapterBtnPosition;
        pos.y += 113;
        iTween.MoveTo(ChapterButton, iTween.Hash("time", 0.3f, "delay", 0.3f, "easeType", iTween.EaseType.linear, "position", pos, "islocal", true, "oncomplete", "OnShareAnimEnd", "oncompletetarget", gameObject));
    }

    private void DoShareButtonScalIn()
    {
    }

    /// <summary>
    /// show is cleared after use, so the video button appears only on the first pass. Later passes,
    /// such as after a video, hide it.
    /// </summary>
    private void OnShareAnimEnd()
    {
        VideoButton.SetActive(show);
        if (show)
        {
            Umeng.Analytics.Event("116");
            FacebookUtil.LogAppEvent("video_double");
        }
        show = false;
    }

    /// <summary>
    /// Before the ad, this subscribes both handlers and puts the next, share and chapter buttons
    /// back in their hidden state. Both handlers end in DoNextButtonScalIn, which animates those
    /// buttons in again.
    /// </summary>
    public void OnVideoClicked()
    {
        Umeng.Analytics.Event("118");
        FacebookUtil.LogAppEvent("video_double_click");
        VideoButton.SetActive(false);
        AdsController.showRewardedVideoDialog = false;
        AdsController.instance.OnAdRewarded += HandleRewardBasedVideoRewarded;
        AdsController.instance.OnAdClosed += HandleRewardBasedVideoClose;
        AdsController.instance.ShowRewardBasedVideo("Double", StatisticsUtil.currentLevel + "");
        Sound.instance.PlayButton(Sound.Button.Default);

        NextButton.GetComponent<RectTransform>().localScale = Vector3.zero;
        ShareButton.GetComponent<RectTransform>().localScale = Vector3.zero;
        ChapterButton.transform.localPosition = originChapterBtnPosition;
    }

    public void HandleRewardBasedVideoRewarded()
    {
        videoWatched = true;
        Debug.Log("==============HandleRewardBasedVideoRewarded");
        Gold.GetComponent<RectTransform>().DOMoveX(GoldAchor.GetComponent<RectTransform>().position.x, 1f);
        GoldVideo.GetComponent<RectTransform>().DOScale(Vector3.one, 1f);
        int tmp = addGold;
        // Rounds to the nearest integer. For example, addGold 13 with a multiplier of 2.5 gives
        // (int)(32.5 + 0.5) = 33. The text counts up from the old value to the new one.
        addGold = (int)(addGold * multipleOfExtraRubyReward + 0.5f);
        DOTween.To(() => tmp, x => tmp = x, addGold, 1f).OnUpdate(() => {
            GoldText.SetText("" + tmp);
        }).OnComplete(() =>
        {
            DoNextButtonScalIn();
        });

        Sound.instance.Play(Sound.Others.AddGold);

        // Stores the multiplied amount. NextClick sets it back to 0 when the reward is handed
        // over.
        Prefs.unclaimGold = addGold;
    }

    public void HandleRewardBasedVideoClose()
    {
        Debug.Log("==============HandleRewardBasedVideoClose");
        DoNextButtonScalIn();
    }

    private void OnShakeEnd()
    {
        Debug.Log("end : ");
        tip.SetActive(true);
        acceptTouch = true;
    }

    private void InitParticle()
    {
        acceptTouch = false;
        tip.SetActive(false);
        titleGold.SetActive(true);
        GiftBox.SetActive(false);
        Sound.instance.Play(Sound.Others.Boom);

        Instantiate(Explose, GiftBox.transform.position, GiftBox.transform.rotation);
        DoResultScalIn();
    }

    private void OnScaleEnd()
    {
        Debug.Log("end : ");
        DoNextButtonScalIn();
    }

    /// <summary>
    /// Unsubscribes the ad handlers so they are not called after this object is gone. Any exception
    /// here is caught and ignored.
    /// </summary>
    void OnDestroy()
    {
        try
        {
            AdsController.instance.OnAdRewarded -= HandleRewardBasedVideoRewarded;
            AdsController.instance.OnAdClosed -= HandleRewardBasedVideoClose;
        }
        catch (System.Exception)
        {

        }
    }

    /// <summary>
    /// Flies a ruby on a three-point curve from startObject, bending through a middle point offset
    /// by -0.4, to the object tagged RubyBalance. It grows from 0.5 to 0.7 scale on the way. On
    /// arrival it calls onGoldFlyCompleted with rubyCount.
    /// </summary>
    IEnumerator ClaimEffect(GameObject startObject, int rubyCount)
    {
        Transform startTransform = startObject.GetComponent<Transform>();
        Transform rubyBalance = GameObject.FindWithTag("RubyBalance").transform;
        Vector3 middlePoint = CUtils.GetMiddlePoint(startTransform.position, rubyBalance.position, -0.4f);
        Vector3[] waypoints = { startTransform.position, middlePoint, rubyBalance.position };
        rubyFly = Instantiate(MonoUtils.instance.rubyFly);
        rubyFly.transform.position = waypoints[0];
        rubyFly.transform.localScale = 0.5f * Vector3.one;
        rubyFly.GetComponent<RubyFly>().cheer = MonoUtils.instance.cheer;
        iTween.MoveTo(rubyFly, iTween.Hash("path", waypoints, "speed", 30, "oncomplete", "onGoldFlyCompleted", "oncompleteparams", rubyCount, "oncompletetarget", gameObject));
        iTween.ScaleTo(rubyFly, iTween.Hash("scale", 0.7f * Vector3.one, "time", 0.3f));


        yield return new WaitForSeconds(0.1f);
    }


    private void onGoldFlyCompleted(int ruby)
    {
        // The source given to RubyFly depends on whether a video was watched, and the coin
        // analytics are sent only in that case.
        if (videoWatched)
        {
            Dictionary<string, string> umengParam = new Dictionary<string, string>();
            umengParam.Add("From", StatisticsUtil.GOLD_INCREASE_PASS);
            umengParam.Add("Number", ruby + "");
            Umeng.Analytics.Event("51", umengParam);
            Dictionary<string, object> facebookParam = new Dictionary<string, object>();
            facebookParam.Add("From", StatisticsUtil.GOLD_INCREASE_PASS);
            FacebookUtil.LogAppEvent("coin_add", (float)ruby, facebookParam);

            rubyFly.GetComponent<RubyFly>().OnGoldMoveComplete(ruby, StatisticsUtil.GOLD_INCREASE_CHALLENGE_WIN_VIDEO);
        }
        else
        {
            rubyFly.GetComponent<RubyFly>().OnGoldMoveComplete(ruby, StatisticsUtil.GOLD_INCREASE_PASS);
        }

        // The scene is 4 by default, 1 once all chapters are clear, and 2 for the chapter button,
        // which overrides both. The static flags set below tell ChapterItem.init whether to stamp
        // the chapter or activate the section.
        int sceneIndex = 4;
        if (Prefs.isAllChapterClear())
        {
            sceneIndex = 1;
        }
        if (!buttonNextClick)
        {
            FacebookUtil.LogAppEvent("WinPage_chapter_click");
            sceneIndex = 2;
            if (isChapterClear)
            {
                WordControl.isChapterClear = true;
            }
            else
            {
                WorldItem.isActiveSection = true;
            }
        }
        Timer.Schedule(this, 1.5f, ()=> {        
            CUtils.LoadScene(sceneIndex, true, () => {
                Close();
            });
        });
    }

    /// <summary>
    /// When the app comes back from a share, this allows sharing again and continues with
    /// NextClick.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (!pause && hasShareClicked)
        {
            hasShareClicked = false;
            if (isShareAndContinue)
            {
                NextClick();
            }
        }
    }

    /// <summary>
    /// Only the first result is logged, whether it is "continue" or "share and continue".
    /// </summary>
    private void ReportEvent(string result)
    {
        if (!hasEventReported)
        {
            hasEventReported = true;
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("click", result);
            FacebookUtil.LogAppEvent("popup_sectionFinish", null, dict);
            Debug.Log(string.Format("popup_sectionFinish:click:{0}", result));
        }
    }

}
