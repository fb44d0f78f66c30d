/*
 * Slides two UI panels on and off screen along with a fade. ShowUI holds the fade, waits, then
 * tweens the panels in over 0.7 s and settles them over 0.5 s. HideUI pushes both out to x ±1000
 * and then ends the fade. Both are coroutines, so they run only through StartCoroutine.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class StageAnimation : MonoBehaviour {

	public GameObject right;
	public GameObject left;
	public GameObject fade;

	private AlphaBlack black;

	public virtual void Start() {

		black = (AlphaBlack) fade.GetComponent(typeof(AlphaBlack));

	}

public virtual IEnumerator ShowUI(){

	black.StayFade();
	yield return new WaitForSeconds (0.7f);

	TweenPosition.Begin(right, 0.7f, new Vector3(380, 1000,0));
	TweenPosition.Begin(left, 0.7f, new Vector3(-105, 0,0));
	yield return new WaitForSeconds (0.7f);

	// Each panel moves 40 units further outward, right from 380 to 420 and left from -105 to -145.
	TweenPosition.Begin(right, 0.5f, new Vector3(420, 1000,0));
	TweenPosition.Begin(left, 0.5f, new Vector3(-145, 0,0));

}

public virtual IEnumerator HideUI(){

	TweenPosition.Begin(right, 0.7f, new Vector3(1000, 1000,0));
	TweenPosition.Begin(left, 0.7f, new Vector3(-1000, 0,0));
	yield return new WaitForSeconds (0.7f);

	black.EndFade();

}

}
