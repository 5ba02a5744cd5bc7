/*
 * Spins its object about the local z axis at velocity degrees per second; isForward sets the
 * direction.
 */
using UnityEngine;

public class Rotater : MonoBehaviour
{
    [SerializeField]
    private bool isForward;

    [SerializeField]
    private float velocity = 10f;

    private void Update ()
    {
        float z = velocity * (isForward ? Time.deltaTime : -Time.deltaTime);
        transform.Rotate (Vector3.forward, z);
    }
}
