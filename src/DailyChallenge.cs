/*
 * Runs the daily-challenge word puzzle: guesses and hints fill an ordered list of answer lines,
 * the board is saved under a key for the current day, and a win page appears once every line is
 * solved. A guess enters through checkChallengeAnswer, which fills a line and then goes through
 * doHitAnswer to checkChallengeComplete. A hint enters through challengeHint, which reveals one
 * letter of a word picked by getChallengeWord and getChallengeNumber. Two counters in Prefs drive
 * both paths: challengeProgress is the next line a plain guess fills, and challengeHintProgress is
 * the line the next hint targets. init must run first, since it supplies the word list, the region
 * and the hidden win page.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Text;
using DG.Tweening;
using System;

public class DailyChallenge
{
    public const string CHALLEN_LOCK_TIP = "Daily Challenge will be unlocked\n after level ";
    public const string CHALLEN_UNLOCK_TIP = "";
    public const float UNLOCK_CHALLENGE_TIP_TIME = 1.5f;

    /// <summary>
    /// Answer lines in order; challengeProgress and challengeHintProgress are indexes into this
    /// list.
    /// </summary>
    public List<LineWord> lines = new List<LineWord>();

    ChallengeItem challengeItem;

    WordRegion wordRegion;
    //每日挑战词单
    List<string> challengeWords = new List<string>();

    /// <summary>
    /// Rules for choosing a word length, loaded from the challenge_rule resource the first time
    /// getChallengeNumber needs them.
    /// </summary>
    ChallengeRule challengeRule;
    GameObject win;

    public void init(WordRegion region, ChallengeItem item, List<string> words)
    {

        wordRegion = region;

        challengeItem = item;

        //词单
        challengeWords = words;

        // The win page is created once here and stays hidden until gotoChallengeWinPage activates
        // it.
        win = GameObject.Instantiate(Resources.Load<GameObject>("DailyChallengeWin"));
        win.SetActive(false);
    }

    public void setLines(List<LineWord> ls)
    {
        lines = ls;
    }

    public bool isHintAll()
    {
        // True once the hint pointer has moved past the last line, so no line is left to hint.
        return Prefs.challengeHintProgress >= lines.Count;
    }

    /// <summary>
    /// Reveals one more letter on the line at challengeHintProgress, or advances the hint pointer
    /// when no word can be extended there. Returns true whenever such a line existed, and saves the
    /// board in every case.
    /// </summary>
    public bool challengeHint()
    {
        bool showHintText = false;
        //当前字谜提示
        if (Prefs.challengeHintProgress < lines.Count)
        {
            var line = lines[Prefs.challengeHintProgress];
            // The letters already shown on the line, with the '*' and '-' markers removed; they
            // are the prefix the picked word must start with, and their count is the index of the
            // next letter to reveal.
            string answer = line.answer.Replace("*", string.Empty).Replace("-", string.Empty);
            //选择挑战词
            string hintWord = getChallengeWord(answer, Prefs.challengeHintTotalNum);
            // A result no longer than the letters shown means no word is left to reveal on this
            // line (the chosen word is already fully revealed), so the hint moves on to the next line.
            if (hintWord.Length <= answer.Length)
            {
                //已经显示提示答案
                if (Prefs.challengeHintProgress == Prefs.challengeProgress)
                {
                    Prefs.challengeProgress++;
                }
                // The hint pointer rejoins the fill pointer, so the next hint targets the next
                // unfilled line.
                Prefs.challengeHintProgress = Prefs.challengeProgress;
            }
            else
            {
                if (hintWord != null && hintWord != string.Empty)
                {
                    // Reveals the single letter right after the shown prefix; for example, prefix
                    // "ca" and word "cart" give "r".
                    line.showChallengeHint(hintWord.Substring(answer.Length,1), Prefs.challengeHintTotalNum);
                    wordRegion.challengeDesc.gameObject.SetActive(false);
                }
            }

            //可以显示

            showHintText = true;
        }
        saveChallengeProgress();
        return showHintText;
    }

    /// <summary>
    /// Picks the word to hint: a challenge word not yet on any line that starts with startCh and
    /// has length chNum. When chNum is 0, it first draws a length and stores it. Returns an empty
    /// string when no word fits.
    /// </summary>
    string getChallengeWord(string startCh, int chNum)
    {
        List<string> findWords = new List<string>();
        foreach (string word in challengeWords)
        {
            // Words already placed on a line are excluded; the comparison ignores case and drops
            // '*'.
            var exitLine = lines.Find((x) =>
            {
                return x.answer.Replace("*", string.Empty).Equals(word, StringComparison.OrdinalIgnoreCase);
            });
            if (exitLine == null)
            {
                findWords.Add(word);
            }
        }

        //首尾一致
        List<string> filterWords = new List<string>();
        if (startCh != null && startCh != string.Empty)
        {
            foreach (string word in findWords)
            {
                // This prefix test is case-sensitive, unlike the exclusion above.
                if (word.StartsWith(startCh))
                {
                    filterWords.Add(word);
                }
            }
        }
        else
        {
            filterWords.AddRange(findWords);
        }


        if (chNum == 0)
        {
            //找出这个几个字母单词
            List<int> lengths = new List<int>();
            // Candidate lengths run from 2 up to the length of the challenge item's word; for
            // example, unfound words "cat" and "cart" with prefix "ca" give lengths [3, 4].
            for (int j = 2; j <= challengeItem.word.Length; j++)
            {
                // 是否存在len的单词未显示
                List<string> words = filterWords.FindAll((x) => { return x.Length == j; });
                if (words.Count != 0)
                {
                    lengths.Add(j);
                }
            }

            if (lengths.Count > 0)
            {
                chNum = getChallengeNumber(lengths);
                // The length is stored so that later hints on the same line keep aiming at a word
                // of this length, until hintAnswerIndex resets it to 0.
                Prefs.challengeHintTotalNum = chNum;
            }
        }

        string challengeWord = string.Empty;
        // The first filtered word with the chosen length wins; if none has that length, the empty
        // string is returned.
        foreach (string word in filterWords)
        {
            if (word.Length == chNum)
            {
                challengeWord = word;
                break;
            }
        }

        return challengeWord;
    }

    /// <summary>
    /// Makes a weighted random pick among the candidate lengths. The rule is chosen by how many
    /// lengths exist, and its percents become cumulative thresholds that are tested against a roll
    /// from 0 to 99.
    /// </summary>
    private int getChallengeNumber(List<int> lengths)
    {
        if (challengeRule == null)
        {
            string json = Resources.Load<TextAsset>("challenge_rule").text;
            challengeRule = JsonUtility.FromJson<ChallengeRule>(json);
        }

        // rules needs at least as many entries as the number of candidate lengths.
        var rule = challengeRule.rules[lengths.Count - 1];

        int value = new System.Random().Next(100);

        List<int> values = new List<int>();

        int start = 0;
        // Example: percents [30, 70] give thresholds [30, 100]; a roll of 45 picks index 1, so
        // lengths[1] is returned.
        foreach (var num in rule.percents)
        {
            start += num;
            values.Add(start);
        }

        // If the roll reaches no threshold, which can happen when the percents sum to less than
        // 100, index 0 is kept.
        int chosen = 0;
        for (int i = 0; i < values.Count; i++)
        {
            if (value < values[i])
            {
                chosen = i;
                break;
            }
        }

        return lengths[chosen];
    }

    //save challenge progress
    private void saveChallengeProgress()
    {
        // Each line's cell texts are joined into one string per line and stored under today's key,
        // which GetChallengeProgress reads back.
        List<string> pro = new List<string>();
        foreach (LineWord line in lines)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Cell c in line.cells)
            {
                sb.Append(c.getText());
            }
            pro.Add(sb.ToString());
        }

        string key = NetManager.getDayTime();
        CryptoPlayerPrefsX.SetStringArray("challenge_progress_" + key, pro.ToArray());
    }

    //获取指定时间的挑战进度
    static public string[] GetChallengeProgress()
    {
        string key = NetManager.getDayTime();
        return CryptoPlayerPrefsX.GetStringArray("challenge_progress_" + key);
    }

    public void clearChallengeProgress()
    {
        // Resets the fill pointer and deletes today's saved board; the hint pointer is left
        // unchanged.
        Prefs.challengeProgress = 0;
        string key = NetManager.getDayTime();
        CPlayerPrefs.DeleteKey("challenge_progress_" + key);
    }

    /// <summary>
    /// Finds the first line whose shown letters are a prefix of the guess. The line's answer
    /// without '*' must have the guess's length, and the lowercased guess must start with that
    /// answer once '-' is also removed. On a match, the stored hint length is reset to 0 so the
    /// next hint draws a new one; returns -1 when no line qualifies.
    /// </summary>
    private int hintAnswerIndex(string answer)
    {
        for (int i = 0; i < lines.Count; i++)
        {
            var line = lines[i];
            string checkLine = line.answer.Replace("*", string.Empty);
            string check = answer.ToLower();
            if (answer.Length == checkLine.Length && check.StartsWith(checkLine.Replace("-", string.Empty)))
            {
                Prefs.challengeHintTotalNum = 0;
                return i;
            }
        }
        return -1;
    }

    private bool isChallengeAnswer(string answer)
    {
        bool find = false;
        // An exact match against the lowercased guess, so the word list is expected to be in
        // lowercase.
        string findWord = challengeWords.Find((x) => { return x == answer.ToLower(); });
        if (findWord != null && findWord != string.Empty)
        {
            find = true;
        }
        return find;
    }

    private void checkChallengeComplete()
    {
        // A line is unsolved when its answer without '*' is empty or starts with a lowercase
        // letter; with no lines at all, the challenge counts as complete.
        saveChallengeProgress();

        bool complete = true;
        foreach (var l in lines)
        {
            string answer = l.answer;
            if (answer.Replace("*", string.Empty).Length == 0)
            {
                complete = false;
                break;
            }

            if (Char.IsLower(answer, 0))
            {
                complete = false;
                break;
            }

            complete = true;
        }

        if (complete)
        {
            //是否成功过
            if (MainController.instance.isGameComplete)
            {
                return;
            }
            // This flag is set first, so later hits after completion return early above.
            MainController.instance.isGameComplete = true;
            MainController.instance.disableButtons();

            this.clearChallengeProgress();

            //完成后，弹出result页面
            Timer.Schedule(wordRegion, 1f, () =>
            {
                Pan.instance.hideWord();
                Pan.onHideEnd = gotoChallengeWinPage;
            });

            // event
            //完成每日挑战统计
            Dictionary<string, string> gameComplete = new Dictionary<string, string>();
            // The analytics report the stored challenge level plus one; the level itself is
            // incremented later, in gotoChallengeWinPage.
            gameComplete.Add("Level", (Prefs.getChallengeLevel() + 1) + "");
            Umeng.Analytics.Event("112", gameComplete);

            Dictionary<string, object> gameCompleteFB = new Dictionary<string, object>();
            gameCompleteFB.Add("Level", (Prefs.getChallengeLevel() + 1) + "");
            FacebookUtil.LogAppEvent("success_dailychallenge", parameters: gameCompleteFB);

            Dictionary<string, string> lasttimeGcomplete =
                 new Dictionary<string, string>() {
                            { "Level", (Prefs.getChallengeLevel() + 1) + "" }
                 };
            AppsFlyer.trackRichEvent("success_dailychallenge", lasttimeGcomplete);

            // event
        }
    }

    private void gotoChallengeWinPage()
    {
        // Counts the lines by answer length, from 2 to 7 letters, into six strings for the result
        // page, then advances the challenge level, records today and shows the win page.
        SalesData.win();
        List<string> nums = new List<string>();
        for (int i = 2; i <= 7; i++)
        {
            List<LineWord> single = lines.FindAll((x) =>
            {
                return x.answer.Replace("*", string.Empty).Length == i;
            });
            nums.Add(string.Empty + single.Count);
        }
        Prefs.SetChallengeResultList(nums.ToArray());
        Prefs.SetChallengeLevel(Prefs.getChallengeLevel() + 1);

        // save
        saveChallegeRecords();

        win.SetActive(true);
    }

    /// <summary>
    /// Keeps a rolling list of records, each starting with a day key followed by '_'. The whole
    /// list is dropped when its first entry is dated in the future or more than six days back; for
    /// example, a first entry eight days old leaves only today's new "key_0" entry. Today's key is
    /// added only if no entry already starts with it.
    /// </summary>
    private void saveChallegeRecords()
    {
        string[] recordText = Prefs.GetChallengeRecords();
        string key = NetManager.getDayTime();

        bool findRecord = false;

        if (recordText.Length > 0)
        {
            string firstrecord = recordText[0];
            DateTime dateTime = NetManager.getDateTime(firstrecord.Split('_')[0]);
            //全部删掉
            int days = DateTime.Now.Subtract(dateTime).Days;
            if (days < 0 || days > 6)
            {
                Prefs.ClearChallengeRecords();
                recordText = new string[] { };
            }
        }

        List<string> newrecords = new List<string>();
        for (int i = 0; i < recordText.Length; i++)
        {
            if (recordText[i].StartsWith(key))
            {
                findRecord = true;
            }
            newrecords.Add(recordText[i]);
        }

        if (!findRecord)
        {
            // 加到0后面
            newrecords.Add(key + "_0");
        }

        Prefs.saveChallengeRecords(newrecords);
    }

    /// <summary>
    /// Handles a submitted word: it is either already found, a valid challenge word, or a miss. A
    /// valid word first goes to a line whose shown prefix it fits, otherwise to the line at
    /// challengeProgress; both paths end in doHitAnswer.
    /// </summary>
    public void checkChallengeAnswer(string checkWord)
    {
        // A solved line (uppercase first letter) matches in any case; hinted lowercase letters never match.
        LineWord findLine = lines.Find((x) => { return Char.IsUpper(x.answer, 0) && x.answer.Replace("*", string.Empty).Equals(checkWord, StringComparison.OrdinalIgnoreCase); });
        if (findLine != null)
        {
            wordRegion.showTips("You've found this word already");
        }
        else if (isChallengeAnswer(checkWord))
        {
            //命中提示 
            int hitIndex = hintAnswerIndex(checkWord);
            if (hitIndex != -1)
            {
                var hitLine = lines[hitIndex];
                hitLine.ShowAnswer(checkWord);
                if (hitIndex == Prefs.challengeProgress)
                {
                    Prefs.challengeProgress++;
                }
                if (hitIndex == Prefs.challengeHintProgress)
                {
                    this.skipHintProgress();
                }
                doHitAnswer();
            }
            else
            {
                // When the hint pointer sits on the line about to be filled, it moves ahead so
                // that hints skip that line.
                if (Prefs.challengeHintProgress == Prefs.challengeProgress)
                {
                    Prefs.challengeHintProgress++;
                }

                // When every line is already filled, the valid word is accepted without being
                // shown on any line.
                if (Prefs.challengeProgress < lines.Count)
                {
                    var line = lines[Prefs.challengeProgress];
                    line.ShowAnswer(checkWord);
                    Prefs.challengeProgress++;
                    doHitAnswer();
                }
            }
        }
        else
        {
            if (checkWord.Length < challengeItem.minLetters)
            {
                String tips = String.Format("Word length should be at least {0} letters.", challengeItem.minLetters);
                wordRegion.showTips(tips);
            }
            wordRegion.textPreview.SetWrongColor();
            // Single-letter submissions are not counted against the success number.
            if (checkWord.Length > 1)
            {
                wordRegion.setSuccessAnswerNumber(-1);
            }

            // event
            Dictionary<string, string> matchOver = new Dictionary<string, string>();
            matchOver.Add("Level", (Prefs.getChallengeLevel() + 1) + "");
            Umeng.Analytics.Event("111", matchOver);

            Dictionary<string, object> matchOverFB = new Dictionary<string, object>();
            matchOverFB.Add("Level", (Prefs.getChallengeLevel() + 1) + "");
            FacebookUtil.LogAppEvent("fail_dailychallenge", parameters: matchOverFB);

            // event

        }

        // The preview fades out for every outcome.
        wordRegion.textPreview.FadeOut();
    }

    private void skipHintProgress()
    {
        Prefs.challengeHintProgress++;

        if (Prefs.challengeHintProgress < lines.Count)
        {
            string answer = lines[Prefs.challengeHintProgress].answer;
            //已经输入
            if (answer.Replace("*", string.Empty).Length == 0)
            {
                return;
            }

            if (Char.IsLower(answer, 0))
            {
                return;
            }

            this.skipHintProgress();
        }
    }

    //抽离重复代码
    private void doHitAnswer()
    {
        // like show Perfect!!.not consider combo
        wordRegion.showCompliment();

        Sound.instance.Play(Sound.Others.Match);

        wordRegion.refreshChallengeTitle();

        checkChallengeComplete();

        wordRegion.challengeDesc.gameObject.SetActive(false);
    }
}
