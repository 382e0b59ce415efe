/*
 * Shows a left-side speech bubble with a message and either a unique portrait or a country's flag
 * on a ball, then hides itself once duration seconds pass. Each speak call resets the timer and
 * reactivates the object, so a new message restarts the countdown.
 */
using UnityEngine;
using UnityEngine.UI;

public class CountryOnEarthTextBubble : MonoBehaviour {
	public GameObject leftRoot;
	public GameObject rightRoot;
	public Text leftText;
	public Text rightText;

	[System.Serializable]
	public class CountryProfile
	{
		public GameObject ball;
		public GameObject line;
		public RawImage flag;
		public RawImage uniqueProfile;
	}
	public CountryProfile leftProfile;
	public CountryProfile rightProfile;

	float timer = 0;
	public float duration = 2;

	public void speak(CountryBall ball,string message)
	{
		timer = 0;
		gameObject.SetActive(true);
		leftRoot.SetActive(true);
		rightRoot.SetActive(false);

		CountryData data = ball.getCountry();
		// A country with a unique profile texture shows that image in place of the flag, ball and
		// line.
		if(data.uniqueProfile) {
			leftProfile.uniqueProfile.gameObject.SetActive (true);
			leftProfile.uniqueProfile.texture = data.uniqueProfile;
			leftProfile.ball.SetActive(false);
			leftProfile.line.SetActive(false);
		}else{
			leftProfile.uniqueProfile.gameObject.SetActive (false);
			leftProfile.flag.texture = data.getTexture();
			leftProfile.ball.SetActive(true);
			leftProfile.line.SetActive(true);
		}

		leftText.text = message;
	}

	/// <summary>
	/// Same left-side display, but the given texture is always used as the portrait.
	/// </summary>
	public void speak(Texture texture,string message)
	{
		timer = 0;
		gameObject.SetActive(true);
		leftRoot.SetActive(true);
		rightRoot.SetActive(false);

		leftProfile.uniqueProfile.gameObject.SetActive (true);
		leftProfile.uniqueProfile.texture = texture;
		leftProfile.ball.SetActive(false);
		leftProfile.line.SetActive(false);

		leftText.text = message;
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		// Deactivating also stops Update, so the timer waits here until the next speak resets it.
		if(timer > duration) gameObject.SetActive(false);
	}
}
