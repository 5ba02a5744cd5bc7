/*
 * Sets the text of the attached Text component and plays the Animator state named "Play", either
 * separately or with the text set first.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Text))]
public class AnimationText : MonoBehaviour
{
    public void SetText(string text)
    {
        GetComponent<Text>().text = text;
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().Play("Play");
    }

    public void SetAndPlayAnimation(string text)
    {
        GetComponent<Text>().text = text;
        PlayAnimation();
    }
}
