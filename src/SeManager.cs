/*
 * Plays the game's sound effects through the AudioSource required on the same GameObject. Most
 * Play methods call PlayOneShot on that one source, so clips can overlap rather than cut each
 * other off. The piston sound instead starts each of a list of separate sources. Awake applies the
 * stored SE volume, and SetVolume can change it later for this source and every child source.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AudioSource))]
public class SeManager : MonoBehaviour {
    [SerializeField]
    AudioClip collectSound0;

    [SerializeField]
    AudioClip collectSound1;

    [SerializeField]
    AudioClip collectSound2;

    [SerializeField]
    AudioClip closeSound;

    [SerializeField]
    AudioClip openSound;

    [SerializeField]
    AudioClip levelUpSound;

    [SerializeField]
    AudioClip turnSound;

    [SerializeField]
    AudioClip collectionDialogOpenSound;

    [SerializeField]
    AudioClip bornCollection;

    [SerializeField]
    AudioClip sirenSound;

    [SerializeField]
    AudioClip beltConveyorSound;

    [SerializeField]
    List<AudioSource> pistonAudioSources;

    [SerializeField]
    AudioClip missSound;

    /// <summary>
    /// Runs in Awake so the stored volume is in place before other objects play sounds in Start.
    /// </summary>
    void Awake()
    {
        this.SetVolume(AudioSettings.GetSeVolume());
    }

    /// <summary>
    /// Sets the volume on this object's own source, then on every AudioSource found by
    /// GetComponentsInChildren, including the piston sources if they are children.
    /// GetComponentsInChildren also returns this object's own source, so that one is set twice with
    /// the same value.
    /// </summary>
    public void SetVolume(float volume)
    {
        audio.volume = volume;
        var audios = GetComponentsInChildren<AudioSource>();
        foreach (var audio in audios)
        {
            audio.volume = volume;
        }
    }

    public void PlayCollectSound0()
    {
        audio.PlayOneShot(collectSound0);
    }

    public void PlayCollectSound1()
    {
        audio.PlayOneShot(collectSound1);
    }

    public void PlayCollectSound2()
    {
        audio.PlayOneShot(collectSound2);
    }

    public void PlayCloseSound()
    {
        audio.PlayOneShot(closeSound);
    }

    public void PlayOpenSound()
    {
        audio.PlayOneShot(openSound);
    }

    public void PlayLevelUpSound()
    {
        audio.PlayOneShot(levelUpSound);
    }

    public void PlayTurnSound()
    {
        audio.PlayOneShot(turnSound);
    }

    public void PlayCollectionDialogOpenSound()
    {
        audio.PlayOneShot(collectionDialogOpenSound);
    }

    public void PlayBornCollectionSound()
    {
        audio.PlayOneShot(bornCollection);
    }

    public void PlaySirenSound()
    {
        audio.PlayOneShot(sirenSound);
    }

    public void PlayBeltConveyorSound()
    {
        audio.PlayOneShot(beltConveyorSound);
    }

    /// <summary>
    /// Calls Play on each source rather than a one-shot. This restarts whatever clip each piston
    /// source holds, and with an empty list nothing plays.
    /// </summary>
    public void PlayPistionSound()
    {
        foreach (var audioSource in pistonAudioSources)
        {
            audioSource.Play();
        }
    }

    public void PlayPistionMissSound()
    {
        audio.PlayOneShot(missSound);
    }
}
