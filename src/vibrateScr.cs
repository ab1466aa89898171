/*
 * Gives a public Vibrate method that forwards to GameControl.Instance and logs.
 */
using UnityEngine;

public class vibrateScr : MonoBehaviour {
	public void Vibrate () {
		GameControl.Instance.Vibrate();
		Debug.Log("Vibrate kroz anim  ispod");
	}
}
