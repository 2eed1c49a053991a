/*
 * Shows the word being spelled in a Text, created if missing: SetText shows it white,
 * SetWrongColor tints it red, FadeOut empties it 0.3 seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextPreview : MonoBehaviour
{
    public Text text;
    int fadeId;

    Text Label
    {
        get
        {
            if (text == null) text = GetComponent<Text>();
            if (text == null) text = gameObject.AddComponent<Text>();
            return text;
        }
    }

    public void SetText(string word)
    {
        fadeId++;
        Label.text = word;
        Label.color = Color.white;
    }

    public void SetWrongColor()
    {
        Label.color = new Color(1f, 0.3f, 0.3f);
        Debug.Log("Preview wrong: " + Label.text);
    }

    public void FadeOut()
    {
        // A fresh id lets any later SetText or FadeOut cancel this pending clear.
        int id = ++fadeId;
        Timer.Schedule(this, 0.3f, () =>
        {
            if (id != fadeId) return;
            Label.text = string.Empty;
            Label.color = Color.white;
        });
    }
}
