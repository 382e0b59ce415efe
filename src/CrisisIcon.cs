/*
 * Pops the icon in from zero scale with an elastic tween, then pulses it forever.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class CrisisIcon : MonoBehaviour {
	IEnumerator Start () {
		transform.localScale = Vector3.zero;
		yield return null;

		transform.DOScale(Vector3.one,0.6f).SetEase(Ease.OutElastic);
		yield return new WaitForSeconds(0.6f);

		// Starting at 0.5 makes the pulse begin at scale 1.0, where the tween ended.
		float timer = 0.5f;
		while(true) {
			timer += Time.deltaTime;
			transform.localScale = Vector3.one * Mathf.Lerp(0.9f,1.1f,Mathf.PingPong(timer,1));
			yield return null;
		}
	}
}
