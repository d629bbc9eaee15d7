/*
 * Draws the frame rate at the top-left, computed each frame from the smoothed delta time.
 */
using UnityEngine;

public class FPSCounter : MonoBehaviour
{
    private float fps;
    public GUIStyle gs;

    void Update()
    {
        // A smoothed delta of 0.02 seconds reads as 50.0 fps.
        fps = (1.0f / Time.smoothDeltaTime);
    }

    void Start()
    {
        gs.fontSize = 50;
    }

    void OnGUI()
    {
        GUI.Label(new Rect(0, 0, 400, 400), fps.ToString("#,##0.0 fps"), gs);
    }
}
