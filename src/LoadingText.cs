/*
 * Cycles a UI Text through four loading strings, swapping about every half second.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingText : MonoBehaviour {
	string [] textArray = new string[]{"Loading","Loading.","Loading..","Loading..."};

	Text LText;
	int selectedtext = 0;
	float t0=0,t1=0;

	void Awake () {
		LText = this.GetComponent<Text> ();
	}

	void Update (){
		// t0 gains time only on frames without a swap; once past t1, t1 moves 0.5 s ahead.
		if (t0 > t1) {
			LText.text = textArray [selectedtext % textArray.Length];
			selectedtext++;
			t1 = t0 + 0.5f;
		} else
			t0 += Time.deltaTime;
	}
}
