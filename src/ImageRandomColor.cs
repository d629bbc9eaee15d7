using UnityEngine;
using UnityEngine.UI;

public class ImageRandomColor : MonoBehaviour
{
    void OnEnable()
    {
        // Recoloured on each enable; integer Range never returns its maximum, Length - 1.
        GetComponent<Image>().color = M_Color.I.Colors[UnityEngine.Random.Range(0, M_Color.I.Colors.Length - 1)];
    }
}
