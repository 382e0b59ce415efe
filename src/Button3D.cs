/*
 * Keeps the object's x scale from its first enable, together with outline colors and a press scale
 * factor, and receives pointer click, down and up events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Button3D : MonoBehaviour,IPointerClickHandler,IPointerDownHandler,IPointerUpHandler {
	public int outlineMaterialIndex;
	public Color outlineColor1;
	public Color outlineColor2;
	public float pressScale = 0.9f;

	float originalScale = -1;
	// Use this for initialization
	void OnEnable () {
		// -1 marks the scale as not yet taken, so later re-enables keep the first value.
		if(originalScale == -1) originalScale = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnPointerClick(PointerEventData eventData)
	{
	}

	public void OnPointerDown(PointerEventData eventData)
	{
	}

	public void OnPointerUp(PointerEventData eventData)
	{
	}
}
