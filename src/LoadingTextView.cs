/*
 * Animates a Text component as the base message followed by a repeating run of dots, changing
 * every half second. IsLoading is true from StartLoading until either stop method runs. StopAndSet
 * goes through StopAndClear and then writes its own text.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LoadingTextView : MonoBehaviour
{
    [SerializeField]
    string baseMessage = "loading";

    Coroutine coroutine;

    public bool IsLoading { get; private set; }

    public void StopAndSet(string text)
    {
        IsLoading = false;

        // StopAndClear blanks the text, so the given text has to be written after it.
        StopAndClear();
        GetComponent<Text>().text = text;
    }

    public void StopAndClear()
    {
        IsLoading = false;

        GetComponent<Text>().text = string.Empty;

        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    public void StartLoading()
    {
        IsLoading = true;

        coroutine = StartCoroutine(LoadingTextCoroutine());
    }

    IEnumerator LoadingTextCoroutine()
    {
        var indent = 0;
        var text = GetComponent<Text>();

        while (true)
        {
            // The dot count runs 1, 2, 3, 0, 1 and so on. With the default message this shows
            // "loading.", "loading..", "loading...", then "loading".
            indent = (indent + 1) % 4;
            text.text = new string(
                baseMessage
                    .Concat(Enumerable.Repeat<char>('.', indent))
                    .ToArray());

            yield return new WaitForSeconds(0.5f);
        }
    }
}
