/*
 * Wraps a PageView, which shows one page at a time and raises OnPageChanged only after a real
 * change. The dialog subscribes in Start and hides its next button on the last page. SetPage
 * clamps the index and ignores a repeat, so Next on the last page does nothing and fires no event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PageViewDialog : Dialog
{
    [SerializeField] protected PageView pageView;
    public GameObject nextButton;

    protected override void Start()
    {
        base.Start();
        if (pageView == null) pageView = GetComponentInChildren<PageView>(true);
        // Only page changes update the next button, so before the first change its state comes
        // from the scene.
        pageView.OnPageChanged += OnPageChanged;
    }

    public virtual void OnPageChanged(int page)
    {
        if (nextButton != null) nextButton.SetActive(page < pageView.pages.Count - 1);
    }

    public void OnNextClick()
    {
        pageView.Next();
    }
}

/// <summary>
/// Shows one of its pages at a time; OnPageChanged fires when the page changes.
/// </summary>
public class PageView : MonoBehaviour
{
    public List<GameObject> pages = new List<GameObject>();
    public int currentPage { get; private set; }
    public event Action<int> OnPageChanged;

    void Awake()
    {
        ShowOnly(currentPage);
    }

    public void Next()
    {
        SetPage(currentPage + 1);
    }

    public void SetPage(int page)
    {
        if (pages.Count == 0) return;
        // Example: with 3 pages, SetPage(7) becomes 2 and SetPage(-1) becomes 0.
        page = Mathf.Clamp(page, 0, pages.Count - 1);
        if (page == currentPage) return;
        currentPage = page;
        ShowOnly(page);
        if (OnPageChanged != null) OnPageChanged(page);
    }

    private void ShowOnly(int page)
    {
        for (int i = 0; i < pages.Count; i++)
        {
            if (pages[i] != null) pages[i].SetActive(i == page);
        }
    }
}
