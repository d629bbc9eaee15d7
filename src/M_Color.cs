/*
 * Holds an inspector-set Colors array, reachable through static I.
 */
using UnityEngine;
using UnityEngine.UI;

public class M_Color : MonoBehaviour {
	public static M_Color I;
	public Color[] Colors;

	void Awake (){
		I = this;
	}
}
