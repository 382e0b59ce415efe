/*
 * Draws a happiness bar each frame from value clamped to 0..1, scaling the front bar, placing and
 * pulsing a mood icon, and fading and scrolling an overlay while reducing is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HappinessBar : MonoBehaviour {
	public RectTransform barFront;
	public RectTransform barBack;

	public Image icon;
	public Sprite[] icons;

	public RawImage reducingEffect;
	public bool reducing;

	[Range(0,1f)]
	public float value;

	void Update() {
		float realView = Mathf.Clamp01(value);
		barFront.transform.localScale = new Vector3(realView,1,1);
		icon.transform.position = barFront.TransformPoint(new Vector3(barBack.rect.width,0,0));

		// Buckets the value: with 5 icons, 0.5 gives index 2, and 1.0 gives 5, which is clamped to
		// the last, 4.
		int index = Mathf.FloorToInt(realView*icons.Length);
		if(index < 0) index = 0;
		if(index >= icons.Length) index = icons.Length-1;
		icon.sprite = icons[index];
		icon.transform.localScale = Vector3.one * Mathf.Lerp(0.9f,1.1f,Mathf.PingPong(Time.time,1));

		Color col = reducingEffect.color;
		// Alpha moves toward 0.5 or 0 at one unit per second.
		col.a = Mathf.MoveTowards(col.a,(reducing ? 0.5f : 0),Time.deltaTime);
		reducingEffect.color = col;

		Rect rect = reducingEffect.uvRect;
		rect.x += Time.deltaTime;
		// The overlay's texture repeats 20 times across a full bar and scrolls one unit per
		// second.
		rect.width = realView*20;
		reducingEffect.uvRect = rect;
	}
}
