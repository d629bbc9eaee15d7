/*
 * Moves this object to the left edge collider and scales it uniformly so that a seven-unit-wide
 * layout spans the edges.
 */
using UnityEngine;

public class GameContScaleSetup : MonoBehaviour
{
    public Transform EdgeColliderLeft;
    public Transform EdgeColliderRight;

    void Start()
    {
        transform.position = EdgeColliderLeft.transform.position;

        // Doubling the right edge's x assumes the edges are symmetric about zero; a right edge at
        // 3.5 gives a width of 7 and a scale of 1.
        var tempWidth = EdgeColliderRight.position.x * 2;
        transform.localScale = new Vector3(1, 1, 1) * tempWidth / 7;
    }
}
