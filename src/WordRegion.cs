/*
 * Runs the daily challenge screen. LoadChallenge picks the valid words, gives each a LineWord row,
 * restores saved answers and passes words and rows to a new DailyChallenge; CheckAnswer and
 * ChallengeHint forward to it. The title, counter, tip and compliment methods update labels, and
 * tips and compliments are hidden after a delay unless newer text has replaced them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class WordRegion : MonoBehaviour
{
    public const string LEVEL_PROGRESS = "level_progress_";
    static readonly string[] COMPLIMENTS = { "Good!", "Great!", "Excellent!", "Amazing!", "Perfect!" };

    public Text challengeDesc;
    public Text challengeTitle;
    public Text successText;
    public Text tipText;
    public Text complimentText;
    public TextPreview textPreview;
    public DailyChallenge challenge;
    public int successAnswerNumber;
    int tipId, complimentId;

    // One string a answer of the unlocked level, one char a letter: '0' not shown, else shown.
    public static string[] GetLevelProgress()
    {
        // With unlocked world 2, subworld 1 and level 5 the key is "level_progress_2_1_5"; a null
        // array becomes an empty one.
        string key = LEVEL_PROGRESS + Prefs.unlockedWorld + "_" + Prefs.unlockedSubWorld + "_" + Prefs.unlockedLevel;
        return CryptoPlayerPrefsX.GetStringArray(key) ?? new string[0];
    }

    // The scene's lines, no more than the valid words (the game's words spelled from the challenge word's letters,
    // at least minLetters long); restores today's progress and starts the challenge.
    public void LoadChallenge(ChallengeItem item)
    {
        var words = ExtraWordUtil.getExtraWordList().Where(w => w.Length >= item.minLetters
            && w.All(c => w.Count(x => x == c) <= item.word.Count(x => x == c))).ToList();
        var lines = gameObject.GetComponentsInChildren<LineWord>().Take(words.Count).ToList();
        string[] progress = DailyChallenge.GetChallengeProgress() ?? new string[0];
        // With no saved answers, the progress and hint counters are reset to zero too.
        if (progress.Length == 0) Prefs.challengeProgress = Prefs.challengeHintProgress = Prefs.challengeHintTotalNum = 0;
        for (int i = 0; i < lines.Count; i++)
        {
            lines[i].SetCellCount(item.word.Length);
            lines[i].SetProgress(i < progress.Length ? progress[i] : string.Empty);
        }
        challenge = new DailyChallenge();
        challenge.init(this, item, words);
        challenge.setLines(lines);
        refreshChallengeTitle();
    }

    public void CheckAnswer(string word)
    {
        if (MainController.instance != null && MainController.instance.isGameComplete) return;
        textPreview.SetText(word);
        challenge.checkChallengeAnswer(word);
    }

    public bool ChallengeHint()
    {
        return challenge.challengeHint();
    }

    public void refreshChallengeTitle()
    {
        if (challenge == null) return;
        // A row counts as found when its answer starts with an upper-case letter; 3 such rows of 8
        // give "3/8".
        int found = challenge.lines.Count(l => l.answer.Length > 0 && char.IsUpper(l.answer[0]));
        string title = found + "/" + challenge.lines.Count;
        if (challengeTitle != null) challengeTitle.text = title;
        Debug.Log("Challenge words: " + title);
    }

    public void setSuccessAnswerNumber(int number)
    {
        // The number is added to the running total, not stored as the total.
        successAnswerNumber += number;
        if (successText != null) successText.text = successAnswerNumber.ToString();
    }

    public void showCompliment()
    {
        string text = COMPLIMENTS[Random.Range(0, COMPLIMENTS.Length)];
        Debug.Log("Compliment: " + text);
        Show(complimentText, text, ++complimentId, 1f, () => complimentId);
    }

    public void showTips(string text)
    {
        Debug.Log("Tip: " + text);
        Show(tipText, text, ++tipId, 1.5f, () => tipId);
    }

    void Show(Text label, string text, int id, float time, System.Func<int> current)
    {
        if (label == null) return;
        label.text = text;
        label.gameObject.SetActive(true);
        Timer.Schedule(this, time, () =>
        {
            // The id check keeps an older timer from hiding newer text shown in the meantime.
            if (current() == id && label != null) label.gameObject.SetActive(false);
        });
    }
}
