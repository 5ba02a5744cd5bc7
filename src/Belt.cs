/*
 * Restarts the "Move" state on every animator in the list so the belt pieces animate together.
 */
using UnityEngine;
using System.Collections.Generic;

public class Belt : MonoBehaviour
{
    [SerializeField]
    List<Animator> animators;
	
    public void Move()
    {
        foreach (var animator in animators)
        {
            animator.Play("Move");
        }
    }
}
