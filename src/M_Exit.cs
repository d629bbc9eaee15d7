/*
 * Opens and closes the exit popup and quits the app. Unless ads are removed and when M_MoreGames
 * has an interstitial, its container is loaded and shown and the background slides higher to make
 * room; otherwise only the background slides in.
 */
using UnityEngine;

public class M_Exit : MonoBehaviour {
	public static M_Exit I;
	public GameObject ExitBGImage;

	public GameObject Scene_07_OurInterstitialAdsCont;
	
	public void OpenExitPopup(){
		if (!M_Heyzap.I.IsRemoveAds ()) {
			if (M_MoreGames.I.IsAvailableInterstitial ()) {
				M_MoreGames.I.Scene_07_LoadOurAds ();
				Scene_07_OurInterstitialAdsCont.SetActive (true);
			} else
				Scene_07_OurInterstitialAdsCont.SetActive (false);
		} else
			Scene_07_OurInterstitialAdsCont.SetActive (false);


		M_Menu.I.ChooseSceneMultiple (7);


		// Branches on the active state set above, so the tweens match the container's visibility.
		if (Scene_07_OurInterstitialAdsCont.activeSelf) {
			// iTween slides local positions over one second with sine ease-out; the background
			// goes to 1200 here versus 420 without the ad.
			iTween.MoveTo (ExitBGImage, iTween.Hash (
				"position", new Vector3 (0, 1200, 0),
				"time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));

			iTween.MoveTo (Scene_07_OurInterstitialAdsCont, iTween.Hash (
				"position", new Vector3 (0, 73, 0),
				"time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
		} else {
			iTween.MoveTo (ExitBGImage, iTween.Hash (
				"position", new Vector3 (0, 420, 0),
				"time", 1f, "islocal", true, "easetype", iTween.EaseType.easeOutSine));
		}
	}
	public void CloseExitPopup(){
		M_Menu.I.GoToBackScene ();
	}

	public void ExitGame(){
		Application.Quit ();
	}

	void Awake () {
		I = this;
	}
}
