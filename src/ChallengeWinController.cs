/*
 * Runs the daily challenge win screen. Awake loads the reward per word category from global
 * settings. Start works out from today's challenge level how many stars to show and how many
 * appear at once, sets the progress bar to the previous level, saves and syncs today's record, and
 * starts the score tweens. When the score count-up finishes it chains into the clear badge (at
 * three stars only), then animStar, which pops the new stars and fills the bar before enableClick
 * reveals the Next button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class ChallengeWinController : BaseController
{
	/// <summary>
	/// Static, so it outlives this screen; Awake fills it anew each time the scene loads, and it
	/// stays indexed by category position.
	/// </summary>
	static List<int> SCORE=new List<int>();

	public GameObject Canvas;
	public List<GameObject> WordCounts;
	public List<GameObject> Stars;
	public GameObject DailyClear;
	public GameObject Date;
	public GameObject ResultScore;
	public GameObject CenterPanel;
	public List<GameObject> ScoreItems;
	public GameObject ScorePanel;
	public GameObject NextBtn;
	public List<Text> rewardTxts;

	static float DELAY_TIME=0.2f;
	static float EACH_ITEM_TIME=0.5f;
	static float EACH_ITEM_DELAY_TIME=0f;
	static float SCORE_NUMBER_ANIM_TIME=0.5f;
	static float SCORE_BUTTON_ANIM_TIME=0.3f;
	static float RESULT_ANIM_DELAY_TIME=0.5f;
	static float CENTER_PANEL_ANIM_TIME=0.2f;
	static float BUTTON_ANIM_DELAY_TIME=0.2f;
	static float STAR_ANIM_DELAY_TIME=0.2f;

	Sequence animToAnchorSequence;
	Sequence scoreSequence;

	public GameObject processThree;
	public GameObject processFive;
	public Image imageThree;
	public Image imageFive;
	public Image imageCurrent;
	
	private float progress;
	private float startProgress;
	private int shouldShowStarCount = 0;
	private int animedStar = 0;

	void Awake()
	{
		Canvas.GetComponent<Canvas>().worldCamera = Camera.main;

		try
		{
			// The setting is a comma-separated list of integers, one per category index, each also
			// written to the matching reward label. A parse failure or too few labels jumps to the
			// catch, which swaps in the fixed list; labels already written keep their values.
			string[] arr= CombineDataUtils.getSettingsGlobal().dailyChallengeReward.Split(',');
			SCORE.Clear();
			for (int i = 0; i < arr.Length; i++) {
				SCORE.Add(int.Parse(arr[i]));
				rewardTxts[i].text = arr[i];
			}
		}
		catch (Exception ex)
		{
			SCORE=new List<int>{3,4,5,6,7,8};
		}
	}

    // Use this for initialization
	void Start()
	{
		Date.GetComponent<Text>().text = DateTime.Now.ToString("m");
		int challengeLevel = Prefs.getChallengeLevel ();

		var todayId = NetManager.getDayTime ();
		var challenge = ChallengeUtil.getWordList().items.Find(x => x.date == todayId);
		int totalLevel = challenge.challenges.Count;

		// With five challenges, levels 1–2 show one star, 3–4 two and 5 three. animedStar counts
		// stars set instantly, so only levels 1, 3 and 5 animate one new star. Levels 2 and 4
		// animate none.
		if (totalLevel == 5) {
			processFive.SetActive (true);
			if (challengeLevel < 3) {
				shouldShowStarCount = 1;
			} else if (challengeLevel < 5) {
				shouldShowStarCount = 2;
			} else {
				shouldShowStarCount = 3;
			}

			imageCurrent = imageFive;
			progress = (float)challengeLevel / (float)totalLevel;
			startProgress = (float)(challengeLevel - 1) / (float)totalLevel;

			animedStar = shouldShowStarCount;
			if (challengeLevel != 2 && challengeLevel != 4) {
				animedStar -= 1;
			}

		} else {

			// With three challenges, each level adds one star and the newest is animated. For
			// example, level 2 sets Stars[0] at once, animates Stars[1], and fills the bar from
			// 1/3 to 2/3.
			shouldShowStarCount = challengeLevel ;
			processThree.SetActive (true);
			progress = (float)challengeLevel / (float)totalLevel;
			startProgress = (float)(challengeLevel - 1) / (float)totalLevel;
			imageCurrent = imageThree;
			animedStar = shouldShowStarCount - 1;
		}


		imageCurrent.fillAmount = startProgress;

		// Only level 0 in the three-challenge branch gives -1 here. Then no panel, score, record
		// save or Next button follows.
		if (animedStar < 0) {
			return;
		}
		CenterPanel.GetComponent<Transform>().DOScale(Vector3.one,CENTER_PANEL_ANIM_TIME).SetDelay(DELAY_TIME).OnStart(()=>{
			Sound.instance.Play(Sound.Others.daily_win_normal);
		});

		setWordsCount();

		for (int i = 0; i < animedStar; i++) {
			setAnimatedStar(Stars[i]);
		}
		
		// The callback only logs, so a failed sync does not affect this screen.
		ChallengeRecordsManager.saveChallengeStarsForToday (challengeLevel);
		ChallengeRecordsManager.AddTodayToNeedSync ();
		ChallengeRecordSync.postNew (this, () => {
			Debug.Log("Record sync finish");
		});

		// Each row is sized to a sixth of the panel height and hidden at zero scale, so only the
		// delayed tweens from setWordsCount make it visible.
		Rect panelRect = ScorePanel.GetComponent<RectTransform> ().rect;
		for (int i = 0; i < ScoreItems.Count; i++) {
			ScoreItems[i].GetComponent<RectTransform>().sizeDelta = new Vector2(1080, panelRect.height / 6);
			ScoreItems[i].GetComponent<Transform> ().localScale = Vector3.zero;
		}
	}

	void animStar() {
		// count is the number of stars not yet shown, staggered by ANIM_DETA_TIME each. When it is
		// zero no star sequence exists to call enableClick, so it is called here.
		int count = shouldShowStarCount - animedStar;
		for (int i = 0; i < count; i++) {
			animte (CalendarScenceController.ANIM_DETA_TIME*i, Stars [animedStar + i]);
		}

		imageCurrent.DOFillAmount (progress, 1);

		if (count == 0) {
			enableClick();
		}
	}


	void setWordsCount(){

		try
		{
			string[] countsByLength=Prefs.GetChallengeResultList();
			
			if (countsByLength==null) {
				return;
			}
			int score = 0;
			// Each entry is a word count for category i, and coins are the sum of SCORE[i] times
			// count. For example, counts 2 and 1 with rewards 3 and 4 give 10. Entries beyond
			// SCORE earn nothing, and a parse error or too few rows silently ends the method, so
			// no coins, stars or Next button follow.
			for (int i = 0; i < countsByLength.Length; i++) {
				if (i< countsByLength.Length) {
					int count = int.Parse(countsByLength[i]);

					GameObject countLabel=WordCounts[i];

					if (scoreSequence==null) {
						scoreSequence=DOTween.Sequence();
					}
					scoreSequence.Insert(DELAY_TIME*2+EACH_ITEM_DELAY_TIME*i,ScoreItems[i].GetComponent<Transform>().DOScale(Vector3.one,EACH_ITEM_TIME));
					
					countLabel.GetComponent<Text>().text=""+count;

					if (i < SCORE.Count) {
						score += SCORE[i]*count;
					}
				}
			}
			CurrencyController.addBalance (score, StatisticsUtil.GOLD_INCREASE_CHALLENGE_WIN);


			int resultNumber = 0;


			// The delay lets the rows finish scaling in before the total counts up from 0 to
			// score.
			Tween tween=DOTween.To (() => resultNumber, x =>  resultNumber = x, score, SCORE_NUMBER_ANIM_TIME).SetDelay(DELAY_TIME+EACH_ITEM_TIME+EACH_ITEM_DELAY_TIME*countsByLength.Length+RESULT_ANIM_DELAY_TIME).OnStart (()=>{
				Sound.instance.Play(Sound.Others.daily_bonus);

			});
			tween.OnUpdate(()=>
				ResultScore.GetComponent<Text>().text=""+resultNumber
				);


			if (shouldShowStarCount == 3) {
				tween.OnComplete (() => {
					DailyClear.transform.DOScale(Vector3.one,CalendarScenceController.ANIM_TIME_EACH).SetEase(Ease.OutElastic).SetDelay(0.2f).OnStart(()=>{
						Sound.instance.Play(Sound.Others.daily_clear);
					}).OnComplete(()=>{animStar();});
				});
			} else {
				tween.OnComplete (() => {animStar();});
			}



		}
		catch (Exception ex)
		{
		}
	}

	
	/// <summary>
	/// All stars share one sequence, inserted at their offsets. Its OnComplete shows Next once the
	/// last star finishes.
	/// </summary>
	void animte(float startTime, GameObject star)
	{
		if(animToAnchorSequence ==null)
		{
			animToAnchorSequence = DOTween.Sequence();
			animToAnchorSequence.OnComplete(()=>enableClick());
		}
		animToAnchorSequence.Insert(startTime+STAR_ANIM_DELAY_TIME,star.transform.DOScale(new Vector3(1, 1, 1), CalendarScenceController.ANIM_TIME_EACH).SetEase(Ease.OutElastic).OnStart(()=>{
			Sound.instance.Play(Sound.Others.daily_star);
		}));

	}
	void enableClick() {


		// The interstitial is scheduled only after the button has finished scaling in.
		NextBtn.GetComponent<Transform>().DOScale(Vector3.one,SCORE_BUTTON_ANIM_TIME).SetDelay(BUTTON_ANIM_DELAY_TIME).OnComplete(()=>{
			Timer.Schedule(this,500,()=>CUtils.ShowInterstitialAd());
		});
	}

	void setAnimatedStar(GameObject star) {
		star.transform.localScale = new Vector3 (1, 1, 1);
	}

    // Update is called once per frame
	void Update()
	{
		
	}

	public void OnNextClicked()
	{
		Sound.instance.PlayButton(Sound.Button.Default);

		// Fewer than three saved stars leads to scene 4 with page type 2, otherwise scene 6.
		int challengeStars = Prefs.getChallengeStars ();
		if (challengeStars < 3) {
			Debug.Log ("OnNextClicked");
			MainController.setPageType (2);

			CUtils.LoadScene(4,true, null);
		}
		else
		{
			CUtils.LoadScene(6, true, null);
		}

	}
}
