/*
 * Snaps content to page positions by moving its local y. updatePoints stores each page's
 * cumulative end and the maximum scroll. SetPage jumps straight to the offset of a page, and
 * MoveToPage tweens toward it.
 */
using System;
using UnityEngine;
using DG.Tweening;

public class SnapScrollRect : MonoBehaviour
{
    public RectTransform content;
    public float moveTime = 0.5f;
    public int currentPage;
    int maxOffset;
    int[] points = new int[0];

    Transform Content
    {
        get { return content != null ? content : transform.GetChild(0); }
    }

    // maxScroll: the furthest the content scrolls; heights: each page's end, summed from the top.
    public void updatePoints(int maxScroll, int[] heights)
    {
        maxOffset = Math.Max(maxScroll, 0);
        points = heights ?? new int[0];
    }

    int Offset(int page)
    {
        if (page <= 0 || points.Length == 0) return 0;
        // Page n sits at points[n-1], and pages past the table reuse the last entry. Example: with
        // points {400, 900} and a maximum of 700, page 1 gives 400, and page 2 or page 5 gives
        // 700.
        return Math.Min(points[Math.Min(page, points.Length) - 1], maxOffset);
    }

    void SetY(float y)
    {
        Vector3 p = Content.localPosition;
        Content.localPosition = new Vector3(p.x, y, p.z);
    }

    public void SetPage(int page)
    {
        currentPage = Math.Max(page, 0);
        SetY(Offset(currentPage));
        Debug.Log("Scroll page " + currentPage + " at " + Offset(currentPage));
    }

    public void MoveToPage(int page)
    {
        currentPage = Math.Max(page, 0);
        int target = Offset(currentPage);
        int y = (int)Content.localPosition.y;
        DOTween.To(() => y, v => { y = v; SetY(v); }, target, moveTime)
            .OnComplete(() => Debug.Log("Scroll page " + currentPage + " at " + target));
    }
}
