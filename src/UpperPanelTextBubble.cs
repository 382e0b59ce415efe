/*
 * Shows one line of text in a left or right speech bubble that pops in with a scale tween and
 * hides itself after a delay. Each call cancels the previous hide coroutine and tweens first, so a
 * new line always replaces the old one. A duration of zero or less keeps the bubble up until
 * instantlyClose or the next call.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UpperPanelTextBubble : MonoBehaviour
{
	public RectTransform leftSide;
	public RectTransform rightSide;
	public Text leftText;
	public Text rightText;

	Coroutine current;

	public float duration = 5f;

	void Start ()
	{
		leftSide.gameObject.SetActive (false);
		rightSide.gameObject.SetActive (false);
	}

	public bool isShowingText ()
	{
		return leftSide.gameObject.activeSelf || rightSide.gameObject.activeSelf;
	}

	public void showText (string text, bool isRight = false)
	{
		showText (text, isRight, duration);
	}

	public void showText (string text, bool isRight, float duration)
	{
		if (current != null) {
			StopCoroutine (current);
		}
		// DOKill(false) stops running scale tweens without jumping them to their end values.
		leftSide.transform.DOKill (false);
		rightSide.transform.DOKill (false);
		leftSide.gameObject.SetActive (!isRight);
		rightSide.gameObject.SetActive (isRight);

		RectTransform side = isRight ? rightSide : leftSide;
		// Both texts get the string, so whichever side is active shows it.
		rightText.text = leftText.text = text;
		side.transform.localScale = Vector3.zero;
		side.transform.DOScale (1f, 0.5f).SetEase (Ease.OutBack);

		if (duration > 0f) {
			current = StartCoroutine (goDisappear (duration));		
		}
	}

	IEnumerator goDisappear (float duration)
	{
		yield return new WaitForSeconds (duration);
		leftSide.gameObject.SetActive (false);
		rightSide.gameObject.SetActive (false);
	}	

	public void instantlyClose ()
	{
		if (current != null) {
			StopCoroutine (current);
		}
		leftSide.gameObject.SetActive (false);
		rightSide.gameObject.SetActive (false);
		leftSide.transform.DOKill (false);
		rightSide.transform.DOKill (false);
	}
}
