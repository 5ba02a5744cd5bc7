/*
 * Sound settings window with on/off toggles for sound effects and BGM. Each toggle reads its
 * stored volume once at Awake. On each click it flips a captured flag, swaps the button sprite,
 * saves the new volume and pushes it to the live SeManager or BgmManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundSettingView : Window
{
    [SerializeField]
    private Button closeButton;

    [SerializeField]
    private Button seButton;

    [SerializeField]
    private Button bgmButton;

    [SerializeField]
    private Sprite onSprite;

    [SerializeField]
    private Sprite offSprite;

    private void Awake ()
    {
        closeButton.onClick.AddListener (HideImpl);

        {
            // Only a stored volume of exactly 0 counts as off. Toggling writes 1 or 0, so a stored
            // 0.5 shows as on and becomes 0 after one click.
            bool isSEOff = AudioSettings.GetSeVolume () == 0f;
            seButton.GetComponent<Image> ().sprite = isSEOff ? offSprite : onSprite;
            seButton.onClick.AddListener (delegate {
                isSEOff = !isSEOff;
                seButton.GetComponent<Image> ().sprite = isSEOff ? offSprite : onSprite;

                float volume = isSEOff ? 0 : 1;
                AudioSettings.SetSeVolume (volume);

                // The manager is looked up at click time, so a SeManager must exist in the loaded
                // scenes.
                var seManager = FindObjectOfType<SeManager> ();
                seManager.SetVolume (volume);
            });
        }

        {
            bool isBGMOff = AudioSettings.GetBgmVolume () == 0f;
            bgmButton.GetComponent<Image> ().sprite = isBGMOff ? offSprite : onSprite;
            bgmButton.onClick.AddListener (delegate {
                isBGMOff = !isBGMOff;
                bgmButton.GetComponent<Image> ().sprite = isBGMOff ? offSprite : onSprite;

                float volume = isBGMOff ? 0 : 1;
                AudioSettings.SetBgmVolume (volume);

                var bgmManager = FindObjectOfType<BgmManager> ();
                bgmManager.SetVolume (volume);
            });
        }
    }

    public void Show ()
    {
        ShowImpl ();
    }

}
