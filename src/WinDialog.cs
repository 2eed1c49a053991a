using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class WinDialog : Dialog
{
    /// <summary>
    /// Appends the section progress to the sequence: the panel scales in, then the bar fills from
    /// level k-1 to k of n (the level just finished, still the current one) and the text counts
    /// to "k/n".
    /// </summary>
    public static void addProgressAnim(Sequence sequence, GameObject panel, ProgressBar progressBar, Text text)
    {
        int numLevels = Mathf.Max(1, Bravivio.Utils.GetNumLevels(Prefs.currentWorld, Prefs.currentSubWorld));
        int done = Prefs.currentLevel;
        int value = done * 100;
        progressBar.setProgress((float)done / numLevels);
        text.text = done + "/" + numLevels;
        panel.SetActive(true);
        sequence.Append(panel.transform.DOScale(1f, 0.2f));
        sequence.Append(DOTween.To(() => value, x =>
        {
            value = x;
            progressBar.setProgress(x / (100f * numLevels));
            text.text = x / 100 + "/" + numLevels;
        }, (done + 1) * 100, 0.5f));
    }
}
