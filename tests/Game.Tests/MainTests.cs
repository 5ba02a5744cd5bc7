/*
 * Plays the main screen through typed commands and direct calls on its components, checking
 * counts, money, levels, popups, ads and sharing as shown on screen and held by the player. Each
 * test starts a fresh install on the main screen, and some first save a player through SavePlayer
 * so that it is loaded at start. The Player and Counter properties look up the live player and
 * cycle counter on each use, so they always reflect the current scene, including after a restart
 * by Host.Reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainTests : GameTest
{
    /// <summary>
    /// The player sits in a private field of the game manager and is read through the scene
    /// builder's field accessor.
    /// </summary>
    Player Player { get { return Field<Player>(UnityEngine.Object.FindObjectOfType<GamaManager>(), "player"); } }
    CycleCounter Counter { get { return UnityEngine.Object.FindObjectOfType<CycleCounter>(); } }

    /// <summary>A saved player with this money, equipment level and every collection collected this often.</summary>
    static void SavePlayer(long money, int equipmentLevel, int collectedCount)
    {
        // Every collection gets level 1 and the same collected count, and current and total money
        // both start at the given amount.
        var collections = Collection.LoadAll();
        Player.SavePlayer(new Player("player", money, money, equipmentLevel, collections.ToDictionary(c => c.Id, _ => 1),
            collections.ToDictionary(c => c.Id, _ => collectedCount), 3, 0, new DateTime(), new DateTime(), collections));
    }

    [Fact]
    public void EachTurnSpendsACountAndFillsTheGaugeAndTheCountRecoversEvery36Seconds()
    {
        StartOnMain();
        // A fresh player starts with 30 turns; one turn leaves 29.
        Assert.Equal("30", TextAt("Generator/countText"));
        Do("crank 1");
        Assert.Equal("29", TextAt("Generator/countText"));
        Assert.Equal(1, Player.CycledCount);
        Assert.Equal("2", TextAt("Generator/levelCounter/levelText"));
        Assert.Equal(0.04f, Find<Image>("levelCounter/foregroundImage").fillAmount, 3);
        Do("crank 25");
        Assert.Equal("3", TextAt("Generator/levelCounter/levelText"));
        Assert.Equal("58", TextAt("Canvas/RemainingTimeText/text"));
        // 30 − 1 − 25 leaves 4, and one recovery after 36 seconds brings it to 5.
        Do("wait 36.1");
        Assert.Equal("5", TextAt("Generator/countText"));
        // With the count forced to zero, a turn only plays the miss sound: the count stays 0 and
        // the cycle total stays 26.
        Counter.StartCounting(0);
        Do("crank 1");
        Assert.Contains("one shot missSound", Log.ToString());
        Assert.Equal(0, Counter.CountProperty.Value);
        Assert.Equal(26, Player.CycledCount);
    }

    [Fact]
    public void TheLevelDrainsBackOverTime()
    {
        StartOnMain();
        var levelCounter = UnityEngine.Object.FindObjectOfType<LevelCounter>();
        // The gauge is set directly to level 4 at half, so the drain is measured from a known
        // point.
        levelCounter.SetGeneratorLevelInfo(new GeneratorLevelInfo { Level = 4, Ratio = 0.5f });
        // The gauge holds for a second of real time after the last turn.
        System.Threading.Thread.Sleep(1100);
        // Three seconds of game time after the hold drop the gauge a full level, from 4 to 3.
        Do("wait 3");
        Assert.Equal(3, levelCounter.CurrentLevelInfo.Level);
    }

    [Fact]
    public void ATappedOrSwipedItemIsShippedCountedPaidAndANewKindShowsItsPopupAndShareRefills()
    {
        StartOnMain();
        // A second passes so the spots have grown, and a turn puts an item on them.
        Do("wait 1", "crank 1");
        var spot = Find<CollectionGeneratingSpot>("Spot0");
        var id = spot.CollectionId;
        // A tap ships the item; three seconds later it is counted once, 10 points are paid and the
        // popup names the new kind.
        Do("tap Spot0", "wait 3");
        Assert.Equal(1, Player.GetCollecedCount(id));
        Assert.Equal(10, Player.CurrentMoney);
        Assert.Equal("10", TextAt("Canvas/infoDisplay/currentMoneyTextView"));
        Assert.Equal("Collection " + id, TextAt("Canvas/collectionGetView/nameText"));
        // Sharing opens a chooser for the app's package and refills the count to 100, and closing
        // the popup removes it from the scene.
        Do("click collectionGetView/closeButton", "click twitterButton", "wait 2");
        Assert.Contains("[phone] start activity action=android.intent.action.CHOOSER", Log.ToString());
        Assert.Contains("package=com.twitter.android", Log.ToString());
        Assert.Equal(100, Counter.CountProperty.Value);
        Assert.False(IsActive("Canvas/collectionGetView"));
        // A swipe ships an item just as a tap does, so money grows past 10.
        Do("swipe left Spot2", "wait 3");
        Assert.True(Player.CurrentMoney > 10);
    }

    [Fact]
    public void SharingWithoutTheAppOpensItsStorePage()
    {
        var device = System.IO.Path.Combine(Host.DataPath, "device.json");
        // A copy of the device file with the app's package swapped out makes the app look
        // uninstalled, so sharing goes to its store page instead.
        var json = System.IO.File.ReadAllText(Android.Device.DeviceFile).Replace("\"jp.naver.line.android\"", "\"jp.example.other\"");
        System.IO.File.WriteAllText(device, json);
        Android.Device.DeviceFile = device;
        StartOnMain();
        Do("wait 1", "tap Spot1", "wait 3", "click collectionGetView/closeButton", "click lineButton");
        Assert.Contains("[app] open url market://details?id=jp.naver.line.android", Log.ToString());
        Do("click menuButton", "click lineSendButton");
        // The menu's send button takes the same store path, so the store link is logged twice.
        Assert.Equal(2, Count("open url market://details?id=jp.naver.line.android"));
    }

    [Fact]
    public void EquipmentUpgradesWhenAffordableAndAReviewIsAskedFrom4To5()
    {
        // 20000 points at equipment level 3 can pay for an upgrade, so the level-up notice shows
        // at start.
        SavePlayer(20000, 3, 0);
        StartOnMain();
        Assert.True(IsActive("Canvas/notificationLevelUpIcon"));
        Do("click levelUpButtons", "click equipmentLevelUpButton", "click buyButton");
        Assert.Equal(4, Player.EquipmentLevel);
        // 20000 − 17000 means the step to level 4 costs 3000.
        Assert.Equal(17000, Player.CurrentMoney);
        // The review request waits for the step from 4 to 5, and after it the buy button is no
        // longer active.
        Assert.False(IsActive("Canvas/reviewSuggestionView"));
        Do("click buyButton");
        Assert.Equal(5, Player.EquipmentLevel);
        Assert.True(IsActive("Canvas/reviewSuggestionView"));
        Assert.False(IsActive("Canvas/levelUpView/equipmentLevelUpView/buyButton"));
        Do("click reviewSuggestionView/reviewButton");
        Assert.Contains("open url market://details?id=com.example.collectiongame", Log.ToString());
    }

    [Fact]
    public void TheCollectionListLevelsUpWhatIsAffordableAndTellsWhatIsLacking()
    {
        // 150 points and 5 of each collection at level 1: one collection can level up and others
        // cannot.
        SavePlayer(150, 1, 5);
        StartOnMain();
        Do("click levelUpButtons", "click collectionLevelUpButton");
        Do("click CellValidLevelUp");
        Assert.Equal(2, Player.GetCollectionLevel(0));
        // Levelling collection 0 to 2 costs 100, leaving 50.
        Assert.Equal(50, Player.CurrentMoney);
        var messages = UnityEngine.Object.FindObjectsOfType<CellInvalidLevelUp>().Select(c => Field<Text>(c, "messageText").text).ToList();
        // Cells that can't level up show their reason; the test expects both of these texts among
        // them.
        Assert.Contains("あと 5体必要", messages);
        Assert.Contains("おじポイントがたりません", messages);
        Assert.True(UnityEngine.Object.FindObjectsOfType<CellFixLevel>().Any());
        Do("click collectionLevelUpView/closeButton");
        // After spending, nothing else is affordable, so the level-up notice goes away.
        Assert.False(IsActive("Canvas/notificationLevelUpIcon"));
        Do("click levelUpButtons", "click rectangleButton");
        Assert.Contains("event Main/RectangleAd", Log.ToString());
        Assert.Contains("open url market://details?id=com.example.promotedapp", Log.ToString());
    }

    [Fact]
    public void FeverGivesFifteenSecondsOfFastGrowthAndHoldsNewKindPopups()
    {
        StartOnMain();
        // A tap first, so that a new kind's popup is pending when fever starts.
        Do("wait 1", "tap Spot0", "click feverModeButtons", "click feverModeButton");
        Assert.True(UnityEngine.Object.FindObjectOfType<GamaManager>().IsFeverMode);
        // Starting fever leaves the fever count at 2, switches the music, background and clouds,
        // and swaps which canvas groups are shown.
        Assert.Equal(2, Player.FerverModeCountPropety.Value);
        Assert.Contains("play fever music", Log.ToString());
        Assert.True(IsActive("Background/feverBackground"));
        Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Button>(), b => b.name == "feverModeButtons");
        Assert.False(IsActive("Canvas/hidingObjectsAtFever"));
        Assert.False(Find<SpriteRenderer>("clouds/cloud").enabled);
        Assert.True(IsActive("Canvas/appearingObjectsAtFever"));
        Do("wait 3");
        // During fever the pending popup is held back; 3 + 13 = 16 seconds passes the 15 seconds
        // of fever, after which the normal scene returns and the popup shows.
        Assert.False(IsActive("Canvas/collectionGetView"));
        Do("wait 13");
        Assert.True(IsActive("Background/normalBackground"));
        Assert.True(Find<SpriteRenderer>("clouds/cloud").enabled);
        Assert.True(IsActive("Canvas/collectionGetView"));
    }

    [Fact]
    public void EveryThreeHundredTurnsAddAFeverCountAndWithNoneLeftAnAdAddsOneOnceADay()
    {
        SavePlayer(0, 1, 0);
        // Zero fever counts make the fever button unusable and offer the ad instead.
        PlayerPrefs.SetInt("KeyFeverModeCount", 0);
        StartOnMain();
        Do("click feverModeButtons");
        Assert.False(Find<Button>("feverModeView/feverModeButton").interactable);
        // The ad adds one count and hides itself, since it is only offered once a day.
        Do("click unityAdsButton");
        Assert.Equal(1, Player.FerverModeCountPropety.Value);
        Assert.False(IsActive("Canvas/feverModeView/unityAdsButton"));
        // 300 turns add one more count, giving 2, and the day's ad stays used.
        for (var i = 0; i < 300; i++) Player.IncrementCycledCount();
        Assert.Equal(2, Player.FerverModeCountPropety.Value);
        Assert.False(Player.IsAbleAdditionalFeverMode(DateTime.Now));
    }

    [Fact]
    public void FallingToFiveCountsOffersAnAdForAFullRefillOnceADay()
    {
        StartOnMain();
        // From 6, one turn falls to 5, which starts the offer.
        Counter.StartCounting(6);
        Do("crank 1", "wait 2");
        // The offer slides in only after about three seconds: not after 2, but after 3.1.
        Assert.NotEqual("PlayForward", Find<Animator>("Canvas/slideDownAd").playing);
        Do("wait 1.1");
        Assert.Equal("PlayForward", Find<Animator>("Canvas/slideDownAd").playing);
        // Accepting the bonus refills the count to 100.
        Do("click slideDownAd/playButton", "click bounusView/acceptButton");
        Assert.Equal(100, Counter.CountProperty.Value);
        Counter.StartCounting(6);
        // The animator is cleared so the second fall to 5 can be checked; that same day it must
        // not play again.
        Find<Animator>("Canvas/slideDownAd").playing = null;
        Do("crank 1", "wait 4");
        Assert.Null(Find<Animator>("Canvas/slideDownAd").playing);
    }

    [Fact]
    public void TheMenuSwitchesSoundPagesTheStoryAndSendsByLineOnceADayRefill()
    {
        StartOnMain();
        // Each button toggles its sound off: the saved effect volume, the effect player and the
        // main music source all read 0.
        Do("click menuButton", "click soundSettingButton", "click seButton", "click bgmButton");
        Assert.Equal(0f, AudioSettings.GetSeVolume());
        Assert.Equal(0f, UnityEngine.Object.FindObjectOfType<SeManager>().audio.volume);
        Assert.Equal(0f, Find<AudioSource>("Music/mainSource").volume);
        Do("click soundSettingView/closeButton", "click menuButton", "click storyButton", "click storyDisplayView/nextButton", "swipe left");
        // This view writes the page count with spaces, unlike the story scene's 3/5.
        Assert.Equal("3 / 5", TextAt("storyDisplayView/pageCountText"));
        Do("click storyDisplayView/closeButton");
        Counter.StartCounting(10);
        // The first send of the day refills 10 to 100; the second send leaves 10 as it is, yet
        // both sends are logged.
        Do("click menuButton", "click lineSendButton");
        Assert.Contains("[app] open url line://msg/text/", Log.ToString());
        Assert.Equal(100, Counter.CountProperty.Value);
        Counter.StartCounting(10);
        Do("click menuButton", "click lineSendButton");
        Assert.Equal(10, Counter.CountProperty.Value);
        Assert.Equal(2, Count("event Main/SendLine"));
    }

    [Fact]
    public void TheDictionaryShowsCollectedOnesInColourAndTheRestAsShadows()
    {
        StartOnMain();
        // One kind is collected, and both popups are closed before the dictionary opens.
        Do("wait 1", "tap Spot0", "wait 3", "click collectionGetView/closeButton", "click collectionShareView/closeButton");
        Do("click collectionDictionaryButton");
        // Each cell has one image, so the sprite count equals the number of collections.
        var sprites = UnityEngine.Object.FindObjectsOfType<Image>().Where(i => i.transform.parent.name == "CollectionCell").Select(i => i.sprite.name).ToList();
        Assert.Equal(Collection.LoadAll().Count, sprites.Count);
        // Collected kinds use their colour sprite and name, the rest their shadow sprite and hint.
        Assert.Contains("collection_0_color", sprites);
        Assert.Contains("collection_2_shadow", sprites);
        var texts = UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.transform.parent.name == "CollectionCell").Select(t => t.text).ToList();
        Assert.Contains("Collection 0", texts);
        Assert.Contains("Hint for Collection 2.", texts);
        Do("click collectionDisplayView/closeButton");
        Assert.False(IsActive("Canvas/collectionDisplayView"));
    }

    [Fact]
    public void TheCurrentAppsDetailShowsItsIconNameSetCountAndTags()
    {
        // The current app and one set are saved before start, so the detail view reads them on
        // opening.
        CurrentApp.PutCurrentAppPackageName("com.example.puzzle");
        CurrentApp.IncrementSetCount("com.example.puzzle");
        StartOnMain();
        Do("click currentAppDetailButton");
        Assert.Equal("Puzzle", TextAt("currentAppDetailView/appNameText"));
        Assert.Equal("1回", TextAt("currentAppDetailView/setCountText"));
        Assert.Equal("png 1x1", Find<Image>("currentAppDetailView/iconImage").sprite.name);
        // The single tag shown comes from the app's saved set count.
        Assert.Equal(new[] { "よく使う" }, UnityEngine.Object.FindObjectsOfType<TagView>().Select(t => Field<Text>(t, "text").text));
    }

    [Fact]
    public void PauseSavesAndARestartRestoresWithTheTimeAwayAndOldItemsTurnedTimeOver()
    {
        StartOnMain();
        Do("wait 1", "tap Spot0", "wait 5", "crank 2");
        // Saved under a comma decimal separator, loaded under another language.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Do("pause");
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        var money = Player.CurrentMoney;
        var growingRatio = Find<CollectionGeneratingSpot>("Spot0").GrowingRatio;
        // Host.Reset stands for a restart; saved data survives it, so the growth, money, count 30
        // − 2 = 28 and one released kind come back.
        Host.Reset();
        StartOnMain();
        Assert.InRange(Find<CollectionGeneratingSpot>("Spot0").GrowingRatio, growingRatio, 0.01f);
        Assert.Equal(money, Player.CurrentMoney);
        Assert.Equal("28", TextAt("Generator/countText"));
        Assert.Equal(1, Player.ReleasedCollectionTypeCount);
        Do("pause");
        Host.Reset();
        var nineHoursAgo = DateTime.Now.AddHours(-9);
        // Backdating the last update and the creation times of items 0 to 3 by nine hours makes
        // all four time over on the next start, and the long absence fully refills the count and
        // drops the gauge back to level 1.
        PlayerPrefsEx.SaveDateTime("KeyUpdatedAt", nineHoursAgo);
        PlayerPrefs.SetString("KeyCollectionCreatedAtDictionary", LitJson.JsonMapper.ToJson(Enumerable.Range(0, 4).ToDictionary(i => i.ToString(), _ => nineHoursAgo)));
        StartOnMain();
        Assert.Equal(4, UnityEngine.Object.FindObjectsOfType<CollectionObject>().Count(o => o.Id == Collection.TimeOverCollectionId));
        Assert.Equal("100", TextAt("Generator/countText"));
        Assert.Equal("1", TextAt("Generator/levelCounter/levelText"));
    }
}
