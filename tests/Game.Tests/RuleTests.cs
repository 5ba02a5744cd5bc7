/*
 * Checks the game's rules directly on the data and objects: equipment pick tables, the spots'
 * choice between weekday, equipment and app-tag items, money through load and spending, reinstall
 * detection and the parsing of phone log entries. Random draws are fixed by queueing the values
 * Random.value returns, so each pick is traced from known numbers. Device data comes from a JSON
 * file written per test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>The next values Random.value gives, in order.</summary>
    static void Draws(params float[] values)
    {
        // Each Random.value call takes the next queued value; calling past the end makes Dequeue
        // throw, so each test queues exactly the draws a pick needs.
        var queue = new Queue<float>(values);
        UnityEngine.Random.Override = () => queue.Dequeue();
    }

    static Func<int> DecisionOfTheSpots()
    {
        // The spots' choice function sits in a private field and is called directly, so no turn or
        // tap is needed.
        return Field<Func<int>>(Find<CollectionGeneratingSpot>("Spot0"), "collectionDecisionFunc");
    }

    [Fact]
    public void EquipmentPicksFollowTheirTableAndRerollUnmetDependencies()
    {
        var level2 = Equipment.LoadAll().First(e => e.Level == 2);
        // Level 2's table: below 0.5 gives 0, 0.5 to 0.83 gives 1, and 0.84 gives 2.
        Assert.Equal(new[] { 0, 1, 1, 2 }, new[] { 0.49f, 0.5f, 0.83f, 0.84f }.Select(level2.DecisionId));
        var collections = Collection.LoadAll();
        var counts = collections.ToDictionary(c => c.Id, _ => 0);
        var player = new Player("p", 0, 0, 3, collections.ToDictionary(c => c.Id, _ => 1), counts, 0, 0, new DateTime(), new DateTime(), collections);
        // At level 3, 0.95 lands on 3, which isn't met with nothing collected, so the pick is
        // redrawn and 0.1 gives 0; once 1 is collected three times, 0.95 gives 3 directly.
        Draws(0.95f, 0.1f);
        Assert.Equal(0, player.GetCollectionIdRandomly());
        counts[1] = 3;
        Draws(0.95f);
        Assert.Equal(3, player.GetCollectionIdRandomly());
    }

    static string NameOf(int id) { return Collection.LoadAll().First(c => c.Id == id).Name; }

    [Fact]
    public void SpotsPickFromTheEquipmentTheWeekdayOrTheCurrentAppsTags()
    {
        CurrentApp.PutCurrentAppPackageName("com.example.puzzle");
        CurrentApp.PutCurrentAppGooglePlayInfo(new GooglePlayAppInfo
        {
            package_name = "com.example.puzzle", name = "Puzzle", category = "GAME_PUZZLE", icon_url = "",
            rating_count = 2400, rating_value = 4.3, total_downloads_lower = 5000000,
        });
        var collections = Collection.LoadAll();
        Player.SavePlayer(new Player("p", 0, 0, 2, collections.ToDictionary(c => c.Id, _ => 1), collections.ToDictionary(c => c.Id, _ => 0),
            0, 0, new DateTime(), new DateTime(), collections));
        StartOnMain();
        var decide = DecisionOfTheSpots();
        // As these draws show, a low first draw picks the weekday item, a high second draw picks
        // by the app's tags, and otherwise the equipment table picks, here 0.8 giving 1.
        Draws(0.5f, 0.5f, 0.8f);
        Assert.Equal(1, decide());
        // The third draw chooses between the category tag and the usage tag, and the fourth draw
        // picks within the category tag's items.
        Draws(0.5f, 0.95f, 0.5f, 0.5f);
        Assert.Equal("Tag collection GAME_PUZZLE", NameOf(decide()));
        Draws(0.5f, 0.95f, 0.5f, 0.05f);
        Assert.Equal(199, decide());
        Draws(0.5f, 0.95f, 0.01f, 0f);
        Assert.Equal("Tag collection USED_MANY_TIMES", NameOf(decide()));
        Draws(0.01f);
        Assert.Equal(DateTime.Now.DayOfWeek + " collection", NameOf(decide()));
    }

    [Fact]
    public void AnAppWithNoTagsGivesTheDefaultAppItemAndNoAppGivesZero()
    {
        CurrentApp.PutCurrentAppPackageName("com.example.weather");
        StartOnMain();
        Draws(0.95f);
        // An app with no tags still gives the default app item.
        Assert.Equal(Collection.DefaultAppCollectionId, DecisionOfTheSpots()());
        Host.Reset();
        PlayerPrefs.DeleteKey("KeyCurrentAppPackageName");
        // The override is cleared so the restart doesn't consume queued draws; with no app saved,
        // the same 0.95 gives 0.
        UnityEngine.Random.Override = null;
        StartOnMain();
        Draws(0.95f);
        Assert.Equal(0, DecisionOfTheSpots()());
    }

    [Fact]
    public void ALoadedPlayersMoneyStartsFromTheSavedAmountAndFollowsIncomeAndSpending()
    {
        var collections = Collection.LoadAll();
        Player.SavePlayer(new Player("p", 500, 800, 1, collections.ToDictionary(c => c.Id, _ => 1), collections.ToDictionary(c => c.Id, _ => 5),
            0, 0, new DateTime(), new DateTime(), collections));
        var player = Player.Load();
        Assert.Equal(500, player.CurrentMoney);
        Assert.Equal(800, player.TotalMoney);
        // Collecting item 0 pays 10 to both amounts and levelling it spends 100: 500 + 10 − 100 =
        // 410 current, 800 + 10 = 810 total.
        player.Collect(collections.First(c => c.Id == 0));
        player.LevelUpCollection(0);
        Assert.Equal(410, player.CurrentMoney);
        Assert.Equal(810, player.TotalMoney);
        Player.SavePlayer(player);
        Assert.Equal(410, Player.Load().CurrentMoney);
    }

    static void WriteDevice(string folder, string uninstalled, string installed)
    {
        var device = Path.Combine(folder, "device.json");
        // One uninstall of a.b, and an install log that lists c.d and a.b with the install time
        // given.
        File.WriteAllText(device, "{\"usageAccessGranted\":true,\"apps\":[]," +
            "\"uninstallLog\":[{\"timeStamp\":\"" + uninstalled + "\",\"value\":[[\"a.b\",\"" + uninstalled + "\"]]}]," +
            "\"installLog\":[{\"timeStamp\":\"" + installed + "\",\"value\":[[\"c.d\",\"2026-01-01 00:00:00\"],[\"a.b\",\"" + installed + "\"]]}]}");
        Android.Device.DeviceFile = device;
    }

    [Fact]
    public void AReinstallIsAnUninstallFollowedOverAMinuteLaterByAnInstall()
    {
        // An install 90 seconds after the uninstall counts as a reinstall; an app with no
        // uninstall does not, and an install 30 seconds later does not either.
        WriteDevice(Host.DataPath, "2026-11-01 10:00:00", "2026-11-01 10:01:30");
        Assert.True(LogDataUtility.IsReInstalledApp("a.b"));
        Assert.False(LogDataUtility.IsReInstalledApp("c.d"));
        WriteDevice(Host.DataPath, "2026-11-01 10:00:00", "2026-11-01 10:00:30");
        Assert.False(LogDataUtility.IsReInstalledApp("a.b"));
    }

    [Fact]
    public void ThePhonesLogEntriesParse()
    {
        // Each entry takes its time stamp and a JSON array of values keyed by package name;
        // running processes keep duplicates, so two entries give a count of 2.
        var cpu = new CpuUsagesLogData("2026-11-01 10:00:00", "[[\"a.b\",12],[\"c.d\",3]]");
        Assert.Equal(12, cpu.CpuUsages["a.b"]);
        var network = new NetworkUsagesLogData("2026-11-01 10:00:00", "[[\"a.b\",100,20]]");
        Assert.Equal(20, network.NetworkUsags["a.b"].TxBytes);
        var running = new RunningAppProcessLogData("2026-11-01 10:00:00", "[\"a.b\",\"a.b\"]");
        Assert.Equal(2, running.PackageNames.Count);
        var install = new InstallApplicationsLogData("2026-11-01 10:00:00", "[[\"a.b\",\"2026-11-01 09:59:00\"]]");
        Assert.Equal(new DateTime(2026, 11, 1, 9, 59, 0), install.Elements.Single().TimeStamp);
    }
}
