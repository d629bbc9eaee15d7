/*
 * Opens and closes the settings popup through M_Menu. UI toggles turn the Music and SoundFX groups
 * of an AudioMixer on or off by setting their exposed parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class M_Settings : MonoBehaviour
{

    public AudioMixer audioMixer;

    public static M_Settings I;

    public void OpenSettingsPopup()
    {
        M_Menu.I.ChooseSceneMultiple(5);
    }


    public void CloseSettingsPopup()
    {
        M_Menu.I.GoToBackScene();
    }

    public void MusicOnOffSliderToggle(Toggle _toggle)
    {
        bool isOn = _toggle.isOn;

        if (isOn)
        {
            // Mixer values are in decibels: 0 leaves the group at full level, and -80 is the
            // mixer's floor, which mutes it.
            audioMixer.SetFloat("Music", 0);
        }
        else
        {
            audioMixer.SetFloat("Music", -80);
        }
    }
    public void SoundFXOnOffSliderToggle(Toggle _toggle)
    {
        bool isOn = _toggle.isOn;

        if (isOn)
        {
            audioMixer.SetFloat("SoundFX", 0);
        }
        else
        {
            audioMixer.SetFloat("SoundFX", -80);
        }
    }


    void Awake()
    {
        I = this;
    }
}
