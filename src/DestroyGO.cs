/*
 * Destroys its own GameObject destroyDelay seconds after Start, which is one second by default.
 */
using UnityEngine;


public class DestroyGO : MonoBehaviour
{
    public float destroyDelay = 1.0f;

    void Start()
    {
        Destroy(gameObject, destroyDelay);
    }
}
