using UnityEngine;
using UnityEngine.UI;

public class ImageRandomColor : MonoBehaviour
{
    void OnEnable()
    {
        // Recoloured on each enable; integer Range never returns its maximum, Length, so any colour
        // can come.
        GetComponent<Image>().color = M_Color.I.Colors[UnityEngine.Random.Range(0, M_Color.I.Colors.Length)];
    }
}
