/*
 * Base for windows: ShowImpl and HideImpl switch the GameObject's active state, set IsShown, and
 * then pass the window to OnShownEvent or OnHiddenEvent if one is set.
 */
using UnityEngine;
using System;

public class Window : MonoBehaviour
{
    public bool IsShown { get; private set;}

    public Action<Window> OnShownEvent;

    public Action<Window> OnHiddenEvent;

    protected void ShowImpl () {
        this.gameObject.SetActive (true);
        IsShown = true;

        if (OnShownEvent != null) {
            OnShownEvent (this);
        }
    }

    protected void HideImpl () {
        this.gameObject.SetActive (false);
        IsShown = false;

        if (OnHiddenEvent != null) {
            OnHiddenEvent (this);
        }
    }
}
