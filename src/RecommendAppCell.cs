/*
 * Shows one recommended-app slot that either animates loading text or displays an icon whose
 * button runs a given listener.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class RecommendAppCell : MonoBehaviour {

    [SerializeField]
    Image iconImage;
    [SerializeField]
    LoadingTextView loadingTextView;

    public void SetContent(Sprite iconSprite, UnityAction clickListener = null)
    {
        if (loadingTextView.IsLoading) {
            // ローディング中ならアニメーションを止める
            loadingTextView.StopAndClear();
        }

        // iconを表示
        iconImage.color = Color.white;
        // White restores the sprite's own colours after ClearIcon made the image clear.
        iconImage.sprite = iconSprite;
        // Without a listener, any earlier click handler on the icon button stays in place.
        if (clickListener != null) {
            var button = iconImage.GetComponent<Button>();
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(clickListener);
        }
    }

    public void SetLoading()
    {
        // Repeated calls during loading do nothing, so the animation is not restarted.
        if (!loadingTextView.IsLoading) {
            // ローディング中じゃないならアイコンをクリアしてからローディング
            ClearIcon();
            loadingTextView.StartLoading();
        }
    }

    public void ClearIcon()
    {
        iconImage.GetComponent<Button>().onClick.RemoveAllListeners();
        iconImage.sprite = null;
        // A clear colour hides the image while its component stays enabled.
        iconImage.color = Color.clear;
    }
}
