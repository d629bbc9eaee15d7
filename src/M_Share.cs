/*
 * Closes the photo-share popup by returning to the previous screen through M_Menu.
 */
using UnityEngine;

public class M_Share : MonoBehaviour
{
    public static M_Share I;

    public void ClosePhotoSharePopup()
    {
        M_Menu.I.GoToBackScene();
    }

    void Awake()
    {
        I = this;
    }
}
