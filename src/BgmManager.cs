/*
 * Controls three background music sources: an opening track, a main loop, and a fever track that
 * plays over the main one while the main one fades. Volume comes from the stored BGM setting at
 * Awake and later from SetVolume. FeverCoroutine fades main to silence, waits for StopFeverMode,
 * then fades it back up to the recorded volume.
 */
using UnityEngine;
using System.Collections;

public class BgmManager : MonoBehaviour
{
    [SerializeField]
    private AudioSource mainSource;

    [SerializeField]
    private AudioSource feverSource;

    [SerializeField]
    private AudioSource openingSource;

    private bool isFever;

    private bool isPlayingMain;

    private Coroutine feverCoroutine;

    /// <summary>
    /// Target volume for mainSource; both fever fades scale this value rather than the source's
    /// current volume, so a SetVolume during fever is picked up by the fade-in.
    /// </summary>
    private float originalMainVolume;

    private void Awake ()
    {
        SetVolume (AudioSettings.GetBgmVolume ());
    }

    public void PlayOpeningAudio ()
    {
        openingSource.Play ();
    }

    public void FadeOutOpeningAudio ()
    {
        StartCoroutine (FadeOutOpeningCoroutine ());
    }

    public void PlayMainAudio ()
    {
        // Only the first call starts playback; the flag is never cleared, so later calls do not
        // restart the track.
        if (!isPlayingMain) {
            isPlayingMain = true;
            mainSource.Play ();
        }
    }

    public void SetVolume (float volume)
    {
        originalMainVolume = volume;
        feverSource.volume = volume;
        openingSource.volume = volume;

        // フェバー中は即度を切り替えないでフェバー演出の為に状態を保存しておく
        if (!isFever) {
            mainSource.volume = volume;
        }
    }

    public void PlayFeverMode ()
    {
        isFever = true;
        // A fever started during the last one's fade-in replaces it, so the old one cannot stop
        // the new music.
        if (feverCoroutine != null) {
            StopCoroutine (feverCoroutine);
        }
        feverCoroutine = StartCoroutine (FeverCoroutine ());
    }

    public void StopFeverMode ()
    {
        isFever = false;
    }

    IEnumerator FeverCoroutine ()
    {
        feverSource.Play ();

        // Fade-out runs 16 steps of 0.4 s, 6.4 s in all; with volume 1 the first step gives 15/16
        // and the last gives 0.
        for (int i = 0; i < 16; i++) {
            yield return new WaitForSeconds (0.4f);
            mainSource.volume = originalMainVolume * (16 - i - 1) / 16f;

            // If fever ends mid-fade, the main volume is restored at once and the fever track is
            // cut with no fade-in.
            if (!isFever) {
                mainSource.volume = originalMainVolume;
                feverSource.Stop ();
                yield break;
            }
        }

        while (isFever) {
            yield return new WaitForSeconds (0.1f);
        }

        // Fade-in runs 16 steps of 0.1 s, 1.6 s in all, ending exactly at originalMainVolume.
        for (int i = 0; i < 16; i++) {
            yield return new WaitForSeconds (0.1f);
            mainSource.volume = originalMainVolume * (i + 1) / 16f;
        }

        feverSource.Stop ();
    }

    IEnumerator FadeOutOpeningCoroutine ()
    {
        // The volume is captured once, so a SetVolume during the 0.5 s fade is overwritten by the
        // next step.
        float originalVolume = openingSource.volume;

        for (int i = 0; i < 5; i++) {
            yield return new WaitForSeconds (0.1f);
            openingSource.volume = originalVolume * (5 - i - 1) / 5f;
        }

        openingSource.Stop ();
    }
}
