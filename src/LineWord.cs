/*
 * Keeps a row of Cell components that together show one word, and answer joins their texts. Cells
 * come from the inspector list or, in Awake, from children. SetCellCount only grows the row by
 * building Cells with a Text child, and every setter calls it first, so indexes up to the
 * requested length are valid.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LineWord : MonoBehaviour
{
    public List<Cell> cells = new List<Cell>();

    public string answer
    {
        get { return string.Concat(cells.Select(c => c.getText())); }
    }

    void Awake()
    {
        if (cells.Count == 0) cells.AddRange(gameObject.GetComponentsInChildren<Cell>());
    }

    public void SetCellCount(int count)
    {
        while (cells.Count < count)
        {
            var go = new GameObject(MonoUtils.CELL);
            go.transform.SetParent(transform);
            var letter = new GameObject(MonoUtils.LETTER_TEXT);
            letter.transform.SetParent(go.transform);
            var cell = go.AddComponent<Cell>();
            cell.letterText = letter.AddComponent<Text>();
            cell.SetLetter("*");
            cells.Add(cell);
        }
    }

    public void SetProgress(string progress)
    {
        SetCellCount(progress.Length);
        // Cells past the end of progress, left over from a longer word, are reset to "*".
        for (int i = 0; i < cells.Count; i++)
            cells[i].SetLetter(i < progress.Length ? progress[i].ToString() : "*");
    }

    public void ShowAnswer(string word)
    {
        SetProgress(word);
        Debug.Log("Line " + name + ": " + answer);
    }

    // Marks the first `length` cells as the hinted word and shows `letter` after the letters already shown.
    public void showChallengeHint(string letter, int length)
    {
        SetCellCount(length);
        // Leading cells whose first character is lower case count as already revealed and are left
        // as they are. Example: cells "ab--" with length 4 give shown 2, so "c" goes into cell 2
        // and cell 3 becomes "-".
        int shown = 0;
        while (shown < length && char.IsLower(cells[shown].getText()[0])) shown++;
        for (int i = 0; i < cells.Count; i++)
        {
            if (i < shown) continue;
            cells[i].SetLetter(i == shown && i < length ? letter.ToLower() : i < length ? "-" : "*");
        }
        Debug.Log("Line " + name + ": " + answer);
    }
}
