using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests : GameTest
{
    /// <summary>
    /// Stays null unless StartStore ran, which is why Dispose checks it before disposing.
    /// </summary>
    StoreServer server;

    /// <summary>
    /// The store stand-in on a free loopback port, where the game's .example hosts point; given apps,
    /// its catalog holds just those.
    /// </summary>
    void StartStore(string apps = null)
    {
        // By default the catalog is the store.json beside the test assembly; given apps, a new
        // file in Host.DataPath wraps them, e.g. apps "{a},{b}" is written as {"apps": [{a},{b}]}.
        var catalogPath = System.IO.Path.Combine(AppContext.BaseDirectory, "store.json");
        if (apps != null)
        {
            catalogPath = System.IO.Path.Combine(System.IO.Directory.CreateDirectory(Host.DataPath).FullName, "store.json");
            System.IO.File.WriteAllText(catalogPath, "{\"apps\": [" + apps + "]}");
        }
        // Binding to port 0 lets the operating system pick a free loopback port; the probe is
        // stopped so that StoreServer can bind that same port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server = new StoreServer(port, catalogPath);
        // WWW reads the static StoreUrl each time a request is constructed, so every later
        // .example request the game makes goes to this server.
        WWW.StoreUrl = server.Url;
    }

    void StartOnApp()
    {
        StartOnMain();
        Do("click appIndicator/image");
        // Fails at once if the indicator click did not switch to the app scene, before any further
        // steps run.
        Assert.Equal("app", Host.CurrentScene);
        Do("wait 1");
    }

    public override void Dispose()
    {
        if (server != null) server.Dispose();
        base.Dispose();
    }

    static string[] Tags(string view)
    {
        // Matches any tag view whose transform path contains the given text, and keeps the order
        // FindObjectsOfType returns, which the assertions compare exactly.
        return UnityEngine.Object.FindObjectsOfType<TagView>().Where(t => Program.PathOf(t.transform).Contains(view))
            .Select(t => Field<Text>(t, "text").text).ToArray();
    }

    [Fact]
    public void OwnAppsArePagedWithTheCurrentAppMarkedAndTheTutorialsShownOnce()
    {
        // Set before the scene starts so the camera app is already current and its cell can show
        // the used tag.
        CurrentApp.PutCurrentAppPackageName("com.example.camera");
        StartOnApp();
        Assert.True(IsActive("Canvas/tutorialView"));
        // The first page holds 5 cells and the second 3, so the pager reads 1/2 and then 2/2, and
        // nextButton is hidden on the last page.
        Assert.Equal("1/2", TextAt("possessionAppView/pageNumText"));
        Assert.Equal(5, UnityEngine.Object.FindObjectsOfType<PossessionAppCell>().Length);
        Assert.True(IsActive("Canvas/possessionAppView/possessionAppCellList/usedTagImage"));
        Do("click tutorialView/closeButton", "click possessionAppView/nextButton", "wait 1");
        Assert.Equal("2/2", TextAt("possessionAppView/pageNumText"));
        Assert.Equal(3, UnityEngine.Object.FindObjectsOfType<PossessionAppCell>().Length);
        Assert.False(IsActive("Canvas/possessionAppView/nextButton"));
        // Closing and then reopening the app scene must not show the tutorial again, so the first
        // close has to be remembered across scene loads.
        Do("click possessionAppView/prevButton", "click closeButton");
        Do("click appIndicator/image", "wait 1");
        Assert.False(IsActive("Canvas/tutorialView"));
    }

    [Fact]
    public void AnAppsDetailShowsStoreTagsAndDecideSetsItAsTheCurrentApp()
    {
        StartStore();
        StartOnApp();
        Do("click tutorialView/closeButton", "click possessionAppView/nextButton", "wait 1", "click possessionAppCellList/iconImage 2");
        Assert.Equal("Puzzle", TextAt("possessionAppDetailView/appNameText"));
        Assert.Equal(new[] { "よく使う", "Game puzzle", "インストール多", "評判いい" }, Tags("possessionAppDetailView"));
        Do("click possessionAppDetailView/decisionButton", "click Canvas/closeButton");
        Assert.Equal("com.example.puzzle", CurrentApp.GetCurrentAppPackageName());
        Assert.Equal(1, CurrentApp.GetSetCount("com.example.puzzle"));
        Assert.Equal("main", Host.CurrentScene);
        Assert.Equal("png 1x1", Find<Image>("appIndicator/iconImage").sprite.name);
    }

    [Fact]
    public void WithoutTheStoreTheDetailFallsBackToThePhonesTags()
    {
        // No StoreServer is started and the URL aims at a loopback port with no server started by
        // this test, so store requests fail and the detail must show tags without the store.
        WWW.StoreUrl = "http://127.0.0.1:9";
        StartOnApp();
        Do("click tutorialView/closeButton", "click possessionAppCellList/iconImage 4");
        Assert.Equal("QR Reader", TextAt("possessionAppDetailView/appNameText"));
        Assert.Equal(new[] { "おじさん" }, Tags("possessionAppDetailView"));
        Do("click possessionAppView/nextButton", "wait 1", "click possessionAppCellList/iconImage 0");
        Assert.Equal("Notes", TextAt("possessionAppDetailView/appNameText"));
        Assert.Equal(new[] { "再インストール", "最近インストール" }, Tags("possessionAppDetailView"));
        Do("click possessionAppCellList/iconImage 1");
        Assert.Equal(new[] { "容量大", "電池食う" }, Tags("possessionAppDetailView"));
    }

    [Fact]
    public void RecommendationsAskSexAndAgeOnceThenShowIconsAndOpenAStorePage()
    {
        StartStore();
        StartOnApp();
        // With no registered user, opening the recommend tab first asks for sex and age through
        // demographicInputView.
        Do("click tutorialView/closeButton", "click recommendButton", "click sexButton", "click femaleButton", "click ageButton");
        Do("click AgeCell 24", "click decisionButton", "wait 1");
        Assert.True(RegisterUtility.HasRegisteredUser());
        Assert.Equal(Sex.Female, RegisterUtility.GetSex());
        // AgeCell 24 is expected to store a birth year 30 years before the current year.
        Assert.Equal(DateTime.Now.Year - 30, RegisterUtility.GetBirthYear());
        // Counts only the cells whose icon sprite was set, expecting 3 icons taken from the store
        // catalog.
        var icons = UnityEngine.Object.FindObjectsOfType<RecommendAppCell>().Select(c => Field<Image>(c, "iconImage").sprite).Where(s => s != null).ToList();
        Assert.Equal(3, icons.Count);
        Do("click recommendAppCellList/iconImage 1");
        Assert.Equal("Runner", TextAt("recommendAppDetailView/appNameText"));
        Do("click recommendAppDetailView/decisionButton");
        // Opening the store page is checked only through the URL line written to Log.
        Assert.Contains("open url market://details?id=com.example.runner", Log.ToString());
        Do("click possessionButton", "click recommendButton");
        // Once a user is registered, coming back to the recommend tab skips the sex and age
        // questions.
        Assert.False(IsActive("Canvas/demographicInputView"));
    }

    [Fact]
    public void AServerErrorEndsTheRecommendLoadingWithEmptyCells()
    {
        WWW.StoreUrl = "http://127.0.0.1:9";
        // Registering first skips the sex and age questions, so clicking recommendButton goes
        // straight to loading.
        RegisterUtility.RegisterUser(1990, Sex.Male);
        StartOnApp();
        Do("click tutorialView/closeButton", "click recommendButton", "wait 1");
        Assert.False(IsActive("Canvas/recommendAppView/loadingView"));
        // Each cell keeps a null icon when loading ends on a request error.
        Assert.All(UnityEngine.Object.FindObjectsOfType<RecommendAppCell>(), c => Assert.Null(Field<Image>(c, "iconImage").sprite));
    }

    [Fact]
    public void AppInfoThatCannotBeReadEndsTheRecommendLoadingAndTheDetailStillOpens()
    {
        // These entries carry only a package name, name and category, with no rating or download
        // fields; the detail must still open, while recommend loading ends with empty cells.
        StartStore("{\"package_name\": \"com.example.puzzle\", \"name\": \"Puzzle\", \"category\": \"GAME_PUZZLE\"}," +
            "{\"package_name\": \"com.example.runner\", \"name\": \"Runner\", \"category\": \"GAME_ACTION\"}");
        RegisterUtility.RegisterUser(1990, Sex.Male);
        StartOnApp();
        Do("click tutorialView/closeButton", "click possessionAppView/nextButton", "wait 1", "click possessionAppCellList/iconImage 2");
        Assert.Equal("Puzzle", TextAt("possessionAppDetailView/appNameText"));
        Do("click possessionAppDetailView/closeButton", "click recommendButton", "wait 1");
        Assert.False(IsActive("Canvas/recommendAppView/loadingView"));
        Assert.All(UnityEngine.Object.FindObjectsOfType<RecommendAppCell>(), c => Assert.Null(Field<Image>(c, "iconImage").sprite));
    }

    [Fact]
    public void AppInfoWithNullTextsStillGivesTheStoreTags()
    {
        StartStore("{\"package_name\": \"com.example.puzzle\", \"name\": null, \"category\": null, " +
            "\"rating_count\": 2400, \"rating_value\": 4.3, \"total_downloads_lower\": 5000000, \"total_downloads_upper\": 10000000}");
        StartOnApp();
        Do("click tutorialView/closeButton", "click possessionAppView/nextButton", "wait 1", "click possessionAppCellList/iconImage 2");
        // Compared with the full entry, the null category drops only the "Game puzzle" tag, and
        // the null name removes none of the rating and download tags.
        Assert.Equal(new[] { "よく使う", "インストール多", "評判いい" }, Tags("possessionAppDetailView"));
    }

    [Fact]
    public void TheRecommendArrowShowsAfterTheDetailTutorialUntilTheTabIsOpened()
    {
        // Marking the second app tutorial finished before the start is what makes the recommend
        // arrow appear.
        TutorialSaveData.SetFinisheAppdTutorial2();
        StartOnApp();
        Assert.True(IsActive("Canvas/recommendSuggestionArrow"));
        Do("click tutorialView/closeButton", "click recommendButton");
        Assert.False(IsActive("Canvas/recommendSuggestionArrow"));
        // Opening the recommend tab both hides the arrow and saves the third tutorial as finished.
        Assert.True(TutorialSaveData.HasFinishedAppTutorial3());
    }

    [Fact]
    public void UsageAccessIsAskedForAndGrantingItIsLoggedOnResume()
    {
        StartOnApp();
        Assert.True(IsActive("Canvas/permissionSuggestionView"));
        // Pausing and then resuming plays the part of going to the system settings and coming
        // back.
        Do("click toSettingButton", "pause", "resume");
        Assert.Contains("event App/ActivatedPermission", Log.ToString());
        Assert.False(IsActive("Canvas/permissionSuggestionView"));
        // Reloading the scene and running one frame checks that the view stays hidden on a fresh
        // load, not only until the resume.
        Host.LoadScene("app");
        Host.Frame();
        Assert.False(IsActive("Canvas/permissionSuggestionView"));
    }

    [Fact]
    public void FinishOnThePermissionViewReturnsToMain()
    {
        StartOnApp();
        Do("click permissionSuggestionView/finishButton");
        Assert.Contains("event App/CloseOnNeedPermissionView", Log.ToString());
        Assert.Equal("main", Host.CurrentScene);
    }
}
