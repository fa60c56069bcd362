/*
 * Plays the level-select economy by taps and waits: keys unlock levels, bonus levels pay coins
 * that fly to the counter, and the portal opens the next stage. Popups take touch focus, and shop
 * and video items pay through UnityPurchasing and Ads. The tests compare live SaveData.instance
 * with Saved(), which rereads the save file, to show when a change has reached disk. A fresh save
 * starts with 1000 coins and 5 keys; unlocking one level leaves 4.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class EconomyTests : GameTest
{
    static void EndHandTip()
    {
        // Until the first unlock, only the locked levels answer taps, so tests that need other
        // buttons unlock Level 1 first. The wait lets that unlock finish.
        Tap("Level 1");
        Host.Wait(1);
    }

    static void DoLevelSelect()
    {
        Puzzle.instance.DoLevelSelect();
        Host.Frame();
    }

    [Fact]
    public void KeyUnlocksALevelAndIsSpentOnDiskAtOnce()
    {
        // Level object names are one-based, so index i is "Level i+1".
        int i = SaveData.instance.levels.FindIndex(l => l.etype == SaveData.ELevel.Puzzle);
        Assert.True(Host.Tap("Level " + (i + 1)));
        // Saved() reads the file, so the key is spent on disk in the same tap, before the flying
        // key lands.
        Assert.Equal(4, Saved().nkeys);
        Assert.True(Saved().levels[i].unlocked);
        Assert.NotNull(Find("flyKey"));
        Host.Wait(1);
        Assert.Null(Find("flyKey"));
        Assert.Null(Find("Level " + (i + 1) + "/Lock"));
        Assert.Equal("4", TextOf("KeysButton/Count"));
    }

    [Fact]
    public void WithoutKeysTheKeysPopupOpens()
    {
        // Spends all five starting keys, so the tap can't unlock the level.
        Puzzle.instance.SpendKeys(5);
        DoLevelSelect();
        Tap("Level 1");
        Host.Wait(0.5f);
        Assert.NotNull(Find("KeysPopup(Clone)"));
        Assert.False(SaveData.instance.levels[0].unlocked);
        Assert.Equal(Find("KeysPopup(Clone)"), Puzzle.instance.focusObjectForTouch);
    }

    /// <summary>
    /// The stage's first bonus level, unlocked with a key by taps.
    /// </summary>
    static int UnlockBonus()
    {
        var bonus = new[] { SaveData.ELevel.Crown, SaveData.ELevel.SeaStar, SaveData.ELevel.Strawberry, SaveData.ELevel.Teddy, SaveData.ELevel.Clover };
        // Take(12) limits the search to the current stage's twelve levels.
        int i = SaveData.instance.levels.Take(12).ToList().FindIndex(l => bonus.Contains(l.etype));
        return Unlock(SaveData.instance.levels[i].etype);
    }

    [Fact]
    public void BonusLevelCoinsArriveAtTheCounter()
    {
        int i = UnlockBonus();
        Tap("Level " + (i + 1));
        int flying = CoinReward.all.Count;
        // The number of flying coins varies within this range. Each coin is credited on arrival,
        // so after two seconds the total is 1000 plus that count.
        Assert.InRange(flying, 13, 35);
        Assert.True(SaveData.instance.levels[i].won);
        Host.Wait(2);
        Assert.Empty(CoinReward.all);
        Assert.Equal(1000 + flying, SaveData.instance.ncoins);
        Assert.Equal("" + (1000 + flying), TextOf("CoinsButton/Count"));
    }

    [Fact]
    public void QuitWritesTheBonusLevelsCoinsForTheNextStart()
    {
        int i = UnlockBonus();
        Tap("Level " + (i + 1));
        Host.Wait(2);
        int coins = SaveData.instance.ncoins;
        // Start reopens the same data folder, so only what Quit wrote survives. The won level's
        // type icon is no longer shown.
        Host.Quit();
        Start();
        Assert.Equal(coins, SaveData.instance.ncoins);
        Assert.True(SaveData.instance.levels[i].won);
        Assert.Null(Find("Level " + (i + 1) + "/" + SaveData.instance.levels[i].etype));
    }

    [Fact]
    public void PortalStartsTheNextStageOnlyWhenTheOthersAreWon()
    {
        int portal = Unlock(SaveData.ELevel.Portal);
        Tap("Level " + (portal + 1));
        Assert.NotNull(Find("PortalPopup(Clone)"));
        // Other levels are still unwon, so the portal only shows a popup, which closes itself and
        // releases touch focus.
        Host.Wait(3);
        Assert.Null(Find("PortalPopup(Clone)"));
        Assert.True(Puzzle.instance.focusObjectForTouch == null);
        // Marks every non-portal level won directly in memory, so the second portal tap advances
        // the stage.
        foreach (var level in SaveData.instance.levels.Take(12)) level.won = level.etype != SaveData.ELevel.Portal;
        Tap("Level " + (portal + 1));
        Host.Frame();
        Assert.Equal(1, Saved().setnumber);
        Assert.Equal("STAGE  1", TextOf("SetAnnounce(Clone)"));
        Assert.Equal(12, LevelButton.all.Count);
        // After the stage change, the twelve level buttons can be split between Canvas and
        // CanvasFront, so both are counted.
        Assert.Equal(12, new[] { "Canvas", "CanvasFront" }.SelectMany(c => Find(c).transform.Cast<Transform>()).Count(t => t.name.StartsWith("Level ")));
        Assert.All(SaveData.instance.levels, l => Assert.False(l.won || l.unlocked));
    }

    [Fact]
    public void StageSelectGrantsTheFreeKeysEarned()
    {
        EndHandTip();
        // Moves the last free-key time back two full periods plus 100 seconds. The count goes from
        // 4, after the hand tip unlock, to 6, and none remain pending.
        SaveData.instance.secondsSinceLastKeys -= 2 * SaveData.SecsForFree + 100;
        DoLevelSelect();
        Assert.Equal(6, SaveData.instance.nkeys);
        Assert.Equal(6, Saved().nkeys);
        Assert.Equal(0, SaveData.instance.NumFrees());
        Tap("KeysButton");
        Host.Wait(0.5f);
        // Accepts a full five minutes or just under, so the short wait doesn't change the result.
        Assert.Matches("^Free key in (5 minutes 0 second|4 minutes 5. seconds)$", TextOf("FreeText"));
    }

    [Fact]
    public void HandTipLiftsTheLockedLevelsUntilTheFirstUnlock()
    {
        // During the hand tip, Level 1 is raised into CanvasFront and bobbles, and the coins
        // button is ignored.
        Assert.Equal(Find("CanvasFront"), Find("Level 1").transform.parent.gameObject);
        Assert.NotNull(Find("Level 1").GetComponent<EPBobble>());
        Tap("CoinsButton");
        Assert.Null(Find("CoinsPopup(Clone)"));
        Tap("Level 1");
        Host.Wait(1);
        // After the unlock, all twelve levels return to Canvas in order after its first two
        // children.
        Assert.Equal(Enumerable.Range(1, 12).Select(i => "Level " + i), Find("Canvas").transform.Cast<Transform>().Skip(2).Select(t => t.name));
        Assert.Null(Puzzle.instance.allowedTouchObjects);
        Tap("CoinsButton");
        Assert.NotNull(Find("CoinsPopup(Clone)"));
    }

    [Fact]
    public void EachPopupOpensInFrontAndClosesByItsCloseButton()
    {
        EndHandTip();
        foreach (var (button, popup) in new[] { ("CoinsButton", "CoinsPopup"), ("KeysButton", "KeysPopup"), ("OptionsButton", "Options") })
        {
            Tap(button);
            Assert.Equal(Find(popup + "(Clone)"), Puzzle.instance.focusObjectForTouch);
            // Tapping another top button while a popup is open must not open a second one.
            // SetAnnounce is left out of the single-clone check.
            Tap(button == "OptionsButton" ? "CoinsButton" : "OptionsButton");
            Assert.Single(Find("CanvasFront").transform.Cast<Transform>(), t => t.name.EndsWith("(Clone)") && t.name != "SetAnnounce(Clone)");
            Tap(popup + "(Clone)/Close");
            Assert.Null(Find(popup + "(Clone)"));
            Assert.True(Puzzle.instance.focusObjectForTouch == null);
            Assert.Null(Puzzle.instance.popupCoins);
            Assert.Null(Puzzle.instance.popupKeys);
        }
        Assert.Contains(Find("Game").GetComponents<AudioSource>(), a => a.isPlaying && a.clip.name == "quitstage");
    }

    [Fact]
    public void BonusWordsPopupListsTheWordsFoundWithTheirAmounts()
    {
        LoadPuzzle("OKSA");
        Type("SOS");
        Tap("BonusWordsButton");
        Assert.Equal("SOS", TextOf("WordItem 1/NameText"));
        Assert.Equal("+6", TextOf("WordItem 1/AmountText"));
        Assert.Null(Find("WordItem 2"));
    }

    [Fact]
    public void OptionSlidersSetTheVolumesWhichPersist()
    {
        EndHandTip();
        Tap("OptionsButton");
        Host.Frame();
        // Slider values are out of seven, so 3 sets the sound volume to 3/7. Start then shows that
        // the setting persists.
        Assert.True(Host.Set("SoundSlider/Slider.value", "3"));
        Assert.True(Host.Set("MusicSlider/Slider.value", "1"));
        Assert.Equal(3 / 7f, EPAudio.instance.masterSoundVolume);
        Tap("Options(Clone)/Close");
        Start();
        Assert.Equal(3 / 7f, EPAudio.instance.masterSoundVolume);
        Assert.Equal(1 / 7f, EPAudio.instance.trackVolume);
        Tap("OptionsButton");
        Host.Frame();
        Assert.Equal(3, Find("SoundSlider").GetComponent<Slider>().value);
    }

    [Fact]
    public void ShopBuysAreRefusedUnpaidUnlessTheStorePays()
    {
        EndHandTip();
        Tap("CoinsButton");
        Tap("Item1");
        Tap("Item2");
        // Without store payment, neither item changes the coins.
        Assert.Equal(1000, SaveData.instance.ncoins);
        // The payment switch is static, so finally turns it off even when an assertion fails.
        UnityPurchasing.PayPurchases(true);
        try
        {
            Tap("Item2");
            Assert.Equal(3000, Saved().ncoins);
            Tap("CoinsPopup(Clone)/Close");
            Tap("KeysButton");
            Tap("Item1");
            // With payment on, item 2 takes the coins on disk from 1000 to 3000, and the first key
            // item takes the keys from 4 to 53.
            Assert.Equal(53, Saved().nkeys);
        }
        finally
        {
            UnityPurchasing.PayPurchases(false);
        }
    }

    [Fact]
    public void RewardedVideosPayThroughTheOpenPopup()
    {
        EndHandTip();
        Tap("CoinsButton");
        Tap("Item5");
        // The fifth item in each popup pays through a rewarded video: 500 coins, then 5 keys with
        // the coins unchanged.
        Assert.Equal(1500, Saved().ncoins);
        Tap("CoinsPopup(Clone)/Close");
        Tap("KeysButton");
        Tap("Item5");
        Assert.Equal(9, Saved().nkeys);
        Assert.Equal(1500, SaveData.instance.ncoins);
        Ads.instance.ShowInterstitial();
        Assert.Contains("Advertisement.Show video", log);
    }

    [Fact]
    public void CoinsShopGraysAtMaxCoins()
    {
        EndHandTip();
        Puzzle.instance.GiveCoins(Puzzle.maxcoins);
        Assert.Equal(Puzzle.maxcoins, SaveData.instance.ncoins);
        Tap("CoinsButton");
        Host.Wait(0.5f);
        // At maxcoins the shop items are drawn gray, and a tap adds nothing.
        Assert.Equal("GrayTint", Find("Item1/Button").GetComponent<Image>().material.name);
        Tap("Item1");
        Assert.Equal(Puzzle.maxcoins, SaveData.instance.ncoins);
    }
}
