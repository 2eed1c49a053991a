/*
 * Checks the challenge award dialog with three saved challenge records: it shows "Day 3" and a
 * count of 30, ten rubies per day, credits those 30 only once though Claim is called twice, and is
 * gone after a wait of just over a second.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChallengeAwardDialogTests : GameTest
{
    [Fact]
    public void ShowsDaysAndCreditsTenRubiesADayOnce()
    {
        Make<Sound>();
        Prefs.saveChallengeRecords(new List<string> { "20261211_1", "20261212_1", "20261213_1" });
        var dialog = Make<ChallengeAwardDialog>("Award");
        dialog.days = new GameObject("Days").AddComponent<Text>();
        dialog.count = new GameObject("Count").AddComponent<Text>();
        Engine.Frame();
        Assert.Equal("Day 3", dialog.days.text);
        Assert.Equal("30", dialog.count.text);

        int before = CurrencyController.GetBalance();
        dialog.Claim();
        dialog.Claim();
        Engine.Frame();
        Assert.Equal(before + 30, CurrencyController.GetBalance());
        Assert.True(dialog != null);
        Engine.Wait(1.1f);
        Assert.Equal(before + 30, CurrencyController.GetBalance());
        Assert.True(dialog == null);
    }
}
