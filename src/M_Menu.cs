/*
 * Keeps a stack of up to five open screens, each level holding an index into SceneArray or -1 when
 * empty, and shows, hides and orders those screens to match it. ChooseScene is the one place that
 * rewrites the stack: it slides out screens that left it, slides in screens that joined it, and
 * reports the previous stack's name and time to M_Firebase. ChooseSceneMultiple pushes one level
 * and GoToBackScene pops one, both through ChooseScene. Button clicks and the Escape key, polled
 * in Update, reach the stack through these methods or through close calls on other managers. Slide
 * animations run as coroutines with iTween and re-read the static stack when they end, so a later
 * stack change can cancel a pending hide.
 */
using System.Collections;
using UnityEngine;

public class M_Menu : MonoBehaviour
{
    /// <summary>
    /// Name of the stack now shown. ChooseScene logs it together with its time when it replaces the
    /// stack. The initial value is what the first call, made from Start, logs.
    /// </summary>
    private string CurrentScreenNameClone = "s0_1000";
    /// <summary>
    /// Seconds the current stack has been shown: Update adds each frame's deltaTime, and
    /// ChooseScene resets it to zero after logging.
    /// </summary>
    private float ScreenDuration = 0f;
    /// <summary>
    /// Screens addressed by index from the stack levels. An index past the end makes ChooseScene
    /// throw IndexOutOfRangeException before the log call.
    /// </summary>
    public GameObject[] SceneArray;

    /// <summary>
    /// Set in Awake to the instance that awoke last, so other managers can reach this one.
    /// </summary>
    public static M_Menu I;
    /// <summary>
    /// Stack levels 0 to 4, with level 0 at the bottom and -1 marking an empty level. They are
    /// static, so the coroutines and other classes read the latest stack, and only ChooseScene
    /// writes them.
    /// </summary>
    public static int SelectedSN00 = -1;
    public static int SelectedSN01 = -1;
    public static int SelectedSN02 = -1;
    public static int SelectedSN03 = -1;
    public static int SelectedSN04 = -1;

    //===============================

    private void Start()
    {
        ChooseScene(0);
    }

    //===============================

    private void Update()
    {
        ScreenDuration += Time.deltaTime;
        // At most one action runs per Escape release, because BackButton picks a single branch.
        BackButton();
    }

    //===============================

    public void ChooseScene(int ssn0, int ssn1 = -1, int ssn2 = -1, int ssn3 = -1, int ssn4 = -1)
    {
        // The stack is stored before any animation starts, because SetActiveIE checks these fields
        // when a slide-out ends.
        SelectedSN00 = ssn0;
        SelectedSN01 = ssn1;
        SelectedSN02 = ssn2;
        SelectedSN03 = ssn3;
        SelectedSN04 = ssn4;

        // The logged name starts with s0_ and the level 0 index, then gets one tag per filled
        // level, so ChooseScene(1, 5) yields s0_1_s0_1_s1_5 and ChooseScene(0) yields s0_0_s0_0.
        string name = "s0_" + ssn0;

        // Every open screen not named at any level is hidden, so screens kept from the old stack
        // stay where they are, and a closed one is not hidden again once the next change opens it.
        for (int i = 0; i < SceneArray.Length; i++)
        {
            // -1 never equals an array index, so empty levels never keep a screen open.
            if (ssn0 != i && ssn1 != i && ssn2 != i && ssn3 != i && ssn4 != i && SceneArray[i].activeSelf)
            {
                SetActive(SceneArray[i], false, 0.5f);
            }
        }

        // Each filled level is moved to the sibling index equal to its level and slid in only if
        // it is inactive. A screen that is already open keeps its pose while its order is
        // refreshed, and a screen still sliding out counts as active, so its own coroutine brings
        // it back.
        if (ssn0 != -1)
        {
            SceneArray[ssn0].transform.SetSiblingIndex(0);
            if (!SceneArray[ssn0].activeSelf)
            {
                SetActive(SceneArray[ssn0], true, 0.5f);
            }
            
            name += "_s0_" + ssn0;
        }
        if (ssn1 != -1)
        {
            SceneArray[ssn1].transform.SetSiblingIndex(1);
            if (!SceneArray[ssn1].activeSelf)
            {
                SetActive(SceneArray[ssn1], true, 0.5f);
            }

            name += "_s1_" + ssn1;
        }
        if (ssn2 != -1)
        {
            SceneArray[ssn2].transform.SetSiblingIndex(2);
            if (!SceneArray[ssn2].activeSelf)
            {
                SetActive(SceneArray[ssn2], true, 0.5f);
            }

            name += "_s2_" + ssn2;
        }
        if (ssn3 != -1)
        {
            SceneArray[ssn3].transform.SetSiblingIndex(3);
            if (!SceneArray[ssn3].activeSelf)
            {
                SetActive(SceneArray[ssn3], true, 0.5f);
            }

            name += "_s3_" + ssn3;
        }
        if (ssn4 != -1)
        {
            SceneArray[ssn4].transform.SetSiblingIndex(4);
            if (!SceneArray[ssn4].activeSelf)
            {
                SetActive(SceneArray[ssn4], true, 0.5f);
            }

            name += "_s4_" + ssn4;
        }

        // The outgoing name and duration are logged before both are replaced, so each entry
        // describes the stack that was just left.
        M_Firebase.I.LogScreen(CurrentScreenNameClone, ScreenDuration);

        CurrentScreenNameClone = name;
        ScreenDuration = 0f;
    }

    //===============================

    public void ChooseSceneMultiple(int ssn)
    {
        // Pushes ssn onto the first empty level, but only for stacks filled from level 0 with no
        // gaps. A full stack, an empty level 0 or a stack with a gap leaves everything unchanged.
        // Example: stack 2,3 with ssn 5 becomes ChooseScene(2, 3, 5, -1, -1).
        if (SelectedSN00 != -1 && SelectedSN01 == -1 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, ssn, -1, -1, -1);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01, ssn, -1, -1);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 != -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01, SelectedSN02, ssn, -1);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 != -1 && SelectedSN03 != -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01, SelectedSN02, SelectedSN03, ssn);
        }
    }

    //===============================

    public void GoToBackScene()
    {
        // Clears the top filled level. A stack with only level 0 filled, or with a gap, is left as
        // it is. Example: stack 1,5,14 becomes ChooseScene(1, 5).
        if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 != -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 != -1 && SelectedSN03 != -1 && SelectedSN04 == -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01, SelectedSN02);
        }
        else if (SelectedSN00 != -1 && SelectedSN01 != -1 && SelectedSN02 != -1 && SelectedSN03 != -1 && SelectedSN04 != -1)
        {
            ChooseScene(SelectedSN00, SelectedSN01, SelectedSN02, SelectedSN03);
        }
    }

    //===============================

    private void BackButton()
    {
        // In Unity the Android back key is also reported as Escape. Each branch tests the whole
        // stack, so every exact combination gets its own action, and any stack not listed ignores
        // the key.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            //=======================

            if (SelectedSN00 == 1 && SelectedSN01 == -1 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Exit.I.OpenExitPopup();
            }
            else if (SelectedSN00 == 1 && SelectedSN01 == 7 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Exit.I.CloseExitPopup();
            }
            else if (SelectedSN00 == 2 && SelectedSN01 == -1 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Game.I.PauseGame();
            }
            else if (SelectedSN00 == 2 && SelectedSN01 == 3 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Game.I.SaveAndGoToHomePage();
            }

            //=======================
            //MENU - PAUSE SETTINGS

            else if (SelectedSN00 == 2 && SelectedSN01 == 3 && SelectedSN02 == 5 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Settings.I.CloseSettingsPopup();
            }
            else if (SelectedSN00 == 2 && SelectedSN01 == 3 && SelectedSN02 == 5 && SelectedSN03 == 14 && SelectedSN04 == -1)
            {
                // Stacks whose top level is 14 are popped here directly, which is the same step
                // Button_14_CloseInfoPopup takes in ButtonClickIE.
                GoToBackScene();
            }

            //=======================
            //MENU - PAUSE THEME         

            else if (SelectedSN00 == 2 && SelectedSN01 == 3 && SelectedSN02 == 11 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Theme.I.CloseThemePopup();
            }

            //=======================
            //MENU - PAUSE RESTART    

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Game.I.ResetGameAndGoToHomePage();
            }

            //=======================
            //MENU - PAUSE RESTART - THEME

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 11 && SelectedSN04 == -1)
            {
                M_Theme.I.CloseThemePopup();
            }

            //=======================
            //MENU - PAUSE RESTART - STAR - CONTINUE

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 9 && SelectedSN04 == -1)
            {
                M_Stars.I.CloseStarPopup();
            }

            //=======================
            //MENU - PAUSE RESTART - STAR STORE

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 6 && SelectedSN04 == -1)
            {
                M_Store.I.CloseStorePopup();
            }

            //=======================
            //MENU - PAUSE RESTART - SHARE PHOTO

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 15 && SelectedSN04 == -1)
            {
                M_Share.I.ClosePhotoSharePopup();
            }

            //=======================
            //MENU - PAUSE RESTART - SETTINGS

            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 5 && SelectedSN04 == -1)
            {
                M_Settings.I.CloseSettingsPopup();
            }
            else if (SelectedSN00 == 2 && SelectedSN01 == 4 && SelectedSN02 == 13 && SelectedSN03 == 5 && SelectedSN04 == 14)
            {
                GoToBackScene();
            }

            //=======================
            //MENU - SETTINGS

            else if (SelectedSN00 == 1 && SelectedSN01 == 5 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Settings.I.CloseSettingsPopup();
            }
            else if (SelectedSN00 == 1 && SelectedSN01 == 5 && SelectedSN02 == 14 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                GoToBackScene();
            }

            //=======================
            //MENU - STORE

            else if (SelectedSN00 == 1 && SelectedSN01 == 6 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Store.I.CloseStorePopup();
            }

            //=======================
            //MENU - MORE GAMES

            else if (SelectedSN00 == 1 && SelectedSN01 == 8 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_MoreGames.I.CloseMoreGamesPopup();
            }

            //=======================
            //MENU - STAR

            else if (SelectedSN00 == 1 && SelectedSN01 == 9 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Stars.I.CloseStarPopup();
            }

            //=======================
            //MENU - THEME

            else if (SelectedSN00 == 1 && SelectedSN01 == 11 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Theme.I.CloseThemePopup();
            }

            //=======================
            //LEVEL RESTART

            else if (SelectedSN00 == 4 && SelectedSN01 == 13 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Game.I.ResetGameAndGoToHomePage();
            }

            //=======================
            //LEVEL RESTART - STAR - CONTINUE
            else if (SelectedSN00 == 4 && SelectedSN01 == 13 && SelectedSN02 == 9 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Stars.I.CloseStarPopup();
            }

            //=======================
            //LEVEL RESTART - SETTINGS

            else if (SelectedSN00 == 4 && SelectedSN01 == 13 && SelectedSN02 == 5 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_Settings.I.CloseSettingsPopup();
            }
            else if (SelectedSN00 == 4 && SelectedSN01 == 13 && SelectedSN02 == 5 && SelectedSN03 == 14 && SelectedSN04 == -1)
            {
                GoToBackScene();
            }

            //=======================
            //MENU - MORE GAMES - Links - INTERSTITIAL ADS POPUP

            else if (SelectedSN00 == 1 && SelectedSN01 == 16 && SelectedSN02 == -1 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_MoreGames.I.Scene_16_CloseOurInterstitialAdsPopup();
            }
 
            //=======================
            //LEVEL RESTART - MORE GAMES - Links - INTERSTITIAL ADS POPUP
            else if (SelectedSN00 == 4 && SelectedSN01 == 13 && SelectedSN02 == 16 && SelectedSN03 == -1 && SelectedSN04 == -1)
            {
                M_MoreGames.I.Scene_16_CloseOurInterstitialAdsPopup();
            }

            //=======================
        }
    }

    //===============================

    private void SetActive(GameObject g, bool isActive, float aniTime = 0f)
    {
        // Runs the show or hide as a coroutine on this component, so it proceeds over later frames
        // and stops if this object is disabled or destroyed.
        StartCoroutine(SetActiveIE(g, isActive, aniTime));
    }

    //===============================

    IEnumerator SetActiveIE(GameObject g, bool isActive, float aniTime)
    {
        // Showing activates the screen at once, places it 2500 local units below its origin turned
        // 90 degrees on z, and tweens both position and rotation back to zero over aniTime.
        if (isActive)
        {
            g.SetActive(isActive);

            g.transform.localPosition = new Vector3(0f, -2500f, 0f);
            g.transform.localEulerAngles = new Vector3(0f, 0f, 90f);

            iTween.MoveTo(g, iTween.Hash("position", new Vector3(0f, 0f, 0f), "time", aniTime, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
            iTween.RotateTo(g, iTween.Hash("rotation", new Vector3(0f, 0f, 0f), "time", aniTime, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
        }
        else
        {
            // A hide with aniTime zero changes nothing and leaves the object active. The only hide
            // call in this class passes 0.5.
            if (aniTime != 0f)
            {
                // The screen is snapped to its resting pose first, then tweened 2500 units down
                // and to -90 degrees on z over aniTime.
                g.transform.localPosition = new Vector3(0f, 0f, 0f);
                g.transform.localEulerAngles = new Vector3(0f, 0f, 0f);

                iTween.MoveTo(g, iTween.Hash("position", new Vector3(0f, -2500f, 0f), "time", aniTime, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
                iTween.RotateTo(g, iTween.Hash("rotation", new Vector3(0f, 0f, -90f), "time", aniTime, "islocal", true, "easetype", iTween.EaseType.easeOutSine));

                // Deactivation waits for the tweens to finish, so the slide-out stays visible. A
                // screen reopened meanwhile is still active, so it is slid in again instead.
                yield return new WaitForSeconds(aniTime);

                // IndexOf finds the screen's slot so it can be compared with the stack as it
                // stands after the wait, not as it stood when the hide began.
                int i = System.Array.IndexOf(SceneArray, g);
                if (SelectedSN00 == i || SelectedSN01 == i || SelectedSN02 == i || SelectedSN03 == i || SelectedSN04 == i)
                {
                    SetActive(g, true, aniTime);
                }
                else
                {
                    // Only here does a hidden screen become inactive, which is what lets
                    // ChooseScene's activeSelf checks treat a screen that is sliding out as still
                    // open.
                    g.SetActive(isActive);
                }
            }
        }
    }

    //===============================

    public void ButtonClick(GameObject g)
    {
        // Buttons pass themselves and are routed by GameObject name, so a renamed button falls to
        // the default case and does nothing.
        StartCoroutine(ButtonClickIE(g));
    }

    //===============================

    IEnumerator ButtonClickIE(GameObject g)
    {
        // Opening buttons push onto the stack and closing buttons pop its top level. A close
        // therefore undoes the level its open added only when nothing else was pushed in between.
        switch (g.name)
        {
            //=======================
            case "ButtonGoToTestScene":
                ChooseSceneMultiple(10);
                break;
            //=======================
            case "ButtonCloseTestScene":
                GoToBackScene();
                break;
            //=======================
            case "Button_05_Info":
                ChooseSceneMultiple(14);
                break;
            //=======================
            case "Button_14_CloseInfoPopup":
                GoToBackScene();
                break;
            //=======================

            default:
                break;
        }

        yield return new WaitForSeconds(2f);
    }

    //===============================

    private void Awake()
    {
        I = this;
    }
}
