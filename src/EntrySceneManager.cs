/*
 * Runs the title screen, playing opening music. On one button press it picks the next scene from
 * saved progress and loads it behind a loading view.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EntrySceneManager : MonoBehaviour {

    /// <summary>
    /// Stored only when no version is saved yet, so an existing value is not overwritten here.
    /// </summary>
    const int CurrentDataStructureVersion = 1;

    [SerializeField]
    Button button;
    [SerializeField]
    LoadingView loadingView;

    void Awake()
    {
        var player = Player.HasSaveData() ? Player.Load() : null;
        AnalyticsWrapper.Screen("Entry", player);

	    FindObjectOfType<BgmManager>().PlayOpeningAudio();

        button.onClick.AddListener(() => 
        {
            // Disabled at once so further taps cannot start a second load.
            button.interactable = false;
            AnalyticsWrapper.LogEvent("Entry", "Finish", player);

            // A finished tutorial goes to main, accepted terms without the tutorial go to
            // tutorial, and everyone else starts with the story.
            if (TutorialSaveData.HasFinishedTutorial()) {
                StartCoroutine(LoadCoroutine("main"));
            }
            else if (RegisterUtility.HasActivated()) {
                StartCoroutine(LoadCoroutine("tutorial"));
            }
            else {
                StartCoroutine(LoadCoroutine("story"));
            }
        });

        AnalyticsWrapper.LogEvent("Entry", "Begin", player);

        if (!ConfigData.HasDataStructureVersion()) {
            ConfigData.PutDataStructureVersion(CurrentDataStructureVersion);
        }
    }

    IEnumerator LoadCoroutine(string sceneName)
    {
        loadingView.Show();
        // The half-second pause lets the loading view appear before the music fades and the async
        // load starts.
        yield return new WaitForSeconds(0.5f);

        FindObjectOfType<BgmManager>().FadeOutOpeningAudio();
        Application.LoadLevelAsync(sceneName);
    }
}
