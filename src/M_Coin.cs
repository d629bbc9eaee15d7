/*
 * Keeps the coin total in PlayerPrefs under "TotalCoin" and mirrors it to every Text in CoinText.
 * AddCoin stops any running count, then a coroutine plays HitCoin, ticks the shown number up in at
 * most ten steps and finally stores the total through Coin.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class M_Coin : MonoBehaviour {
	public static M_Coin I;

	public Text[] CoinText;
	private int _Coin;
	public int Coin{
		// The getter reads PlayerPrefs, not _Coin; the setter updates _Coin, the texts and the
		// stored value.
		get {return PlayerPrefs.GetInt("TotalCoin");}
		set {
			_Coin = value;
			foreach(Text T in CoinText)
				T.text = _Coin.ToString();
			PlayerPrefs.SetInt("TotalCoin", _Coin);
		}
	}

	public void AddCoin(int deltaCoin,float aniTime=1){
		StopAllCoroutines();
		StartCoroutine(AddCoinIE(deltaCoin,aniTime));
	}
	IEnumerator AddCoinIE (int deltaCoin , float aniTime=1){
		int CoinCounter = Coin;
		int Count = Mathf.Clamp( deltaCoin , 0,10);
		// _Coin is raised up front, so if a later call stops this coroutine mid-count, that call's
		// final store still includes this amount.
		_Coin += deltaCoin;
		M_Audio.I.Play(EventName.HitCoin);

		for(int i=0;i<Count;i++){
			// deltaCoin/Count is integer division before CeilToInt: 25 coins gives Count 10 and
			// step 2, so the display reaches +20 and the final store shows +25. A delta of zero or
			// less makes Count 0 and skips the loop.
			CoinCounter += Mathf.CeilToInt(deltaCoin/Count);
			foreach(Text T in CoinText)
				T.text = CoinCounter.ToString();
			yield return new WaitForSeconds(aniTime / Count);
		}
		Coin = _Coin;
	}

	public void AddCoin(int deltaCoin , float aniTime , Vector3 from , Vector3 to){
		StopAllCoroutines();
		StartCoroutine(AddCoinIE(deltaCoin, aniTime, from, to));
	}
	IEnumerator AddCoinIE (int deltaCoin , float aniTime , Vector3 from , Vector3 to){
		int CoinCounter = Coin;
		int Count = Mathf.Clamp( deltaCoin , 0,10);
		_Coin += deltaCoin;
		M_Audio.I.Play(EventName.HitCoin);

		for(int i=0;i<Count;i++){
			CoinCounter += Mathf.CeilToInt(deltaCoin/Count);
			foreach(Text T in CoinText)
				T.text = CoinCounter.ToString();
			yield return new WaitForSeconds(aniTime / Count);
		}
		Coin = _Coin;
	}

	public void CoinPurchased(int c){
		 this.AddCoin (c, 1f);
	}
	public void AddCoinTest(){
		int r = Random.Range (1, 1000);
		AddCoin(r,0.5f);
		M_Response.I.Print ("addCoin:" + r);
	}

	void Awake(){
		I = this;
		// Assigning the stored value to itself loads _Coin and fills the texts at startup.
		Coin = Coin;
	}
}
