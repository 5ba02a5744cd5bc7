/*
 * Checks where a tap on the title leads: a new user goes to the story, an activated one to the
 * tutorial, and one who has finished the tutorial goes to main.
 */
using UnityEngine;
using Xunit;

public class TitleTests : GameTest
{
    [Fact]
    public void NewUserTapGoesToStoryWithMusicAndVersionRecordedOnce()
    {
        // Start plays the opening music and records data structure version 1.
        Start();
        Assert.Contains("[audio] play opening music", Log.ToString());
        Assert.Equal(1, ConfigData.GetDataStructureVersion());
        Do("click Canvas/button");
        Assert.True(IsActive("Canvas/loadingView"));
        Host.Run(1f);
        Assert.Equal("story", Host.CurrentScene);
        Assert.NotNull(Object.FindObjectOfType<BgmManager>());
    }

    [Fact]
    public void TapGoesToTutorialWhenActivatedAndMainWhenTutorialFinished()
    {
        // Activation skips the story, and finishing the tutorial then skips it on the next load.
        RegisterUtility.Activate();
        Start();
        Do("click Canvas/button", "wait 1");
        Assert.Equal("tutorial", Host.CurrentScene);
        TutorialSaveData.SetFinishedTutorial();
        Do("load entry", "click Canvas/button", "wait 1");
        Assert.Equal("main", Host.CurrentScene);
    }
}
