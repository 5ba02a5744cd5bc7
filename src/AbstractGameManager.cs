/*
 * Abstract Unity component base exposing a fever-mode flag that subclasses set.
 */
using UnityEngine;

public abstract class AbstractGameManager : MonoBehaviour
{
    public abstract bool IsFeverMode
    {
        get;
        protected set;
    }
}
