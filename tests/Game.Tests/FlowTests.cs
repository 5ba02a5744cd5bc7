/*
 * Drives the flow scenes by typed host commands and checks what they show, log and load next.
 * Story paging and skip lead to the terms, and accepting the terms leads to the tutorial. The
 * tutorial leads to the main screen, or quits when the terms were never accepted. The menu pages
 * open and close back to main, the balance checker pauses, and analytics hits go either to the
 * analytics object or to the debug log.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FlowTests : GameTest
{
    [Fact]
    public void StoryPagesByButtonsAndSwipesAndSkipLoadsTermsOnce()
    {
        Load("story");
        Do("click nextButton", "swipe left");
        Assert.Equal("3/5", TextAt("Canvas/pageIndexText"));
        Do("swipe right", "click prevButton");
        Assert.Equal("1/5", TextAt("Canvas/pageIndexText"));
        Do("click skipButton");
        Assert.Contains("one shot levelUpAudio", Log.ToString());
        // The skip button turns non-interactable after one use, yet calling its handler directly
        // must still log only one Skip event, so the scene guards against a second skip on its
        // own.
        Assert.False(Find<Button>("Canvas/skipButton").interactable);
        Find<Button>("Canvas/skipButton").onClick.Invoke();
        Assert.Equal(1, Count("event Story/Skip"));
        // 1.2 seconds covers the delay before the terms scene is loaded.
        Host.Run(1.2f);
        Assert.Equal("term_agreement", Host.CurrentScene);
    }

    [Fact]
    public void TermsNeedTheCheckThenActivateAndLoadTheTutorial()
    {
        Load("term_agreement");
        // Accepting while the box is unchecked only logs an event: nothing is activated and the
        // scene stays.
        Do("click acceptButton");
        Assert.Contains("event TermAgreement/AcceptButNotChecked", Log.ToString());
        Assert.False(RegisterUtility.HasActivated());
        Assert.Equal("term_agreement", Host.CurrentScene);
        Do("click agreeButton");
        Assert.Equal("checkedSprite", Find<Image>("Canvas/agreeButton").sprite.name);
        // Once checked, accepting activates the user, stores term version 1, starts the phone's
        // logging service and moves on to the tutorial.
        Do("click acceptButton");
        Assert.True(RegisterUtility.HasActivated());
        Assert.Equal(1, PlayerPrefs.GetInt("KeyTermVersion"));
        Assert.Contains("[phone] logging service started", Log.ToString());
        Assert.Equal("tutorial", Host.CurrentScene);
    }

    [Fact]
    public void TutorialShowsImagesOneByOneAndFinishLoadsMain()
    {
        // Activation comes first, because without it the tutorial quits, as the next test shows.
        RegisterUtility.Activate();
        Load("tutorial");
        Host.Run(0.5f);
        Assert.True(IsActive("Canvas/tutorialView/image1"));
        Assert.False(IsActive("Canvas/tutorialView/image2"));
        // After 0.5 s only the first image is up, and 3 s later the third one is, so images appear
        // one at a time.
        Host.Run(3f);
        Assert.True(IsActive("Canvas/tutorialView/image3"));
        Do("click nextButton", "click finishButton");
        Assert.True(TutorialSaveData.HasFinishedTutorial());
        Assert.Equal("main", Host.CurrentScene);
    }

    [Fact]
    public void TutorialQuitsWhenTheTermsWereNeverAccepted()
    {
        Load("tutorial");
        Assert.Contains("event Tutorial/LaunchButNotAcceptedTerm", Log.ToString());
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void PrivacyPolicyShowsItsPageAndCloseReturnsToMain()
    {
        StartOnMain();
        // The button name is written as the scene spells it.
        Do("click menuButton", "click plivacyPolicyButton");
        Assert.Equal("privacy_policy", Host.CurrentScene);
        Assert.Contains("[webview] show file:///android_asset/html/privacy_policy.html \"Privacy Policy\"", Log.ToString());
        Do("click Canvas/closeButton");
        Assert.Contains("[webview] hide", Log.ToString());
        Assert.Equal("main", Host.CurrentScene);
    }

    [Fact]
    public void TermsViewFromTheMenuClosesBackToMain()
    {
        StartOnMain();
        Do("click menuButton", "click termButton");
        Assert.Equal("term_view", Host.CurrentScene);
        Do("click Canvas/closeButton");
        Assert.Equal("main", Host.CurrentScene);
    }

    [Fact]
    public void BalanceCheckerDrawsEachFrameAndSpacePauses()
    {
        Load(Scenes.BalanceChecker);
        Host.Run(1f);
        Assert.Contains("New collection", TextAt("Canvas/text"));
        Do("key space");
        var total = TextAt("Canvas/collectionTotalCollectedCountText");
        Host.Run(1f);
        Assert.Equal(total, TextAt("Canvas/collectionTotalCollectedCountText"));
        Do("key space", "wait 1");
        Assert.NotEqual(total, TextAt("Canvas/collectionTotalCollectedCountText"));
    }

    [Fact]
    public void AnalyticsHitsCarryThePlayersDimensionsOrGoToTheDebugLog()
    {
        StartOnMain();
        // The main screen's begin event carries four custom dimensions read from the player.
        Assert.Contains("[analytics] event Main/Begin cd1=1 cd2=0 cd3=0 cd4=0", Log.ToString());
        Object.Destroy(Object.FindObjectOfType<GoogleAnalyticsV3>().gameObject);
        // Object.Destroy takes effect at the end of a frame, so a frame runs before logging again;
        // with the analytics object gone, the screen hit falls back to the debug log.
        Host.Frame();
        AnalyticsWrapper.Screen("Main", null);
        Assert.Contains("[log] screen:Main", Log.ToString());
    }
}
