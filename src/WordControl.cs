/*
 * Builds the chapter list from the cached word data by creating one ChapterItem per chapter under
 * this object and adding a blank padding item. It gives the scroll view cumulative heights as snap
 * points and opens the view at the unlocked chapter. When the static isChapterClear flag is set,
 * it plays the clear animation for the chapter just finished, then scrolls on to the next chapter
 * while isUIEnable is false. Separately, it loads the friend ranking and shows each friend on the
 * section that contains their level.
 */
using UnityEngine;
using System.Collections.Generic;
using Bravivio;

public class WordControl : MonoBehaviour
{
    public GameObject wordPrefabs;
    public SnapScrollRect snapScroll;
    public RectTransform scrollContent;
    private int[] heightArrays;
    /// <summary>
    /// Set false while the chapter-clear animation runs and back to true when it finishes.
    /// </summary>
    public static bool isUIEnable = true;
    /// <summary>
    /// Read and reset in Start.
    /// </summary>
    public static bool isChapterClear = false;
    private ChapterItem chapterClearItem;
    private ChapterItem chapterNextItem;
    private FriendRankManager friendRank;


    void Start()
    {
        int page = Prefs.unlockedWorld;
        if (isChapterClear)
        {
            WorldItem.isActiveSection = true;
            // The view opens on the chapter just cleared, which is one before the newly unlocked
            // chapter.
            page--;
        }

        GetRank();

        Words words = Utils.getWordList();
        int totalHeight = 0;

        heightArrays = new int[words.chapter.Count];

        for (int i = 0; i < words.chapter.Count; i++)
        {
            GameObject prefabs = Instantiate(wordPrefabs);
            prefabs.transform.SetParent(this.gameObject.transform);
            prefabs.transform.localScale = new Vector3(1, 1, 1);
            prefabs.transform.localPosition = new Vector3(0, 0, 0);
            ChapterItem item = prefabs.GetComponent<ChapterItem>();
            int height = item.init(i, words.chapter[i]);
            if (i < page)
            {
                // Chapters before the starting page show as cleared.
                item.ShowClear();
            }
            if (isChapterClear)
            {
                if (i == page)
                {
                    chapterClearItem = item;
                }
                else if (i == Prefs.unlockedWorld)
                {
                    chapterNextItem = item;
                }
            }

            totalHeight += height;
            // The cumulative bottom edge of each chapter, used as snap points, so heights 400 and
            // 500 give [400, 900].
            heightArrays[i] = totalHeight;
        }
        // An extra prefab with its children hidden follows the chapters as blank space. Its height
        // is not counted; only the 150 added below is.
        GameObject prefabsTest = Instantiate(wordPrefabs);
        prefabsTest.transform.SetParent(this.gameObject.transform);
        prefabsTest.transform.localScale = new Vector3(1, 1, 1);
        prefabsTest.transform.localPosition = new Vector3(0, 0, 0);

        int count = prefabsTest.transform.childCount;
        for (int i = 0; i < count; i++)
        {
            prefabsTest.transform.GetChild(i).gameObject.SetActive(false);
        }
        totalHeight += 150;

        int snapHeight = (int)snapScroll.GetComponent<RectTransform>().rect.size.y;

        // The scroll range is the content height minus the viewport height. With 1050 in total and
        // an 800 viewport, the range is 250.
        snapScroll.updatePoints(totalHeight - snapHeight, heightArrays);

        scrollContent.sizeDelta = new Vector2(scrollContent.sizeDelta.x, totalHeight);


        snapScroll.SetPage(page);

        if (isChapterClear)
        {
            isChapterClear = false;
            ChapterClear();
        }
    }

    private void GetRank()
    {
        friendRank = gameObject.AddComponent<FriendRankManager>();
        friendRank.loadData(FriendRankManager_OnLoadFinished);
    }

    private void FriendRankManager_OnLoadFinished()
    {
        if (!friendRank.isDataLoadSuccess())
        {
            return;
        }
        Words words = Utils.getWordList();
        int rankCount = friendRank.getItemCount();
        for (int i = 0; i < rankCount; i++)
        {
            for (int j = 0; j < words.chapter.Count; j++)
            {
                for (int k = 0; k < words.chapter[j].section.Count; k++)
                {

                    List<SubSection> list = words.chapter[j].section[k].subsection;
                    FriendRankData.FriendRankItem friendRankItem = friendRank.getFriendRankItem(i);
                    // A friend's level is matched to the section whose first and last subsection
                    // ids bracket it. The ids are parsed as integers, and each section needs at
                    // least one subsection.
                    if (int.Parse(list[0].id) <= friendRankItem.level && int.Parse(list[list.Count - 1].id) >= friendRankItem.level)
                    {
                        // Child j is chapter j because Start adds the chapter items first, in
                        // order.
                        WorldItem item = transform.GetChild(j).GetComponent<ChapterItem>().list.GetChild(k).GetComponent<WorldItem>();
                        item.SetFriendTitleByMaxLevel(friendRankItem.level,friendRankItem.picture);
                    }
                }
            }
        }
    }

    void ChapterClear()
    {
        if (chapterClearItem != null)
        {
            isUIEnable = false;
            // When the clear animation ends, ScrollToChapter moves on to the next chapter.
            chapterClearItem.StickClear(ScrollToChapter);
        }
    }

    void ScrollToChapter()
    {
        if (!Prefs.isAllChapterClear())
        {
            // After half a second, this scrolls to the unlocked chapter and activates its first
            // section. The UI is re-enabled here only when there is no next item.
            Timer.Schedule(this, 0.5f, () =>
            {
                snapScroll.MoveToPage(Prefs.unlockedWorld);
                if (chapterNextItem != null)
                {
                    chapterNextItem.ActiveSection(1);
                }
                else
                {
                    isUIEnable = true;
                }
            });
        }
        else
        {
            isUIEnable = true;
        }
    }


}
