/*
 * Plays sound effects by instantiating AudioSource prefabs from SoundsArray, indexed per event,
 * and does nothing while M_Menu.SelectedSN00 is zero. Most events keep their clone in the matching
 * SA slot and spawn no new one while that slot holds a live object. HitBox and LineBreakerHit
 * always spawn a fresh clone with a random pitch between 0.9 and 1.1.
 */
using UnityEngine;

public enum EventName{
	HitBox,ButtonClick,LineBreakerHit,RandomDirectionHit,HitCoin,
	HitExtraBall,MenuChoose,Scoring,GameOver
}
public class M_Audio : MonoBehaviour {
	public static M_Audio I;
	public AudioSource[] SoundsArray;
	public AudioSource[] SA;
	AudioSource MenuChooseGO;

	void Awake(){
		I = this;
	}

	public void Play(EventName EN , bool JustOne=false){
		if(M_Menu.SelectedSN00==0)
			return;

		switch(EN){
		case EventName.HitBox:
			Instantiate (SoundsArray[0]).pitch = Random.Range (0.9f, 1.1f);
			break;
		
		case EventName.ButtonClick:
			// Unity's overloaded == reports a destroyed clone as null, so the slot refills once
			// the previous clone is gone.
			if(SA[1]==null)
				SA[1] = Instantiate (SoundsArray[1]);
			break;
		
		case EventName.LineBreakerHit:
			Instantiate (SoundsArray[2]).pitch = Random.Range (0.9f, 1.1f);
			break;
		
		case EventName.RandomDirectionHit:
			if(SA[3]==null)
				SA[3] = Instantiate (SoundsArray[3]);
			break;
		
		case EventName.HitCoin:
			if(SA[4]==null)
				SA[4] = Instantiate (SoundsArray[4]);
			break;
		
		case EventName.HitExtraBall:
			if(SA[5]==null)
				SA[5] = Instantiate (SoundsArray[5]);
			break;
		
		case EventName.MenuChoose:
			// JustOne limits MenuChoose to one live clone tracked in MenuChooseGO; otherwise each
			// call spawns another.
			if(JustOne){
				if(MenuChooseGO==null)
					MenuChooseGO = Instantiate (SoundsArray[6]);
			}
			else
				Instantiate (SoundsArray[6]);
			break;
		
		case EventName.Scoring:
			if(SA[7]==null)
				SA[7] = Instantiate (SoundsArray[7]);
			break;
		
		case EventName.GameOver:
			if(SA[8]==null)
				SA[8] = Instantiate (SoundsArray[8]);
			break;
		}
	}
	public void ButtonClick(){
		Play (EventName.ButtonClick);
	}
}
