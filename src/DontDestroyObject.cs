/*
 * Keeps the GameObject that carries this component alive across scene loads from Awake onward.
 */
using UnityEngine;

public class DontDestroyObject : MonoBehaviour
{
    private void Awake ()
    {
        GameObject.DontDestroyOnLoad (this.gameObject);
    }
}
