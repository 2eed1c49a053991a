/*
 * Builds one chapter entry in the chapter list and runs its animations. init sets the name,
 * background and sizes, and spawns a pooled "WordItem" for each section. It also remembers the
 * item that matches the unlocked world and sub-world when WorldItem.isActiveSection is set.
 * StickClear stamps the clear mark, and ActiveSection passes on to the remembered item. Both turn
 * off WordControl.isUIEnable while they animate.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChapterItem : MonoBehaviour
{
	public GameObject wordItemPrefabs;
	public Transform list;
	public Image bg;
	public Image iv_clear;
	public Text wordName;
	public RectTransform content;
	public Sprite[] itemBGList;
    private System.Action endStickAction;
    private WorldItem currentPlayItem;

    void Start ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
	}

    /// <summary>
    /// Returns the background sprite's height for the caller to use. The section list itself is 140
    /// units per section, so 5 sections give 700.
    /// </summary>
    public int init(int chapterIndex, Chapter chapter)
    {
        wordName.text = chapter.name;
        int size = chapter.section.Count;
        Sprite bgSprite = itemBGList[3];
        // For up to 8 sections, the sprite index is ceil(size / 2) - 1: sizes 1–2 use 0, 3–4 use
        // 1, 5–6 use 2 and 7–8 use 3. Larger chapters also use 3.
        if (size <= 8)
        {
            if (size % 2 == 0)
            {
                bgSprite = itemBGList[size / 2 - 1];
            }
            else
            {
                bgSprite = itemBGList[(size + 1) / 2 - 1];
            }
        }
        bg.sprite = bgSprite;
        int height = (int)(bgSprite.rect.height);
        list.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(content.sizeDelta.x, chapter.section.Count * 140);


        bg.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(content.sizeDelta.x, height);
        content.sizeDelta = new Vector2(content.sizeDelta.x, height);
        for (int i = 0; i < chapter.section.Count; i++)
        {
            Section section = chapter.section [i];
            GameObject wordItem = PathologicalGames.PoolManager.Pools["UI"].Spawn("WordItem").gameObject;
            wordItem.transform.SetParent(list);
            wordItem.transform.localScale = Vector3.one;
            wordItem.transform.localPosition = Vector3.zero;
            wordItem.transform.Find("Name").GetComponent<Text>().text = section.title;
            // When a chapter clear is pending, the section is not activated here, so the stamp can
            // run first.
            if (WorldItem.isActiveSection && chapterIndex == Prefs.unlockedWorld && i == Prefs.unlockedSubWorld)
            {
                currentPlayItem = wordItem.GetComponent<WorldItem>();
                if(!WordControl.isChapterClear) {
                    ActiveSection();
                }
            }
            wordItem.SendMessage("SpawnStart");
        }
        return height;
    }

    public void ShowClear() {
		iv_clear.gameObject.SetActive (true);
	}

    public void StickClear(System.Action endAction) {
        endStickAction = endAction;
        iv_clear.transform.localScale = Vector3.zero;
		iv_clear.gameObject.SetActive (true);
        iTween.ScaleTo(iv_clear.gameObject, iTween.Hash("delay" , 0.8f, "time", 0.5f, "easeType", iTween.EaseType.easeOutBack,
            "scale", Vector3.one, "onstart", "onStickStart", "onstarttarget", gameObject, "oncomplete", "onStickEnd", "oncompletetarget", gameObject));
	}

    private void onStickStart() {
        Sound.instance.Play(Sound.Others.Stamp);
    }

    /// <summary>
    /// With no end action given, the UI is turned back on here.
    /// </summary>
    private void onStickEnd() {
        if(endStickAction != null) {
            endStickAction();
        } else {
            WordControl.isUIEnable = true;
        }
    }

    /// <summary>
    /// Turns off the UI before passing on the call. With no remembered item, the UI is turned back
    /// on straight away.
    /// </summary>
    public void ActiveSection(float delay = 0.5f) {
        WordControl.isUIEnable = false;
        if(currentPlayItem != null) {
            currentPlayItem.ActiveSection(delay);            
        } else {
            WordControl.isUIEnable = true;
        }
    }
	
}
