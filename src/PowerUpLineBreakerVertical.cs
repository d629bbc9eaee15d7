/*
 * An empty component: adding it to an object is its only effect.
 */
using UnityEngine;

public class PowerUpLineBreakerVertical : MonoBehaviour
{
}
