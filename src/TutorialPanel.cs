/*
 * Shows a tutorial page, with game time paused, that has a title, text and a set of images stepped
 * through by back and next buttons. show must run first, because the other handlers read the data
 * it stores.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : MonoBehaviour
{
	[System.Serializable]
	public class Data
	{
		public string title;
		public Sprite[] images;
		[TextArea(3, 16)]
		public string text;
	}

	public Text title;
	public Text instruction;
	public Image image;

	Data current;
	int currentImage;

	void OnEnable ()
	{
		Time.timeScale = 0f;
	}

	void OnDisable ()
	{
		Time.timeScale = 1f;
	}

	public void show (Data data)
	{
		gameObject.SetActive (true);
		current = data;
		currentImage = 0;
		updateDisplay ();
	}

	public void updateDisplay ()
	{
		if (current.images.Length == 0) {
			image.sprite = null;
		} else {
			image.sprite = current.images [currentImage];			
		}
		instruction.text = current.text + "\n\n";
		title.text = current.title;
	}

	public void onLastTap ()
	{
		if (currentImage > 0) {
			currentImage--;
		}
		updateDisplay ();
	}

	public void onNextTap ()
	{
		// With an empty image array the bound is -1, so the index stays at 0 and updateDisplay
		// clears the sprite.
		if (currentImage < current.images.Length - 1) {
			currentImage++;
		}
		updateDisplay ();
	}

	public void onExitTap ()
	{
		gameObject.SetActive (false);
	}
}
