/*
 * Draws a month as a seven-column grid of Text cells, one per day, each with up to three stars
 * from ChallengeRecordsManager. ShowMonth reuses or adds cells, hides spare ones and tells
 * listeners the month; Start shows the current month. AnimStarForItem redraws today's cell and
 * pops it in, first laying out the current month if another is shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WordCalendar : MonoBehaviour
{
    public float cellWidth = 140, cellHeight = 120;
    public List<Text> days = new List<Text>();
    event Action<DateTime> onMonthChanged;
    DateTime month;

    public void addOnMonthChangedListener(Action<DateTime> listener)
    {
        onMonthChanged += listener;
    }

    public void removeOnMonthChangedListener(Action<DateTime> listener)
    {
        onMonthChanged -= listener;
    }

    void Start()
    {
        ShowMonth(DateTime.Now);
    }

    // Lays out one labelled cell a day of the month in a 7-column grid; today's stars wait for AnimStarForItem.
    void ShowMonth(DateTime date)
    {
        month = new DateTime(date.Year, date.Month, 1);
        int count = DateTime.DaysInMonth(month.Year, month.Month), offset = (int)month.DayOfWeek;
        for (int d = 1; d <= count; d++)
        {
            if (days.Count < d)
            {
                var go = new GameObject("Day" + d);
                go.transform.SetParent(transform);
                days.Add(go.AddComponent<Text>());
            }
            Text day = days[d - 1];
            int cell = offset + d - 1;
            // Cells count from Sunday of the first week: a month starting on Wednesday has offset
            // 3, so day 10 is cell 12, column 5 (x = 2 * 140 = 280) and row 1 (y = -120).
            day.transform.localPosition = new Vector3((cell % 7 - 3) * cellWidth, -(cell / 7) * cellHeight, 0);
            DateTime dayDate = month.AddDays(d - 1);
            bool today = dayDate.Date == DateTime.Now.Date;
            SetDay(d, today ? CalendarScenceController.GetTodayAnimedStar() : Stars(dayDate));
        }
        // Cells left from a longer month, such as days 29 to 31 after February, are hidden.
        for (int d = count; d < days.Count; d++) days[d].gameObject.SetActive(false);
        if (onMonthChanged != null) onMonthChanged(month);
    }

    int Stars(DateTime date)
    {
        return ChallengeRecordsManager.GetStarsForDay(ChallengeRecordsManager.GetDayFromDate(date));
    }

    void SetDay(int d, int stars)
    {
        days[d - 1].gameObject.SetActive(true);
        days[d - 1].text = d + (stars > 0 ? " " + new string('★', Math.Min(stars, 3)) : string.Empty);
    }

    public void AnimStarForItem()
    {
        DateTime now = DateTime.Now;
        if (now.Year != month.Year || now.Month != month.Month) ShowMonth(now);
        int stars = Stars(now);
        SetDay(now.Day, stars);
        Transform item = days[now.Day - 1].transform;
        item.localScale = Vector3.zero;
        item.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutElastic);
        Debug.Log("Calendar day " + now.Day + ": " + stars + " stars");
    }
}
