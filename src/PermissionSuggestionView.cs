/*
 * A panel with two buttons whose click handlers are set from code. Each Put method clears that
 * button's listeners before adding the new one, so a later call replaces the handler instead of
 * stacking a second one. Show and Hide switch the panel's active state.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PermissionSuggestionView : MonoBehaviour
{
    [SerializeField]
    Button finishButton = null;
    [SerializeField]
    Button toSettingButton = null;

    public void PutFinishButtonListenr(UnityAction unityAction)
    {
        // RemoveAllListeners removes only listeners added from code. Handlers assigned in the
        // inspector still run.
        finishButton.onClick.RemoveAllListeners();
        finishButton.onClick.AddListener(unityAction);
    }

    public void PutToSettingButtonListenr(UnityAction unityAction)
    {
        toSettingButton.onClick.RemoveAllListeners();
        toSettingButton.onClick.AddListener(unityAction);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
