using UnityEngine;
using UnityEngine.UI;

public class Cell : MonoBehaviour
{
    public Text letterText;
    // "*" empty, "-" hidden letter of a hinted word, lower case a hinted letter, upper case a found one.
    public string letter = "*";

    public string getText()
    {
        return letter;
    }

    public void SetLetter(string value)
    {
        letter = string.IsNullOrEmpty(value) ? "*" : value;
        if (letterText == null) letterText = GetComponentInChildren<Text>();
        if (letterText != null) letterText.text = letter == "*" || letter == "-" ? string.Empty : letter.ToUpper();
    }
}
