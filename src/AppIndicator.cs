using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;

public class AppIndicator : MonoBehaviour
{
    [SerializeField]
    private Image iconImage;

    [SerializeField]
    private Image image;

    [SerializeField]
    private Sprite emptySprite;

    [SerializeField]
    private Sprite fullSprite;

    private Coroutine scaleAnimationCoroutine;

    /// <summary>
    /// Sprite に応じてImageを置き換える
    /// </summary>
    /// <param name="sprite">sprite</param>
    public void SetIcon(Sprite sprite)
    {
        iconImage.sprite = sprite;
        iconImage.color = Color.white;
        image.sprite = fullSprite;
        StartAnimation();
    }

    /// <summary>
    /// 裏に表示しているIconを非表示にして、UIを空にする
    /// </summary>
    public void SetEmpty()
    {
        // Clearing the color as well keeps the icon Image from drawing as a plain white box while
        // it has no sprite.
        iconImage.sprite = null;
        iconImage.color = Color.clear;
        image.sprite = emptySprite;
        StopAnimation();
    }

    /// <summary>
    /// アプリボタンタップ時のコールバックを登録する
    /// </summary>
    /// <param name="clickListener">clickLister</param>
    public void PutAppButtonClickListener(UnityAction clickListener)
    {
        var button = image.GetComponent<Button>();
        // Clearing first means calling this again replaces the callback rather than stacking a
        // second one.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(clickListener);

        // The icon sits over the frame, so it needs the same listener to answer taps on either.
        var iconButton = iconImage.GetComponent<Button>();
        iconButton.onClick.RemoveAllListeners();
        iconButton.onClick.AddListener(clickListener);
    }

    /// <summary>
    /// Replaces any pulsing loop already running, so only one runs at a time.
    /// </summary>
    public Coroutine StartAnimation()
    {
        StopAnimation();
        return scaleAnimationCoroutine = StartCoroutine(ScaleAnimationCoroutine());
    }

    void StopAnimation()
    {
        if (scaleAnimationCoroutine != null)
        {
            StopCoroutine(scaleAnimationCoroutine);
        }
    }

    /// <summary>
    /// Loops forever: one pulse is 0.25 s up to 1.1x, then 0.71 s back to 1.0x, about 0.96 s per
    /// cycle. It stops only when the coroutine or its object is stopped, or the indicator is
    /// emptied.
    /// </summary>
    IEnumerator ScaleAnimationCoroutine()
    {
        while (true)
        {
            iTween.ScaleTo(image.gameObject, 1.1f * Vector3.one, 0.15f);
            yield return new WaitForSeconds(0.25f);
            iTween.ScaleTo(image.gameObject, 1.0f * Vector3.one, 0.7f);
            yield return new WaitForSeconds(0.71f);
        }
    }
}
