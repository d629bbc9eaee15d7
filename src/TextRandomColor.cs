using UnityEngine;
using UnityEngine.UI;

public class TextRandomColor : MonoBehaviour
{
    void OnEnable()
    {
        // A new colour is picked on every enable. The int overload of Range excludes the upper
        // bound, Length, so the last colour can come too.
        GetComponent<Text>().color = M_Color.I.Colors[UnityEngine.Random.Range(0, M_Color.I.Colors.Length)];
    }
}
