/*
 * Builds a shareable picture of the latest daily challenge word and hands it to the native share
 * sheet. On start, the title is set to the current year and month, and the word's letters are laid
 * out in a ring on the pan object. OnShare calls ShareImage, which starts a coroutine. The
 * coroutine waits for end of frame, renders the capture camera into a canvas-sized texture and
 * crops the centred capture area to PNG. It then writes the image under persistent data and passes
 * the file path and share text to ShareUtil.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeShareHelper : MonoBehaviour
{
    public Camera captureCamera;
    public RectTransform canvasRect;
    public RectTransform captureRect;
    public Text textTitle;
    public GameObject panObj;
    public Text letter;
    public Font letterFont;

    void Start()
    {
        // The "y" format gives the culture's year-month pattern for the current local date.
        textTitle.text = System.DateTime.Now.ToString("y");
        AddPanPart();
    }

    IEnumerator CaptureAndShare(Camera camera, Rect canvasRect, Rect captureRect, string path, string shareText)
    {
        // Waiting for end of frame lets the UI finish drawing before the camera is rendered
        // off-screen.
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
        // The crop is centred in the canvas: a 1080 by 1920 canvas with an 800 by 800 capture area
        // reads from x=140, y=560.
        int x = (canvasWidth - width) / 2;
        int y = (canvasHeight - height) / 2;
        texture.ReadPixels(new Rect(x, y, width, height), 0, 0);
        texture.Apply();
        byte[] bytes = texture.EncodeToPNG();
        Destroy(texture);

        // The camera target and active render texture are restored before the texture is
        // destroyed, so rendering goes back to the screen.
        camera.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        System.IO.File.WriteAllBytes(path, bytes);
        ShareUtil.ShareNative(shareText, path, string.Empty, string.Empty);
    }

    void AddPanPart()
    {
        string date = NetManager.getDayTime();           
        // Only the entry whose date equals today's yyyyMMdd string is used; with no such entry, or
        // an empty challenge list, no letters are added.
        Challenge challenge = ChallengeUtil.getWordList().items.Find(x => { return x.date == date; });

        if (challenge != null && challenge.challenges.Count > 0)
        {
            // The last challenge in the day's list supplies the word.
            ChallengeItem item = challenge.challenges[challenge.challenges.Count - 1];
            int count = item.word.Length;
            Rect recet = panObj.GetComponent<RectTransform>().rect;
            float radius = Mathf.Min(recet.width / 2, recet.height / 2);
            // Letters are spaced evenly on a circle, starting at 90 degrees (the top) and going
            // counter-clockwise; a five-letter word steps 72 degrees and places letters at 90,
            // 162, 234, 306 and 378 (that is, 18) degrees.
            float stepDegrees = 360f / count;
            float degrees = 90;
            for (int i = 0; i < count; i++)
            {
                float radian = degrees * Mathf.PI / 180;
                float cosA = Mathf.Cos(radian);
                float sinA = Mathf.Sin(radian);
                Vector3 localPos = radius * new Vector3(cosA, sinA, 0);
                degrees += stepDegrees;

                Text text = Instantiate<Text>(letter);
                text.transform.SetParent(panObj.transform);
                text.transform.localScale = Vector3.one;
                // The local ring point is transformed through the pan into world space, so the
                // ring follows the pan's position, scale and rotation.
                text.transform.position = panObj.transform.TransformPoint(localPos);
                // With int arguments, Random.Range returns -10 to 9, so each letter gets a small
                // random tilt in that range of degrees.
                text.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, Random.Range(-10, 10)));
                text.font = letterFont;
                text.fontSize = 100;
                text.text = item.word[i].ToString().ToUpper();
            }
        }        
    }

    string GetShareUrl()
    {
        return "https://app.appsflyer.com/com.solvario.wordzoo?pid=share&c=fulfill_challenge";
    }

    public void OnShare()
    {
        string shareText = "What a challenging word game! I have finished the challenge today. Come and have a try. #Word Zoo";
        shareText += " " + GetShareUrl();
        ShareImage(shareText);
    }

    void ShareImage(string shareText)
    {
        // The file name is fixed, so each share overwrites the previous image.
        string path = Application.persistentDataPath + "/challenge_share.png";
        StartCoroutine(CaptureAndShare(captureCamera, canvasRect.rect, captureRect.rect, path, shareText));
    }
}
