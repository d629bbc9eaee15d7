/*
 * Passes each 2D collision from an object tagged Ball on to M_Game.I.BallHitBottomCollider.
 */
using UnityEngine;

public class BottomColliderScript : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ball")
        {
            M_Game.I.BallHitBottomCollider(collision);
        }
    }
}
