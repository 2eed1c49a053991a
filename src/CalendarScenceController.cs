/*
 * Shows today's challenge result and moves the day's new stars into place. It reads today's star
 * count, sets the button labels and layout, and snaps stars already animated today to full scale.
 * The remaining stars grow in one shared DOTween sequence, and when that sequence completes the
 * calendar item is animated. A separate Timer lifts the click blocker and saves the count in
 * PlayerPrefs, so later visits on the same day skip those tweens. The screen also turns today's
 * pending challenge record into a claimed one and then shows the award dialog.
 */
using UnityEngine;
using Umeng;
using System.Collections.Generic;
using ZKWCryptoPlayerPrefs;
using System;

using DG.Tweening;

public class CalendarScenceController : BaseController
{
    public GameObject Date;
    public GameObject WordCalendarObj;
    public GameObject AllTime;
    public GameObject ChallengeText;
	public GameObject shareText;
    public List<GameObject> Stars;
    
    /// <summary>
    /// Timing in seconds: new stars start ANIM_DETA_TIME apart, after ANIM_START_DELAY_TIME, and
    /// each grow tween lasts ANIM_TIME_EACH.
    /// </summary>
    public static  float ANIM_DETA_TIME         = 0.5f;
    public static  float ANIM_TIME_EACH         = 0.7f;
    public static  float ANIM_START_DELAY_TIME  = 0.2f;
 
	public GameObject DisableClick;


    private const string PREF_ANIM_DAY  = "calendarAnimedDay";
    private const string PREF_ANIM_STAR  = "calendarAnimedStar";

    WordCalendar wordCalendar;

	public GameObject btnShare,btnChallenge;
	public ChallengeShareHelper challengeShareHelper;
	/// <summary>
	/// Blocks repeated shares until the app resumes; OnApplicationPause clears it.
	/// </summary>
	bool hasShareClicked = false;
	/// <summary>
	/// Makes ReportEvent log only once per scene, so the first button pressed decides the reported
	/// result.
	/// </summary>
	bool hasEventReported = false;
	/// <summary>
	/// Set when today has three or more stars; a resume after sharing then goes on into Challenge.
	/// </summary>
	bool isShareAndContinue=false;

    void Awake() {
        base.Awake();
        wordCalendar = WordCalendarObj.GetComponent<WordCalendar>();
        wordCalendar.addOnMonthChangedListener(onMonthChanged);

    }

    /// <summary>
    /// Created by the first animte call, so all new stars share one sequence and its OnComplete
    /// fires once, after the last tween.
    /// </summary>
    Sequence animToAnchorSequence;
    void Start()
    {
        int star =  ChallengeRecordsManager.GetStarsForDay(ChallengeRecordsManager.GetDayFromDate(DateTime.Now));
        // With fewer than three stars the share button is hidden and the challenge button shifts
        // 200 units left.
        if(star>=3){
			ChallengeText.GetComponent <UnityEngine.UI.Text>().text = "Finish";
			shareText.GetComponent <UnityEngine.UI.Text>().text = "Share & Finish";
			isShareAndContinue = true;
        }else{
			btnShare.SetActive(false);
			btnChallenge.transform.MoveLocalX(-200);
            ChallengeText.GetComponent <UnityEngine.UI.Text>().text = "Back";
			shareText.GetComponent <UnityEngine.UI.Text>().text = "Share & Back";
            
        }

        int animedStar  = GetTodayAnimedStar();

        // Stars animated earlier today are snapped to full scale. Only indices animedStar up to
        // star minus one are tweened, so Stars needs at least star entries.
        for (int i = 0; i < animedStar; i ++) {
            setStarToAnchor(Stars[i]);
        }

        int willAnimStar  = star - animedStar;

        for (int i = 0; i < willAnimStar ; i++)
        {
            animte(ANIM_DETA_TIME*i , Stars[animedStar + i]);
        }

        if(willAnimStar > 0 && star == 3){
            Sound.instance.Play(Sound.Others.daily_win);
        }
       
        // Example with 2 new stars: 0.2 + (2*2-1)*0.5 + 0.7 = 2.4 s, while the second star's tween
        // runs from 0.7 to 1.4 s. With none the delay is 0.2 - 0.5 + 0.7 = 0.4 s.
        Timer.Schedule(this , ANIM_START_DELAY_TIME + (willAnimStar*2 - 1) * ANIM_DETA_TIME + ANIM_TIME_EACH, onAnimFinished);

        checkChallengeAwards();
    }
    
    void onAnimFinished() {
        DisableClick.SetActive(false);
        // Re-reads today's stars and stores them as already animated, so later visits today skip
        // the tween.
        int star =  ChallengeRecordsManager.GetStarsForDay(ChallengeRecordsManager.GetDayFromDate(DateTime.Now));
        SetTodayAnimedStar(star);
    }

    void animte(float startTime , GameObject star) {
        if(animToAnchorSequence == null){
            animToAnchorSequence = DOTween.Sequence();
            animToAnchorSequence.OnComplete(()=>{
                animateToCalendar();
            });
        }

         // Inserted at an absolute time, so star i starts at 0.2 + 0.5*i seconds; its sound plays
         // as the tween begins.
         animToAnchorSequence.Insert( startTime + ANIM_START_DELAY_TIME , 
           star.transform.DOScale( new Vector3(1 , 1 ,1), ANIM_TIME_EACH) .SetEase( Ease.OutElastic).OnStart(()=>{
               Sound.instance.Play(Sound.Others.daily_star);
           }) );
    }

    void animateToCalendar() {
        wordCalendar.AnimStarForItem();
    }

    void setStarToAnchor(GameObject star) {
        star.transform.localScale = new Vector3(1 , 1 , 1);
    }

 
    void Update()
    {

    }

    void onMonthChanged(DateTime date) {
        // The "y" pattern gives year and month in the current culture's format.
        Date.GetComponent<UnityEngine.UI.Text>().text = date.ToString("y");
    }

    public void Challenge()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        int star =  ChallengeRecordsManager.GetStarsForDay(ChallengeRecordsManager.GetDayFromDate(DateTime.Now));
        if(star == 3) {//已经完成3颗星。点击之后直接跳转到普通关卡
            MainController.setPageType(1);
			CUtils.LoadScene(4, true);
        }else{//没有完成三颗星。点击之后跳转到挑战关
            MainController.setPageType(2);
			CUtils.LoadScene(4, true);
        }

        ReportEvent("finish");
    }

    public void Share()
    {
		if(hasShareClicked)
			return;
		hasShareClicked = true;
		ReportEvent("share and finish");
		challengeShareHelper.OnShare();
    }
    public void Close()
    {
        // Reports "close" first, so the "finish" report inside Challenge is suppressed by the
        // once-only flag.
        ReportEvent("close");
        this.Challenge();
     }

    public static int GetTodayAnimedStar() {
       // Returns 0 whenever the stored day is not today, so the count resets daily; otherwise
       // returns the count saved by onAnimFinished.
       int day =  PlayerPrefs.GetInt(PREF_ANIM_DAY);
        if(ChallengeRecordsManager.GetDayFromDate(DateTime.Now) != day) {
            return 0;
        }
        return PlayerPrefs.GetInt(PREF_ANIM_STAR);
    }


    public static void SetTodayAnimedStar(int star) {
        PlayerPrefs.SetInt(PREF_ANIM_DAY, ChallengeRecordsManager.GetDayFromDate(DateTime.Now));
        PlayerPrefs.SetInt(PREF_ANIM_STAR , star);
    }

    void OnDestroy() {
        try {
            // Fetched again before unsubscribing; any exception here is swallowed.
            wordCalendar = WordCalendarObj.GetComponent<WordCalendar>();
            wordCalendar.removeOnMonthChangedListener(onMonthChanged);
        }catch(Exception) {

        }
    }

	public override void OnApplicationPause (bool pause)
	{
		base.OnApplicationPause (pause);
		// On resume after a share, clears the guard and, with three or more stars today, continues
		// as if Challenge were pressed.
		if (!pause) {
			if (hasShareClicked) {
				hasShareClicked = false;
				if (isShareAndContinue) {
					this.Challenge ();
				}
			}
		}
	}

	void ReportEvent(string result) {

        if(!hasEventReported) {
            hasEventReported = true;
         Dictionary<string , object> param = new Dictionary<string , object> ();
            param.Add("click", result);
            FacebookUtil.LogAppEvent("popup_challengeFinish"  , parameters : param);

			Debug.Log (string.Format ("popup_challengeFinish:click:{0}" , result));
        }
	}

	void checkChallengeAwards() {
		// Records are a day string, an underscore and a flag. Only the first record's date is
		// checked: if it is more than six days old or in the future, every record is cleared (a
		// first record 8 days old leaves no rows).
		string[] records = Prefs.GetChallengeRecords();
		string now = NetManager.getDayTime();
		bool save = false;
		List<string> recordArr = new List<string> ();
		if (records.Length > 0) {
			string record = records[0];
			System.DateTime date = NetManager.getDateTime (record.Split('_')[0]);

			int ageInDays = System.DateTime.Now.Subtract (date).Days;
			if (ageInDays < 0 || ageInDays > 6) {
				Prefs.ClearChallengeRecords ();
				records = new string[0];
			}
		}

		for (int i = 0; i < records.Length; i++) {
			// Today's record with flag 0 becomes flag 1, which triggers the save and the award
			// popup; other records are kept unchanged.
			if (records[i].StartsWith (now)) {
				string temp = now + "_0";
				if (records[i].Equals (temp)) {
					save = true;
					records[i] = now + "_1";
				}
			}
			recordArr.Add (records[i]);
		}

		// Shows one row per kept record, so recordList needs at least that many entries.
		refreshRecords (recordArr.Count);

		if (save) {
			Prefs.saveChallengeRecords (recordArr);
			popupAwards ();
		}

	}

	public List<GameObject> recordList;
	void refreshRecords(int count) {
		for(int i = 0 ; i < count ; i++) {
			recordList [i].SetActive (true);
		}
	}

	void popupAwards() {
		DialogController.instance.ShowDialog (DialogType.ChallengeAward,
			DialogShow.REPLACE_CURRENT,
			string.Empty
		);
	}
}
