/*
 * Builds a screenshot of the current level and shares it natively, either to ask friends for help
 * or to announce a finished level. ShareImage first clones the live word region and letter pan
 * into this object's panels. It strips gameplay components from the clones so that only static
 * visuals remain. It then starts the centred capture coroutine: render the camera into a
 * canvas-sized texture, crop the middle to PNG, write it to persistent data and pass it to
 * ShareUtil. The share text depends on whether SetIsDailyChallenge was set and, for OnShare, on
 * the title text set earlier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZKWCryptoPlayerPrefs;

public class LevelShareHelper : MonoBehaviour
{
    public Camera captureCamera;
    public RectTransform canvasRect;
    public RectTransform captureRect;
    public GameObject wordRegion;
    public GameObject panRegion;
    public GameObject wordPanel;
    public GameObject panPanel;
    public Text textTitle;
    public Text textDesc;
    public RectTransform titleBGRect;
    public Font letterFont;
    /// <summary>
    /// Chooses between the challenge text and the level help text in GetShareText; stays false
    /// unless SetIsDailyChallenge sets it.
    /// </summary>
    bool isDailyChallenge;

    public void SetTitleText(string text)
    {
        textTitle.text = text;
        // Widens the title background to the text's preferred width plus 80 units, keeping its
        // height; a 300-wide title gives 380.
        titleBGRect.sizeDelta = new Vector2(textTitle.preferredWidth + 80, titleBGRect.sizeDelta.y);
    }

    public void SetDescText(string text)
    {
        textDesc.text = text;
    }

    public void SetIsDailyChallenge(bool value)
    {
        isDailyChallenge = value;
    }

    IEnumerator CaptureAndShare(Camera camera, Rect canvasRect, Rect captureRect, string path, string shareText)
    {
        // Waits for end of frame so the freshly added clones are laid out and drawn before the
        // off-screen render.
        yield return new WaitForEndOfFrame();
        int canvasWidth = (int)canvasRect.width;
        int canvasHeight = (int)canvasRect.height;
        RenderTexture renderTexture = new RenderTexture(canvasWidth, canvasHeight, 0);
        camera.targetTexture = renderTexture;
        camera.Render();
        RenderTexture.active = renderTexture;
        int width = (int)captureRect.width;
        int height = (int)captureRect.height;
        Texture2D texture = new Texture2D(width, height);
        // Crops the capture rect centred in the canvas; for example, a 1080 by 1920 canvas with a
        // 1000 by 1200 capture starts at 40, 360.
        int x = (canvasWidth - width) / 2;
        int y = (canvasHeight - height) / 2;
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        texture.Apply();
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);

        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        System.IO.File.WriteAllBytes(path, bytes);
        ShareUtil.ShareNative(shareText, path, string.Empty, string.Empty);
    }

    /// <summary>
    /// Walks every descendant of obj depth-first and removes any LineWord, Cell and ParticleSystem
    /// component, so the copy carries no gameplay behaviour or effects into the captured image.
    /// </summary>
    void DestroyWordExtra(GameObject obj)
    {
        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            GameObject childObj = obj.transform.GetChild(i).gameObject;
            //姑且当做字母
            LineWord line = childObj.GetComponent<LineWord>();
            DestroyImmediate(line);
            Cell cell = childObj.GetComponent<Cell>();
            DestroyImmediate(cell);
            ParticleSystem particle = childObj.GetComponent<ParticleSystem>();
            DestroyImmediate(particle);
            DestroyWordExtra(childObj);
        }
    }

    void AddWordPart()
    {
        int count = wordPanel.transform.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject child = wordPanel.transform.GetChild(i).gameObject;
                DestroyImmediate(child);
            }
        }
        
        GameObject obj = Instantiate<GameObject>(wordRegion);
        // The WordRegion script is removed from the clone so it does not run as a second live
        // region.
        Destroy(obj.GetComponent<WordRegion>());
        DestroyWordExtra(obj);
        RectTransform rect = obj.GetComponent<RectTransform>();
        // A centred pivot and zero offsets make the clone fill its parent's anchors; it is then
        // scaled to 60% and placed at the panel's position.
        rect.pivot = new Vector2(0.5f, 0.5f);
        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);
        obj.transform.SetParent(wordPanel.transform);
        obj.transform.localScale = Vector3.one * 0.6f;
        obj.transform.position = wordPanel.transform.position;
    }

    void AddPanPart()
    {
        int count = panPanel.transform.childCount;
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                GameObject child = panPanel.transform.GetChild(i).gameObject;
                DestroyImmediate(child);
            }
        }
        GameObject obj = Instantiate<GameObject>(panRegion);

        count = obj.transform.childCount;
        List<GameObject> deleteObj = new List<GameObject>();
        // Inactive children are collected in a list instead of being destroyed inside the loop, so
        // child indices stay valid during iteration; they are destroyed afterwards.
        for (int i = 0; i < count; i++)
        {
            GameObject childObj = obj.transform.GetChild(i).gameObject;
            if (!childObj.activeInHierarchy)
            {
                deleteObj.Add(childObj);
                continue;
            }
            childObj.transform.localScale = Vector3.one;
            //姑且当做字母
            Text text = childObj.GetComponent<Text>();
            if (text != null)
            {
                // Visible text children get the share font at size 100, the same font size used
                // for the challenge share's letters.
                text.font = letterFont;
                text.fontSize = 100;
            }
        }

        for (int i = 0; i < deleteObj.Count; i++)
        {
            DestroyImmediate(deleteObj[i]);
        }
        DestroyWordExtra(obj);
        obj.transform.SetParent(panPanel.transform);
        obj.transform.localScale = Vector3.one;
        obj.transform.position = panPanel.transform.position;
    }

    string GetShareText()
    {
        string text;
        // Daily challenge shares ask for help with the challenge; otherwise the level help text is
        // used. Each variant appends its own share link.
        if (isDailyChallenge)
        {
            text = "Come and help me complete the daily challenge! #Word Zoo";
            text += " " + GetChallengeShareUrl();
        }
        else
        {
            text = "What words can you find? Come and help me! #Word Zoo";
            text += " " + GetShareUrl();
        }
        return text;
    }

    string GetShareUrl()
    {
        return "https://app.appsflyer.com/com.solvario.wordzoo?pid=share&c=ask_level";
    }

    string GetChallengeShareUrl()
    {
        return "https://app.appsflyer.com/com.solvario.wordzoo?pid=share&c=ask_challenge";
    }

    public void OnAskFriend()
    {
        string shareText = GetShareText();
        ShareImage(shareText);
    }

    string GetChapterShareUrl()
    {
        return "https://app.appsflyer.com/com.solvario.wordzoo?pid=share&c=fulfill_level";
    }

    public void OnShare()
    {
        // Inserts the current title text, so SetTitleText needs to be called with the level name
        // before OnShare.
        string shareText = string.Format("I have finished {0} in Word Zoo. Come and play with me. #Word Zoo", textTitle.text);
        shareText += " " + GetChapterShareUrl();
        ShareImage(shareText);
    }

    void ShareImage(string shareText)
    {
        // The clones are rebuilt on every share, so the image reflects the current word and pan
        // regions.
        AddWordPart();
        AddPanPart();
        // The file name is fixed, so each share overwrites the last image.
        string path = Application.persistentDataPath + "/level_ask_friends.png";
        StartCoroutine(CaptureAndShare(captureCamera, canvasRect.rect, captureRect.rect, path, shareText));
    }
}
