/*
 * Records in PlayerPrefs the first launch time and each calendar day the game starts, then builds
 * a 28-day reward calendar from those keys. OpenDateRewardsPopup switches to menu scene 17 and
 * spawns one RewardDay per day from the first launch date, giving each a status and coin reward;
 * CloseDateRewardsPopup destroys every RewardDay and goes back.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class M_Date : MonoBehaviour {
	public static M_Date I;
	public GridLayoutGroup RewardsDaysCont;
	public RewardDay RewardDay_prefab;

	public int IntervalBetweenDays = 10;
	// Use this for initialization
	void Start () {
		if( PlayerPrefs.HasKey ("FistDateTime")==false)
			PlayerPrefs.SetString ("FistDateTime", DateTime.Now.ToString());
		// A per-day key marks that a session happened on that date; the popup checks it for past
		// days.
		if( PlayerPrefs.HasKey ("Date:"+DateTime.Now.ToShortDateString())==false){
			PlayerPrefs.SetInt ("Date:"+DateTime.Now.ToShortDateString(), 1);
			M_Response.I.Print ("first --> Date:"+DateTime.Now.ToShortDateString());
		}
	}

	public void OpenDateRewardsPopup(){
		M_Menu.I.ChooseSceneMultiple (17);
		// Parses the string stored by DateTime.Now.ToString() in Start.
		DateTime firstDateTime = DateTime.Parse (PlayerPrefs.GetString ("FistDateTime"));
		int theseDaysAreConsecutive = 0;

		for(int i=0;i<28;i++){
			RewardDay rDay = Instantiate(RewardDay_prefab);
			rDay.transform.SetParent (RewardsDaysCont.transform);
			// Resets scale after reparenting so each cell keeps its prefab size inside the grid.
			rDay.transform.localScale = new Vector3(1,1,1);
			rDay.DayNumber = i + 1;
			rDay.thisDate = firstDateTime.AddDays (i);

			if (rDay.thisDate.Date < DateTime.Now.Date) {
				if (PlayerPrefs.HasKey ("Date:" + rDay.thisDate.ToShortDateString ())) {

					if (PlayerPrefs.HasKey ("Date:isCoinCollected:" + rDay.thisDate.ToShortDateString ()))
						rDay.SetStatus (RewardDayStatus.Past_SessionTrue_RewardWasDelivered);
					else
						rDay.SetStatus (RewardDayStatus.Past_SessionTrue_RewardWasNotDelivered);

					// A past day with a session extends the streak; a past day without one resets
					// it to zero.
					theseDaysAreConsecutive++;
				} else {
					rDay.SetStatus (RewardDayStatus.Past_SessionFalse);
					theseDaysAreConsecutive = 0;
				}
			} else if (rDay.thisDate.ToShortDateString() == DateTime.Now.ToShortDateString()) {
				if (PlayerPrefs.HasKey ("Date:isCoinCollected:" + rDay.thisDate.ToShortDateString ()))
					rDay.SetStatus (RewardDayStatus.Today_RewardWasDelivered);
				else
					rDay.SetStatus (RewardDayStatus.Today_RewardWasNotDelivered);

				theseDaysAreConsecutive++;
			} else if (rDay.thisDate.Date > DateTime.Now.Date) {
				rDay.SetStatus (RewardDayStatus.Future);
				theseDaysAreConsecutive++;
			}

			// Reward grows with the square of the streak: with IntervalBetweenDays 10, a third
			// consecutive day gives 10*3*3 = 90 coins, a missed day gives 0 and the next day
			// restarts at 10.
			rDay.DayRewardCoin = IntervalBetweenDays*theseDaysAreConsecutive*theseDaysAreConsecutive;
		}
	}
	public void CloseDateRewardsPopup(){
		RewardDay[] RDs = FindObjectsOfType<RewardDay> ();
		foreach(RewardDay rDay in RDs)
			Destroy (rDay.gameObject);
		M_Menu.I.GoToBackScene ();
	}

	void Awake () {
		I = this;
	}
}
